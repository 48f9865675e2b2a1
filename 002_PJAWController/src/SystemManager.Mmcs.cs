/*
 * The MMCS command schedules that the main server keeps (Data/mmcs_schedule.xml, in the
 * calibration info that the web service reaches), the calibration results that the tool reports,
 * and the notices of them that go to the MMCS scheduler and SWA700: each a post of "key=value"
 * lines to MmcsSchedulerUrl or Swa700Url followed by the notice's name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.Controller.Process.CameraCalibrationCommunicate;
using PJAW.DataAccesser;
using PJAW.ProjectorInformation;
using PJAW.ModelInformation;

namespace PJAW.Controller
{
    public partial class SystemManager
    {
        private static XmlFileAccess<List<MmcsScheduleInfo>> mmcsScheduleFile => new XmlFileAccess<List<MmcsScheduleInfo>>(Path.Combine(ApplicationInfo.DataFolderPath, "mmcs_schedule.xml"), true, false);

        public ErrorId LoadMmcsScheduleInfo()
        {
            List<MmcsScheduleInfo> list;
            if (mmcsScheduleFile.GetData(out list))
                CameraCalibrationInfo.Instance.ScheduleList = list;
            return ErrorId.Success;
        }

        public ErrorId SaveMmcsScheduleInfo() => mmcsScheduleFile.SetData(CameraCalibrationInfo.Instance.ScheduleList) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;

        private static ErrorId notify(string url, string notice, IEnumerable<string> lines)
        {
            try
            {
                using (var client = new System.Net.WebClient())
                    client.UploadString(url + notice, string.Join("\n", lines));
                return ErrorId.Success;
            }
            catch (System.Net.WebException e)
            {
                Logger.Instance.WriteTrace(notice + " to " + url, e);
                return ErrorId.ErrorConnectDevice;
            }
        }

        /// <summary>Tells the MMCS scheduler the last update of the schedules: its action and the schedules.</summary>
        public ErrorId NotifyUpdateCommandScheduleToMmcsScheduler() =>
            notify(AppConfigManager.Instance.Config.MmcsSchedulerUrl, "UpdateCommandSchedule",
                new[] { "action=" + CameraCalibrationInfo.Instance.UpdateAction }.Concat(CameraCalibrationSetScheduleListProcess.ScheduleLines(CameraCalibrationInfo.Instance.UpdateScheduleList)));

        /// <summary>Tells the MMCS scheduler the schedules that are kept.</summary>
        public ErrorId NotifySetCommandScheduleToMmcsScheduler() =>
            notify(AppConfigManager.Instance.Config.MmcsSchedulerUrl, "SetCommandSchedule", CameraCalibrationSetScheduleListProcess.ScheduleLines(CameraCalibrationInfo.Instance.ScheduleList));

        public void NotifySetCommandScheduleToSwa700() =>
            notify(AppConfigManager.Instance.Config.Swa700Url, "SetCommandSchedule", CameraCalibrationSetScheduleListProcess.ScheduleLines(CameraCalibrationInfo.Instance.ScheduleList));
    }
}

namespace PJAW.Controller
{
    /// <summary>
    /// The calibration results that the tool reports: the last one with the errors of each
    /// device, and the adjustment history (Data/cuk_adjustment_history.xml), whose last entry is
    /// also told to SWA700.
    /// </summary>
    public partial class SystemManager
    {
        private static XmlFileAccess<List<CukAdjustmentResultLog.CukAdjustmentResultHistory>> cukHistoryFile =>
            new XmlFileAccess<List<CukAdjustmentResultLog.CukAdjustmentResultHistory>>(Path.Combine(ApplicationInfo.DataFolderPath, "cuk_adjustment_history.xml"), true, false);

        private List<CukAdjustmentResultLog.CukAdjustmentResultHistory> _cukHistory = new List<CukAdjustmentResultLog.CukAdjustmentResultHistory>();
        private CukAdjustmentResultLog.CukAdjustmentResultInfo _cukResult;

        public ErrorId LoadCukAdjustHistory()
        {
            List<CukAdjustmentResultLog.CukAdjustmentResultHistory> list;
            if (cukHistoryFile.GetData(out list))
                lock (_cukHistory)
                    _cukHistory = list;
            return ErrorId.Success;
        }

        public ErrorId GetCukAdjustmentHistory(out List<CukAdjustmentResultLog.CukAdjustmentResultHistory> historyList)
        {
            lock (_cukHistory)
                historyList = new List<CukAdjustmentResultLog.CukAdjustmentResultHistory>(_cukHistory);
            return ErrorId.Success;
        }

        public ErrorId SetCukAdjustmentHistory(CukAdjustmentResultLog.CukAdjustmentResultHistory history)
        {
            lock (_cukHistory)
                _cukHistory.Add(history);
            return ErrorId.Success;
        }

        public ErrorId SaveCukAdjustmentHistory()
        {
            lock (_cukHistory)
                return cukHistoryFile.SetData(_cukHistory) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
        }

        /// <summary>Keeps the result as the last one and adds it to the adjustment history.</summary>
        public void SetCukAdjustmentResult(CukAdjustmentResultLog.CukAdjustmentResultInfo info)
        {
            _cukResult = info;
            SetCukAdjustmentHistory(new CukAdjustmentResultLog.CukAdjustmentResultHistory
            {
                ProjectName = info.MailInfo?.ProjectName, Result = info.MailInfo?.Result, Date = info.MailInfo?.Date ?? System.DateTime.Now,
                Errors = info.DeviceErrorStatus.SelectMany(d => d.ErrorStatusList.Select(e => d.Projector.IpAddress + " " + e.DetailMessageId)).ToList(),
            });
            SaveCukAdjustmentHistory();
        }

        /// <summary>The errors that the last calibration result found for the device; none when it found none.</summary>
        public List<ErrorStatus> GetCukErrorStatus(System.Guid Id) =>
            _cukResult?.DeviceErrorStatus.Find(d => d.Projector.Id == Id)?.ErrorStatusList ?? new List<ErrorStatus>();

        /// <summary>Tells SWA700 the last calibration result of the history.</summary>
        public void NotifyGeoCukAdjustResultToSwa700()
        {
            CukAdjustmentResultLog.CukAdjustmentResultHistory last;
            lock (_cukHistory)
                last = _cukHistory.LastOrDefault();
            if (last != null)
                notify(AppConfigManager.Instance.Config.Swa700Url, "GeoCukAdjustResult",
                    new[] { "project=" + last.ProjectName, "result=" + last.Result, "date=" + last.Date.ToString("s") }.Concat(last.Errors.Select(e => "error=" + e)));
        }
    }
}

/*
 * The MMCS command schedules that the main server keeps (Data/mmcs_schedule.xml, in the
 * calibration info that the web service reaches), and the notices of them that go to the MMCS
 * scheduler and SWA700: each a post of "key=value" lines to MmcsSchedulerUrl or Swa700Url followed
 * by the notice's name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.Controller.Process.CameraCalibrationCommunicate;
using PJAW.DataAccesser;
using PJAW.ProjectorInformation;

namespace PJAW.Controller
{
    public partial class SystemManager
    {
        private static XmlFileAccess<List<MmcsScheduleInfo>> mmcsScheduleFile => new XmlFileAccess<List<MmcsScheduleInfo>>(Path.Combine(ApplicationInfo.DataFolderPath, "mmcs_schedule.xml"), true, false);

        public ErrorId LoadMmcsScheduleInfo()
        {
            List<MmcsScheduleInfo> list;
            if (File.Exists(Path.Combine(ApplicationInfo.DataFolderPath, "mmcs_schedule.xml")) && mmcsScheduleFile.GetData(out list))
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

/*
 * The members of AwsRemoteClient for the geometry calibration tool: PJAW.exe sends each request
 * and keeps the tool's answer in its CameraCalibrationInfo, which these members set the request's
 * values on and read the answer from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PJAW.Controller.Process.CameraCalibrationCommunicate;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        private static CameraCalibrationInfo calibration => awi.GetCameraCalibrationInfo();

        public ErrorId GetGeoCukProjectList(Guid sessionId, out List<CukProjectList> info)
        {
            ErrorId ret = awi.GetGeoCukProjectList();
            info = calibration.GetAnswer(CameraCalibrationCommProcessType.GetProjectList).Select(name => new CukProjectList { Name = name }).ToList();
            return ret;
        }

        public ErrorId GetGeoCukRMIAInformation(Guid sessionId, out CukRMIAInformation info)
        {
            ErrorId ret = awi.GeoCukGetRMIAInformation();
            info = new CukRMIAInformation { Items = calibration.GetAnswer(CameraCalibrationCommProcessType.GetRMIAInformation) };
            return ret;
        }

        public ErrorId GetGeoCukConfiguration(Guid sessionId, out GeoCukWebServiceAccountSetting info)
        {
            var current = calibration;
            info = new GeoCukWebServiceAccountSetting { User = current.UserName, Password = current.Password };
            return ErrorId.ID_000_Success;
        }

        /// <summary>Keeps the account that the requests to the tool carry.</summary>
        public ErrorId SetGeoCukConfiguration(Guid sessionId, string user, string password)
        {
            var current = calibration;
            current.UserName = user ?? string.Empty;
            current.Password = password ?? string.Empty;
            return current.SaveAccount();
        }

        /// <summary>Whether the tool answers that its web service runs ("running").</summary>
        public ErrorId CheckGeoCukWebService(Guid sessionId, out GeoCukWebServiceState info)
        {
            ErrorId ret = awi.CheckCukWebServiceState();
            info = new GeoCukWebServiceState { IsRunning = calibration.GetAnswer(CameraCalibrationCommProcessType.CheckGeoWebServiceStatus).FirstOrDefault() == "running" };
            return ret;
        }

        /// <summary>Sets the request's project, items and target on the info and sends it; applicationID2 is the number the tool answers.</summary>
        private static ErrorId projectRequest(string cukProjectName, List<string> adjustmentItems, string target, Func<ErrorId> send, CameraCalibrationCommProcessType type, out int applicationID2)
        {
            var current = calibration;
            current.ProjectName = cukProjectName ?? string.Empty;
            current.AdjustmentItems = adjustmentItems ?? new List<string>();
            current.Target = target ?? string.Empty;
            ErrorId ret = send();
            int.TryParse(ret == ErrorId.Success ? current.GetAnswer(type).FirstOrDefault() : null, out applicationID2);
            return ret;
        }

        public ErrorId SetGeoCukRecalibrationDetail(Guid sessionId, string cukProjectName, string applicationID, out int applicationID2, List<string> adjustmentItems, string target) =>
            projectRequest(cukProjectName, adjustmentItems, target, awi.GeoCukRecalibrationRequest, CameraCalibrationCommProcessType.SetGeoCukRecalibration, out applicationID2);

        public ErrorId SetGeoCukMisalignmentDetail(Guid sessionId, string cukProjectName, string applicationID, out int applicationID2, List<string> adjustmentItems) =>
            projectRequest(cukProjectName, adjustmentItems, null, awi.SetGeoCukMisalignmentRequest, CameraCalibrationCommProcessType.SetGeoCukMisalignment, out applicationID2);
    }
}

namespace PJAW.RemoteClient
{
    /// <summary>The MMCS command schedules that PJAW.exe keeps in its calibration info, and their notices.</summary>
    public partial class AwsRemoteClient
    {
        private static List<ProjectorInformation.MmcsScheduleInfo> schedules(List<CommandListScheduleInfo> info) =>
            (info ?? new List<CommandListScheduleInfo>()).Select(s => s.ToSchedule()).ToList();

        /// <summary>MMCS's schedules: the calibration tool takes them (for its interruptions), then PJAW.exe keeps them.</summary>
        public ErrorId SetMmcsToRMIAScheduleListInfo(Guid sessionId, List<CommandListScheduleInfo> info)
        {
            ErrorId ret = awi.SetMMCSScheduleListInfo(schedules(info));
            return ret == ErrorId.Success ? awi.SaveMmcsScheduleInfo() : ret;
        }

        /// <summary>Keeps the schedules and tells the MMCS scheduler and SWA700 of them.</summary>
        public ErrorId SetMmcsCommandScheduleInfo(Guid sessionId, List<CommandListScheduleInfo> info)
        {
            calibration.ScheduleList = schedules(info);
            ErrorId ret = awi.SaveMmcsScheduleInfo();
            awi.NotifySetCommandScheduleToSwa700();
            return ret == ErrorId.Success ? awi.NotifySetCommandScheduleToMmcsScheduler() : ret;
        }

        public ErrorId GetMmcsCommandScheduleInfo(Guid sessionId, out List<CommandListScheduleInfo> info)
        {
            info = calibration.ScheduleList.Select(CommandListScheduleInfo.From).ToList();
            return ErrorId.ID_000_Success;
        }

        /// <summary>Keeps the update of the schedules with its action and tells the MMCS scheduler of it.</summary>
        public ErrorId SetUpdateMmcsCommandScheduleInfo(Guid sessionId, int action, List<CommandListScheduleInfo> info)
        {
            var current = calibration;
            current.UpdateAction = action;
            current.UpdateScheduleList = schedules(info);
            return awi.NotifyUpdateCommandScheduleToMmcsScheduler();
        }

        public ErrorId GetUpdateMmcsCommandScheduleInfo(Guid sessionId, out int action, out List<CommandListScheduleInfo> info)
        {
            var current = calibration;
            action = current.UpdateAction;
            info = current.UpdateScheduleList.Select(CommandListScheduleInfo.From).ToList();
            return ErrorId.ID_000_Success;
        }
    }
}

namespace PJAW.RemoteClient
{
    /// <summary>The calibration results that the tool posts, kept by PJAW.exe in its adjustment history.</summary>
    public partial class AwsRemoteClient
    {
        /// <summary>Logs the errors of the result's incidents at the devices it covered, keeps the result and tells SWA700 of it.</summary>
        public ErrorId SetGeoCukAdjustResult(Guid sessionId, GeoCukAdjustResult response)
        {
            awi.SetCukAdjustmentResult(new CukAdjustmentResultLog.CukAdjustmentResultMailInfo { ProjectName = response.ProjectName, Result = response.Result, Date = response.Date == default(DateTime) ? DateTime.Now : response.Date },
                response.Devices ?? new List<string>(),
                (response.Incidents ?? new List<GeoCukIncident>()).Select(i => new ProjectorInformation.IncidentInfo { EquipmentType = (int)ProjectorInformation.EquipmentTypes.FORMAT_ASSET, Equipment = i.Equipment ?? string.Empty, ErrorCode = i.ErrorCode ?? new List<string>() }).ToList());
            awi.NotifyGeoCukAdjustResultToSwa700();
            return ErrorId.ID_000_Success;
        }

        private static List<CukAdjustmentResultLog.CukAdjustmentResultHistory> cukHistory
        {
            get
            {
                List<CukAdjustmentResultLog.CukAdjustmentResultHistory> list;
                awi.GetGeoCukAdjustmentHistory(out list);
                return list;
            }
        }

        /// <summary>The last result; none before the tool posted one.</summary>
        public ErrorId GetGeoCukAdjustResult(Guid sessionId, out GeoCukAdjustResult info)
        {
            var last = cukHistory.LastOrDefault();
            info = last == null ? null : new GeoCukAdjustResult { ProjectName = last.ProjectName, Result = last.Result, Date = last.Date };
            return last == null ? ErrorId.AW_WEB_ERROR_NOT_FOUND : ErrorId.ID_000_Success;
        }

        public ErrorId GetGeoCukAdjustmentHistory(Guid sessionId, out List<GeoCukAdjustmentHistory> info)
        {
            info = cukHistory.Select(h => new GeoCukAdjustmentHistory { ProjectName = h.ProjectName, Result = h.Result, Date = h.Date, Errors = h.Errors }).ToList();
            return ErrorId.ID_000_Success;
        }
    }
}

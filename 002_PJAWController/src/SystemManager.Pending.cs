/*
 * The members of SystemManager that the main server's interface forwards to and that belong to
 * the device communication, histories and settings issues.
 */
using System;
using System.Collections.Generic;
using PJAW.ACCurrentLog;
using PJAW.ACVoltageLog;
using PJAW.BrightnessLog;
using PJAW.Configuration;
using PJAW.Control;
using PJAW.CukAdjustmentResultLog;
using PJAW.FanInfoLog;
using PJAW.MenuSettingsLog;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using PJAW.TemperatureLog;

namespace PJAW.Controller
{
    public partial class SystemManager
    {
        public ErrorId LoadRmiaAccountSettingFile() => throw new NotImplementedException(Pending.Settings);
        public ErrorId LoadCukAdjustHistory() => throw new NotImplementedException(Pending.DeviceCommunication);
        public ErrorId LoadMmcsScheduleInfo() => throw new NotImplementedException(Pending.Settings);
        public ErrorId SaveMmcsScheduleInfo() => throw new NotImplementedException(Pending.Settings);
        public ErrorId CreateBackupServiceFile() => throw new NotImplementedException(Pending.Histories);
        public ErrorId ValidateAndRestoreAllFiles() => throw new NotImplementedException(Pending.Histories);
        public TemperatureHistoryList GetTemperatureHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public TemperatureHistoryList GetTemperatureTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetTemperaturePastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public TemperatureHistoryList GetTemperatureMonitorList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public ACVoltageHistoryList GetACVoltageHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public ACVoltageHistoryList GetACVoltageTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetACVoltagePastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public ACVoltageHistoryList GetACVoltageMonitorList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public ACCurrentHistoryList GetACCurrentHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public ACCurrentHistoryList GetACCurrentTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetACCurrentPastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public BrightnessHistoryList GetBrightnessHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public BrightnessHistoryList GetBrightnessTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetBrightnessPastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetBrightnessSensorLightDrivePastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public string GetBrightnessSensorLightDriveHistoryHeader(BrightnessSensorLightDriveHistoryList deviceHistory) => throw new NotImplementedException(Pending.Histories);
        public string GetBrightnessSensorLightDriveHistoryHeaderFromPastHistory(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public string GetBrightnessSensorLightDriveHistoryData(BrightnessSensorLightDriveHistoryList deviceHistory, BrightnessSensorLightDriveHistory history) => throw new NotImplementedException(Pending.Histories);
        public FanInfoHistoryList GetFanInfoHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public FanInfoHistoryList GetFanInfoTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetFanInfoPastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public MenuSettingsHistoryList GetMenuSettingsHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public MenuSettingsHistoryList GetMenuSettingsTodayHistoryList(Guid deviceId) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetMenuSettingsPastHistoryLog(Guid deviceId, bool isAll) => throw new NotImplementedException(Pending.Histories);
        public DioResult GetDioResult(Guid deviceId, Guid networkCameraId) => throw new NotImplementedException(Pending.Histories);
        public DioResult GetDioResultHistory(Guid resultId) => throw new NotImplementedException(Pending.Histories);
        public DioResult GetDioPopupResult(Guid deviceId, Guid networkCameraId) => throw new NotImplementedException(Pending.Histories);
        public DioResult GetDioPopupResultHistory(Guid resultId) => throw new NotImplementedException(Pending.Histories);
        public ErrorId NotifyUpdateCommandScheduleToMmcsScheduler() => throw new NotImplementedException(Pending.Settings);
        public void NotifySetCommandScheduleToSwa700() => throw new NotImplementedException(Pending.Settings);
        public ErrorId NotifySetCommandScheduleToMmcsScheduler() => throw new NotImplementedException(Pending.Settings);
        public ErrorId GetCukAdjustmentHistory(out List<CukAdjustmentResultHistory> historyList) => throw new NotImplementedException(Pending.DeviceCommunication);
        public ErrorId SetCukAdjustmentHistory(CukAdjustmentResultHistory history) => throw new NotImplementedException(Pending.DeviceCommunication);
        public ErrorId SaveCukAdjustmentHistory() => throw new NotImplementedException(Pending.DeviceCommunication);
        public void SetCukAdjustmentResult(CukAdjustmentResultInfo info) => throw new NotImplementedException(Pending.DeviceCommunication);
        public List<ErrorStatus> GetCukErrorStatus(Guid Id) => throw new NotImplementedException(Pending.DeviceCommunication);
        public bool GetLsStateInfo() => throw new NotImplementedException(Pending.Histories);
        public List<string> GetLsBackUpDirectoryFileList(out string backupDir) => throw new NotImplementedException(Pending.Histories);
        public List<string> GetLsBackupFileList() => throw new NotImplementedException(Pending.Histories);
        public ErrorId CreateBackupDataFile(List<string> downloadFile, out Guid id, out string fileName, out int interval) => throw new NotImplementedException(Pending.Histories);
        public ErrorId GetCreateBackupDataFileProgress(Guid id, out int progress) => throw new NotImplementedException(Pending.Histories);
        public ErrorId PostProcessBackupDataDownload(Guid id, bool isCompleted) => throw new NotImplementedException(Pending.Histories);
        public ErrorId CreateLsAccumulateData(out Guid id, out string fileName, out int interval) => throw new NotImplementedException(Pending.Histories);
        public ErrorId GetCreateLsAccumulateDataProgress(Guid id, out int progress) => throw new NotImplementedException(Pending.Histories);
        public ErrorId PostProcessLsAccumulateDataDownload(Guid id, bool isCompleted) => throw new NotImplementedException(Pending.Histories);
        public ErrorId CreateMaintenanceInfoFile(out Guid id, out string fileName) => throw new NotImplementedException(Pending.Histories);
        public ErrorId GetCreateMaintenanceInfoFileProgress(Guid id, out int progress, out string zipFileName) => throw new NotImplementedException(Pending.Histories);
        public ErrorId PostProcessMaintenanceInfoFileDownload(Guid id, bool isCompleted) => throw new NotImplementedException(Pending.Histories);
        public void NotifyGeoCukAdjustResultToSwa700() => throw new NotImplementedException(Pending.DeviceCommunication);
    }
}

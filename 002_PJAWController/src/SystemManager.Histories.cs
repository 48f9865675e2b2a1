/*
 * The members of SystemManager that the main server's interface forwards to for the reading
 * histories (the monitor list is today's records) and the calibration tool's account.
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
        /// <summary>
        /// Passes through whatever ErrorId the calibration info's account load returns;
        /// SystemManager keeps no state of its own for the account.
        /// </summary>
        public ErrorId LoadRmiaAccountSettingFile() => Process.CameraCalibrationCommunicate.CameraCalibrationInfo.Instance.LoadAccount();
        /// <summary>
        /// Every history getter below forwards to the singleton manager of its log kind and returns
        /// that manager's object as is, so any change to the shape of a result or to its empty case
        /// belongs in the manager, not here.
        /// </summary>
        public TemperatureHistoryList GetTemperatureHistoryList(Guid deviceId) => TemperatureHistoryManager.Instance.GetHistory(deviceId);
        public TemperatureHistoryList GetTemperatureTodayHistoryList(Guid deviceId) => TemperatureHistoryManager.Instance.GetTodayHistory(deviceId);
        /// <summary>
        /// isAll is handed on unchanged; what it selects is decided by the manager, and the lines
        /// come back exactly as the manager returns them.
        /// </summary>
        public List<string> GetTemperaturePastHistoryLog(Guid deviceId, bool isAll) => TemperatureHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        /// <summary>
        /// The monitor list makes the same call as the today list above, so both return today's
        /// records; changing one without the other would make them differ.
        /// </summary>
        public TemperatureHistoryList GetTemperatureMonitorList(Guid deviceId) => TemperatureHistoryManager.Instance.GetTodayHistory(deviceId);
        public ACVoltageHistoryList GetACVoltageHistoryList(Guid deviceId) => ACVoltageHistoryManager.Instance.GetHistory(deviceId);
        public ACVoltageHistoryList GetACVoltageTodayHistoryList(Guid deviceId) => ACVoltageHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetACVoltagePastHistoryLog(Guid deviceId, bool isAll) => ACVoltageHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        /// <summary>
        /// As with temperature, the AC voltage monitor list is today's records; AC current,
        /// brightness, fan info and menu settings have no monitor getter here.
        /// </summary>
        public ACVoltageHistoryList GetACVoltageMonitorList(Guid deviceId) => ACVoltageHistoryManager.Instance.GetTodayHistory(deviceId);
        public ACCurrentHistoryList GetACCurrentHistoryList(Guid deviceId) => ACCurrentHistoryManager.Instance.GetHistory(deviceId);
        public ACCurrentHistoryList GetACCurrentTodayHistoryList(Guid deviceId) => ACCurrentHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetACCurrentPastHistoryLog(Guid deviceId, bool isAll) => ACCurrentHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        public BrightnessHistoryList GetBrightnessHistoryList(Guid deviceId) => BrightnessHistoryManager.Instance.GetHistory(deviceId);
        public BrightnessHistoryList GetBrightnessTodayHistoryList(Guid deviceId) => BrightnessHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetBrightnessPastHistoryLog(Guid deviceId, bool isAll) => BrightnessHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveHistoryList(Guid deviceId) => BrightnessSensorLightDriveHistoryManager.Instance.GetHistory(deviceId);
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveTodayHistoryList(Guid deviceId) => BrightnessSensorLightDriveHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetBrightnessSensorLightDrivePastHistoryLog(Guid deviceId, bool isAll) => BrightnessSensorLightDriveHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        /// <summary>
        /// Asks the given list for its header text without going through a manager, so it works on
        /// any list the caller already holds, such as one from the getters above.
        /// </summary>
        public string GetBrightnessSensorLightDriveHistoryHeader(BrightnessSensorLightDriveHistoryList deviceHistory) => deviceHistory.Header();
        /// <summary>
        /// Takes the header as the first line of the full past log (isAll true), so the log must
        /// hold at least one line; an empty list makes the indexer throw
        /// ArgumentOutOfRangeException instead of returning an empty header.
        /// </summary>
        public string GetBrightnessSensorLightDriveHistoryHeaderFromPastHistory(Guid deviceId) => BrightnessSensorLightDriveHistoryManager.Instance.GetPastHistoryLog(deviceId, true)[0];
        /// <summary>
        /// Formats one record as a text line through the list it belongs to; the caller pairs it
        /// with the header from that same list.
        /// </summary>
        public string GetBrightnessSensorLightDriveHistoryData(BrightnessSensorLightDriveHistoryList deviceHistory, BrightnessSensorLightDriveHistory history) => deviceHistory.Line(history);
        /// <summary>
        /// Fan info and menu settings follow the same three getters: whole history, today's
        /// records, and past log lines.
        /// </summary>
        public FanInfoHistoryList GetFanInfoHistoryList(Guid deviceId) => FanInfoHistoryManager.Instance.GetHistory(deviceId);
        public FanInfoHistoryList GetFanInfoTodayHistoryList(Guid deviceId) => FanInfoHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetFanInfoPastHistoryLog(Guid deviceId, bool isAll) => FanInfoHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
        public MenuSettingsHistoryList GetMenuSettingsHistoryList(Guid deviceId) => MenuSettingsHistoryManager.Instance.GetHistory(deviceId);
        public MenuSettingsHistoryList GetMenuSettingsTodayHistoryList(Guid deviceId) => MenuSettingsHistoryManager.Instance.GetTodayHistory(deviceId);
        public List<string> GetMenuSettingsPastHistoryLog(Guid deviceId, bool isAll) => MenuSettingsHistoryManager.Instance.GetPastHistoryLog(deviceId, isAll);
    }
}

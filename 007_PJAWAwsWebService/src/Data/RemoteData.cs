/*
 * The data that the web service's responses carry about devices, settings, histories, licences
 * and the geometry calibration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PJAW.Activation;
using PJAW.AwsWebService.Data;
using PJAW.Configuration;
using PJAW.ProjectorInformation;
using PJAW.UserList;

namespace PJAW.RemoteInterface.Data
{
    /// <summary>
    /// No DataMember sets Order, so DataContractSerializer writes members alphabetically (Culture,
    /// Name, Version here). Each property name is its element name, so renaming one changes the
    /// message that clients read.
    /// </summary>
    [DataContract]
    public class RemoteApplicationInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public string Culture { get; set; }
    }

    [DataContract]
    public class CheckLicenseFileResult
    {
        [DataMember] public ErrorId Result { get; set; }
        [DataMember] public int SetupErrorId { get; set; }
        [DataMember] public string TypeName { get; set; }
        /// <summary>
        /// StartDate, EndDate and UnavailableUntil are strings here, unlike the DateTime dates of
        /// RemoteLicenseInfo. Their text is written as received.
        /// </summary>
        [DataMember] public string StartDate { get; set; }
        [DataMember] public string EndDate { get; set; }
        [DataMember] public int RemainingAttempts { get; set; }
        [DataMember] public string UnavailableUntil { get; set; }
    }

    /// <summary>A command schedule of MMCS: the command, when it runs and on which devices.</summary>
    [DataContract]
    public class CommandListScheduleInfo
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Command { get; set; }
        [DataMember] public DateTime Time { get; set; }
        [DataMember] public List<string> Devices { get; set; }

        /// <summary>
        /// Each field is copied into the MMCS schedule type, and a null Devices is replaced by a
        /// new empty list, so the schedule gets a non-null list. A non-null list is passed by
        /// reference, not copied.
        /// </summary>
        public MmcsScheduleInfo ToSchedule() => new MmcsScheduleInfo { Id = Id, Command = Command, Time = Time, Devices = Devices ?? new List<string>() };
        /// <summary>
        /// The reverse copies Devices as is, null included, and shares the same list instance. A
        /// null schedule throws NullReferenceException. For example, From followed by ToSchedule
        /// turns a null Devices into an empty list.
        /// </summary>
        public static CommandListScheduleInfo From(MmcsScheduleInfo schedule) => new CommandListScheduleInfo { Id = schedule.Id, Command = schedule.Command, Time = schedule.Time, Devices = schedule.Devices };
    }

    /// <summary>A control that the remote-maintenance service asks for.</summary>
    public class ControlRequest : Control.ControlRequestData
    {
    }

    [DataContract]
    public class ControlCommandResponse
    {
        [DataMember] public string Control { get; set; }
        [DataMember] public ErrorId Result { get; set; }
    }

    [DataContract]
    public class ControlResponse
    {
        [DataMember] public Guid TargetId { get; set; }
        /// <summary>
        /// ControlResult pairs the Control string with its ErrorId Result, one outcome per
        /// response.
        /// </summary>
        [DataMember] public ControlCommandResponse ControlResult { get; set; }
    }

    [DataContract]
    public class CukProjectList
    {
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class CukRMIAInformation
    {
        /// <summary>The tool's "key=value" lines about itself.</summary>
        [DataMember] public List<string> Items { get; set; }
    }

    [DataContract]
    public class DeviceIdInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
    }

    /// <summary>
    /// The enum is not a [DataContract], so members go on the wire by name. In code Projector is 0
    /// and Group is 1.
    /// </summary>
    public enum DeviceNodeType { Projector, Group }

    [DataContract]
    public class DeviceSummaryListInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string ModelName { get; set; }
        [DataMember] public ProjectorConnectStatus ConnectStatus { get; set; }
    }

    /// <summary>A temperature of a device's history.</summary>
    [DataContract]
    public class DeviceTemperature : RemoteTemperatureInfo
    {
    }

    [DataContract]
    public class DownloadCompleteInfo
    {
        [DataMember] public Guid DataId { get; set; }
    }

    [DataContract]
    public class ErrorSetting
    {
        [DataMember] public ErrorConfig Error { get; set; }
    }

    [DataContract]
    public class GeneralSetting
    {
        [DataMember] public GeneralConfig General { get; set; }
    }

    /// <summary>
    /// Each device's incidents are carried as GeoCukIncident objects. GeoCukAdjustmentHistory
    /// instead flattens its errors to strings.
    /// </summary>
    [DataContract]
    public class GeoCukAdjustResult
    {
        [DataMember] public string ProjectName { get; set; }
        [DataMember] public string Result { get; set; }
        [DataMember] public DateTime Date { get; set; }
        /// <summary>The addresses of the devices that the calibration covered.</summary>
        [DataMember] public List<string> Devices { get; set; }
        [DataMember] public List<GeoCukIncident> Incidents { get; set; }
    }

    /// <summary>The CUK error codes that a calibration found at a device's address (empty for the first device).</summary>
    [DataContract]
    public class GeoCukIncident
    {
        [DataMember] public string Equipment { get; set; }
        [DataMember] public List<string> ErrorCode { get; set; }
    }

    [DataContract]
    public class GeoCukAdjustmentHistory
    {
        [DataMember] public string ProjectName { get; set; }
        [DataMember] public string Result { get; set; }
        [DataMember] public DateTime Date { get; set; }
        /// <summary>"address message-id" of each error found.</summary>
        [DataMember] public List<string> Errors { get; set; }
    }

    [DataContract]
    public class GeoCukWebServiceAccountSetting
    {
        [DataMember] public string User { get; set; }
        [DataMember] public string Password { get; set; }
    }

    [DataContract]
    public class GeoCukWebServiceState
    {
        [DataMember] public bool IsRunning { get; set; }
    }

    [DataContract]
    public class GroupTreeInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// SubGroups holds GroupTreeInfo again, so the tree nests to any depth. The contract does
        /// not set IsReference, so an instance reached twice is written twice, and a cycle makes
        /// serialization fail.
        /// </summary>
        [DataMember] public List<GroupTreeInfo> SubGroups { get; set; }
    }

    [DataContract]
    public class GwServerInfo
    {
        /// <summary>
        /// GwServerInfo and GwSetting both wrap a GatewayConfig.GwSettingConfig. Only the member
        /// name, Server here and Setting in GwSetting, tells them apart on the wire.
        /// </summary>
        [DataMember] public GatewayConfig.GwSettingConfig Server { get; set; }
    }

    [DataContract]
    public class GwSetting
    {
        [DataMember] public GatewayConfig.GwSettingConfig Setting { get; set; }
    }

    /// <summary>A notification mail sent about a device.</summary>
    [DataContract]
    public class HistoryInfo
    {
        [DataMember] public Guid MailId { get; set; }
        [DataMember] public DateTime SentDate { get; set; }
        [DataMember] public string To { get; set; }
        [DataMember] public string Subject { get; set; }
        [DataMember] public string Body { get; set; }
    }

    [DataContract]
    public class LMLicense
    {
        /// <summary>
        /// This wraps the whole LicenseInfo. RemoteLicenseInfo.From copies only Type, TypeName,
        /// StartDate and EndDate from it.
        /// </summary>
        [DataMember] public LicenseInfo License { get; set; }
    }

    [DataContract]
    public class LanguageInfo
    {
        [DataMember] public LanguageKind Language { get; set; }
    }

    [DataContract]
    public class LastUpdateDate
    {
        [DataMember] public DateTime Date { get; set; }
    }


    /// <summary>Whether the load-install (LS) is there, and the backups it keeps.</summary>
    [DataContract]
    public class LsStateInfo
    {
        [DataMember] public bool IsInstalled { get; set; }
        [DataMember] public List<string> BackupFiles { get; set; }
    }

    [DataContract]
    public class MailSetting
    {
        [DataMember] public MailConfig Mail { get; set; }
    }

    /// <summary>A part of a device: its used time, the hours since its reset, and its maintenance limit (0 for none).</summary>
    [DataContract]
    public class PartsMaintenanceInfo
    {
        [DataMember] public string PartsDefId { get; set; }
        [DataMember] public double TotalUseHour { get; set; }
        [DataMember] public double UseHourSinceReset { get; set; }
        [DataMember] public double Threshold { get; set; }
    }

    [DataContract]
    public class MaintenanceInfo
    {
        [DataMember] public List<PartsMaintenanceInfo> Parts { get; set; }
    }

    /// <summary>The parts of the devices that a maintenance report covers.</summary>
    [DataContract]
    public class MaintenanceReport
    {
        [DataMember] public List<MaintenanceReportItem> Items { get; set; }
    }

    /// <summary>
    /// Every PartsMaintenanceInfo member is inherited. DataContractSerializer writes the base
    /// members before DeviceId, DeviceName and IsDue.
    /// </summary>
    [DataContract]
    public class MaintenanceReportItem : PartsMaintenanceInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string DeviceName { get; set; }
        /// <summary>Whether the part has reached its limit.</summary>
        [DataMember] public bool IsDue { get; set; }
    }

    /// <summary>The devices a maintenance report covers; every device when none is named.</summary>
    [DataContract]
    public class MaintenanceReportSetting
    {
        [DataMember] public List<Guid> DeviceIds { get; set; }
    }

    [DataContract]
    public class NotificationIDInfo
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public bool IsProhibited { get; set; }
    }

    [DataContract]
    public class NotifySetting
    {
        [DataMember] public NotifyConfig Notify { get; set; }
    }

    [DataContract]
    public class NumberUnreadErrorLogInfo
    {
        [DataMember] public int Count { get; set; }
    }

    [DataContract]
    public class ProjectorErrorInfo
    {
        [DataMember] public List<SystemHistoryInfo> ErrorList { get; set; }
    }

    /// <summary>One logged error, warning or recovery of a device; Id is what SetReadAlready and SetUnread take.</summary>
    [DataContract]
    public class SystemHistoryInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string DeviceName { get; set; }
        [DataMember] public ErrorType Type { get; set; }
        [DataMember] public string DetailMessageId { get; set; }
        [DataMember] public bool Recovered { get; set; }
        [DataMember] public bool IsRead { get; set; }
    }

    [DataContract]
    public class ProjectorListInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string ModelName { get; set; }
        /// <summary>
        /// ParentId is a non-nullable Guid, so every entry carries some parent value. It holds
        /// Guid.Empty when nothing sets it.
        /// </summary>
        [DataMember] public Guid ParentId { get; set; }
    }

    /// <summary>
    /// The enum is not a [DataContract], so states go on the wire by name. In code Waiting is 0,
    /// Executing 1 and Completed 2, so a freshly created QueryStateInfo holds Waiting.
    /// </summary>
    public enum InvokeState { Waiting, Executing, Completed }

    /// <summary>What QueryState asks about: the session's registration or test connection, or its device control.</summary>
    public enum QueryStateRequestType { Registration, DeviceControl }

    [DataContract]
    public class QueryStateInfo
    {
        /// <summary>The device being registered; its test connection runs while Executing.</summary>
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public InvokeState State { get; set; }
        [DataMember] public ErrorId Result { get; set; }
    }

    [DataContract]
    public class RemoteActivationInfo
    {
        /// <summary>
        /// Status uses the same LicenseType as RemoteLicenseInfo.Type, alongside the full
        /// LicenseInfo.
        /// </summary>
        [DataMember] public LicenseType Status { get; set; }
        [DataMember] public LicenseInfo License { get; set; }
        [DataMember] public DateTime ActivatedDate { get; set; }
    }

    [DataContract]
    public class RemoteAroundDeviceInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public AroundDeviceInfoList AroundDeviceInfos { get; set; }
    }

    [DataContract]
    public class RemoteDigitalLinkSwitcherInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public ProjectorConnectStatus ConnectStatus { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public DateTime LastUpdateDate { get; set; }
    }

    /// <summary>What a network camera's digital input detected, and when.</summary>
    [DataContract]
    public class RemoteDioResult
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public DateTime Time { get; set; }
        [DataMember] public bool IsDetected { get; set; }

        /// <summary>
        /// Callers must allow a null return, since a null result gives null. Otherwise Id, Time and
        /// IsDetected are copied into a new object; a result with IsDetected true comes back as a
        /// new RemoteDioResult with IsDetected true.
        /// </summary>
        public static RemoteDioResult From(Controller.DioResult result) => result == null ? null : new RemoteDioResult { Id = result.Id, Time = result.Time, IsDetected = result.IsDetected };
    }

    [DataContract]
    public class RemoteGroupInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Memo { get; set; }
        [DataMember] public bool IsCamera { get; set; }
        [DataMember] public Guid ParentId { get; set; }
    }

    [DataContract]
    public class RemoteLicenseInfo
    {
        [DataMember] public LicenseType Type { get; set; }
        [DataMember] public string TypeName { get; set; }
        [DataMember] public DateTime StartDate { get; set; }
        [DataMember] public DateTime EndDate { get; set; }

        /// <summary>The licence as the clients see it; null for none.</summary>
        public static RemoteLicenseInfo From(LicenseInfo license) => license == null ? null : new RemoteLicenseInfo
        {
            Type = license.Type, TypeName = license.TypeName, StartDate = license.StartDate, EndDate = license.EndDate,
        };
        /// <summary>
        /// From does not set ErrorID, so a licence converted there carries 0 until the caller sets
        /// it. From itself is a method and is not serialized; only the DataMember properties are.
        /// </summary>
        [DataMember] public int ErrorID { get; set; }
    }

    [DataContract]
    public class RemoteMaintenanceSetting
    {
        [DataMember] public List<PartsMaintenanceSetting> Parts { get; set; }
    }

    /// <summary>A part's temperature at a time, in the unit that the answer names.</summary>
    [DataContract]
    [KnownType(typeof(DeviceTemperature))]
    public class RemoteTemperatureInfo
    {
        /// <summary>
        /// The KnownType attribute on the class lets a DeviceTemperature be sent where a
        /// RemoteTemperatureInfo is declared, with its type named in the message. Without it the
        /// serializer rejects the subclass.
        /// </summary>
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public string PartsId { get; set; }
        [DataMember] public double Temperature { get; set; }
    }

    /// <summary>A temperature part of a device.</summary>
    [DataContract]
    public class RemoteTemperatureType
    {
        [DataMember] public string PartsId { get; set; }
    }

    /// <summary>The AC voltage at a time.</summary>
    [DataContract]
    public class RemoteVoltageInfo
    {
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public double Voltage { get; set; }
    }

    [DataContract]
    public class RmStateInfo
    {
        /// <summary>Whether the licence allows remote maintenance.</summary>
        [DataMember] public bool IsRmsLicense { get; set; }
        /// <summary>
        /// The licence and gateway states are reported as separate flags, so either can be true
        /// without the other.
        /// </summary>
        [DataMember] public bool IsGatewayConnected { get; set; }
        [DataMember] public string LocationId { get; set; }
    }

    [DataContract]
    public class SnmpSetting
    {
        [DataMember] public SnmpConfig Snmp { get; set; }
    }

    [DataContract]
    public class TemperatureInfoSetting
    {
        [DataMember] public TemperatureUnitType UnitType { get; set; }
    }

    /// <summary>
    /// The enum is not a [DataContract], so members go on the wire as CELSIUS or FAHRENHEIT.
    /// CELSIUS is 0, so a TemperatureInfoSetting whose UnitType is never set holds CELSIUS.
    /// </summary>
    public enum TemperatureUnitType { CELSIUS, FAHRENHEIT }

    [DataContract]
    public class UserInfo
    {
        [DataMember] public string User { get; set; }
        [DataMember] public UserAuth Auth { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
    }
}

namespace PJAW.RemoteInterface.Data.Data_API { internal class _Placeholder { } }
namespace PJAW.Data { internal class _Placeholder { } }
namespace PJAW.UserManager { internal class _Placeholder { } }
namespace PJAW.UserManager.Data { internal class _Placeholder { } }

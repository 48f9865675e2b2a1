/*
 * The requests of the web service's operations. Every request of a signed-in client carries its
 * session as a SessionRequest.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PJAW.Configuration;
using PJAW.Control;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;
using PJAW.UserList;

namespace PJAW.AwsWebService.Data
{
    /// <summary>
    /// Data contracts that clients send to the web service's operations, one class per operation,
    /// holding only serializable properties and no logic. Classes derived from SessionRequest
    /// inherit its SessionId, which the serializer writes before the class's own members. The rest,
    /// such as LoginRequest, StartRequest, ChangeUserPasswordRequest and the licence file and code
    /// requests, hold credentials, a path or a code instead. No DataMember sets a Name, so each
    /// property name, lower-case ones included, is its wire name, and renaming it breaks existing
    /// clients. A member left out of an incoming message keeps its type's default: Guid.Empty,
    /// DateTime.MinValue, 0, false or null.
    /// </summary>
    [DataContract]
    public class AddDeviceRequest : SessionRequest
    {
        [DataMember] public AroundDeviceInfoList AroundDeviceInfo { get; set; }
        /// <summary>
        /// IpAddr is a plain string; this type checks neither its format nor that it is present, so
        /// an omitted address arrives as null.
        /// </summary>
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        /// <summary>
        /// With no Order set, members follow SessionId in ordinal name order: AroundDeviceInfo,
        /// IpAddr, Memo1, Memo2, PJLinkPassword, ParentId, Password, SupportEws, User.
        /// PJLinkPassword comes before ParentId because upper-case J (74) sorts before lower-case a
        /// (97).
        /// </summary>
        [DataMember] public string PJLinkPassword { get; set; }
        /// <summary>
        /// A Guid, so an omitted parent arrives as Guid.Empty rather than null; nothing in this
        /// class tells the two cases apart.
        /// </summary>
        [DataMember] public Guid ParentId { get; set; }
        [DataMember] public string Password { get; set; }
        /// <summary>
        /// A bool, so leaving it out of a message reads as false.
        /// </summary>
        [DataMember] public bool SupportEws { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class AddGroupRequest : SessionRequest
    {
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public Guid ParentId { get; set; }
        /// <summary>
        /// The lower-case wire name sorts after every upper-case one in ordinal order, so the
        /// message is written SessionId, Memo1, Name, ParentId, isCamera.
        /// </summary>
        [DataMember] public bool isCamera { get; set; }
    }

    /// <summary>
    /// Same members and names as AddDeviceRequest, but a separate contract, so a member added to
    /// one does not appear in the other.
    /// </summary>
    [DataContract]
    public class AddProjectorRequest : SessionRequest
    {
        [DataMember] public AroundDeviceInfoList AroundDeviceInfo { get; set; }
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public Guid ParentId { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public bool SupportEws { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class AddUserRequest : SessionRequest
    {
        [DataMember] public UserAuth Auth { get; set; }
        /// <summary>
        /// password and user are lower-case wire names; in ordinal order Auth is written first,
        /// then password, then user.
        /// </summary>
        [DataMember] public string password { get; set; }
        [DataMember] public string user { get; set; }
    }

    [DataContract]
    public class AroundDeviceInfoRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
    }

    /// <summary>
    /// Holds the account and memo fields of ChangeProjectorRequest without IpAddr and SupportEws;
    /// TargetId takes the place of the ParentId of the add requests.
    /// </summary>
    [DataContract]
    public class ChangeDeviceAccountSettingRequest : SessionRequest
    {
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class ChangeDeviceSettingRequest : SessionRequest
    {
        [DataMember] public SignalControlMode NoSignalControl { get; set; }
        /// <summary>
        /// The wire name is targetId, lower-case unlike the TargetId of most other requests. The
        /// serializer matches names case-sensitively, so a client sending TargetId leaves this at
        /// Guid.Empty.
        /// </summary>
        [DataMember] public Guid targetId { get; set; }
    }

    [DataContract]
    public class ChangeDigitalLinkSwitcherInfoRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public DigitalLinkSwitcherInfo DigitalLinkSwitcherInfo { get; set; }
    }

    [DataContract]
    public class ChangeDioSettingRequest : SessionRequest
    {
        /// <summary>
        /// DeviceId and TargetId are separate Guids with no link enforced here; either one left out
        /// arrives as Guid.Empty.
        /// </summary>
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public DioSetting DioSetting { get; set; }
        [DataMember] public Guid TargetId { get; set; }
    }

    [DataContract]
    public class ChangeGroupRequest : SessionRequest
    {
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        /// <summary>
        /// Lower-case like the isCamera of AddGroupRequest, and written last for the same ordinal
        /// reason.
        /// </summary>
        [DataMember] public bool isCamera { get; set; }
    }

    [DataContract]
    public class ChangeNetworkCameraInfoRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public NetworkCameraInfo NetworkCameraInfo { get; set; }
        /// <summary>
        /// Lower-case wire name, written after the two upper-case members; false when omitted.
        /// </summary>
        [DataMember] public bool isConnect { get; set; }
    }

    /// <summary>
    /// Carries IpAddr and SupportEws besides the fields of ChangeDeviceAccountSettingRequest, but
    /// no AroundDeviceInfo, unlike AddProjectorRequest.
    /// </summary>
    [DataContract]
    public class ChangeProjectorRequest : SessionRequest
    {
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public bool SupportEws { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        [DataMember] public string User { get; set; }
    }

    /// <summary>
    /// Not derived from SessionRequest, so the message has no SessionId at all; it is written
    /// newPassword, oldPassword, user.
    /// </summary>
    [DataContract]
    public class ChangeUserPasswordRequest
    {
        [DataMember] public string newPassword { get; set; }
        [DataMember] public string oldPassword { get; set; }
        [DataMember] public string user { get; set; }
    }

    /// <summary>
    /// Declares no members, so on the wire it is only the inherited SessionId. The same holds for
    /// EndRequest, the GetGeoCuk requests, the two Mmcs schedule getters,
    /// GetPushNotificationStatus, ServiceDateTimeRequest and StopUpdateProjectorInfoRequest.
    /// </summary>
    [DataContract]
    public class CheckGeoCukWebServieResquest : SessionRequest
    {

    }

    /// <summary>
    /// Has no SessionId; its shape matches SetupLicenseWithFileRequest, while
    /// LicenseInfoWithFileRequest carries the same path plus a session.
    /// </summary>
    [DataContract]
    public class CheckLicenseWithFileRequest
    {
        [DataMember] public string LicenseFilePath { get; set; }
    }

    [DataContract]
    public class CreateAccumulateDataFileRequest : SessionRequest
    {
        /// <summary>
        /// A plain int with no range check in this type; an omitted value reads as 0.
        /// </summary>
        [DataMember] public int DataFileType { get; set; }
    }

    [DataContract]
    public class CreateEnvironmentHistoryFileRequest : SessionRequest
    {
        /// <summary>
        /// Ordinal order writes BeAllInfos, EndDate, ProjectorId, StartDate, so EndDate precedes
        /// StartDate on the wire. The class itself neither orders nor compares the two dates, and
        /// an omitted date reads as DateTime.MinValue.
        /// </summary>
        [DataMember] public bool BeAllInfos { get; set; }
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public Guid ProjectorId { get; set; }
        [DataMember] public DateTime StartDate { get; set; }
    }

    [DataContract]
    public class CreateHistoryFileRequest : SessionRequest
    {
        [DataMember] public Guid MailId { get; set; }
        [DataMember] public Guid ProjectorId { get; set; }
    }

    [DataContract]
    public class CreateSelectAccumulateDataFileRequest : SessionRequest
    {
        [DataMember] public int DataFileType { get; set; }
        /// <summary>
        /// Left out of a message, the list stays null rather than empty, so a reader must handle
        /// both null and zero entries.
        /// </summary>
        [DataMember] public List<string> FileList { get; set; }
    }

    [DataContract]
    public class CreateSysHistoryFileRequest : SessionRequest
    {
        [DataMember] public bool NeedAllData { get; set; }
    }

    [DataContract]
    public class DefaultMaintenanceSettingRequest : SessionRequest
    {
        [DataMember] public string ModelName { get; set; }
    }

    [DataContract]
    public class DelayUpdateProjectorInfoRequest : SessionRequest
    {
        /// <summary>
        /// A plain int; nothing here limits it, and an omitted value reads as 0.
        /// </summary>
        [DataMember] public int DelayMinute { get; set; }
    }

    [DataContract]
    public class DeleteDigitalLinkSwitcherInfoRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public Guid TargetId { get; set; }
    }

    [DataContract]
    public class DeleteNetworkCameraInfoRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public Guid TargetId { get; set; }
    }

    [DataContract]
    public class DeleteUserInfo : SessionRequest
    {
        /// <summary>
        /// Lower-case wire name, the same as in AddUserRequest and LoginRequest.
        /// </summary>
        [DataMember] public string user { get; set; }
    }

    [DataContract]
    public class DeviceControlRequest : SessionRequest
    {
        /// <summary>
        /// Null when omitted, which is distinct from an empty list; the class does not cap the
        /// number of entries.
        /// </summary>
        [DataMember] public List<ControlRequestData> RequestList { get; set; }
    }

    [DataContract]
    public class DeviceIpAddressRequest : SessionRequest
    {
        [DataMember] public Guid Id { get; set; }
    }

    [DataContract]
    public class DeviceNodeRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public DeviceNodeType Type { get; set; }
    }

    [DataContract]
    public class DeviceRequest : SessionRequest
    {
        /// <summary>
        /// A string, unlike the Guid DeviceId of the other requests, so no Guid format is enforced
        /// when the message is read.
        /// </summary>
        [DataMember] public string DeviceId { get; set; }
    }

    [DataContract]
    public class DigitalLinkStatusRequest : SessionRequest
    {
        /// <summary>
        /// Both members are lower-case wire names; ordinal order writes digitalLinkId before id.
        /// </summary>
        [DataMember] public Guid digitalLinkId { get; set; }
        [DataMember] public Guid id { get; set; }
    }

    [DataContract]
    public class EndRequest : SessionRequest
    {

    }

    [DataContract]
    public class ErrorSettingRequest : SessionRequest
    {
        /// <summary>
        /// Both members share one setting type, and ordinal order writes ChangedData before
        /// SrcData. The same pair appears in the general, mail, notify, SNMP, temperature and
        /// maintenance setting requests.
        /// </summary>
        [DataMember] public ErrorSetting ChangedData { get; set; }
        [DataMember] public ErrorSetting SrcData { get; set; }
    }

    [DataContract]
    public class GatewayServerInfoRequest : SessionRequest
    {
        [DataMember] public GwServerInfo Info { get; set; }
    }

    [DataContract]
    public class GatewayServerInfoWithFileRequest : SessionRequest
    {
        [DataMember] public string ServerInfoFile { get; set; }
    }

    [DataContract]
    public class GatewaySettingInfoRequest : SessionRequest
    {
        [DataMember] public GwSetting Info { get; set; }
    }

    [DataContract]
    public class GeneralSettingRequest : SessionRequest
    {
        [DataMember] public GeneralSetting ChangedData { get; set; }
        [DataMember] public GeneralSetting SrcData { get; set; }
    }

    [DataContract]
    public class GetCreateAccumulateDataFileProgressRequest : SessionRequest
    {
        /// <summary>
        /// DataFileType and DataId share names and types with members of
        /// CreateAccumulateDataFileResponce.
        /// </summary>
        [DataMember] public int DataFileType { get; set; }
        [DataMember] public Guid DataId { get; set; }
    }

    [DataContract]
    public class GetDioResultHistoryRequest : SessionRequest
    {
        [DataMember] public Guid HistoryId { get; set; }
    }

    [DataContract]
    public class GetDioResultRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public Guid TargetId { get; set; }
    }

    [DataContract]
    public class GetGeoCukAdjustResultRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetGeoCukAdjustmentHistoryRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetGeoCukConfigurationRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetGeoCukProjectListRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetGeoCukRMIAInformationRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetMmcsCommandScheduleInfoRequest : SessionRequest
    {

    }

    [DataContract]
    public class GetNetworkCameraImageRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public Guid TargetId { get; set; }
    }

    [DataContract]
    public class GetNodeRequest : SessionRequest
    {
        /// <summary>
        /// Type sorts before id because upper-case T precedes lower-case i in ordinal order; id is
        /// a lower-case wire name.
        /// </summary>
        [DataMember] public ClientSoftwareType Type { get; set; }
        [DataMember] public Guid id { get; set; }
    }

    [DataContract]
    public class GetPushNotificationStatus : SessionRequest
    {

    }

    [DataContract]
    public class GetRemotePreviewImageRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
    }

    [DataContract]
    public class GetUpdateMmcsCommandScheduleInfoRequest : SessionRequest
    {

    }

    [DataContract]
    public class ImportDeviceRequest : SessionRequest
    {
        /// <summary>
        /// Adds DeviceName and ModelName to the fields of AddDeviceRequest and has no
        /// AroundDeviceInfo.
        /// </summary>
        [DataMember] public string DeviceName { get; set; }
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        [DataMember] public string ModelName { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public Guid ParentId { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public bool SupportEws { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class IsCommunicateDeviceRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
    }

    [DataContract]
    public class LSDownloadRequest : SessionRequest
    {
        [DataMember] public string DstPath { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public string SrcPath { get; set; }
        /// <summary>
        /// Type is a plain int with no range check here; DstPath, FileName and SrcPath are plain
        /// strings that this class neither joins nor validates.
        /// </summary>
        [DataMember] public int Type { get; set; }
    }

    [DataContract]
    public class LicenseInfoWithCodeRequest : SessionRequest
    {
        /// <summary>
        /// Nests the session-less SetupLicenseCodeRequest, so its four strings travel inside a
        /// message that does carry a SessionId.
        /// </summary>
        [DataMember] public SetupLicenseCodeRequest Info { get; set; }
    }

    [DataContract]
    public class LicenseInfoWithFileRequest : SessionRequest
    {
        [DataMember] public string LicenseFilePath { get; set; }
    }

    /// <summary>
    /// Has no SessionId, so it can be sent without one; StartRequest has exactly the same two
    /// members.
    /// </summary>
    [DataContract]
    public class LoginRequest
    {
        [DataMember] public string password { get; set; }
        [DataMember] public string user { get; set; }
    }

    [DataContract]
    public class MailSettingRequest : SessionRequest
    {
        [DataMember] public MailSetting ChangedData { get; set; }
        [DataMember] public MailSetting SrcData { get; set; }
    }

    [DataContract]
    public class MaintenanceReportRequest : SessionRequest
    {
        [DataMember] public MaintenanceReportSetting Setting { get; set; }
    }

    [DataContract]
    public class MaintenanceSettingRequest : SessionRequest
    {
        [DataMember] public RemoteMaintenanceSetting ChangedData { get; set; }
        [DataMember] public RemoteMaintenanceSetting SrcData { get; set; }
        /// <summary>
        /// Lower-case wire name, written after ChangedData and SrcData in ordinal order.
        /// </summary>
        [DataMember] public Guid id { get; set; }
    }

    [DataContract]
    public class MoveRequest : SessionRequest
    {
        /// <summary>
        /// Both are lower-case wire names, written nodeId then targetId.
        /// </summary>
        [DataMember] public Guid nodeId { get; set; }
        [DataMember] public Guid targetId { get; set; }
    }

    [DataContract]
    public class NotifyDownloadCompleteRequest : SessionRequest
    {
        [DataMember] public DownloadCompleteInfo Info { get; set; }
    }

    [DataContract]
    public class NotifySettingRequest : SessionRequest
    {
        [DataMember] public NotifySetting ChangedData { get; set; }
        [DataMember] public NotifySetting SrcData { get; set; }
    }

    [DataContract]
    public class ProhibitionNotificationIDRequest : SessionRequest
    {
        /// <summary>
        /// Null when omitted; duplicate IDs are not removed by this class.
        /// </summary>
        [DataMember] public List<string> MessageIDList { get; set; }
    }

    [DataContract]
    public class ProjectorRequest : SessionRequest
    {
        [DataMember] public Guid id { get; set; }
    }

    [DataContract]
    public class QueryStateRequest : SessionRequest
    {
        /// <summary>
        /// A plain int; its meaning and range are not fixed by this class, and an omitted value
        /// reads as 0.
        /// </summary>
        [DataMember] public int RequestType { get; set; }
    }

    [DataContract]
    public class ResetTimeRequest : SessionRequest
    {
        [DataMember] public Guid Id { get; set; }
        /// <summary>
        /// Parts is a plain string with no format check here.
        /// </summary>
        [DataMember] public string Parts { get; set; }
    }

    [DataContract]
    public class ServiceDateTimeRequest : SessionRequest
    {

    }

    /// <summary>
    /// Base of most requests; because it is itself a DataContract, its SessionId is serialized in
    /// each derived message ahead of the derived members.
    /// </summary>
    [DataContract]
    public class SessionRequest
    {
        /// <summary>
        /// Guid.Empty when a client leaves it out; this class does not reject that value.
        /// </summary>
        [DataMember] public Guid SessionId { get; set; }
    }

    [DataContract]
    public class SetErrorLogRequest : SessionRequest
    {
        [DataMember] public Guid ErrorLogId { get; set; }
    }

    [DataContract]
    public class SetGeoCukAdjustmentResultRequest : SessionRequest
    {
        [DataMember] public GeoCukAdjustResult Response { get; set; }
    }

    [DataContract]
    public class SetGeoCukConfigurationRequest : SessionRequest
    {
        /// <summary>
        /// Same two lower-case members as LoginRequest, but sent with a SessionId.
        /// </summary>
        [DataMember] public string password { get; set; }
        [DataMember] public string user { get; set; }
    }

    [DataContract]
    public class SetGeoCukMisalignmentRequest : SessionRequest
    {
        /// <summary>
        /// Null when omitted, which differs from an empty list. Members are written
        /// AdjustmentItems, ApplicationID, CukProjectName, as in SetGeoCukRecalibrationRequest,
        /// which adds Target.
        /// </summary>
        [DataMember] public List<string> AdjustmentItems { get; set; }
        [DataMember] public string ApplicationID { get; set; }
        [DataMember] public string CukProjectName { get; set; }
    }

    [DataContract]
    public class SetGeoCukRecalibrationRequest : SessionRequest
    {
        [DataMember] public List<string> AdjustmentItems { get; set; }
        [DataMember] public string ApplicationID { get; set; }
        [DataMember] public string CukProjectName { get; set; }
        [DataMember] public string Target { get; set; }
    }

    [DataContract]
    public class SetMmcsCommandScheduleInfoRequest : SessionRequest
    {
        [DataMember] public List<CommandListScheduleInfo> Info { get; set; }
    }

    [DataContract]
    public class SetUpdateMmcsCommandScheduleInfoRequest : SessionRequest
    {
        /// <summary>
        /// A plain int sent with Info; the class checks neither its value nor that Info is
        /// non-null.
        /// </summary>
        [DataMember] public int Action { get; set; }
        [DataMember] public List<CommandListScheduleInfo> Info { get; set; }
    }

    /// <summary>
    /// Same single member as CheckLicenseWithFileRequest, and likewise no SessionId.
    /// </summary>
    [DataContract]
    public class SetupLicenseWithFileRequest
    {
        [DataMember] public string LicenseFilePath { get; set; }
    }

    [DataContract]
    public class SnmpSettingRequest : SessionRequest
    {
        [DataMember] public SnmpSetting ChangedData { get; set; }
        [DataMember] public SnmpSetting SrcData { get; set; }
    }

    [DataContract]
    public class StartRequest
    {
        [DataMember] public string password { get; set; }
        [DataMember] public string user { get; set; }
    }

    [DataContract]
    public class StopUpdateProjectorInfoRequest : SessionRequest
    {

    }

    [DataContract]
    public class TemperatureHistoryRequest : SessionRequest
    {
        /// <summary>
        /// DeviceId and Id are separate Guids; ordinal order writes DeviceId, EndDate, Id,
        /// StartDate.
        /// </summary>
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public DateTime StartDate { get; set; }
    }

    [DataContract]
    public class TemperatureInfoSettingRequest : SessionRequest
    {
        [DataMember] public TemperatureInfoSetting ChangedData { get; set; }
        [DataMember] public TemperatureInfoSetting SrcData { get; set; }
    }

    [DataContract]
    public class TemperatureMonitorRequest : SessionRequest
    {
        [DataMember] public Guid Id { get; set; }
        /// <summary>
        /// A plain int with no range check here; 0 when omitted.
        /// </summary>
        [DataMember] public int Range { get; set; }
    }

    [DataContract]
    public class TemperatureTypeListRequest : SessionRequest
    {
        [DataMember] public Guid Id { get; set; }
    }

    /// <summary>
    /// Combines AroundDeviceInfo from AddDeviceRequest with the address and account fields of
    /// ChangeProjectorRequest, but has no memos and no SupportEws.
    /// </summary>
    [DataContract]
    public class TestConnectionRequest : SessionRequest
    {
        [DataMember] public AroundDeviceInfoList AroundDeviceInfo { get; set; }
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class TestMailRequest : SessionRequest
    {
        [DataMember] public MailConfig Mail { get; set; }
    }

    [DataContract]
    public class TestSnmpRequest : SessionRequest
    {
        [DataMember] public SnmpConfig Snmp { get; set; }
        [DataMember] public SnmpTrapType Trap { get; set; }
    }

    [DataContract]
    public class UpdateDifferentDeviceInfoRequest : SessionRequest
    {
        /// <summary>
        /// Adds ModelName and Name to the fields of ChangeProjectorRequest and drops SupportEws.
        /// </summary>
        [DataMember] public string IpAddr { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        [DataMember] public string ModelName { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string PJLinkPassword { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        [DataMember] public string User { get; set; }
    }

    [DataContract]
    public class UpdateDigitalLinkInfoRequest : SessionRequest
    {
        [DataMember] public Guid DigitalLinkId { get; set; }
        [DataMember] public Guid id { get; set; }
    }

    [DataContract]
    public class UpdateProjectorInfoRequest : SessionRequest
    {
        /// <summary>
        /// Null when omitted; duplicate Guids are not removed here.
        /// </summary>
        [DataMember] public List<Guid> DeviceList { get; set; }
    }

    [DataContract]
    public class VoltageHistoryRequest : SessionRequest
    {
        /// <summary>
        /// Ordinal order writes EndDate, Id, StartDate; the dates are neither ordered nor compared
        /// in this class.
        /// </summary>
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public DateTime StartDate { get; set; }
    }

    [DataContract]
    public class VoltageMonitorRequest : SessionRequest
    {
        [DataMember] public Guid Id { get; set; }
        /// <summary>
        /// Same shape as TemperatureMonitorRequest: an Id and a plain int Range.
        /// </summary>
        [DataMember] public int Range { get; set; }
    }
    /// <summary>A licence setup code with the licence it is for; it needs no session.</summary>
    [DataContract]
    public class SetupLicenseCodeRequest
    {
        /// <summary>
        /// Declared SetupCode, LicenseType, StartDate, EndDate but written EndDate, LicenseType,
        /// SetupCode, StartDate, because the serializer orders members without Order by name.
        /// </summary>
        [DataMember] public string SetupCode { get; set; }
        [DataMember] public string LicenseType { get; set; }
        /// <summary>
        /// The dates are strings, unlike the DateTime dates of other requests, so no date format is
        /// checked when the message is read.
        /// </summary>
        [DataMember] public string StartDate { get; set; }
        [DataMember] public string EndDate { get; set; }
    }
}

/*
 * The responses of the web service's operations and the data they carry. Every response has the
 * Result of its ErrorResponse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PJAW.Activation;
using PJAW.RemoteInterface.Data;
using PJAW.UserList;
using PJAW.AwsWebService.Data.Data_API;

namespace PJAW.AwsWebService.Data
{
    /// <summary>
    /// Data contracts the web service returns. Each response class derives from ErrorResponse, so
    /// its Result is serialized first, followed by the class's own members in ordinal name order.
    /// Some classes add a constructor that sets Result and the payload in one call. Those classes
    /// have no parameterless constructor, so code must use it, though DataContractSerializer can
    /// still read them because it does not run constructors. A few classes do not derive from
    /// ErrorResponse and mostly appear as payload of others, such as LoginInfo inside
    /// LoginResponse. A member missing from a message keeps its type's default: null for lists and
    /// objects, 0, false or Guid.Empty.
    /// </summary>
    [DataContract]
    public class ActivationInfoResponse : ErrorResponse
    {
        [DataMember] public RemoteActivationInfo Info { get; set; }
    }

    [DataContract]
    public class AroundDeviceInfoResponse : ErrorResponse
    {
        /// <summary>
        /// Because this is the only constructor, new AroundDeviceInfoResponse() does not compile,
        /// so every creation site passes both a result and info, which may be null.
        /// </summary>
        public AroundDeviceInfoResponse(ErrorId result, RemoteAroundDeviceInfo info) { Result = result; Info = info; }
        [DataMember] public RemoteAroundDeviceInfo Info { get; set; }
    }

    [DataContract]
    public class CheckGeoCukWebServiceResponse : ErrorResponse
    {
        [DataMember] public GeoCukWebServiceState Info { get; set; }
    }

    [DataContract]
    public class CheckLicenseWithCodeResponse : ErrorResponse
    {
        [DataMember] public SetupLicenseCodeResult SetupResult { get; set; }
    }

    [DataContract]
    public class CheckLicenseWithFileResponse : ErrorResponse
    {
        [DataMember] public CheckLicenseFileResult CheckResult { get; set; }
    }

    /// <summary>
    /// Declared Info, DataFileType, DataId, Interval but written DataFileType, DataId, Info,
    /// Interval after Result, because members without Order are ordered by name.
    /// </summary>
    [DataContract]
    public class CreateAccumulateDataFileResponce : ErrorResponse
    {
        [DataMember] public string Info { get; set; }
        [DataMember] public int DataFileType { get; set; }
        [DataMember] public Guid DataId { get; set; }
        /// <summary>
        /// A plain int whose unit this class does not fix; 0 when not set.
        /// </summary>
        [DataMember] public int Interval { get; set; }
    }

    [DataContract]
    public class CreateFileResponse : ErrorResponse
    {
        [DataMember] public string Info { get; set; }
    }

    [DataContract]
    public class DelayUpdateProjectorInfoResponse : ErrorResponse
    {
        /// <summary>
        /// A string, not a DateTime, so the service and client must agree on its format outside
        /// this contract.
        /// </summary>
        [DataMember] public string NextTiming { get; set; }
    }

    [DataContract]
    public class DeviceControlResponse : ErrorResponse
    {
        /// <summary>
        /// Null when not set; this class does not tie its length to the RequestList of
        /// DeviceControlRequest.
        /// </summary>
        [DataMember] public List<ControlResponse> ResponseList { get; set; }
    }

    /// <summary>
    /// Element of DeviceDetailResponse.Info; it pairs a projector record with a DeviceId and has no
    /// Result of its own.
    /// </summary>
    [DataContract]
    public class DeviceDetailInfo
    {
        [DataMember] public RemoteProjectorInfo Projector { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
    }

    [DataContract]
    public class DeviceDetailResponse : ErrorResponse
    {
        [DataMember] public List<DeviceDetailInfo> Info { get; set; }
    }

    [DataContract]
    public class DeviceIdListResponse : ErrorResponse
    {
        [DataMember] public List<DeviceIdInfo> Info { get; set; }
    }


    [DataContract]
    public class DeviceIpAddressResponse : ErrorResponse
    {
        /// <summary>
        /// The address is passed through as a string without parsing, so null or any text is stored
        /// as given.
        /// </summary>
        public DeviceIpAddressResponse(ErrorId result, string ipAddress) { Result = result; IpAddress = ipAddress; }
        [DataMember] public string IpAddress { get; set; }
    }

    /// <summary>
    /// Not derived from ErrorResponse, so it carries no Result; DeviceId is written before
    /// Temperature.
    /// </summary>
    [DataContract]
    public class DeviceTemperatureHistoryInfo
    {
        [DataMember] public List<DeviceTemperature> Temperature { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
    }

    [DataContract]
    public class DigitalLinkResponse : ErrorResponse
    {
        [DataMember] public RemoteDigitalLinkSwitcherInfo Info { get; set; }
    }

    /// <summary>
    /// Base of every response class here and not abstract, so it can be returned alone;
    /// EwsReceiveResponse and the five Set...Response classes with empty bodies add nothing to it.
    /// </summary>
    [DataContract]
    public class ErrorResponse
    {
        [DataMember] public ErrorId Result { get; set; }
    }

    [DataContract]
    public class EwsReceiveResponse : ErrorResponse
    {

    }

    [DataContract]
    public class FileResponse : ErrorResponse
    {
        /// <summary>
        /// fileName is stored as given; on the wire FileName follows Result.
        /// </summary>
        public FileResponse(ErrorId result, string fileName) { Result = result; FileName = fileName; }
        [DataMember] public string FileName { get; set; }
    }

    [DataContract]
    public class GetAccumulateFileListResponse : ErrorResponse
    {
        /// <summary>
        /// Null when not set, which is distinct from an empty list.
        /// </summary>
        [DataMember] public List<string> FileList { get; set; }
    }

    [DataContract]
    public class GetCreateAccumulateDataFileProgressResponse : ErrorResponse
    {
        /// <summary>
        /// Written Progress then ZipFileName by name order; Progress is a plain int whose scale
        /// this class does not fix.
        /// </summary>
        [DataMember] public string ZipFileName { get; set; }
        [DataMember] public int Progress { get; set; }
    }

    [DataContract]
    public class GetCreateDataFileProgressResponse : ErrorResponse
    {
        [DataMember] public int Progress { get; set; }
    }

    [DataContract]
    public class GetDeviceListFeaturePreviewResponce : ErrorResponse
    {
        /// <summary>
        /// Same payload type as GetDeviceListSummaryResponce; the two differ only in class name.
        /// </summary>
        [DataMember] public List<DeviceSummaryListInfo> Info { get; set; }
    }

    [DataContract]
    public class GetDioResultHistoryResponse : ErrorResponse
    {
        /// <summary>
        /// Carries only Web, where GetDioResultResponse carries both Web and Dio of the same
        /// RemoteDioResult type.
        /// </summary>
        public GetDioResultHistoryResponse(ErrorId result, RemoteDioResult web) { Result = result; Web = web; }
        [DataMember] public RemoteDioResult Web { get; set; }
    }

    [DataContract]
    public class GetDioResultResponse : ErrorResponse
    {
        /// <summary>
        /// Arguments come in the order result, web, dio, but on the wire Dio is written before Web
        /// by name order.
        /// </summary>
        public GetDioResultResponse(ErrorId result, RemoteDioResult web, RemoteDioResult dio) { Result = result; Web = web; Dio = dio; }
        [DataMember] public RemoteDioResult Web { get; set; }
        [DataMember] public RemoteDioResult Dio { get; set; }
    }

    [DataContract]
    public class GetErrorSettingResponse : ErrorResponse
    {
        [DataMember] public ErrorSetting Info { get; set; }
    }

    [DataContract]
    public class GetGeneralSettingResponse : ErrorResponse
    {
        [DataMember] public GeneralSetting Info { get; set; }
    }

    [DataContract]
    public class GetGeoCukAdjustResultResponse : ErrorResponse
    {
        [DataMember] public GeoCukAdjustResult Info { get; set; }
    }

    [DataContract]
    public class GetGeoCukAdjustmentHistoryResponse : ErrorResponse
    {
        [DataMember] public List<GeoCukAdjustmentHistory> Info { get; set; }
    }

    [DataContract]
    public class GetGeoCukConfigurationResponse : ErrorResponse
    {
        [DataMember] public GeoCukWebServiceAccountSetting Info { get; set; }
    }

    [DataContract]
    public class GetGeoCukProjectListResponse : ErrorResponse
    {
        [DataMember] public List<CukProjectList> Project { get; set; }
    }

    [DataContract]
    public class GetGeoCukRMIAInformationResponse : ErrorResponse
    {
        [DataMember] public CukRMIAInformation Version { get; set; }
    }

    [DataContract]
    public class GetLanguageResponse : ErrorResponse
    {
        [DataMember] public LanguageInfo Info { get; set; }
    }

    [DataContract]
    public class GetLastUpdateDateResponse : ErrorResponse
    {
        [DataMember] public LastUpdateDate Info { get; set; }
    }

    [DataContract]
    public class GetLicenseInfoAllResponse : ErrorResponse
    {
        [DataMember] public SetupLicenseCodeResult SetupResult { get; set; }
        [DataMember] public RemoteLicenseInfo Info { get; set; }
        /// <summary>
        /// Written AddtionalLicenseInfo, Info, SetupResult after Result; SetupResult has its own
        /// Result, separate from the one this class inherits.
        /// </summary>
        [DataMember] public List<LMLicense> AddtionalLicenseInfo { get; set; }
    }

    [DataContract]
    public class GetLicenseInfoResponse : ErrorResponse
    {
        /// <summary>
        /// An int separate from the inherited ErrorId-typed Result, and nothing in this class keeps
        /// the two in step. By name order the members are written Auth, ErrorID, Info, Status.
        /// </summary>
        [DataMember] public int ErrorID { get; set; }
        [DataMember] public UserAuth Auth { get; set; }
        [DataMember] public LicenseType Status { get; set; }
        [DataMember] public RemoteLicenseInfo Info { get; set; }
    }

    [DataContract]
    public class GetLicenseStatusResponse : ErrorResponse
    {
        /// <summary>
        /// Same first three members as GetLicenseInfoResponse, without Info.
        /// </summary>
        [DataMember] public int ErrorID { get; set; }
        [DataMember] public UserAuth Auth { get; set; }
        [DataMember] public LicenseType Status { get; set; }
    }

    [DataContract]
    public class GetLsStateInfoResponse : ErrorResponse
    {
        [DataMember] public Guid DataId { get; set; }
        [DataMember] public LsStateInfo Info { get; set; }
    }

    [DataContract]
    public class GetMailSettingResponse : ErrorResponse
    {
        [DataMember] public MailSetting Info { get; set; }
    }

    [DataContract]
    public class GetMaintenanceReportResponse : ErrorResponse
    {
        [DataMember] public MaintenanceReport Info { get; set; }
    }

    [DataContract]
    public class GetMmcsCommandScheduleInfoResponse : ErrorResponse
    {
        [DataMember] public List<CommandListScheduleInfo> Info { get; set; }
    }

    [DataContract]
    public class GetNotificationIDInfoResponse : ErrorResponse
    {
        [DataMember] public List<NotificationIDInfo> Info { get; set; }
    }

    [DataContract]
    public class GetNotifySettingResponse : ErrorResponse
    {
        [DataMember] public NotifySetting Info { get; set; }
    }

    [DataContract]
    public class GetNumberUnreadErrorLogResponse : ErrorResponse
    {
        [DataMember] public NumberUnreadErrorLogInfo Info { get; set; }
    }

    [DataContract]
    public class GetProjectorListResponse : ErrorResponse
    {
        [DataMember] public List<ProjectorListInfo> Info { get; set; }
    }

    [DataContract]
    public class GetProjectorTreeResponse : ErrorResponse
    {
        [DataMember] public RemoteTreeNode Info { get; set; }
    }

    [DataContract]
    public class GetPushNotificationStatusResponse : ErrorResponse
    {
        /// <summary>
        /// The list is stored by reference, not copied, so later changes to the caller's list show
        /// up in the response until it is serialized.
        /// </summary>
        public GetPushNotificationStatusResponse(ErrorId result, List<Guid> deviceIdList) { Result = result; DeviceIdList = deviceIdList; }
        [DataMember] public List<Guid> DeviceIdList { get; set; }
    }

    [DataContract]
    public class GetRmStateInfoResponse : ErrorResponse
    {
        [DataMember] public RmStateInfo Info { get; set; }
    }

    [DataContract]
    public class GetSnmpSettingResponse : ErrorResponse
    {
        [DataMember] public SnmpSetting Info { get; set; }
    }

    [DataContract]
    public class GetUpdateMmcsCommandScheduleInfoResponse : ErrorResponse
    {
        /// <summary>
        /// Same Action and Info pair as SetUpdateMmcsCommandScheduleInfoRequest.
        /// </summary>
        [DataMember] public int Action { get; set; }
        [DataMember] public List<CommandListScheduleInfo> Info { get; set; }
    }

    [DataContract]
    public class GroupInfoResponse : ErrorResponse
    {
        [DataMember] public RemoteGroupInfo Info { get; set; }
    }

    [DataContract]
    public class GroupTreeInfoResponse : ErrorResponse
    {
        [DataMember] public GroupTreeInfo TreeInfo { get; set; }
    }

    [DataContract]
    public class HistoryInfoResponse : ErrorResponse
    {
        [DataMember] public List<HistoryInfo> Info { get; set; }
    }

    [DataContract]
    public class IsCommunicateDeviceResponse : ErrorResponse
    {
        public IsCommunicateDeviceResponse(ErrorId result, bool isCommunicableOfDevice) { Result = result; IsCommunicableOfDevice = isCommunicableOfDevice; }
        /// <summary>
        /// Also false when the member is missing from a message, so the value alone does not tell a
        /// missing member from a real false.
        /// </summary>
        [DataMember] public bool IsCommunicableOfDevice { get; set; }
    }

    /// <summary>
    /// Payload of LoginResponse; its SessionId has the same name and type as
    /// SessionRequest.SessionId.
    /// </summary>
    [DataContract]
    public class LoginInfo
    {
        [DataMember] public UserAuth Auth { get; set; }
        [DataMember] public Guid ProjectorId { get; set; }
        [DataMember] public Guid SessionId { get; set; }
    }

    [DataContract]
    public class LoginResponse : ErrorResponse
    {
        [DataMember] public LoginInfo Info { get; set; }
    }

    [DataContract]
    public class MaintenanceInfoResponse : ErrorResponse
    {
        [DataMember] public MaintenanceInfo Info { get; set; }
    }

    [DataContract]
    public class MaintenanceSettingResponse : ErrorResponse
    {
        [DataMember] public RemoteMaintenanceSetting Info { get; set; }
    }

    [DataContract]
    public class NetworkCameraImageResponse : ErrorResponse
    {
        public NetworkCameraImageResponse(ErrorId result, string imageId) { Result = result; ImageId = imageId; }
        /// <summary>
        /// An identifier string only, stored as given; the image data itself is not part of this
        /// response.
        /// </summary>
        [DataMember] public string ImageId { get; set; }
    }

    [DataContract]
    public class NotifyDownloadCompleteResponse : ErrorResponse
    {
        [DataMember] public Guid DataId { get; set; }
    }

    [DataContract]
    public class ProjectorErrorResponse : ErrorResponse
    {
        [DataMember] public ProjectorErrorInfo Info { get; set; }
    }

    [DataContract]
    public class ProjectorResponse : ErrorResponse
    {
        [DataMember] public RemoteProjectorInfo Info { get; set; }
    }

    [DataContract]
    public class QueryStateResponse : ErrorResponse
    {
        [DataMember] public QueryStateInfo Info { get; set; }
    }

    [DataContract]
    public class RemotePreviewGetImageResponse : ErrorResponse
    {
        /// <summary>
        /// Arguments come as result, imageId, duration; Duration is a plain int whose unit this
        /// class does not fix.
        /// </summary>
        public RemotePreviewGetImageResponse(ErrorId result, string imageId, int duration) { Result = result; ImageId = imageId; Duration = duration; }
        [DataMember] public string ImageId { get; set; }
        [DataMember] public int Duration { get; set; }
    }

    [DataContract]
    public class ResetMaintenanceTimeResponse : ErrorResponse
    {
        [DataMember] public MaintenanceInfo Info { get; set; }
    }

    [DataContract]
    public class ResistrationResponse : ErrorResponse
    {
        /// <summary>
        /// The wire name is the lower-case guid, matched case-sensitively.
        /// </summary>
        [DataMember] public Guid guid { get; set; }
    }

    [DataContract]
    public class ServiceDateTimeResponse : ErrorResponse
    {
        /// <summary>
        /// The DateTime is stored as given, with whatever Kind the caller's value has.
        /// </summary>
        public ServiceDateTimeResponse(ErrorId result, DateTime serviceDateTime) { Result = result; ServiceDateTime = serviceDateTime; }
        [DataMember] public DateTime ServiceDateTime { get; set; }
    }

    [DataContract]
    public class SetGeoCukConfigurationResponse : ErrorResponse
    {

    }

    [DataContract]
    public class SetGeoCukMisalignmentResponse : ErrorResponse
    {

    }

    [DataContract]
    public class SetGeoCukRecalibrationResponse : ErrorResponse
    {

    }

    [DataContract]
    public class SetMmcsCommandScheduleInfoResponse : ErrorResponse
    {

    }

    [DataContract]
    public class SetUpdateMmcsCommandScheduleInfoResponse : ErrorResponse
    {

    }

    /// <summary>
    /// Not a response itself; it is nested in CheckLicenseWithCodeResponse,
    /// GetLicenseInfoAllResponse and SetupLicenseWithCodeResponse. Each of those also has its own
    /// inherited Result, so a message holds two separate ErrorId values.
    /// </summary>
    [DataContract]
    public class SetupLicenseCodeResult
    {
        [DataMember] public ErrorId Result { get; set; }
        [DataMember] public int SetupErrorId { get; set; }
        /// <summary>
        /// RemainingAttempts is a plain int and UnavailableUntil a string rather than a DateTime;
        /// this class neither bounds the count nor checks the text's format.
        /// </summary>
        [DataMember] public int RemainingAttempts { get; set; }
        [DataMember] public string UnavailableUntil { get; set; }

    }

    /// <summary>
    /// The file variant of SetupLicenseCodeResult, without RemainingAttempts and UnavailableUntil;
    /// it is nested in SetupLicenseWithFileResponse.
    /// </summary>
    [DataContract]
    public class SetupLicenseFileResult
    {
        [DataMember] public ErrorId Result { get; set; }
        [DataMember] public int SetupErrorId { get; set; }

    }

    [DataContract]
    public class SetupLicenseWithCodeResponse : ErrorResponse
    {
        [DataMember] public SetupLicenseCodeResult SetupResult { get; set; }
    }

    [DataContract]
    public class SetupLicenseWithFileResponse : ErrorResponse
    {
        [DataMember] public SetupLicenseFileResult SetupResult { get; set; }
    }

    /// <summary>
    /// Payload of StartResponse; it holds only a SessionId, where LoginInfo also carries Auth and
    /// ProjectorId.
    /// </summary>
    [DataContract]
    public class StartInfo
    {
        [DataMember] public Guid SessionId { get; set; }
    }

    [DataContract]
    public class StartResponse : ErrorResponse
    {
        [DataMember] public StartInfo Info { get; set; }
    }

    [DataContract]
    public class SystemHistoryResponse : ErrorResponse
    {
        [DataMember] public List<SystemHistoryInfo> Info { get; set; }
    }

    [DataContract]
    public class TemperatureHistoryResponse : ErrorResponse
    {
        /// <summary>
        /// Info is stored by reference, not copied; a null list is kept as null.
        /// </summary>
        public TemperatureHistoryResponse(ErrorId result, List<RemoteTemperatureInfo> info, TemperatureUnitType unitType) { Result = result; Info = info; UnitType = unitType; }
        [DataMember] public List<RemoteTemperatureInfo> Info { get; set; }
        [DataMember] public TemperatureUnitType UnitType { get; set; }
    }

    [DataContract]
    public class TemperatureMonitorResponse : ErrorResponse
    {
        /// <summary>
        /// Same as TemperatureHistoryResponse plus ReceivedTime, which the constructor takes as its
        /// second argument.
        /// </summary>
        public TemperatureMonitorResponse(ErrorId result, DateTime receivedTime, List<RemoteTemperatureInfo> info, TemperatureUnitType unitType) { Result = result; ReceivedTime = receivedTime; Info = info; UnitType = unitType; }
        [DataMember] public DateTime ReceivedTime { get; set; }
        [DataMember] public List<RemoteTemperatureInfo> Info { get; set; }
        [DataMember] public TemperatureUnitType UnitType { get; set; }
    }

    [DataContract]
    public class TemperatureTypeListResponse : ErrorResponse
    {
        public TemperatureTypeListResponse(ErrorId result, List<RemoteTemperatureType> info) { Result = result; Info = info; }
        /// <summary>
        /// Stored by reference as passed; null stays null.
        /// </summary>
        [DataMember] public List<RemoteTemperatureType> Info { get; set; }
    }

    [DataContract]
    public class UserListResponse : ErrorResponse
    {
        [DataMember] public List<UserInfo> Info { get; set; }
    }

    [DataContract]
    public class VoltageHistoryResponse : ErrorResponse
    {
        /// <summary>
        /// Unlike TemperatureHistoryResponse, it has no UnitType member.
        /// </summary>
        public VoltageHistoryResponse(ErrorId result, List<RemoteVoltageInfo> info) { Result = result; Info = info; }
        [DataMember] public List<RemoteVoltageInfo> Info { get; set; }
    }

    [DataContract]
    public class VoltageMonitorResponse : ErrorResponse
    {
        /// <summary>
        /// Mirrors TemperatureMonitorResponse without UnitType: result, receivedTime, then the
        /// list.
        /// </summary>
        public VoltageMonitorResponse(ErrorId result, DateTime receivedTime, List<RemoteVoltageInfo> info) { Result = result; ReceivedTime = receivedTime; Info = info; }
        [DataMember] public DateTime ReceivedTime { get; set; }
        [DataMember] public List<RemoteVoltageInfo> Info { get; set; }
    }
    [DataContract]
    public class ApplicationInfoResponse : ErrorResponse
    {
        public ApplicationInfoResponse(ErrorId result, RemoteApplicationInfo info) { Result = result; Info = info; }
        [DataMember] public RemoteApplicationInfo Info { get; set; }
    }

    [DataContract]
    public class GetDeviceListSummaryResponce : ErrorResponse
    {
        [DataMember] public List<DeviceSummaryListInfo> Info { get; set; }
    }
}

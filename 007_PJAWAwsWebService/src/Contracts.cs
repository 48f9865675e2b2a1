/*
 * The service contracts that AwsWebService implements: the operations of the web clients, and
 * those of the PJMC link controller.
 */
using System.ServiceModel;
using PJAW.AwsWebService.Data;
using PJAW.AwsWebService.Data.Data_API;
using PJAW.PjmcLinkData.Response;

namespace PJAW.AwsWebService
{
    [ServiceContract]
    public interface AwsWebServiceInterface
    {
        [OperationContract]
        LoginResponse Login(LoginRequest req);

        /// <summary>
        /// Logout returns void, but the attribute does not set IsOneWay, so the call is still
        /// request-reply. The client waits for the reply and sees any fault the service raises. End
        /// and CancelAddProjector work the same way.
        /// </summary>
        [OperationContract]
        void Logout(SessionRequest req);

        [OperationContract]
        StartResponse Start(StartRequest req);

        /// <summary>
        /// End, GetDeviceIdList and GetGroupTreeInfo all take EndRequest. A member added to
        /// EndRequest therefore travels in the messages of all three operations.
        /// </summary>
        [OperationContract]
        void End(EndRequest req);

        /// <summary>
        /// AddUser and ChangeUser take the same AddUserRequest, so a member added to that type
        /// becomes part of both operations' messages. Each returns only an ErrorResponse.
        /// </summary>
        [OperationContract]
        ErrorResponse AddUser(AddUserRequest req);

        [OperationContract]
        ErrorResponse ChangeUser(AddUserRequest req);

        [OperationContract]
        ErrorResponse DeleteUser(DeleteUserInfo req);

        [OperationContract]
        UserListResponse GetUserList(SessionRequest req);

        /// <summary>
        /// CheckUserPassword takes the same LoginRequest as Login and GetLicenseStatus, but returns
        /// only an ErrorResponse rather than a LoginResponse.
        /// </summary>
        [OperationContract]
        ErrorResponse CheckUserPassword(LoginRequest req);

        [OperationContract]
        ErrorResponse ChangeUserPassword(ChangeUserPasswordRequest req);

        [OperationContract]
        GetProjectorTreeResponse GetProjectorTree(SessionRequest req);

        [OperationContract]
        ProjectorResponse GetProjector(GetNodeRequest req);

        [OperationContract]
        DeviceDetailResponse GetDeviceDetail(DeviceNodeRequest req);

        /// <summary>
        /// GetActivationInfo takes no parameter. So do GetLicenseInfo, GetLicenseInfoAll,
        /// GetLanguage, GetApplicationInfo, GetRmStateInfo and GetLsStateInfo. Their request
        /// messages carry no session data at all, so nothing in the call identifies the caller.
        /// </summary>
        [OperationContract]
        ActivationInfoResponse GetActivationInfo();

        [OperationContract]
        GetLicenseStatusResponse GetLicenseStatus(LoginRequest req);

        [OperationContract]
        GetLicenseInfoResponse GetLicenseInfo();

        /// <summary>
        /// CheckLicenseWithCode and SetupLicenseWithCode share SetupLicenseCodeRequest and differ
        /// in their response types. The file pair below instead uses a separate request type for
        /// each operation.
        /// </summary>
        [OperationContract]
        CheckLicenseWithCodeResponse CheckLicenseWithCode(SetupLicenseCodeRequest req);

        [OperationContract]
        SetupLicenseWithCodeResponse SetupLicenseWithCode(SetupLicenseCodeRequest req);

        [OperationContract]
        GetLicenseInfoAllResponse GetLicenseInfoAll();

        [OperationContract]
        CheckLicenseWithFileResponse CheckLicenseWithFile(CheckLicenseWithFileRequest req);

        [OperationContract]
        SetupLicenseWithFileResponse SetupLicenseWithFile(SetupLicenseWithFileRequest req);

        [OperationContract]
        GetProjectorListResponse GetProjectorList(SessionRequest req);

        [OperationContract]
        DeviceIdListResponse GetDeviceIdList(EndRequest req);

        [OperationContract]
        GroupTreeInfoResponse GetGroupTreeInfo(EndRequest req);

        [OperationContract]
        DeviceIpAddressResponse GetDeviceIpAddress(DeviceIpAddressRequest req);

        [OperationContract]
        AroundDeviceInfoResponse GetAroundDeviceInfo(AroundDeviceInfoRequest req);

        [OperationContract]
        ProjectorErrorResponse GetProjectorError(ProjectorRequest req);

        /// <summary>
        /// GetProjectorErrorPlus shares both its request and its response type with
        /// GetProjectorError, so the two operations' messages have the same shape.
        /// </summary>
        [OperationContract]
        ProjectorErrorResponse GetProjectorErrorPlus(ProjectorRequest req);

        [OperationContract]
        MaintenanceInfoResponse GetMaintenanceInfo(ProjectorRequest req);

        [OperationContract]
        ResetMaintenanceTimeResponse ResetMaintenanceTime(ResetTimeRequest req);

        /// <summary>
        /// GetMaintenanceSetting and GetDefaultMaintenanceSetting return the same
        /// MaintenanceSettingResponse but from different request types. SetMaintenanceSetting
        /// answers with an ErrorResponse only.
        /// </summary>
        [OperationContract]
        MaintenanceSettingResponse GetMaintenanceSetting(ProjectorRequest req);

        [OperationContract]
        ErrorResponse SetMaintenanceSetting(MaintenanceSettingRequest req);

        [OperationContract]
        MaintenanceSettingResponse GetDefaultMaintenanceSetting(DefaultMaintenanceSettingRequest req);

        [OperationContract]
        HistoryInfoResponse GetHistoryInfo(ProjectorRequest req);

        [OperationContract]
        CreateFileResponse CreateHistoryFile(CreateHistoryFileRequest req);

        [OperationContract]
        GroupInfoResponse GetGroupInfo(ProjectorRequest req);

        [OperationContract]
        SystemHistoryResponse GetSystemHistory(SessionRequest req);

        [OperationContract]
        CreateFileResponse CreateSystemHistoryFile(CreateSysHistoryFileRequest req);

        [OperationContract]
        ErrorResponse DeleteHistory(SessionRequest req);

        [OperationContract]
        GetLastUpdateDateResponse GetLastUpdateDate(SessionRequest req);

        [OperationContract]
        GetLanguageResponse GetLanguage();

        [OperationContract]
        GetNumberUnreadErrorLogResponse GetNumberUnreadErrorLog(SessionRequest req);

        /// <summary>
        /// IsExistDevice has no dedicated answer type. Whether the device exists comes back only as
        /// the Result of an ErrorResponse.
        /// </summary>
        [OperationContract]
        ErrorResponse IsExistDevice(ProjectorRequest req);

        [OperationContract]
        CreateFileResponse CreateAssetReportFile(SessionRequest req);

        [OperationContract]
        CreateFileResponse CreateMaintenanceReportFile(MaintenanceReportRequest req);

        [OperationContract]
        GetMaintenanceReportResponse GetMaintenanceReport(MaintenanceReportRequest req);

        [OperationContract]
        ApplicationInfoResponse GetApplicationInfo();

        [OperationContract]
        TemperatureTypeListResponse GetTemperatureTypeList(TemperatureTypeListRequest req);

        [OperationContract]
        TemperatureHistoryResponse GetTemperatureHistory(TemperatureHistoryRequest req);

        /// <summary>
        /// Data.Data_API resolves from namespace PJAW.AwsWebService to
        /// PJAW.AwsWebService.Data.Data_API, which holds the DataApi.cs types. GetPreviewImage, the
        /// device-list summary and feature-preview requests, and the gateway and GetLicenseMInfo
        /// responses are pinned the same way.
        /// </summary>
        [OperationContract]
        Data.Data_API.DeviceTemperatureHistoryResponse GetDeviceTemperatureHistory(Data.Data_API.DeviceTemperatureHistoryRequest req);

        [OperationContract]
        TemperatureMonitorResponse GetTemperatureMonitor(TemperatureMonitorRequest req);

        [OperationContract]
        VoltageHistoryResponse GetVoltageHistory(VoltageHistoryRequest req);

        [OperationContract]
        VoltageMonitorResponse GetVoltageMonitor(VoltageMonitorRequest req);

        /// <summary>
        /// The file operations from here to CreateMonthlyReportFile take one
        /// CreateEnvironmentHistoryFileRequest and return CreateFileResponse. So a change to that
        /// request type changes all of them. TransferLSDownloadFile and CreateMaintenanceInfoFile
        /// are the exceptions and take other request types.
        /// </summary>
        [OperationContract]
        CreateFileResponse CreateVoltageHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateCurrentHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateTemperatureHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateBrightnessHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateFanInfoHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateMenuSettingsHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateLogDataFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateBrightnessSensorLightDriveHistoryFile(CreateEnvironmentHistoryFileRequest req);

        /// <summary>
        /// TransferLSDownloadFile returns a CreateFileResponse like the file creators around it,
        /// but takes its own LSDownloadRequest.
        /// </summary>
        [OperationContract]
        CreateFileResponse TransferLSDownloadFile(LSDownloadRequest req);

        [OperationContract]
        CreateFileResponse CreateAllInfoHistoryFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        CreateFileResponse CreateMaintenanceInfoDownLoadFile(CreateEnvironmentHistoryFileRequest req);

        /// <summary>
        /// The progress query takes only a SessionRequest, so what it reports can be tied to
        /// nothing but the caller's session data. GetCreateAccumulateDataFileProgress, by contrast,
        /// has its own request type.
        /// </summary>
        [OperationContract]
        GetCreateDataFileProgressResponse GetCreateMaintenanceInfoDownLoadFileProgress(SessionRequest req);

        /// <summary>
        /// CreateMaintenanceInfoFile takes only the session and returns a FileResponse. The other
        /// Create operations return a CreateFileResponse.
        /// </summary>
        [OperationContract]
        FileResponse CreateMaintenanceInfoFile(SessionRequest req);

        [OperationContract]
        CreateFileResponse CreateMonthlyReportFile(CreateEnvironmentHistoryFileRequest req);

        [OperationContract]
        ServiceDateTimeResponse GetServiceDateTime(ServiceDateTimeRequest req);

        /// <summary>
        /// UpdateAllProjectorInfo and CancelDelayUpdateProjectorInfo take only the session. The
        /// single-device, delay and stop variants each carry their own request.
        /// </summary>
        [OperationContract]
        ErrorResponse UpdateAllProjectorInfo(SessionRequest req);

        [OperationContract]
        ErrorResponse UpdateProjectorInfo(UpdateProjectorInfoRequest req);

        [OperationContract]
        DelayUpdateProjectorInfoResponse DelayUpdateProjectorInfo(DelayUpdateProjectorInfoRequest req);

        [OperationContract]
        ErrorResponse StopUpdateProjectorInfo(StopUpdateProjectorInfoRequest req);

        /// <summary>
        /// StopAndDelayUpdateProjectorInfo shares its request and response types with
        /// DelayUpdateProjectorInfo, so both operations' messages have the same shape.
        /// </summary>
        [OperationContract]
        DelayUpdateProjectorInfoResponse StopAndDelayUpdateProjectorInfo(DelayUpdateProjectorInfoRequest req);

        [OperationContract]
        ErrorResponse CancelDelayUpdateProjectorInfo(SessionRequest req);

        /// <summary>
        /// StartTestConnection answers only with an ErrorResponse. The test's progress is read
        /// through QueryState, whose QueryStateRequestType includes Registration.
        /// </summary>
        [OperationContract]
        ErrorResponse StartTestConnection(TestConnectionRequest req);

        [OperationContract]
        ErrorResponse UpdateDigitalLinkStatus(UpdateDigitalLinkInfoRequest req);

        [OperationContract]
        DigitalLinkResponse GetDigitalLinkStatus(DigitalLinkStatusRequest req);

        [OperationContract]
        ErrorResponse AddProjector(AddProjectorRequest req);

        [OperationContract]
        ErrorResponse AddDevice(AddDeviceRequest req);

        /// <summary>
        /// AddGroup returns a ResistrationResponse, as ChangeNetworkCameraInfo does. AddProjector
        /// and AddDevice return a plain ErrorResponse.
        /// </summary>
        [OperationContract]
        ResistrationResponse AddGroup(AddGroupRequest req);

        [OperationContract]
        ErrorResponse ImportDevice(ImportDeviceRequest req);

        [OperationContract]
        ErrorResponse ChangeDeviceAccountSetting(ChangeDeviceAccountSettingRequest req);

        [OperationContract]
        ErrorResponse ChangeProjector(ChangeProjectorRequest req);

        [OperationContract]
        ErrorResponse ChangeGroup(ChangeGroupRequest req);

        [OperationContract]
        ErrorResponse UpdateDifferentDeviceInfo(UpdateDifferentDeviceInfoRequest req);

        /// <summary>
        /// Delete takes a ProjectorRequest while DeleteDevice takes a DeviceRequest. They are
        /// separate operations with separate message shapes.
        /// </summary>
        [OperationContract]
        ErrorResponse Delete(ProjectorRequest req);

        [OperationContract]
        ErrorResponse DeleteDevice(DeviceRequest req);

        [OperationContract]
        ErrorResponse Move(MoveRequest req);

        [OperationContract]
        ErrorResponse ChangeDeviceSetting(ChangeDeviceSettingRequest req);

        /// <summary>
        /// QueryState's request type is separate from the session-only calls. What is being asked
        /// about is chosen by the request rather than by the operation.
        /// </summary>
        [OperationContract]
        QueryStateResponse QueryState(QueryStateRequest req);

        [OperationContract]
        IsCommunicateDeviceResponse IsCommunicateDevice(IsCommunicateDeviceRequest req);

        [OperationContract]
        void CancelAddProjector(ProjectorRequest req);

        [OperationContract]
        ResistrationResponse ChangeNetworkCameraInfo(ChangeNetworkCameraInfoRequest req);

        [OperationContract]
        ErrorResponse DeleteNetworkCameraInfo(DeleteNetworkCameraInfoRequest req);

        [OperationContract]
        NetworkCameraImageResponse NetworkCameraGetImage(GetNetworkCameraImageRequest req);

        [OperationContract]
        RemotePreviewGetImageResponse RemotePreviewGetImage(GetRemotePreviewImageRequest req);

        [OperationContract]
        Data.Data_API.GetPreviewImageResponse GetPreviewImage(Data.Data_API.GetPreviewImageRequest req);

        [OperationContract]
        GetDeviceListSummaryResponce GetDeviceListSummary(Data.Data_API.GetDeviceListSummaryRequest req);

        [OperationContract]
        GetDeviceListFeaturePreviewResponce GetDeviceListFeaturePreview(Data.Data_API.GetDeviceListFeaturePreviewRequest req);

        [OperationContract]
        ErrorResponse ChangeDioSetting(ChangeDioSettingRequest req);

        [OperationContract]
        GetDioResultResponse GetDioResult(GetDioResultRequest req);

        [OperationContract]
        GetDioResultHistoryResponse GetDioResultHistory(GetDioResultHistoryRequest req);

        /// <summary>
        /// GetDioPopupResult and GetDioPopupResultHistory reuse the request and response types of
        /// GetDioResult and GetDioResultHistory.
        /// </summary>
        [OperationContract]
        GetDioResultResponse GetDioPopupResult(GetDioResultRequest req);

        [OperationContract]
        GetDioResultHistoryResponse GetDioPopupResultHistory(GetDioResultHistoryRequest req);

        [OperationContract]
        ErrorResponse ChangeDigitalLinkSwitcherInfo(ChangeDigitalLinkSwitcherInfoRequest req);

        [OperationContract]
        ErrorResponse DeleteDigitalLinkSwitcherInfo(DeleteDigitalLinkSwitcherInfoRequest req);

        /// <summary>
        /// SetReadAlready and SetUnread share SetErrorLogRequest. Only the operation named tells
        /// them apart.
        /// </summary>
        [OperationContract]
        ErrorResponse SetReadAlready(SetErrorLogRequest req);

        [OperationContract]
        ErrorResponse SetUnread(SetErrorLogRequest req);

        [OperationContract]
        GetGeneralSettingResponse GetGeneralSetting(SessionRequest req);

        [OperationContract]
        ErrorResponse SetGeneralSetting(GeneralSettingRequest req);

        [OperationContract]
        GetSnmpSettingResponse GetSnmpSetting(SessionRequest req);

        [OperationContract]
        ErrorResponse SetSnmpSetting(SnmpSettingRequest req);

        [OperationContract]
        ErrorResponse TestSnmp(TestSnmpRequest req);

        [OperationContract]
        GetMailSettingResponse GetMailSetting(SessionRequest req);

        [OperationContract]
        ErrorResponse SetMailSetting(MailSettingRequest req);

        [OperationContract]
        ErrorResponse TestMail(TestMailRequest req);

        [OperationContract]
        GetErrorSettingResponse GetErrorSetting(SessionRequest req);

        [OperationContract]
        ErrorResponse SetErrorSetting(ErrorSettingRequest req);

        [OperationContract]
        GetNotifySettingResponse GetNotifySetting(SessionRequest req);

        [OperationContract]
        ErrorResponse SetNotifySetting(NotifySettingRequest req);

        [OperationContract]
        ErrorResponse SetTemperatureInfoSetting(TemperatureInfoSettingRequest req);

        /// <summary>
        /// RequestDeviceControl returns only an ErrorResponse. Its outcome is fetched by
        /// GetDeviceControlResult, which takes nothing but the session, so the result can be
        /// matched only through that session.
        /// </summary>
        [OperationContract]
        ErrorResponse RequestDeviceControl(DeviceControlRequest req);

        [OperationContract]
        DeviceControlResponse GetDeviceControlResult(SessionRequest req);

        [OperationContract]
        GetPushNotificationStatusResponse GetPushNotificationStatus(GetPushNotificationStatus req);

        /// <summary>
        /// SetGeoCukAdjustResult answers with an EwsReceiveResponse. The other GeoCuk operations
        /// each have a response type named after the operation.
        /// </summary>
        [OperationContract]
        EwsReceiveResponse SetGeoCukAdjustResult(SetGeoCukAdjustmentResultRequest req);

        [OperationContract]
        GetGeoCukAdjustResultResponse GetGeoCukAdjustResult(GetGeoCukAdjustResultRequest req);

        [OperationContract]
        GetGeoCukProjectListResponse GetGeoCukProjectList(GetGeoCukProjectListRequest req);

        [OperationContract]
        GetGeoCukConfigurationResponse GetGeoCukConfiguration(GetGeoCukConfigurationRequest req);

        [OperationContract]
        SetGeoCukConfigurationResponse SetGeoCukConfiguration(SetGeoCukConfigurationRequest req);

        [OperationContract]
        SetGeoCukRecalibrationResponse SetGeoCukRecalibration(SetGeoCukRecalibrationRequest req);

        [OperationContract]
        CheckGeoCukWebServiceResponse CheckGeoCukWebService(CheckGeoCukWebServieResquest req);

        [OperationContract]
        GetGeoCukAdjustmentHistoryResponse GetGeoCukAdjustmentHistory(GetGeoCukAdjustmentHistoryRequest req);

        [OperationContract]
        SetGeoCukMisalignmentResponse SetGeoCukMisalignment(SetGeoCukMisalignmentRequest req);

        [OperationContract]
        GetGeoCukRMIAInformationResponse GetGeoCukRMIAInformation(GetGeoCukRMIAInformationRequest req);

        [OperationContract]
        GetNotificationIDInfoResponse GetNotificationIDInfo(SessionRequest req);

        [OperationContract]
        ErrorResponse SetProhibitionNotificationID(ProhibitionNotificationIDRequest req);

        [OperationContract]
        GetRmStateInfoResponse GetRmStateInfo();

        /// <summary>
        /// GetAccumulateFileList takes the same CreateAccumulateDataFileRequest as
        /// CreateAccumulateDataFile. CreateSelectAccumulateDataFile uses its own request but shares
        /// the CreateAccumulateDataFileResponce type.
        /// </summary>
        [OperationContract]
        GetAccumulateFileListResponse GetAccumulateFileList(CreateAccumulateDataFileRequest req);

        [OperationContract]
        CreateAccumulateDataFileResponce CreateSelectAccumulateDataFile(CreateSelectAccumulateDataFileRequest req);

        [OperationContract]
        CreateAccumulateDataFileResponce CreateAccumulateDataFile(CreateAccumulateDataFileRequest req);

        [OperationContract]
        GetCreateAccumulateDataFileProgressResponse GetCreateAccumulateDataFileProgress(GetCreateAccumulateDataFileProgressRequest req);

        [OperationContract]
        NotifyDownloadCompleteResponse NotifyDownloadComplete(NotifyDownloadCompleteRequest req);

        [OperationContract]
        GetLsStateInfoResponse GetLsStateInfo();

        [OperationContract]
        Data.Data_API.GetGwServerInfoResponse GetGatewayServerInfo(SessionRequest req);

        [OperationContract]
        ErrorResponse SetGatewayServerInfo(GatewayServerInfoRequest req);

        /// <summary>
        /// SetGatewayServerInfo and SetGatewayServerInfoWithFile both answer with an ErrorResponse
        /// but carry different request types.
        /// </summary>
        [OperationContract]
        ErrorResponse SetGatewayServerInfoWithFile(GatewayServerInfoWithFileRequest req);

        [OperationContract]
        Data.Data_API.GetGwSettingInfoResponce GetGatewaySettingInfo(SessionRequest req);

        [OperationContract]
        ErrorResponse SetGatewaySettingInfo(GatewaySettingInfoRequest req);

        /// <summary>
        /// GetLicenseMInfo returns Data.Data_API.GetLicenseInfoResponce, which is a different type
        /// from the GetLicenseInfoResponse of GetLicenseInfo. The two set operations below likewise
        /// return SetupLicenseCodeResult and SetupLicenseFileResult rather than the Setup…Response
        /// types.
        /// </summary>
        [OperationContract]
        Data.Data_API.GetLicenseInfoResponce GetLicenseMInfo(SessionRequest req);

        [OperationContract]
        SetupLicenseCodeResult SetLicenseInfoWithCode(LicenseInfoWithCodeRequest req);

        [OperationContract]
        SetupLicenseFileResult SetLicenseInfoWithFile(LicenseInfoWithFileRequest req);
    }

    /// <summary>
    /// This is a second contract with the same default naming. WCF binds one contract per endpoint,
    /// so a service implementing both interfaces needs a separate endpoint for each.
    /// </summary>
    [ServiceContract]
    public interface brinotixInterface
    {
        /// <summary>
        /// This operation takes no parameter and returns the PjmcLinkData DeviceInfoListResponse.
        /// That type does not derive from ErrorResponse; it carries its own ErrorId Result.
        /// </summary>
        [OperationContract]
        DeviceInfoListResponse GetProjectorListForPJMC();

        [OperationContract]
        SetMmcsCommandScheduleInfoResponse SetMmcsToRMIAScheduleListInfo(SetMmcsCommandScheduleInfoRequest req);

        /// <summary>
        /// SetMmcsCommandScheduleInfo shares its request and response types with
        /// SetMmcsToRMIAScheduleListInfo, so the two messages have the same shape.
        /// </summary>
        [OperationContract]
        SetMmcsCommandScheduleInfoResponse SetMmcsCommandScheduleInfo(SetMmcsCommandScheduleInfoRequest req);

        [OperationContract]
        GetMmcsCommandScheduleInfoResponse GetMmcsCommandScheduleInfo(GetMmcsCommandScheduleInfoRequest req);

        /// <summary>
        /// The update-schedule pair has its own request and response types, separate from the set
        /// and get schedule operations above.
        /// </summary>
        [OperationContract]
        SetUpdateMmcsCommandScheduleInfoResponse SetUpdateMmcsCommandScheduleInfo(SetUpdateMmcsCommandScheduleInfoRequest req);

        [OperationContract]
        GetUpdateMmcsCommandScheduleInfoResponse GetUpdateMmcsCommandScheduleInfo(GetUpdateMmcsCommandScheduleInfoRequest req);
    }
}

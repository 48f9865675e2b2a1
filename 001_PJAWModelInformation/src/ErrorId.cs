/*
 * Result of a main-server operation, returned by the controller and the interface that forwards it.
 */
namespace PJAW
{
    public enum ErrorId
    {
        Success = 0,
        ErrInternal, ErrUnknown,
        ErrorNotFoundProjector, ErrorNotFoundDevice, ErrorNotFoundGroup, ErrorNotFoundNetworkCamera, ErrorNotFoundDigitalLinkSwitcher,
        ErrorAlreadyExistsIpAddress, ErrorAlreadyExistsGroup, ErrorAlreadyExistsNetworkCamera, ErrorAlreadyExistsDigitalLinkSwitcher,
        ErrorAlreadyExistsSameRegistrationName, ErrorEwsModelAndSerialDuplicately, ErrorDifferentDevice,
        ErrorCanNotChange, ErrorCanNotChangePjlinkDevice, ErrorCanNotDelete, ErrorCanNotMove, ErrorMaxDepth, ErrorTreeType,
        ErrorProjectorMaxRegistered, ErrorChangeProjectorMaxRegiseted, ErrorGroupMaxRegistered, ErrorMaxDeviceIOConnector,
        ErrorIpAddressString, ErrorLoadProjectorTreeData, ErrorSaveProjectorTreeData, ErrorUnRegisterGwScManager,
        ErrorFailedGetUsedTimeHistoryData, ErrorTemperatureHistoryAnomaly, ErrorACCurrentHistoryAnomaly,
        ErrorFanInfoHistoryAnomaly, ErrorMenuSettingsHistoryAnomaly,
        ErrorConnectDevice, ErrorDevicePassword, ErrorDeviceControl, ErrorNotFoundUser, ErrorAlreadyExistsUser, ErrorUserPassword, ErrorLicenseRefused, ErrorSendMail, ErrorSendSnmp, ErrorLoadConfig, ErrorLoadUserList,
        AW_EWS4_ERROR_SUCCESS, AW_EWS4_ERROR_CONFIG_SAVE_FAILED,
        AW_WEB_ERROR_INTERNAL_SERVER_ERROR, AW_WEB_ERROR_NOT_FOUND, AW_WEB_ERROR_HISTORY_NOT_FOUND,
        AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE, AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE_POST_PROCESS,

        // The results of the remote-maintenance requests. A control or a request that succeeded is a success.
        Completed = Success, RequestSuccesful = Success,
        RequestFailed_Fail_Exceed_Proc_Limits = 7001, RequestFailed_Fail_Duplicated_Processing, RequestFailed_Fail_Filedownload, RequestFailed_Error_Undefined,
        FirmwareUpdateForProjectorIsNowInProgress = RequestFailed_Fail_Duplicated_Processing,

        // The codes of the web service. Its success is the main server's, so a result passes through unchanged.
        ID_000_Success = Success,
        ID_901_Success_WithError = 901, ID_902_ReceiveValueError = 902,
        ID_6001_SessionNotFound = 6001, ID_6002_NotActivated = 6002, ID_6003_ActivationExpireSoon = 6003, ID_6006 = 6006, ID_6008 = 6008,
    }
}

/*
 * The requests and responses of the operations that API clients call, and those of the PJMC link
 * controller, which reports its own result codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PJAW.RemoteInterface.Data;

namespace PJAW.AwsWebService.Data.Data_API
{
    [DataContract]
    public class DeviceTemperatureHistoryRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
        /// <summary>DateTime.MinValue and DateTime.MaxValue when the whole history is asked for.</summary>
        [DataMember] public DateTime StartDate { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Initializers run only when code constructs the request. DataContractSerializer does not
        /// run constructors or initializers when it reads a message. So a StartDate or EndDate
        /// absent from the message arrives as default(DateTime), which is MinValue for both.
        /// </summary>
        [DataMember] public DateTime EndDate { get; set; } = DateTime.MaxValue;
    }

    [DataContract]
    public class DeviceTemperatureHistoryResponse : ErrorResponse
    {
        [DataMember] public List<DeviceTemperatureHistoryInfo> Info { get; set; } = new List<DeviceTemperatureHistoryInfo>();
    }

    [DataContract]
    public class GetPreviewImageRequest : SessionRequest
    {
        [DataMember] public Guid DeviceId { get; set; }
    }

    [DataContract]
    public class GetPreviewImageResponse : ErrorResponse
    {
        /// <summary>
        /// This is the only constructor, so code building the response must supply all three
        /// values. DataContractSerializer does not need a parameterless constructor to read it.
        /// </summary>
        public GetPreviewImageResponse(ErrorId result, string imageId, int duration) { Result = result; ImageId = imageId; Duration = duration; }
        [DataMember] public string ImageId { get; set; }
        [DataMember] public int Duration { get; set; }
    }

    /// <summary>
    /// Neither request adds members, so their messages carry only what SessionRequest carries.
    /// </summary>
    [DataContract] public class GetDeviceListSummaryRequest : SessionRequest { }
    [DataContract] public class GetDeviceListFeaturePreviewRequest : SessionRequest { }

    [DataContract]
    public class GetGwServerInfoResponse : ErrorResponse
    {
        [DataMember] public GwServerInfo Info { get; set; }
    }

    [DataContract]
    public class GetGwSettingInfoResponce : ErrorResponse
    {
        [DataMember] public GwSetting Info { get; set; }
    }

    [DataContract]
    public class GetLicenseInfoResponce : ErrorResponse
    {
        [DataMember] public RemoteInterface.Data.RemoteLicenseInfo Info { get; set; }
    }
}

namespace PJAW.PjmcLinkData.Data
{
    /// <summary>
    /// The enum is not marked [DataContract], so the serializer writes members by name: Success or
    /// Failure. Renaming a member changes the value on the wire. In code, Success is 0.
    /// </summary>
    public enum ErrorId { Success, Failure }

    [DataContract]
    public class DeviceInfo
    {
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string IpAddress { get; set; }
    }
}

namespace PJAW.PjmcLinkData.Response
{
    [DataContract]
    public class DeviceInfoListResponse
    {
        /// <summary>
        /// Data resolves to PJAW.PjmcLinkData.Data, because PJAW.PjmcLinkData is searched before
        /// PJAW.Data from this namespace. DeviceInfoList has no default, so it stays null unless
        /// set.
        /// </summary>
        [DataMember] public Data.ErrorId Result { get; set; }
        [DataMember] public List<Data.DeviceInfo> DeviceInfoList { get; set; }
    }
}

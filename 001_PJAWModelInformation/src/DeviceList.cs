/*
 * The registered devices as the RMDB pipe of the main server hands them to the remote-maintenance
 * service.
 */
using System;
using System.Net;

namespace PJAWDataList
{
    [Serializable]
    public class DeviceBaseData
    {
        public string ModelName { get; set; }
        public IPAddress IpAddress { get; set; }
    }

    [Serializable]
    public class DeviceCommon
    {
        public string Name { get; set; }
    }

    [Serializable]
    public class DeviceInfo
    {
        public DeviceCommon Common { get; set; }
        public DeviceBaseData DeviceBaseData { get; set; }
    }
}

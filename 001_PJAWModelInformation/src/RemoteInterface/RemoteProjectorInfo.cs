/*
 * A copy of a device for the clients, with the figures the main server works out for it.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.RemoteInterface.Data
{
    [Serializable]
    public class RemoteProjectorInfo
    {
        public RemoteProjectorInfo(DeviceInfoBase device) { Device = device; }
        public DeviceInfoBase Device { get; set; }
        public string IconId { get; set; }
        public List<FanParts> FanParts { get; set; } = new List<FanParts>();
        public List<TemperatureParts> Temperature { get; set; } = new List<TemperatureParts>();
        public List<DayUsedTime> DayUsed { get; set; } = new List<DayUsedTime>();
        public FilterStatus Filter { get; set; } = new FilterStatus();
    }
}

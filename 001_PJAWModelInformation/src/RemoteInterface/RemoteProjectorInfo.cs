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
        public Guid Id => Device?.Id ?? Guid.Empty;
        public string IconId { get; set; }
        public List<FanParts> FanParts { get; set; } = new List<FanParts>();
        public List<TemperatureParts> Temperature { get; set; } = new List<TemperatureParts>();
        public List<DayUsedTime> DayUsed { get; set; } = new List<DayUsedTime>();
        public FilterStatus Filter { get; set; } = new FilterStatus();

        /// <summary>The most days that DayUsed holds.</summary>
        public int MAX_DAY_USE_TIME { get; } = 30;
        public ProjectorConnectStatus ConnectStatus { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>"---" until the device reports it; the Backup values come from the device information database.</summary>
        public string MainVersion { get; set; } = "---";
        public string BackupMainVersion { get; set; }
        public string TotalUsedTime { get; set; } = "---";
        public double BackupTotalUsedTime { get; set; }
        public LampStatus Lamp1 { get; set; }
        public LampStatus Lamp2 { get; set; }
        public LampStatus Lamp3 { get; set; }
        public LampStatus Lamp4 { get; set; }
        public string Shutter { get; set; }
        public string PowerStatusString { get; set; }
        public string LampSelect { get; set; }
        /// <summary>How often the device was powered on; null for a device that was never read.</summary>
        public int? PowerOnCount { get; set; }

        /// <summary>Drops the device and every figure, as for a device that is not connected.</summary>
        public void Clear()
        {
            var empty = new RemoteProjectorInfo(null);
            foreach (var property in GetType().GetProperties())
                if (property.CanWrite)
                    property.SetValue(this, property.GetValue(empty));
        }
    }
}

/*
 * Works out from a device's parts data when its parts need maintenance, and the remaining time
 * of its filter (ACF).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PJAW.ProjectorInformation;

namespace PJAW.Controller.AdvanceWarning.Calculator
{
    public class PreWarningCalculator
    {
        /// <summary>Applies the device's used times and warns of each part whose hours since its reset reach its maintenance limit.</summary>
        public ErrorId Calculate(DeviceInfoBase device, bool isNotify)
        {
            device.UpdateUsedTimeValue(UsedTimeHistoryManager.Instance.GetHistory(device.Id));
            device.SetMaintenanceWarnings(device.PreWarningPartsDataList.Where(p =>
            {
                var limit = device.MaintenanceSetting.Find(s => s.PartsDefId == p.PartsDefId);
                return limit != null && limit.Threshold > 0 && p.UseHourSinceReset >= limit.Threshold;
            }).Select(p => p.PartsDefId).ToList());
            return ErrorId.Success;
        }
    }

    public class AcfCalculator
    {
        /// <summary>The longest remaining time that is reported, in hours.</summary>
        private const double MAX_REMAIN_TIME = 600000;

        public bool IsExist { get; private set; }
        public bool IsUsageRateEffective { get; private set; }
        public double UsageRate { get; private set; }
        public double RemainTime { get; private set; }
        public double RemainTimeThreshold { get; private set; }

        /// <summary>
        /// The filter exists when the device reports its used time; with its warning time the
        /// usage rate is used / warning in percent, and the remaining time is warning - used,
        /// within 0 to 600000 hours.
        /// </summary>
        public ErrorId Calculate(DeviceInfoBase device, bool isNotify)
        {
            var used = device.GetAvailablePartsData(ModelInformation.InternalDataId._51_FilterUsedTime);
            var warning = device.GetAvailablePartsData(ModelInformation.InternalDataId._65_FilterWarningTime);
            IsExist = used != null;
            IsUsageRateEffective = IsExist && warning != null && warning.DoubleValue > 0;
            if (IsUsageRateEffective)
            {
                RemainTimeThreshold = warning.DoubleValue;
                UsageRate = used.DoubleValue / warning.DoubleValue * 100;
                RemainTime = Math.Min(Math.Max(warning.DoubleValue - used.DoubleValue, 0), MAX_REMAIN_TIME);
            }
            return ErrorId.Success;
        }
    }
}

namespace PJAW.Controller.DBUpload
{
    /// <summary>A registered device and its state as the gateway server receives it.</summary>
    public class UploadDevice
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string IpAddress { get; set; }
        public string ModelName { get; set; }
        public ProjectorConnectStatus ConnectStatus { get; set; }
        public ProjectorPowerStatus PowerStatus { get; set; }
        public List<string> Errors { get; set; }

        public static List<UploadDevice> From(IEnumerable<DeviceInfoBase> devices) => devices.Select(d => new UploadDevice
        {
            Id = d.Id, Name = d.Name, IpAddress = d.IpAddress, ModelName = d.ModelName, ConnectStatus = d.ConnectStatus, PowerStatus = d.PowerStatus,
            Errors = d.Status.List.Select(e => e.Type + " " + e.DetailMessageId).ToList(),
        }).ToList();
    }

    /// <summary>Sends the registered devices and their state to the gateway server (POST .../devices).</summary>
    public static class PJAWDBUpload
    {
        /// <summary>Nothing is sent while no gateway server is set.</summary>
        public static void UploadDatabaseAll() => GwSettingManager.Instance.Upload("devices", UploadDevice.From(ProjectorManager.Instance.RegisteredProjectors));
    }
}

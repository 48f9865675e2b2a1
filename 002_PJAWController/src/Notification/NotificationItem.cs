/*
 * One change of a device's state that goes to the error log and to the notifications.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.RemainingCapacityInfo
{
    /// <summary>The free space of the drive that holds the save folder of a terminal.</summary>
    [Serializable]
    public class RemainingCapacityInfo
    {
        public ulong RemainingCapacity { get; set; }
        public ulong TotalCapacity { get; set; }
        public string TerminalName { get; set; }
        public bool WarnigCapacity { get; set; }
        public string SaveFolderPath { get; set; }
    }
}

namespace PJAW.Controller.Notification
{
    public class NotificationItem
    {
        public NotificationItem(DateTime occurredDateTime, DeviceInfoBase device, List<ErrorStatus> addList, List<ErrorStatus> recoverList,
            RemainingCapacityInfo.RemainingCapacityInfo capacity)
        {
            OccurredDateTime = occurredDateTime;
            Device = device;
            AddList = addList ?? new List<ErrorStatus>();
            RecoverList = recoverList ?? new List<ErrorStatus>();
            Capacity = capacity;
        }

        public DateTime OccurredDateTime { get; }
        public DeviceInfoBase Device { get; }
        public List<ErrorStatus> AddList { get; }
        public List<ErrorStatus> RecoverList { get; }
        public RemainingCapacityInfo.RemainingCapacityInfo Capacity { get; }
    }
}

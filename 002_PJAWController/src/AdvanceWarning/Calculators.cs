/*
 * Works out from a device's parts data when its parts need maintenance, and the remaining time
 * of its filter (ACF).
 */
using System;
using PJAW.ProjectorInformation;

namespace PJAW.Controller.AdvanceWarning.Calculator
{
    public class PreWarningCalculator
    {
        public ErrorId Calculate(DeviceInfoBase device, bool isNotify) => throw new NotImplementedException(Pending.Histories);
    }

    public class AcfCalculator
    {
        public bool IsExist { get; private set; }
        public bool IsUsageRateEffective { get; private set; }
        public double UsageRate { get; private set; }
        public double RemainTime { get; private set; }
        public double RemainTimeThreshold { get; private set; }

        public ErrorId Calculate(DeviceInfoBase device, bool isNotify) => throw new NotImplementedException(Pending.Histories);
    }
}

namespace PJAW.Controller.DBUpload
{
    /// <summary>Sends the registered devices and their state to the gateway server.</summary>
    public static class PJAWDBUpload
    {
        /// <summary>Nothing is sent while no gateway server is set.</summary>
        public static void UploadDatabaseAll()
        {
            if (!GwSettingManager.Instance.IsServerSet)
                return;
            throw new NotImplementedException(Pending.Settings);
        }
    }
}

/*
 * Internal data of a device that stands for a part: its used time, temperature or fan figures.
 */
using System;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    public class Temperature
    {
        public double DegC { get; set; }
        public double DegF => DegC * 9 / 5 + 32;
    }

    /// <summary>A part whose used time is compared with its maintenance limit.</summary>
    [Serializable]
    public class PreWarningPartsData : ProjectorInternalData
    {
        /// <summary>The part whose history holds the time the device runs.</summary>
        public const string SetRunTimePartsDefId = "SetRunTime";
        public string PartsDefId { get; set; }
        public double TotalUseHour { get; set; }
        /// <summary>The hours used since the part's used time was last reset.</summary>
        public double UseHourSinceReset { get; set; }
    }

    [Serializable]
    public class ContinuousOperationPartsData : ProjectorInternalData
    {
    }

    [Serializable]
    public class TemperaturePartsData : ProjectorInternalData
    {
        public Temperature CurrentTemperature { get; set; } = new Temperature();
        public Temperature WarningTemperature { get; set; } = new Temperature();
        public Temperature ShutdownTemperature { get; set; } = new Temperature();

        /// <summary>"current warning shutdown" in degrees Celsius; the value is the current one.</summary>
        public override void SetValue(string value)
        {
            var n = Numbers(value);
            base.SetValue(n.Length == 3 ? n[0].ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
            if (n.Length == 3)
            {
                CurrentTemperature.DegC = n[0];
                WarningTemperature.DegC = n[1];
                ShutdownTemperature.DegC = n[2];
            }
        }
    }

    [Serializable]
    public class FanPartsData : ProjectorInternalData
    {
        public double Threshold { get; set; }
        public ErrorStatus Status { get; set; }
        public double Rpm { get; set; }
        public double TargetRpm { get; set; }

        /// <summary>"voltage threshold rpm target-rpm"; the value is the voltage.</summary>
        public override void SetValue(string value)
        {
            var n = Numbers(value);
            base.SetValue(n.Length == 4 ? n[0].ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
            if (n.Length == 4)
            {
                Threshold = n[1];
                Rpm = n[2];
                TargetRpm = n[3];
            }
        }
    }

    [Serializable]
    public class SimpleFanPartsData : ProjectorInternalData
    {
        public double WarningRpm { get; set; }
        public double RatedRpm { get; set; }
        public ErrorStatus Status { get; set; }
    }

    [Serializable]
    public class SelfBitFanPartsData : ProjectorInternalData
    {
        public double Rpm { get; set; }
        public double TargetRpm { get; set; }
        public double RatedRpm { get; set; }
        public ErrorStatus Status { get; set; }
    }
}

/*
 * The histories kept per device: parts used time, and the sensor logs that the history issue
 * fills (temperature, AC voltage and current, fans, brightness, menu settings).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    public class KeyValueData<TKey, TValue>
    {
        public KeyValueData() { }
        public KeyValueData(TKey key, TValue value) { Key = key; Value = value; }

        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }

    [Serializable]
    public class KeyValueDataList<TKey, TValue> : List<KeyValueData<TKey, TValue>>
    {
        public Dictionary<TKey, TValue> ToDictionary() => this.ToDictionary(item => item.Key, item => item.Value);
        public bool ContainsKey(TKey key) => Exists(item => Equals(item.Key, key));
        public TValue this[TKey key] => Find(item => Equals(item.Key, key)).Value;
    }

    /// <summary>The cumulative used time of one part by date, and the value at the start of each day.</summary>
    [Serializable]
    public class UsedTimeHistory
    {
        public string PartsDefId { get; set; }
        /// <summary>The cumulative used time when the part was last reset.</summary>
        public double ResetUseHour { get; set; }
        public KeyValueDataList<DateTime, double> Data { get; set; } = new KeyValueDataList<DateTime, double>();
        public List<KeyValueData<DateTime, double>> DailyStart { get; set; } = new List<KeyValueData<DateTime, double>>();
    }

    [Serializable]
    public class UsedTimeHistoryCollection : List<UsedTimeHistory>
    {
        /// <summary>The history of a part; null when none is kept.</summary>
        public UsedTimeHistory this[string partsDefId] => Find(item => item.PartsDefId == partsDefId);
    }

    [Serializable]
    public class UsedTimeHistoryList
    {
        public UsedTimeHistoryCollection History { get; set; } = new UsedTimeHistoryCollection();
    }
}

namespace PJAW.TemperatureLog
{
    [Serializable] public class TemperatureHistoryList { }
}

namespace PJAW.ACVoltageLog
{
    [Serializable] public class ACVoltageHistoryList { }
}

namespace PJAW.ACCurrentLog
{
    [Serializable] public class ACCurrentHistoryList { }
}

namespace PJAW.FanInfoLog
{
    [Serializable] public class FanInfoHistoryList { }
}

namespace PJAW.MenuSettingsLog
{
    [Serializable] public class MenuSettingsHistoryList { }
}

namespace PJAW.BrightnessLog
{
    [Serializable]
    public class BrightnessHistory
    {
        public int SensorLY { get; set; }
        public int SenserLY_MAX { get; set; }
    }

    [Serializable]
    public class BrightnessHistoryList
    {
        public List<BrightnessHistory> BrightnessList { get; set; } = new List<BrightnessHistory>();
    }

    [Serializable] public class BrightnessSensorLightDriveHistoryList { }
}

namespace PJAW.BrightnessLog
{
    [Serializable] public class BrightnessSensorLightDriveHistory { }
}

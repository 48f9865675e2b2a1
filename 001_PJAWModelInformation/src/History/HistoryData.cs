/*
 * The histories kept per device: parts used time, and the records of its readings after each
 * update (temperature, AC voltage and current, fans, brightness, light drive, menu settings).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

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

    /// <summary>A device's readings of one kind after an update: each part's value at that time.</summary>
    [Serializable]
    public class ReadingHistory
    {
        public DateTime Time { get; set; }
        public List<KeyValueData<string, string>> Values { get; set; } = new List<KeyValueData<string, string>>();
    }

    /// <summary>A device's records of one kind of reading, oldest first, and their CSV form.</summary>
    [Serializable]
    public class ReadingHistoryList<T> where T : ReadingHistory
    {
        public List<T> Records { get; set; } = new List<T>();

        /// <summary>The parts that any record holds, in the order they first came.</summary>
        public List<string> Parts => Records.SelectMany(r => r.Values.Select(v => v.Key)).Distinct().ToList();
        public string Header() => "Time," + string.Join(",", Parts);
        public string Line(T record) => record.Time.ToString("yyyy/MM/dd HH:mm:ss") + "," + string.Join(",", Parts.Select(p => record.Values.Find(v => v.Key == p)?.Value));
    }
}

namespace PJAW.TemperatureLog
{
    [Serializable] public class TemperatureHistoryList : ProjectorInformation.ReadingHistoryList<ProjectorInformation.ReadingHistory> { }
}

namespace PJAW.ACVoltageLog
{
    [Serializable] public class ACVoltageHistoryList : ProjectorInformation.ReadingHistoryList<ProjectorInformation.ReadingHistory> { }
}

namespace PJAW.ACCurrentLog
{
    [Serializable] public class ACCurrentHistoryList : ProjectorInformation.ReadingHistoryList<ProjectorInformation.ReadingHistory> { }
}

namespace PJAW.FanInfoLog
{
    [Serializable] public class FanInfoHistoryList : ProjectorInformation.ReadingHistoryList<ProjectorInformation.ReadingHistory> { }
}

namespace PJAW.MenuSettingsLog
{
    [Serializable] public class MenuSettingsHistoryList : ProjectorInformation.ReadingHistoryList<ProjectorInformation.ReadingHistory> { }
}

namespace PJAW.BrightnessLog
{
    [Serializable]
    public class BrightnessHistory : ProjectorInformation.ReadingHistory
    {
        /// <summary>The brightness sensor's reading.</summary>
        public int SensorLY { get; set; }
        /// <summary>The maximum brightness the device reported.</summary>
        public int SenserLY_MAX { get; set; }
    }

    [Serializable]
    public class BrightnessHistoryList : ProjectorInformation.ReadingHistoryList<BrightnessHistory>
    {
        [XmlIgnore] public List<BrightnessHistory> BrightnessList => Records;
    }

    [Serializable] public class BrightnessSensorLightDriveHistory : ProjectorInformation.ReadingHistory { }
    [Serializable] public class BrightnessSensorLightDriveHistoryList : ProjectorInformation.ReadingHistoryList<BrightnessSensorLightDriveHistory> { }
}

/*
 * The members of AwsRemoteClient that read the histories of the devices' readings (temperature,
 * AC voltage and current, fans, brightness, light drive, menu settings) that PJAW.exe records after
 * each update, and write them as CSV files in the Download folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.AwsWebService.Data;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        /// <summary>
        /// The setting is read from the configuration on every use, so callers that need the unit
        /// twice read it once into a local.
        /// </summary>
        private static bool isFahrenheit => awi.GetConfiguration().General.IsFahrenheit;

        /// <summary>
        /// Readings are parsed with the invariant culture, so "21.5" parses the same on any system
        /// locale. For Fahrenheit, a reading of "25" becomes 25 * 9 / 5 + 32 = 77. A reading that
        /// is not a number throws FormatException, and that ends the whole call.
        /// </summary>
        private static double inUnit(string degC, bool fahrenheit) => fahrenheit ? double.Parse(degC, System.Globalization.CultureInfo.InvariantCulture) * 9 / 5 + 32 : double.Parse(degC, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// A node that is not a DeviceInfoBase counts as missing, the same as no node at all.
        /// </summary>
        private static bool exists(Guid deviceId) => awi.GetNode(deviceId) is DeviceInfoBase;

        /// <summary>Each part's value of the records, one item a part and record.</summary>
        private static IEnumerable<T> items<TRecord, T>(IEnumerable<TRecord> records, Func<TRecord, KeyValueData<string, string>, T> item) where TRecord : ReadingHistory =>
            records.SelectMany(r => r.Values.Select(v => item(r, v)));

        /// <summary>
        /// The new() constraint lets one conversion build either RemoteTemperatureInfo or
        /// DeviceTemperature. A record with three parts becomes three items that share the record's
        /// Time as Date.
        /// </summary>
        private static List<T> temperatures<T>(IEnumerable<ReadingHistory> records, bool fahrenheit) where T : RemoteTemperatureInfo, new() =>
            items(records, (r, v) => new T { Date = r.Time, PartsId = v.Key, Temperature = inUnit(v.Value, fahrenheit) }).ToList();

        /// <summary>
        /// Each value of a record becomes its own item with the record's time. The part key is
        /// dropped, so a record with several values gives several voltages that cannot be told
        /// apart.
        /// </summary>
        private static List<RemoteVoltageInfo> voltages(IEnumerable<ReadingHistory> records) =>
            items(records, (r, v) => new RemoteVoltageInfo { Date = r.Time, Voltage = double.Parse(v.Value, System.Globalization.CultureInfo.InvariantCulture) }).ToList();

        public ErrorId GetTemperatureTypeList(Guid sessionId, Guid id, out List<RemoteTemperatureType> list)
        {
            // Any node that is not a device gives null here.
            var device = awi.GetNode(id) as DeviceInfoBase;
            // The null-conditional leaves list null when the device is missing, so callers must
            // check the status before using the list.
            list = device?.TemperaturePartsList.Select(p => new RemoteTemperatureType { PartsId = p.PartsId }).ToList();
            return device == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
        }

        public ErrorId GetTemperatureHistory(Guid sessionId, Guid id, DateTime startDate, DateTime endDate, out List<RemoteTemperatureInfo> list, out TemperatureUnitType unitType)
        {
            // The setting is read once so that the unit reported in unitType and the unit of the
            // converted values cannot differ if the setting changes during the call.
            bool fahrenheit = isFahrenheit;
            unitType = fahrenheit ? TemperatureUnitType.FAHRENHEIT : TemperatureUnitType.CELSIUS;
            // Both date bounds are inclusive. The list is built before the device check, so only
            // the returned status tells whether the id named a device.
            list = temperatures<RemoteTemperatureInfo>(awi.GetTemperatureHistoryList(id).Records.Where(r => r.Time >= startDate && r.Time <= endDate), fahrenheit);
            return exists(id) ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;
        }

        public ErrorId GetDeviceTemperatureHistory(Guid sessionId, Guid deviceId, DateTime startDate, DateTime endDate, out List<DeviceTemperature> list)
        {
            // The values are converted to the configured unit as in GetTemperatureHistory, but
            // this method gives no unit to the caller.
            list = temperatures<DeviceTemperature>(awi.GetTemperatureHistoryList(deviceId).Records.Where(r => r.Time >= startDate && r.Time <= endDate), isFahrenheit);
            return exists(deviceId) ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;
        }

        /// <summary>The records of the last range minutes; receivedTime is the last record's.</summary>
        public ErrorId GetTemperatureMonitor(Guid sessionId, Guid id, int range, out List<RemoteTemperatureInfo> list, out TemperatureUnitType unitType, out DateTime receivedTime)
        {
            bool fahrenheit = isFahrenheit;
            unitType = fahrenheit ? TemperatureUnitType.FAHRENHEIT : TemperatureUnitType.CELSIUS;
            // receivedTime comes from the last element of Records, not the greatest Time. It is
            // DateTime.MinValue when there are no records.
            var records = awi.GetTemperatureMonitorList(id).Records;
            receivedTime = records.Count == 0 ? DateTime.MinValue : records.Last().Time;
            // The window runs from range minutes before now, with no upper bound. At 10:00, a
            // range of 30 keeps records stamped 09:30 or later, and a range of 0 keeps only
            // records stamped at or after now.
            list = temperatures<RemoteTemperatureInfo>(records.Where(r => r.Time >= DateTime.Now.AddMinutes(-range)), fahrenheit);
            return exists(id) ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;
        }

        public ErrorId GetVoltageHistory(Guid sessionId, Guid id, DateTime startDate, DateTime endDate, out List<RemoteVoltageInfo> list)
        {
            list = voltages(awi.GetVoltageHistoryList(id).Records.Where(r => r.Time >= startDate && r.Time <= endDate));
            return exists(id) ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;
        }

        /// <summary>The records of the last range minutes; receivedTime is the last record's.</summary>
        public ErrorId GetVoltageMonitor(Guid sessionId, Guid id, int range, out List<RemoteVoltageInfo> list, out DateTime receivedTime)
        {
            // receivedTime and the window follow the same rules as GetTemperatureMonitor.
            var records = awi.GetVoltageMonitorList(id).Records;
            receivedTime = records.Count == 0 ? DateTime.MinValue : records.Last().Time;
            list = voltages(records.Where(r => r.Time >= DateTime.Now.AddMinutes(-range)));
            return exists(id) ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;
        }

        /// <summary>Keeps the unit that the temperatures are given in.</summary>
        public ErrorId SetTemperatureInfoSetting(Guid sessionId, TemperatureInfoSetting srcData, TemperatureInfoSetting changedData) =>
            save(c => c.General.IsFahrenheit = changedData.UnitType == TemperatureUnitType.FAHRENHEIT);

        /// <summary>Writes the records between the dates, or all of them, as a CSV file after its header.</summary>
        private static ErrorId historyFile<TRecord>(Guid deviceId, ReadingHistoryList<TRecord> history, string name, DateTime startDate, DateTime endDate, bool beAllInfos, out string path) where TRecord : ReadingHistory
        {
            // path stays null when the device is missing.
            path = null;
            if (!exists(deviceId))
                return ErrorId.ErrorNotFoundDevice;
            // The file name is fixed for each kind of history, so each call overwrites the file of
            // the previous call, whatever the device or session.
            path = downloadPath(name);
            // The header comes first, then one line per record. When beAllInfos is true, the dates
            // are ignored.
            File.WriteAllLines(path, new[] { history.Header() }.Concat(history.Records.Where(r => beAllInfos || (r.Time >= startDate && r.Time <= endDate)).Select(history.Line)));
            return ErrorId.ID_000_Success;
        }

        public ErrorId CreateVoltageHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetVoltageHistoryList(projectorId), "voltage_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateCurrentHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetACCurrentHistoryList(projectorId), "current_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateTemperatureHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetTemperatureHistoryList(projectorId), "temperature_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateBrightnessHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetBrightnessHistoryList(projectorId), "brightness_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateFanInfoHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetFanInfoHistoryList(projectorId), "fan_info_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateMenuSettingsHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetMenuSettingsHistoryList(projectorId), "menu_settings_history.csv", startDate, endDate, beAllInfos, out path);

        public ErrorId CreateBrightnessSensorLightDriveHistoryFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos) =>
            historyFile(projectorId, awi.GetBrightnessSensorLightDriveHistoryList(projectorId), "brightness_sensor_light_drive_history.csv", startDate, endDate, beAllInfos, out path);

        /// <summary>
        /// The signature matches the Create*HistoryFile methods, so they can be listed in one
        /// array.
        /// </summary>
        private delegate ErrorId HistoryFileWriter(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos);

        /// <summary>Writes all_info_history.zip: each history file of every device, as "device id/file".</summary>
        public ErrorId CreateAllInfoHistoryFile(Guid sessionId, out string path, bool beAllInfos)
        {
            // The order of this array sets the order of each device's entries in the zip.
            var writers = new HistoryFileWriter[]
            {
                CreateTemperatureHistoryFile, CreateVoltageHistoryFile, CreateCurrentHistoryFile, CreateFanInfoHistoryFile,
                CreateBrightnessHistoryFile, CreateBrightnessSensorLightDriveHistoryFile, CreateMenuSettingsHistoryFile,
            };
            path = downloadPath("all_info_history.zip");
            // ZipFile.Open in Create mode throws when the file exists, so an earlier zip is
            // removed first. File.Delete does nothing when the file is missing.
            File.Delete(path);
            using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create))
                foreach (var device in devices)
                    foreach (var write in writers)
                    {
                        string file;
                        // Every call writes the same fixed file name for its kind, so each file
                        // must be added to the zip before the next device's call overwrites it.
                        // MinValue and MaxValue with beAllInfos set to true take every record.
                        write(sessionId, device.Id, DateTime.MinValue, DateTime.MaxValue, out file, true);
                        // Each entry is prefixed with the device id, so the same file names from
                        // different devices do not clash.
                        System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, file, device.Id + "/" + Path.GetFileName(file));
                    }
            return ErrorId.ID_000_Success;
        }
    }
}

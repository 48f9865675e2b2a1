/*
 * The stores the controller keeps beside the projector tree: error log, maintenance settings,
 * recorded internal data, histories, DIO, calibration results, gateway settings, camera images
 * and the tree log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.DataAccesser;
using PJAW.GatewayConfig;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using PJAW.ACCurrentLog;
using PJAW.ACVoltageLog;
using PJAW.BrightnessLog;
using PJAW.FanInfoLog;
using PJAW.MenuSettingsLog;
using PJAW.TemperatureLog;

namespace PJAW.Controller
{
    /// <summary>One error of a device as it came or went.</summary>
    [Serializable]
    public class ErrorLogEntry
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public DateTime Date { get; set; }
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public ErrorStatus Status { get; set; }
        public bool Recovered { get; set; }
        public bool IsRead { get; set; }
    }

    /// <summary>The log of the errors that devices reported and recovered from, kept in error_log.xml of the data folder.</summary>
    public class ErrorLogManager
    {
        public static ErrorLogManager Instance { get; } = new ErrorLogManager();

        private List<ErrorLogEntry> _entries = new List<ErrorLogEntry>();

        private static IDataAccess<List<ErrorLogEntry>> access => new XmlFileAccess<List<ErrorLogEntry>>(Path.Combine(ApplicationInfo.DataFolderPath, "error_log.xml"), true, false);

        public event ErrorLogLoadCompletedEventHandler LoadCompleted;

        public List<ErrorLogEntry> Entries
        {
            get { lock (_entries) return new List<ErrorLogEntry>(_entries); }
        }

        // Called with _entries locked.
        private ErrorId save() => access.SetData(_entries) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;

        private void add(DateTime date, DeviceInfoBase device, IEnumerable<ErrorStatus> list, bool recovered)
        {
            lock (_entries)
            {
                foreach (var status in list ?? new List<ErrorStatus>())
                    _entries.Add(new ErrorLogEntry { Date = date, DeviceId = device.Id, DeviceName = device.Name, Status = status, Recovered = recovered });
                save();
            }
        }

        public void Add(Notification.NotificationItem item)
        {
            add(item.OccurredDateTime, item.Device, item.AddList, false);
            add(item.OccurredDateTime, item.Device, item.RecoverList, true);
        }

        public void AddRange(DateTime occurredDateTime, DeviceInfoBase device, TreeNodeBase parent, List<ErrorStatus> list) => add(occurredDateTime, device, list, false);

        /// <summary>Logs as recovered the logged errors that their device no longer holds.</summary>
        public void Execute(RootGroup rootGroup)
        {
            var devices = rootGroup.GetAllProjectorList();
            lock (_entries)
            {
                var open = _entries.GroupBy(e => new { e.DeviceId, e.Status }).Select(g => g.Last()).Where(e => !e.Recovered).ToList();
                foreach (var entry in open)
                {
                    var device = devices.Find(d => d.Id == entry.DeviceId);
                    if (device == null || !device.Status.List.Contains(entry.Status))
                        _entries.Add(new ErrorLogEntry { Date = DateTime.Now, DeviceId = entry.DeviceId, DeviceName = entry.DeviceName, Status = entry.Status, Recovered = true });
                }
                if (open.Count > 0)
                    save();
            }
        }

        /// <summary>Reads the log, keeping count entries from start (the newest when there are more), and raises LoadCompleted with them.</summary>
        public ErrorId Load(int start, int count)
        {
            List<ErrorLogEntry> entries;
            if (!File.Exists(Path.Combine(ApplicationInfo.DataFolderPath, "error_log.xml")))
                entries = new List<ErrorLogEntry>();
            else if (!access.GetData(out entries))
                return ErrorId.AW_WEB_ERROR_HISTORY_NOT_FOUND;
            entries = entries.Skip(start).ToList();
            entries = entries.Skip(Math.Max(0, entries.Count - count)).ToList();
            lock (_entries)
                _entries = entries;
            var logList = entries.ConvertAll(e => new DeviceErrorStatus
            {
                Id = e.Id,
                Recovered = e.Recovered,
                IsRead = e.IsRead,
                Projector = ProjectorManager.Instance.GetNode(e.DeviceId) as DeviceInfoBase ?? new ProjectorInfo { Id = e.DeviceId, Name = e.DeviceName },
                OccurredDateTime = e.Date,
                ErrorStatusList = new List<ErrorStatus> { e.Status },
            });
            LoadCompleted?.Invoke(this, new ErrorLogLoadCompletedEventArgs { Result = ErrorId.Success, LogList = logList });
            return ErrorId.Success;
        }

        public ErrorId ClearAllLog()
        {
            lock (_entries)
            {
                _entries.Clear();
                return save();
            }
        }

        public ErrorId SetReadStatus(Guid errorId, ErrorReadInfo.Status status)
        {
            lock (_entries)
            {
                var entry = _entries.Find(e => e.Id == errorId);
                if (entry == null)
                    return ErrorId.AW_WEB_ERROR_NOT_FOUND;
                entry.IsRead = status == ErrorReadInfo.Status.Read;
                return save();
            }
        }

        /// <summary>The devices with a logged error that has not recovered, each with the hours since it last came.</summary>
        public Dictionary<Guid, double> GetErrorOccurDeviceList() => occurDeviceList(ErrorType.Error);

        /// <summary>The devices with a logged warning that has not recovered, as GetErrorOccurDeviceList.</summary>
        public Dictionary<Guid, double> GetWarningOccurDeviceList() => occurDeviceList(ErrorType.Warning);

        private Dictionary<Guid, double> occurDeviceList(ErrorType type)
        {
            lock (_entries)
                return _entries.GroupBy(e => new { e.DeviceId, e.Status }).Select(g => g.Last()).Where(e => !e.Recovered && e.Status.Type.HasFlag(type))
                    .GroupBy(e => e.DeviceId).ToDictionary(g => g.Key, g => (DateTime.Now - g.Max(e => e.Date)).TotalHours);
        }
    }

    /// <summary>Keeps a list of values for each device in an XML file of the data folder.</summary>
    public class DeviceFileStore<T>
    {
        private readonly string _name;

        public DeviceFileStore(string name) { _name = name; }

        private XmlFileAccess<KeyValueDataList<Guid, T>> access => new XmlFileAccess<KeyValueDataList<Guid, T>>(Path.Combine(ApplicationInfo.DataFolderPath, _name), true, false);

        private KeyValueDataList<Guid, T> read()
        {
            KeyValueDataList<Guid, T> list;
            return File.Exists(Path.Combine(ApplicationInfo.DataFolderPath, _name)) && access.GetData(out list) ? list : new KeyValueDataList<Guid, T>();
        }

        public T Get(Guid deviceId)
        {
            lock (this)
            {
                var list = read();
                return list.ContainsKey(deviceId) ? list[deviceId] : default(T);
            }
        }

        /// <summary>Stores the value of the device; a default value removes it.</summary>
        public ErrorId Set(Guid deviceId, T value)
        {
            lock (this)
            {
                var list = read();
                list.RemoveAll(item => item.Key == deviceId);
                if (!Equals(value, default(T)))
                    list.Add(new KeyValueData<Guid, T>(deviceId, value));
                return access.SetData(list) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }
    }

    /// <summary>The maintenance limits of each device's parts, kept in maintenance_setting.xml.</summary>
    public class MaintenanceSettingManager
    {
        public static MaintenanceSettingManager Instance { get; } = new MaintenanceSettingManager();

        private readonly DeviceFileStore<List<PartsMaintenanceSetting>> _store = new DeviceFileStore<List<PartsMaintenanceSetting>>("maintenance_setting.xml");

        public ErrorId Delete(Guid deviceId) => _store.Set(deviceId, null);
        /// <summary>The stored setting; empty while none is stored.</summary>
        public List<PartsMaintenanceSetting> GetSetting(Guid deviceId) => _store.Get(deviceId) ?? new List<PartsMaintenanceSetting>();

        /// <summary>Stores the changed parts' limits over the stored ones.</summary>
        public ErrorId SetSetting(Guid deviceId, List<PartsMaintenanceSetting> list)
        {
            var setting = GetSetting(deviceId);
            setting.RemoveAll(p => list.Exists(c => c.PartsDefId == p.PartsDefId));
            setting.AddRange(list);
            return _store.Set(deviceId, setting);
        }

        /// <summary>Fits the stored setting to the model's parts; the limits name their parts by id, so they stay as stored.</summary>
        public ErrorId UpdateSetting(Guid deviceId, ModelInfo modelInfo) => ErrorId.Success;
    }

    /// <summary>The internal data of every device, recorded in Record mode and played back in Demo mode.</summary>
    [Serializable]
    public class InternalDataList
    {
        public KeyValueDataList<Guid, List<ProjectorInternalData>> List { get; set; } = new KeyValueDataList<Guid, List<ProjectorInternalData>>();
        public KeyValueDataList<Guid, List<AroundDeviceInfoBase>> AroundDeviceList { get; set; } = new KeyValueDataList<Guid, List<AroundDeviceInfoBase>>();
    }

    public class InternalDataListManager
    {
        public static InternalDataListManager Instance { get; } = new InternalDataListManager();

        private IDataAccess<InternalDataList> access => new XmlFileAccess<InternalDataList>(Path.Combine(ApplicationInfo.DataFolderPath, "internal_data_list.xml"), false, false);

        public InternalDataList DataList { get; private set; } = new InternalDataList();

        public void Load()
        {
            InternalDataList list;
            DataList = access.GetData(out list) ? list : new InternalDataList();
        }

        public void Save(InternalDataList list)
        {
            DataList = list;
            access.SetData(list);
        }
    }

    /// <summary>A history store of each device. The base keeps nothing, so Clear has nothing to remove and there is no first history (null); a store that keeps one hides these.</summary>
    public abstract class HistoryManagerBase<TManager, TList> where TManager : HistoryManagerBase<TManager, TList>, new()
    {
        public static TManager Instance { get; } = new TManager();

        public ErrorId Clear(Guid deviceId) => ErrorId.Success;
        public TList GetFirstHistory(Guid deviceId) => default(TList);
    }

    /// <summary>The used time of each device's parts by date, and the used time at each part's last reset, kept in used_time_history.xml.</summary>
    public class UsedTimeHistoryManager : HistoryManagerBase<UsedTimeHistoryManager, UsedTimeHistoryList>
    {
        private readonly DeviceFileStore<UsedTimeHistoryList> _store = new DeviceFileStore<UsedTimeHistoryList>("used_time_history.xml");

        /// <summary>The device's history; an empty one while nothing is recorded.</summary>
        public UsedTimeHistoryList GetHistory(Guid deviceId) => _store.Get(deviceId) ?? new UsedTimeHistoryList();
        public UsedTimeHistoryList GetHistoryForLog(Guid deviceId) => GetHistory(deviceId);

        public new ErrorId Clear(Guid deviceId) => _store.Set(deviceId, null);

        private UsedTimeHistory parts(UsedTimeHistoryList history, string partsDefId)
        {
            var parts = history.History[partsDefId];
            if (parts == null)
                history.History.Add(parts = new UsedTimeHistory { PartsDefId = partsDefId });
            return parts;
        }

        /// <summary>Records a part's cumulative used time for today; the day's first record is also its start.</summary>
        public UsedTimeHistoryList Record(Guid deviceId, string partsDefId, double totalUseHour)
        {
            lock (this)
            {
                var history = GetHistory(deviceId);
                var part = parts(history, partsDefId);
                part.Data.RemoveAll(d => d.Key == DateTime.Today);
                part.Data.Add(new KeyValueData<DateTime, double>(DateTime.Today, totalUseHour));
                if (!part.DailyStart.Exists(d => d.Key == DateTime.Today))
                    part.DailyStart.Add(new KeyValueData<DateTime, double>(DateTime.Today, totalUseHour));
                _store.Set(deviceId, history);
                return history;
            }
        }

        /// <summary>Makes the part's current used time the start of its next maintenance period.</summary>
        public ErrorId Reset(Guid deviceId, string partsDefId, double totalUseHour, bool save)
        {
            lock (this)
            {
                var history = GetHistory(deviceId);
                parts(history, partsDefId).ResetUseHour = totalUseHour;
                return save ? _store.Set(deviceId, history) : ErrorId.Success;
            }
        }
    }

    /// <summary>
    /// One record of a device's readings of a kind after each of its updates, kept in a file of the
    /// data folder; records older than PastHistoryMaxCount days are dropped.
    /// </summary>
    public abstract class ReadingHistoryManager<TManager, TList, TRecord> : HistoryManagerBase<TManager, TList>
        where TManager : ReadingHistoryManager<TManager, TList, TRecord>, new() where TList : ReadingHistoryList<TRecord>, new() where TRecord : ReadingHistory, new()
    {
        private readonly DeviceFileStore<TList> _store;
        private readonly Predicate<ProjectorInternalData> _isReading;

        protected ReadingHistoryManager(string fileName, Predicate<ProjectorInternalData> isReading)
        {
            _store = new DeviceFileStore<TList>(fileName);
            _isReading = isReading;
        }

        /// <summary>The device's records; none while nothing is recorded.</summary>
        public TList GetHistory(Guid deviceId) => _store.Get(deviceId) ?? new TList();
        public new TList GetFirstHistory(Guid deviceId) => GetHistory(deviceId);
        public new ErrorId Clear(Guid deviceId) => _store.Set(deviceId, null);

        public TList GetTodayHistory(Guid deviceId)
        {
            var history = GetHistory(deviceId);
            history.Records.RemoveAll(r => r.Time.Date != DateTime.Today);
            return history;
        }

        /// <summary>The records before today as CSV lines after their header: of the last PastHistoryMaxCount days, or all of them.</summary>
        public List<string> GetPastHistoryLog(Guid deviceId, bool isAll)
        {
            var history = GetHistory(deviceId);
            var past = history.Records.Where(r => r.Time.Date < DateTime.Today && (isAll || r.Time >= DateTime.Today.AddDays(-AppConfigManager.Instance.Config.PastHistoryMaxCount)));
            return new[] { history.Header() }.Concat(past.Select(history.Line)).ToList();
        }

        /// <summary>Fills what the record of this kind holds beside the values.</summary>
        protected virtual void Fill(TRecord record, DeviceInfoBase device) { }

        /// <summary>Appends a record of the device's valid readings of this kind; nothing when it has none.</summary>
        public void Append(DeviceInfoBase device)
        {
            List<ProjectorInternalData> readings;
            lock (device)
                readings = device.InternalDataList.FindAll(d => d.IsValueValid && _isReading(d));
            if (readings.Count == 0)
                return;
            lock (this)
            {
                var history = GetHistory(device.Id);
                var record = new TRecord { Time = DateTime.Now };
                record.Values.AddRange(readings.Select(d => new KeyValueData<string, string>(d.PartsId ?? d.Id.ToString(), d.ToValueString())));
                Fill(record, device);
                history.Records.Add(record);
                history.Records.RemoveAll(r => r.Time < DateTime.Today.AddDays(-AppConfigManager.Instance.Config.PastHistoryMaxCount));
                _store.Set(device.Id, history);
            }
        }

        protected static Predicate<ProjectorInternalData> Ids(int first, int last) => d => (int)d.Id >= first && (int)d.Id <= last;
    }

    public class TemperatureHistoryManager : ReadingHistoryManager<TemperatureHistoryManager, TemperatureHistoryList, ReadingHistory>
    {
        public TemperatureHistoryManager() : base("temperature_history.xml", Ids(300, 399)) { }
    }

    public class ACVoltageHistoryManager : ReadingHistoryManager<ACVoltageHistoryManager, ACVoltageHistoryList, ReadingHistory>
    {
        public ACVoltageHistoryManager() : base("ac_voltage_history.xml", Ids(500, 500)) { }
    }

    public class ACCurrentHistoryManager : ReadingHistoryManager<ACCurrentHistoryManager, ACCurrentHistoryList, ReadingHistory>
    {
        public ACCurrentHistoryManager() : base("ac_current_history.xml", Ids(501, 501)) { }
    }

    public class FanInfoHistoryManager : ReadingHistoryManager<FanInfoHistoryManager, FanInfoHistoryList, ReadingHistory>
    {
        public FanInfoHistoryManager() : base("fan_info_history.xml", Ids(400, 499)) { }
    }

    public class BrightnessHistoryManager : ReadingHistoryManager<BrightnessHistoryManager, BrightnessHistoryList, BrightnessHistory>
    {
        public BrightnessHistoryManager() : base("brightness_history.xml", Ids(1552, 1553)) { }

        protected override void Fill(BrightnessHistory record, DeviceInfoBase device)
        {
            record.SensorLY = (int)(device.GetAvailablePartsData(InternalDataId._1553_SensorBrightness)?.ToDoubleValue() ?? 0);
            record.SenserLY_MAX = (int)(device.GetAvailablePartsData(InternalDataId._1552_MaxBrightness)?.ToDoubleValue() ?? 0);
        }
    }

    public class BrightnessSensorLightDriveHistoryManager : ReadingHistoryManager<BrightnessSensorLightDriveHistoryManager, BrightnessSensorLightDriveHistoryList, BrightnessSensorLightDriveHistory>
    {
        public BrightnessSensorLightDriveHistoryManager() : base("brightness_sensor_light_drive_history.xml", Ids(1553, 1554)) { }
    }

    public class MenuSettingsHistoryManager : ReadingHistoryManager<MenuSettingsHistoryManager, MenuSettingsHistoryList, ReadingHistory>
    {
        public MenuSettingsHistoryManager() : base("menu_settings_history.xml", Ids(600, 699)) { }
    }

    /// <summary>The reading histories that each update of a device appends to.</summary>
    public static class ReadingHistories
    {
        public static void Append(DeviceInfoBase device)
        {
            TemperatureHistoryManager.Instance.Append(device);
            ACVoltageHistoryManager.Instance.Append(device);
            ACCurrentHistoryManager.Instance.Append(device);
            FanInfoHistoryManager.Instance.Append(device);
            BrightnessHistoryManager.Instance.Append(device);
            BrightnessSensorLightDriveHistoryManager.Instance.Append(device);
            MenuSettingsHistoryManager.Instance.Append(device);
        }
    }
    public class SystemLogManager : HistoryManagerBase<SystemLogManager, object> { }
    /// <summary>The notification mails sent about each device, kept in notification_mail_history.xml of the data folder.</summary>
    public class NotificationMailHistoryManager : HistoryManagerBase<NotificationMailHistoryManager, object>
    {
        private static XmlFileAccess<List<NotificationMailContent>> access => new XmlFileAccess<List<NotificationMailContent>>(Path.Combine(ApplicationInfo.DataFolderPath, "notification_mail_history.xml"), false, false);

        private List<NotificationMailContent> read()
        {
            List<NotificationMailContent> list;
            return access.GetData(out list) ? list : new List<NotificationMailContent>();
        }

        public void Add(NotificationMailContent mail)
        {
            lock (this)
            {
                var list = read();
                list.Add(mail);
                access.SetData(list);
            }
        }

        /// <summary>Forgets the mails of a deleted device.</summary>
        public new ErrorId Clear(Guid deviceId)
        {
            lock (this)
            {
                var list = read();
                return list.RemoveAll(m => m.DeviceId == deviceId) == 0 || access.SetData(list) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>The device's mails, newest first, count of them from start.</summary>
        public ErrorId GetTargetNotificationMailList(DeviceInfoBase device, int start, int count, out List<NotificationMailContent> list)
        {
            lock (this)
                list = read().Where(m => m.DeviceId == device.Id).OrderByDescending(m => m.SentDate).Skip(start).Take(count).ToList();
            return ErrorId.Success;
        }
    }
    public class BrightDeteriorationLogManager : HistoryManagerBase<BrightDeteriorationLogManager, object> { }

    public class DioManager
    {
        public static DioManager Instance { get; } = new DioManager();

        private static XmlFileAccess<List<DioResult>> access => new XmlFileAccess<List<DioResult>>(Path.Combine(ApplicationInfo.DataFolderPath, "dio_result.xml"), true, false);

        /// <summary>Every result kept, oldest first.</summary>
        public List<DioResult> Results
        {
            get
            {
                List<DioResult> list;
                lock (this)
                    return access.GetData(out list) ? list : new List<DioResult>();
            }
        }

        private ErrorId change(Action<List<DioResult>> change)
        {
            lock (this)
            {
                var list = Results;
                change(list);
                return access.SetData(list) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>Forgets the results of a camera that is deleted, or whose setting changes.</summary>
        public ErrorId Delete(Guid deviceId, Guid networkCameraId) => change(list => list.RemoveAll(r => r.DeviceId == deviceId && r.NetworkCameraId == networkCameraId));
        public ErrorId Reset(Guid deviceId, Guid networkCameraId) => Delete(deviceId, networkCameraId);

        /// <summary>Asks each camera of the device that has a DIO setting for its input (NetworkCameraDioUrl) and keeps what it answers.</summary>
        public void Update(DeviceInfoBase device)
        {
            foreach (var camera in device.AroundDeviceInfos.GetDeviceList(AroundDeviceType.NetworkCamera).OfType<NetworkCameraInfo>().Where(c => c.DioSetting != null))
            {
                byte[] answer = Process.CommunicateProcessBase.DownloadImage(AppConfigManager.Instance.Config.NetworkCameraDioUrl, camera.IpAddress, camera.UserName, camera.Password);
                if (answer != null)
                    change(list => list.Add(new DioResult { Time = DateTime.Now, DeviceId = device.Id, NetworkCameraId = camera.Id, IsDetected = System.Text.Encoding.ASCII.GetString(answer).Trim() == "1" }));
            }
        }

        /// <summary>The camera's last result, or its last one that detected (a popup's); null when none.</summary>
        public DioResult GetLast(Guid deviceId, Guid networkCameraId, bool detectedOnly) =>
            Results.LastOrDefault(r => r.DeviceId == deviceId && r.NetworkCameraId == networkCameraId && (r.IsDetected || !detectedOnly));

        /// <summary>The result of the id, when it is kept (and detected, for a popup's); null otherwise.</summary>
        public DioResult GetHistory(Guid resultId, bool detectedOnly) => Results.Find(r => r.Id == resultId && (r.IsDetected || !detectedOnly));

        /// <summary>Whether the other cameras with a DIO setting already take every DIO connector (MaxDeviceIOConnector).</summary>
        public bool IsMaxSupport(Guid networkCameraId) =>
            ProjectorManager.Instance.RegisteredProjectors.SelectMany(d => d.AroundDeviceInfos.GetDeviceList(AroundDeviceType.NetworkCamera)).OfType<NetworkCameraInfo>()
                .Count(c => c.DioSetting != null && c.Id != networkCameraId) >= AppConfigManager.Instance.Config.MaxDeviceIOConnector;
    }

    /// <summary>
    /// The gateway server (gw_server_info.xml: address, account, location) and the gateway settings
    /// (gw_setting.xml) of the data folder. A server info file holds "key=value" lines of the same
    /// names as GwSettingConfig's.
    /// </summary>
    public class GwSettingManager
    {
        public static GwSettingManager Instance { get; } = new GwSettingManager();

        private static XmlFileAccess<GwSettingConfig> access(string name) => new XmlFileAccess<GwSettingConfig>(Path.Combine(ApplicationInfo.DataFolderPath, name), false, true);

        private static GwSettingConfig read(string name)
        {
            GwSettingConfig config;
            return access(name).GetData(out config) ? config : new GwSettingConfig();
        }

        private static ErrorId write(string name, GwSettingConfig config) => access(name).SetData(config) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;

        /// <summary>The gateway server that is set, or an empty one.</summary>
        public GwSettingConfig GetServerInfo(bool reload) => read("gw_server_info.xml");

        public bool IsServerSet => !string.IsNullOrEmpty(GetServerInfo(false).ServerAddress);

        public GwSettingConfig GetSetting(bool reload) => read("gw_setting.xml");
        public ErrorId SetSetting(GwSettingConfig config) => write("gw_setting.xml", config);
        public ErrorId SetServerInfo(GwSettingConfig config) => write("gw_server_info.xml", config);

        public ErrorId SetServerInfoWithFile(string info)
        {
            var config = new GwSettingConfig();
            foreach (var pair in (info ?? string.Empty).Split('\n').Select(l => l.Trim().Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                var property = typeof(GwSettingConfig).GetProperty(pair[0].Trim());
                if (property == null || property.PropertyType != typeof(string))
                    return ErrorId.ID_902_ReceiveValueError;
                property.SetValue(config, pair[1].Trim());
            }
            return string.IsNullOrEmpty(config.ServerAddress) ? ErrorId.ID_902_ReceiveValueError : SetServerInfo(config);
        }

        public ErrorId SetLocationInfo(GwSettingConfig config)
        {
            var server = GetServerInfo(false);
            server.LocationId = config.LocationId;
            server.LocationName = config.LocationName;
            return SetServerInfo(server);
        }

        /// <summary>Whether the server answers a GET of its address.</summary>
        public void GetGwConnectStatus(out bool isConnect, out string message)
        {
            var server = GetServerInfo(false);
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    if (!string.IsNullOrEmpty(server.UserName))
                        client.Credentials = new System.Net.NetworkCredential(server.UserName, server.Password);
                    client.DownloadString(server.ServerAddress);
                }
                isConnect = true;
                message = string.Empty;
            }
            catch (Exception e)
            {
                isConnect = false;
                message = e.Message;
            }
        }

        /// <summary>Posts data to the server's address with the query given, when a server is set and the upload is enabled; a failure is logged.</summary>
        public void Upload(string query, object data)
        {
            var server = GetServerInfo(false);
            if (string.IsNullOrEmpty(server.ServerAddress) || !GetSetting(false).UploadEnabled)
                return;
            var body = new MemoryStream();
            new System.Xml.Serialization.XmlSerializer(data.GetType()).Serialize(body, data);
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    using (var client = new System.Net.WebClient())
                    {
                        if (!string.IsNullOrEmpty(server.UserName))
                            client.Credentials = new System.Net.NetworkCredential(server.UserName, server.Password);
                        client.UploadData(server.ServerAddress.TrimEnd('/') + "/" + query, body.ToArray());
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.WriteTrace("Upload to " + server.ServerAddress, e);
                }
            });
        }
    }

    public static class ProjectorLogger
    {
        public static void WriteProjectorTreeLog(string message, RootGroup root) =>
            Logger.Instance.WriteInfoTrace(string.Format("{0} ({1} nodes)", message, root?.GetAllNodeList().Count ?? 0));

        public static void WriteTreeNodeLog(TreeNodeBase node, string message) =>
            Logger.Instance.WriteInfoTrace(string.Format("{0} [{1}] {2}", message, node?.Id, node?.Name));
    }

    /// <summary>Where the images of a network camera are saved.</summary>
    public static class NetworkCameraImageDefinition
    {
        public static string GetFolderPath(Guid networkCameraId) => Path.Combine(ApplicationInfo.DataFolderPath, "NetworkCamera", networkCameraId.ToString());
        public static string GetFolderPath(NetworkCameraInfo networkCamera) => GetFolderPath(networkCamera.Id);
        public static string GetNowImageFilePath(Guid networkCameraId) => Path.Combine(GetFolderPath(networkCameraId), "now.jpg");
    }

    /// <summary>Where the remote preview images of a device are saved.</summary>
    public static class RemotePreviewImageDefinition
    {
        public static string GetFolderPath(Guid deviceId) => Path.Combine(ApplicationInfo.DataFolderPath, "RemotePreview", deviceId.ToString());
        public static string GetFolderPath(DeviceInfoBase device) => GetFolderPath(device.Id);
        public static string GetNowImageFilePath(Guid deviceId) => Path.Combine(GetFolderPath(deviceId), "now.jpg");
    }

    public class CukAdjustmentResultManager
    {
        public static CukAdjustmentResultManager Instance { get; } = new CukAdjustmentResultManager();

        /// <summary>The first CUK error id that is an error rather than a warning.</summary>
        public const int FIRST_ERROR_ID = 1000;

        /// <summary>
        /// A CUK error id's type and messages: ids 1 to 999 are warnings, from 1000 on errors; the
        /// message is "CUK_" and the id, and its procedure the same id when the definitions hold
        /// a procedure text for it. Other ids are not known.
        /// </summary>
        public ErrorId GetErrorWarningInfoFromCukErrorID(int errorId, ref ErrorType type, ref string messageId, ref List<string> procedureMessageIds)
        {
            if (errorId <= 0)
                return ErrorId.AW_WEB_ERROR_NOT_FOUND;
            type = errorId < FIRST_ERROR_ID ? ErrorType.Warning : ErrorType.Error;
            messageId = "CUK_" + errorId;
            procedureMessageIds = Definition.DefinitionManager.Instance.GetProcedureMessage(messageId) != string.Empty ? new List<string> { messageId } : new List<string>();
            return ErrorId.Success;
        }
    }
}

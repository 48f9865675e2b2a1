/*
 * The state of the main server as a whole: loading its files, the licence, the periodic update
 * of every device, and the upload of registration data to the gateway.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using PJAW.Activation;
using PJAW.Configuration;
using PJAW.DataAccesser;
using PJAW.Definition;
using PJAW.UserList;

namespace PJAW.Controller
{
    public partial class SystemManager
    {
        public static SystemManager Instance { get; } = new SystemManager();

        private Timer _worker;

        public event ActivationExpiredEventHandler ActivationExpired;

        public CultureInfo Culture => CultureInfo.CurrentUICulture;

        public void DebugLog(string message) => Logger.Instance.WriteInfoTrace(message);

        public ErrorId LoadAdvanceWarningConfig() => ConfigManager.Instance.LoadAdvanceWarningConfig() ? ErrorId.Success : ErrorId.ErrorLoadConfig;

        public ErrorId LoadProjectorTree() => ProjectorManager.Instance.Load();

        public ErrorId LoadUserList() => UserListManager.Instance.Load();

        /// <summary>The connection settings (ports, addresses) come from the .config, which AppConfigManager reads when first used.</summary>
        public ErrorId LoadConnectionConfig() => ErrorId.Success;

        /// <summary>The devices that users receive push notifications on are kept with the users.</summary>
        public ErrorId LoadDeviceIdList() => LoadUserList();

        public ErrorId SaveAll()
        {
            ErrorId ret = ProjectorManager.Instance.Save();
            return ConfigManager.Instance.SaveAdvanceWarningConfig() ? ret : ErrorId.AW_EWS4_ERROR_CONFIG_SAVE_FAILED;
        }

        public List<string> GetDefinitionFiles() => Directory.GetFiles(ApplicationInfo.DefinitionsFileFolder, "*.def").OrderBy(f => f).ToList();

        /// <summary>Reads the model definitions from the last definition file of the folder.</summary>
        public ErrorId LoadModelDefinition(string rootFolder)
        {
            string file = Directory.GetFiles(rootFolder, "*.def").OrderBy(f => f).LastOrDefault();
            return file != null && DefinitionManager.Instance.Load(file) ? ErrorId.Success : ErrorId.ErrInternal;
        }

        /// <summary>The version of the definitions: the highest build version of a MODEL record in the folder.</summary>
        public ErrorId GetDefinitionFileVersion(string rootFolder, out Version ver)
        {
            ver = Directory.GetFiles(rootFolder, "*.def").SelectMany(File.ReadAllLines)
                .Select(line => line.Split('\t')).Where(f => f[0] == "MODEL" && f.Length > 3)
                .Select(f => { Version v; return Version.TryParse(f[3], out v) ? v : null; })
                .Where(v => v != null).DefaultIfEmpty(new Version(0, 0)).Max();
            return ErrorId.AW_EWS4_ERROR_SUCCESS;
        }

        public ErrorId GetMaintenanceSetting(Guid deviceId, out MaintenanceSetting setting)
        {
            setting = null;
            if (!(ProjectorManager.Instance.GetNode(deviceId) is ProjectorInformation.DeviceInfoBase))
                return ErrorId.ErrorNotFoundProjector;
            setting = new MaintenanceSetting { Parts = MaintenanceSettingManager.Instance.GetSetting(deviceId) };
            return ErrorId.Success;
        }

        /// <summary>The setting of a device of the model before any is stored: the run time, without a limit.</summary>
        public ErrorId GetDefaultMaintenanceSetting(string modelName, out MaintenanceSetting setting, out ModelInformation.ModelInfo modelInfo)
        {
            modelInfo = DefinitionManager.Instance.GetModelInfo(modelName);
            setting = new MaintenanceSetting { Parts = { new ProjectorInformation.PartsMaintenanceSetting { PartsDefId = ProjectorInformation.PreWarningPartsData.SetRunTimePartsDefId } } };
            return modelInfo == null ? ErrorId.ErrorNotFoundProjector : ErrorId.Success;
        }

        private bool _selfNotificationHandled;

        /// <summary>Listens for the devices' own notices on SelfNotificationUdpPort and hands them to ProjectorManager.</summary>
        public ErrorId UpdateSelfNotificationSetting()
        {
            lock (this)
            {
                if (!_selfNotificationHandled)
                    Notification.SelfNotificationManager.Instance.NotificationReceived += ProjectorManager.Instance.SelfNotificationManager_NotificationReceived;
                _selfNotificationHandled = true;
            }
            return Notification.SelfNotificationManager.Instance.Start(AppConfigManager.Instance.Config.SelfNotificationUdpPort);
        }

        public ErrorId TestMail(MailConfig config) => Notification.NotificationManager.SendMail(config, "[PJAW] Test mail", "This is a test mail.");

        public ErrorId TestSnmp(SnmpTrapType type, SnmpConfig config) => Notification.NotificationManager.SendTrap(config, type, "Test trap (" + type + ")");

        /// <summary>The devices that the users receive push notifications on.</summary>
        public ErrorId GetPushNotificationStatus(out List<Guid> deviceIdList)
        {
            List<RegistUserInfo> users;
            ErrorId ret = UserListManager.Instance.GetUserList(null, UserAuth.Admin, out users);
            deviceIdList = users.Select(u => u.DeviceId).Where(id => id != Guid.Empty).Distinct().ToList();
            return ret;
        }

        public LanguageKind GetLanguage() => ConfigManager.Instance.AdvanceWarningConfig.General.Language;

        public DateTime GetServiceDateTime() => DateTime.Now;

        /// <summary>When the update of every device was last started.</summary>
        public DateTime LastExecuteDate { get; private set; }

        private int _updating;

        /// <summary>Whether the update of every device is under way.</summary>
        public bool IsAllProjectorUpdateRunning => _updating > 0;

        /// <summary>Updates every device now and then every PollingIntervalMinutes.</summary>
        public ErrorId StartWorker()
        {
            _worker = new Timer(_ => ManualUpdateStatusAll(), null, TimeSpan.Zero, interval);
            return ErrorId.Success;
        }

        public ErrorId StopWorker(DateTime dtNow)
        {
            _worker?.Dispose();
            _worker = null;
            return ErrorId.Success;
        }

        private TimeSpan interval => TimeSpan.FromMinutes(AppConfigManager.Instance.Config.PollingIntervalMinutes);

        /// <summary>Moves the next update of every device delayMinute minutes on; nextTiming is when it comes.</summary>
        public ErrorId DelayUpdateStatus(int delayMinute, out string nextTiming)
        {
            DateTime next = DateTime.Now.AddMinutes(delayMinute);
            nextTiming = next.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (_worker == null)
                _worker = new Timer(_ => ManualUpdateStatusAll(), null, TimeSpan.FromMinutes(delayMinute), interval);
            else
                _worker.Change(TimeSpan.FromMinutes(delayMinute), interval);
            return ErrorId.Success;
        }

        /// <summary>Stops the periodic update until it is started or delayed again.</summary>
        public ErrorId StopUpdateStatus()
        {
            _worker?.Change(Timeout.Infinite, Timeout.Infinite);
            return ErrorId.Success;
        }

        public ErrorId StopAndDelayUpdateStatus(int delayMinute, out string nextTiming)
        {
            StopUpdateStatus();
            return DelayUpdateStatus(delayMinute, out nextTiming);
        }

        /// <summary>Drops a delay: the updates come every PollingIntervalMinutes from now.</summary>
        public ErrorId CancelDelayUpdateStatus()
        {
            _worker?.Change(interval, interval);
            return ErrorId.Success;
        }

        /// <summary>After the machine resumes, every device is updated at once and then on its interval.</summary>
        public void PowerModesResume() => _worker?.Change(TimeSpan.Zero, interval);

        /// <summary>Queues the update of every registered device; ProjectorManager hears when it starts and when the last one ends.</summary>
        public ErrorId ManualUpdateStatusAll()
        {
            var devices = ProjectorManager.Instance.RegisteredProjectors;
            LastExecuteDate = DateTime.Now;
            if (devices.Count == 0 || Interlocked.CompareExchange(ref _updating, devices.Count, 0) != 0)
                return ErrorId.Success;
            ProjectorManager.Instance.PjMonitor_AllProjectorUpdateStarted(this, EventArgs.Empty);
            foreach (var device in devices)
                if (ProjectorManager.Instance.UpdateStatus(device.Id, (s, e) => updateFinished()) != ErrorId.Success)
                    updateFinished();
            return ErrorId.Success;
        }

        private void updateFinished()
        {
            if (Interlocked.Decrement(ref _updating) == 0)
                ProjectorManager.Instance.PjMonitor_AllProjectorUpdateFinished(this, EventArgs.Empty);
        }

        public ErrorId RequestDeviceControl(List<PJAW.Control.ControlRequestData> reqList, out Guid requestId) =>
            PJAW.Control.DeviceControlManager.Instance.RequestDeviceControl(reqList, out requestId);

        /// <summary>The category, and so the icon, that PJLink devices are shown with.</summary>
        public int GetPjLinkCategoryNumber() => AppConfigManager.Instance.Config.PjLinkCategoryNumber;

        /// <summary>Sends the registration data to the gateway server (POST .../registration): every device, or the one changed (none when it was deleted); nothing is sent while none is set.</summary>
        public void UploadDatabaseSyncRegistrationData(Guid deviceId, bool isDelete, bool isAll) =>
            GwSettingManager.Instance.Upload(string.Format("registration?device={0}&delete={1}&all={2}", deviceId, isDelete, isAll), DBUpload.UploadDevice.From(
                ProjectorManager.Instance.RegisteredProjectors.Where(d => isAll || (!isDelete && d.Id == deviceId))));

        #region Licence

        private static IDataAccess<ActivationInfo> activationAccess => new XmlFileAccess<ActivationInfo>(Path.Combine(ApplicationInfo.DataFolderPath, "activation.xml"), true, true);

        public ActivationInfo Activation { get; private set; } = new ActivationInfo();

        public LicenseInfo License => Activation.License;

        /// <summary>Reads the activation; without a file the installation is not activated.</summary>
        public ErrorId LoadActivationInfo()
        {
            ActivationInfo info;
            if (!File.Exists(Path.Combine(ApplicationInfo.DataFolderPath, "activation.xml")))
                return ErrorId.Success;
            if (!activationAccess.GetData(out info))
                return ErrorId.ErrInternal;
            Activation = info;
            return ErrorId.Success;
        }

        /// <summary>The licence in force; an expired licence raises ActivationExpired and counts as none.</summary>
        public LicenseType GetLicenseStatus()
        {
            if (License == null)
                return LicenseType.NONE;
            if (License.EndDate < DateTime.Today)
            {
                ActivationExpired?.Invoke(this, new ActivationEventArgs(Activation));
                return LicenseType.NONE;
            }
            return License.Type;
        }

        public bool IsRMSLicense() => GetLicenseStatus() != LicenseType.NONE && License.IsRms;

        public ErrorId GetLicenseInfoAll(out LicenseInfo licenseInfo, out List<LicenseInfo> warehouseList)
        {
            licenseInfo = License;
            warehouseList = new List<LicenseInfo>();
            return ErrorId.Success;
        }

        // Asks the licence server (LicenseServerUrl of the .config) about a setup code or licence file.
        // It answers "OK <type> <start yyyyMMdd> <end yyyyMMdd>" or "NG <error> <remaining attempts> <unavailable until>".
        private string[] askLicenseServer(string kind, string value, out int setupErrorId, out int remainingAttempts, out string unavailableUntil)
        {
            setupErrorId = -1;
            remainingAttempts = 0;
            unavailableUntil = string.Empty;
            try
            {
                using (var client = new WebClient())
                {
                    var form = new System.Collections.Specialized.NameValueCollection { { kind, value } };
                    string[] reply = System.Text.Encoding.UTF8.GetString(client.UploadValues(AppConfigManager.Instance.Config.LicenseServerUrl, form)).Trim().Split(' ');
                    if (reply[0] == "OK" && reply.Length >= 4)
                    {
                        setupErrorId = 0;
                        return reply;
                    }
                    if (reply.Length >= 3)
                    {
                        int.TryParse(reply[1], out setupErrorId);
                        int.TryParse(reply[2], out remainingAttempts);
                        unavailableUntil = reply.Length > 3 ? reply[3] : string.Empty;
                    }
                }
            }
            catch (WebException e)
            {
                Logger.Instance.WriteTrace("The licence server could not be reached.", e);
            }
            return null;
        }

        private static LicenseInfo toLicense(string[] reply) => new LicenseInfo
        {
            Type = (LicenseType)Enum.Parse(typeof(LicenseType), reply[1]),
            TypeName = reply[1],
            StartDate = DateTime.ParseExact(reply[2], "yyyyMMdd", CultureInfo.InvariantCulture),
            EndDate = DateTime.ParseExact(reply[3], "yyyyMMdd", CultureInfo.InvariantCulture),
        };

        private ErrorId setup(string[] reply)
        {
            if (reply == null)
                return ErrorId.ErrorLicenseRefused;
            var info = new ActivationInfo { License = toLicense(reply), ActivatedDate = DateTime.Now };
            if (!activationAccess.SetData(info))
                return ErrorId.ErrInternal;
            Activation = info;
            return ErrorId.Success;
        }

        public ErrorId GetActivationInfoFromCode(string setupCode, string licenseType, string startDate, string endDate,
            out int setupErrorId, out int remainingAttempts, out string unavailableUntil) =>
            askLicenseServer("code", setupCode, out setupErrorId, out remainingAttempts, out unavailableUntil) == null ? ErrorId.ErrorLicenseRefused : ErrorId.Success;

        public ErrorId SetupLicenseWithCode(string setupCode, string licenseType, string startDate, string endDate, out int setupErrorId)
        {
            int remainingAttempts;
            string unavailableUntil;
            return setup(askLicenseServer("code", setupCode, out setupErrorId, out remainingAttempts, out unavailableUntil));
        }

        public ErrorId GetActivationInfoFromFile(string fileInfo, out int setupErrorId, out int type, out string typeName, out string startDate, out string endDate,
            out int remainingAttempts, out string unavailableUntil, out string locationId, out string userName, out string password)
        {
            string[] reply = askLicenseServer("file", fileInfo, out setupErrorId, out remainingAttempts, out unavailableUntil);
            type = reply == null ? 0 : (int)toLicense(reply).Type;
            typeName = reply?[1];
            startDate = reply?[2];
            endDate = reply?[3];
            locationId = userName = password = null;
            return reply == null ? ErrorId.ErrorLicenseRefused : ErrorId.Success;
        }

        public ErrorId SetupLicenseWithFile(string fileInfo, out int setupErrorId)
        {
            int remainingAttempts;
            string unavailableUntil;
            return setup(askLicenseServer("file", fileInfo, out setupErrorId, out remainingAttempts, out unavailableUntil));
        }

        #endregion
    }
}

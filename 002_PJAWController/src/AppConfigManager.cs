/*
 * The settings of the main server from the appSettings of its .config; a setting that is not
 * there keeps its default.
 */
using System;
using System.Configuration;
using System.Globalization;

namespace PJAW.Controller
{
    public class AppConfig
    {
        public int MaxRegisterableProjectors { get; set; } = ProjectorManager.DEFAULT_MAX_REGISTERABLE_PROJECTORS;
        /// <summary>How many network cameras may have a DIO setting; no limit unless set.</summary>
        public int MaxDeviceIOConnector { get; set; } = int.MaxValue;
        public int PastHistoryMaxCount { get; set; } = 30;
        public int MailLogLoadMaxCount { get; set; } = 1000;
        public int PollingIntervalMinutes { get; set; } = 5;
        public string NetworkCameraImageUrl { get; set; } = "http://{0}/cgi-bin/camera";
        public string RemotePreviewImageUrl { get; set; } = "http://{0}/cgi-bin/get_image.cgi";
        /// <summary>Where a network camera with a DIO setting answers its digital input ("0" or "1").</summary>
        public string NetworkCameraDioUrl { get; set; } = "http://{0}/cgi-bin/dio";
        /// <summary>The geometry calibration tool's web service; each request is posted to it followed by its type.</summary>
        public string GeoCukServiceUrl { get; set; } = "http://127.0.0.1:8794/cuk/";
        /// <summary>Where the MMCS scheduler and SWA700 take the notices of the command schedules.</summary>
        public string MmcsSchedulerUrl { get; set; } = "http://127.0.0.1:8795/mmcs/";
        public string Swa700Url { get; set; } = "http://127.0.0.1:8795/swa700/";
        /// <summary>The folder of the load-install (LS): its backups in Backup, its accumulated CSV files.</summary>
        public string LsFolder { get; set; } = System.IO.Path.Combine(PJAW.ApplicationInfo.DataFolderPath, "LS");
        public int NtControlPort { get; set; } = Privatra.Comm.Projector.NtControl.NtControlClient.DefaultPort;
        public int PjLinkPort { get; set; } = Privatra.Comm.Projector.PjLink.PjLinkClient.DefaultPort;
        public string LicenseServerUrl { get; set; } = "http://127.0.0.1:8790/license";
        /// <summary>The UDP port that devices send their own notices to (SelfNotificationManager).</summary>
        public int SelfNotificationUdpPort { get; set; } = 4353;
        public int PjLinkCategoryNumber { get; set; } = (int)PJAW.ModelInformation.Category.CategoryType.Projector;
        public bool InitialLoadHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitialLoadTemperatureHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadACVoltageHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadACCurrentHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadFanInfoHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadBrightnessHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadBrightnessSensorLightDriveHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
        public bool InitailLoadMenuSettingsHistory { get; set; } = ProjectorManager.DEFAULT_INITIAL_LOAD_HISTORY;
    }

    public class AppConfigManager
    {
        public static AppConfigManager Instance { get; } = new AppConfigManager();

        public AppConfig Config { get; } = new AppConfig();

        private AppConfigManager()
        {
            foreach (var property in typeof(AppConfig).GetProperties())
            {
                string value = ConfigurationManager.AppSettings[property.Name];
                if (value != null)
                    property.SetValue(Config, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}

/*
 * Gives callers one process-wide object for reaching the projector-monitoring back end:
 * SystemManager, ConfigManager, ProjectorManager, ErrorLogManager, DeviceControlManager,
 * UserListManager and GwSettingManager, each taken from its own Instance property when that object
 * is built. Nearly every public method forwards its arguments to one of these managers. Many of
 * them wrap the call in a try/catch that writes the exception to Logger and returns a fallback
 * instead: AW_WEB_ERROR_INTERNAL_SERVER_ERROR, null, or an empty collection. Events flow the other
 * way: the private constructor subscribes to manager events, and each private handler raises a
 * matching public event with argument objects from this namespace. File-building jobs follow a
 * start, poll-progress, post-process sequence keyed by the Guid that the start call returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;

using PJAW.Control;
using PJAW.Controller;
using PJAW.Configuration;
using PJAW.UserList;
using PJAW.Activation;
using PJAW.TemperatureLog;
using PJAW.ACVoltageLog;
using PJAW.ACCurrentLog;
using PJAW.BrightnessLog;
using PJAW.FanInfoLog;
using PJAW.MenuSettingsLog;
using PJAW.GatewayConfig;
using PJAW.CukAdjustmentResultLog;

namespace PJAW
{
    /// <summary>
    /// Holds no monitoring data of its own beyond references to the manager singletons. Because the
    /// constructor is private, callers can obtain it only through Instance.
    /// </summary>
    public class AdvanceWarningInterface : MarshalByRefObject
    {
        /// <summary>
        /// Built on the first read of Instance, once per AppDomain, and this is the only
        /// place that calls the private constructor. Construction, and so the event wiring in
        /// addControllerEvent, therefore happens a single time, and never in a process that only
        /// reaches PJAW.exe's instance through a proxy.
        /// </summary>
        private static readonly Lazy<AdvanceWarningInterface> _instance = new Lazy<AdvanceWarningInterface>(() => new AdvanceWarningInterface());
        /// <summary>
        /// Instance field initializers run before the constructor body, so all of these references
        /// are set by the time addControllerEvent subscribes to them. Each is read once here. A few
        /// methods below read ProjectorManager.Instance or ErrorLogManager.Instance again directly;
        /// they agree with these fields only while Instance keeps returning the same object.
        /// </summary>
        private SystemManager _sm = SystemManager.Instance;
        private ConfigManager _cm = ConfigManager.Instance;
        private ProjectorManager _pm = ProjectorManager.Instance;
        private ErrorLogManager _lm = ErrorLogManager.Instance;
        private Logger _log = Logger.Instance;
        private DeviceControlManager _dcm = DeviceControlManager.Instance;
        private UserListManager _um = UserListManager.Instance;
        private GwSettingManager _gsm = GwSettingManager.Instance;
        //----------------------------------------------------------------------
        // constructor
        //----------------------------------------------------------------------
        private AdvanceWarningInterface()
        {
            // Subscribing inside the constructor means the relays are attached before any caller
            // can get Instance. A public event can then fire for any manager event raised after
            // this point.
            this.addControllerEvent();
            Logger.Instance.WriteInfoTrace("AwInterface has been constructed.");
        }

        /// <summary>The published interface lives as long as PJAW.exe: no lease ends it.</summary>
        public override object InitializeLifetimeService() => null;

        #region event handlers
        //----------------------------------------------------------------------
        // Event Handler
        //----------------------------------------------------------------------

        public event TreeNodeAddedEventHandler TreeNodeAdded;
        /// <summary>
        /// The four tree events carry only the affected node, wrapped in TreeNodeEventArgs.
        /// Handlers run synchronously on whatever thread the underlying manager raised its event
        /// on.
        /// </summary>
        public event TreeNodeRemovedEventHandler TreeNodeRemoved;
        public event TreeNodeMovedEventHandler TreeNodeMoved;
        public event TreeNodeChangedEventHandler TreeNodeChanged;
        public event TestConnectionFinishedEventHandler TestConnectionFinished;
        public event NetworkCameraTestConnectionFinishedEventHandler NetworkCameraTestConnectionFinished;
        public event DigitalLinkSwitcherTestConnectionFinishedEventHandler DigitalLinkSwitcherTestConnectionFinished;
        /// <summary>
        /// Raised only through ErrorLogManager_LoadCompleted. LoadErrorLog itself returns just an
        /// ErrorId, so subscribers to this event are where this class hands out a LogList.
        /// </summary>
        public event ErrorLogLoadCompletedEventHandler ErrorLogLoadCompleted;
        public event AlarmRequiredEventHandler AlarmRequired;
        public event ActivationExpiredEventHandler ActivationExpired;
        public event PartsResetEventHandler PartsReset;
        /// <summary>
        /// Raised only through DeviceControlManager_ControlCompleted. RequestDeviceControl returns
        /// just an ErrorId and a requestId, so this event is where this class exposes a
        /// ControlResultDataList.
        /// </summary>
        public event DeviceControlCompletedEventHandler DeviceControlCompleted;

        /// <summary>
        /// Each On* method checks for subscribers before invoking, because invoking a C# event that
        /// has no handlers throws NullReferenceException. Handlers run one after another, in
        /// subscription order, on the calling thread.
        /// </summary>
        protected void OnTreeNodeAdded(TreeNodeEventArgs e)
        {
            if (TreeNodeAdded != null)
            {
                TreeNodeAdded(this, e);
            }
        }
        protected void OnTreeNodeRemoved(TreeNodeEventArgs e)
        {
            if (TreeNodeRemoved != null)
            {
                TreeNodeRemoved(this, e);
            }
        }

        /// <summary>
        /// Same null-check-then-invoke pattern as the other relays; the node supplied by
        /// ProjectorManager is passed through unchanged.
        /// </summary>
        protected void OnTreeNodeMoved(TreeNodeEventArgs e)
        {
            if (TreeNodeMoved != null)
            {
                TreeNodeMoved(this, e);
            }
        }

        protected void OnTreeNodeChanged(TreeNodeEventArgs e)
        {
            if (TreeNodeChanged != null)
            {
                TreeNodeChanged(this, e);
            }
        }

        protected void OnTestConnectionFinished(TestConnectionFinishedEventArgs e)
        {
            if (TestConnectionFinished != null)
            {
                TestConnectionFinished(this, e);
            }
        }

        protected void OnNetworkCameraTestConnectionFinished(NetworkCameraTestConnectionFinishedEventArgs e)
        {
            if (NetworkCameraTestConnectionFinished != null)
            {
                NetworkCameraTestConnectionFinished(this, e);
            }
        }

        protected void OnDigitalLinkSwitcherTestConnectionFinished(DigitalLinkSwitcherTestConnectionFinishedEventArgs e)
        {
            if (DigitalLinkSwitcherTestConnectionFinished != null)
            {
                DigitalLinkSwitcherTestConnectionFinished(this, e);
            }
        }

        /// <summary>
        /// Raises ErrorLogLoadCompleted with this class as the sender, so subscribers never see
        /// ErrorLogManager as the source.
        /// </summary>
        protected void OnErrorLogLoadCompleted(ErrorLogLoadCompletedEventArgs e)
        {
            if (ErrorLogLoadCompleted != null)
            {
                ErrorLogLoadCompleted(this, e);
            }
        }

        /// <summary>
        /// Raises AlarmRequired with EventArgs.Empty. Whatever argument object ProjectorManager
        /// supplied is not passed on, so subscribers learn only that the event happened.
        /// </summary>
        protected void OnAlarmRequired()
        {
            if (AlarmRequired != null)
            {
                AlarmRequired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passes the wrapped activation info on with this class as the sender; the original
        /// SystemManager sender is dropped.
        /// </summary>
        protected void OnActivationExpired(ActivationEventArgs e)
        {
            if (ActivationExpired != null)
            {
                ActivationExpired(this, e);
            }
        }

        /// <summary>
        /// Unlike the other relays, this one forwards the manager's EventArgs instance as it is
        /// instead of building a new argument object.
        /// </summary>
        protected void OnPartsReset(EventArgs e)
        {
            if (PartsReset != null)
            {
                PartsReset(this, e);
            }
        }

        protected void OnDeviceControlCompleted(DeviceControlCompletedEventArgs e)
        {
            if (DeviceControlCompleted != null)
            {
                DeviceControlCompleted(this, e);
            }
        }

        /// <summary>
        /// Converts ProjectorManager's NodeEventArgs into a TreeNodeEventArgs for the same node
        /// reference. The four node handlers differ only in which public event they feed.
        /// </summary>
        private void ProjectorManager_NodeAdded(object sender, NodeEventArgs e)
        {
            this.OnTreeNodeAdded(new TreeNodeEventArgs(e.Node));
        }

        private void ProjectorManager_NodeRemoved(object sender, NodeEventArgs e)
        {
            this.OnTreeNodeRemoved(new TreeNodeEventArgs(e.Node));
        }

        private void ProjectorManager_NodeMoved(object sender, NodeEventArgs e)
        {
            this.OnTreeNodeMoved(new TreeNodeEventArgs(e.Node));
        }

        private void ProjectorManager_NodeChanged(object sender, NodeEventArgs e)
        {
            this.OnTreeNodeChanged(new TreeNodeEventArgs(e.Node));
        }

        /// <summary>
        /// The incoming argument type comes from the ProjectorInformation namespace; the outgoing
        /// one is this namespace's TestConnectionFinishedEventArgs. Only Projector and Result are
        /// copied across.
        /// </summary>
        private void ProjectorManager_TestConnectionFinished(object sender, ProjectorInformation.TestConnectionFinishedEventArgs e)
        {
            this.OnTestConnectionFinished(new TestConnectionFinishedEventArgs(e.Projector, e.Result));
        }

        /// <summary>
        /// Hands ProjectorManager's PartsReset arguments straight to OnPartsReset, which keeps the
        /// same object.
        /// </summary>
        private void ProjectorManager_PartReset(object sender, EventArgs e)
        {
            this.OnPartsReset(e);
        }

        /// <summary>
        /// The incoming EventArgs is ignored; OnAlarmRequired always sends EventArgs.Empty.
        /// </summary>
        private void ProjectorManager_AlarmRequired(object sender, EventArgs e)
        {
            this.OnAlarmRequired();
        }

        /// <summary>
        /// Copies only NetworkCamera and Result into this namespace's argument type, so any other
        /// data on the source arguments does not reach subscribers.
        /// </summary>
        private void ProjectorManager_NetworkCameraTestConnectionFinished(object sender, ProjectorInformation.NetworkCameraTestConnectionFinishedEventArgs e)
        {
            this.OnNetworkCameraTestConnectionFinished(new NetworkCameraTestConnectionFinishedEventArgs(e.NetworkCamera, e.Result));
        }

        /// <summary>
        /// Copies only DigitalLinkSwitcher and Result into this namespace's argument type.
        /// </summary>
        private void ProjectorManager_DigitalLinkSwitcherTestConnectionFinished(object sender, ProjectorInformation.DigitalLinkSwitcherTestConnectionFinishedEventArgs e)
        {
            this.OnDigitalLinkSwitcherTestConnectionFinished(new DigitalLinkSwitcherTestConnectionFinishedEventArgs(e.DigitalLinkSwitcher, e.Result));
        }

        /// <summary>
        /// Copies Result and LogList from the Controller-namespace arguments into the public
        /// argument type.
        /// </summary>
        private void ErrorLogManager_LoadCompleted(object sender, Controller.ErrorLogLoadCompletedEventArgs e)
        {
            this.OnErrorLogLoadCompleted(new ErrorLogLoadCompletedEventArgs(e.Result, e.LogList));
        }

        /// <summary>
        /// Takes only Info from the Controller-namespace activation arguments and wraps it in this
        /// namespace's ActivationEventArgs.
        /// </summary>
        private void SystemManager_ActivationExpired(object sender, Controller.ActivationEventArgs e)
        {
            this.OnActivationExpired(new ActivationEventArgs(e.Info));
        }

        /// <summary>
        /// Forwards ControlResultDataList from DeviceControlManager's completion arguments into
        /// DeviceControlCompletedEventArgs.
        /// </summary>
        private void DeviceControlManager_ControlCompleted(object sender, ControlCompletedEventArgs e)
        {
            this.OnDeviceControlCompleted(new DeviceControlCompletedEventArgs(e.ControlResultDataList));
        }

        #endregion

        /// <summary>
        /// Advance Warning Interface インスタンス。
        /// スレッドセーフ。
        /// </summary>
        public static AdvanceWarningInterface Instance 
        { 
            get 
            { 
                return _instance.Value;
            } 
        }

        /// <summary>Tells this run of PJAW.exe from an earlier one, for clients that subscribe to its events.</summary>
        public Guid RunId { get; } = Guid.NewGuid();

        public CultureInfo Culture 
        {
            get
            {
                // Read from SystemManager on every access with nothing cached here, so a culture
                // change made there shows up on the next read.
                return _sm.Culture;
            }
        }

        public int MaxRegisterableProjectors
        {
            get
            {
                // ProjectorManager's default limit, not the configured one. The EWS limit below
                // comes from ProjectorManager instead, and IsProjectorMaxOver asks ProjectorManager
                // rather than comparing against this value.
                return ProjectorManager.DEFAULT_MAX_REGISTERABLE_PROJECTORS;
            }
        }

        public int MaxRegisterableEwsProjectors
        {
            get
            {
                // Comes from ProjectorManager on each read rather than being a constant like the
                // overall projector limit.
                return _pm.RegisterableEwsProjectors;
            }
        }


        public int MaxRegisterableGroups
        {
            get
            {
                // ProjectorManager's default limit. The over-limit test in IsGroupMaxOver is
                // worked out by ProjectorManager, not from this property.
                return ProjectorManager.DEFAULT_MAX_REGISTERABLE_GROUP;
            }
        }

        public int RegisteredProjectorCount
        {
            // The count properties read ProjectorManager live on each access; nothing is stored in
            // this class.
            get { return _pm.RegisteredProjectorCount; }
        }

        public int RegisteredEwsProjectorCount
        {
            get { return _pm.RegisteredEwsProjectorCount; }
        }

        public int RegisteredGroupCount
        {
            get { return _pm.RegisteredGroupCount; }
        }

        /// <summary>
        /// Reports ProjectorManager's current flag for the whole service. IsCommunicateDevice asks
        /// the same question for one device.
        /// </summary>
        public bool IsCommunicate
        {
            get { return _pm.IsCommunicate; }
        }

        public int NumberOfConnection
        {
            get { return _pm.NumberOfConnection; }
        }

        public static string SelfNotificationUdpPortName
        {
            // A fixed static string, so reading it needs no instance.
            get { return "EWS UDP Port"; }
        }


        public void DebugLog(string msg)
        {
            // Both of these go straight to SystemManager with no catch, so an exception reaches
            // the caller.
            _sm.DebugLog(msg);
        }
        public void PowerModesResume()
        {
            _sm.PowerModesResume();
        }
        //----------------------------------------------------------------------
        // configuration
        //----------------------------------------------------------------------
        public AdvanceWarningConfig GetConfiguration()
        {
            try
            {
                // No copy is made here: the caller receives whatever object ConfigManager's getter
                // returns. If that getter throws, the exception is logged and the caller receives
                // null, so the result must be null-checked.
                return _cm.AdvanceWarningConfig;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return null;
            }
        }
        //----------------------------------------------------------------------
        // configuration load
        //----------------------------------------------------------------------
        public ErrorId LoadConfiguration()
        {
            // The Load*, schedule, backup-service, restore and worker methods in this block have
            // no try/catch. Ordinary failure is reported through the ErrorId, but an exception
            // from SystemManager propagates to the caller.
            return _sm.LoadAdvanceWarningConfig(); 
        }

        public ErrorId LoadRmiaAccountSettingFile()
        {
            return _sm.LoadRmiaAccountSettingFile();
        }

        public ErrorId LoadProjectorTree()
        {
            return _sm.LoadProjectorTree();
        }

        /// <summary>
        /// rootFolder is passed through as given; GetDefinitionFileVersion takes a folder in the
        /// same way, while GetDefinitionInfos always uses ApplicationInfo.DefinitionsFileFolder.
        /// </summary>
        public ErrorId LoadModelDefinition(string rootFolder)
        {
            return _sm.LoadModelDefinition(rootFolder); 
        }

        public ErrorId LoadActivationInfo()
        {
            return _sm.LoadActivationInfo();
        }

        public ErrorId LoadConnectionConfig()
        {
            return _sm.LoadConnectionConfig(); 
        }

        public ErrorId LoadUserList()
        {
            return _sm.LoadUserList();
        }

        public ErrorId LoadDeviceIdList()
        {
            return _sm.LoadDeviceIdList();
        }

        public ErrorId LoadCukAdjustHistory()
        {
            return _sm.LoadCukAdjustHistory();
        }

        public ErrorId LoadMmcsSheduleInfo()
        {
            return _sm.LoadMmcsScheduleInfo();
        }

        /// <summary>
        /// Saving the schedule info is a separate call from loading it, and this class does not
        /// call it from SetMMCSScheduleListInfo.
        /// </summary>
        public ErrorId SaveMmcsScheduleInfo()
        {
            return _sm.SaveMmcsScheduleInfo();
        }

        public ErrorId CreateBackupServiceFile()
        {
            return _sm.CreateBackupServiceFile();
        }

        /// <summary>
        /// Forwarded without a catch; the returned ErrorId is the only failure signal unless
        /// SystemManager throws.
        /// </summary>
        public ErrorId ValidateAndRestoreAllFiles()
        {
            return _sm.ValidateAndRestoreAllFiles();
        }

        /// <summary>
        /// StartWorker and StopWorker are separate calls that this class does not sequence. A
        /// caller that starts the worker is responsible for stopping it.
        /// </summary>
        public ErrorId StartWorker()
        {
            return _sm.StartWorker();
        }

        /// <summary>
        /// The caller supplies the time passed to StopWorker; this method does not read the clock
        /// itself.
        /// </summary>
        public ErrorId StopWorker(DateTime dtNow)
        {
            return _sm.StopWorker(dtNow);
        }


        public ErrorId SaveAllFiles()
        {
            try
            {
                // Unlike the Load methods above, SaveAll is wrapped. An exception is logged and
                // reported as AW_WEB_ERROR_INTERNAL_SERVER_ERROR instead of propagating.
                return _sm.SaveAll();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }
        //----------------------------------------
        // config
        //----------------------------------------
        /// <summary>
        /// 設定を保存する。
        /// </summary>
        /// <param name="config">設定情報</param>
        /// <returns>処理結果</returns>
        public ErrorId SaveConfiguration(AdvanceWarningConfig config)
        {
            try
            {
                // The new config is assigned to ConfigManager before saving. If
                // SaveAdvanceWarningConfig then returns false or throws, ConfigManager has already
                // been given the new object, while the caller receives CONFIG_SAVE_FAILED.
                _cm.AdvanceWarningConfig = config;
                // A false result and an exception both map to AW_EWS4_ERROR_CONFIG_SAVE_FAILED, so
                // the return value cannot tell them apart. Only the exception is written to the
                // trace log.
                if (false == _cm.SaveAdvanceWarningConfig())
                {
                    return ErrorId.AW_EWS4_ERROR_CONFIG_SAVE_FAILED;
                }
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_EWS4_ERROR_CONFIG_SAVE_FAILED;
            }
        }

        /// <summary>
        /// UDPリスナーのイベント登録を更新する
        /// </summary>
        /// <returns>ErrorId</returns>
        public ErrorId UpdateSelfNotificationSetting()
        {
            // Forwarded with no catch, so an exception while updating the listener registration
            // reaches the caller.
            return _sm.UpdateSelfNotificationSetting();
        }

        /// <summary>
        /// アクティベーション情報を取得する。
        /// </summary>
        /// <returns>アクティベーション情報</returns>
        public ActivationInfo GetActivationInfo()
        {
            try
            {
                // Reads SystemManager's Activation property. The catch turns a throwing getter
                // into a logged null, which callers must test for.
                return _sm.Activation;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return null;
            }
        }

        /// <summary>
        /// ライセンスが有効かどうかを取得する
        /// </summary>
        /// <returns>
        ///     NonLicense：ライセンスなし
        ///     Valid : 有効なライセンス
        ///     Pending : グレース期間中のライセンス
        ///     Invalid : 期限切れのライセンス
        /// </returns>
        public LicenseType GetLicenseStatus()
        {
            // No catch here, unlike GetLicenseInfo below, so an exception from SystemManager
            // propagates instead of producing a default status.
            return _sm.GetLicenseStatus();
        }

        public bool IsRMSLicense()
        {

            // Forwarded directly; the boolean comes from SystemManager, and an exception is not
            // caught here.
            return _sm.IsRMSLicense();
        }


        /// <summary>
        /// ライセンス情報を取得する
        /// </summary>
        /// <returns>ライセンス情報クラス</returns>
        public LicenseInfo GetLicenseInfo()
        {
            try
            {
                // License and Activation are separate SystemManager properties. This one yields
                // LicenseInfo, or null after a logged exception.
                return _sm.License;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return null;
            }
        }

        /// <summary>
        /// オンラインアクティベーションコードから、アクティベーション情報を取得する。
        /// </summary>
        /// <param name="setupCode">セットアップコード</param>
        /// <param name="licenseType">ライセンス形態</param>
        /// <param name="startDate">ライセンス開始日</param>
        /// <param name="endDate">ライセンス終了日</param>
        /// <param name="setupErrorId">アクティベーションエラーID</param>
        /// <param name="remainingAttempts">試行残回数</param>
        /// <param name="unavailableUntil">使用不可残時間(時間単位)</param>
        /// <returns></returns>
        public ErrorId GetActivationInfoFromCode(string setupCode, string licenseType, string startDate, string endDate,
           out int setupErrorId, out int remainingAttempts, out string unavailableUntil)
        {
            // Every out value is produced by SystemManager. With no catch here, an exception
            // leaves the caller with neither an ErrorId nor outputs. startDate and endDate are
            // both strings, so swapping them would still compile.
            return _sm.GetActivationInfoFromCode(setupCode, licenseType, startDate, endDate, out setupErrorId, out remainingAttempts, out unavailableUntil);
        }

        /// <summary>
        /// オンラインライセンスステータスを取得する。
        /// </summary>
        /// <param name="setupCode">セットアップコード</param>
        /// <param name="licenseType">ライセンス形態</param>
        /// <param name="startDate">ライセンス開始日</param>
        /// <param name="endDate">ライセンス終了日</param>
        /// <param name="setupErrorId">アクティベーションエラーID</param>
        /// <returns>処理結果</returns>
        public ErrorId SetupLicenseWithCode(string setupCode, string licenseType, string startDate, string endDate, out int setupErrorId)
        {
            // Same parameter order as GetActivationInfoFromCode minus the retry outputs. No catch,
            // so exceptions propagate.
            return _sm.SetupLicenseWithCode(setupCode, licenseType, startDate, endDate, out setupErrorId);
        }

        /// <summary>
        /// ライセンス情報一式を取得する
        /// </summary>
        /// <param name="licenseInfo">オンラインアクティベーションライセンス情報</param>
        /// <param name="warehouseList">オフラインアクティベーションライセンス情報リスト</param>
        /// <returns></returns>
        public ErrorId GetLicenseInfoAll(out LicenseInfo licenseInfo, out List<LicenseInfo> warehouseList)
        {
            // Forwards both outs from SystemManager without a catch, so an exception reaches the
            // caller before either out is usable.
            return _sm.GetLicenseInfoAll(out licenseInfo, out warehouseList);
        }

        /// <summary>
        /// オフラインアクティベーションファイルから、アクティベーション情報を取得する。
        /// </summary>
        /// <param name="fileInfo">アクティベーションファイル情報</param>
        /// <param name="setupErrorId">アクティベーションエラーID</param>
        /// <param name="type">ライセンス形態</param>
        /// <param name="typeName">ライセンス形態(言語)</param>
        /// <param name="startDate">ライセンス開始日</param>
        /// <param name="endDate">ライセンス終了日</param>
        /// <param name="remainingAttempts">試行残回数</param>
        /// <param name="unavailableUntil">使用不可残時間(時間単位)</param>
        /// <param name="locationId">ライセンス配置拠点ID</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>処理結果</returns>
        public ErrorId GetActivationInfoFromFile(string fileInfo, out int setupErrorId, out int type, out string typeName,
            out string startDate, out string endDate, out int remainingAttempts, out string unavailableUntil, out string locationId, out string userName, out string password)
        {
            // Forwards eleven parameters in the same order as the public signature. Keep that
            // order in step with SystemManager.GetActivationInfoFromFile: several of the outs are
            // strings and several are ints, so a swap of neighbours would still compile.
            return _sm.GetActivationInfoFromFile(fileInfo, out setupErrorId, out type, out typeName,
                out startDate, out endDate, out remainingAttempts, out unavailableUntil, out locationId, out userName, out password);
        }

        /// <summary>
        /// オフラインアクティベーションファイルから、ライセンスステータスを取得する。
        /// </summary>
        /// <param name="fileInfo">アクティベーションファイル情報</param>
        /// <param name="setupErrorId">アクティベーションエラーID</param>
        /// <returns>処理結果</returns>
        public ErrorId SetupLicenseWithFile(string fileInfo, out int setupErrorId)
        {
            // Forwarded without a catch; setupErrorId is assigned only by SystemManager.
            return _sm.SetupLicenseWithFile(fileInfo, out setupErrorId);
        }

        /// <summary>
        /// デバイスIDを更新する
        /// </summary>
        /// <param name="userName">ユーザ名</param>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>処理結果</returns>
        public ErrorId UpdateDeviceId(string userName, Guid deviceId)
        {
            try
            {
                // The user methods below all delegate to UserListManager, log any exception, and
                // convert it to AW_WEB_ERROR_INTERNAL_SERVER_ERROR.
                return _um.UpdateDeviceId(userName, deviceId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }


        public ErrorId IsExistUser(string userName, string password, out UserAuth auth, out Guid deviceId)
        {
            try
            {
                // The auth and deviceId outs come from UserListManager on the normal path; the
                // catch below supplies values only when it throws.
                return _um.IsExistUser(userName, password, out auth, out deviceId);
            }
            catch (Exception ex)
            {
                // The outs are forced to UserAuth.General and Guid.Empty so the method can return.
                // These are plain defaults, not a lookup result, and mean nothing unless the
                // ErrorId reports success.
                auth = UserAuth.General;
                deviceId = Guid.Empty;
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId AddUser(string userName, string password, UserAuth auth)
        {
            try
            {
                // Forwards name, password and auth level unchanged; this class does no validation
                // of its own before UserListManager sees them.
                return _um.AddUser(userName, password, auth);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId ChangeUser(string userName, string password, UserAuth auth)
        {
            try
            {
                return _um.ChangeUser(userName, password, auth);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId DeleteUser(string userName)
        {
            try
            {
                // Removal is keyed only by userName; any rule about which users may be deleted is
                // left to UserListManager.
                return _um.DeleteUser(userName);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId GetUserList(string userName, UserAuth auth, out List<RegistUserInfo> list)
        {
            try
            {
                // The caller's own userName and auth are passed along, so UserListManager can
                // decide what this caller may see.
                return _um.GetUserList(userName, auth, out list);
            }
            catch (Exception ex)
            {
                // On failure list is null, not empty. This differs from GetNotificationMailList
                // and GetPushNotificationStatus, which pre-fill an empty list, so callers must
                // null-check.
                list = null;
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId CheckUserPassword(string userName, string password)
        {
            try
            {
                // Verifies a password for an existing user without changing it; a wrong password
                // comes back as an ErrorId, not an exception.
                return _um.CheckUserPassword(userName, password);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId ChangeUserPassword(string userName, string oldPassword, string newPassword)
        {
            try
            {
                // Both the old and new password go to UserListManager; the old one is not checked
                // here before the call.
                return _um.ChangeUserPassword(userName, oldPassword, newPassword);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクター情報ツリー構造を取得する。
        /// </summary>
        /// <returns></returns>
        public TreeNodeBase GetProjectorTree()
        {
            try
            {
                // Reads ProjectorManager.Instance afresh rather than the _pm field. Both refer to
                // the same property, so they agree while Instance returns the same object.
                return ProjectorManager.Instance.ProjectorTree;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                // A failure yields a freshly constructed RootGroup instead of null. Callers can
                // walk the result without a null check, but cannot tell an error apart from a
                // genuine tree by its type.
                return new RootGroup();
            }
        }

        /// <summary>
        /// 指定したIdのノードを取得する。
        /// 該当するノードが存在しない場合はnullを返す。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TreeNodeBase GetNode(Guid id)
        {
            try
            {
                return ProjectorManager.Instance.GetNode(id);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                // An exception returns null, the same value used for an unknown id.
                // convertDeviceIdToDeviceInfoBase relies on this to drop ids quietly.
                return null;
            }
        }

        /// <summary>
        /// プロジェクター登録数オーバーかどうかを判定する。
        /// </summary>
        /// <returns>プロジェクター登録数オーバー判定。trueなら登録オーバー。</returns>
        public bool IsProjectorMaxOver()
        {
            // A live flag from ProjectorManager; it is not derived from MaxRegisterableProjectors
            // in this class.
            return ProjectorManager.Instance.IsProjectorMaxRegistered;
        }

        /// <summary>
        /// グループ登録数オーバーかどうかを判定する。
        /// </summary>
        /// <returns>グループ登録数オーバー判定。trueなら登録オーバー。</returns>
        public bool IsGroupMaxOver()
        {
            // A live flag from ProjectorManager, independent of the fixed MaxRegisterableGroups
            // value above.
            return ProjectorManager.Instance.IsGroupMaxRegistered;
        }

        /// <summary>
        /// グループ情報を作成する。
        /// </summary>
        /// <param name="name">グループ名</param>
        /// <param name="memo">メモ</param>
        /// <param name="isCamera">カメラ可否</param>
        /// <param name="groupInfo">グループ情報</param>
        /// <returns>処理結果</returns>
        public ErrorId CreateGroupInfo(string name, string memo, bool isCamera, out GroupInfo groupInfo)
        {
            try
            {
                return ProjectorManager.Instance.CreateGroupInfo(name, memo, isCamera, out groupInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                // groupInfo is set to null in the catch so the out is assigned on that path; read
                // it only when the result is a success code.
                groupInfo = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }
        /// <summary>
        /// グループ情報を作成する。
        /// </summary>
        /// <param name="name">グループ名</param>
        /// <param name="memo">メモ</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="category">visca category</param>
        /// <param name="groupInfo">グループ情報</param>
        /// <returns>処理結果</returns>
        public ErrorId CreateGroupInfo(string name, string memo, string ipAddress, int category, out GroupInfo groupInfo)
        {
            try
            {
                // This overload takes an address and an integer category in place of the isCamera
                // flag; the same logging and error mapping apply.
                return ProjectorManager.Instance.CreateGroupInfo(name, memo, ipAddress, category, out groupInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                groupInfo = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクターに接続確認を行ない
        /// 結果、IPアドレス、タイトル、機種名を返却する。
        /// プロジェクターが登録されているか、
        /// あるいは新規登録の場合は、
        /// 登録可能な状態であるかを判定する。
        /// </summary>
        /// <param name="ipaddress">接続確認先のプロジェクターのIPアドレス</param>
        /// <param name="username">プロジェクターのCrestron アカウント</param>
        /// <param name="password">プロジェクターのCrestron パスワード</param>
        /// <param name="pjlink_password">プロジェクターのPJLink パスワード</param>
        /// <param name="projectorInfo">プロジェクター情報</param>
        /// <returns></returns>
        public ErrorId TestConnection(string ipaddress, string username, string password, string pjlink_password, out DeviceInfoBase projectorInfo)
        {
            // Delegates to the six-argument overload with Guid.Empty as orgId, which is how this
            // class calls it when no existing projector is named as the edit source.
            return TestConnection(ipaddress, username, password, pjlink_password, Guid.Empty, out projectorInfo);
        }
        /// <summary>
        /// 編集元のプロジェクターを指定する以外は、
        /// TestConnectionメソッドと同じ。
        /// プロジェクター情報更新時に呼び出す。
        /// </summary>
        /// <param name="ipaddress">接続確認先のプロジェクターのIPアドレス</param>
        /// <param name="username">プロジェクターのCrestron アカウント</param>
        /// <param name="password">プロジェクターのCrestron パスワード</param>
        /// <param name="pjlink_password">プロジェクターのPJLink パスワード</param>
        /// <param name="orgId">更新前のプロジェクターのId</param>
        /// <param name="projectorInfo">プロジェクター情報</param>
        /// <returns></returns>
        public ErrorId TestConnection(string ipaddress, string username, string password, string pjlink_password, Guid orgId, out DeviceInfoBase projectorInfo)
        {
            try
            {
                // ProjectorManager performs the check and fills projectorInfo; on an exception
                // projectorInfo is set to null and the result is
                // AW_WEB_ERROR_INTERNAL_SERVER_ERROR.
                return ProjectorManager.Instance.TestConnection(ipaddress, username, password, pjlink_password, orgId, out projectorInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                projectorInfo = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクターを登録する。
        /// </summary>
        /// <param name="parentId">親グループのId</param>
        /// <param name="projectorInfo">プロジェクター情報</param>
        /// <returns></returns>
        public ErrorId AddProjecter(Guid parentId, DeviceInfoBase projectorInfo)
        {
            try
            {
                // AddProjecter and AddGroup both call ProjectorManager.AddInfo with parentId, each
                // passing its info with its own declared type, DeviceInfoBase or GroupInfo.
                return ProjectorManager.Instance.AddInfo(parentId, projectorInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// グループを登録する。
        /// </summary>
        /// <param name="parentId">親グループのId</param>
        /// <param name="groupInfo">グループ情報</param>
        /// <returns></returns>
        public ErrorId AddGroup(Guid parentId, GroupInfo groupInfo)
        {
            try
            {
                // Same path as AddProjecter except for the declared type of the info argument;
                // exceptions are logged and mapped identically.
                return ProjectorManager.Instance.AddInfo(parentId, groupInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// デバイスをインポートする
        /// </summary>
        /// <param name="parentId">親ノードID</param>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="user">ユーザ</param>
        /// <param name="password">パスワード</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="deviceName">デバイス名</param>
        /// <param name="memo1">メモ1</param>
        /// <param name="memo2">メモ2</param>

        public ErrorId ImportDevice(Guid parentId, string ipAddr, string user, string password, string pjlink_password, string modelName, string deviceName,
            ClientSoftwareType softwareType, string memo1 = "", string memo2 = "")
        {
            // No catch, unlike AddProjecter, so exceptions from ProjectorManager.ImportDevice
            // propagate. memo1 and memo2 default to empty strings, so omitting them passes ""
            // rather than null.
            return ProjectorManager.Instance.ImportDevice(parentId, ipAddr, user, password, pjlink_password, modelName, deviceName, softwareType, memo1, memo2);
        }

        /// <summary>
        /// デバイスのアカウント設定を編集する
        /// </summary>
        /// <param name="targetId">対象ノードID</param>
        /// <param name="user">ユーザ</param>
        /// <param name="password">パスワード</param>
        /// <param name="pjlink_password">PJLink用パスワード</param>
        /// <param name="memo1">メモ1</param>
        /// <param name="memo2">メモ2</param>
        /// <returns></returns>
        public ErrorId ChangeDeviceAccountSetting(Guid targetId, string user, string password, string pjlink_password, string memo1 = "", string memo2 = "")
        {
            // Also has no catch and passes "" for omitted memos, matching ImportDevice.
            return ProjectorManager.Instance.ChangeDeviceAccountSetting(targetId, user, password, pjlink_password, memo1, memo2);
        }

        /// <summary>
        /// ノードを移動する。
        /// </summary>
        /// <param name="targetId">移動する先のId</param>
        /// <param name="nodeId">移動するプロジェクターまたはグループのId</param>
        /// <returns></returns>
        public ErrorId MoveInfo(Guid targetId, Guid nodeId)
        {
            try
            {
                // targetId is the destination and nodeId the node being moved. Both are Guid, so
                // passing them in the wrong order would still compile.
                return ProjectorManager.Instance.MoveInfo(targetId, nodeId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }

        }

        /// <summary>
        /// 指定した情報を削除する。
        /// 対象がグループの場合は、配下もすべて削除する。
        /// </summary>
        /// <param name="id">削除するIdを指定する。</param>
        /// <returns></returns>
        public ErrorId DeleteInfo(Guid id)
        {
            try
            {
                // The id goes to ProjectorManager unchanged; this class does not check whether it
                // names a group or a device first.
                return ProjectorManager.Instance.DeleteInfo(id);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }

        }

        /// <summary>
        /// プロジェクターの情報を変更する。
        /// </summary>
        /// <param name="targetId">変更対象のプロジェクターのId</param>
        /// <param name="newInfo">変更内容</param>
        /// <returns></returns>
        public ErrorId ChangeProjector(Guid targetId, DeviceInfoBase newInfo)
        {
            try
            {
                // ChangeProjector and ChangeGroup both reach ProjectorManager.ChangeInfo; the
                // declared type of newInfo is the only difference between the two calls.
                return ProjectorManager.Instance.ChangeInfo(targetId, newInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// グループの情報を変更する。
        /// </summary>
        /// <param name="targetId">変更対象のグループのId</param>
        /// <param name="newInfo">変更内容</param>
        /// <returns></returns>
        public ErrorId ChangeGroup(Guid targetId, GroupInfo newInfo)
        {
            try
            {
                // Same delegation and error mapping as ChangeProjector, with a GroupInfo argument.
                return ProjectorManager.Instance.ChangeInfo(targetId, newInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId UpdateDifferentDeviceInfo(Guid targetId, string ipAddr, string user, string password, string pjlink_password,
                                            string modelName, string deviceName, string memo1, string memo2)
        {
            try
            {
                // Passes nine values in the order they are declared. The seven after targetId are
                // adjacent strings, so a reordering would still compile and silently swap fields.
                return _pm.UpdateDifferentDeviceInfo(targetId, ipAddr, user, password, pjlink_password, modelName, deviceName, memo1, memo2);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクターの設定を変更する。
        /// </summary>
        /// <param name="deviceId">変更対象のプロジェクターのId</param>
        /// <param name="setting">変更内容</param>
        /// <returns>処理結果</returns>
        public ErrorId ChangeDeviceSetting(Guid deviceId, DeviceSetting setting)
        {
            try
            {
                // Device settings go to ProjectorManager, whereas maintenance settings are read
                // through SystemManager in GetMaintenanceSetting.
                return _pm.ChangeDeviceSetting(deviceId, setting);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }


        /// <summary>
        /// プロジェクター通信状態を確認する。
        /// </summary>
        /// <param name="deviceId">確認対象のプロジェクターのId</param>
        /// <param name="isCommunicate">通信中かどうか</param>
        /// <returns>処理結果</returns>
        public ErrorId IsCommunicateDevice(Guid deviceId, out bool isCommunicate)
        {
            // Pre-set to false so the out is assigned on the exception path. A caller that ignores
            // the ErrorId sees false after a failure, the same as a device that is not
            // communicating.
            isCommunicate = false;
            try
            {
                isCommunicate = _pm.IsCommunicateDevice(deviceId);
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 全プロジェクターの情報確認を開始する
        /// </summary>
        /// <returns></returns>
        public ErrorId UpdateStatusAll()
        {
            try
            {
                // The all-devices update goes through SystemManager.ManualUpdateStatusAll, while
                // the single-device UpdateStatus below goes to ProjectorManager.
                return _sm.ManualUpdateStatusAll();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 指定したプロジェクターの情報確認を開始する
        /// </summary>
        /// <returns></returns>
        public ErrorId UpdateStatus(Guid projectorId)
        {
            try
            {
                // Only one projector id is sent; which manager schedules polling for all devices
                // is shown by UpdateStatusAll above.
                return _pm.UpdateStatus(projectorId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクターの情報確認動作を遅らせる
        /// </summary>
        /// <param name="delayMinute">遅らせる時間(分)</param>
        /// <returns>処理結果</returns>
        public ErrorId DelayUpdateStatus(int delayMinute, out string nextTiming)
        {
            try
            {
                // delayMinute is passed through unchanged, with no range check here. On success
                // nextTiming holds whatever string SystemManager supplies.
                return _sm.DelayUpdateStatus(delayMinute, out nextTiming);
            }
            catch (Exception ex)
            {
                // Emptied so the out is assigned when SystemManager throws; an empty nextTiming
                // together with INTERNAL_SERVER_ERROR marks that path.
                nextTiming = "";
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// プロジェクターの情報確認を停止する
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId StopUpdateStatus()
        {
            try
            {
                // Returns SystemManager's result directly; this class does not track whether
                // polling was already stopped.
                return _sm.StopUpdateStatus();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId StopAndDelayUpdateStatus(int delayMinute, out string nextTiming)
        {
            try
            {
                // Stop and delay happen in a single SystemManager call rather than as
                // StopUpdateStatus followed by DelayUpdateStatus from here. nextTiming follows the
                // same rules as in DelayUpdateStatus.
                return _sm.StopAndDelayUpdateStatus(delayMinute, out nextTiming);
            }
            catch (Exception ex)
            {
                nextTiming = "";
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }


        /// <summary>
        /// プロジェクターの情報確認動作を遅らせる解除
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId CancelDelayUpdateStatus()
        {
            try
            {
                // Takes no arguments; any pending delay is cleared by SystemManager, and the
                // result is passed back unchanged.
                return _sm.CancelDelayUpdateStatus();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// [Japan Model Only]指定したDigital Link Switcherの情報確認を開始する
        /// </summary>
        /// <param name="projectorId">プロジェクターID</param>
        /// <param name="digitalLinkId">Digital Link SwitcherID</param>
        /// <returns>処理結果</returns>
        public ErrorId UpdateDigitalLinkStatus(Guid projectorId, Guid digitalLinkId)
        {
            try
            {
                // Needs both the owning projector id and the switcher id, and forwards both to
                // ProjectorManager.
                return _pm.UpdateDigitalLinkStatus(projectorId, digitalLinkId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 指定したプロジェクターのパーツ累積使用時間を手動リセットする
        /// </summary>
        /// <param name="projectorId">デバイスID</param>
        /// <param name="partsDefId">パーツ定義ID</param>
        /// <returns>処理結果</returns>
        public ErrorId ResetPartsUsedTime(Guid projectorId, string partsDefId)
        {
            try
            {
                // partsDefId is a string id passed unchanged. The PartsReset relay wired in
                // addControllerEvent is this class's route for ProjectorManager reset
                // notifications.
                return _pm.ResetPartsUsedtime(projectorId, partsDefId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }


        /// <summary>
        /// 異常発生履歴をロードする
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId LoadErrorLog()
        {
            try
            {
                // Passes 0 and the configured HistoryRetentionCount, cast to int, as the two
                // arguments. A null AdvanceWarningConfig or General section throws
                // NullReferenceException here, which the catch reports as INTERNAL_SERVER_ERROR.
                return ErrorLogManager.Instance.Load(0, (int)ConfigManager.Instance.AdvanceWarningConfig.General.HistoryRetentionCount);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 通知ログを初期化する
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId ClearErrorLog()
        {
            try
            {
                // Clears through ErrorLogManager.Instance. Any exception is logged and mapped to
                // INTERNAL_SERVER_ERROR instead of reaching the caller.
                return ErrorLogManager.Instance.ClearAllLog();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }

        }

        /// <summary>
        /// RMIAで送信したメール送信履歴リストを取得する
        /// </summary>
        /// <param name="targetProjectorInfo">プロジェクター情報</param>
        /// <param name="notificationMailContentList">通知内容のリスト</param>
        /// <returns>処理結果</returns>
        public ErrorId GetNotificationMailList(DeviceInfoBase targetProjectorInfo, out List<NotificationMailContent> notificationMailContentList)
        {
            // Pre-set to an empty list, which satisfies definite assignment for the catch path. If
            // the callee throws before writing the out, the caller still gets a non-null list.
            notificationMailContentList = new List<NotificationMailContent>();

            try
            {
                // Passes 0 and the app config's MailLogLoadMaxCount as the two numeric arguments,
                // alongside the target device, to NotificationMailHistoryManager.
                return NotificationMailHistoryManager.Instance.GetTargetNotificationMailList(targetProjectorInfo, 0, AppConfigManager.Instance.Config.MailLogLoadMaxCount, out notificationMailContentList);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 使用言語を返却する
        /// </summary>
        /// <returns>処理結果</returns>
        public LanguageKind GetLanguage()
        {
            // Returned from SystemManager without a catch.
            return _sm.GetLanguage();
        }

        /// <summary>
        /// プロジェクター定義ファイルのバージョン情報を返却する。
        /// </summary>
        /// <param name="rootFolder">プロジェクター定義ファイルのファイル格納パス</param>
        /// <param name="ver">プロジェクター定義ファイルのバージョン情報</param>
        /// <returns>処理結果(ErrorId)</returns>
        public ErrorId GetDefinitionFileVersion(string rootFolder, out Version ver)
        {
            // No catch: an exception from SystemManager propagates to callers, including
            // GetDefinitionFileVersionString and GetDefinitionInfos. The latter catches it itself.
            return _sm.GetDefinitionFileVersion(rootFolder, out ver);
        }

        /// <summary>
        /// プロジェクター定義ファイルのバージョン情報を返却する。
        /// </summary>
        /// <param name="rootFolder">
        ///ロードされたプロジェクター定義ファイルが存在する場合、バージョンの文字列を「Ver. x.y.z」の形式で返却する。
        /// </param>
        public string GetDefinitionFileVersionString(string rootFolder)
        {
            // An empty string is the result whenever the lookup fails or yields no Version.
            string ret = string.Empty;
            Version ver;
            ErrorId result = this.GetDefinitionFileVersion(rootFolder, out ver);
            // Both checks are needed: a success code with a null Version would otherwise throw on
            // ver.Major.
            if (ErrorId.AW_EWS4_ERROR_SUCCESS == result && null != ver)
            {
                ret = string.Format("Ver. {0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
            }

            return ret;
        }

        /// <summary>
        /// プロジェクター定義ファイルのバージョン情報及びプロジェクター定義ファイル名を取得する.
        /// </summary>
        /// <param name="version">プロジェクター定義ファイルのバージョン情報</param>
        /// <param name="files">ロード済プロジェクター定義ファイルのリスト</param>
        /// <returns>エラーID</returns>
        public ErrorId GetDefinitionInfos(out Version version, out List<string> files)
        {
            // Both outs are nulled first, so the early return and the catch leave them assigned.
            // After a version failure, files stays null.
            version = null;
            files = null;

            try
            {
                // Always reads ApplicationInfo.DefinitionsFileFolder rather than a caller-supplied
                // folder as in GetDefinitionFileVersion.
                ErrorId ret = this.GetDefinitionFileVersion(ApplicationInfo.DefinitionsFileFolder, out version);
                if (ErrorId.AW_EWS4_ERROR_SUCCESS != ret)
                {
                    return ret;
                }
                // The file list is fetched only after the version lookup has succeeded.
                files = this._sm.GetDefinitionFiles();

                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                this._log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }


        /// <summary>
        /// 最終ステータス情報取得日時を返却する。
        /// </summary>
        /// <returns>最終ステータス情報取得日時</returns>
        public DateTime GetLastUpdateDate()
        {
            // Reads SystemManager's LastExecuteDate with no conversion or catch.
            return _sm.LastExecuteDate;
        }

        /// <summary>
        /// サービスから見たDateTime.Now現在日時を取得する
        /// </summary>
        /// <returns>現在日時</returns>
        public DateTime GetServiceDateTime()
        {
            // The clock is SystemManager's, not this process's DateTime.Now read here.
            return _sm.GetServiceDateTime();
        }

        /// <summary>
        /// エラーログに記録された通知ログの、未読/既読の状態を変更する。
        /// </summary>
        /// <param name="error_id">エラーログに記録された通知ログID</param>
        /// <param name="status">異常発生履歴の未読/既読の状態（未読/既読）</param>
        /// <returns>エラーログに記録された通知ログ状態更新処理結果。エラーが発生した場合はエラーコードを返却する</returns>
        public ErrorId SetReadStatus(Guid error_id, ErrorReadInfo.Status status)
        {
            // No catch, so exceptions from ErrorLogManager propagate. The id and status pass
            // through unchanged.
            return ErrorLogManager.Instance.SetReadStatus(error_id, status);
        }

        /// <summary>
        /// 試験メール送信を行う
        /// </summary>
        /// <returns></returns>
        public ErrorId TestMail(MailConfig config)
        {
            try
            {
                // The MailConfig to test is supplied by the caller rather than read from the saved
                // configuration.
                return _sm.TestMail(config);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// Trap送信テスト
        /// </summary>
        /// <returns></returns>
        public ErrorId TestSnmp(SnmpTrapType type, SnmpConfig config)
        {
            try
            {
                // Both the trap type and the SnmpConfig come from the caller; SystemManager's
                // result is returned unchanged.
                return _sm.TestSnmp(type, config);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }
        /// <summary>
        /// 異常発生デバイスの状態取得
        /// </summary>
        /// <returns>異常発生デバイスリスト</returns>
        public Dictionary<DeviceInfoBase, double> GetErrorOccurDeviceList()
        {
            try
            {
                // ErrorLogManager returns device ids mapped to double values; the helper swaps
                // each id for its tree node so callers receive device objects.
                Dictionary<Guid, double> retDictionary = _lm.GetErrorOccurDeviceList();
                return convertDeviceIdToDeviceInfoBase(retDictionary);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                // Any exception, including one raised during conversion, yields an empty
                // dictionary. An error and "no devices" therefore look the same to callers.
                return new Dictionary<DeviceInfoBase, double>();
            }
        }

        /// <summary>
        /// 警告発生デバイスの取得
        /// </summary>
        /// <returns>警告発生デバイスリスト</returns>
        public Dictionary<DeviceInfoBase, double> GetWarningOccurDeviceList()
        {
            try
            {
                Dictionary<Guid, double> retDictionary = _lm.GetWarningOccurDeviceList();
                // Same id-to-node conversion and empty fallback as the error list, fed by the
                // warning list instead.
                return convertDeviceIdToDeviceInfoBase(retDictionary); ;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return new Dictionary<DeviceInfoBase, double>();
            }
        }
        /// <summary>
        /// 温度履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>温度履歴情報</returns>
        public TemperatureHistoryList GetTemperatureHistoryList(Guid deviceId)
        {
            // None of the history getters that follow have a catch, so an exception from
            // SystemManager reaches the caller.
            return _sm.GetTemperatureHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の温度履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>温度履歴情報</returns>
        public TemperatureHistoryList GetTemperatureTodayHistoryList(Guid deviceId)
        {
            return _sm.GetTemperatureTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の温度履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>温度履歴情報List<string></returns>
        public List<string> GetTemperaturePastHistoryLog(Guid deviceId)
        {
            // Each past-log getter passes false as the second argument to SystemManager; what that
            // flag changes is decided there.
            return _sm.GetTemperaturePastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 温度監視情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>温度監視情報</returns>
        public TemperatureHistoryList GetTemperatureMonitorList(Guid deviceId)
        {
            // The monitor list comes back as the same TemperatureHistoryList type as the history
            // list, from a separate SystemManager method.
            return _sm.GetTemperatureMonitorList(deviceId);
        }

        /// <summary>
        /// 電源電圧履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電圧履歴情報</returns>
        public ACVoltageHistoryList GetVoltageHistoryList(Guid deviceId)
        {
            // The public name GetVoltageHistoryList forwards to
            // SystemManager.GetACVoltageHistoryList; the Today and Past variants keep the
            // ACVoltage prefix.
            return _sm.GetACVoltageHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の電源電圧履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電圧履歴情報</returns>
        public ACVoltageHistoryList GetACVoltageTodayHistoryList(Guid deviceId)
        {
            return _sm.GetACVoltageTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の電源電圧履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電圧ログList<string></returns>
        public List<string> GetACVoltagePastHistoryLog(Guid deviceId)
        {
            return _sm.GetACVoltagePastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 電源電圧監視情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電圧監視情報</returns>
        public ACVoltageHistoryList GetVoltageMonitorList(Guid deviceId)
        {
            // GetVoltageMonitorList forwards to GetACVoltageMonitorList, the same naming
            // difference as GetVoltageHistoryList.
            return _sm.GetACVoltageMonitorList(deviceId);
        }

        /// <summary>
        /// 電源電流履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電流履歴情報</returns>
        public ACCurrentHistoryList GetACCurrentHistoryList(Guid deviceId)
        {
            return _sm.GetACCurrentHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の電源電流履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電流履歴情報</returns>
        public ACCurrentHistoryList GetACCurrentTodayHistoryList(Guid deviceId)
        {
            return _sm.GetACCurrentTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の電源電流履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>電源電流ログList<string></returns>
        public List<string> GetACCurrentPastHistoryLog(Guid deviceId)
        {
            // Current readings have no monitor-list method here, unlike temperature and voltage.
            return _sm.GetACCurrentPastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 明るさ履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさ履歴情報</returns>
        public BrightnessHistoryList GetBrightnessHistoryList(Guid deviceId)
        {
            return _sm.GetBrightnessHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の明るさ履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさ履歴情報</returns>
        public BrightnessHistoryList GetBrightnessTodayHistoryList(Guid deviceId)
        {
            return _sm.GetBrightnessTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の明るさ履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさログList<string></returns>
        public List<string> GetBrightnessPastHistoryLog(Guid deviceId)
        {
            return _sm.GetBrightnessPastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 明るさセンサ設定変更履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさセンサ設定変更履歴情報</returns>
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveHistoryList(Guid deviceId)
        {
            // The brightness-sensor history follows the same full, today and past pattern, plus
            // the header and row helpers below that turn entries into text.
            return _sm.GetBrightnessSensorLightDriveHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の明るさセンサ設定変更履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさセンサ設定変更履歴情報</returns>
        public BrightnessSensorLightDriveHistoryList GetBrightnessSensorLightDriveTodayHistoryList(Guid deviceId)
        {
            return _sm.GetBrightnessSensorLightDriveTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の明るさセンサ設定履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさセンサ設定ログList<string></returns>
        public List<string> GetBrightnessSensorLightDrivePastHistoryLog(Guid deviceId)
        {
            return _sm.GetBrightnessSensorLightDrivePastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 明るさセンサ設定ヘッダー文言の取得
        /// リストが異常時や指定するリストが異常の場合は空文字で取得する。
        /// </summary>
        /// <param name="deviceHistory">指定する機種のリスト</param>
        /// <returns>明るさセンサ設定ヘッダー文言</returns>
        public string GetBrightnessSensorLightDriveHistoryHeader(BrightnessSensorLightDriveHistoryList deviceHistory)

        {
            // deviceHistory is passed straight through; this class adds no null handling.
            return _sm.GetBrightnessSensorLightDriveHistoryHeader(deviceHistory);
        }

        /// <summary>
        /// 明るさセンサ設定ヘッダー文言の取得
        /// 過去ログからデバイスIDに一致する機種のリストのローカル設定をヘッダーとして変換して返却する。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>明るさセンサ設定ヘッダー文言</returns>
        public string GetBrightnessSensorLightDriveHistoryHeaderFromPastHistory(Guid deviceId)

        {
            // Only the device id is needed here; SystemManager looks up the past logs itself.
            return _sm.GetBrightnessSensorLightDriveHistoryHeaderFromPastHistory(deviceId);
        }

        /// <summary>
        /// 明るさセンサ設定履歴文言格納クラスを明るさセンサ設定履歴から作成して返却する
        /// ヘッダー情報が登録されていない場合は存在するヘッダー分だけ対応
        /// </summary>
        /// <param name="deviceHistory">設定履歴リストの取得した機種のリスト</param>
        /// <param name="history">設定履歴クラス</param>
        /// <returns>文字列変換したクラス</returns>
        public string GetBrightnessSensorLightDriveHistoryData(BrightnessSensorLightDriveHistoryList deviceHistory, BrightnessSensorLightDriveHistory history)
        {
            // Takes the list as well as one entry, so SystemManager can format the entry against
            // that list's headers.
            return _sm.GetBrightnessSensorLightDriveHistoryData(deviceHistory, history);
        }

        /// <summary>
        /// ファン情報変更履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>ファン情報変更履歴情報</returns>
        public FanInfoHistoryList GetFanInfoHistoryList(Guid deviceId)
        {
            // The fan and menu-settings getters repeat the full, today and past pattern with no
            // catch.
            return _sm.GetFanInfoHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分のファン情報変更履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>ファン情報変更履歴情報</returns>
        public FanInfoHistoryList GetFanInfoTodayHistoryList(Guid deviceId)
        {
            return _sm.GetFanInfoTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去のファン情報変更履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>ファン情報変更ログList<string></returns>
        public List<string> GetFanInfoPastHistoryLog(Guid deviceId)
        {
            return _sm.GetFanInfoPastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// 動作設定履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>動作設定履歴情報</returns>
        public MenuSettingsHistoryList GetMenuSettingsHistoryList(Guid deviceId)
        {
            return _sm.GetMenuSettingsHistoryList(deviceId);
        }

        /// <summary>
        /// 当日分の動作設定履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>動作設定履歴情報</returns>
        public MenuSettingsHistoryList GetMenuSettingsTodayHistoryList(Guid deviceId)
        {
            return _sm.GetMenuSettingsTodayHistoryList(deviceId);
        }

        /// <summary>
        /// 過去の動作設定履歴情報の取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>動作設定ログList<string></returns>
        public List<string> GetMenuSettingsPastHistoryLog(Guid deviceId)
        {
            return _sm.GetMenuSettingsPastHistoryLog(deviceId, false);
        }

        /// <summary>
        /// プロジェクタのコントールリクエストを送信する
        /// </summary>
        /// <param name="reqList">プロジェクタのコントールリクエストのリスト</param>
        /// <param name="requestId">受け取ったプロジェクタのコントールリクエストId</param>
        /// <returns>処理結果</returns>
        public ErrorId RequestDeviceControl(List<ControlRequestData> reqList, out Guid requestId)
        {
            // requestId is set to Guid.Empty before the call, so a failed call leaves Guid.Empty
            // in the out.
            requestId = Guid.Empty;
            try
            {
                return _sm.RequestDeviceControl(reqList, out requestId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 指定デバイスの交換部品スケジュール一覧を取得する
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="setting">交換部品スケジュール格納クラス</param>
        /// <returns></returns>
        public ErrorId GetMaintenanceSetting(Guid deviceId, out MaintenanceSetting setting)
        {
            // setting is pre-nulled so the catch path leaves it assigned. Reads go through
            // SystemManager, while SetMaintenanceSetting below writes through ProjectorManager.
            setting = null;
            try
            {
                return _sm.GetMaintenanceSetting(deviceId, out setting);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 指定デバイスの交換部品を変更する
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="changePartsList">交換部品のスケジュール変更リスト</param>
        /// <returns></returns>
        public ErrorId SetMaintenanceSetting(Guid deviceId, List<PartsMaintenanceSetting> changePartsList)
        {
            try
            {
                // changePartsList is forwarded as given; this class neither copies nor checks it.
                return _pm.SetMaintenanceSetting(deviceId, changePartsList);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// モデル情報から交換部品スケジュールの初期値を取得する
        /// </summary>
        /// <param name="modelName">モデル名</param>
        /// <param name="setting">交換部品スケジュール格納クラス</param>
        /// <param name="modelInfo">モデル情報格納クラス</param>
        /// <returns></returns>
        public ErrorId GetDefaultMaintenanceSetting(string modelName, out MaintenanceSetting setting, out ModelInformation.ModelInfo modelInfo)
        {
            // Both outs are nulled first so they stay assigned if SystemManager throws before
            // writing them.
            setting = null;
            modelInfo = null;

            try
            {
                return _sm.GetDefaultMaintenanceSetting(modelName, out setting, out modelInfo);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// MGネットワークカメラに接続テストを行います
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCamera">MGネットワークカメラ情報格納クラス</param>
        /// <returns>処理結果ID</returns>
        public ErrorId NetworkCameraTestConnection(Guid deviceId, NetworkCameraInfo networkCamera)
        {
            try
            {
                // The NetworkCameraTestConnectionFinished relay wired in addControllerEvent is
                // this class's route for ProjectorManager's finished notifications; this call
                // returns only an ErrorId.
                return _pm.NetworkCameraTestConnection(deviceId, networkCamera);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// MGネットワークカメラを追加します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCamera">MGネットワークカメラ情報格納クラス</param>
        /// <returns>処理結果ID</returns>
        public ErrorId AddNetworkCamera(Guid deviceId, NetworkCameraInfo networkCamera)
        {
            try
            {
                // Camera add, delete and change all take the owning device id together with the
                // camera data or id, and share the same error mapping.
                return _pm.AddNetworkCamera(deviceId, networkCamera);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// MGネットワークカメラを削除します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCameraId">MGネットワークカメラID</param>
        /// <returns>処理結果ID</returns>
        public ErrorId DeleteNetworkCamera(Guid deviceId, Guid networkCameraId)
        {
            try
            {
                // Removal needs both the device id and the camera id; neither is checked here.
                return _pm.DeleteNetworkCamera(deviceId, networkCameraId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// MGネットワークカメラ情報を変更します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCamera">MGネットワークカメラ情報格納クラス</param>
        /// <returns>処理結果ID</returns>
        public ErrorId ChangeNetworkCameraInfo(Guid deviceId, NetworkCameraInfo networkCamera)
        {
            try
            {
                // The public name ChangeNetworkCameraInfo forwards to
                // ProjectorManager.ChangeNetworkCamera.
                return _pm.ChangeNetworkCamera(deviceId, networkCamera);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// MGネットワークカメラの画像取得を行います。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCameraId">MGネットワークカメラID</param>
        /// <returns>処理結果ID</returns>
        public ErrorId NetworkCameraGetImage(Guid deviceId, Guid networkCameraId)
        {
            try
            {
                // Returns only an ErrorId; no image data passes through this method's signature.
                return _pm.NetworkCameraGetImage(deviceId, networkCameraId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// リモートプレビューの画像取得を行います。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>処理結果ID</returns>
        public ErrorId RemotePreviewGetImage(Guid deviceId)
        {
            try
            {
                // Like NetworkCameraGetImage, only an ErrorId comes back through this signature.
                return _pm.RemotePreviewGetImage(deviceId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 装置に対してDio設定を変更する
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCameraId">MGネットワークカメラID（Nullの場合はプロジェクターに対して実施）</param>
        /// <param name="dioSetting">MGネットワークカメラのDio設定</param>
        /// <returns>処理結果ID</returns>
        public ErrorId ChangeDioSetting(Guid deviceId, Guid networkCameraId, DioSetting dioSetting)
        {
            try
            {
                // All three arguments go to ProjectorManager unchanged.
                return _pm.ChangeDioSetting(deviceId, networkCameraId, dioSetting);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// DioResult取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCameraId">MGネットワークカメラID（Nullの場合はプロジェクターから取得）</param>
        /// <param name="dioResult">DioResult</param>
        /// <returns>処理結果ID</returns>
        public ErrorId GetDioResult(Guid deviceId, Guid networkCameraId, out DioResult dioResult)
        {
            try
            {
                // A null result is treated as absence and mapped to AW_WEB_ERROR_NOT_FOUND; the
                // history variants below map null to AW_WEB_ERROR_HISTORY_NOT_FOUND instead.
                dioResult = _sm.GetDioResult(deviceId, networkCameraId);
                if (dioResult == null)
                {
                    return ErrorId.AW_WEB_ERROR_NOT_FOUND;
                }
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                // Set in the catch so the out is assigned on the exception path.
                dioResult = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// DIO処理結果を取得する
        /// </summary>
        /// <param name="resultId">DioResultId</param>
        /// <param name="dioResult">DioResult</param>
        /// <returns>処理結果ID</returns>
        public ErrorId GetDioResultHistory(Guid resultId, out DioResult dioResult)
        {
            try
            {
                // Looked up by result id rather than by device and camera, so a missing entry
                // yields AW_WEB_ERROR_HISTORY_NOT_FOUND.
                dioResult = _sm.GetDioResultHistory(resultId);
                if (dioResult == null)
                {
                    return ErrorId.AW_WEB_ERROR_HISTORY_NOT_FOUND;
                }
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                dioResult = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// DioPopResult取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="networkCameraId">MGネットワークカメラID</param>
        /// <param name="dioResult">DioResult</param>
        /// <returns>処理結果ID</returns>
        public ErrorId GetDioPopupResult(Guid deviceId, Guid networkCameraId, out DioResult dioResult)
        {
            try
            {
                // Same null-to-NOT_FOUND rule as GetDioResult, against SystemManager's popup
                // result.
                dioResult = _sm.GetDioPopupResult(deviceId, networkCameraId);
                if (dioResult == null)
                {
                    return ErrorId.AW_WEB_ERROR_NOT_FOUND;
                }
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                dioResult = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// DIO処理結果を取得する
        /// </summary>
        /// <param name="resultId">DioResultId</param>
        /// <param name="dioResult">DioResult</param>
        /// <returns>処理結果ID</returns>
        public ErrorId GetDioPopupResultHistory(Guid resultId, out DioResult dioResult)
        {
            try
            {
                // Same null-to-HISTORY_NOT_FOUND rule as GetDioResultHistory, for popup results.
                dioResult = _sm.GetDioPopupResultHistory(resultId);
                if (dioResult == null)
                {
                    return ErrorId.AW_WEB_ERROR_HISTORY_NOT_FOUND;
                }
                return ErrorId.AW_EWS4_ERROR_SUCCESS;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                dioResult = null;
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// Digital LinkSwitcherに対して接続テストを行います
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="digitalLink">Digital LinkSwitcher情報格納クラス</param>
        /// <returns>処理結果</returns>
        public ErrorId DigitalLinkSwitcherTestConnection(Guid deviceId, DigitalLinkSwitcherInfo digitalLink)
        {
            try
            {
                // The DigitalLinkSwitcherTestConnectionFinished relay is this class's route for
                // ProjectorManager's finished notifications for the switcher.
                return _pm.DigitalLinkSwitcherTestConnection(deviceId, digitalLink);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// Digital LinkSwitcherを追加します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="digitalLink">Digital LinkSwitcher情報格納クラス</param>
        /// <returns>処理結果</returns>
        public ErrorId AddDigitalLinkSwitcher(Guid deviceId, DigitalLinkSwitcherInfo digitalLink)
        {
            try
            {
                // The switcher add, delete and change methods mirror the network-camera ones: a
                // device id plus switcher data or id, with the same error mapping.
                return _pm.AddDigitalLinkSwitcher(deviceId, digitalLink);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// Digital LinkSwitcher削除します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="digitalLinkId">Digital LinkSwitcherID</param>
        /// <returns>処理結果</returns>
        public ErrorId DeleteDigitalLinkSwitcher(Guid deviceId, Guid digitalLinkId)
        {
            try
            {
                return _pm.DeleteDigitalLinkSwitcher(deviceId, digitalLinkId);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// Digital LinkSwitcher情報を変更します。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="digitalLink">Digital LinkSwitcher情報格納クラス</param>
        /// <returns>処理結果</returns>
        public ErrorId ChangeDigitalLinkSwitcherInfo(Guid deviceId, DigitalLinkSwitcherInfo digitalLink)
        {
            try
            {
                // The public name ChangeDigitalLinkSwitcherInfo forwards to
                // ProjectorManager.ChangeDigitalLinkSwitcher.
                return _pm.ChangeDigitalLinkSwitcher(deviceId, digitalLink);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// PJLINKでのカテゴリー取得
        /// </summary>
        /// <returns>カテゴリー</returns>
        public int GetPjLinkCategoryNumber()
        {
            // Returned from SystemManager with no catch.
            return _sm.GetPjLinkCategoryNumber();
        }

        /// <summary>
        /// プッシュ型の通知確認を要求しているかどうかを取得する
        /// </summary>
        /// <param name="deviceIdList">リクエストデバイスID格納リスト</param>
        /// <returns></returns>
        public ErrorId GetPushNotificationStatus(out List<Guid> deviceIdList)
        {
            // Pre-set to an empty list, so the exception path usually hands back an empty,
            // non-null list rather than null.
            deviceIdList = new List<Guid>();
            try
            {
                return _sm.GetPushNotificationStatus(out deviceIdList);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 要求処理問合せコマンド投入
        /// </summary>
        /// <returns></returns>
        public ErrorId NotifyUpdateCommandScheduleToMmcsScheduler()
        {
            try
            {
                // The schedule notifications go through SystemManager. The two that return ErrorId
                // map exceptions to INTERNAL_SERVER_ERROR.
                return _sm.NotifyUpdateCommandScheduleToMmcsScheduler();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// 要求処理問合せコマンド投入
        /// </summary>
        public void NotifySetCommandScheduleToSwa700()
        {
            try
            {
                // This method returns void, so an exception is logged and swallowed and the caller
                // gets no signal that it failed.
                _sm.NotifySetCommandScheduleToSwa700();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
            }
        }

        /// <summary>
        /// 要求処理問合せコマンド投入
        /// </summary>
        /// <returns></returns>
        public ErrorId NotifySetCommandScheduleToMmcsScheduler()
        {
            try
            {
                return _sm.NotifySetCommandScheduleToMmcsScheduler();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public void NotifyProjectorUpdateinfoFinished()
        {
            try
            {
                // Also void: failures are only logged, and callers cannot tell whether
                // ProjectorManager was notified.
                _pm.NotifyProjectorUpdateinfoFinished();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);

            }
        }

        public ErrorId GetGeoCukProjectList()
        {
            try
            {
                // The public name GetGeoCukProjectList forwards to
                // ProjectorManager.RequestCukGetProjectList. The Cuk requests here return whatever
                // ErrorId ProjectorManager gives.
                return _pm.RequestCukGetProjectList();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// The calibration tool's account, the values of its next request and its answers, which
        /// the requests above leave there; handed out by reference.
        /// </summary>
        public Controller.Process.CameraCalibrationCommunicate.CameraCalibrationInfo GetCameraCalibrationInfo()
        {
            return Controller.Process.CameraCalibrationCommunicate.CameraCalibrationInfo.Instance;
        }

        public ErrorId GeoCukGetRMIAInformation()
        {
            try
            {
                return _pm.RequestCukGetRMIAInformation();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId RequestCukServiceStart()
        {
            try
            {
                // Service start and end are separate ProjectorManager requests; this class does
                // not pair or order them.
                return _pm.RequestCukServiceStart();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId RequestCukServiceEnd()
        {
            try
            {
                return _pm.RequestCukServiceEnd();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId GeoCukRecalibrationRequest()
        {
            try
            {
                // Forwarded under the same name, with the shared exception mapping.
                return _pm.GeoCukRecalibrationRequest();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId CheckCukWebServiceState()
        {
            try
            {
                return _pm.CheckCukWebServiceState();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId GetGeoCukAdjustmentHistory(out List<CukAdjustmentResultHistory> historyList)
        {
            // Pre-set to an empty list so the out is assigned if SystemManager throws before
            // writing it.
            historyList = new List<CukAdjustmentResultHistory>();
            try
            {
                return _sm.GetCukAdjustmentHistory(out historyList);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId SetGeoCukAdjustmentHistory(CukAdjustmentResultHistory history)
        {
            try
            {
                // Setting an entry and saving the history are separate calls here. Code that only
                // calls SetGeoCukAdjustmentHistory has not asked SystemManager, through this
                // class, to save.
                return _sm.SetCukAdjustmentHistory(history);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId SaveGeoCukAdjustmentHistory()
        {
            try
            {
                // Saving is a call of its own with no arguments; SystemManager decides what is
                // written.
                return _sm.SaveCukAdjustmentHistory();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId SetGeoCukMisalignmentRequest()
        {
            try
            {
                // Forwarded to ProjectorManager with no arguments and the shared exception
                // mapping.
                return _pm.SetGeoCukMisalignmentRequest();
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        public ErrorId SetMMCSScheduleListInfo(List<MmcsScheduleInfo> lstInfo)
        {
            try
            {

                // The list is forwarded as given. Persisting schedule info is the separate
                // SaveMmcsScheduleInfo call, which this method does not make.
                return _pm.SetMMCSScheduleListInfo(lstInfo);

            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// cuk調整結果を取得し、映像調整結果・履歴を保存する。
        /// </summary>
        /// <param name="mailInfo">メール情報</param>
        /// <param name="pJList">座標系IDリスト</param>
        public void SetCukAdjustmentResult(CukAdjustmentResultMailInfo mailInfo, List<string> pJList, List<IncidentInfo> incidentInfoList)
        {
            // Each step uses the previous one's output: the status list built from pJList and
            // incidentInfoList feeds both the error-log registration and the result info. An
            // exception at any step skips the rest and is only logged, because the method returns
            // void.
            try
            {
                // 異常通知レベル算出
                List<DeviceErrorStatus> deviceErrorStatus = _pm.CreateDeviceErrorStatusList(pJList, incidentInfoList);

                // 取り込んだバックアップファイルのプロジェクター情報を、RMIAの異常記録(error.db)に登録
                _pm.RegisterCUKAdjustmentResultToErrorLog(deviceErrorStatus);

                // 映像調整結果を作成
                CukAdjustmentResultInfo info = new CukAdjustmentResultInfo(mailInfo, deviceErrorStatus);

                // 映像調整結果を登録
                _sm.SetCukAdjustmentResult(info);
            }
            catch (Exception ex)
            {
                // Swallowed: callers get no indication of which step, if any, completed before the
                // failure.
                _log.WriteTrace(ex);
            }
        }

        /// <summary>
        /// 指定デバイスのCUK異常・警告状態を取得する
        /// </summary>
        /// <param name="Id">デバイスID</param>
        /// <returns>CUK異常・警告状態リスト。条件指定なしの場合はCUK異常・警告状態を取得しない</returns>
        public List<ErrorStatus> GetCukErrorStatus(Guid Id)
        {
            // No catch; per its summary, an empty list can be a normal result as well as an
            // absence.
            return _sm.GetCukErrorStatus(Id);
        }

        /// <summary>
        /// プロジェクターのロードインストールの状態を取得する
        /// </summary>
        /// <returns>ロードインストールの状態</returns>
        public bool GetLsStateInfo()
        {
            // Forwarded without a catch.
            return _sm.GetLsStateInfo();
        }

        /// <summary>
        /// RMIAのバックアップフォルダからzipファイル一覧を取得
        /// </summary>
        /// <param name="backupDir">バックアップフォルダ</param>
        /// <returns>zipファイル一覧</returns>
        public List<string> GetLsBackUpDirectoryFileList(out string backupDir)
        {
            // backupDir is assigned only by SystemManager; with no catch here, an exception leaves
            // the caller without the list or the folder.
            return _sm.GetLsBackUpDirectoryFileList(out backupDir);
        }

        /// <summary>
        /// ロードインストールで保持しているzipファイル一覧を取得
        /// </summary>
        /// <returns>zipファイル一覧</returns>
        public List<string> GetLsBackupFileList()
        {
            // Forwarded without a catch, unlike the create, progress and post-process methods that
            // follow.
            return _sm.GetLsBackupFileList();
        }

        /// <summary>
        /// バックアップデータ作成処理のスレッドを立ち上げ、バックアップデータファイルを作成する。
        /// </summary>
        /// <param name="downloadFile">取得するバックアップデータのリスト</param>
        /// <param name="id">処理ID</param>
        /// <param name="fileName">バックアップデータファイル名</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns> 
        public ErrorId CreateBackupDataFile(List<string> downloadFile, out Guid id, out string fileName, out int interval)
        {
            try
            {
                // Returns the id that keys GetCreateBackupDataFileProgress and
                // PostProcessBackupDataDownload. fileName and interval are also filled by
                // SystemManager.
                return _sm.CreateBackupDataFile(downloadFile, out id, out fileName, out interval);
            }
            catch (Exception ex)
            {
                // new Guid() is Guid.Empty. Together with an empty fileName and interval 0, these
                // are the values a caller sees after an exception.
                id = new Guid();
                fileName = "";
                interval = 0;
                _log.WriteTrace(ex);
                // Creation failures use AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE, not the general
                // INTERNAL_SERVER_ERROR used elsewhere.
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        public ErrorId GetCreateBackupDataFileProgress(Guid id, out int progress)
        {
            try
            {
                // Set before the call so progress has a value even if the callee throws before
                // assigning it; the catch assigns it again for definite assignment.
                progress = 0;
                return _sm.GetCreateBackupDataFileProgress(id, out progress);
            }
            catch (Exception ex)
            {
                progress = 0;
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        /// <summary>
        ///バックアップデータ作成終了処理のスレッドを立ち上げ、Jobオブジェクトに格納したスレッドのステート状態を変える
        /// </summary>
        /// <param name="id">処理ID</param>
        /// <param name="isCompleted">テンポラリディレクトリオブジェクトの削除が必要かどうか true.→必要 false.→不必要</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns>
        public ErrorId PostProcessBackupDataDownload(Guid id, bool isCompleted)
        {
            try
            {
                // Post-process failures use their own code,
                // AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE_POST_PROCESS, so a failed clean-up can be
                // told apart from a failed creation.
                return _sm.PostProcessBackupDataDownload(id, isCompleted);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE_POST_PROCESS;
            }
        }

        /// <summary>
        /// 蓄積データ作成処理のスレッドを立ち上げ、蓄積データファイルを作成する。
        /// </summary>
        /// <param name="id">処理ID</param>
        /// <param name="fileName">蓄積データファイル名</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns> 
        public ErrorId CreateLsAccumulateData(out Guid id, out string fileName, out int interval)
        {
            try
            {
                // The same id-keyed sequence as the backup file, with its own progress and
                // post-process methods below.
                return _sm.CreateLsAccumulateData(out id, out fileName, out interval);
            }
            catch (Exception ex)
            {
                id = new Guid();
                fileName = "";
                interval = 0;
                _log.WriteTrace(ex);
                // The catch reuses the backup creation error code, so the ErrorId alone does not
                // show which job failed.
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        public ErrorId GetCreateLsAccumulateDataProgress(Guid id, out int progress)
        {
            try
            {
                progress = 0;
                // Progress is looked up by the id from CreateLsAccumulateData, with the same zero
                // defaults as the backup progress method.
                return _sm.GetCreateLsAccumulateDataProgress(id, out progress);
            }
            catch (Exception ex)
            {
                progress = 0;
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        /// <summary>
        ///蓄積データファイル作成後の後処理を実施する。
        /// </summary>
        /// <param name="id">処理ID</param>
        /// <param name="isCompleted">テンポラリディレクトリオブジェクトの削除が必要かどうか true.→必要 false.→不必要</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns>
        public ErrorId PostProcessLsAccumulateDataDownload(Guid id, bool isCompleted)
        {
            try
            {
                // Uses the same post-process error code as PostProcessBackupDataDownload.
                return _sm.PostProcessLsAccumulateDataDownload(id, isCompleted);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE_POST_PROCESS;
            }
        }

        /// <summary>
        /// デバッグ用情報ファイル作成処理を開始する
        /// </summary>
        /// <param name="id">処理ID</param>
        /// <param name="fileName">デバッグ用情報ファイル名</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns> 
        public ErrorId CreateMaintenanceInfoFile(out Guid id, out string fileName)
        {
            try
            {
                // Unlike the other two jobs, this start call returns no interval; the zip name
                // arrives later from the progress call.
                return _sm.CreateMaintenanceInfoFile(out id, out fileName);
            }
            catch (Exception ex)
            {
                id = new Guid();
                fileName = "";
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        public ErrorId GetCreateMaintenanceInfoFileProgress(Guid id, out int progress, out string zipFileName)
        {
            // Set before the try so zipFileName is assigned on the exception path, where only
            // progress is reset.
            zipFileName = string.Empty;

            try
            {
                progress = 0;
                return _sm.GetCreateMaintenanceInfoFileProgress(id, out progress, out zipFileName);
            }
            catch (Exception ex)
            {
                progress = 0;
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE;
            }
        }

        /// <summary>
        ///デバッグ用情報ファイル作成後の後処理を実施する
        /// </summary>
        /// <param name="id">処理ID</param>
        /// <param name="isCompleted">テンポラリディレクトリオブジェクトの削除が必要かどうか true.→必要 false.→不必要</param>
        /// <returns>処理結果: AW_EWS4_ERROR_SUCCESS=成功</returns>
        public ErrorId PostProcessMaintenanceInfoFileDownload(Guid id, bool isCompleted)
        {
            try
            {
                // The id must match one returned by CreateMaintenanceInfoFile; it is passed
                // through unchecked.
                return _sm.PostProcessMaintenanceInfoFileDownload(id, isCompleted);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE_POST_PROCESS;
            }
        }

        /// <summary>
        /// LS機能が取得したcsvファイルをもとにcukの調整結果を取得し、SWA700に通知する
        /// </summary>
        public void NotifyGeoCukAdjustResultToSwa700()
        {
            // No catch, so an exception from SystemManager propagates.
            _sm.NotifyGeoCukAdjustResultToSwa700();
        }

        /// <summary>
        /// [CEDAR連携]Gateway機能設定を取得する。
        /// </summary>
        /// <returns>Gateway機能設定</returns>
        public GwSettingConfig GetGwSetting()
        {
            try
            {
                // false is passed through to GwSettingManager. On an exception the caller gets
                // null, so the result must be null-checked.
                return _gsm.GetSetting(false);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return null;
            }
        }
        /// <summary>
        /// [CEDAR連携]Gateway機能設定を保存する。
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId SetGwSetting(GwSettingConfig config)
        {
            try
            {
                // Returns GwSettingManager's result; an exception becomes INTERNAL_SERVER_ERROR.
                return _gsm.SetSetting(config);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }
        /// <summary>
        /// [CEDAR連携]Gateway機能のサーバー情報を取得する。
        /// </summary>
        /// <returns>処理結果</returns>
        public GwSettingConfig GetGwServerInfo()
        {
            try
            {
                // Also passes false and returns null after a logged exception, like GetGwSetting.
                return _gsm.GetServerInfo(false);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return null;
            }
        }
        /// <summary>
        /// [CEDAR連携]Gateway機能のサーバー情報を保存する。
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId SetGwServerInfo(GwSettingConfig config)
        {
            try
            {
                // Takes a config object, whereas SetGwServerInfoWithFile below takes the same
                // information as a string.
                return _gsm.SetServerInfo(config);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// [CEDAR連携]Gateway機能のサーバー情報を保存する。
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId SetGwServerInfoWithFile(string info)
        {
            try
            {
                // The string is handed to GwSettingManager unparsed.
                return _gsm.SetServerInfoWithFile(info);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// [CEDAR連携]Gateway機能のロケーション情報を保存する。
        /// </summary>
        /// <returns>処理結果</returns>
        public ErrorId SetLocationInfo(GwSettingConfig config)
        {
            try
            {
                // Saves location data from the same GwSettingConfig type used for settings and
                // server info.
                return _gsm.SetLocationInfo(config);
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
            }
        }

        /// <summary>
        /// [CEDAR連携]Gateway機能の接続状態を取得する。
        /// </summary>
        /// <returns>処理結果</returns>
        public bool GetGwConnectionStatus()
        {
            // Starts as false, so a call that throws, or leaves isConnect false, reports "not
            // connected". methodErrMessage is filled by GwSettingManager but not used here.
            bool isConnect = false;
            string methodErrMessage;

            try
            {
                // Any return value from GetGwConnectStatus is ignored; only the isConnect out
                // decides the result.
                _gsm.GetGwConnectStatus(out isConnect, out methodErrMessage);
                return isConnect;
            }
            catch (Exception ex)
            {
                _log.WriteTrace(ex);
                return false;
            }
        }

        /// <summary>
        /// プロジェクターの指定したIDを取得
        /// </summary>
        /// <param name="deviceId">デバイスId</param>
        /// <returns>プロジェクター情報</returns>
        public RemoteProjectorInfo GetProjector(Guid deviceId)
        {
            // No catch, so an exception propagates. The result type is RemoteProjectorInfo, not
            // the tree node that GetNode returns.
            return _pm.GetProjector(deviceId);
        }

        /// <summary>
        /// 異常通知レベルの手動同期を実施する。
        /// </summary>
        public void UploadDatabaseSyncRegistrationData()
        {
            // Passes Guid.Empty and two false flags; what these select is decided by
            // SystemManager.
            _sm.UploadDatabaseSyncRegistrationData(Guid.Empty, false, false);
        }

        #region helper
        /// <summary>
        /// Called only from the private constructor. It wires nine ProjectorManager events plus one
        /// each from ErrorLogManager, SystemManager and DeviceControlManager, and nothing removes
        /// them. A second call would attach every relay twice, so each public event would fire
        /// twice.
        /// </summary>
        private void addControllerEvent()
        {
            _pm.NodeAdded += new NodeAddedEventHandler(ProjectorManager_NodeAdded);
            _pm.NodeRemoved += new NodeRemovedEventHandler(ProjectorManager_NodeRemoved);
            _pm.NodeMoved += new NodeMovedEventHandler(ProjectorManager_NodeMoved);
            _pm.NodeChanged += new NodeChangedEventHandler(ProjectorManager_NodeChanged);
            // The ProjectorInformation qualifier picks the manager's handler types over the
            // same-named ones in this namespace; the Controller qualifier below does the same for
            // ErrorLogManager and SystemManager.
            _pm.TestConnectionFinished += new ProjectorInformation.TestConnectionFinishedEventHandler(ProjectorManager_TestConnectionFinished);
            _pm.PartsReset += new ProjectorInformation.PartsResetEventHandler(ProjectorManager_PartReset);
            _pm.AlarmRequired += new ProjectorInformation.AlarmRequiredEventHandler(ProjectorManager_AlarmRequired);
            _pm.NetworkCameraTestConnectionFinished += new ProjectorInformation.NetworkCameraTestConnectionFinishedEventHandler(ProjectorManager_NetworkCameraTestConnectionFinished);
            _pm.DigitalLinkSwitcherTestConnectionFinished += new ProjectorInformation.DigitalLinkSwitcherTestConnectionFinishedEventHandler(ProjectorManager_DigitalLinkSwitcherTestConnectionFinished);
            _lm.LoadCompleted += new Controller.ErrorLogLoadCompletedEventHandler(ErrorLogManager_LoadCompleted);
            _sm.ActivationExpired += new Controller.ActivationExpiredEventHandler(SystemManager_ActivationExpired);
            _dcm.ControlCompleted += new ControlCompletedEventHandler(DeviceControlManager_ControlCompleted);
        }


        /// <summary>
        /// Keeps only ids that resolve to a DeviceInfoBase node. For example, {idA: 3.5, idB: 1.0},
        /// where idA is a projector and idB is a group or an unknown id, becomes {nodeA: 3.5}.
        /// </summary>
        private Dictionary<DeviceInfoBase, double> convertDeviceIdToDeviceInfoBase(Dictionary<Guid, double> list)
        {
            Dictionary<DeviceInfoBase, double> retValue = new Dictionary<DeviceInfoBase,double>();
            // Each key's value is read back with list[id]. A null list throws here, and the
            // caller's catch turns that into an empty dictionary.
            foreach (Guid id in list.Keys)
            {
                // GetNode already catches its own exceptions and returns null, so a failed lookup
                // only drops that id.
                TreeNodeBase node = this.GetNode(id);
                if (node != null && node is DeviceInfoBase)
                {
                    // Add throws if two ids resolve to nodes the dictionary treats as equal keys.
                    // That exception, too, ends in the caller's empty result.
                    retValue.Add(node as DeviceInfoBase, list[id]);
                }
            }
            return retValue;
        }
        #endregion helper
    }
}

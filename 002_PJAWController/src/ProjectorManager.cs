using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using PJAW.Activation;
using PJAW.DataAccesser;
using PJAW.Controller.AdvanceWarning.Calculator;
using PJAW.Controller.DBUpload;
using PJAW.Controller.Notification;
using PJAW.Controller.Process;
using PJAW.Controller.Process.CameraCalibrationCommunicate;
using PJAW.Controller.Process.DigitalLinkCommunicate;
using PJAW.Controller.Process.NetworkCameraCommunicate;
using PJAW.Controller.Process.PjCommunicate;
using PJAW.Definition;
using PJAW.MonitorInformation;
using PJAW.RemainingCapacityInfo;
using PJAW.RemoteInterface;
using PJAW.RemoteInterface.Data;
using PJAW.ProjectorInformation;
using PJAW.TemperatureLog;
using PJAW.ACVoltageLog;
using PJAW.ACCurrentLog;
using PJAW.ModelInformation;
using PJAW.FanInfoLog;
using PJAW.BrightnessLog;
using PJAW.MenuSettingsLog;
using Privatra.Io;
using Privatra.Crypt;

namespace PJAW.Controller
{
    /// <summary>
    /// Class that manages the tree structure of projector.
    /// </summary>
    public class ProjectorManager
    {
        #region Private member

        /// <summary>
        /// Tells clearProjectorInfo how much per-device data to remove. Delete removes everything,
        /// including attached devices. DifferentDevice keeps attached devices but also drops mail
        /// history and the system log. ModelPromoted stops once the history stores and the
        /// maintenance setting are deleted.
        /// </summary>
        private enum ClearProjectorInfoKind
        {
            Delete,           // 削除
            DifferentDevice,  // デバイス入替・アカウント変更
            ModelPromoted,    // PjLink⇒EWS同型昇格
        }

        /// <summary>
        /// Combined with ApplicationInfo.DataFolderPath by setFile, updateFile, RecoveryZeroFile
        /// and updateMaximumBrightnessData. The .bak copy and the _projector_tree.xml decryption
        /// scratch file are named from the same folder.
        /// </summary>
        private const string DEFAULT_PROJECTOR_TREE_FILE_NAME = "projector_tree.xml";
        /// <summary>
        /// Default device cap. The constructor replaces the working value with the configured
        /// MaxRegisterableProjectors straight away, so this number only remains where nothing sets
        /// the property.
        /// </summary>
        public const int DEFAULT_MAX_REGISTERABLE_PROJECTORS = 2048;
        /// <summary>
        /// Cap on user groups. IsGroupMaxRegistered subtracts the root before comparing, so exactly
        /// 1024 groups can be created below the root.
        /// </summary>
        public const int DEFAULT_MAX_REGISTERABLE_GROUP = 1024;
        public const bool DEFAULT_INITIAL_LOAD_HISTORY = true;

        /// <summary>
        /// Largest number of parent steps checkMaxDepth accepts above the parent chosen for a new
        /// group; a count of 100 or more refuses the add with ErrorMaxDepth.
        /// </summary>
        private const int MAX_REGISTERABLE_DEPTH = 100;

        /// <summary>
        /// Icon name getProjectorNodeImage falls back to when building a name from the model
        /// category throws, for example when a device has no model definition.
        /// </summary>
        private const string DEFAULT_ICON_NAME = "Projector1";

        /// <summary>
        /// Maps a category type to an icon-name prefix. getProjectorNodeImage appends a category
        /// number to the prefix, so icon names are a prefix followed by digits.
        /// </summary>
        private static readonly Dictionary<int, string> ICON_BASENAME = new Dictionary<int, string>()
        {
            {(int)Category.CategoryType.Projector,      "Projector" },
            {(int)Category.CategoryType.FlatPanel,      "FlatPanel" }
        };

        /// <summary>
        /// Built by the static initializer the first time the class is used, so the constructor's
        /// file update and config read happen before any caller can reach Instance. The private
        /// constructor leaves no other way to create a manager.
        /// </summary>
        private static ProjectorManager _instance = new ProjectorManager();

        //XML解析設定
        private const string PROJECTOR_TREE_NAME = "SubNodes";
        /// <summary>
        /// XML names used when the decrypted tree file is edited directly. SubNodes elements hold
        /// TreeNodeBase children, whose Password, PJLinkPassword and Id children are read by
        /// updateFile and updateMaximumBrightnessData.
        /// </summary>
        private const string PROJECTOR_TREE_NODE_BASE_NAME = "TreeNodeBase";
        private const string PROJECTOR_TREE_PASSWORD_ELEMENT_NAME = "Password";
        private const string PROJECTOR_TREE_PJLINKPASSWORD_ELEMENT_NAME = "PJLinkPassword";
        private const string PROJECTOR_TREE_ID_ELEMENT_NAME = "Id";

        //No.16553 最大輝度算出
        private const string PROJECTOR_TREE_MAXY_ELEMENT_NAME = "MaximumBrightness";
        /// <summary>
        /// Folder under the common application data path and the file inside it.
        /// CheckRemainingCapacity reads the first line of that file as the save folder whose drive
        /// it measures.
        /// </summary>
        private const string SWA740_FOLDER = @"Lorvolin\Swa740";
        private const string SWA740_SAVEFILE = @"Swa740.txt";
        //残量メールの通知判定
        private const int MINIMUM_REMAINING_CAPACITY = 1024000000; //1024000000Byte

        //プロビジョニング登録される装置のデバイスID
        public const string PROVISIONAL_REGISTRATION_GUID = "99999999-9999-9999-9999-999999999999";

        /// <summary>
        /// Root of the registration tree. It is null until Load or LoadProjectorTree assigns it,
        /// and those methods replace it as a whole rather than editing it.
        /// </summary>
        private ProjectorInformation.RootGroup _rootGroup;

        /// <summary>
        /// Reader and writer for the tree file. setFile rebuilds it before every Load,
        /// LoadProjectorTree and Save, so the instances RecoveryZeroFile installs for the main and
        /// .bak files last only until the next of those calls.
        /// </summary>
        private IDataAccess<PJAW.ProjectorInformation.RootGroup> _projectorTreeDataAccess;
        /// <summary>
        /// Collects notification items from the device event handlers and sends them when one of
        /// its Execute overloads is called. Its AlarmRequired event is forwarded through
        /// OnAlarmRequired.
        /// </summary>
        private PJAW.Controller.Notification.NotificationManager _notifyManager = new NotificationManager();
        private int _maxRegisterableProjectors = DEFAULT_MAX_REGISTERABLE_PROJECTORS;
        /// <summary>
        /// Limit for devices whose ClientType carries the GW_CLIENT bits. checkChangeInfo compares
        /// against it under a PRIMITIVE license when a device gains GW_CLIENT.
        /// </summary>
        private int _registerableEwsProjectors = DEFAULT_MAX_REGISTERABLE_PROJECTORS;
        /// <summary>
        /// Guards structural edits of the tree and the collection of the RegisteredProjectors
        /// snapshot. Per-device state is locked on the device object itself, and ChangeInfo takes
        /// that device lock while already holding this one.
        /// </summary>
        private object _lockTree = new object();
        /// <summary>
        /// Set through AllProjectorUpdateInfoCanceled. NotifyAllProjectorUpdateinfoFinished skips
        /// one upload while it is true and then clears it, so one cancellation suppresses exactly
        /// one upload.
        /// </summary>
        private bool _projectorUpdateInfoCancelFlg = false;

        #region 素子の使用時間警告時間

        /// <summary>
        /// Chart ceilings used by getVoltageMaxValue. A fan warning threshold above
        /// _FUN_DUTY_MODEL_THRESHOLD (50) gets _FUN_DUTY_MAX (101) as its error ceiling; any other
        /// threshold gets _VOLTAGE_MAX (20).
        /// </summary>
        private const double _FUN_DUTY_MAX = 101;
        private const double _VOLTAGE_MAX = 20;
        private const double _FUN_DUTY_MODEL_THRESHOLD = 50;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ProjectorManager()
        {
            // Passing true makes setFile first rewrite the tree file so that every device element
            // carries a PJLinkPassword. A failure in that step is logged, and the data access is
            // still created.
            setFile(true);
            // Forwards the notification manager's alarms to this class's AlarmRequired
            // subscribers; the original sender is kept.
            _notifyManager.AlarmRequired += OnAlarmRequired;
            // Runs after setFile, so the configured cap replaces
            // DEFAULT_MAX_REGISTERABLE_PROJECTORS before any check reads it.
            // _registerableEwsProjectors keeps its default until RegisterableEwsProjectors is set.
            _maxRegisterableProjectors = AppConfigManager.Instance.Config.MaxRegisterableProjectors;
        }

        #endregion

        #region Public member

        #region Event

        /// <summary>
        /// ノードを追加したときに発生します。
        /// </summary>
        public event ProjectorInformation.NodeAddedEventHandler NodeAdded;

        /// <summary>
        /// ノードを削除したときに発生します。
        /// </summary>
        public event ProjectorInformation.NodeRemovedEventHandler NodeRemoved;

        /// <summary>
        /// ノードを移動したときに発生します。
        /// </summary>
        public event ProjectorInformation.NodeMovedEventHandler NodeMoved;

        /// <summary>
        /// ノードを変更したときに発生します。
        /// </summary>
        public event ProjectorInformation.NodeChangedEventHandler NodeChanged;

        /// <summary>
        /// プロジェクタのテスト接続が終わったときに発生します。
        /// </summary>
        public event ProjectorInformation.TestConnectionFinishedEventHandler TestConnectionFinished;

        /// <summary>
        /// 消耗部品の使用時間をリセットしたときに発生します。
        /// </summary>
        public event ProjectorInformation.PartsResetEventHandler PartsReset;

        /// <summary>
        /// Lampの警告が発生したときに発生します。
        /// </summary>
        public event ProjectorInformation.AlarmRequiredEventHandler AlarmRequired;

        /// <summary>
        /// ネットワークカメラのテスト接続が終わったときに発生します。
        /// </summary>
        public event ProjectorInformation.NetworkCameraTestConnectionFinishedEventHandler NetworkCameraTestConnectionFinished;

        /// <summary>
        /// デジタルリンクスイッチャーメーカーのテスト接続が終わったときに発生します。
        /// </summary>
        public event ProjectorInformation.DigitalLinkSwitcherTestConnectionFinishedEventHandler DigitalLinkSwitcherTestConnectionFinished;

        #endregion

        #region イベントハンドラ

        #region EventHandler

        /// <summary>
        /// ノードを追加したときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnNodeAdded(NodeEventArgs e)
        {
            // These raisers invoke handlers synchronously on the caller's thread. The public edit
            // methods call them after their lock blocks, so handlers run with _lockTree released
            // but before the edit method returns.
            if (NodeAdded != null)
            {
                NodeAdded(this, e);
            }
        }

        /// <summary>
        /// ノードを削除したときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnNodeRemoved(NodeEventArgs e)
        {
            // DeleteInfo raises this after the device's histories and event handlers are cleared,
            // so handlers see a node that is already out of the tree.
            if (NodeRemoved != null)
            {
                NodeRemoved(this, e);
            }
        }

        /// <summary>
        /// ノードを移動させたときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnNodeMoved(NodeEventArgs e)
        {
            // MoveInfo passes the node looked up again from the root, so handlers receive the
            // instance that now sits under its new parent.
            if (NodeMoved != null)
            {
                NodeMoved(this, e);
            }
        }

        /// <summary>
        /// ノードを変更したときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnNodeChanged(NodeEventArgs e)
        {
            // Raised by ChangeInfo after an ordinary change or a model promotion. For a promotion,
            // the node passed is the replacement device, found under the unchanged Id.
            if (NodeChanged != null)
            {
                NodeChanged(this, e);
            }
        }

        /// <summary>
        /// プロジェクタのテスト接続が終わったときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnTestConnectionFinished(TestConnectionFinishedEventArgs e)
        {
            // Reached from TestConnectionProcess_Finished once the queued test process finishes,
            // after TestConnection has already returned to its caller.
            if (TestConnectionFinished != null)
            {
                TestConnectionFinished(this, e);
            }
        }

        /// <summary>
        /// 消耗部品の使用時間をリセットしたときに発生します。
        /// </summary>
        /// <param name="e">イベントの発生原因となったオブジェクト。</param>
        protected void OnPartsReset(EventArgs e)
        {
            // Raised by ResetPartsUsedtime after the device lock is released, and only when both
            // the history reset and the pre-warning recalculation succeed.
            if (PartsReset != null)
            {
                PartsReset(this, e);
            }
        }

        /// <summary>
        /// Lampの警告が発生したときに発生します。
        /// </summary>
        /// <param name="sender">イベントの発生原因となったオブジェクト。</param>
        /// <param name="e">イベントに関連するデータを格納しているオブジェクト。</param>
        protected void OnAlarmRequired(object sender, EventArgs e)
        {
            // Passes the notification manager's own sender and arguments on unchanged. The other
            // raisers send this manager as the sender.
            if (AlarmRequired != null)
            {
                AlarmRequired(sender, e);
            }
        }

        /// <summary>
        /// ネットワークカメラのテスト接続が終わったときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected void OnNetworkCameraTestConnectionFinished(NetworkCameraTestConnectionFinishedEventArgs e)
        {
            // Raised with the camera copy built by NetworkCameraTestConnection, not with the
            // registered camera object.
            if (NetworkCameraTestConnectionFinished != null)
            {
                NetworkCameraTestConnectionFinished(this, e);
            }
        }

        /// <summary>
        /// デジタルリンクスイッチャーメーカーのテスト接続が終わったときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected void OnDigitalLinkSwithcerTestConnectionFinished(DigitalLinkSwitcherTestConnectionFinishedEventArgs e)
        {
            // Raised with the switcher copy built by DigitalLinkSwitcherTestConnection, together
            // with the process result.
            if (DigitalLinkSwitcherTestConnectionFinished != null)
            {
                DigitalLinkSwitcherTestConnectionFinished(this, e);
            }
        }

        #endregion
        #endregion
        #region Property

        /// <summary>
        /// インスタンスを取得する。
        /// </summary>
        public static ProjectorManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 機器登録ツリーを取得する。
        /// </summary>
        public TreeNodeBase ProjectorTree
        {
            // Returns the live root, not a copy; callers that walk it do so outside _lockTree.
            get { return _rootGroup; }
        }

        /// <summary>
        /// EWS登録可能台数を取得 or 設定する。
        /// </summary>
        public int RegisterableEwsProjectors
        {
            get { return _registerableEwsProjectors; }
            set { _registerableEwsProjectors = value; }
        }

        /// <summary>
        /// 最大登録可能台数を取得 or 設定する。
        /// </summary>
        public int MaxRegisterableProjectors
        {
            get { return _maxRegisterableProjectors; }
            set { _maxRegisterableProjectors = value; }
        }

        /// <summary>
        /// プロジェクターの登録台数が上限に達しているかどうか。
        /// </summary>
        public bool IsProjectorMaxRegistered
        {
            get
            {
                // Counts every device in the tree against the configured cap. With a cap of 2048,
                // the 2048th device makes this true and the next add is refused.
                if (RegisteredProjectors.Count >= MaxRegisterableProjectors)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// EWSプロジェクターの登録台数が上限に達しているかどうか。
        /// </summary>
        public bool IsEwsProjectorMaxRegistered
        {
            get
            {
                // Same test restricted to devices with the GW_CLIENT bits. For example, 10 such
                // devices against a limit of 10 gives true.
                if (RegisteredEwsProjectors.Count >= RegisterableEwsProjectors)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// グループの登録数が上限に達しているかどうか。（ルートグループを除く）
        /// </summary>
        public bool IsGroupMaxRegistered
        {
            get
            {
                // RegisteredGroups includes the root, so one is subtracted. With 1024 user groups
                // the list has 1025 entries, and 1025 - 1 >= 1024 is true.
                if (RegisteredGroups.Count - 1 >= DEFAULT_MAX_REGISTERABLE_GROUP)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 登録されている全ノード（ルートグループを含む）。
        /// </summary>
        private List<TreeNodeBase> RegisteredNodes
        {
            get
            {
                // Builds a fresh list on each call, root first and then every descendant from
                // GetAllNodeList, so changing the list never changes the tree. It is built without
                // taking _lockTree.
                List<TreeNodeBase> list = new List<TreeNodeBase>();
                if (_rootGroup != null)
                {
                    list.Add(_rootGroup);
                    list.AddRange(_rootGroup.GetAllNodeList());
                }
                return list;
            }
        }

        /// <summary>
        /// 登録されている全デバイス。
        /// </summary>
        public List<DeviceInfoBase> RegisteredProjectors
        {
            get
            {
                // Takes _lockTree while the device list is collected. Each property access
                // rebuilds the list, so code that reads RegisteredProjectors repeatedly gets a new
                // list each time; before Load the list is empty.
                List<DeviceInfoBase> list = new List<DeviceInfoBase>();
                if (_rootGroup != null)
                {
                    // 排他制御
                    lock (_lockTree)
                    {
                        list = _rootGroup.GetAllProjectorList();
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// 登録されているEWSデバイス。
        /// </summary>
        public List<DeviceInfoBase> RegisteredEwsProjectors
        {
            get
            {
                // Keeps devices whose ClientType has every bit of GW_CLIENT set, so a type that
                // combines GW_CLIENT with other flags still counts.
                return RegisteredProjectors.FindAll(item => (int)ClientSoftwareType.GW_CLIENT == ((int)item.ClientType & (int)ClientSoftwareType.GW_CLIENT));
            }
        }

        /// <summary>
        /// 登録されている全グループ（ルートグループを含む）。
        /// </summary>
        public List<GroupInfo> RegisteredGroups
        {
            get
            {
                List<GroupInfo> list = new List<GroupInfo>();
                if (_rootGroup != null)
                {
                    // Root first, then all nested groups. addInfo's parent search, deleteInfo and
                    // checkMaxDepth's walk all go through this list, so the root can serve as a
                    // parent.
                    list.Add(_rootGroup);
                    list.AddRange(_rootGroup.GetAllGroupList());
                }
                return list;
            }
        }

        public int RegisteredProjectorCount
        {
            get { return RegisteredProjectors.Count; }
        }

        public int RegisteredEwsProjectorCount
        {
            get { return RegisteredEwsProjectors.Count; }
        }

        public int RegisteredGroupCount
        {
            get { return RegisteredGroups.Count; }
        }

        /// <summary>
        /// Each IsExist* property rebuilds the device list and stops at the first device whose flag
        /// of the same name is set.
        /// </summary>
        public bool IsExistError
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistError); }
        }

        public bool IsExistWarning
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistWarning); }
        }

        public bool IsExistInformation
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistInformation); }
        }

        public bool IsExistReplaceInformation
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistReplaceInformation); }
        }

        public bool IsExistCleaningInformation
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistCleaningInformation); }
        }

        public bool IsExistOverhaulInformation
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistOverhaulInformation); }
        }

        public bool IsExistAddedContinuousOperationInfo
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistAddedContinuousOperationInfo); }
        }

        public bool IsExistUnconditionallyNotifyInfo
        {
            get { return RegisteredProjectors.Exists(item => item.IsExistUnconditionallyNotifyInfo); }
        }

        //HACK: PjCommunicateManagerとかって命名がまずいか？

        /// <summary>
        /// 現在の通信状態を取得する。
        /// </summary>
        public bool IsCommunicate
        {
            get { return PjCommunicateManager.Instance.IsCommunicate; }
        }

        /// <summary>
        /// プロジェクターの接続数を取得 or 設定する。
        /// </summary>
        public int NumberOfConnection
        {
            // The getter reads only the projector manager's thread limit. The setter writes the
            // same value to the projector, camera and switcher managers.
            get { return PjCommunicateManager.Instance.ThreadMax; }
            set
            {
                PjCommunicateManager.Instance.ThreadMax = value;
                NetworkCameraCommunicateManager.Instance.ThreadMax = value;
                DigitalLinkSwitcherCommunicateManager.Instance.ThreadMax = value;
            }
        }

        public bool AllProjectorUpdateInfoCanceled
        {
            get { return _projectorUpdateInfoCancelFlg; }
            set { _projectorUpdateInfoCancelFlg = value; }
        }

        #endregion
        #region Method

        /// <summary>
        /// 情報読み込み
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId Load()
        {
            try
            {
                // file初期化
                setFile(false);

                // First attempt: the data access reads the tree file. A false result or a null
                // root falls through to the reinstall step.
                PJAW.ProjectorInformation.RootGroup loadValue;
                if (_projectorTreeDataAccess.GetData(out loadValue) && loadValue != null)
                {
                    _rootGroup = loadValue;
                }

                // When the file could not be read, ReplaceInitialFile copies the shipped Default_
                // tree over it, and the read is tried once more.
                if (_rootGroup == null)
                {
                    if (this.ReplaceInitialFile())
                    {
                        PJAW.ProjectorInformation.RootGroup loadValueReSet;
                        if (_projectorTreeDataAccess.GetData(out loadValueReSet) && loadValueReSet != null)
                        {
                            _rootGroup = loadValueReSet;
                        }
                    }
                }

                // Both reads failed. A bare root with a fixed Id is written to disk so the next
                // start finds a readable file, and the caller still receives the load error.
                if (_rootGroup == null)
                {
                    // load失敗。初期状態に戻す。
                    _rootGroup = new PJAW.ProjectorInformation.RootGroup();
                    // Uses the same fixed Id as the catch block below, so every root created from
                    // scratch has one identity.
                    _rootGroup.Id = new Guid("C481A02C-47BF-4581-8E29-60167a1a9d65");
                    Save();
                    return ErrorId.ErrorLoadProjectorTreeData;
                }

                // 未使用のModelDefinitionを消す
                DefinitionManager.Instance.RemoveUnusedDefinitions(GetUsedModelsName());
                

                // 呼び出し時に重くなるので、表示に必要な情報の初期化はする。
                initAllProjector();

                // Load InternalData.
                if (ApplicationMode.Demo == ApplicationInfo.Mode)
                {
                    // Demo mode only. Internal data that Save recorded in Record mode is loaded
                    // and attached to each device by Id.
                    InternalDataListManager.Instance.Load();
                    foreach (var item in RegisteredProjectors)
                    {
                        // Devices without a recorded entry keep their current InternalDataList,
                        // which the loop below still walks and marks valid.
                        if (InternalDataListManager.Instance.DataList.List.ContainsKey(item.Id))
                        {
                            item.InternalDataList = InternalDataListManager.Instance.DataList.List[item.Id];
                            // Reads AroundDeviceList with the same key; Save writes both lists for
                            // each device, so recorded files have both.
                            item.AroundDeviceInfos.AroundDeviceInfos = InternalDataListManager.Instance.DataList.AroundDeviceList[item.Id];
                        }

                        //No.7945 初期ロード待ち時間の短縮
                        foreach (var partsData in item.InternalDataList)
                        {
                            // Recorded values are converted back to their working types: the
                            // shutter status into a bit array, continuous-operation data into a
                            // power status. Every item is then marked valid before any poll has
                            // run.
                            if (partsData.Id == InternalDataId._101_ShutterStatus)
                            {
                                // Convert Hex to BitArray
                                partsData.Value = Utility.GetBitArray(partsData.ToValueString());
                            }
                            else if (partsData is ContinuousOperationPartsData)
                            {
                                partsData.Value = (ProjectorPowerStatus)((ContinuousOperationPartsData)partsData).DoubleValue;
                            }
                            partsData.IsValueValid = true;
                        }

                        // メンテナンス設定の取得
                        loadMaintenanceSetting(item);
                    }
                }

                // Logged only when the whole sequence finishes; the catch block writes the failure
                // message instead.
                writeProjectorTreeLog("Projector Tree has loaded.");
            }
            catch
            {
                // loadに失敗したときは、初期状態にしておく。
                if (_rootGroup == null)
                {
                    // An exception after a root was assigned leaves that root in place and only
                    // reports the error. A fresh root is created and saved only when none was
                    // loaded.
                    _rootGroup = new PJAW.ProjectorInformation.RootGroup();
                    _rootGroup.Id = new Guid("C481A02C-47BF-4581-8E29-60167a1a9d65");
                    Save();
                }
                writeProjectorTreeLog("Failed to load Projector tree.");
                return ErrorId.ErrorLoadProjectorTreeData;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 機器登録ツリーのみ情報読み込みを行います。（メンテナンス設定は更新を行いません）
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId LoadProjectorTree()
        {
            // File初期化
            setFile(false);

            // Reads straight into _rootGroup. It does not reinstall the default file, initialise
            // devices, touch maintenance settings or save; on failure the empty root does not get
            // the fixed Id that Load uses.
            if (!_projectorTreeDataAccess.GetData(out _rootGroup) || (_rootGroup == null))
            {
                _rootGroup = new PJAW.ProjectorInformation.RootGroup();
                return ErrorId.ErrorLoadProjectorTreeData;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 情報保存
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId Save()
        {
            // File初期化
            setFile(false);

            // Writes the whole tree in one call. Save does not take _lockTree itself: the tree
            // edits call it from inside their lock, while the camera, switcher and setting edits
            // call it without one.
            if (!_projectorTreeDataAccess.SetData(_rootGroup))
            {
                return ErrorId.ErrorSaveProjectorTreeData;
            }

            // Save InternalData.
            if (ApplicationMode.Record == ApplicationInfo.Mode)
            {
                // In Record mode every device's internal data and attached-device list is
                // snapshotted, keyed by Id. Load reads this snapshot back only in Demo mode.
                InternalDataList newList = new InternalDataList();
                foreach (var item in RegisteredProjectors)
                {
                    newList.List.Add(new KeyValueData<Guid, List<ProjectorInternalData>>(item.Id, item.InternalDataList));
                    newList.AroundDeviceList.Add(new KeyValueData<Guid, List<AroundDeviceInfoBase>>(item.Id, item.AroundDeviceInfos.AroundDeviceInfos));
                }

                InternalDataListManager.Instance.Save(newList);
            }

            writeProjectorTreeLog("Projector Tree has saved.");

            return ErrorId.Success;
        }

        /// <summary>
        /// zeroByteファイルリカバリ
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        /// ファイルが復旧できた場合は、復旧した個数をreturnする
        /// それ以外の場合は 0 を返す
        public int RecoveryZeroFile()
        {

            //復旧したファイル個数
            int iRecoveryCount = 0;
            try
            {
                // Checks the tree file and its .bak copy separately and rewrites each zero-filled
                // one from the in-memory tree, so the return is 0, 1 or 2. It writes whatever
                // _rootGroup currently holds.
                string pFile = Path.Combine(ApplicationInfo.DataFolderPath, DEFAULT_PROJECTOR_TREE_FILE_NAME);

                //機器登録ツリーファイル
                if (Crypt.IsFilledZeroFile(pFile))
                {
                    Logger.Instance.WriteInfoTrace("Recover projector_tree.xml");
                    // Replaces the shared data access with one bound to this path and built with
                    // different constructor flags; setFile restores the standard instance on the
                    // next Load or Save.
                    _projectorTreeDataAccess = new
                       XmlFileAccess<PJAW.ProjectorInformation.RootGroup>(pFile, false, true);
                    if (_projectorTreeDataAccess != null)
                    {
                        //ツリー情報
                        if (_projectorTreeDataAccess.SetData(_rootGroup))
                        {
                            iRecoveryCount += 1;
                        }
                    }
                }

                //機器登録ツリーバックアップファイル
                string pBakFile = pFile + ".bak";
                // Checked even when the main file was fine, so a damaged backup alone is rewritten
                // too.
                if (Crypt.IsFilledZeroFile(pBakFile))
                {
                    Logger.Instance.WriteInfoTrace("Recover projector_tree.xml.bak");
                    _projectorTreeDataAccess = new
                       XmlFileAccess<PJAW.ProjectorInformation.RootGroup>(pBakFile, false, true);
                    if (_projectorTreeDataAccess != null)
                    {
                        if (_projectorTreeDataAccess.SetData(_rootGroup))
                        {
                            iRecoveryCount += 1;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception stops further recovery, and the count reached so far is returned.
                Logger.Instance.WriteTrace(e);
            }
            return iRecoveryCount;
        }

        /// <summary>
        /// IDによる、全国一覧、からのデバイスの抽出。
        /// 該当するものがなければnullを返す。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TreeNodeBase GetNode(Guid id)
        {
            // Delegates to RootGroup.Find and returns null when no node has that Id; it needs a
            // loaded root.
            return _rootGroup.Find(id);
        }

        /// <summary>
        /// IPアドレスによる、全国一覧、からのデバイスの抽出。
        /// 該当するものがなければnullを返す。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public TreeNodeBase GetNode(string ipAddress)
        {
            return _getNode(ipAddress, _rootGroup);
        }

        private TreeNodeBase _getNode(string ipAddress, TreeNodeBase node)
        {
            TreeNodeBase subNode = null;
            // Depth-first, pre-order search that returns the first device whose IpAddress equals
            // the argument. The string == comparison is ordinal and case-sensitive, so a
            // differently written address is not matched.
            if (((node as DeviceInfoBase)?.IpAddress ?? null) == ipAddress)
            {
                return node;
            }
            else
            {
                // Groups and devices are both descended into, so a device nested at any depth is
                // found.
                foreach (TreeNodeBase sNode in node.SubNodes)
                {
                    subNode = _getNode(ipAddress, sNode);
                    if (subNode != null) return subNode;
                }
            }
            return subNode;
        }

        /// <summary>
        /// グループ情報生成。
        /// </summary>
        /// <param name="name">情報の名前。</param>
        /// <param name="memo">情報のメモ。</param>
        /// <param name="groupInfo">作成されたGroupInfo。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId CreateGroupInfo(string name, string memo, bool isCamera, out GroupInfo groupInfo)
        {
            // Only validates name and memo and builds the object. The group is not in the tree
            // until AddInfo is called with it.
            groupInfo = null;
            ErrorId ret = checkGroupInfo(name, memo);
            if (ret == ErrorId.Success)
            {
                groupInfo = new GroupInfo(name, memo, isCamera);
            }
            return ret;
        }

        /// <summary>
        /// グループ情報(デジタルリンクスイッチャー)生成。
        /// </summary>
        /// <param name="name">情報の名前。</param>
        /// <param name="memo">情報のメモ。</param>
        /// <param name="groupInfo">作成されたGroupInfo。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId CreateGroupInfo(string name, string memo,string ipAddress,int category, out GroupInfo groupInfo)
        {
            // Same name and memo validation as the other overload. The IP address and category are
            // passed to the constructor without being checked here.
            groupInfo = null;
            ErrorId ret = checkGroupInfo(name, memo);
            if (ret == ErrorId.Success)
            {
                groupInfo = new GroupInfo(name, memo, ipAddress, category);
            }
            return ret;
        }

        /// <summary>
        /// 接続テストを実行。
        /// </summary>
        /// <param name="ipaddress">IPアドレス。</param>
        /// <param name="id">プロジェクタに設定されているID。</param>
        /// <param name="password">プロジェクタに設定されているパスワード。</param>
        /// <param name="orgId">確認対象の機器のID。</param>
        /// <returns>処理の結果を表す値。</returns>
        /// <remarks>結果は非同期で通知される。</remarks>
        public ErrorId TestConnection(
            string ipaddress,
            string username, string password,
            string pjlink_password,
            Guid orgId,
            out DeviceInfoBase projectorInfo)
        {
            // Validates first. checkProjectorInfo may rewrite ipaddress through ref, and the
            // duplicate-address search excludes orgId, so retesting a registered device at its own
            // address passes.
            projectorInfo = null;
            ErrorId ret = checkProjectorInfo(ref ipaddress, username, password, pjlink_password, string.Empty, orgId);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            TestConnectionProcess proc;
            // Guid.Empty means a device not yet registered, tested as a plain ProjectorInfo. Any
            // other Id must name a registered device.
            if (Guid.Empty == orgId)
            {
                projectorInfo = new ProjectorInfo(ipaddress, username, password, pjlink_password);
            }
            else
            {
                DeviceInfoBase orgProjectorInfo
                    = RegisteredProjectors.Find(item => item.Id == orgId);
                if (orgProjectorInfo == null)
                {
                    return ErrorId.ErrorNotFoundProjector;
                }
                // Works on a clone, so the registered device keeps its credentials and state until
                // the caller applies the result through ChangeInfo.
                projectorInfo = (DeviceInfoBase)orgProjectorInfo.Clone();
                projectorInfo.IpAddress = ipaddress;
                projectorInfo.UserName = username;
                projectorInfo.Password = password;
                projectorInfo.PJLinkPassword = pjlink_password;
                if (ModelDefinitionType.PjLink == projectorInfo.ModelType)
                {
                    // A PJLink clone is marked unregistered. This makes checkTestConnectResult
                    // skip the model comparison and lets ChangeInfo treat the clone as a
                    // replacement candidate.
                    projectorInfo.IsRegistered = false;
                }
            }
            // The method returns Success as soon as the process is queued; the real outcome
            // arrives through TestConnectionFinished.
            proc = new TestConnectionProcess(projectorInfo, CommProcessType.TestConnection);
            proc.Finished += TestConnectionProcess_Finished;
            PjCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        /// <summary>
        /// 情報登録。
        /// </summary>
        /// <param name="parentId">親ノードのデバイスID。</param>
        /// <param name="node">登録する情報の本体。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId AddInfo(Guid parentId, TreeNodeBase node)
        {

            ErrorId ret;
            // 排他制御
            lock (_lockTree)
            {
                // Validation and insertion share one lock, so no other locked edit can run between
                // the check and the add.
                ret = checkAddInfo(node);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                // Depth is checked only for groups; checkMaxDepth passes devices straight through.
                ret = checkMaxDepth(parentId, node);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                // Inserts the node under its parent, marks it registered and saves the file.
                ret = addInfo(parentId, node, true);
            }
            if (ret == ErrorId.Success)
            {
                // Device initialisation runs after the tree lock is released, holding only the
                // device's lock. It attaches event handlers, refreshes model info, loads histories
                // and loads maintenance settings.
                if (node is DeviceInfoBase)
                {
                    lock (node) { initProjector((DeviceInfoBase)node); }

                    // A device uploads its own Id. A group uploads an empty Guid with the third
                    // flag true, the same call that DeleteInfo and ImportDevice make.
                    SystemManager.Instance.UploadDatabaseSyncRegistrationData(node.Id, false, false);
                }
                else
                {
                    SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, true);
                }
                OnNodeAdded(new ProjectorInformation.NodeEventArgs(node));
            }
            // Validation failures return from inside the lock and are not logged; only the outcome
            // of addInfo reaches this line.
            writeTreeNodeLog(node, string.Format("Add Info ({0})", ret));
            return ret;
        }
        public ErrorId ImportDevice(Guid parentId, string ipAddr, string user, string password, 
            string pjlink_password, string modelName, string deviceName, ClientSoftwareType softwareType,
            string memo1 = "", string memo2 = "")
        {
            // The concrete device type comes from the model name through DefinitionManager. A
            // PJLink device given no name is named after its address.
            DeviceInfoBase device = DefinitionManager.Instance.CreateDeviceInfo(ipAddr, user, password, pjlink_password, modelName);
            device.Name = (ModelDefinitionType.PjLink == device.ModelType && string.IsNullOrEmpty(deviceName)) ? ipAddr : deviceName;
            device.ClientType = softwareType;
            device.Memo = memo1;
            device.Memo2 = memo2;

            ErrorId ret;
            // 排他制御
            lock (_lockTree)
            {
                // Unlike AddInfo there is no depth check, which devices do not need, and no
                // NodeAdded event is raised.
                ret = checkAddInfo(device);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                ret = addInfo(parentId, device, true);
            }
            if (ret == ErrorId.Success)
            {
                // 排他制御
                lock (device) { initProjector(device); }
            }

            // Runs whether or not the import succeeded.
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, true);

            writeTreeNodeLog(device, string.Format("Import Info ({0})", ret));
            return ret;
        }

        /// <summary>
        /// デバイスのアカウント情報のみを変更
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="id"></param>
        /// <param name="password"></param>
        /// <param name="memo1"></param>
        /// <returns></returns>
        public ErrorId ChangeDeviceAccountSetting(Guid targetId,string user, string password, 
            string pjlink_password, string memo1 = "", string memo2 = "")
        {
            ErrorId ret = ErrorId.Success;
            DeviceInfoBase target
                = RegisteredProjectors.Find(item => item.Id == targetId);
            if (target == null)
            {
                ret = ErrorId.ErrorNotFoundDevice;
            }
            else
            {
                // DeviceInfoBase.CheckParam checks the credentials with an empty memo, so the two
                // memo arguments are not part of that check.
                ret = DeviceInfoBase.CheckParam(user, password, pjlink_password, string.Empty);
            }
            if (ret == ErrorId.Success)
            {
                target.UserName = user;
                target.Password = password;
                target.PJLinkPassword = pjlink_password;
                target.Memo = memo1;
                target.Memo2 = memo2;
                // Every successful call sets ClientType to GW_RMC_WEB, whatever it was before.
                target.ClientType = ClientSoftwareType.GW_RMC_WEB;
                // The fields are written directly on the registered device before the save, and
                // the Save result becomes the return value.
                ret = Save();
            }
            // Queued even when the device was not found or validation failed.
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            writeTreeNodeLog(target, string.Format("Change Device Account Setting ({0})", ret));
            return ret;
        }

        /// <summary>
        /// 情報移動。
        /// </summary>
        /// <param name="targetParentId">移動先のノードのデバイスID。</param>
        /// <param name="sourceNodeId">移動対象をしめすノードのデバイスID。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId MoveInfo(Guid targetParentId, Guid sourceNodeId)
        {
            GroupInfo target;
            TreeNodeBase source;
            ErrorId ret;
            // 排他制御
            lock (_lockTree)
            {
                // The lookup and the move both run under the tree lock. checkMoveInfo refuses
                // moving a node into itself or a group into its own subtree.
                ret = checkMoveInfo(targetParentId, sourceNodeId, out target, out source);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                ret = moveInfo(target, source, true);
            }
            if (ret == ErrorId.Success)
            {
                // Fetches the node again through the root, so the event carries the instance now
                // attached to the target group.
                OnNodeMoved(new ProjectorInformation.NodeEventArgs(_rootGroup.Find(source.Id)));
            }
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            writeTreeNodeLog(source, string.Format("Move Info ({0})", ret));

            return ret;
        }

        /// <summary>
        /// 情報削除。
        /// </summary>
        /// <param name="id">削除対象ノードのデバイスID。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId DeleteInfo(Guid id)
        {
            TreeNodeBase info;
            ErrorId ret;
            lock (_lockTree)
            {
                // Looks the node up by Id and refuses a node whose CanDelete is false.
                ret = checkDeleteInfo(id, out info);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                // Detaches the node from its parent and saves.
                ret = deleteInfo(info, true);
            }
            if (ret == ErrorId.Success)
            {
                // Only a device carries per-device data to clear; for a group only the NodeRemoved
                // event follows.
                if (info is DeviceInfoBase)
                {
                    // 排他制御
                    lock (info)
                    {
                        // Delete is the widest clear: histories, maintenance setting, brightness
                        // deterioration log, error list, DIO entries, camera image folders and the
                        // attached-device list all go.
                        clearProjectorInfo((DeviceInfoBase)info, ClearProjectorInfoKind.Delete);
                        // Handlers are detached after the clear, so any recovery events raised
                        // while the error list is cleared can still reach this manager.
                        removeEventHandler((DeviceInfoBase)info);
                    }
                }
                OnNodeRemoved(new ProjectorInformation.NodeEventArgs(info));
            }
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, true);
            writeTreeNodeLog(info, string.Format("Delete Info ({0})", ret));

            return ret;
        }

        /// <summary>
        /// 情報変更。
        /// </summary>
        /// <param name="targetId">更新対象ノードのデバイスID。</param>
        /// <param name="newInfo">更新後のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId ChangeInfo(Guid targetId, TreeNodeBase newInfo)
        {
            ErrorId ret;

            // First path: an unregistered device object, such as the PJLink clone that
            // TestConnection produces, is swapped in as a new object instead of being copied field
            // by field.
            if (newInfo is DeviceInfoBase &&                        // 未登録のデバイス
                !((DeviceInfoBase)newInfo).IsRegistered)
            {
                DeviceInfoBase target                               // 変更対象デバイス
                    = RegisteredProjectors.Find(item => item.Id == targetId);
                if (target == null)
                {
                    return ErrorId.ErrorNotFoundDevice;
                }
                
                // A swap happens when the registered device is PJLink, or when it is Unknown and
                // the new object is EWS. Any other unregistered object falls through to the
                // ordinary change below.
                if (ModelDefinitionType.PjLink == target.ModelType ||
                    // EWSの同型への差し替えを除く
                    (ModelDefinitionType.Unknown == target.ModelType &&
                     ModelDefinitionType.Ews == ((DeviceInfoBase)newInfo).ModelType))
                {
                    // The replacement keeps the old Id and attached devices. ModelPromoted clears
                    // only the history stores and maintenance setting of that Id, and the setting
                    // is rebuilt for the new object.
                    ret = updateDefferentDeviceInfo(target, (DeviceInfoBase)newInfo, ClearProjectorInfoKind.ModelPromoted);
                    if (ret == ErrorId.Success)
                    {
                        OnNodeChanged(new ProjectorInformation.NodeEventArgs(_rootGroup.Find(target.Id)));
                    }
                    SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
                    writeTreeNodeLog(newInfo, string.Format("Change Info ({0})", ret));

                    return ret;
                }
            }

            // Variable used as work.
            TreeNodeBase oldInfo = null;

            // 排他制御
            lock (_lockTree)
            {
                // checkChangeInfo finds the node, requires both objects to be of the same kind,
                // validates the new values, and applies the license cap when the client type gains
                // GW_CLIENT.
                ret = checkChangeInfo(targetId, newInfo, out oldInfo);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }

                //排他処理追加
                lock (oldInfo)
                {
                    // A change of BuildVersion triggers a refresh of model info and the
                    // maintenance setting before the fields are copied. checkChangeInfo has
                    // already ensured newInfo is a device whenever oldInfo is one, so the cast
                    // holds.
                    bool InitializeFlag = oldInfo is DeviceInfoBase && ((DeviceInfoBase)oldInfo).ModelInformation.BuildVersion != ((DeviceInfoBase)newInfo).ModelInformation.BuildVersion;
                    if (InitializeFlag)
                    {
                        DeviceInfoBase oldDeviceInfo = oldInfo as DeviceInfoBase;
                        DefinitionManager.Instance.RefreshModelInfo(oldDeviceInfo);
                        //メンテナンス設定を更新
                        MaintenanceSettingManager.Instance.UpdateSetting(oldDeviceInfo.Id, oldDeviceInfo.ModelInformation);
                        //メンテナンス設定を反映
                        oldDeviceInfo.SetMaintenanceSetting(MaintenanceSettingManager.Instance.GetSetting(oldDeviceInfo.Id));
                    }
                    // Copies the new values onto the existing node object, which keeps its
                    // identity, then saves.
                    ret = changeInfo(oldInfo, newInfo, true);
                }
            }
            if (ret == ErrorId.Success)
            {
                //HACK 本来保存すべき一部要素にしか有効ではない部分があるので、既存でリネームする
                if (oldInfo is DeviceInfoBase)
                {
                    // Power and connect status are taken from the submitted object. An OK connect
                    // status also clears the device's connection warning.
                    var deviceBase = oldInfo as DeviceInfoBase;
                    lock (oldInfo)
                    {
                        deviceBase.Status.PowerStatus = ((DeviceInfoBase)newInfo).Status.PowerStatus;
                        deviceBase.Status.ConnectStatus = ((DeviceInfoBase)newInfo).Status.ConnectStatus;
                        if (deviceBase.ConnectStatus == ProjectorConnectStatus.OK)
                        {
                            deviceBase.ResetConnectWarning();
                        }
                    }
                    //接続に成功した時に通知メールを送信する場合があります。
                    //詳細は、IsExistWarningを参照してください。
                    if (!deviceBase.IsExistWarning && !SystemManager.Instance.IsAllProjectorUpdateRunning)
                    {
                        // Pending notifications are sent at once when the device now has no
                        // warning and no all-device update is running. During such an update, the
                        // update-finished handler sends them instead.
                        _notifyManager.Execute();
                    }
                }
                OnNodeChanged(new ProjectorInformation.NodeEventArgs(_rootGroup.Find(oldInfo.Id)));
            }
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            writeTreeNodeLog(newInfo, string.Format("Change Info ({0})", ret));

            return ret;
        }

        /// <summary>
        /// 既存プロジェクター情報を、型が違うプロジェクター情報と入れ替える
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="ipAddr"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <param name="modelName"></param>
        /// <param name="serial"></param>
        /// <param name="memo"></param>
        /// <param name="memo2"></param>
        /// <returns></returns>
        public ErrorId UpdateDifferentDeviceInfo(Guid targetId, string ipAddr, string user, string password,
            string pjlink_password, string modelName, string deviceName, string memo1, string memo2)
        {
            // A model name is required because the new device object is built from it; an empty
            // one is reported as ErrInternal.
            if (string.IsNullOrEmpty(modelName))
            {
                return ErrorId.ErrInternal;
            }

            DeviceInfoBase target                               // デバイス変更対象デバイス
                = RegisteredProjectors.Find(item => item.Id == targetId);
            if (target == null)
            {
                return ErrorId.ErrorNotFoundDevice;
            }

            DeviceInfoBase device = DefinitionManager.Instance.CreateDeviceInfo(ipAddr, user, password, pjlink_password, modelName);
            // Swapping to a PJLink device is refused; this path only moves a device to a different
            // non-PJLink type.
            if (ModelDefinitionType.PjLink == device.ModelType)
            {
                return ErrorId.ErrorCanNotChangePjlinkDevice;
            }

            device.Name = deviceName;
            device.Memo = memo1;
            device.Memo2 = memo2;
            // The client type is copied from the device being replaced, so checkChangeInfo's
            // license cap, which applies only when GW_CLIENT is gained, is not triggered here.
            device.ClientType = target.ClientType;

            // DifferentDevice clears the Id's histories, maintenance setting, error list, mail
            // history and system log, resets DIO entries, and keeps the attached devices.
            ErrorId ret = updateDefferentDeviceInfo(target, device, ClearProjectorInfoKind.DifferentDevice);
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);

            writeTreeNodeLog(device, string.Format("Update Defferent Device Info ({0})", ret));

            return ret;
        }

        /// <summary>
        /// 既存プロジェクター情報を、型が違うプロジェクター情報と入れ替える
        /// </summary>
        /// <param name="oldDevice"></param>
        /// <param name="newDevice"></param>
        /// <param name="clearKind"></param>
        /// <returns></returns>
        private ErrorId updateDefferentDeviceInfo(DeviceInfoBase oldDevice, DeviceInfoBase newDevice, ClearProjectorInfoKind clearKind)
        {

            // Used by ChangeInfo, UpdateDifferentDeviceInfo, initProjector and the
            // ReplaceTreeRequest handler; a null on either side is ErrInternal.
            if (oldDevice == null || newDevice == null)
            {
                return ErrorId.ErrInternal;
            }

            ErrorId ret;

            // 排他制御
            lock (_lockTree)
            {

                TreeNodeBase info;
                // The replacement must pass the same checks as an ordinary change. oldDevice.Id is
                // the target, so the device's own address does not count as a duplicate.
                ret = checkChangeInfo(oldDevice.Id, newDevice, out info); // 更新デバイスと更新対象ノードの整合性チェック
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                // The node found by Id must be the very object passed in; a stale reference to an
                // object no longer in the tree gives ErrInternal.
                if ((info != oldDevice))
                {
                    return ErrorId.ErrInternal;
                }

                // IDは更新前データを利用
                newDevice.Id = oldDevice.Id;
                // 逆引き設定は更新前データを利用
                newDevice.AroundDeviceInfos = oldDevice.AroundDeviceInfos;
                // Models with hot-plug control keep the old no-signal control mode; other models
                // take whatever the new object carries.
                if (true == newDevice.ModelInformation?.SupportsHotPlugControl)
                {
                    newDevice.Setting.NoSignalControl = oldDevice.Setting.NoSignalControl; // NoSignalControlを変更しない
                }

                // Removes the old object from its parent, adds the new one, marks it registered,
                // attaches its handlers and saves, all still under the tree lock.
                ret = replaceInfo(oldDevice, newDevice, true);
            }
            if (ret == ErrorId.Success)
            {
                // Order matters. clearProjectorInfo deletes the maintenance setting and histories
                // stored under the shared Id, and loadMaintenanceSetting then rebuilds the setting
                // for the new object. Reversing the two would delete the setting just built.
                lock (oldDevice)
                {
                    clearProjectorInfo(oldDevice, clearKind);
                    // The old object stops forwarding errors here; the new one already received
                    // handlers from replaceInfo.
                    removeEventHandler(oldDevice);

                    lock (newDevice) { loadMaintenanceSetting(newDevice); }

                    // Raised on the old object after the new object is already in the tree under
                    // the same Id.
                    oldDevice.RaiseModelInfoChangedEvent(this);
                }
            }               
            return ret;
        }

        /// <summary>
        /// デバイス設定を変更する
        /// </summary>
        /// <param name="targetId">対象デバイスId</param>
        /// <param name="setting">デバイス設定</param>
        /// <returns></returns>
        public ErrorId ChangeDeviceSetting(Guid targetId, DeviceSetting setting)
        {
            // Searches all nodes and then casts, so an Id that belongs to a group also gives
            // ErrorNotFoundDevice.
            var target
                = this.RegisteredNodes.Find(item => item.Id == targetId) as DeviceInfoBase;
            if (target == null)
            {
                return ErrorId.ErrorNotFoundDevice;
            }
            // Replaces the setting object as a whole, with no validation and no lock, then saves.
            target.Setting = setting;
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }

        /// <summary>
        /// デバイスが通信中かどうか。
        /// </summary>
        /// <param name="projectorId">プロジェクタのId。</param>
        /// <returns>処理の結果を表す値。</returns>
        public bool IsCommunicateDevice(Guid deviceId)
        {
            return PjCommunicateManager.Instance.IsCommunicateDevice(deviceId);
        }

        /// <summary>
        /// プロジェクタに値を要求する。
        /// </summary>
        /// <param name="projectorId">プロジェクタのId。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId UpdateStatus(Guid projectorId)
        {
            // Manual refresh of one device. It returns once the process is queued, not when the
            // device has answered.
            DeviceInfoBase pInfo
                = _rootGroup.Find(projectorId) as DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            UpdateInfoProcess proc;
            // Demo mode applies the stored parts history first and uses a demo process in place of
            // the network one.
            if (ApplicationMode.Demo == ApplicationInfo.Mode)
            {
                //デモ機用の設定情報を取得
                LoadAllPartsUsedTime(pInfo.Id);
                proc = new UpdateInfoProcessForDemo(pInfo, CommProcessType.ManualUpdate);
            }
            else
            {
                // Clears any aborted flag left by an earlier update before the manual one is
                // queued; the overload with a callback does not clear it.
                pInfo.IsAbortedUpdate = false;
                proc = new UpdateInfoProcess(pInfo, CommProcessType.ManualUpdate);
            }
            // The queue result is ignored here, while the overload with a callback reports a
            // refused enqueue as ErrUnknown.
            PjCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        /// <summary>
        /// プロジェクタに値を要求する。
        /// </summary>
        /// <param name="projectorId">プロジェクタのId。</param>
        /// <param name="finishedEvent">コマンドプロセスの</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId UpdateStatus(Guid projectorId, CommunicateProcessBase.ProcessFinishedEventHandler finishedEvent)
        {

            DeviceInfoBase pInfo
                = _rootGroup.Find(projectorId) as DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            UpdateInfoProcess proc;
            if (ApplicationMode.Demo == ApplicationInfo.Mode)
            {
                //デモ機用の設定情報を取得
                LoadAllPartsUsedTime(pInfo.Id);
                proc = new UpdateInfoProcessForDemo(pInfo, CommProcessType.ManualUpdate);
            }
            else
            {
                proc = new UpdateInfoProcess(pInfo, CommProcessType.ManualUpdate);
                // The callback is attached only to the real process; in Demo mode it is never
                // called.
                proc.Finished += finishedEvent;
            }
            if (false == PjCommunicateManager.Instance.EnQueue(proc))
            {
                return ErrorId.ErrUnknown;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// デジタルリンクスイッチャーグループ内のデジタルリンクスイッチャーに値を要求する。
        /// </summary>
        /// <param name="projectorId"></param>
        /// <param name="digitalLinkId"></param>
        /// <returns></returns>
        public ErrorId UpdateDigitalLinkStatus(Guid projectorId, Guid digitalLinkId)
        {
            DeviceInfoBase projector
                = _rootGroup.Find(projectorId) as DeviceInfoBase;
            if (projector == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            // The switcher must be attached to the given projector. A missing list, a missing Id
            // and an object of another type all give ErrorNotFoundDigitalLinkSwitcher.
            List<AroundDeviceInfoBase> digitalLinkList = projector.AroundDeviceInfos.GetDeviceList(AroundDeviceType.DigitalLink);
            if (digitalLinkList == null)
            {
                return ErrorId.ErrorNotFoundDigitalLinkSwitcher;
            }

            AroundDeviceInfoBase digitallinkBase = digitalLinkList.Find(item => item.Id == digitalLinkId);
            if (digitallinkBase == null)
            {
                return ErrorId.ErrorNotFoundDigitalLinkSwitcher;
            }

            DigitalLinkSwitcherInfo digitalLink = digitallinkBase as DigitalLinkSwitcherInfo;
            if (digitalLink == null)
            {
                return ErrorId.ErrorNotFoundDigitalLinkSwitcher;
            }

            // Demo mode returns Success without queuing anything.
            if (ApplicationMode.Demo != ApplicationInfo.Mode)
            {
                 DigitalLinkSwitcherUpdateInfoProcess proc = new DigitalLinkSwitcherUpdateInfoProcess(digitalLink, DigitalLinkSwitcherCommProcessType.Manual);
                 DigitalLinkSwitcherCommunicateManager.Instance.EnQueue(proc);
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 消耗部品の使用時間をリセットする（予防保全判定の起点）
        /// </summary>
        /// <param name="projectorId">プロジェクタのId。</param>
        /// <param name="partsDefId">パーツ定義ID。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId ResetPartsUsedtime(Guid projectorId, string partsDefId)
        {
            DeviceInfoBase pInfo = _rootGroup.Find(projectorId) as DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            // Refused while the connect status is DifferentProjector, the same rule
            // SetMaintenanceSetting applies.
            if (pInfo.ConnectStatus == ProjectorConnectStatus.DifferentProjector)
            {
                return ErrorId.ErrorDifferentDevice;
            }

            ErrorId ret;
            // 排他制御
            lock (pInfo)
            {
                // The part is found by definition Id among the pre-warning parts. An unknown Id
                // returns ErrorNotFoundProjector, the same code as a missing device.
                PreWarningPartsData parts = pInfo.PreWarningPartsDataList.Find(item => item.PartsDefId.Equals(partsDefId));
                if (parts == null)
                {
                    return ErrorId.ErrorNotFoundProjector;
                }
                // The part's current TotalUseHour is handed to the history reset as the value at
                // the moment of reset.
                ret = UsedTimeHistoryManager.Instance.Reset(projectorId, partsDefId, parts.TotalUseHour, true);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                // Pre-warning flags are recomputed under the same device lock, before PartsReset
                // is raised.
                ret = new PreWarningCalculator().Calculate(pInfo, false);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
            }

            OnPartsReset(new EventArgs());

            return ret;
        }

        /// <summary>
        /// プロジェクタの消耗部品使用時間を更新する
        /// </summary>
        /// <param name="projectorId"></param>
        /// <returns></returns>
        public ErrorId LoadAllPartsUsedTime(Guid projectorId)
        {
            DeviceInfoBase pInfo = _rootGroup.Find(projectorId) as DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            // A null history is an error; a history that exists is applied as it is.
            UsedTimeHistoryList history = UsedTimeHistoryManager.Instance.GetHistory(projectorId);
            if (null == history)
            {
                return ErrorId.ErrorFailedGetUsedTimeHistoryData;
            }

            // 先に、使用時間の反映。
            pInfo.UpdateUsedTimeValue(history);

            // 通信系のプロセスでは、予防処理はしない仕様なので、ここで直接実行。
            // デモ機は、初期ロード時に履歴には出るが、プロジェクタ情報は受け取ってないので、計算させると、ALLずる転ばしになってしまう。
            ErrorId ret = ErrorId.Success;
            if (ApplicationMode.Demo != ApplicationInfo.Mode)
            {
                ret = new PreWarningCalculator().Calculate(pInfo, false);
            }
            return ret;
        }

        /// <summary>
        /// IPマルチキャスト監視の開始時ハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void PjMonitor_AllProjectorUpdateStarted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// IPマルチキャスト監視の終了時ハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void PjMonitor_AllProjectorUpdateFinished(object sender, EventArgs e)
        {
            //DB更新通知
            NotifyAllProjectorUpdateinfoFinished();

            //ErrorIDの登録DB更新通知
            ErrorLogManager.Instance.Execute(_rootGroup);

            //エラーイベントの発生。
            _notifyManager.Execute();

            //残量メール判定
            try
            {
                // The disk check runs last. Upload (unless cancelled), error-log reconciliation
                // and notification have already run above, and any exception here is logged.
                GwSettingManager manager = new GwSettingManager();
                // Only a server DestinationType of "1" triggers the disk check; the server info is
                // read again on each update finish.
                if (manager.GetServerInfo(false).DestinationType == "1")
                { //ターミナルではない
                    // CheckRemainingCapacity queues a capacity item whenever its save-path file
                    // exists; the remaining-capacity notice is sent only when it returns true.
                    if (CheckRemainingCapacity())
                    {
                        //Noticeの発生
                        _notifyManager.ExecuteRemainigNotify();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteTrace(ex);
            }
        }

        /// <summary>
        /// デバイスエラー情報を作成。
        /// </summary>
        /// <param name="pJList">デバイスの一覧。</param>
        /// <param name="incidentInfoList">追加エラー情報リスト。</param>
        /// <returns>デバイスエラー情報のリスト。</returns>
        public List<DeviceErrorStatus> CreateDeviceErrorStatusList(List<string> pJList, List<IncidentInfo> incidentInfoList)
        {
            List<DeviceErrorStatus> newDeviceErrorStatusList = new List<DeviceErrorStatus>();

            try
            {
                /// 発生日時
                DateTime occurredDateTime = DateTime.Now;
                /// メール送信先デバイスに割り当てる装置のIPアドレス
                string sendMailIp = String.Empty;
                /// 監視対象装置リスト
                List<DeviceInfoBase> monitorPjList = new List<DeviceInfoBase>(RegisteredProjectors);

                // pJList holds IP strings. Addresses of unregistered devices are skipped, and the
                // first registered one becomes the device that incidents without their own target
                // are assigned to.
                foreach (string stIp in pJList)
                {
                    /// 選択されているデバイスのみを対象にする
                    if (monitorPjList.Exists(n => n.IpAddress == stIp) == false)
                    {
                        /// 監視対象外の装置の場合は、次の処理へ行く
                        continue;
                    }
                    // Set once, from the first registered address in pJList order.
                    if (sendMailIp == String.Empty)
                    {
                        sendMailIp = stIp;
                    }

                    /// 監視対象の取得した情報ファイルの読取を行う
                    foreach (IncidentInfo incidentInfo in incidentInfoList)
                    {
                        bool targetPasss = false;
                        // Asset-format incidents carry their own target: a blank one is filled
                        // with the first registered address, and the incident is matched against
                        // the current address. Every other incident is attributed to the first
                        // registered address, on that address's pass only. Example: with
                        // registered addresses A then B, a non-asset incident is added for A when
                        // stIp is A and skipped when stIp is B.
                        if (incidentInfo.EquipmentType == (int)EquipmentTypes.FORMAT_ASSET)
                        {
                            if (String.IsNullOrEmpty(incidentInfo.Equipment))
                            {
                                // The assignment changes the caller's IncidentInfo object, so the
                                // filled address stays for later passes and after the call.
                                incidentInfo.Equipment = sendMailIp;
                            }
                            if (stIp == incidentInfo.Equipment)
                            {
                                targetPasss = true;
                            }
                        }
                        else
                        {
                            if (stIp == sendMailIp)
                            {
                                incidentInfo.Equipment = sendMailIp;
                                targetPasss = true;
                            }
                        }

                        if (targetPasss == true && !String.IsNullOrEmpty(incidentInfo.Equipment))
                        {
                            //エラー情報作成
                            List<ErrorStatus> errStatusList = new List<ErrorStatus>();
                            foreach (string strErroCode in incidentInfo.ErrorCode)
                            {
                                ErrorType pType = ErrorType.None;
                                string messageId = string.Empty;
                                List<string> procMessageIdList = new List<string>();
                                // int.Parse throws on a non-numeric code; the outer catch logs it,
                                // and the list built so far is returned.
                                int errId = int.Parse(strErroCode);
                                // Codes the calibration result manager does not recognise are
                                // dropped without an error.
                                if (CukAdjustmentResultManager.Instance.GetErrorWarningInfoFromCukErrorID(errId, ref pType, ref messageId, ref procMessageIdList) == ErrorId.Success)
                                {
                                    ErrorStatus errStatus = new ErrorStatus(pType, messageId, procMessageIdList);
                                    errStatusList.Add(errStatus);
                                }

                            }
                            //エラー情報が存在した場合
                            if (errStatusList.Count() > 0)
                            {
                                //エラー情報リストに、エラー機器に該当するものがある場合
                                DeviceErrorStatus existingDeviceErrInfo = newDeviceErrorStatusList.Find(n => n.Projector.IpAddress == incidentInfo.Equipment);
                                if (existingDeviceErrInfo != null)
                                {
                                    /// エラー情報リストに、エラー情報リストのエラー情報が
                                    /// 存在しない場合は、エラー情報リストに追加する
                                    foreach (ErrorStatus errStatus in errStatusList)
                                    {
                                        // An existing entry for the address gains only statuses
                                        // whose DetailMessageId it does not already hold, so the
                                        // same code reported by two incidents appears once.
                                        if (existingDeviceErrInfo.ErrorStatusList.Find(n => n.DetailMessageId == errStatus.DetailMessageId) == null)
                                        {
                                            existingDeviceErrInfo.ErrorStatusList.Add(errStatus);
                                        }
                                    }
                                }
                                else
                                {
                                    /// エラー情報リストに、エラー機器に該当するものがない場合
                                    DeviceErrorStatus newDevErrInfo = new DeviceErrorStatus();

                                    /// エラー情報リストに追加する
                                    newDevErrInfo.Projector = monitorPjList.Find(n => n.IpAddress == incidentInfo.Equipment);
                                    // All entries of one call share the single timestamp taken at
                                    // the start.
                                    newDevErrInfo.OccurredDateTime = occurredDateTime;
                                    newDevErrInfo.ErrorStatusList = errStatusList;
                                    newDeviceErrorStatusList.Add(newDevErrInfo);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace(e);
            }

            return newDeviceErrorStatusList;
        }

        /// <summary>
        /// デバイスエラー情報をエラーログDBに追加する
        /// </summary>
        /// <param name="deviceErrorStatusList">デバイスエラー情報リスト。</param>
        /// <returns>処理の結果を表す値。</returns>
        public int RegisterCUKAdjustmentResultToErrorLog(List<DeviceErrorStatus> deviceErrorStatusList)
        {
            int count = 0;
            try
            {
                // Returns how many entries were added before the first exception, which ends the
                // loop.
                foreach (DeviceErrorStatus deviceErrorStatus in deviceErrorStatusList)
                {
                    // The parent group is looked up by the device's ParentId, so the log records
                    // the group alongside the device.
                    ErrorLogManager.Instance.AddRange(deviceErrorStatus.OccurredDateTime,
                                                      deviceErrorStatus.Projector,
                                                      _rootGroup.Find(deviceErrorStatus.Projector.ParentId),
                                                      deviceErrorStatus.ErrorStatusList);
                    ++count;
                }
            }
            catch(Exception e)
            {
                Logger.Instance.WriteTrace(e);
            }
            return count;
        }

        /// <summary>
        /// プロジェクタの部品のメンテナンス設定を変更。（保守判定での再計算はしない）
        /// </summary>
        /// <param name="deviceId">デバイスID。</param>
        /// <param name="setting">メンテナンス設定変更リスト。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId SetMaintenanceSetting(Guid deviceId, List<PartsMaintenanceSetting> changePartsList)
        {
            DeviceInfoBase pInfo = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            if (pInfo.ConnectStatus == ProjectorConnectStatus.DifferentProjector)
            {
                return ErrorId.ErrorDifferentDevice;
            }

            // 排他制御
            lock (pInfo)
            {
                // Stores the changed parts through MaintenanceSettingManager, then applies the
                // whole stored setting to the device without a pre-warning recalculation. The
                // manager's result is returned even on failure, after the device has been
                // refreshed.
                ErrorId ret = MaintenanceSettingManager.Instance.SetSetting(deviceId, changePartsList);
                setMaintenanceSetting(pInfo);
                SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
                return ret;
            }
        }

        /// <summary>
        /// クライアント側に渡す専用の情報取得処理.
        /// </summary>
        /// <param name="client_type"></param>
        /// <returns></returns>
        public RemoteTreeNode GetProjectorTree(ClientSoftwareType client_type)
        {
            // Builds a parallel tree of RemoteTreeNode copies with an icon name per node. The live
            // tree is walked without taking _lockTree.
            TreeNodeBase source_tree = this.ProjectorTree;
            RemoteTreeNode root = new RemoteTreeNode(source_tree);
            root.IconId = getNodeImage(source_tree);

            setTreeNode(client_type, root, source_tree);

            return root;
        }

        /// <summary>
        /// クライアント側に渡す専用の情報取得処理.
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public RemoteProjectorInfo GetProjector(Guid deviceId)
        {
            try
            {
                // Guid.Empty, an unknown Id, a group Id and any exception all end in
                // NotFoundProjectorValue.
                if (deviceId != Guid.Empty)
                {
                    TreeNodeBase device = this.GetNode(deviceId);
                    if (device != null && (device is DeviceInfoBase))
                    {
                        DeviceInfoBase device_info = (device as DeviceInfoBase);
                        RemoteProjectorInfo remote_info = new RemoteProjectorInfo(device_info);
                        remote_info.IconId = this.getNodeImage(device_info);

                        //デモ機はポーリングからの設定した値が消耗部品使用時間(BackupUsedTime)に反映されていないので
                        //仕方ない措置として、MainVersionとTotalUsedTimeをRemoteProjectorInfoクラスのプロパティとなるように
                        //装置情報データベースより取得した情報で無理やり対応させておく
                        //互換性維持のため、型をストリングで持たせているdouble型で持たせsリシリアライズ、デシリアライズ処理の中
                        //string型への詰め替えを行なっている
                        if (remote_info.MainVersion == "---" && remote_info.BackupMainVersion != null && remote_info.BackupMainVersion != "---")
                        {
                            // The placeholder "---" is replaced by the backup main version when a
                            // real one exists.
                            remote_info.MainVersion = remote_info.BackupMainVersion;
                        }
                        // A backup total of 0 counts as absent. Any other value is formatted with
                        // the ja-JP culture, as the fan rpm text is.
                        if (remote_info.TotalUsedTime == "---" && remote_info.BackupTotalUsedTime != 0)
                        {
                            remote_info.TotalUsedTime = remote_info.BackupTotalUsedTime.ToString(new CultureInfo("ja-JP"));
                        }

                        //接続失敗時は他のデータはリセットしておく
                        if (device_info.ConnectStatus != ProjectorConnectStatus.OK || device_info.ModelType == ModelDefinitionType.PjLink)
                        {
                            // Devices that are not connected OK, and PJLink devices in any state,
                            // keep only connect status and serial number after Clear.
                            remote_info.Clear();             // クリア
                            remote_info.ConnectStatus = device_info.ConnectStatus;
                            remote_info.SerialNumber = device_info.SerialNumber;
                        }
                        else
                        {
                            // Lamps 1 to 4 are always filled, each with its own existence flag, so
                            // a client can tell a missing lamp from a lamp that is off.
                            remote_info.Lamp1 = getLampInfo(device_info, 1);
                            remote_info.Lamp2 = getLampInfo(device_info, 2);
                            remote_info.Lamp3 = getLampInfo(device_info, 3);
                            remote_info.Lamp4 = getLampInfo(device_info, 4);
                            remote_info.Shutter = getShutter(device_info);
                            remote_info.PowerStatusString = getPowerStatus(device_info);
                            remote_info.LampSelect = getLampSelect(device_info);

                            // These helpers append to the lists remote_info already holds rather
                            // than replacing them.
                            setFanParts(remote_info.FanParts, device_info);
                            setTemperature(remote_info.Temperature, device_info);
                            setDayUsed(remote_info.DayUsed, remote_info.MAX_DAY_USE_TIME, device_info);
                            setFilterInfo(remote_info.Filter, device_info);
                        }

                        return remote_info;
                    }
                }
            }
            catch
            {
            }

            return NotFoundProjectorValue();
        }

        private string getNodeImage(TreeNodeBase node)
        {
            // Devices are checked first, then RootGroup before GroupInfo, so the root always gets
            // the plain group icon.
            if (node is DeviceInfoBase)
            {
                return getProjectorNodeImage((DeviceInfoBase)node);
            }
            if (node is RootGroup)
            {
                return "Group";
            }
            if (node is GroupInfo)
            {
                if (((GroupInfo)node).IsCamera)
                {
                    return "Camera2";
                }
                else
                {
                    return "Group";
                }
            }
            // Any other node type gets an empty icon name.
            return "";
        }

        /// <summary>
        /// プロジェクターのアイコン名を変更する。
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        private string getProjectorNodeImage(DeviceInfoBase prjInfo)
        {
            // Connection problems override the model icon: NG and DifferentProjector return fixed
            // names.
            switch (prjInfo.ConnectStatus)
            {
                case ProjectorConnectStatus.NG:
                    return "NetworkError";
                case ProjectorConnectStatus.DifferentProjector:
                    return "DifferentProjector";
                default:
                    break;
            }

            // その他の条件は、アイコン名作成
            try
            {
                string baseName = ICON_BASENAME[(int)Category.CategoryType.Projector];
                int cateNumber = (int)Category.CategoryType.Projector;
                // PJLink devices take their category from a system-wide setting, other devices
                // from their model definition. A missing definition throws into the catch and
                // yields DEFAULT_ICON_NAME.
                int iconNumber = (ModelDefinitionType.PjLink == prjInfo.ModelType) ? SystemManager.Instance.GetPjLinkCategoryNumber() : prjInfo.ModelInformation.Category.Number;
                // Projector numbers are used as they are and flat-panel numbers drop 1000, so a
                // flat-panel category 1004 gives FlatPanel4. A number in neither range keeps the
                // Projector prefix and the Projector enum's own number.
                if (Category.IsProjectorNumber(iconNumber))
                {
                    baseName = ICON_BASENAME[(int)Category.CategoryType.Projector];
                    cateNumber = iconNumber;
                }
                else if (Category.IsFlatPanelNumber(iconNumber))
                {
                    baseName = ICON_BASENAME[(int)Category.CategoryType.FlatPanel];
                    cateNumber = iconNumber - 1000;
                }
                return string.Format("{0}{1}", baseName, cateNumber);
            }
            catch
            {
            }

            return DEFAULT_ICON_NAME;
        }

        private LampStatus getLampInfo(DeviceInfoBase device, int lampNumber)
        {
            // The parallel arrays are indexed by lampNumber - 1, so only 1 to 4 are valid. Any
            // other number throws, and GetProjector's catch turns that into the not-found result.
            bool[] existLamps = new bool[] { device.IsExistLamp1, device.IsExistLamp2, device.IsExistLamp3, device.IsExistLamp4 };
            bool[] onLamps = new bool[] { device.IsLamp1On, device.IsLamp2On, device.IsLamp3On, device.IsLamp4On };
            double?[] warnTime = new double?[] { device.Lamp1WarnTime, device.Lamp2WarnTime, device.Lamp3WarnTime, device.Lamp4WarnTime };
            double?[] shutTime = new double?[] { device.Lamp1ShutTime, device.Lamp2ShutTime, device.Lamp3ShutTime, device.Lamp4ShutTime };

            ProjectorInternalData[] lamp_total_time_list = new ProjectorInternalData[4]
            {
                device.GetDefinedPartsData(InternalDataId._200_LampTotalTime1),
                device.GetDefinedPartsData(InternalDataId._201_LampTotalTime2),
                device.GetDefinedPartsData(InternalDataId._202_LampTotalTime3),
                device.GetDefinedPartsData(InternalDataId._202_LampTotalTime4)
            };

            ProjectorInternalData[] lamp_usedTimelist = new ProjectorInternalData[4]
            {
                device.GetAvailablePartsData(InternalDataId._200_LampTotalTime1),
                device.GetAvailablePartsData(InternalDataId._201_LampTotalTime2),
                device.GetAvailablePartsData(InternalDataId._202_LampTotalTime3),
                device.GetAvailablePartsData(InternalDataId._202_LampTotalTime4)
            };

            int number = lampNumber - 1;
            var value = new LampStatus();
            value.IsExist = existLamps[number];
            value.IsOn = onLamps[number];
            // Time is the defined total for the lamp, or -1 when the model does not define that
            // data.
            value.Time = lamp_total_time_list[number]?.ToDoubleValue() ?? -1;

            // Validity counts only when the available parts data is pre-warning data with a valid
            // value.
            var preData = lamp_usedTimelist[number] as PreWarningPartsData;
            bool isValueValid = preData?.IsValueValid ?? false;
            // Thresholds are sent for PJLink models, for models that report warn and shut times,
            // or when the lamp's pre-warning value is valid, with missing times becoming -1.
            // Otherwise Threshold is null and the client has no limits to draw.
            if (device.ModelInformation.IsPjLinkModel || device.ModelInformation.SupportsLampWarnShutTime || isValueValid)
            {
                value.Threshold.Warning = warnTime[number] ?? -1;
                value.Threshold.Error = shutTime[number] ?? -1;
            }
            else
            {
                value.Threshold = null;
            }
            return value;
        }

        private string getShutter(DeviceInfoBase pj)
        {
            // The resource key is the enum name behind a prefix, and an empty lookup result is
            // shown as "---"; getPowerStatus follows the same rule.
            string status = Resource.ResourceManager.Instance.GetString("ProjectorAvMuteStatus." + pj.AvMuteStatus.ToString());
            if ("" == status)
            {
                return "---";
            }
            return status;
        }

        private string getPowerStatus(DeviceInfoBase pj)
        {
            string status = Resource.ResourceManager.Instance.GetString("ProjectorPowerStatus." + pj.PowerStatus.ToString());
            if ("" == status)
            {
                return "---";
            }
            return status;
        }

        private string getLampSelect(DeviceInfoBase pj)
        {
            // Unlike the two helpers above, the lamp mode string itself is the resource key.
            string status = Resource.ResourceManager.Instance.GetString(pj.LampMode);
            if ("" == status)
            {
                return "---";
            }
            return status;
        }

        private void setFanParts(List<FanParts> FanPartsList, DeviceInfoBase pj)
        {
            // Each fan data class maps differently. Standard fans send voltage, a warning
            // threshold and a chart ceiling; simple fans send rpm limits with -1 for live and
            // target rpm; self-bit fans put the rpm into the Voltage text. Data of any other type
            // is skipped.
            foreach (ProjectorInternalData partsData in pj.GetFanPartsData())
            {

                if (partsData is FanPartsData)        //ファン関連情報 CUK系の装置
                {
                    var partsMaster = partsData as FanPartsData;
                    var value = new FanParts();
                    value.PartsId = partsMaster.PartsId;
                    value.Name = Resource.ResourceManager.Instance.GetPartsName(partsMaster.PartsId);
                    value.Voltage = partsMaster.DoubleValueStr;
                    value.Threshold.Warning = partsMaster.Threshold;
                    // The error slot holds a chart ceiling from getVoltageMaxValue, not a limit
                    // reported by the device.
                    value.Threshold.Error = getVoltageMaxValue(partsMaster.Threshold);
                    value.Status = convertFanStatus(partsMaster.Status);
                    value.Rpm = partsMaster.Rpm;
                    value.FanPartsType = FanParts.FanPartsDataType.Standard;
                    value.TargetRpm = partsMaster.TargetRpm;

                    FanPartsList.Add(value);
                }
                else if (partsData is SimpleFanPartsData) //ファン関連情報 第四世代以降
                {
                    var partsMaster = partsData as SimpleFanPartsData;
                    var value = new FanParts();
                    value.PartsId = partsMaster.PartsId;
                    value.Name = Resource.ResourceManager.Instance.GetPartsName(partsMaster.PartsId);
                    value.Voltage = partsMaster.DoubleValueStr;
                    value.Threshold.Warning = partsMaster.WarningRpm;
                    value.Threshold.Error = partsMaster.RatedRpm;
                    value.Status = convertFanStatus(partsMaster.Status);
                    value.Rpm = -1;
                    value.FanPartsType = FanParts.FanPartsDataType.Simple;
                    value.TargetRpm = -1;

                    FanPartsList.Add(value);
                }
                else if (partsData is SelfBitFanPartsData) //ファン関連情報 自己ビットON
                {
                    var partsMaster = partsData as SelfBitFanPartsData;
                    var value = new FanParts();
                    value.PartsId = partsMaster.PartsId;
                    value.Name = Resource.ResourceManager.Instance.GetPartsName(partsMaster.PartsId);
                    // For this type the rpm is formatted as text into Voltage, using the ja-JP
                    // culture.
                    value.Voltage = partsMaster.Rpm.ToString(new CultureInfo("ja-JP"));
                    // Warning and error both use the rated rpm.
                    value.Threshold.Warning = partsMaster.RatedRpm;
                    value.Threshold.Error = partsMaster.RatedRpm;
                    value.Status = convertFanStatus(partsMaster.Status);
                    value.Rpm = partsMaster.Rpm;
                    value.FanPartsType = FanParts.FanPartsDataType.FANV2;
                    value.TargetRpm = partsMaster.TargetRpm;

                    FanPartsList.Add(value);
                }
            }
        }

        /// <summary>
        /// 図のスケール調整のためのデータ用関数
        /// 素子の使用時間警告時間に、ある一定の値を超えた場合は、比較対象を別の値にするという処理を挟んでいる
        /// </summary>
        /// <param name="threshold">素子の使用時間警告時間</param>
        /// <returns>素子の使用時間警告の比較値</returns>
        private double getVoltageMaxValue(double threshold)
        {
            // Strictly greater than 50: a threshold of 60 returns 101, while 50 or 12 return 20.
            if (_FUN_DUTY_MODEL_THRESHOLD < threshold)
            {
                return _FUN_DUTY_MAX;
            }
            return _VOLTAGE_MAX;
        }

        /// <summary>
        /// ファンのステータス情報に関して、「ErrorStatus」で渡ってくるので
        /// ファンの情報処理で定義している「FanStatus」に変換する
        /// </summary>
        /// <param name="status">「ErrorStatusの3値」</param>
        /// <returns>「FanStatusの3値」</returns>
        private FanParts.FanStatus convertFanStatus(ProjectorInternalData.ErrorStatus status)
        {
            switch (status)
            {
                case ProjectorInternalData.ErrorStatus.OK:
                    return FanParts.FanStatus.OK;
                case ProjectorInternalData.ErrorStatus.Warning:
                    return FanParts.FanStatus.Warning;
                case ProjectorInternalData.ErrorStatus.Error:
                    return FanParts.FanStatus.Error;
                default:
                    // Any status outside OK, Warning and Error maps to Warning rather than OK.
                    return FanParts.FanStatus.Warning;
            }
        }

        private void setTemperature(List<TemperatureParts> temperatureList, DeviceInfoBase device)
        {
            // One entry per temperature part, valid or not, so the client list has the same length
            // as the part list.
            foreach (TemperaturePartsData item in device.TemperaturePartsList)
            {
                
                
                TemperatureParts temperature;
                if (item.IsValueValid)
                {
                    temperature = getValidTemperature(item);
                }
                else
                {
                    temperature = getInvalidTemperature(item);
                }
                temperatureList.Add(temperature);
            }
        }

        private TemperatureParts getInvalidTemperature(TemperaturePartsData partsData)
        {
            // An invalid reading shows "---" in both scales, with both thresholds at 100.
            return new TemperatureParts()
            {
                PartsId = partsData.PartsId,
                Name = Resource.ResourceManager.Instance.GetPartsName(partsData.PartsId),
                TemperatureC = "---",
                TemperatureF = "---",
                Threshold =
                {
                    Warning = 100,
                    Error = 100
                }
            };
        }

        private TemperatureParts getValidTemperature(TemperaturePartsData partsData)
        {
 
            // Both scales are converted to integer text by Utility.GetIntString; thresholds are
            // given in Celsius only.
            return new TemperatureParts()
            {
                PartsId = partsData.PartsId,
                Name = Resource.ResourceManager.Instance.GetPartsName(partsData.PartsId),
                TemperatureC = Utility.GetIntString(partsData.CurrentTemperature.DegC),
                TemperatureF = Utility.GetIntString(partsData.CurrentTemperature.DegF),
                Threshold =
                {
                    Warning = partsData.WarningTemperature.DegC,
                    Error = partsData.ShutdownTemperature.DegC
                }
            };
        }

        /// <summary>
        /// setDayUsed
        /// </summary>
        /// <param name="DayUsedTimeList"></param>
        /// <param name="max"></param>
        /// <param name="pj"></param>
        
        //パーツ定義-207ステータス情報（Lamp点灯時間無効フラグ（b3=1）以外=有効フラグ）,
        //履歴をもとに日毎の使用時間を取得する。

        private void setDayUsed(List<PJAW.RemoteInterface.Data.DayUsedTime> DayUsedTimeList, int max, DeviceInfoBase pj)
        {
            // Uses the log-oriented history and the run-time part's series; a null history leaves
            // the list unchanged.
            UsedTimeHistoryList history = UsedTimeHistoryManager.Instance.GetHistoryForLog(pj.Id);
            if (history != null)
            {
                UsedTimeHistory history_set = history.History[PreWarningPartsData.SetRunTimePartsDefId];
                if (history_set != null)
                {
                    Dictionary<DateTime, double> dict = history_set.Data.ToDictionary();
                    int start = 0;
                    int count = 0;
                    double pre_data = 0;

                    // Entries are sorted by date, so the last max + 1 days can be taken from the
                    // end.
                    dict = (from item in dict orderby item.Key ascending select item).ToDictionary(item => item.Key, item => item.Value);
                    // One extra day is taken and the first output row is removed at the end,
                    // leaving max rows. Example: 40 days with max 30 gives max 31 and start 40 -
                    // 31 = 9, so entries 9 to 39 are emitted and the first is dropped, leaving 30.
                    max++;
                    if (dict.Count > max)
                    {
                        start = dict.Count - max;
                    }

                    foreach (DateTime key in dict.Keys)
                    {
                        if (start <= count)
                        {
                            bool found = false;
                            var value = new RemoteInterface.Data.DayUsedTime();
                            value.Day = string.Format("{0:D4}/{1:D2}/{2:D2}", key.Year, key.Month, key.Day);

                            foreach (var data in history_set.DailyStart ?? new List<KeyValueData<DateTime, double>>())
                            {
                                // A day's usage is its cumulative value minus the cumulative value
                                // recorded at that day's start. A day without a DailyStart entry
                                // counts 0.
                                if (key == data.Key.Date)
                                {
                                    pre_data = data.Value;
                                    found = true;
                                    break;
                                }
                            }

                            value.UsedTime = found ? dict[key] - pre_data : 0;
                            // Capped at 24 hours: 1530.0 at day end minus 1504.0 at day start
                            // gives 26, reported as 24.
                            value.UsedTime = 24 < value.UsedTime ? 24 : value.UsedTime;
                            DayUsedTimeList.Add(value);
                        }

                        pre_data = dict[key];
                        count++;
                    }

                    DayUsedTimeList.Remove(DayUsedTimeList[0]);
                }
              }    
            }
  
        /// <summary>
        /// 取得した素子交変比率ACFとACF警告の比較をして残り時間を求める
        /// 素子交変比率の残り時間は0～600000時間しか対応しない
        /// </summary>
        /// <remarks>「素子交変比率ACF」警告予測値計算式</remarks>
        /// <remarks>取得 / (警告[65] – 素子使用時間[51]) = 取得 / (400 – 素子使用時間[51])</remarks>
        private  RemoteInterface.Data.FilterStatus setFilterInfo(RemoteInterface.Data.FilterStatus filter, DeviceInfoBase pj)
        {
            // AcfCalculator works out existence, usage rate and remaining time from the device
            // data. The warning and error thresholds both receive the same remaining-time
            // threshold.
            var calculator = new AcfCalculator();
            calculator.Calculate(pj, false);
            filter.IsExist = calculator.IsExist;
            filter.UsageRate.IsEffective = calculator.IsUsageRateEffective;
            filter.UsageRate.Percentage = calculator.UsageRate;
            filter.RemainigTime.Time = calculator.RemainTime;
            filter.RemainigTime.Threshold.Warning = calculator.RemainTimeThreshold;
            filter.RemainigTime.Threshold.Error = calculator.RemainTimeThreshold;

            return filter;
        }

        /// <summary>
        /// 対象プロジェクタの記録を取得できなかった場合の初期値格納
        /// </summary>
        /// <returns></returns>
        private RemoteProjectorInfo NotFoundProjectorValue()
        {
            // An empty ProjectorInfo with PowerOnCount null marks the result as having no recorded
            // device.
            return new RemoteProjectorInfo(new ProjectorInfo(string.Empty, string.Empty, string.Empty, string.Empty))
            {
                PowerOnCount = null
            };
        }

        //ツリー情報のデータ整形
        private void setTreeNode(ClientSoftwareType type, RemoteTreeNode parrent, TreeNodeBase tree)
        {
            // Recursive copy in SubNodes order; each RemoteTreeNode gets its icon before its
            // children are added.
            foreach (TreeNodeBase grp in tree.SubNodes)
            {
                RemoteTreeNode sub_parrent = new RemoteTreeNode(grp);
                sub_parrent.IconId = this.getNodeImage(grp);
                parrent.Sub_node.Add(sub_parrent);
                this.setTreeNode(type, sub_parrent, grp);
            }
        }
        #region ネットワークカメラ

        /// <summary>
        /// ネットワークカメラのテスト接続を実行。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        /// <remarks>結果は非同期で通知される。</remarks>
        public ErrorId NetworkCameraTestConnection(
            Guid deviceId,
            NetworkCameraInfo testNetworkCamera)
        {
            DeviceInfoBase device = null;                  // デバイス情報
            GroupInfo group = null;                        // グループ情報
            // An empty deviceId tests a camera with no owner. Otherwise the Id must name a device
            // or, failing that, a group.
            if (Guid.Empty != deviceId)
            {
                device
                    = _rootGroup.Find(deviceId) as DeviceInfoBase;
                if (device == null)
                {
                    group
                        = _rootGroup.Find(deviceId) as GroupInfo;
                    if (group == null)
                    {
                        return ErrorId.ErrorNotFoundDevice;
                    }
                }
            }
            ErrorId ret = testNetworkCamera.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            NetworkCameraInfo networkCamera;
            // The DIO port limit is checked only for a camera under a device that carries a DIO
            // setting.
            if (device != null && testNetworkCamera.DioSetting != null && DioManager.Instance.IsMaxSupport(testNetworkCamera.Id))
            {
                return ErrorId.ErrorMaxDeviceIOConnector;
            }
            NetworkCameraTestConnectionProcess proc;
            // An empty camera Id means a camera still to be added. Otherwise the camera must
            // already belong to the device, or the group must be a camera group.
            if (Guid.Empty == testNetworkCamera.Id)  // 処理対象は、追加予定のネットワークカメラ
            {
                networkCamera = new NetworkCameraInfo(testNetworkCamera.IpAddress, testNetworkCamera.UserName, testNetworkCamera.Password, testNetworkCamera.DioSetting);
            }
            else                                       // 処理対象は、登録されているネットワークカメラ
            {
                if (device != null)          // プロジェクタにぶら下がるネットワークカメラ
                {
                    NetworkCameraInfo orgNetworkCameraInfo
                        = device.AroundDeviceInfos.FindDevice(testNetworkCamera) as NetworkCameraInfo;
                    if (orgNetworkCameraInfo == null)
                    {
                        return ErrorId.ErrorNotFoundNetworkCamera;
                    }
                }
                else if (group == null || !group.IsCamera)
                {
                    return ErrorId.ErrorNotFoundNetworkCamera;
                }
                // The test always runs on a new NetworkCameraInfo built from the submitted values,
                // so the registered camera is not modified.
                networkCamera = new NetworkCameraInfo(testNetworkCamera.IpAddress, testNetworkCamera.UserName, testNetworkCamera.Password, testNetworkCamera.DioSetting, testNetworkCamera.Id);
                
            }
            proc = new NetworkCameraTestConnectionProcess(networkCamera, NetworkCameraCommProcessType.TestConnection);
            proc.Finished += NetworkCameraTestConnectionProcess_Finished;
            // Returns after queuing; the result arrives through
            // NetworkCameraTestConnectionFinished.
            NetworkCameraCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        /// <summary>
        /// ネットワークカメラ追加。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId AddNetworkCamera(
            Guid deviceId,
            NetworkCameraInfo networkCamera)
        {
            ErrorId ret = networkCamera.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            // A device Id adds to the device's attached list. A group Id replaces the group's
            // single camera and marks it a camera group, with no duplicate or DIO checks on that
            // path.
            DeviceInfoBase target = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (target == null)
            {
                GroupInfo group = _rootGroup.Find(deviceId) as GroupInfo;
                if (group == null)
                {
                    return ErrorId.ErrorNotFoundDevice;
                }
                group.networkCameraInfo = networkCamera;
                group.IsCamera = true;
            }
            else
            {
                // A second camera matching FindDevice's comparison is refused, and a DIO setting
                // counts against the DIO port limit.
                NetworkCameraInfo existing = target.AroundDeviceInfos.FindDevice(networkCamera) as NetworkCameraInfo;
                if (existing != null)                    // 登録済みのネットワークカメラ
                {
                    return ErrorId.ErrorAlreadyExistsNetworkCamera;
                }
                if (networkCamera.DioSetting != null && DioManager.Instance.IsMaxSupport(networkCamera.Id))
                {
                    return ErrorId.ErrorMaxDeviceIOConnector;
                }
                target.AroundDeviceInfos.AddDevice(networkCamera);
            }

            // The upload is queued before the save, and Save's result is returned.
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }

        /// <summary>
        /// ネットワークカメラ削除。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId DeleteNetworkCamera(
            Guid deviceId,
            Guid networkCameraId)
        {
            DeviceInfoBase device;                   // デバイス情報
            NetworkCameraInfo networkCamera;         // ネットワークカメラ情報

            // A group Id only clears IsCamera; the camera object stays on the group, and
            // networkCameraId is not compared with it.
            GroupInfo group = _rootGroup.Find(deviceId) as GroupInfo;
            if (group != null)
            {
                if (!group.IsCamera)
                {
                    return ErrorId.ErrorNotFoundDevice;
                }
                group.IsCamera = false;
            }
            else
            {
                ErrorId ret = existsNetworkCamera(deviceId, networkCameraId, out device, out networkCamera);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }

                // The DIO entry is removed before the camera; if that fails, the camera stays
                // attached.
                ret = deleteDioSetting(deviceId, networkCameraId);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }
                device.AroundDeviceInfos.RemoveDevice(networkCamera);
            }
            // The image folder named by networkCameraId is deleted on both paths.
            Utility.DeleteFolder(NetworkCameraImageDefinition.GetFolderPath(networkCameraId));
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }

        /// <summary>
        /// ネットワークカメラ情報変更。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId ChangeNetworkCamera(
            Guid deviceId,
            NetworkCameraInfo newNetworkCamera)
        {
            ErrorId ret = newNetworkCamera.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            // グループに直接設定されてるネットワークカメラを変更する場合
            GroupInfo group = _rootGroup.Find(deviceId) as GroupInfo;
            // For a group, the submitted camera replaces the stored one, and the save result is
            // not checked.
            if (group != null) 
            {
                group.networkCameraInfo = newNetworkCamera;
                group.IsCamera = true;
                Save();
            }
            else
            {
                DeviceInfoBase device;                   // 更新対象デバイス
                NetworkCameraInfo networkCamera;         // 更新対象のネットワークカメラ
                ret = existsNetworkCamera(deviceId, newNetworkCamera.Id, out device, out networkCamera);
                if (ret != ErrorId.Success)
                {
                    return ret;
                }

                // The DIO entry is reset first; on a DIO failure nothing is changed. Then the values
                // are copied into the registered camera object and saved.
                // checkMax is computed before ChangeInfo, so it reflects the camera's DioSetting as
                // it stands before the change.
                ret = resetDioSetting(deviceId, newNetworkCamera.Id, newNetworkCamera.DioSetting, (networkCamera.DioSetting == null));
                if (ret != ErrorId.Success)
                {
                    return ret;
                }

                networkCamera.ChangeInfo(newNetworkCamera);
                Save();
            }
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return ErrorId.Success;
        }

        /// <summary>
        /// ネットワークカメラ画像を取得する。
        /// </summary>
        /// <param name="networkCameraId">ネットワークカメラのID。</param>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId NetworkCameraGetImage(Guid deviceId, Guid networkCameraId)
        {
            DeviceInfoBase device;                   // デバイス情報
            NetworkCameraInfo networkCamera;         // ネットワークカメラ情報

            ErrorId ret = existsNetworkCamera(deviceId, networkCameraId, out device, out networkCamera);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            networkCameraId = networkCamera.Id;
            string outputPath = NetworkCameraImageDefinition.GetNowImageFilePath(networkCameraId);
            ret = networkCamera.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            //画像の通信要求が先行している場合、最終通信時刻がnullになっており
            //通信が行われてしまう、そこで現在の判定に加え
            //最終通信時刻の一定時間後は通信が失敗しても無視するように修正を加えている
            DateTime nowdate = DateTime.Now;
            // Throttle: a request within TIME_OUT milliseconds of the last update returns Success
            // without queuing. With a TIME_OUT of 5000, a call 3 seconds after the last update is
            // skipped and one 6 seconds after is queued.
            DateTime lastupdatedate = networkCamera.LastUpdateDate + new TimeSpan(0, 0, 0, 0, NetworkCameraSaveImageProcess.TIME_OUT);
            if (nowdate <= lastupdatedate)
            {
                return ErrorId.Success;
            }
            // "StreamingImagedata"ディレクトリが無い場合は作成
            Utility.CreateDirectory(NetworkCameraImageDefinition.GetFolderPath(networkCamera));
            var proc = new NetworkCameraSaveImageProcess(networkCamera, outputPath, true, false, NetworkCameraCommProcessType.GetImage);
            NetworkCameraCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        /// <summary>
        /// 映像本体からリモートプレビュー画像を取得する
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public ErrorId RemotePreviewGetImage(Guid deviceId)
        {
            DeviceInfoBase device;                   // デバイス情報

            ErrorId ret = existsDevice(deviceId, out device);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            string outputPath = RemotePreviewImageDefinition.GetNowImageFilePath(deviceId);

            DateTime nowdate = DateTime.Now;
            // Same throttle as for camera images, using the device's own last preview time and the
            // preview process's TIME_OUT.
            DateTime lastupdatedate = device.RemotePreviewLastUpdateDate + new TimeSpan(0, 0, 0, 0, RemotePreviewSaveImageProcess.TIME_OUT);
            if (nowdate <= lastupdatedate)
            {
                return ErrorId.Success;
            }
            // "StreamingImagedata"ディレクトリが無い場合は作成
            Utility.CreateDirectory(RemotePreviewImageDefinition.GetFolderPath(device));
            var proc = new RemotePreviewSaveImageProcess(device, outputPath, true, false, CommProcessType.GetImage);
            RemotePreviewCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        #endregion

        #region DIO

        /// <summary>
        /// DIO変更。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId ChangeDioSetting(Guid deviceId, Guid networkCameraId, DioSetting dioSetting)
        {
            DeviceInfoBase device;                   // デバイス情報
            NetworkCameraInfo networkCamera;         // ネットワークカメラ情報

            ErrorId ret = existsNetworkCamera(deviceId, networkCameraId, out device, out networkCamera);
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            ret = networkCamera.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            // The DIO manager is updated before the setting is applied to the camera object and
            // saved, so a refused setting is not kept; the save result is not checked.
            ret = resetDioSetting(deviceId, networkCameraId, dioSetting, (networkCamera.DioSetting == null));
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            networkCamera.ChangeDioSetting(dioSetting);
            Save();
            return ErrorId.Success;
        }

        #endregion

        #region ネットワークカメラ共通

        /// <summary>
        /// ネットワークカメラ取得
        /// </summary>
        /// <param name="existNetworkCamera">登録対象ネットワークカメラ</param>
        /// <param name="networkCamera">登録済みのネットワークカメラ</param>
        /// <returns>成功：Success</returns>
        public ErrorId GetNetworkCameraInfo(Guid deviceId, Guid networkCameraId, out NetworkCameraInfo networkCamera)
        {
            DeviceInfoBase device;                   // デバイス情報

            // For a camera group, the lookup returns the group's camera regardless of
            // networkCameraId.
            return existsNetworkCamera(deviceId, networkCameraId, out device, out networkCamera);
        }

        #endregion

        #region デジタルリンクスイッチャーメーカー

        /// <summary>
        /// デジタルリンクスイッチャーの接続テストを実行
        /// </summary>
        /// <param name="deviceId">プロジェクタのId</param>
        /// <param name="testdigitalLink">接続テスト対象のデジタルリンクスイッチャー</param>
        /// <returns>処理の結果</returns>
        /// <remarks>結果は非同期で通知される</remarks>
        public ErrorId DigitalLinkSwitcherTestConnection(Guid deviceId, DigitalLinkSwitcherInfo testDigitalLink)
        {
            DeviceInfoBase device = null;                   // デバイス情報
            // An empty deviceId is accepted. For a switcher with an Id, the device is used to
            // confirm the switcher is attached to it.
            if (Guid.Empty != deviceId)
            {
                device= _rootGroup.Find(deviceId) as DeviceInfoBase;
                if (device == null)
                {
                    return ErrorId.ErrorNotFoundDevice;
                }
            }
            ErrorId ret = testDigitalLink.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            DigitalLinkSwitcherInfo digitalLink;
            DigitalLinkSwitcherTestConnectionProcess proc;
            if (Guid.Empty == testDigitalLink.Id)  // 処理対象は、追加予定のデジタルリンクスイッチャー
            {
                // A new switcher is tested from a fresh object with no Id; a registered one from a
                // fresh object that keeps its Id.
                digitalLink = new DigitalLinkSwitcherInfo(testDigitalLink.IpAddress, testDigitalLink.UserName, testDigitalLink.Password);
            }
            else                                       // 処理対象は、登録されているデジタルリンクスイッチャー
            {
                DigitalLinkSwitcherInfo orgDigitalLinkSwitcher
                    = device?.AroundDeviceInfos.FindDevice(testDigitalLink) as DigitalLinkSwitcherInfo;
                if (orgDigitalLinkSwitcher == null)
                {
                    return ErrorId.ErrorNotFoundDigitalLinkSwitcher;
                }
                digitalLink = new DigitalLinkSwitcherInfo(testDigitalLink.IpAddress, testDigitalLink.UserName, testDigitalLink.Password, testDigitalLink.Id);
            }
            proc = new DigitalLinkSwitcherTestConnectionProcess(digitalLink, DigitalLinkSwitcherCommProcessType.TestConnection);
            proc.Finished += DigitalLinkSwitcherTestConnectionProcessFinished;
            DigitalLinkSwitcherCommunicateManager.Instance.EnQueue(proc);
            return ErrorId.Success;
        }

        /// <summary>
        /// デジタルリンクスイッチャー追加。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId AddDigitalLinkSwitcher(Guid deviceId, DigitalLinkSwitcherInfo digitalLink)
        {
            // 登録先のプロジェクタ情報
            DeviceInfoBase target = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (target == null)
            {
                return ErrorId.ErrorNotFoundDevice;
            }
            // The duplicate check runs before input validation, so an invalid duplicate reports
            // ErrorAlreadyExistsDigitalLinkSwitcher.
            DigitalLinkSwitcherInfo targetDigitalLink = target.AroundDeviceInfos.FindDevice(digitalLink) as DigitalLinkSwitcherInfo;
            if (targetDigitalLink != null)
            {
                return ErrorId.ErrorAlreadyExistsDigitalLinkSwitcher;
            }
            ErrorId ret = digitalLink.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            target.AroundDeviceInfos.AddDevice(digitalLink);
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }

        /// <summary>
        /// デジタルリンクスリンクスイッチャー削除。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId DeleteDigitalLinkSwitcher(Guid deviceId, Guid digitalLinkId)
        {
            DeviceInfoBase device;                   // デバイス情報
            DigitalLinkSwitcherInfo digitalLink;     // デジタルリンクスイッチャー情報

            ErrorId ret = existsDigitalLinkSwitcher(deviceId, digitalLinkId, out device, out digitalLink);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            device.AroundDeviceInfos.RemoveDevice(digitalLink);
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }

        /// <summary>
        /// デジタルリンクスイッチャー情報変更。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        public ErrorId ChangeDigitalLinkSwitcher(Guid deviceId, DigitalLinkSwitcherInfo newDigitalLinkSwitcher)
        {
            DeviceInfoBase device;                   // 更新対象デバイス
            DigitalLinkSwitcherInfo digitalLink;         // 更新対象のデジタルリンクスイッチャー

            ErrorId ret = existsDigitalLinkSwitcher(deviceId, newDigitalLinkSwitcher.Id, out device, out digitalLink);
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            ret = newDigitalLinkSwitcher.CheckInput();
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            // Copies the new values into the attached object, so every holder of that object sees
            // the change.
            digitalLink.ChangeInfo(newDigitalLinkSwitcher);
            SystemManager.Instance.UploadDatabaseSyncRegistrationData(new Guid(), false, false);
            return Save();
        }
        #endregion

        #region カメラ校正X

        /// <summary>
        /// 幾何補正校正ツールからプロジェクトリスト取得
        /// </summary>
        public ErrorId RequestCukGetProjectList()
        {
            // Each calibration request runs through StartProcessSync and returns process.Result
            // once that call returns.
            var process = new CameraCalibrationGetProjectListProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.GetProjectList);
            process.StartProcessSync();
            return process.Result;
        }

        /// <summary>
        /// 幾何補正校正ツールに装置情報要求
        /// </summary>
        public ErrorId RequestCukGetRMIAInformation()
        {
            var process = new CameraCalibrationGetRMIAInformationProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.GetRMIAInformation);
            process.StartProcessSync();
            return process.Result;
        }

        /// <summary>
        /// 幾何補正校正ツールのWebサービス起動を要求
        /// </summary>
        public ErrorId RequestCukServiceStart()
        {
            var process = new CameraCalibrationRequestCukStartProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.Start);
            process.StartProcessSync();
            return process.Result;
        }

        /// <summary>
        /// 幾何補正校正ツールのWebサービスを終了要求
        /// </summary>
        public ErrorId RequestCukServiceEnd()
        {
            var process = new CameraCalibrationCukEndProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.End);
            process.StartProcessSync();
            return process.Result;
        }

        /// <summary>
        /// 幾何補正校正ツールの再校正ツール歪み補正データ結果
        /// </summary>
        /// <returns></returns>
        public ErrorId GeoCukRecalibrationRequest()
        {
            var process = new CameraCalibrationRecalibrationRequestProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.SetGeoCukRecalibration);
            process.StartProcessSync();
            return process.Result;

        }

        /// <summary>
        /// 幾何補正校正ツールのWebサービスが稼働中のツールからReturnYESを受け取っているかの確認
        /// </summary>
        /// <returns></returns>
        public ErrorId CheckCukWebServiceState()
        {
            // Returns Success whatever the process reports; process.Result is not read.
            var process = new CameraCalibrationCheckCukServiceStateProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.CheckGeoWebServiceStatus);
            process.StartProcessSync();
            return ErrorId.Success;
        }

        /// <summary>
        /// 幾何補正校正ツールのスタック解除予測位置の通知
        /// </summary>
        /// <returns></returns>
        public ErrorId SetGeoCukMisalignmentRequest()
        {
            var process = new CameraCalibrationMisalignmentRequestProcess(CameraCalibrationInfo.Instance, CameraCalibrationCommProcessType.SetGeoCukMisalignment);
            process.StartProcessSync();
            return process.Result;
        }
        /// <summary>
        /// 幾何補正校正ツールからのスケジュールの割り込み発生有無の判定処理
        /// </summary>
        /// <param name="lstInfo"></param>
        /// <returns></returns>
        public ErrorId SetMMCSScheduleListInfo(List<MmcsScheduleInfo> lstInfo)
        {
            var process = new CameraCalibrationSetScheduleListProcess(CameraCalibrationInfo.Instance,
                                                                      CameraCalibrationCommProcessType.SetMMCSScheduleListInfo);
            // The schedule list is handed to the process twice, through SetSchListInfo and again
            // as the StartProcessSync argument.
            process.SetSchListInfo(lstInfo);
            process.StartProcessSync(lstInfo);
            return process.Result;
        }
        #endregion

        #endregion

        #endregion

        #region Internal Method

        /// <summary>
        /// ファイルの設定
        /// </summary>
        private void setFile(bool bUpdate)
        {
            // ファイルを初期化。
            string pFile = Path.Combine(ApplicationInfo.DataFolderPath, DEFAULT_PROJECTOR_TREE_FILE_NAME);

            // The constructor passes true; Load, LoadProjectorTree and Save pass false and only
            // rebuild the data access.
            if (bUpdate)
            {
                try
                {
                    updateFile();
                }
                catch (Exception e)
                {
                    Logger.Instance.WriteTrace("Failed to update projector_tree.xml", e);
                }
            }

            // A new data access is created on every call, so the settings fixed here apply to
            // every read and write of the tree file.
            _projectorTreeDataAccess = new XmlFileAccess<PJAW.ProjectorInformation.RootGroup>(pFile, true, true);
        }

        /// <summary>
        /// 機器登録ツリーファイルの更新（PJLinkPassword要素の補完）
        /// </summary>
        private void updateFile()
        {
            // Edits the tree file in place: decrypt to a scratch file, add a PJLinkPassword copied
            // from Password to each node lacking one, save, encrypt back over the original, and
            // delete the scratch file.
            string pFile = Path.Combine(ApplicationInfo.DataFolderPath, DEFAULT_PROJECTOR_TREE_FILE_NAME);
            string pFileTmp = Path.Combine(ApplicationInfo.DataFolderPath, "_projector_tree.xml");

            // fileがzero byteの場合、backupから復旧
            if (Crypt.IsFilledZeroFile(pFile))
            {
                // For a zero-filled file, the data access is asked to read it before decryption;
                // the root it returns is discarded.
                IDataAccess<PJAW.ProjectorInformation.RootGroup> access = new XmlFileAccess<PJAW.ProjectorInformation.RootGroup>(pFile, true, true);
                PJAW.ProjectorInformation.RootGroup root = new PJAW.ProjectorInformation.RootGroup();
                access.GetData(out root);
            }

            // 一度復号化して、ファイルを作る。
            Crypt.SaveDecryptFile(pFile, pFileTmp);

            XElement xmlTarget = XElement.Load(pFileTmp);
            // Descendants finds SubNodes at every depth, and Elements takes only the TreeNodeBase
            // children of each, so every node in every group is visited once.
            foreach (XElement subNodes in xmlTarget.Descendants(PROJECTOR_TREE_NAME))
            {
                foreach (XElement element in subNodes.Elements(PROJECTOR_TREE_NODE_BASE_NAME))
                {
                    //ここでは、プロジェクター情報ツリー型のみであることが分かっているので
                    XElement originalPassword = element.Element(PROJECTOR_TREE_PASSWORD_ELEMENT_NAME);
                    // Only nodes that have a Password and lack a PJLinkPassword are changed, so an
                    // already updated file comes out with no node changed.
                    if (originalPassword != null && element.Element(PROJECTOR_TREE_PJLINKPASSWORD_ELEMENT_NAME) == null)
                    {
                        //プロジェクター情報ツリー型なのに、PJLinkPasswordがない場合
                        element.Add(new XElement(PROJECTOR_TREE_PJLINKPASSWORD_ELEMENT_NAME, originalPassword.Value));
                    }
                }
            }
            xmlTarget.Save(pFileTmp);

            // 暗号化して、念のための処理として、一時ファイルを削除。
            Crypt.SaveEncryptFile(pFileTmp, pFile);
            // Exceptions thrown in this method propagate to setFile, which logs them.
            Utility.DeleteFile(pFileTmp);
        }

        /// <summary>
        /// 現在ツリーに登録されているデバイスで使用されているModelの名前
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetUsedModelsName()
        {
            // Collects distinct non-empty model names. Load passes the set to DefinitionManager,
            // which removes definitions for models no device uses.
            HashSet<string> ret = new HashSet<string>();
            foreach (var node in this.RegisteredProjectors)
            {
                var name = node.ModelName;
                if (!string.IsNullOrEmpty(name))
                {
                    ret.Add(name);
                }
            }
            return ret;
        }

        /// <summary>
        /// 全プロジェクタの初期化を行う。
        /// ステータスに関するハンドラをセットする。
        /// </summary>
        private void initAllProjector()
        {
            SystemManager.Instance.DebugLog("*** initAllProjector Start PastHistoryMaxCount:" + AppConfigManager.Instance.Config.PastHistoryMaxCount);
            
            // Devices are initialised 16 at a time, and each batch waits for all its tasks before
            // the next starts. Example: 35 devices give taskCount (35 + 15) / 16 = 3, with batches
            // of 16, 16 and 35 - 2 * 16 = 3.
            int taskNum = 16;
            int taskCount = (RegisteredProjectors.Count + taskNum - 1) / taskNum;
            for (int i = 0; i < taskCount; i++)
            {
                int loopCount = taskNum;
                if (i + 1 >= taskCount)
                {
                    // The last batch takes the remainder; with 32 devices it takes 32 - 16 = 16, a
                    // full batch.
                    loopCount = RegisteredProjectors.Count - ((taskCount - 1) * taskNum);
                }
                List<Task> taskList = new List<Task>();
                for (int j=0; j<loopCount; j++)
                {
                    // RegisteredProjectors is rebuilt under _lockTree on each access, and the
                    // index relies on the device list keeping its order for the whole loop.
                    DeviceInfoBase pInfo = RegisteredProjectors[i * taskNum + j];
                    // pInfo is declared inside the loop, so each task captures its own device.
                    Task task = Task.Run(() =>
                    {
                        try
                        {
                            // A failure is logged for that device alone and does not stop the
                            // others.
                            initProjector(pInfo);
                        }
                        catch (Exception e)
                        {
                            SystemManager.Instance.DebugLog(e.ToString());
                        }
                    });

                    taskList.Add(task);
                }
                Task taskRun = Task.WhenAll(taskList);
                try
                {
                    // Waiting here limits work to one batch at a time. The catch is empty because
                    // each task already handles its own exceptions.
                    taskRun.Wait();
                }
                catch
                {
                }
            }

            SystemManager.Instance.DebugLog("*** initAllProjector End");
        }

        /// <summary>
        /// プロジェクター情報を初期化
        /// </summary>
        /// <param name="pInfo">プロジェクター情報</param>
        private void initProjector(DeviceInfoBase pInfo)
        {
            // Handlers are attached first, so errors raised during the loads below reach this
            // manager.
            addEventHandler(pInfo);

            // デバイスID必ず再設定
            EnsureDeviceId(pInfo, false);

            //PjLinkの機種型であるかどうか
            bool modelMigrate;
            // An Unknown-type device whose model name now resolves as EWS is promoted. It is
            // either replaced by a new object (modelMigrate) or given the new model info in place
            // with its PJLink data cleared.
            if (ModelDefinitionType.Unknown == pInfo.ModelType &&
                DefinitionManager.Instance.GetModelType(pInfo.ModelName, out modelMigrate) == ModelDefinitionType.Ews)
            {

                if (modelMigrate)
                {
                    // モデル定義の変更をして、ModelInfoを更新
                    DeviceInfoBase target = DefinitionManager.Instance.CreateDeviceInfo(pInfo, true);
                    // Replaces the node in the tree and clears its history stores. pInfo switches
                    // to the new object only if the replacement was registered, so the maintenance
                    // load below goes to whichever object ended up in use.
                    this.updateDefferentDeviceInfo(pInfo, target, ClearProjectorInfoKind.ModelPromoted);
                    if (target.IsRegistered)
                    {
                        pInfo = target;
                    }
                }
                else
                {
                    // モデル定義の変更のみをして、PJLinkのデータをクリア
                    DefinitionManager.Instance.SetModelInfo(pInfo);
                    // In-place promotion clears only the history stores, and loadHistory is
                    // skipped for this device.
                    clearProjectorInfo(pInfo, ClearProjectorInfoKind.ModelPromoted);
                }
            }
            else
            {
                //モデル定義の変更をして、メンテナンス設定を更新 / プロバイエリ定義を更新
                DefinitionManager.Instance.SetModelInfo(pInfo);
                // All other devices refresh their model info and then load the configured
                // histories.
                loadHistory(pInfo);
            }

            // Runs on every path, after model info is settled, so the maintenance setting follows
            // the current parts definition.
            loadMaintenanceSetting(pInfo);
        }

        /// <summary>
        /// 部品定義に変更があった場合のメンテナンス設定情報の同期をとり、設定を更新する。
        /// PJLink登録機種の場合は何もしない。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        private void loadMaintenanceSetting(DeviceInfoBase pInfo)
        {
            // PJLink devices have no maintenance setting and are skipped.
            if (ModelDefinitionType.PjLink == pInfo.ModelType)
            {
                return;
            }

            // 部品定義に変更があった場合、残す設定値はData/Config/maintenance_setting.xmlありきで作成する
            ErrorId ret = MaintenanceSettingManager.Instance.UpdateSetting(pInfo.Id, pInfo.ModelInformation);
            // A failed update is logged, and the stored setting is still applied.
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to update maintenance setting. [{0}]", ret), ret);
            }

            // メンテナンス設定の取得
            setMaintenanceSetting(pInfo);
        }
        /// <summary>
        /// プロジェクター情報にメンテナンス設定を反映する。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        private void setMaintenanceSetting(DeviceInfoBase pInfo)
        {
            // Reads the setting stored for the Id and applies it to the device.
            pInfo.SetMaintenanceSetting(MaintenanceSettingManager.Instance.GetSetting(pInfo.Id));
        }

        /// <summary>
        /// ステータス情報、警告情報等の履歴を読み込み。またはクリアを行う。
        /// PJLink登録機種の場合は何もしない。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        private void loadHistory(DeviceInfoBase pInfo)
        {
            // Each history type loads only when its config flag is true; a failure is logged and
            // the next type is still tried.
            if (ModelDefinitionType.PjLink == pInfo.ModelType)
            {
                return;
            }

            // HistoryFileを読み込んだ値を、Projectorに反映する。
            if (true == AppConfigManager.Instance.Config.InitialLoadHistory)
            {
                // 半固定用データである、消耗部品使用時間履歴情報を読み込んで反映させる。
                ErrorId ret = LoadAllPartsUsedTime(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load parts used time.", ret);
                }
            }


            if (true == AppConfigManager.Instance.Config.InitialLoadTemperatureHistory)
            {
                //内部温度履歴情報を読み込んで反映させる。
                ErrorId ret = LoadTemperatureHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load temperature history.", ret);
                }
            }

            if (true == AppConfigManager.Instance.Config.InitailLoadACVoltageHistory)
            {
                //入力電圧履歴情報を読み込んで反映させる。
                ErrorId ret = LoadACVoltageHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load AC voltage history.", ret);
                }
            }

            if (true == AppConfigManager.Instance.Config.InitailLoadACCurrentHistory)
            {
                //入力電流履歴情報を読み込んで反映させる。
                ErrorId ret = LoadACCurrentHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load AC current history.", ret);
                }
            }

            //ファン情報履歴情報を読み込んで反映させる。
            if (true == AppConfigManager.Instance.Config.InitailLoadFanInfoHistory)
            {
                ErrorId ret = LoadFanInfoHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load fan info history.", ret);
                }
            }

            //輝度情報履歴情報を読み込んで反映させる。
            if (true == AppConfigManager.Instance.Config.InitailLoadBrightnessHistory)
            {
                ErrorId ret = LoadBrightnessHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load brightness history.", ret);
                }
            }

            //光センサADC値&光源ドライブ指令値情報を読み込んで反映させる。
            if (true == AppConfigManager.Instance.Config.InitailLoadBrightnessSensorLightDriveHistory)
            {
                ErrorId ret = LoadBrightnessSensorLightDriveHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load brightnessSensorLightDrive history.", ret);
                }
            }

            //メニュー設定状態情報を読み込んで反映させる。
            if (true == AppConfigManager.Instance.Config.InitailLoadMenuSettingsHistory)
            {
                ErrorId ret = LoadMenuSettingsHistory(pInfo.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace("Failed to load menu settings history.", ret);
                }
            }

        }

        /// <summary>
        /// イベントハンドラを削除する。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        private void removeEventHandler(DeviceInfoBase pInfo)
        {
            // Detaches the same eight handlers that addEventHandler attaches, so a removed or
            // replaced device stops logging and notifying through this manager.
            pInfo.ErrorAdded -= ProjectorInfo_ErrorAdded;
            pInfo.ErrorRecovered -= ProjectorInfo_ErrorRecovered;
            pInfo.SystemLogSet -= DeviceInfo_SystemLogSet;
            pInfo.UpdateFinished -= ProjectorInfo_UpdateFinished;
            pInfo.ReplaceTreeRequest -= ProjectorInfo_ReplaceTreeRequest;

            pInfo.SignalControled -= DeviceInfo_SignalControled;
            pInfo.NoSignalRecovered -= DeviceInfo_NoSignalRecovered;
            pInfo.SosRecovered -= DeviceInfo_SosRecovered;
        }

        /// <summary>
        /// イベントハンドラを追加する。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        private void addEventHandler(DeviceInfoBase pInfo)
        {
            // Each += adds a further subscription, so attaching twice to the same device without a
            // removal in between would make every event run its handler twice.
            pInfo.ErrorAdded += ProjectorInfo_ErrorAdded;
            pInfo.ErrorRecovered += ProjectorInfo_ErrorRecovered;
            pInfo.SystemLogSet += DeviceInfo_SystemLogSet;
            pInfo.UpdateFinished += ProjectorInfo_UpdateFinished;
            pInfo.ReplaceTreeRequest += ProjectorInfo_ReplaceTreeRequest;

            pInfo.SignalControled += DeviceInfo_SignalControled;
            pInfo.NoSignalRecovered += DeviceInfo_NoSignalRecovered;
            pInfo.SosRecovered += DeviceInfo_SosRecovered;
        }

        /// <summary>
        /// 内部温度履歴情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadTemperatureHistory(Guid deviceId)
        {
            // Confirms the device exists and that a first history record can be read; the history
            // itself is not applied to the device here.
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            TemperatureHistoryList history = TemperatureHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorTemperatureHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// 入力電圧履歴情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadACVoltageHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            ACVoltageHistoryList history = ACVoltageHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorTemperatureHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// 入力電流履歴情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadACCurrentHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            ACCurrentHistoryList history = ACCurrentHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorACCurrentHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// ファン情報履歴情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadFanInfoHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            FanInfoHistoryList history = FanInfoHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorFanInfoHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// 輝度情報履歴情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadBrightnessHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase pInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            // Only devices that hold maximum-brightness data (_1552_MaxBrightness) are processed;
            // others return Success unchanged.
            ProjectorInternalData brightParts = pInfo.InternalDataList.Find(x => x.Id == InternalDataId._1552_MaxBrightness);
            if (brightParts == null)
            {
                return ErrorId.Success;
            }
            BrightnessHistoryList history = BrightnessHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorFanInfoHistoryAnomaly;
            }

            // An empty history leaves MaximumBrightness as it is.
            if (history.BrightnessList.Count > 0)
            {
                int M = 0;
                // M is the largest positive SensorLY, then raised to the largest positive
                // SenserLY_MAX, so zero and negative readings never count. Example: SensorLY
                // values 4100 and 3900 with a SenserLY_MAX of 4300 give M = 4300.
                List<BrightnessHistory> SensorLY_list = history.BrightnessList.FindAll(x => x.SensorLY > 0);
                if (0 != SensorLY_list.Count)
                {
                    M = SensorLY_list.Max(a => a.SensorLY);
                }

                List<BrightnessHistory> SenserLY_MAX_list = history.BrightnessList.FindAll(x => x.SenserLY_MAX > 0);
                if (SenserLY_MAX_list != null && 0 != SenserLY_MAX_list.Count)
                {
                    M = Math.Max(SenserLY_MAX_list.Max(a => a.SenserLY_MAX), M);
                }


                //排他処理
                lock (_lockTree)
                {
                    //ログクリア後の再ログイン時に変更された装置情報XMLから
                    //過去の最大輝度出力値と、最大輝度実測値が表示されてしまうバグ修正
                    updateMaximumBrightnessData(deviceId, ref M);
                }

                // Assigned after the comparison with the file, so a stored 4500 wins over a
                // history maximum of 4300. If no reading was positive, M stays 0 unless the file
                // holds a larger value.
                pInfo.MaximumBrightness = M;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// 過去最大輝度の比較による再取得を行う
        /// </summary>
        /// <param name="deviceHistory"></param>
        /// <returns></returns>
        public ErrorId SetMaximumBrightnessLog(Guid deviceId, List<string> deviceHistory)
        {
            ErrorId ret = ErrorId.Success;
            ProjectorInformation.DeviceInfoBase pInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (pInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            ProjectorInternalData brightParts = pInfo.InternalDataList.Find(x => x.Id == InternalDataId._1552_MaxBrightness);
            if (brightParts == null)
            {
                return ErrorId.Success;
            }
            // Each row is split on commas and its second field parsed as an integer. A field that
            // does not parse is skipped, while a row with no second field throws, and the method
            // returns ErrUnknown without updating.
            if (deviceHistory.Count > 0)
            {
                try
                {
                    // Starts from the current maximum; a null MaximumBrightness throws here and
                    // ends in ErrUnknown.
                    int V = pInfo.MaximumBrightness.Value;
                    foreach (string item in deviceHistory)
                    {
                        string[] splitRow = item.Split(',');
                        //int型に変更されています
                        int OutputDataCount = 0;
                        if (int.TryParse(splitRow[1], out OutputDataCount))
                        {
                            // Example: a current maximum of 4300 with rows "a,4100" and "b,4600"
                            // gives V = 4600, which replaces the stored maximum.
                            V = Math.Max(OutputDataCount, V);
                        }
                    }
                    //最大値更新
                    if (pInfo.MaximumBrightness < V)
                    {
                        pInfo.MaximumBrightness = V;
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.WriteTrace(e);
                    ret = ErrorId.ErrUnknown;
                }
            }
            return ret;
        }

        /// <summary>
        /// 比較した、高い方を渡すツリーをここでセットする
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ErrorId updateMaximumBrightnessData(Guid deviceId, ref int value)
        {
            // Reads the decrypted tree file, not the in-memory tree, and raises value to the
            // MaximumBrightness stored there for deviceId. The method always returns Success.
            string pFile = Path.Combine(ApplicationInfo.DataFolderPath, DEFAULT_PROJECTOR_TREE_FILE_NAME);
            string pFileTmp = Path.Combine(ApplicationInfo.DataFolderPath, "_projector_tree.xml");

            // 一度復号化して、ファイルを作る。
            Crypt.SaveDecryptFile(pFile, pFileTmp);

            XElement xmlTarget = XElement.Load(pFileTmp);

            IEnumerable<XElement> RootNodes = xmlTarget.Descendants(PROJECTOR_TREE_NAME);

            bool answerFlg = false;
            //こっからツリー内の再帰処理
            foreach (XElement subNodes in RootNodes)
            {
                // answerFlg ends the outer loop once the device has been found with a stored
                // value.
                if (answerFlg)
                {
                    break;
                }

                foreach (XElement element in subNodes.Elements(PROJECTOR_TREE_NODE_BASE_NAME))
                {
                    //ここでは、プロジェクター情報ツリー型、そうでないの両方からデバイスIDが割り出せる
                    XElement eleDeviceIdName = element.Element(PROJECTOR_TREE_ID_ELEMENT_NAME);
                    // The Id is compared with Guid.ToString's default form, lowercase with
                    // hyphens, using case-sensitive Equals.
                    if (deviceId.ToString().Equals(eleDeviceIdName.Value))
                    {
                        //MaximumBrightnessがある場合
                        XElement MaximumBrightness = element.Element(PROJECTOR_TREE_MAXY_ELEMENT_NAME);
                        // A matching node without the element is passed over and the search
                        // continues, so the same Id is tried in later SubNodes.
                        if (MaximumBrightness != null)
                        {
                            // The explicit cast parses the element text as an integer. For
                            // example, a value of 4300 with 4500 on file becomes 4500.
                            value = Math.Max(value, (int)MaximumBrightness);
                            answerFlg = true;
                            break;
                        }
                    }
                }
            }

            //tmpファイルを削除
            Utility.DeleteFile(pFileTmp);
            return ErrorId.Success;
        }

        /// <summary>
        /// 光センサADC値&光源ドライブ指令値情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadBrightnessSensorLightDriveHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            BrightnessSensorLightDriveHistoryList history = BrightnessSensorLightDriveHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorFanInfoHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>
        /// メニュー設定状態情報を読み込む
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        public ErrorId LoadMenuSettingsHistory(Guid deviceId)
        {
            ProjectorInformation.DeviceInfoBase deviceInfo = _rootGroup.Find(deviceId) as ProjectorInformation.DeviceInfoBase;
            if (deviceInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }

            MenuSettingsHistoryList history = MenuSettingsHistoryManager.Instance.GetFirstHistory(deviceId);
            if (history == null)
            {
                return ErrorId.ErrorMenuSettingsHistoryAnomaly;
            }

            return ErrorId.Success;
        }

        /// <summary>  
        /// 初期化ファイルの置き換え
        /// </summary>  
        /// <returns>true 成功</returns>  
        private bool ReplaceInitialFile()
        {
            // Copies the shipped default (Default_ plus the tree file name, from the init-settings
            // folder) to a .rtmp file, deletes the current tree file, and moves the copy into
            // place, so the old file is removed only after the full copy exists.
            try
            {
                //初期化ファイル
                string filePath = ApplicationInfo.ProjectorTreeFile;
                //元ファイル名
                string srcFile = "Default_" + Path.GetFileName(filePath);
                string srcPath = Path.Combine(ApplicationInfo.InitSettingFileFolder, srcFile);

                string tmpPath = filePath + ".rtmp";

                // Without a default file nothing changes and false is returned; an IO error is
                // logged and also gives false.
                if (File.Exists(srcPath))
                {
                    File.Copy(srcPath, tmpPath, true);
                    Utility.DeleteFile(filePath);

                    File.Move(tmpPath, filePath);
                    Logger.Instance.WriteInfoTrace("Initialize File :" + Path.GetFileName(filePath));
                    return true;
                }

            }
            catch (Exception ecp)
            {
                Logger.Instance.WriteTrace(ecp);
            }
            return false;
        }

        #region CheckMethod

        #region when Register Method

        /// <summary>
        /// プロジェクターのパスメータ正当性をテスト
        /// </summary>
        /// <param name="ipaddress">IPアドレス。</param>
        /// <param name="username">USER名の文字列。</param>
        /// <param name="password">PASSWORDの文字列。</param>
        /// <param name="orgId">更新対象のID。グループ追加の場合はGUID.Emptyを渡す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkProjectorInfo(
            ref string ipaddress, string username, string password, string pjlink_password, string memo, Guid orgId)
        {
            // The address may be rewritten through the ref parameter, and callers store whatever
            // comes back, even when a later check fails.
            if (!IPAddressEx.CheckIpAddressString(ref ipaddress))
            {
                return ErrorId.ErrorIpAddressString;
            }
            // orgId excludes the device being changed from the duplicate search; for a new device
            // Guid.Empty is passed.
            if (isExistsDuplicateIpAddressProjector(orgId, ipaddress))
            {
                return ErrorId.ErrorAlreadyExistsIpAddress;
            }
            return DeviceInfoBase.CheckParam(username, password, pjlink_password, memo);
        }

        /// <summary>
        /// 周辺機器信定ファイルのパスメータ正当性をテスト
        /// </summary>
        /// <param name="aroundDeviceInfoList">周辺機器接続情報リスト（イン）。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkAroundDeviceInfoList(AroundDeviceInfoList aroundDeviceInfoList)
        {
            // A null list counts as valid.
            if (aroundDeviceInfoList == null)
            {
                return ErrorId.Success;
            }
            return aroundDeviceInfoList.CheckInput();
        }

        /// <summary>
        /// グループのパラメータチェック
        /// </summary>
        /// <param name="name">名前の文字列。</param>
        /// <param name="memo">メモの文字列。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkGroupInfo(string name, string memo)
        {
            return GroupInfo.CheckParam(name, memo);
        }

        /// <summary>
        /// 情報登録処理の前提条件をチェック。
        /// </summary>
        /// <param name="info">登録する情報の本体。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkAddInfo(TreeNodeBase info)
        {
            // Only devices and groups can be added; any other node type gives ErrorTreeType.
            if (info is DeviceInfoBase)
            {
                return checkAddProjector((DeviceInfoBase)info);
            }
            else if (info is GroupInfo)
            {
                return checkAddGroup((GroupInfo)info);
            }
            return ErrorId.ErrorTreeType;
        }

        /// <summary>
        /// プロジェクター追加処理の前提条件をチェック。
        /// </summary>
        /// <param name="info">登録する情報の本体。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkAddProjector(DeviceInfoBase info)
        {
            // Checks run in this order: device cap, existing node through Contains, address and
            // credentials, model and serial, attached devices, then the DIO limit per camera.
            if (IsProjectorMaxRegistered)
            {
                return ErrorId.ErrorProjectorMaxRegistered;
            }
            if (_rootGroup.Contains(info, true))
            {
                return ErrorId.ErrorAlreadyExistsSameRegistrationName;
            }
            string ipAddress = info.IpAddress;
            ErrorId ret = checkProjectorInfo(
                ref ipAddress,
                info.UserName,
                info.Password,
                info.PJLinkPassword,
                info.Memo,
                info.Id);
            info.IpAddress = ipAddress;
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            // ModelとSerialの重複チェック（Iniに登録されていない機器は除く）
            if (!string.IsNullOrEmpty(info.ModelName) && !string.IsNullOrEmpty(info.SerialNumber) && IsExistsDuplicateModelAndSerial(info))
            {
                return ErrorId.ErrorEwsModelAndSerialDuplicately;
            }

            ret = checkAroundDeviceInfoList(info.AroundDeviceInfos);
            if (ret != ErrorId.Success)
            {
                return ret;
            }

            // Each attached camera with a DIO setting is checked against the port limit, and the
            // first one over the limit stops the add.
            foreach (var ext in info.AroundDeviceInfos.GetDeviceList(AroundDeviceType.NetworkCamera))
            {
                NetworkCameraInfo networkCameraInfo = ext as NetworkCameraInfo;
                if (networkCameraInfo != null)
                {
                    if (networkCameraInfo.DioSetting != null && DioManager.Instance.IsMaxSupport(networkCameraInfo.Id))
                    {
                        return ErrorId.ErrorMaxDeviceIOConnector;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// グループ追加処理の前提条件をチェック。
        /// </summary>
        /// <param name="info">登録する情報の本体。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkAddGroup(GroupInfo info)
        {
            // Group cap first, then an equal group anywhere in the tree, then the name and memo
            // rules.
            if (IsGroupMaxRegistered)
            {
                return ErrorId.ErrorGroupMaxRegistered;
            }
            if (_rootGroup.Contains(info, true))
            {
                return ErrorId.ErrorAlreadyExistsGroup;
            }

            return checkGroupInfo(info.Name, info.Memo);
        }

        /// <summary>
        /// IPアドレスが重複するプロジェクターがあるかどうか。
        /// </summary>
        /// <param name="id">処理対象のID。</param>
        /// <param name="ipAddress">IPアドレス。</param>
        /// <returns>false: 重複なし、true: 重複あり。</returns>
        private bool isExistsDuplicateIpAddressProjector(Guid id, string ipAddress)
        {
            // Ordinal comparison of stored addresses; both the stored and the checked address have
            // passed through the same CheckIpAddressString call.
            return RegisteredProjectors.Exists(item => item.Id != id && item.IpAddress.Equals(ipAddress));
        }

        /// <summary>
        /// ModelとSerial番号が重複するプロジェクターがあるかどうか。
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool IsExistsDuplicateModelAndSerial(DeviceInfoBase info)
        {
            // ユーザーが追加する可能性のある機種はModel＋SerialのHASHをGUIDとして取るので、
            // ギリ重複の可能性はある（仕組み的に氏名はできない）
            return false;
        }

        /// <summary>
        /// GUIDが重複するプロジェクターがあるかどうか。
        /// ※Model＋Serialから生成したGUIDの機種からUpdateした場合はSerial番号は取れないので
        /// 　登録台数上限に達していない＋GUIDからの簡易チェックでしか重複チェックしていない（チェック前に登録したGUID機種の有無は重複チェックしない）
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public bool IsExistsDeviceId(DeviceInfoBase info)
        {
            // True when any registered device already has this Id, including the device itself if
            // it is registered.
            return RegisteredProjectors.Exists(item => item.Id == info.Id);
        }

        #endregion

        #region when Add

        /// <summary>
        /// 情報登録処理のメイン処理。
        /// </summary>
        /// <param name="parentId">親ノードのデバイスID。</param>
        /// <param name="info">登録する情報の本体。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId addInfo(Guid parentId, TreeNodeBase info, bool isSave)
        {
            // The parent must be a group; a device Id given as parent yields ErrorNotFoundGroup.
            GroupInfo parentNode = RegisteredGroups.Find(item => item.Id == parentId);
            if (parentNode == null)
            {
                return ErrorId.ErrorNotFoundGroup;
            }
            if (info is DeviceInfoBase)
            {
                // EnsureDeviceId has an empty body, so the device keeps the Id it arrived with.
                EnsureDeviceId((DeviceInfoBase)info);
            }
            // The node is added before IsRegistered is set and before the save.
            parentNode.Add(info);

            //一旦追加は管理台数わずに通す
            info.IsRegistered = true;

            // Both callers in this class, AddInfo and ImportDevice, pass true.
            if (isSave)
            {
                return Save();
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// デバイスIDの確定処理（現在は何もしない）
        /// </summary>
        /// <param name="info"></param>
        public void EnsureDeviceId(DeviceInfoBase info, bool replaceFlag = true)
        {
        }

        /// <summary>
        /// ModelとSerialからデバイスIDを生成する
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        private Guid GenerateDeviceId(string modelName, string serialNumber)
        {
            // A missing model or serial gives the fixed provisional Id, the same value returned
            // when hashing fails.
            if (string.IsNullOrEmpty(modelName) || string.IsNullOrEmpty(serialNumber))
            {
                return new Guid(PROVISIONAL_REGISTRATION_GUID);
            }
            try
            {
                // The MD5 result for model plus serial is parsed as hex, and its first 16 bytes
                // become the Guid, so the same pair always gives the same Id.
                string hashId = MD5.Encrypt(modelName + serialNumber);

                byte[] hashBytes = HexStringToByteArray(hashId);
                byte[] guid128Bit = new byte[16];

                Array.Copy(hashBytes, 0, guid128Bit, 0, 16);
                // Setting the high nibble of byte 7 to 3 and the top two bits of byte 8 to 10
                // marks the value as a version-3, RFC 4122 variant GUID in .NET's Guid byte
                // layout.
                guid128Bit[7] = (byte)((guid128Bit[7] & (byte)0x0F) | (byte)0x30);
                guid128Bit[8] = (byte)((guid128Bit[8] & (byte)0x3F) | (byte)0x80);
                return new Guid(guid128Bit);
            }
            catch (Exception)
            {
                return new Guid(PROVISIONAL_REGISTRATION_GUID);
            }
        }


        /// <summary>
        /// 16進数文字列をbyte配列に変換する
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        private byte[] HexStringToByteArray(string hex)
        {
            // An odd length throws. Each pair of characters becomes one byte, so "0AFF" gives
            // 0x0A, 0xFF, and a non-hex pair makes Convert.ToByte throw.
            int len = hex.Length;
            if (len % 2 != 0)
            {
                throw new ArgumentException("The length of a hexadecimal string must be even.", "hex");
            }

            byte[] result = new byte[len / 2];
            for (int i = 0; i < len; i += 2)
            {
                result[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return result;
        }



        /// <summary>
        /// 階層の最大値を超えていないかどうかチェックする。
        /// </summary>
        /// <param name="parent_id">登録先のグループのID。</param>
        /// <param name="node">チェック対象のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkMaxDepth(Guid parent_id, TreeNodeBase node)
        {
            // Counts the parent steps between the chosen parent and a group whose ParentId is
            // empty. Adding under such a group gives 0, each further level above the parent adds
            // 1, and a count of 100 refuses the add.
            if (node is GroupInfo)
            {
                int count = 0;
                TreeNodeBase parent = RegisteredGroups.Find(item => item.Id == parent_id);
                while (parent != null && parent.ParentId != Guid.Empty)
                {
                    parent = RegisteredGroups.Find(item => item.Id == parent.ParentId);
                    count++;
                }
                // A broken parent chain, or a parent Id that is not a group, gives
                // ErrorNotFoundGroup.
                if (parent == null)
                {
                    return ErrorId.ErrorNotFoundGroup;
                }
                if (MAX_REGISTERABLE_DEPTH <= count)
                {
                    return ErrorId.ErrorMaxDepth;
                }
            }
            return ErrorId.Success;
        }

        #endregion

        #region when Delete

        /// <summary>
        /// 情報削除処理の前提条件をチェック。
        /// </summary>
        /// <param name="deleteId">削除対象ノードのデバイスID。</param>
        /// <param name="info">削除対象ノードを返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkDeleteInfo(Guid deleteId, out TreeNodeBase info)
        {
            // A missing node is reported as ErrorNotFoundProjector, whether a device or a group
            // was meant.
            info = _rootGroup.Find(deleteId);
            if (info == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            if (!info.CanDelete)
            {
                return ErrorId.ErrorCanNotDelete;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 情報削除処理のメイン処理。
        /// </summary>
        /// <param name="info">削除対象のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId deleteInfo(TreeNodeBase info, bool isSave)
        {
            // The parent is found by ParentId among all groups. A failed Remove gives
            // ErrorCanNotDelete, and nothing is saved.
            GroupInfo parentNode = RegisteredGroups.Find(item => item.Id == info.ParentId);
            if (parentNode == null)
            {
                return ErrorId.ErrorNotFoundGroup;
            }
            if (!parentNode.Remove(info))
            {
                return ErrorId.ErrorCanNotDelete;
            }
            if (isSave)
            {
                return Save();
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// プロジェクタに関する情報をクリアする。
        /// </summary>
        /// <param name="pInfo">プロジェクタ。</param>
        private void clearProjectorInfo(DeviceInfoBase device, ClearProjectorInfoKind clearKind)
        {
            // Every step logs its own failure and continues, so one store that fails does not stop
            // the others from being cleared.
            Logger.Instance.WriteInfoTrace(string.Format("Start to clear projector information. ClearKind={0} ({1}) [{2}]", clearKind.ToString(),
                                                                                                                           device.Name, device.Id));
            // メンテナンス設定情報の削除
            ErrorId ret = MaintenanceSettingManager.Instance.Delete(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete maintenance setting.({0}) [{1}]", device.Name, device.Id), ret);
            }

            // 履歴情報の削除
            ret = UsedTimeHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete parts used time.({0}) [{1}]", device.Name, device.Id), ret);
            }

            ret = TemperatureHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete temperature history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            ret = ACVoltageHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete AC voltage history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            ret = ACCurrentHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete AC current history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            ret = FanInfoHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete fan info history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            // 輝度関連履歴情報の削除
            ret = BrightnessHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete brightness sensor history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            ret = BrightnessSensorLightDriveHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete brightness sensor light drive radio history.({0}) [{1}]", device.Name, device.Id), ret);
            }
            ret = MenuSettingsHistoryManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete menu settings history.({0}) [{1}]", device.Name, device.Id), ret);
            }

            // 以下は情報のみ初期化タイミングクリア対象外

            if (ClearProjectorInfoKind.ModelPromoted == clearKind)
            {
                // ModelPromoted stops here, so the brightness deterioration log, errors, attached
                // devices, DIO entries and mail history survive a promotion.
                return;
            }

            ret = BrightDeteriorationLogManager.Instance.Clear(device.Id);
            if (ret != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace(string.Format("Failed to delete brite deterioration log.({0}) [{1}]", device.Name, device.Id), ret);
            }

            // ErrorWarning情報の削除
            device.ClearErrorWithRecoverEvent();

            // 付加情報の削除
            List<AroundDeviceInfoBase> infoList = device.AroundDeviceInfos.GetDeviceList(AroundDeviceType.NetworkCamera);
            // Delete removes each camera's DIO entry and image folder; DifferentDevice only resets
            // the DIO entry and keeps the cameras.
            for (int index = 0; index < infoList.Count; index++)
            {
                NetworkCameraInfo networkCameraInfo = infoList[index] as NetworkCameraInfo;
                if (networkCameraInfo != null)
                {
                    if (clearKind == ClearProjectorInfoKind.Delete)
                    {
                        DioManager.Instance.Delete(device.Id, networkCameraInfo.Id);
                        Utility.DeleteFolder(NetworkCameraImageDefinition.GetFolderPath(networkCameraInfo.Id));
                    }
                    else
                    {
                        DioManager.Instance.Reset(device.Id, networkCameraInfo.Id);
                    }
                }
            }
            if (clearKind == ClearProjectorInfoKind.Delete)
            {
                // The attached-device list is emptied only on Delete.
                device.ClearAroundDeviceInfoList();
            }
            // For DifferentDevice, Execute is called for this Id before its mail history and
            // system log are cleared.
            if (ClearProjectorInfoKind.DifferentDevice == clearKind)
            {
                //メール通知の履歴を削除
                _notifyManager.Execute(device.Id);
                ret = NotificationMailHistoryManager.Instance.Clear(device.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace(string.Format("Failed to delete mail history.({0}) [{1}]", device.Name, device.Id), ret);
                }
                ret = SystemLogManager.Instance.Clear(device.Id);
                if (ret != ErrorId.Success)
                {
                    Logger.Instance.WriteErrorTrace(string.Format("Failed to delete system log.({0}) [{1}]", device.Name, device.Id), ret);
                }
            }
            else
            {
                // 装置差し替え・アカウント変更・モデル昇格以外はSystem.Error状態を評価する
                // HACK　_notifyManagerをUpdate毎にExecuteするので、こんな中途半端な位置で呼ばなくても大丈夫かもしれないが、なんかあったら追加で実装する
                if (SystemManager.Instance.IsAllProjectorUpdateRunning == false)
                {
                    // On Delete, notifications go out now unless an all-device update is running,
                    // in which case the update's finish handler sends them.
                    _notifyManager.Execute();
                }
            }
        }

        #endregion

        #region when Move

        /// <summary>
        /// 情報移動処理の前提条件をチェック。
        /// </summary>
        /// <param name="targetParentId">移動先のノードのデバイスID。</param>
        /// <param name="sourceId">移動対象をしめすノードのデバイスID。</param>
        /// <param name="target">移動先のグループのノードを返す。</param>
        /// <param name="source">移動対象のノードを返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkMoveInfo(Guid targetParentId, Guid sourceId, out GroupInfo target, out TreeNodeBase source)
        {
            // The source can be any node; the target must be a group.
            target = RegisteredGroups.Find(item => item.Id == targetParentId);
            source = _rootGroup.Find(sourceId);
            if (source == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            if (target == null)
            {
                return ErrorId.ErrorNotFoundGroup;
            }
            if (!source.CanMove)
            {
                return ErrorId.ErrorCanNotMove;
            }
            // A node cannot be moved into itself, and a group cannot be moved into one of its own
            // descendants, which would detach the subtree from the root.
            if (target.Equals(source))
            {
                return ErrorId.ErrorCanNotMove;
            }
            if ((source is GroupInfo) && (((GroupInfo)source).Contains(target, true)))
            {
                return ErrorId.ErrorCanNotMove;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 情報移動処理のメイン処理。
        /// </summary>
        /// <param name="target">移動先のグループのノード。</param>
        /// <param name="node">移動対象のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId moveInfo(GroupInfo target, TreeNodeBase node, bool isSave)
        {
            // The current parent is looked up by ParentId; the node is removed from it, added to
            // the target, and the tree is saved.
            TreeNodeBase parentNode = _rootGroup.Find(node.ParentId);
            if (parentNode == null)
            {
                return ErrorId.ErrorNotFoundGroup;
            }
            parentNode.Remove(node);
            target.Add(node);
            if (isSave)
            {
                return Save();
            }
            return ErrorId.Success;
        }

        #endregion

        #region when Update

        #region dfection

        /// <summary>
        /// 情報変更処理の前提条件をチェック。
        /// </summary>
        /// <param name="targetId">変更対象のID。</param>
        /// <param name="newInfo">更新後のノード。</param>
        /// <param name="oldInfo">更新対象のノードを返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId checkChangeInfo(Guid targetId, TreeNodeBase newInfo, out TreeNodeBase oldInfo)
        {
            // Searches every node including the root; the two objects must both be groups or both
            // be devices.
            oldInfo = RegisteredNodes.Find(item => item.Id == targetId);
            if (oldInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            if (!((newInfo is GroupInfo) && (oldInfo is GroupInfo)) &&
                !((newInfo is DeviceInfoBase) && (oldInfo is DeviceInfoBase)))
            {
                return ErrorId.ErrInternal;
            }
            if (!oldInfo.CanChange)
            {
                return ErrorId.ErrorCanNotChange;
            }
            if (newInfo is DeviceInfoBase)
            {
                DeviceInfoBase newProjector = (DeviceInfoBase)newInfo;

                //更新対象が別機種(別の実装方法)になる場合の編集
                ClientSoftwareType clientType = (oldInfo as DeviceInfoBase).ClientType;
                int thisType = (int)ClientSoftwareType.GW_CLIENT;

                // The license rule applies only when the client type gains the GW_CLIENT bits. No
                // license refuses; PRIMITIVE counts against the EWS limit; NORMAL counts against
                // the total device cap; any other license passes. Example: under PRIMITIVE with
                // the EWS limit reached, a device switching to GW_CLIENT is refused.
                if (0 == ((int)clientType & thisType) && 0 != ((int)newProjector.ClientType & thisType))
                {
                    LicenseType licenseStatus = SystemManager.Instance.GetLicenseStatus();
                    if (licenseStatus == LicenseType.NONE)
                        return ErrorId.ErrorUnRegisterGwScManager;

                    if (licenseStatus == LicenseType.PRIMITIVE)
                    {
                        if (IsEwsProjectorMaxRegistered)
                            return ErrorId.ErrorChangeProjectorMaxRegiseted;
                    }
                    else if (licenseStatus == LicenseType.NORMAL)
                    {
                        if (IsProjectorMaxRegistered)
                            return ErrorId.ErrorChangeProjectorMaxRegiseted;
                    }

                }

                string ipAddress = newProjector.IpAddress;
                // Address duplicates exclude the node being changed, and the address returned by
                // the check is written back into newProjector.
                ErrorId ret = checkProjectorInfo(ref ipAddress, newProjector.UserName, newProjector.Password, newProjector.PJLinkPassword, newProjector.Memo, oldInfo.Id);
                newProjector.IpAddress = ipAddress;
                return ret;
            }
            else if (newInfo is GroupInfo)
            {
                GroupInfo newGroup = (GroupInfo)newInfo;
                return checkGroupInfo(newGroup.Name, newGroup.Memo);
            }
            return ErrorId.ErrInternal;
        }

        /// <summary>
        /// 情報変更処理のメイン処理。
        /// </summary>
        /// <param name="oldInfo">更新対象のノード。</param>
        /// <param name="newInfo">更新後のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId changeInfo(TreeNodeBase oldInfo, TreeNodeBase newInfo, bool isSave)
        {
            // Copies values into the existing node, so its identity, position and handlers stay as
            // they are.
            oldInfo.ChangeInfo(newInfo);
            if (isSave)
            {
                return Save();
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// 情報更新処理のメイン処理。
        /// </summary>
        /// <param name="oldInfo">更新対象のノード。</param>
        /// <param name="newDevice">更新後のノード。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId replaceInfo(DeviceInfoBase oldInfo, DeviceInfoBase newInfo, bool isSave)
        {
            // Looks up the parent by ParentId; the old object is removed and the new one is added
            // to the same parent.
            TreeNodeBase parentNode = _rootGroup.Find(oldInfo.ParentId);
            if (parentNode == null)
            {
                return ErrorId.ErrorNotFoundGroup;
            }

            ///起動成功条件がDB連携用の機器の場合とは異なる場合がありエラー発生
            ///プロジェクター追加機能
            ///機器登録ツリーの[情報変更]...プロジェクター追加
            parentNode.Remove(oldInfo);

            parentNode.Add(newInfo);
            newInfo.IsRegistered = true;

            // Handlers are attached here, so the replacement reports errors from the moment it
            // enters the tree.
            addEventHandler(newInfo);

            if (isSave)
            {
                return Save();
            }
            return ErrorId.Success;
        }

        #endregion

        #endregion

        #endregion

        #region EventHandler

        /// <summary>
        /// TestConnectionプロセスが終了した場合の処理。
        /// </summary>
        /// <param name="sender">対象のTestConnectionプロセスのインスタンス。</param>
        /// <param name="e">対象のTestConnectionプロセスの結果。</param>
        private void TestConnectionProcess_Finished(object sender, EventArgs e)
        {
            TestConnectionProcess process = sender as TestConnectionProcess;
            if ((process == null) || (process.Projector == null))
            {
                return;
            }

            ErrorId ret = process.Result;
            // The finally block raises TestConnectionFinished for every non-null process, whether
            // the test failed, passed or the model check threw. A failed test skips the model
            // check and reports the process result.
            try
            {
                if (ret != ErrorId.Success)
                {
                    return;
                }

                ret = checkTestConnectResult(process.Projector);
            }
            finally
            {
                OnTestConnectionFinished(new TestConnectionFinishedEventArgs(process.Projector, ret));
            }
        }

        /// <summary>
        /// プロジェクター情報が整合性のとれたものかどうかの確認。
        /// 正常ならSuccess、整合性がとれないならそのエラーコード。
        /// </summary>
        /// <param name="pInfo">プロジェクター情報。</param>
        /// <returns>確認結果を示すエラーコード。</returns>
        private ErrorId checkTestConnectResult(DeviceInfoBase pInfo)
        {
            // Unregistered tests, including PJLink clones from TestConnection, succeed without
            // comparison. A registered one must still be in the tree and have the same model
            // according to EqualsModel.
            if (!pInfo.IsRegistered)
            {
                return ErrorId.Success;
            }

            DeviceInfoBase presentInfo
                = RegisteredProjectors.Find(item => item.Id == pInfo.Id);
            if (presentInfo == null)
            {
                return ErrorId.ErrorNotFoundProjector;
            }
            return presentInfo.EqualsModel(pInfo);
        }

        /// <summary>
        /// コマンドプロセスからのエラー情報の通知メソッド
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">E</param>
        private void ProjectorInfo_ErrorAdded(object sender, ErrorStatusEventArgs e)
        {
            DeviceInfoBase info = sender as DeviceInfoBase;
            if ((info == null) || (info.Status == null) || (e == null))
            {
                return;
            }

            // One timestamp is used for the device's last error date, the error log entry and the
            // notification, so all three agree.
            DateTime occurredAt = DateTime.Now;
            info.Status.LastErrorDate = occurredAt;
            // Separate NotificationItem instances go to the log and to the notifier; the empty
            // RemainingCapacityInfo carries no capacity data.
            ErrorLogManager.Instance.Add(new NotificationItem(occurredAt, info, e.StatusList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
            _notifyManager.Add(new NotificationItem(occurredAt, info, e.StatusList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
        }

        /// <summary>
        /// コマンドプロセスからのエラー情報の解除通知メソッド
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">E</param>
        private void ProjectorInfo_ErrorRecovered(object sender, ErrorStatusEventArgs e)
        {
            DeviceInfoBase info = sender as DeviceInfoBase;
            if ((info == null) || (info.Status == null) || (e == null))
            {
                return;
            }

            DateTime recoveredAt = DateTime.Now;
            // Recovered statuses go in the fourth argument with the added list null, the mirror of
            // ErrorAdded.
            ErrorLogManager.Instance.Add(new NotificationItem(recoveredAt, info, null, e.StatusList, new RemainingCapacityInfo.RemainingCapacityInfo()));
            _notifyManager.Add(new NotificationItem(recoveredAt, info, null, e.StatusList, new RemainingCapacityInfo.RemainingCapacityInfo()));
        }

        /// <summary>
        /// コマンドプロセスからの情報の通知メソッド(高燃費モード)
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">E</param>
        private void DeviceInfo_SystemLogSet(object sender, ProjectorEventArgs e)
        {
            DeviceInfoBase info = sender as DeviceInfoBase;
            if ((info == null) || (info.Status == null) || (e == null))
            {
                return;
            }
            // An item with neither added nor recovered statuses goes to the notifier only; nothing
            // is written to the error log.
            _notifyManager.Add(new NotificationItem(DateTime.Now, info, null, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
        }

        /// <summary>
        /// コマンドプロセスからの情報更新完了通知メソッド
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">E</param>
        private void ProjectorInfo_UpdateFinished(object sender, ProjectorEventArgs e)
        {
            // The sender is the update process and the device comes from the arguments; a sender
            // of another type is ignored.
            UpdateInfoProcess process = sender as UpdateInfoProcess;
            if (process == null)
            {
                return;
            }

            DateTime finishedAt = DateTime.Now;
            // Runs under the device lock, so other handlers that lock the same device cannot
            // change its status list while it is filtered.
            lock (e.Projector)
            {
                // エラー情報が残っている場合は、下記の処理は不要
                if (!e.Projector.Status.List.Exists(item => ((ErrorType.ModelNotMatched | ErrorType.UnknownFirmware) == (item.Type & (ErrorType.ModelNotMatched | ErrorType.UnknownFirmware))) ||
                                                           ((ErrorType.ModelNotMatched | ErrorType.KnownFirmware) == (item.Type & (ErrorType.ModelNotMatched | ErrorType.KnownFirmware)))))
                {
                    // When no model-mismatch entry is present, leftover PartialDifferentProjector
                    // entries are removed and logged as recovered. A mismatch entry is one whose
                    // Type has both the ModelNotMatched bits and the UnknownFirmware or
                    // KnownFirmware bits; ModelNotMatched alone does not count.
                    if (e.Projector.Status.List.Exists(item => ErrorType.PartialDifferentProjector == (item.Type & ErrorType.PartialDifferentProjector)))
                    {
                        // プロジェクター情報の機種不整合アラートが存在した場合は残っている場合は解除して、再表示する
                        List<ErrorStatus> recoveredList = e.Projector.Status.List.FindAll(item => ErrorType.PartialDifferentProjector == (ErrorType.PartialDifferentProjector & item.Type));
                        e.Projector.Status.List.RemoveAll(item => ErrorType.PartialDifferentProjector == (item.Type & ErrorType.PartialDifferentProjector));
                        ErrorLogManager.Instance.Add(new NotificationItem(finishedAt, e.Projector, null, recoveredList, new RemainingCapacityInfo.RemainingCapacityInfo()));
                        _notifyManager.Add(new NotificationItem(finishedAt, e.Projector, null, recoveredList, new RemainingCapacityInfo.RemainingCapacityInfo()));
                    }
                }

                // エラー情報が残っている場合は、下記の処理の判定は不要
                if (e.Projector.Status.List.Exists(item => ((ErrorType.ModelNotMatched | ErrorType.UnknownFirmware) == (item.Type & (ErrorType.ModelNotMatched | ErrorType.UnknownFirmware))) ||
                                                           ((ErrorType.ModelNotMatched | ErrorType.KnownFirmware) == (item.Type & (ErrorType.ModelNotMatched | ErrorType.KnownFirmware)))))
                {
                    //機種不整合の状態が存在した場合             //かつ、プロジェクター情報の無信号制御アラートが存在するか
                    if (!e.Projector.Status.List.Exists(item => (ErrorType.PartialDifferentProjector == (item.Type & ErrorType.PartialDifferentProjector) && (item.DetailMessageId.EndsWith("NSC0001")))))
                    {
                        //無信号制御を行う場合
                        if (e.Projector.Setting.NoSignalControl != SignalControlMode.Disable)
                        {
                            // HotPlug制御処理
                            PJAW.Controller.Process.SignalControlProcess proc = new SignalControlProcess(e.Projector);
                            // Queued only when a model mismatch is present, no NSC0001 entry
                            // exists yet, and no-signal control is not Disable.
                            PjCommunicateManager.Instance.EnQueue(proc);
                        }
                    }
                }
            }

            // Any information on the device queues an item, even when nothing changed in the list
            // above.
            if (e.Projector.IsExistAnyInformation)
            {
                _notifyManager.Add(new NotificationItem(finishedAt, e.Projector, null, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
            }
            // Manual updates reconcile the log and notify at once; polled updates leave this to
            // the all-device finish handler.
            if (CommProcessType.ManualUpdate == process.ProcessType)
            {
                // 手動更新の時は、DBに残っていないErrorの判定処理を行って、ログを残す
                ErrorLogManager.Instance.Execute(_rootGroup);
                //手動更新の時は、直接エラーイベントを発生させる
                _notifyManager.Execute();
            }
        }

        /// <summary>
        /// ツリー更新処理(機種不一致)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectorInfo_ReplaceTreeRequest(object sender, ReplaceTreeRequestEventArgs e)
        {
            // PJLink⇒EWSに変更されたデバイスを取得し、置換する
            updateDefferentDeviceInfo(e.TargetDevice, e.NewDevice, ClearProjectorInfoKind.ModelPromoted);
        }

        /// <summary>
        /// SignalControledメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceInfo_SignalControled(object sender, SignalControledEventArgs e)
        {

            // プロジェクターの取得は、PJLink非対応
            DeviceInfoBase projector
                = RegisteredProjectors.Find(item => item.Id == e?.Projector?.Id);
            // The device is looked up again by Id among registered devices, so an event from an
            // object no longer in the tree is dropped.
            if ((projector == null))
            {
                return;
            }

            // 排他制御
            lock(projector)
            {
                DateTime occurredAt = DateTime.Now;

                string detailMessageId, procedureMessageId;
                bool isFp = projector.ModelInformation?.IsFlatPanel ?? false;
                // Modes without message ids produce no entry.
                if (!ErrorStatus.GetNoSignalControlMessageId(e.Mode, isFp, out detailMessageId, out procedureMessageId))
                {
                    return;
                }

                // Flat panels get their own message ids through isFp.
                ErrorStatus status = new ErrorStatus(ErrorType.PartialDifferentProjector, DefinitionManager.Instance.GetMessageId(detailMessageId, isFp));
                status.ProcedureMessageId.Add(DefinitionManager.Instance.GetMessageId(procedureMessageId, isFp));

                // An entry equal to an existing one is not added again, so repeated control events
                // are logged once.
                if (projector.Status.List.Exists(item => item.Equals(status)))
                {
                    // すでにエラー情報リストに追加されていたら、何もしない
                    return;
                }

                // エラー情報リストにエラー情報を追加する
                projector.Status.List.Add(status);
                // addList holds only the new entry, so the log and the notification describe just
                // this change.
                List<ErrorStatus> addList = new List<ErrorStatus>();
                addList.Add(status);

                // エラーログに追加する
                ErrorLogManager.Instance.Add(new NotificationItem(occurredAt, projector, addList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));

                // 登録済みのErrorで、追加のErrorに含まれていないErrorがあった場合は、エラーログに情報を追加する。（DB情報？）
                ErrorLogManager.Instance.Execute(_rootGroup);

                // エラーイベントを発生させる
                _notifyManager.Execute(new NotificationItem(occurredAt, projector, addList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
            }
        }

        /// <summary>
        /// 無信号制御によるエラー情報リストクリア処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceInfo_NoSignalRecovered(object sender, ProjectorEventArgs e)
        {
            // プロジェクターの取得は、PJLink非対応
            DeviceInfoBase projector
                = RegisteredProjectors.Find(item => item.Id == e?.Projector?.Id);
            if ((projector == null))
            {
                return;
            }
            // 排他処理
            lock (projector)
            {
                DateTime occurredAt = DateTime.Now;

                // エラーリストから、無信号エラーを探す
                List<ErrorStatus> recoverList = projector.Status.List.FindAll(item => (ErrorType.PartialDifferentProjector == (ErrorType.PartialDifferentProjector & item.Type)));
                // Nothing is logged when no PartialDifferentProjector entry exists.
                if (recoverList.Count == 0)
                {
                    return;
                }
                // Every PartialDifferentProjector entry is removed, not only the no-signal ones,
                // and all of them are logged as recovered.
                projector.Status.List.RemoveAll(item => (ErrorType.PartialDifferentProjector == (ErrorType.PartialDifferentProjector & item.Type)));

                // ErrorログDBに無信号制御の解除を登録する
                ErrorLogManager.Instance.Add(new NotificationItem(occurredAt, projector, null, recoverList, new RemainingCapacityInfo.RemainingCapacityInfo()));

                // 登録済みのErrorで、追加のErrorに含まれていないErrorがあった場合は、エラーログに情報を追加する。（DB情報？）
                ErrorLogManager.Instance.Execute(_rootGroup);

                // エラーイベントを発生させる
                _notifyManager.Execute(new NotificationItem(occurredAt, projector, null, recoverList, new RemainingCapacityInfo.RemainingCapacityInfo()));
            }
        }

        /// <summary>
        /// Sos未達解除処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceInfo_SosRecovered(object sender, ProjectorEventArgs e)
        {
            // プロジェクターの取得は、PJLink非対応
            DeviceInfoBase projector
                = RegisteredProjectors.Find(item => item.Id == e?.Projector?.Id);
            if ((projector == null))
            {
                return;
            }
            // 排他制御
            lock (projector)
            {
                // No recovery is recorded when no SOS error is present.
                if (!projector.IsExistSosError)
                {
                    // WEB通知遅延により、Sos未達が表示されなかった場合が被ったので
                    // 解除メールの通知もやめる
                    return;
                }

                // A recovery within 10 seconds of the recorded SOS time is ignored: an SOS stamped
                // 7 seconds ago stays, one stamped 11 seconds ago is removed. SosErrorDate is the
                // time carried by the SOS notification, not its arrival time.
                if ((DateTime.Now - projector.Status.SosErrorDate) <= new TimeSpan(0, 0, 10))
                {
                    // 起動直後の一斉取得時、WEBリマインド側のリストで
                    // 取得時Sos未達の装置が
                    // アップデートタイミングでSos未達が解除されている、
                    // もしくはクリア合間でErrorになっているかの可能性がないとは
                    // 言い切れないので、10秒経っていないアクセスは、無条件で回避
                    Logger.Instance.WriteInfoTrace(string.Format("Sos Recover canceled, because error occurred within 10 seconds.\r\n({0}) [{1}]", projector.Name, projector.Id));
                    return;
                }
                // エラーリストから、Sos未達エラーを削除する
                // エラーリストの取得
                List<ErrorStatus> alarmsDelRemoedList = new List<ErrorStatus>(projector.Status.List);
                // Sos未達エラー削除
                alarmsDelRemoedList.RemoveAll(item => (ErrorType.SosError == (ErrorType.SosError & item.Type)) && item.DetailMessageId.EndsWith("SOS0001"));
                // The filtered copy replaces the list object. The removal is neither logged nor
                // notified, unlike the other recoveries.
                projector.Status.List = alarmsDelRemoedList;
            }
        }

        /// <summary>
        /// Sos未達の自己通知を受信した場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelfNotificationManager_NotificationReceived(object sender, SelfNotificationReceivedEventArgs e)
        {
            // 通知元のIPアドレスからデバイスを取得
            DeviceInfoBase projector
                = RegisteredProjectors.Find(item => item.IpAddress.Equals(e.IPAddress));
            // The sender is matched by exact IP string; an unknown sender is only logged as a
            // warning.
            if (projector == null)
            {
                Logger.Instance.WriteWarningTrace(string.Format("Sos error device not found.({0})", e.IPAddress), ErrorId.ErrorNotFoundDevice);
                return;
            }
            // 排他制御
            lock (projector)
            {
                if (ProjectorConnectStatus.DifferentProjector == projector.ConnectStatus)
                {
                    Logger.Instance.WriteWarningTrace(string.Format("Sos error received from different device.\r\n({0}) [{1}]", projector.Name, projector.Id), ErrorId.ErrorDifferentDevice);
                    return;
                }

                DateTime occurredAt = DateTime.Now;
                ErrorStatus error = null;
                // Only SosError notifications with an SOS0001 detail id are taken. SosErrorDate is
                // set before the duplicate check, so a repeated notice still moves the 10-second
                // window used by DeviceInfo_SosRecovered.
                if (e.Type.Equals(ErrorType.SosError) && e.DetailMessageId.EndsWith("SOS0001"))
                {
                    projector.Status.SosErrorDate = e.Time;
                    bool isFp = projector.ModelInformation?.IsFlatPanel ?? false;
                    error = new ErrorStatus(e.Type, DefinitionManager.Instance.GetMessageId(e.DetailMessageId, isFp),
                                            e.ProcedureMessageId.ConvertAll(item => DefinitionManager.Instance.GetMessageId(item, isFp)));
                }

                if (error == null || projector.Status.List.Exists(item => item.Equals(error)))
                {
                    // 対象外、またはすでにエラー情報リストに追加されていたら、何もしない
                    return;
                }

                // エラー情報リストにエラー情報を追加する
                projector.Status.List.Add(error);
                List<ErrorStatus> addList = new List<ErrorStatus>();
                addList.Add(error);

                // エラーログに追加する
                ErrorLogManager.Instance.Add(new NotificationItem(occurredAt, projector, addList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));

                // Reconciles the log against the whole tree after the add, as the signal-control
                // handlers do.
                ErrorLogManager.Instance.Execute(_rootGroup);

                // エラーイベントを発生させる
                _notifyManager.Execute(new NotificationItem(occurredAt, projector, addList, null, new RemainingCapacityInfo.RemainingCapacityInfo()));
            }
        }

        #endregion

        #region Param

        /// <summary>
        /// 残量メール判定を行う
        /// </summary>
        /// <returns>true 残量がない</returns>
        private bool CheckRemainingCapacity()
        {
            bool answer = false;
            DateTime checkDate = DateTime.Now;
            RemainingCapacityInfo.RemainingCapacityInfo info = new RemainingCapacityInfo.RemainingCapacityInfo();
            // The first line of the file under common application data names the save folder.
            // Without the file nothing is measured or queued, and false is returned.
            string logPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SWA740_FOLDER), SWA740_SAVEFILE);
            if (File.Exists(logPath))
            {
                using (StreamReader reader = new StreamReader(logPath, Encoding.GetEncoding("UTF-8")))
                {
                    string save_path = reader.ReadLine();
                    if (save_path != null)
                    {
                        try
                        {
                            // The drive root of the save path is measured through the WMI
                            // Win32_LogicalDisk instance named by its first two characters, such
                            // as C: for a root of C:\.
                            string drive = Path.GetPathRoot(save_path);
                            if (Directory.Exists(drive))
                            {
                                ManagementObject disk = new ManagementObject("Win32_LogicalDisk=\"" + drive.Substring(0, 2) + "\"");
                                UInt64 totalCapacity = (UInt64)disk.Properties["Size"].Value;
                                UInt64 remainingCapacity = (UInt64)disk.Properties["FreeSpace"].Value;

                                // Low space means strictly below 1,024,000,000 bytes: 900,000,000
                                // free is low, 2,000,000,000 is not.
                                if (remainingCapacity < MINIMUM_REMAINING_CAPACITY) answer = true; //空が短い

                                info.RemainingCapacity = remainingCapacity;
                                info.TerminalName = Environment.MachineName;
                                info.TotalCapacity = totalCapacity;
                                info.WarnigCapacity = answer;
                                info.SaveFolderPath = save_path;
                            }
                            else
                            {
                                // A missing drive, like any failure in the catch below, counts as
                                // low, with zero sizes and a note appended to the path.
                                answer = true;
                                info.RemainingCapacity = 0;
                                info.TerminalName = Environment.MachineName;
                                info.TotalCapacity = 0;
                                info.WarnigCapacity = answer;
                                info.SaveFolderPath = save_path + "  ::Save Folder not found.";
                            }
                        }
                        catch
                        {
                            answer = true;
                            info.RemainingCapacity = 0;
                            info.TerminalName = Environment.MachineName;
                            info.TotalCapacity = 0;
                            info.WarnigCapacity = answer;
                            info.SaveFolderPath = save_path + "  ::Save Folder not found.";
                        }
                    }
                }

                //アラートが存在しない場合でも通知を行った際に、AlertRemind.csvの最終送信日を更新していないと
                //残量メールが通知されないので、通知は行う必要はある
                var data = _rootGroup.AllProjectorList.FirstOrDefault();
                // An item is queued on every check while the file exists, low or not, with the
                // first device from AllProjectorList (none when no device is registered) as its subject.
                NotificationItem item = new NotificationItem(checkDate, data, null, null, info);
                _notifyManager.Add(item);
            }
            return answer;
        }

        #endregion

        #region NotifyMethod

        /// <summary>
        /// 情報更新完了通知を遅延する(AllProjectorUpdateOnGoing用)
        /// </summary>
        private void NotifyAllProjectorUpdateinfoFinished()
        {
            // 手動で動かしたときでも、ポーリングインターバル的に裏で常時動いているので、キャンセルフラグが立っていない限り、終わったときにDB更新通知をする。
            if (false == AllProjectorUpdateInfoCanceled)
            {
                PJAWDBUpload.UploadDatabaseAll();
            }
            else
            {
                AllProjectorUpdateInfoCanceled = false;
            }
        }

        /// <summary>
        /// 情報更新完了通知をする
        /// </summary>
        public void NotifyProjectorUpdateinfoFinished()
        {
            // Uploads unconditionally and leaves the cancel flag untouched.
            PJAWDBUpload.UploadDatabaseAll();
        }

        #endregion

        #region Log

        /// <summary>
        /// RootGroup情報ログ書き出し
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        private void writeProjectorTreeLog(string message)
        {
            ProjectorLogger.WriteProjectorTreeLog(message, _rootGroup);
        }

        /// <summary>
        /// プロジェクター情報ログ書き出し
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        private void writeTreeNodeLog(TreeNodeBase node, string message)
        {
            ProjectorLogger.WriteTreeNodeLog(node, message);
        }

        #endregion

        #region ネットワークカメラ

        /// <summary>
        /// TestConnectionプロセスが終了した場合の処理。
        /// </summary>
        /// <param name="sender">対象のStreamingAddressプロセスのインスタンス。</param>
        /// <param name="e">対象のStreamingAddressプロセスの結果。</param>
        private void NetworkCameraTestConnectionProcess_Finished(object sender, EventArgs e)
        {
            NetworkCameraTestConnectionProcess process = sender as NetworkCameraTestConnectionProcess;
            if ((process == null) || (process.NetworkCamera == null))
            {
                return;
            }

            // Passes the process result on as it is; unlike projector tests, no registered-model
            // comparison is made.
            OnNetworkCameraTestConnectionFinished(new NetworkCameraTestConnectionFinishedEventArgs(process.NetworkCamera, process.Result));
        }

        /// <summary>
        /// ネットワークカメラの存在チェック。
        /// </summary>
        /// <param name="deviceId">デバイスのId。</param>
        /// <param name="networkCameraSerialNumber">ネットワークカメラのシリアルナンバー。</param>
        /// <param name="device">見つかったデバイス情報を返す。</param>
        /// <param name="networkCamera">見つかったネットワークカメラ情報を返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId existsNetworkCamera(Guid deviceId, Guid networkCameraId, out DeviceInfoBase device, out NetworkCameraInfo networkCamera)
        {

            device = null;
            networkCamera = null;

            // A device Id searches the device's attached list by camera Id. A group Id returns the
            // group's camera when it is a camera group, whatever networkCameraId is.
            device = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (device == null)
            {
                GroupInfo group = _rootGroup.Find(deviceId) as GroupInfo;
                if (group == null)
                {
                    // A missing group is reported as a missing camera, not a missing device.
                    return ErrorId.ErrorNotFoundNetworkCamera;
                }
                if (group.IsCamera)
                {
                    networkCamera = group.networkCameraInfo;
                }
                else
                {
                    return ErrorId.ErrorNotFoundNetworkCamera;
                }

            }
            else
            {
                networkCamera = device.AroundDeviceInfos.FindDevice(networkCameraId) as NetworkCameraInfo;
                if (networkCamera == null)
                {
                    return ErrorId.ErrorNotFoundNetworkCamera;
                }
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// プロジェクターの存在チェック。
        /// </summary>
        /// <param name="deviceId">デバイスのId。</param>
        /// <param name="device">見つかったデバイス情報を返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId existsDevice(Guid deviceId, out DeviceInfoBase device)
        {
            device = null;

            device = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (device == null)
            {
                return ErrorId.ErrorNotFoundDevice;
            }

            return ErrorId.Success;
        }

        #endregion

        #region DIO

        /// <summary>
        /// DIO削除。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId deleteDioSetting(Guid deviceId, Guid networkCameraId)
        {
            ErrorId ret = DioManager.Instance.Delete(deviceId, networkCameraId);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// DIO変更。
        /// </summary>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId resetDioSetting(Guid deviceId, Guid networkCameraId, DioSetting dioSetting, bool checkMax)
        {
            // A null setting removes the DIO entry.
            if (dioSetting == null)
            {
                return deleteDioSetting(deviceId, networkCameraId);
            }
            // The port limit is checked only when the caller asks for it through checkMax;
            // otherwise the DIO manager resets the entry directly.
            if (checkMax && DioManager.Instance.IsMaxSupport(networkCameraId))
            {
                return ErrorId.ErrorMaxDeviceIOConnector;
            }
            ErrorId ret = DioManager.Instance.Reset(deviceId, networkCameraId);
            if (ret != ErrorId.Success)
            {
                return ret;
            }
            return ErrorId.Success;
        }

        #endregion

        #region デジタルリンクスイッチャーメーカー

        /// <summary>
        /// DigitalLinkSwithcerプロセスが終了した時の処理。
        /// </summary>
        /// <param name="sender">対象のDigitalLinkSwithcerプロセスのインスタンス</param>
        /// <param name="e">対象のDigitalLinkSwithcerプロセスの結果</param>
        private void DigitalLinkSwitcherTestConnectionProcessFinished(object sender, EventArgs e)
        {
            DigitalLinkSwitcherTestConnectionProcess process = sender as DigitalLinkSwitcherTestConnectionProcess;
            if ((process == null) || (process.DigitalLinkSwithcer == null))
            {
                return;
            }

            OnDigitalLinkSwithcerTestConnectionFinished(new DigitalLinkSwitcherTestConnectionFinishedEventArgs(process.DigitalLinkSwithcer, process.Result));
        }

        /// <summary>
        /// デジタルリンクスイッチャーメーカーの存在チェック。
        /// </summary>
        /// <param name="deviceId">デバイスのId。</param>
        /// <param name="digitalLinkSwitcherId">デジタルリンクスイッチャーメーカーのデバイスID。</param>
        /// <param name="device">見つかったデバイス情報を返す。</param>
        /// <param name="digitalLinkSwitcher">見つかったデジタルリンクスイッチャーメーカー情報を返す。</param>
        /// <returns>処理の結果を表す値。</returns>
        private ErrorId existsDigitalLinkSwitcher(Guid deviceId, Guid digitalLinkSwitcherId, out DeviceInfoBase device, out DigitalLinkSwitcherInfo digitalLinkSwitcher)
        {

            device = null;
            digitalLinkSwitcher = null;

            device = _rootGroup.Find(deviceId) as DeviceInfoBase;
            if (device == null)
            {
                return ErrorId.ErrorNotFoundDevice;
            }
            // Only devices can hold switchers, so a group Id gives ErrorNotFoundDevice.
            digitalLinkSwitcher = device.AroundDeviceInfos.FindDevice(digitalLinkSwitcherId) as DigitalLinkSwitcherInfo;
            if (digitalLinkSwitcher == null)
            {
                return ErrorId.ErrorNotFoundDigitalLinkSwitcher;
            }
            return ErrorId.Success;
        }

        #endregion

        #endregion
    }
}

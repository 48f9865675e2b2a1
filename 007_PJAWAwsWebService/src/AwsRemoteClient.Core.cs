/*
 * The web service's way to PJAW.exe: each member of AwsRemoteClient asks AdvanceWarningInterface
 * over .NET Remoting (MainServerUrl of the .config, on 127.0.0.1) and hands the answer back in the
 * web service's types. This file holds the members for sign-in, users, licence, the tree and its
 * registration, and the application's own information.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using PJAW.Activation;
using PJAW.AwsWebService.Data;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;
using PJAW.UserList;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        /// <summary>Days before the licence ends from which Login warns.</summary>
        private const int EXPIRE_SOON_DAYS = 30;

        /// <summary>
        /// Looking up the registered channel by this name is how the getter registers it only once
        /// per process.
        /// </summary>
        private const string CHANNEL_NAME = "PJAW.RemoteClient";
        /// <summary>
        /// This lock lets only one thread check for and register the channel, since registering a
        /// second channel with the same name fails.
        /// </summary>
        private static readonly object _channelLock = new object();

        /// <summary>PJAW.exe's AdvanceWarningInterface at MainServerUrl of the .config.</summary>
        private static AdvanceWarningInterface awi
        {
            // Each use builds a new proxy. Nothing reaches PJAW.exe until one of its methods is
            // called.
            get
            {
                lock (_channelLock)
                {
                    // The channel also listens (on a free port of 127.0.0.1) for the events that PJAW.exe raises back.
                    if (ChannelServices.GetChannel(CHANNEL_NAME) == null)
                        ChannelServices.RegisterChannel(new TcpChannel(new System.Collections.Hashtable { ["name"] = CHANNEL_NAME, ["port"] = 0, ["bindTo"] = "127.0.0.1" },
                            null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full }), false);
                }
                // Activator.GetObject only makes a proxy for the URL. If PJAW.exe can't be
                // reached, the error shows up at the first remote call instead.
                return (AdvanceWarningInterface)Activator.GetObject(typeof(AdvanceWarningInterface), ConfigurationManager.AppSettings["MainServerUrl"]);
            }
        }

        /// <summary>
        /// Every status other than NONE counts as activated. The overload that takes sessionId
        /// ignores it.
        /// </summary>
        public ErrorId IsActivationActive() => awi.GetLicenseStatus() == LicenseType.NONE ? ErrorId.ID_6002_NotActivated : ErrorId.ID_000_Success;
        public ErrorId IsActivationActive(Guid sessionId) => IsActivationActive();

        /// <summary>Success, or ID_6003_ActivationExpireSoon when the licence ends within EXPIRE_SOON_DAYS.</summary>
        public ErrorId IsActivationExpireSoon()
        {
            var license = awi.GetLicenseInfo();
            // The value includes the time of day of EndDate. For example, an end 30 days away at
            // 12:00 gives 30.5, which is more than 30, so the result is success; an end 20 days
            // away gives ExpireSoon. An end that has already passed gives a negative count, which
            // is also ExpireSoon. When there is no licence, the result is success.
            return license != null && (license.EndDate - DateTime.Today).TotalDays <= EXPIRE_SOON_DAYS ? ErrorId.ID_6003_ActivationExpireSoon : ErrorId.ID_000_Success;
        }

        /// <summary>
        /// sessionId isn't used. auth and projectorId come straight from PJAW.exe's answer.
        /// </summary>
        public ErrorId IsExistUser(Guid sessionId, string user, string password, out UserAuth auth, out Guid projectorId) =>
            awi.IsExistUser(user, password, out auth, out projectorId);

        /// <summary>The user check that licence setup needs before any licence is set.</summary>
        public ErrorId IsExistUserNotLicense(Guid sessionId, string user, string password, out UserAuth auth, out Guid projectorId) =>
            awi.IsExistUser(user, password, out auth, out projectorId);

        public void SetLogInOutEventLog(string message) => awi.DebugLog(message);

        public void UpdateDeviceId(Guid sessionId, string userName, Guid projectorId)
        {
            // A null user name skips the remote call entirely.
            if (userName != null)
                awi.UpdateDeviceId(userName, projectorId);
        }

        /// <summary>
        /// These user operations forward to PJAW.exe unchanged. sessionId plays no part and
        /// PJAW.exe's ErrorId is returned as is.
        /// </summary>
        public ErrorId AddUser(Guid sessionId, string user, string password, UserAuth auth) => awi.AddUser(user, password, auth);
        public ErrorId ChangeUser(Guid sessionId, string user, string password, UserAuth auth) => awi.ChangeUser(user, password, auth);
        public ErrorId DeleteUser(Guid sessionId, string user) => awi.DeleteUser(user);
        public ErrorId CheckUserPassword(Guid sessionId, string user, string password) => awi.CheckUserPassword(user, password);
        public ErrorId ChangeUserPassword(Guid sessionId, string user, string oldPassword, string newPassword) => awi.ChangeUserPassword(user, oldPassword, newPassword);

        public ErrorId GetUserList(Guid sessionId, string userName, UserAuth auth, out List<UserInfo> userList)
        {
            List<RegistUserInfo> list;
            ErrorId ret = awi.GetUserList(userName, auth, out list);
            // A null list from PJAW.exe gives a null userList. Otherwise each entry keeps its
            // name, authority and device ID.
            userList = list?.ConvertAll(u => new UserInfo { User = u.UserName, Auth = u.Auth, DeviceId = u.DeviceId });
            return ret;
        }

        public ErrorId GetActivationInfo(out RemoteActivationInfo info)
        {
            var activation = awi.GetActivationInfo();
            // This makes two remote calls. With no activation, License is null and ActivatedDate
            // is DateTime.MinValue, and the method still reports success.
            info = new RemoteActivationInfo { Status = awi.GetLicenseStatus(), License = activation?.License, ActivatedDate = activation?.ActivatedDate ?? DateTime.MinValue };
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetLicenseStatus(out LicenseType status)
        {
            // Success is returned whatever status PJAW.exe gives; the caller has to read status.
            status = awi.GetLicenseStatus();
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetLicenseInfo(out RemoteLicenseInfo info)
        {
            info = RemoteLicenseInfo.From(awi.GetLicenseInfo());
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetLicenseInfoAll(out RemoteLicenseInfo info, out List<LMLicense> additionalLicenseInfo)
        {
            LicenseInfo license;
            List<LicenseInfo> warehouse;
            ErrorId ret = awi.GetLicenseInfoAll(out license, out warehouse);
            info = RemoteLicenseInfo.From(license);
            // A null additional-licence list becomes an empty one, so callers can always iterate.
            // PJAW.exe's ErrorId is returned.
            additionalLicenseInfo = (warehouse ?? new List<LicenseInfo>()).ConvertAll(l => new LMLicense { License = l });
            return ret;
        }

        /// <summary>
        /// Only checks the code and reads out the attempt state, without setting up a licence. The
        /// result is both stored in info and returned.
        /// </summary>
        public ErrorId CheckLicenseWithCode(SetupLicenseCodeRequest req, out SetupLicenseCodeResult info)
        {
            info = new SetupLicenseCodeResult();
            int setupErrorId, remainingAttempts;
            string unavailableUntil;
            info.Result = awi.GetActivationInfoFromCode(req.SetupCode, req.LicenseType, req.StartDate, req.EndDate, out setupErrorId, out remainingAttempts, out unavailableUntil);
            info.SetupErrorId = setupErrorId;
            info.RemainingAttempts = remainingAttempts;
            info.UnavailableUntil = unavailableUntil;
            return info.Result;
        }

        /// <summary>
        /// Unlike CheckLicenseWithCode, this sets the licence up, and only the setup error ID is
        /// filled in besides the result.
        /// </summary>
        public ErrorId SetupLicenseWithCode(SetupLicenseCodeRequest req, out SetupLicenseCodeResult info)
        {
            info = new SetupLicenseCodeResult();
            int setupErrorId;
            info.Result = awi.SetupLicenseWithCode(req.SetupCode, req.LicenseType, req.StartDate, req.EndDate, out setupErrorId);
            info.SetupErrorId = setupErrorId;
            return info.Result;
        }

        public ErrorId CheckLicenseWithFile(string licenseFilePath, out CheckLicenseFileResult info)
        {
            info = new CheckLicenseFileResult();
            int setupErrorId, type, remainingAttempts;
            string typeName, startDate, endDate, unavailableUntil, locationId, userName, password;
            // The file is read on this machine, and its text, not its path, goes to PJAW.exe. A
            // missing file makes File.ReadAllText throw before anything is asked.
            info.Result = awi.GetActivationInfoFromFile(File.ReadAllText(licenseFilePath), out setupErrorId, out type, out typeName, out startDate, out endDate,
                out remainingAttempts, out unavailableUntil, out locationId, out userName, out password);
            info.SetupErrorId = setupErrorId;
            info.TypeName = typeName;
            info.StartDate = startDate;
            info.EndDate = endDate;
            info.RemainingAttempts = remainingAttempts;
            info.UnavailableUntil = unavailableUntil;
            return info.Result;
        }

        public ErrorId SetupLicenseWithFile(string licenseFilePath, out SetupLicenseFileResult info)
        {
            info = new SetupLicenseFileResult();
            int setupErrorId;
            // As in CheckLicenseWithFile, the file's content is sent, so the path only has to
            // exist where this service runs.
            info.Result = awi.SetupLicenseWithFile(File.ReadAllText(licenseFilePath), out setupErrorId);
            info.SetupErrorId = setupErrorId;
            return info.Result;
        }

        /// <summary>
        /// Converts the tree recursively, so the recursion is as deep as the tree. Child order is
        /// kept.
        /// </summary>
        private static RemoteTreeNode toRemote(TreeNodeBase node)
        {
            var remote = new RemoteTreeNode(node);
            remote.Sub_node.AddRange(node.SubNodes.Select(toRemote));
            return remote;
        }

        public ErrorId GetProjectorTree(Guid sessionId, out RemoteTreeNode root)
        {
            var tree = awi.GetProjectorTree();
            // When PJAW.exe returns no tree, root is null and the result is
            // ErrorLoadProjectorTreeData.
            root = tree == null ? null : toRemote(tree);
            return tree == null ? ErrorId.ErrorLoadProjectorTreeData : ErrorId.ID_000_Success;
        }

        public ErrorId GetProjector(Guid sessionId, Guid id, ClientSoftwareType type, out RemoteProjectorInfo node)
        {
            node = awi.GetProjector(id);
            // A returned node is only accepted when its Id matches the one asked for.
            return node != null && node.Id == id ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundProjector;
        }

        /// <summary>
        /// Each use fetches the whole tree from PJAW.exe and flattens it into its devices. A root
        /// that isn't a GroupInfo makes the cast throw.
        /// </summary>
        private static List<DeviceInfoBase> devices => ((GroupInfo)awi.GetProjectorTree()).GetAllProjectorList();

        public ErrorId GetDeviceIdList(Guid sessionId, out List<DeviceIdInfo> infoList)
        {
            infoList = devices.ConvertAll(d => new DeviceIdInfo { DeviceId = d.Id });
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetDeviceDetail(Guid sessionId, Guid deviceId, DeviceNodeType type, out DeviceDetailInfo info)
        {
            RemoteProjectorInfo projector;
            // The lookup uses ClientSoftwareType.None. On failure Projector stays null, but
            // DeviceId still echoes the request.
            ErrorId ret = GetProjector(sessionId, deviceId, ClientSoftwareType.None, out projector);
            info = new DeviceDetailInfo { DeviceId = deviceId, Projector = ret == ErrorId.ID_000_Success ? projector : null };
            return ret;
        }

        public ErrorId GetProjectorList(Guid sessionId, out List<ProjectorListInfo> list)
        {
            list = devices.ConvertAll(d => new ProjectorListInfo { DeviceId = d.Id, Name = d.Name, IpAddress = d.IpAddress, ModelName = d.ModelName, ParentId = d.ParentId });
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only subnodes that are groups are followed, so devices are left out of the group tree.
        /// </summary>
        private static GroupTreeInfo toGroupTree(GroupInfo group) => new GroupTreeInfo
        {
            Id = group.Id,
            Name = group.Name,
            SubGroups = group.SubNodes.OfType<GroupInfo>().Select(toGroupTree).ToList(),
        };

        public ErrorId GetGroupTreeInfo(Guid sessionId, out GroupTreeInfo treeInfo)
        {
            treeInfo = toGroupTree((GroupInfo)awi.GetProjectorTree());
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetGroupInfo(Guid sessionId, Guid id, out RemoteGroupInfo info)
        {
            // The result is null both when the ID is unknown and when it names a device, and both
            // cases give ErrorNotFoundGroup.
            var group = awi.GetNode(id) as GroupInfo;
            info = group == null ? null : new RemoteGroupInfo { Id = group.Id, Name = group.Name, Memo = group.Memo, IsCamera = group.IsCamera, ParentId = group.ParentId };
            return group == null ? ErrorId.ErrorNotFoundGroup : ErrorId.ID_000_Success;
        }

        public ErrorId GetDeviceIpAddress(Guid sessionId, Guid id, out string ipAddress)
        {
            // A node that isn't a device, or a device with no IP address, gives
            // ErrorNotFoundDevice.
            ipAddress = (awi.GetNode(id) as DeviceInfoBase)?.IpAddress;
            return ipAddress == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
        }

        public ErrorId GetAroundDeviceInfo(Guid sessionId, Guid deviceId, out RemoteAroundDeviceInfo info)
        {
            var device = awi.GetNode(deviceId) as DeviceInfoBase;
            info = device == null ? null : new RemoteAroundDeviceInfo { DeviceId = deviceId, AroundDeviceInfos = device.AroundDeviceInfos };
            return device == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
        }

        /// <summary>
        /// This is true only for devices; a group's ID counts as not found.
        /// </summary>
        public ErrorId IsExistDevice(Guid sessionId, Guid id) => awi.GetNode(id) is DeviceInfoBase ? ErrorId.ID_000_Success : ErrorId.ErrorNotFoundDevice;

        public ErrorId GetDeviceListSummary(Guid sessionId, out List<DeviceSummaryListInfo> info)
        {
            // GatewayDataSend's on-demand send serializes this list as the RDAT data.
            info = devices.ConvertAll(d => new DeviceSummaryListInfo { DeviceId = d.Id, Name = d.Name, IpAddress = d.IpAddress, ModelName = d.ModelName, ConnectStatus = d.ConnectStatus });
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// The preview device list is the same summary of all devices.
        /// </summary>
        public ErrorId GetDeviceListFeaturePreview(Guid sessionId, out List<DeviceSummaryListInfo> info) => GetDeviceListSummary(sessionId, out info);

        /// <summary>
        /// This returns PJMC's own ErrorId and DeviceInfo types, which carry just the ID, name and
        /// IP address.
        /// </summary>
        public PjmcLinkData.Data.ErrorId GetProjectorListForPJMC(out List<PjmcLinkData.Data.DeviceInfo> infoList)
        {
            infoList = devices.ConvertAll(d => new PjmcLinkData.Data.DeviceInfo { DeviceId = d.Id, Name = d.Name, IpAddress = d.IpAddress });
            return PjmcLinkData.Data.ErrorId.Success;
        }

        /// <summary>
        /// Devices that support EWS are stored as GW_CLIENT; all others as None.
        /// </summary>
        private static ClientSoftwareType clientType(bool supportEws) => supportEws ? ClientSoftwareType.GW_CLIENT : ClientSoftwareType.None;

        public ErrorId AddGroup(Guid sessionId, Guid parentId, string name, string memo1, bool isCamera, out Guid guid)
        {
            GroupInfo group;
            guid = Guid.Empty;
            ErrorId ret = awi.CreateGroupInfo(name, memo1 ?? string.Empty, isCamera, out group);
            // Creating and adding are separate remote calls. guid is set only when both succeed;
            // otherwise the first failing ErrorId is returned and guid stays Guid.Empty.
            if (ret == ErrorId.Success && (ret = awi.AddGroup(parentId, group)) == ErrorId.Success)
                guid = group.Id;
            return ret;
        }

        /// <summary>
        /// Null memos become empty strings before they are sent.
        /// </summary>
        public ErrorId ImportDevice(Guid sessionId, Guid parentId, string ipAddr, string user, string password, string pJLinkPassword, string modelName, string deviceName,
            bool supportEws, string memo1, string memo2) =>
            awi.ImportDevice(parentId, ipAddr, user, password, pJLinkPassword, modelName, deviceName, clientType(supportEws), memo1 ?? string.Empty, memo2 ?? string.Empty);

        public ErrorId ChangeDeviceAccountSetting(Guid sessionId, Guid targetId, string user, string password, string pJLinkPassword, string memo1, string memo2) =>
            awi.ChangeDeviceAccountSetting(targetId, user, password, pJLinkPassword, memo1 ?? string.Empty, memo2 ?? string.Empty);

        public ErrorId ChangeProjector(Guid sessionId, Guid targetId, bool supportEws, string ipAddr, string user, string password, string pJLinkPassword, string memo1, string memo2)
        {
            // The device is read from PJAW.exe and its fields are overwritten here. The whole
            // object then goes back through ChangeProjector.
            var device = awi.GetNode(targetId) as DeviceInfoBase;
            if (device == null)
                return ErrorId.ErrorNotFoundDevice;
            device.ClientType = clientType(supportEws);
            device.IpAddress = ipAddr;
            device.UserName = user;
            device.Password = password;
            device.PJLinkPassword = pJLinkPassword;
            device.Memo = memo1 ?? string.Empty;
            device.Memo2 = memo2 ?? string.Empty;
            return awi.ChangeProjector(targetId, device);
        }

        public ErrorId ChangeGroup(Guid sessionId, Guid targetId, string name, string memo1, bool isCamera) =>
            awi.ChangeGroup(targetId, new GroupInfo(name, memo1 ?? string.Empty, isCamera));

        public ErrorId UpdateDifferentDeviceInfo(Guid sessionId, Guid targetId, string modelName, string ipAddr, string user, string password, string pJLinkPassword,
            string name, string memo1, string memo2) =>
            awi.UpdateDifferentDeviceInfo(targetId, ipAddr, user, password, pJLinkPassword, modelName, name, memo1, memo2);

        public ErrorId DeleteNode(Guid sessionId, Guid id) => awi.DeleteInfo(id);

        public ErrorId MoveNode(Guid sessionId, Guid targetId, Guid nodeId) => awi.MoveInfo(targetId, nodeId);

        public ErrorId ChangeDeviceSetting(Guid sessionId, Guid targetId, SignalControlMode noSignalControl) =>
            awi.ChangeDeviceSetting(targetId, new DeviceSetting { NoSignalControl = noSignalControl });

        public ErrorId IsCommunicateDevice(Guid sessionId, Guid deviceId, out bool isCommunicableOfDevice) => awi.IsCommunicateDevice(deviceId, out isCommunicableOfDevice);

        public ErrorId GetApplicationInfo(out RemoteApplicationInfo info)
        {
            var name = typeof(AwsRemoteClient).Assembly.GetName();
            // Name and version belong to this assembly, while the culture comes from PJAW.exe.
            info = new RemoteApplicationInfo { Name = name.Name, Version = name.Version.ToString(), Culture = awi.Culture.Name };
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetLanguage(out LanguageInfo info)
        {
            info = new LanguageInfo { Language = awi.GetLanguage() };
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetLastUpdateDate(Guid sessionId, out LastUpdateDate info)
        {
            info = new LastUpdateDate { Date = awi.GetLastUpdateDate() };
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetServiceDateTime(Guid sessionId, out DateTime serviceDateTime)
        {
            // The date and time are PJAW.exe's clock, not this service's.
            serviceDateTime = awi.GetServiceDateTime();
            return ErrorId.ID_000_Success;
        }
    }
}

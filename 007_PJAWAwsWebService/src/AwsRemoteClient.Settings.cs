/*
 * The members of AwsRemoteClient for the settings that PJAW.exe keeps in its configuration
 * (GetConfiguration / SaveConfiguration): general, mail, SNMP, the kinds and ways of notification,
 * and the message ids that are not notified; and the gateway server and its settings. A setting
 * is saved as the changed data says.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PJAW.Configuration;
using PJAW.Controller.Process.PjCommunicate;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        /// <summary>
        /// The whole configuration is read, changed in place by the caller's action, and saved
        /// back. The configuration's own success code is mapped to ID_000_Success so callers see
        /// one success value; any other code is passed through.
        /// </summary>
        private static ErrorId save(Action<AdvanceWarningConfig> change)
        {
            var config = awi.GetConfiguration();
            change(config);
            ErrorId ret = awi.SaveConfiguration(config);
            return ret == ErrorId.AW_EWS4_ERROR_SUCCESS ? ErrorId.ID_000_Success : ret;
        }

        public ErrorId GetGeneralSetting(Guid sessionId, out GeneralSetting info)
        {
            // The configuration's General object is handed out as it is.
            info = new GeneralSetting { General = awi.GetConfiguration().General };
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only changedData is used: the whole General section is replaced by it, so changedData
        /// must carry every general field, not just the changed ones.
        /// </summary>
        public ErrorId SetGeneralSetting(Guid sessionId, GeneralSetting srcData, GeneralSetting changedData) => save(c => c.General = changedData.General);

        public ErrorId GetSnmpSetting(Guid sessionId, out SnmpSetting info)
        {
            info = new SnmpSetting { Snmp = awi.GetConfiguration().Snmp };
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only changedData is used, and the whole SNMP section is replaced.
        /// </summary>
        public ErrorId SetSnmpSetting(Guid sessionId, SnmpSetting srcData, SnmpSetting changedData) => save(c => c.Snmp = changedData.Snmp);

        public ErrorId GetMailSetting(Guid sessionId, out MailSetting info)
        {
            info = new MailSetting { Mail = awi.GetConfiguration().Mail };
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only changedData is used, and the whole mail section is replaced.
        /// </summary>
        public ErrorId SetMailSetting(Guid sessionId, MailSetting srcData, MailSetting changedData) => save(c => c.Mail = changedData.Mail);

        public ErrorId GetErrorSetting(Guid sessionId, out ErrorSetting info)
        {
            info = new ErrorSetting { Error = awi.GetConfiguration().Error };
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only changedData is used, and the whole error section is replaced.
        /// </summary>
        public ErrorId SetErrorSetting(Guid sessionId, ErrorSetting srcData, ErrorSetting changedData) => save(c => c.Error = changedData.Error);

        public ErrorId GetNotifySetting(Guid sessionId, out NotifySetting info)
        {
            info = new NotifySetting { Notify = awi.GetConfiguration().Notify };
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// Only changedData is used, and the whole notify section is replaced.
        /// </summary>
        public ErrorId SetNotifySetting(Guid sessionId, NotifySetting srcData, NotifySetting changedData) => save(c => c.Notify = changedData.Notify);

        /// <summary>The message ids that the update reports, and those not notified, each with whether it is not.</summary>
        public ErrorId GetNotificationIDInfo(Guid sessionId, out List<NotificationIDInfo> info)
        {
            var prohibited = awi.GetConfiguration().ProhibitionNotificationIds;
            // The known ids are the update's message ids, the connect warning's id and "NSC0001".
            // Union drops duplicates, so an id that is both known and prohibited appears once, and
            // a prohibited id outside the known set is still listed.
            info = UpdateInfoProcess.ErstMessageIds.Concat(new[] { DeviceInfoBase.ConnectWarning.DetailMessageId, "NSC0001" }).Union(prohibited)
                .Select(id => new NotificationIDInfo { Id = id, IsProhibited = prohibited.Contains(id) }).ToList();
            return ErrorId.ID_000_Success;
        }

        /// <summary>
        /// A null list saves an empty one, which leaves no id prohibited.
        /// </summary>
        public ErrorId SetProhibitionNotificationID(Guid sessionId, List<string> messageIDList) => save(c => c.ProhibitionNotificationIds = messageIDList ?? new List<string>());

        public ErrorId GetGwServerInfo(Guid sessionId, out GwServerInfo info)
        {
            info = new GwServerInfo { Server = awi.GetGwServerInfo() };
            // A missing server is reported as an internal server error, and info.Server stays
            // null.
            return info.Server == null ? ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR : ErrorId.ID_000_Success;
        }

        /// <summary>
        /// The server is passed on as given, and the status is awi's.
        /// </summary>
        public ErrorId SetGwServerInfo(Guid sessionId, GwServerInfo info) => awi.SetGwServerInfo(info.Server);

        public ErrorId SetGwServerInfoWithFile(Guid sessionId, string serverInfoFile) => awi.SetGwServerInfoWithFile(serverInfoFile);

        public ErrorId GetGwSetting(Guid sessionId, out GwSetting info)
        {
            info = new GwSetting { Setting = awi.GetGwSetting() };
            // A missing setting is reported as an internal server error.
            return info.Setting == null ? ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR : ErrorId.ID_000_Success;
        }

        public ErrorId SetGwSetting(Guid sessionId, GwSetting info) => awi.SetGwSetting(info.Setting);

        /// <summary>The licence's remote maintenance, whether the gateway server answers, and this location.</summary>
        public ErrorId GetRmStateInfo(out RmStateInfo infomation)
        {
            // LocationId is null when there is no gateway server information.
            infomation = new RmStateInfo { IsRmsLicense = awi.IsRMSLicense(), IsGatewayConnected = awi.GetGwConnectionStatus(), LocationId = awi.GetGwServerInfo()?.LocationId };
            return ErrorId.ID_000_Success;
        }
    }
}

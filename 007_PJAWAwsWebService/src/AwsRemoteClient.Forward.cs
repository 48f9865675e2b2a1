/*
 * The members of AwsRemoteClient that hand a request to the AdvanceWarningInterface member of the
 * same job as it stands: status updates, errors, attached devices, DIO, settings tests, device
 * control and push notifications, the notification mails sent about a device, and its maintenance.
 */
using System;
using System.Collections.Generic;
using PJAW.Configuration;
using PJAW.Control;
using PJAW.Controller;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        public ErrorId UpdateAllProjectorInfo(Guid sessionId) => awi.UpdateStatusAll();

        /// <summary>Queues the update of each device; the first failure is the result.</summary>
        public ErrorId UpdateProjectorInfo(Guid sessionId, List<Guid> deviceList)
        {
            // ret keeps the first failure, but the loop goes on, so every device is still queued.
            // For example, results Success, X, Y give X; a null or empty list gives success.
            ErrorId ret = ErrorId.ID_000_Success;
            foreach (var id in deviceList ?? new List<Guid>())
            {
                ErrorId one = awi.UpdateStatus(id);
                if (ret == ErrorId.ID_000_Success)
                    ret = one;
            }
            return ret;
        }

        public ErrorId DelayUpdateProjectorInfo(Guid sessionId, int delayMinute, out string nextTiming) => awi.DelayUpdateStatus(delayMinute, out nextTiming);
        public ErrorId StopUpdateProjectorInfo(Guid sessionId) => awi.StopUpdateStatus();
        public ErrorId StopAndDelayUpdateProjectorInfo(Guid sessionId, int delayMinute, out string nextTiming) => awi.StopAndDelayUpdateStatus(delayMinute, out nextTiming);
        public ErrorId CancelDelayUpdateProjectorInfo(Guid sessionId) => awi.CancelDelayUpdateStatus();
        public ErrorId UpdateDigitalLinkStatus(Guid sessionId, Guid id, Guid digitalLinkId) => awi.UpdateDigitalLinkStatus(id, digitalLinkId);

        /// <summary>What the last exchange with the switcher found; UpdateDigitalLinkStatus asks it again.</summary>
        public ErrorId GetDigitalLinkStatus(Guid sessionId, Guid id, Guid digitalLinkId, out RemoteDigitalLinkSwitcherInfo info)
        {
            // Null when id is not a device, when no around device has digitalLinkId, or when that
            // device is not a switcher. The values copied are the ones last stored on the
            // switcher; nothing is asked of the switcher here.
            var switcher = (awi.GetNode(id) as DeviceInfoBase)?.AroundDeviceInfos.FindDevice(digitalLinkId) as DigitalLinkSwitcherInfo;
            info = switcher == null ? null : new RemoteDigitalLinkSwitcherInfo
            {
                Id = switcher.Id, IpAddress = switcher.IpAddress, ConnectStatus = switcher.ConnectStatus, SerialNumber = switcher.SerialNumber, LastUpdateDate = switcher.LastUpdateDate,
            };
            return switcher == null ? ErrorId.ErrorNotFoundDigitalLinkSwitcher : ErrorId.ID_000_Success;
        }

        public ErrorId SetReadAlready(Guid sessionId, Guid errorLogId) => awi.SetReadStatus(errorLogId, ErrorReadInfo.Status.Read);
        public ErrorId SetUnread(Guid sessionId, Guid errorLogId) => awi.SetReadStatus(errorLogId, ErrorReadInfo.Status.Unread);

        public ErrorId ChangeNetworkCameraInfo(Guid sessionId, Guid deviceId, NetworkCameraInfo networkCameraInfo, bool isConnect, out Guid guid)
        {
            // guid is taken from the given info, not from awi.
            guid = networkCameraInfo.Id;
            return awi.ChangeNetworkCameraInfo(deviceId, networkCameraInfo);
        }

        /// <summary>Starts the fetch of the camera's image; imageId names the camera whose current image it becomes.</summary>
        public ErrorId NetworkCameraGetImage(Guid sessionId, Guid deviceId, Guid targetId, out string imageId)
        {
            // imageId is the text of targetId.
            imageId = targetId.ToString();
            return awi.NetworkCameraGetImage(deviceId, targetId);
        }

        /// <summary>Starts the fetch of the device's picture; imageId names the device, duration is how long (ms) the picture stays current.</summary>
        public ErrorId RemotePreviewGetImage(Guid sessionId, Guid deviceId, out string imageId, out int duration)
        {
            imageId = deviceId.ToString();
            // duration is RemotePreviewSaveImageProcess's TIME_OUT constant, the same for every
            // device.
            duration = PJAW.Controller.Process.PjCommunicate.RemotePreviewSaveImageProcess.TIME_OUT;
            return awi.RemotePreviewGetImage(deviceId);
        }

        /// <summary>
        /// Same as RemotePreviewGetImage.
        /// </summary>
        public ErrorId GetPreviewImage(Guid sessionId, Guid deviceId, out string imageId, out int duration) => RemotePreviewGetImage(sessionId, deviceId, out imageId, out duration);

        public ErrorId DeleteNetworkCameraInfo(Guid sessionId, Guid deviceId, Guid targetId) => awi.DeleteNetworkCamera(deviceId, targetId);
        public ErrorId ChangeDioSetting(Guid sessionId, Guid deviceId, Guid targetId, DioSetting dioSetting) => awi.ChangeDioSetting(deviceId, targetId, dioSetting);
        public ErrorId ChangeDigitalLinkSwitcherInfo(Guid sessionId, Guid deviceId, DigitalLinkSwitcherInfo digitalLinkSwitcherInfo) => awi.ChangeDigitalLinkSwitcherInfo(deviceId, digitalLinkSwitcherInfo);
        public ErrorId DeleteDigitalLinkSwitcherInfo(Guid sessionId, Guid deviceId, Guid targetId) => awi.DeleteDigitalLinkSwitcher(deviceId, targetId);

        /// <summary>
        /// awi.TestSnmp takes the trap type before the configuration.
        /// </summary>
        public ErrorId TestSnmp(Guid sessionId, SnmpConfig snmp, SnmpTrapType trap) => awi.TestSnmp(trap, snmp);
        public ErrorId TestMail(Guid sessionId, MailConfig mail) => awi.TestMail(mail);


        public ErrorId GetPushNotificationStatus(Guid sessionId, out List<Guid> statusList) => awi.GetPushNotificationStatus(out statusList);
    
        /// <summary>The notification mails sent about the device, newest first.</summary>
        public ErrorId GetHistoryInfo(Guid sessionId, Guid id, out List<HistoryInfo> info)
        {
            // info stays null when id is not a device.
            info = null;
            var device = awi.GetNode(id) as DeviceInfoBase;
            if (device == null)
                return ErrorId.ErrorNotFoundDevice;
            List<NotificationMailContent> mails;
            ErrorId ret = awi.GetNotificationMailList(device, out mails);
            // Makes one HistoryInfo per mail, in the order GetNotificationMailList returns them;
            // that call's result is passed through.
            info = mails.ConvertAll(m => new HistoryInfo { MailId = m.Id, SentDate = m.SentDate, To = m.To, Subject = m.Subject, Body = m.Body });
            return ret;
        }

        /// <summary>Writes one of those mails as Download/mail_&lt;mail id&gt;.txt beside the program.</summary>
        public ErrorId CreateHistoryFile(Guid sessionId, Guid projectorId, Guid mailId, out string path)
        {
            path = null;
            List<HistoryInfo> mails;
            ErrorId ret = GetHistoryInfo(sessionId, projectorId, out mails);
            var mail = mails?.Find(m => m.MailId == mailId);
            // A missing mail gives AW_WEB_ERROR_HISTORY_NOT_FOUND when the lookup itself
            // succeeded, and otherwise the lookup's error, such as ErrorNotFoundDevice.
            if (mail == null)
                return ret == ErrorId.Success ? ErrorId.AW_WEB_ERROR_HISTORY_NOT_FOUND : ret;
            // The file is named by mail id, so a later call for the same mail overwrites it.
            path = downloadPath("mail_" + mailId + ".txt");
            // Writes CRLF header lines, a blank line, then the body.
            System.IO.File.WriteAllText(path, string.Format("Date: {0:yyyy/MM/dd HH:mm:ss}\r\nTo: {1}\r\nSubject: {2}\r\n\r\n{3}\r\n", mail.SentDate, mail.To, mail.Subject, mail.Body));
            return ErrorId.ID_000_Success;
        }
    
        /// <summary>The used time of each part of the device, with its maintenance limit.</summary>
        public ErrorId GetMaintenanceInfo(Guid sessionId, Guid id, out MaintenanceInfo info)
        {
            info = null;
            var device = awi.GetNode(id) as DeviceInfoBase;
            MaintenanceSetting setting = null;
            // The setting is read only for a known device; ret carries either the missing-device
            // error or the settings call's result.
            ErrorId ret = device == null ? ErrorId.ErrorNotFoundDevice : awi.GetMaintenanceSetting(id, out setting);
            if (ret != ErrorId.Success)
                return ret;
            info = new MaintenanceInfo
            {
                Parts = device.PreWarningPartsDataList.ConvertAll(p => new PartsMaintenanceInfo
                {
                    PartsDefId = p.PartsDefId, TotalUseHour = p.TotalUseHour, UseHourSinceReset = p.UseHourSinceReset,
                    Threshold = setting.Parts.Find(s => s.PartsDefId == p.PartsDefId)?.Threshold ?? 0,
                }),
            };
            return ErrorId.ID_000_Success;
        }

        /// <summary>Starts the part's next maintenance period from its current used time.</summary>
        public ErrorId ResetMaintenanceTime(Guid sessionId, Guid id, string parts, out MaintenanceInfo info)
        {
            info = null;
            ErrorId ret = awi.ResetPartsUsedTime(id, parts);
            // On success the refreshed maintenance info is returned; on failure info stays null.
            return ret == ErrorId.Success ? GetMaintenanceInfo(sessionId, id, out info) : ret;
        }

        public ErrorId GetMaintenanceSetting(Guid sessionId, Guid id, out RemoteMaintenanceSetting info)
        {
            MaintenanceSetting setting;
            ErrorId ret = awi.GetMaintenanceSetting(id, out setting);
            // Parts is null when no setting came back, and awi's result is passed through either
            // way.
            info = new RemoteMaintenanceSetting { Parts = setting?.Parts };
            return ret;
        }

        public ErrorId SetMaintenanceSetting(Guid sessionId, Guid id, RemoteMaintenanceSetting srcData, RemoteMaintenanceSetting changedData) =>
            awi.SetMaintenanceSetting(id, changedData.Parts);

        public ErrorId GetDefaultMaintenanceSetting(Guid sessionId, string modelName, out RemoteMaintenanceSetting info)
        {
            MaintenanceSetting setting;
            ModelInformation.ModelInfo model;
            ErrorId ret = awi.GetDefaultMaintenanceSetting(modelName, out setting, out model);
            // The model info from awi is not returned.
            info = new RemoteMaintenanceSetting { Parts = setting?.Parts };
            return ret;
        }
    }
}

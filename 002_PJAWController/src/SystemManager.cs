/*
 * The state of the main server as a whole: licence, the all-device update, and the upload of
 * registration data to the gateway.
 */
using System;
using PJAW.Activation;

namespace PJAW.Controller
{
    public partial class SystemManager
    {
        public static SystemManager Instance { get; } = new SystemManager();

        public void DebugLog(string message) => Logger.Instance.WriteInfoTrace(message);

        public LicenseType GetLicenseStatus() => LicenseType.NONE;

        /// <summary>The category, and so the icon, that PJLink devices are shown with.</summary>
        public int GetPjLinkCategoryNumber() => AppConfigManager.Instance.Config.PjLinkCategoryNumber;

        /// <summary>Whether the update of every device is under way.</summary>
        public bool IsAllProjectorUpdateRunning { get; private set; }

        /// <summary>Sends the registration data to the gateway server; nothing is sent while none is set.</summary>
        public void UploadDatabaseSyncRegistrationData(Guid deviceId, bool isDelete, bool isAll)
        {
            if (!GwSettingManager.Instance.IsServerSet)
                return;
            throw new NotImplementedException(Pending.Settings);
        }
    }
}

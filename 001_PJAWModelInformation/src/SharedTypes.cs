/*
 * Namespaces that the main server's files name without using a type of them, the licence types
 * and the gateway server setting.
 */
namespace PJAW.MonitorInformation { internal class _Placeholder { } }
namespace PJAW.RemoteInterface { internal class _Placeholder { } }

namespace PJAW.Activation
{
    public enum LicenseType { NONE, NORMAL, PRIMITIVE }
}

namespace PJAW.GatewayConfig
{
    /// <summary>The gateway server that the main server sends its data to.</summary>
    [System.Serializable]
    public class GwSettingConfig
    {
        /// <summary>The server's URL, to which the data is posted.</summary>
        public string ServerAddress { get; set; }
        /// <summary>"1" for a server, else a terminal.</summary>
        public string DestinationType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string LocationId { get; set; }
        public string LocationName { get; set; }
        /// <summary>Whether the data is uploaded (a setting).</summary>
        public bool UploadEnabled { get; set; } = true;
    }
}

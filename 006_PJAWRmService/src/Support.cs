/*
 * What the commands of the remote-maintenance service stand on: its logs, its settings (the
 * server and account from its .config, the RM settings in Data/rm_setting.xml), and the RMDB pipe
 * to PJAW.exe.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using PJAW;
using PJAW.DataAccesser;

namespace PJAWRmService.Loggers
{
    /// <summary>The log of the commands executed, one file a month in Data/RmLog.</summary>
    public static class ControlLogger
    {
        private static readonly object _lock = new object();

        public static void Write(DateTime receiveDate, string message)
        {
            lock (_lock)
            {
                var folder = Path.Combine(ApplicationInfo.DataFolderPath, "RmLog");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, receiveDate.ToString("yyyyMM") + "_control.log"), message);
                Console.Write(message);
            }
        }

        public static void WriteException(Exception e, string className, string methodName) =>
            EventLogger.Instance.WriteTrace(className + "." + methodName, e);
    }

    /// <summary>The program's trace log, PJAW.Logger beside the program.</summary>
    public static class EventLogger
    {
        public static Logger Instance => Logger.Instance;
    }
}

namespace PJAWRmService.Exceptions
{
    /// <summary>PJAW.exe gave no registered device.</summary>
    public class FailedToGetDeviceInformationsException : Exception
    {
    }
}

namespace PJAWRmService.Config
{
    /// <summary>The remote-maintenance server and this location's account on it.</summary>
    public class ServerInfo
    {
        public string Url { get; set; }
        public string LocationId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public static class ServerInfoCache
    {
        /// <summary>RmServerUrl, LocationId, UserName and Password of the .config.</summary>
        public static ServerInfo GetData() => new ServerInfo
        {
            Url = ConfigurationManager.AppSettings["RmServerUrl"],
            LocationId = ConfigurationManager.AppSettings["LocationId"],
            UserName = ConfigurationManager.AppSettings["UserName"],
            Password = ConfigurationManager.AppSettings["Password"],
        };
    }
}

namespace PJAWRmConfigAccessor
{
    /// <summary>The RM settings: status interval, keep-alive interval, control allowed, gateway send time, unlock password, initial send time, and whether they are the defaults.</summary>
    public class SettingEntity
    {
        public string Interval { get; set; } = "60";
        public string KeepAliveInterval { get; set; } = "30";
        public string AllowControl { get; set; } = "True";
        public string GatewayDataSendTime { get; set; } = "0";
        public string UnlockPassword { get; set; } = string.Empty;
        public string InitialSendTime { get; set; } = "0";
        public string IsDefault { get; set; } = "True";

        public SettingEntity()
        {
        }

        public SettingEntity(string interval, string keepAliveInterval, string allowControl, string gatewayDataSendTime, string unlockPassword, string initialSendTime, string isDefault)
        {
            Interval = interval;
            KeepAliveInterval = keepAliveInterval;
            AllowControl = allowControl;
            GatewayDataSendTime = gatewayDataSendTime;
            UnlockPassword = unlockPassword;
            InitialSendTime = initialSendTime;
            IsDefault = isDefault;
        }
    }

    /// <summary>Keeps the RM settings in Data/rm_setting.xml.</summary>
    public class SettingRepository
    {
        private static XmlFileAccess<SettingEntity> access => new XmlFileAccess<SettingEntity>(Path.Combine(ApplicationInfo.DataFolderPath, "rm_setting.xml"), false, false);

        /// <summary>The saved settings, or the defaults.</summary>
        public SettingEntity GetData(bool reload)
        {
            SettingEntity entity;
            return access.GetData(out entity) ? entity : new SettingEntity();
        }

        public void Save(SettingEntity entity)
        {
            Directory.CreateDirectory(ApplicationInfo.DataFolderPath);
            if (!access.SetData(entity))
                throw new IOException("rm_setting.xml");
        }
    }
}

namespace NamedPipe.Client
{
    /// <summary>A pipe to PJAW.exe: one command string goes in, an object[] comes back (BinaryFormatter). Mono has no named pipes on Linux, so it is a socket on 127.0.0.1 (RmdbPipePort of the .config).</summary>
    public class PipeClient
    {
        public enum Name { PJAW_NAMED_PIPE_CLIENT_RMDB }

        private readonly int _port;

        public PipeClient(Name name)
        {
            _port = int.Parse(ConfigurationManager.AppSettings["RmdbPipePort"] ?? "8788");
        }

        public void SendData(string command, out object[] result)
        {
            using (var client = new TcpClient("127.0.0.1", _port))
            using (var stream = client.GetStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, command);
                result = (object[])formatter.Deserialize(stream);
            }
        }
    }
}

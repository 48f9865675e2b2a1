/*
 * Data that the main server hands to its clients: licence, settings, users, device control,
 * error-log state, maintenance, DIO and calibration results.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.Activation
{
    /// <summary>The licence that the licence server granted.</summary>
    [Serializable]
    public class LicenseInfo
    {
        public LicenseType Type { get; set; }
        public string TypeName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsRms { get; set; }
    }

    /// <summary>The activation of this installation: the licence in force, if any.</summary>
    [Serializable]
    public class ActivationInfo
    {
        public LicenseInfo License { get; set; }
        public DateTime ActivatedDate { get; set; }
    }
}

namespace PJAW.Configuration
{
    public enum LanguageKind { English, Japanese }

    [Serializable]
    public class GeneralConfig
    {
        public uint HistoryRetentionCount { get; set; } = 10000;
        public LanguageKind Language { get; set; }
        /// <summary>Minutes between two runs of the MMCS schedules.</summary>
        public uint MmcsInterval { get; set; } = 1;
        /// <summary>Whether temperatures are given in degrees Fahrenheit rather than Celsius.</summary>
        public bool IsFahrenheit { get; set; }
    }

    [Serializable]
    public class AdvanceWarningConfig
    {
        public GeneralConfig General { get; set; } = new GeneralConfig();
        public MailConfig Mail { get; set; } = new MailConfig();
        public SnmpConfig Snmp { get; set; } = new SnmpConfig();
        public ErrorConfig Error { get; set; } = new ErrorConfig();
        public NotifyConfig Notify { get; set; } = new NotifyConfig();
        /// <summary>The message ids (ErrorStatus.DetailMessageId) that are not notified.</summary>
        public List<string> ProhibitionNotificationIds { get; set; } = new List<string>();
    }

    /// <summary>The SMTP server that notifications are sent through, and the addresses.</summary>
    [Serializable]
    public class MailConfig
    {
        public string SmtpServer { get; set; } = string.Empty;
        public int SmtpPort { get; set; } = 25;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string From { get; set; } = string.Empty;
        /// <summary>The addresses, separated by commas.</summary>
        public string To { get; set; } = string.Empty;
    }

    /// <summary>Where SNMP traps (v2c) are sent.</summary>
    [Serializable]
    public class SnmpConfig
    {
        public string TrapAddress { get; set; } = string.Empty;
        public int TrapPort { get; set; } = 162;
        public string Community { get; set; } = "public";
    }

    /// <summary>Which kinds of device states are notified.</summary>
    [Serializable]
    public class ErrorConfig
    {
        public bool Error { get; set; } = true;
        public bool Warning { get; set; } = true;
        public bool Recovery { get; set; }
    }

    /// <summary>Which ways notifications go.</summary>
    [Serializable]
    public class NotifyConfig
    {
        public bool Mail { get; set; }
        public bool Snmp { get; set; }
    }

    public enum SnmpTrapType { Error, Warning }
}

namespace PJAW.UserList
{
    /// <summary>An administrator, or a general user (General and User name the same right).</summary>
    public enum UserAuth { Admin, User, General = User }

    /// <summary>A user as the user list shows it, without the password.</summary>
    [Serializable]
    public class RegistUserInfo
    {
        public string UserName { get; set; }
        public UserAuth Auth { get; set; }
        public Guid DeviceId { get; set; }
    }
}

namespace PJAW.Controller
{
    [Serializable]
    public class ErrorReadInfo
    {
        public enum Status { Unread, Read }
    }

    /// <summary>A notification mail as it was sent about a device.</summary>
    [Serializable]
    public class NotificationMailContent
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid DeviceId { get; set; }
        public DateTime SentDate { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
    /// <summary>The maintenance limits of a device's parts.</summary>
    [Serializable]
    public class MaintenanceSetting
    {
        public List<PartsMaintenanceSetting> Parts { get; set; } = new List<PartsMaintenanceSetting>();
    }
    /// <summary>What a network camera's digital input detected when the update asked it.</summary>
    [Serializable]
    public class DioResult
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public DateTime Time { get; set; }
        public Guid DeviceId { get; set; }
        public Guid NetworkCameraId { get; set; }
        /// <summary>Whether the input was on ("1"), which is what a popup reports.</summary>
        public bool IsDetected { get; set; }
    }

    public class ErrorLogLoadCompletedEventArgs : EventArgs
    {
        public ErrorId Result { get; set; }
        public List<DeviceErrorStatus> LogList { get; set; }
    }

    public delegate void ErrorLogLoadCompletedEventHandler(object sender, ErrorLogLoadCompletedEventArgs e);

    public class ActivationEventArgs : EventArgs
    {
        public ActivationEventArgs(Activation.ActivationInfo info) { Info = info; }
        public Activation.ActivationInfo Info { get; }
    }

    public delegate void ActivationExpiredEventHandler(object sender, ActivationEventArgs e);
}

namespace PJAW.CukAdjustmentResultLog
{
    /// <summary>A calibration result that the tool reported: its project, its result and when.</summary>
    [Serializable]
    public class CukAdjustmentResultMailInfo
    {
        public string ProjectName { get; set; }
        public string Result { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A calibration result as the adjustment history keeps it, with the errors it found ("address message-id").</summary>
    [Serializable]
    public class CukAdjustmentResultHistory
    {
        public string ProjectName { get; set; }
        public string Result { get; set; }
        public DateTime Date { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }

    /// <summary>A calibration result with the errors found for each device.</summary>
    public class CukAdjustmentResultInfo
    {
        public CukAdjustmentResultInfo(CukAdjustmentResultMailInfo mailInfo, List<DeviceErrorStatus> deviceErrorStatus)
        {
            MailInfo = mailInfo;
            DeviceErrorStatus = deviceErrorStatus;
        }

        public CukAdjustmentResultMailInfo MailInfo { get; }
        public List<DeviceErrorStatus> DeviceErrorStatus { get; }
    }
}

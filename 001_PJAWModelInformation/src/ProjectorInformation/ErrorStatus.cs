/*
 * An error or warning that a device reports, with the messages that describe it and what to do.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PJAW.ProjectorInformation
{
    [Flags]
    public enum ErrorType
    {
        None = 0, Error = 1, Warning = 2, ModelNotMatched = 4, UnknownFirmware = 8, KnownFirmware = 16,
        PartialDifferentProjector = 32, SosError = 64,
    }

    public enum SignalControlMode { Disable, PowerOff, Standby, Shutter }

    [Serializable]
    public class ErrorStatus
    {
        public ErrorStatus() : this(ErrorType.None, null) { }
        public ErrorStatus(ErrorType type, string detailMessageId) : this(type, detailMessageId, new List<string>()) { }
        public ErrorStatus(ErrorType type, string detailMessageId, List<string> procedureMessageId)
        {
            Type = type;
            DetailMessageId = detailMessageId;
            ProcedureMessageId = procedureMessageId ?? new List<string>();
        }

        public ErrorType Type { get; set; }
        public string DetailMessageId { get; set; }
        public List<string> ProcedureMessageId { get; set; }

        public override bool Equals(object obj) => obj is ErrorStatus o && o.Type == Type && o.DetailMessageId == DetailMessageId && o.ProcedureMessageId.SequenceEqual(ProcedureMessageId);
        public override int GetHashCode() => (DetailMessageId ?? string.Empty).GetHashCode() ^ (int)Type;

        /// <summary>
        /// The messages of a no-signal control: the detail NSC0001 (the id that ProjectorManager
        /// looks for), and the procedure of the mode; false for a mode that does nothing.
        /// </summary>
        public static bool GetNoSignalControlMessageId(SignalControlMode mode, bool isFp, out string detailMessageId, out string procedureMessageId)
        {
            detailMessageId = procedureMessageId = null;
            if (mode == SignalControlMode.Disable)
                return false;
            detailMessageId = "NSC0001";
            procedureMessageId = "NSC0001_" + mode.ToString().ToUpperInvariant();
            return true;
        }
    }

    /// <summary>The errors found for one device at one time.</summary>
    [Serializable]
    public class DeviceErrorStatus
    {
        /// <summary>The error log entry, for its read mark; and whether it logs a recovery, and is read.</summary>
        public Guid Id { get; set; }
        public bool Recovered { get; set; }
        public bool IsRead { get; set; }
        public DeviceInfoBase Projector { get; set; }
        public DateTime OccurredDateTime { get; set; }
        public List<ErrorStatus> ErrorStatusList { get; set; } = new List<ErrorStatus>();
    }

    /// <summary>The state a device is in: its current errors and when they came.</summary>
    [Serializable]
    public class DeviceStatus
    {
        public List<ErrorStatus> List { get; set; } = new List<ErrorStatus>();
        public DateTime LastErrorDate { get; set; }
        public DateTime SosErrorDate { get; set; }
        public ProjectorPowerStatus PowerStatus { get; set; }
        public ProjectorConnectStatus ConnectStatus { get; set; }
    }
}

namespace PJAW.ProjectorInformation
{
    /// <summary>What the main server does with a device of this tree node.</summary>
    [Serializable]
    public class DeviceSetting
    {
        public SignalControlMode NoSignalControl { get; set; }
    }

    /// <summary>The kind of equipment that an incident of a calibration report names.</summary>
    public enum EquipmentTypes { FORMAT_ASSET }

    /// <summary>An incident of a calibration report: the device it names and its error codes.</summary>
    [Serializable]
    public class IncidentInfo
    {
        public int EquipmentType { get; set; }
        public string Equipment { get; set; }
        public List<string> ErrorCode { get; set; } = new List<string>();
    }

    /// <summary>The maintenance limit of one part of a device: the hours since its reset that make it due; 0 for none.</summary>
    [Serializable]
    public class PartsMaintenanceSetting
    {
        public string PartsDefId { get; set; }
        public double Threshold { get; set; }
    }

    /// <summary>A schedule of commands that the gateway sends to devices.</summary>
    [Serializable]
    public class MmcsScheduleInfo
    {
        public string Id { get; set; }
        public string Command { get; set; }
        public DateTime Time { get; set; }
        public List<string> Devices { get; set; } = new List<string>();
    }
}

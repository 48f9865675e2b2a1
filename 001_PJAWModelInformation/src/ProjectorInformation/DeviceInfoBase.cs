/*
 * A registered device and the internal data read from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using PJAW.ModelInformation;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    [XmlInclude(typeof(PreWarningPartsData)), XmlInclude(typeof(ContinuousOperationPartsData)), XmlInclude(typeof(TemperaturePartsData))]
    [XmlInclude(typeof(FanPartsData)), XmlInclude(typeof(SimpleFanPartsData)), XmlInclude(typeof(SelfBitFanPartsData))]
    [KnownType(typeof(PreWarningPartsData)), KnownType(typeof(ContinuousOperationPartsData)), KnownType(typeof(TemperaturePartsData))]
    [KnownType(typeof(FanPartsData)), KnownType(typeof(SimpleFanPartsData)), KnownType(typeof(SelfBitFanPartsData))]
    public class ProjectorInternalData
    {
        [XmlType("PartsErrorStatus")]
        public enum ErrorStatus { OK, Warning, Error }

        public InternalDataId Id { get; set; }
        public string PartsId { get; set; }
        public object Value { get; set; }
        public bool IsValueValid { get; set; }
        public string ToValueString() => Value?.ToString() ?? string.Empty;
        public double DoubleValue => ToDoubleValue();
        public string DoubleValueStr => IsValueValid ? DoubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : "---";
        public double ToDoubleValue() => Value == null ? 0 : Convert.ToDouble(Value, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>The data of an id: a temperature part for 300 to 399, a fan for 400 to 499, else plain.</summary>
        public static ProjectorInternalData Create(InternalDataId id, string partsId)
        {
            int n = (int)id;
            var data = n >= 300 && n < 400 ? new TemperaturePartsData() : n >= 400 && n < 500 ? new FanPartsData() : new ProjectorInternalData();
            data.Id = id;
            data.PartsId = partsId;
            return data;
        }

        /// <summary>Takes the value the device answered; null when it had none.</summary>
        public virtual void SetValue(string value)
        {
            Value = value;
            IsValueValid = value != null;
        }

        /// <summary>The numbers of an answer such as "45 70 80"; none when a field is no number.</summary>
        protected static double[] Numbers(string value)
        {
            var fields = (value ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var numbers = new double[fields.Length];
            for (int i = 0; i < fields.Length; i++)
                if (!double.TryParse(fields[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out numbers[i]))
                    return new double[0];
            return numbers;
        }
    }

    [Serializable]
    public class DeviceInfoBase : TreeNodeBase
    {
        public string IpAddress { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string PJLinkPassword { get; set; } = string.Empty;
        public string ModelName { get; set; } = string.Empty;
        public ModelDefinitionType ModelType { get; set; }
        public ClientSoftwareType ClientType { get; set; }
        public string Memo2 { get; set; } = string.Empty;
        public AroundDeviceInfoList AroundDeviceInfos { get; set; } = new AroundDeviceInfoList();

        /// <summary>The definition of ModelName; set from DefinitionManager, not stored with the tree.</summary>
        [XmlIgnore]
        public ModelInfo ModelInformation { get; set; }

        public List<ProjectorInternalData> InternalDataList { get; set; } = new List<ProjectorInternalData>();

        public ProjectorInternalData GetData(InternalDataId id) => InternalDataList.Find(x => x.Id == id);

        public DeviceStatus Status { get; set; } = new DeviceStatus();
        public DeviceSetting Setting { get; set; } = new DeviceSetting();
        public string SerialNumber { get; set; } = string.Empty;
        public int? MaximumBrightness { get; set; }
        /// <summary>The tree file holds MaximumBrightness only when it is known, as updateMaximumBrightnessData reads it.</summary>
        public bool ShouldSerializeMaximumBrightness() => MaximumBrightness.HasValue;
        public ProjectorConnectStatus ConnectStatus => Status.ConnectStatus;
        public ProjectorPowerStatus PowerStatus => Status.PowerStatus;
        public ProjectorAvMuteStatus AvMuteStatus { get; set; }
        /// <summary>The resource key of the lamp mode the device reports.</summary>
        public string LampMode { get; set; } = string.Empty;
        [XmlIgnore] public bool IsAbortedUpdate { get; set; }
        [XmlIgnore] public DateTime RemotePreviewLastUpdateDate { get; set; }

        public bool IsExistLamp1 => GetData(InternalDataId._200_LampTotalTime1) != null;
        public bool IsExistLamp2 => GetData(InternalDataId._201_LampTotalTime2) != null;
        public bool IsExistLamp3 => GetData(InternalDataId._202_LampTotalTime3) != null;
        public bool IsExistLamp4 => GetData(InternalDataId._202_LampTotalTime4) != null;
        public bool IsLamp1On { get; set; }
        public bool IsLamp2On { get; set; }
        public bool IsLamp3On { get; set; }
        public bool IsLamp4On { get; set; }
        public double? Lamp1WarnTime { get; set; }
        public double? Lamp2WarnTime { get; set; }
        public double? Lamp3WarnTime { get; set; }
        public double? Lamp4WarnTime { get; set; }
        public double? Lamp1ShutTime { get; set; }
        public double? Lamp2ShutTime { get; set; }
        public double? Lamp3ShutTime { get; set; }
        public double? Lamp4ShutTime { get; set; }

        private bool isExist(ErrorType type) => Status.List.Exists(e => (e.Type & type) == type);
        public bool IsExistError => isExist(ErrorType.Error);
        public bool IsExistWarning => isExist(ErrorType.Warning);
        public bool IsExistSosError => isExist(ErrorType.SosError);
        /// <summary>Pre-warning information that the parts calculation sets.</summary>
        [XmlIgnore] public bool IsExistReplaceInformation { get; set; }
        [XmlIgnore] public bool IsExistCleaningInformation { get; set; }
        [XmlIgnore] public bool IsExistOverhaulInformation { get; set; }
        [XmlIgnore] public bool IsExistAddedContinuousOperationInfo { get; set; }
        [XmlIgnore] public bool IsExistUnconditionallyNotifyInfo { get; set; }
        public bool IsExistInformation => IsExistReplaceInformation || IsExistCleaningInformation || IsExistOverhaulInformation;
        public bool IsExistAnyInformation => IsExistInformation || IsExistAddedContinuousOperationInfo || IsExistUnconditionallyNotifyInfo;

        public List<PreWarningPartsData> PreWarningPartsDataList => InternalDataList.OfType<PreWarningPartsData>().ToList();
        public List<TemperaturePartsData> TemperaturePartsList => InternalDataList.OfType<TemperaturePartsData>().ToList();
        public List<ProjectorInternalData> GetFanPartsData() => InternalDataList.FindAll(x => x is FanPartsData || x is SimpleFanPartsData || x is SelfBitFanPartsData);
        /// <summary>The data when the model defines it, whether or not the device has sent a value.</summary>
        public ProjectorInternalData GetDefinedPartsData(InternalDataId id) => GetData(id);
        /// <summary>The data when the device has sent a valid value for it.</summary>
        public ProjectorInternalData GetAvailablePartsData(InternalDataId id) => InternalDataList.Find(x => x.Id == id && x.IsValueValid);

        [field: NonSerialized] public event EventHandler<ErrorStatusEventArgs> ErrorAdded;
        [field: NonSerialized] public event EventHandler<ErrorStatusEventArgs> ErrorRecovered;
        [field: NonSerialized] public event EventHandler<ProjectorEventArgs> SystemLogSet;
        [field: NonSerialized] public event EventHandler<ProjectorEventArgs> UpdateFinished;
        [field: NonSerialized] public event EventHandler<ReplaceTreeRequestEventArgs> ReplaceTreeRequest;
        [field: NonSerialized] public event EventHandler<SignalControledEventArgs> SignalControled;
        [field: NonSerialized] public event EventHandler<ProjectorEventArgs> NoSignalRecovered;
        [field: NonSerialized] public event EventHandler<ProjectorEventArgs> SosRecovered;
        [field: NonSerialized] public event EventHandler ModelInfoChanged;

        public void RaiseModelInfoChangedEvent(object sender) => ModelInfoChanged?.Invoke(sender, EventArgs.Empty);

        /// <summary>Takes the errors a device reports now: what is new raises ErrorAdded, what has gone ErrorRecovered.</summary>
        public void SetReportedErrors(List<ErrorStatus> reported)
        {
            applyErrors(reported.FindAll(e => !Status.List.Contains(e)),
                Status.List.FindAll(e => !reported.Contains(e) && (e.Type & (ErrorType.Error | ErrorType.Warning)) != 0 && e.DetailMessageId?.StartsWith("MAINTENANCE_") != true));
        }

        // Adds and removes errors, raising ErrorAdded and ErrorRecovered for them.
        private void applyErrors(List<ErrorStatus> added, List<ErrorStatus> recovered)
        {
            Status.List.RemoveAll(recovered.Contains);
            Status.List.AddRange(added);
            if (added.Count > 0)
                ErrorAdded?.Invoke(this, new ErrorStatusEventArgs(this, added));
            if (recovered.Count > 0)
                ErrorRecovered?.Invoke(this, new ErrorStatusEventArgs(this, recovered));
        }

        public void RaiseSignalControled(SignalControlMode mode) => SignalControled?.Invoke(this, new SignalControledEventArgs(this, mode));

        /// <summary>Raises UpdateFinished with the process that updated the device as the sender.</summary>
        public void RaiseUpdateFinished(object process) => UpdateFinished?.Invoke(process, new ProjectorEventArgs(this));

        /// <summary>Empties the error list and raises ErrorRecovered with what it held.</summary>
        public void ClearErrorWithRecoverEvent()
        {
            var recovered = Status.List;
            Status.List = new List<ErrorStatus>();
            if (recovered.Count > 0)
                ErrorRecovered?.Invoke(this, new ErrorStatusEventArgs(this, recovered));
        }

        public void ClearAroundDeviceInfoList() => AroundDeviceInfos = new AroundDeviceInfoList();

        /// <summary>A deep copy without the event subscribers.</summary>
        public object Clone()
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>Success when the other object is the same model and, where both know it, the same serial number.</summary>
        public ErrorId EqualsModel(DeviceInfoBase other)
        {
            if (other.ModelName != ModelName)
                return ErrorId.ErrorDifferentDevice;
            if (!string.IsNullOrEmpty(SerialNumber) && !string.IsNullOrEmpty(other.SerialNumber) && other.SerialNumber != SerialNumber)
                return ErrorId.ErrorDifferentDevice;
            return ErrorId.Success;
        }

        public static ErrorId CheckParam(string userName, string password, string pjlinkPassword, string memo) =>
            userName == null || password == null || pjlinkPassword == null || memo == null ? ErrorId.ErrInternal : ErrorId.Success;

        public override bool CanChange => true;
        public override bool CanDelete => true;
        public override bool CanMove => true;

        public override void ChangeInfo(TreeNodeBase info)
        {
            base.ChangeInfo(info);
            var device = (DeviceInfoBase)info;
            IpAddress = device.IpAddress;
            UserName = device.UserName;
            Password = device.Password;
            PJLinkPassword = device.PJLinkPassword;
            Memo2 = device.Memo2;
            ClientType = device.ClientType;
        }

        /// <summary>The warning a device has while it cannot be reached.</summary>
        public static readonly ErrorStatus ConnectWarning = new ErrorStatus(ErrorType.Warning, "CONNECTION_ERROR");

        /// <summary>Gives the device the connection warning, raising ErrorAdded the first time.</summary>
        public void SetConnectWarning()
        {
            if (Status.List.Contains(ConnectWarning))
                return;
            Status.List.Add(ConnectWarning);
            ErrorAdded?.Invoke(this, new ErrorStatusEventArgs(this, new List<ErrorStatus> { ConnectWarning }));
        }

        /// <summary>Drops the connection warning, raising ErrorRecovered when there was one.</summary>
        public void ResetConnectWarning()
        {
            if (Status.List.RemoveAll(e => e.Equals(ConnectWarning)) > 0)
                ErrorRecovered?.Invoke(this, new ErrorStatusEventArgs(this, new List<ErrorStatus> { ConnectWarning }));
        }
        /// <summary>The maintenance limits of the device's parts, as MaintenanceSettingManager stores them.</summary>
        [XmlIgnore] public List<PartsMaintenanceSetting> MaintenanceSetting { get; private set; } = new List<PartsMaintenanceSetting>();
        public void SetMaintenanceSetting(List<PartsMaintenanceSetting> setting) => MaintenanceSetting = setting ?? new List<PartsMaintenanceSetting>();

        /// <summary>Sets each part's used time from its history: the last recorded total, and the hours since its reset.</summary>
        public void UpdateUsedTimeValue(UsedTimeHistoryList history)
        {
            foreach (var parts in history.History.Where(h => h.Data.Count > 0))
            {
                var data = PreWarningPartsDataList.Find(p => p.PartsDefId == parts.PartsDefId);
                if (data == null)
                    InternalDataList.Add(data = new PreWarningPartsData { Id = InternalDataId._10000_SetRunTime, PartsDefId = parts.PartsDefId });
                data.TotalUseHour = parts.Data.Last().Value;
                data.UseHourSinceReset = data.TotalUseHour - parts.ResetUseHour;
                data.Value = data.TotalUseHour;
                data.IsValueValid = true;
            }
        }

        /// <summary>The message id of the warning that a part is due for maintenance.</summary>
        public static string MaintenanceMessageId(string partsDefId) => "MAINTENANCE_" + partsDefId;

        /// <summary>Holds a maintenance warning for each due part and none for the others, raising ErrorAdded and ErrorRecovered for the changes.</summary>
        public void SetMaintenanceWarnings(IEnumerable<string> dueParts)
        {
            var due = dueParts.Select(p => new ErrorStatus(ErrorType.Warning, MaintenanceMessageId(p))).ToList();
            applyErrors(due.FindAll(e => !Status.List.Contains(e)), Status.List.FindAll(e => e.DetailMessageId?.StartsWith("MAINTENANCE_") == true && !due.Contains(e)));
        }
    }

    /// <summary>A device registered by address and account before its model is known.</summary>
    [Serializable]
    public class ProjectorInfo : DeviceInfoBase
    {
        public ProjectorInfo() { }

        public ProjectorInfo(string ipAddress, string userName, string password, string pjlinkPassword)
        {
            IpAddress = ipAddress;
            UserName = userName;
            Password = password;
            PJLinkPassword = pjlinkPassword;
        }
    }
}

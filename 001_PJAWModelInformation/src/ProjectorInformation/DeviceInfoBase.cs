/*
 * A registered device and the internal data read from it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PJAW.ModelInformation;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    [XmlInclude(typeof(PreWarningPartsData)), XmlInclude(typeof(ContinuousOperationPartsData)), XmlInclude(typeof(TemperaturePartsData))]
    [XmlInclude(typeof(FanPartsData)), XmlInclude(typeof(SimpleFanPartsData)), XmlInclude(typeof(SelfBitFanPartsData))]
    public class ProjectorInternalData
    {
        public enum ErrorStatus { OK, Warning, Error }

        public InternalDataId Id { get; set; }
        public string PartsId { get; set; }
        public object Value { get; set; }
        public bool IsValueValid { get; set; }
        public string ToValueString() => Value?.ToString() ?? string.Empty;
        public double DoubleValue => ToDoubleValue();
        public string DoubleValueStr => IsValueValid ? DoubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : "---";
        public double ToDoubleValue() => Value == null ? 0 : Convert.ToDouble(Value, System.Globalization.CultureInfo.InvariantCulture);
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
    }
}

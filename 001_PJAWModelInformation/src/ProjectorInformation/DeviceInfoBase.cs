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
    public class ProjectorInternalData
    {
        public InternalDataId Id { get; set; }
        public object Value { get; set; }
        public string ToValueString() => Value?.ToString() ?? string.Empty;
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

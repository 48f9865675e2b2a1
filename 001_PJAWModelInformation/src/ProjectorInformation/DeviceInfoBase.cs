/*
 * A registered device and the internal data read from it.
 */
using System;
using System.Collections.Generic;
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
        public List<ProjectorInternalData> InternalDataList { get; set; } = new List<ProjectorInternalData>();

        public ProjectorInternalData GetData(InternalDataId id) => InternalDataList.Find(x => x.Id == id);
    }
}

/*
 * The projector tree: groups hold groups and devices; the root group is the top. The tree is
 * stored with XmlSerializer, each child as a "TreeNodeBase" element of "SubNodes".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    [XmlInclude(typeof(GroupInfo)), XmlInclude(typeof(RootGroup)), XmlInclude(typeof(DeviceInfoBase))]
    public abstract class TreeNodeBase
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid ParentId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Memo { get; set; } = string.Empty;
        public bool IsRegistered { get; set; }
        public List<TreeNodeBase> SubNodes { get; set; } = new List<TreeNodeBase>();

        public void Add(TreeNodeBase node)
        {
            node.ParentId = Id;
            SubNodes.Add(node);
        }

        public bool Remove(TreeNodeBase node) => SubNodes.RemoveAll(n => n.Id == node.Id) > 0;

        /// <summary>This node or the node below it with the Id; null when none has it.</summary>
        public TreeNodeBase Find(Guid id)
        {
            if (Id == id)
                return this;
            return SubNodes.Select(n => n.Find(id)).FirstOrDefault(n => n != null);
        }

        /// <summary>Every node below this one, depth first.</summary>
        public List<TreeNodeBase> GetAllNodeList() => SubNodes.SelectMany(n => new[] { n }.Concat(n.GetAllNodeList())).ToList();
    }

    [Serializable]
    public class GroupInfo : TreeNodeBase
    {
        public bool IsCamera { get; set; }
        public NetworkCameraInfo networkCameraInfo { get; set; }

        public List<DeviceInfoBase> GetAllProjectorList() => GetAllNodeList().OfType<DeviceInfoBase>().ToList();
        public List<GroupInfo> GetAllGroupList() => GetAllNodeList().OfType<GroupInfo>().ToList();
    }

    [Serializable]
    public class RootGroup : GroupInfo
    {
    }
}

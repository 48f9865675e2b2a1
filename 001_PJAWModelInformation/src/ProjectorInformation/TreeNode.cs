/*
 * The projector tree: groups hold groups and devices; the root group is the top. The tree is
 * stored with XmlSerializer, each child as a "TreeNodeBase" element of "SubNodes".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PJAW.ProjectorInformation
{
    [Serializable]
    [XmlInclude(typeof(GroupInfo)), XmlInclude(typeof(RootGroup)), XmlInclude(typeof(DeviceInfoBase)), XmlInclude(typeof(ProjectorInfo))]
    [KnownType(typeof(GroupInfo)), KnownType(typeof(RootGroup)), KnownType(typeof(DeviceInfoBase)), KnownType(typeof(ProjectorInfo))]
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

        public virtual bool CanChange => true;
        public virtual bool CanDelete => true;
        public virtual bool CanMove => true;

        /// <summary>Takes the editable values of another node of the same kind.</summary>
        public virtual void ChangeInfo(TreeNodeBase info)
        {
            Name = info.Name;
            Memo = info.Memo;
        }
    }

    [Serializable]
    public class GroupInfo : TreeNodeBase
    {
        public bool IsCamera { get; set; }
        public NetworkCameraInfo networkCameraInfo { get; set; }
        /// <summary>The address and category of the DIGITAL LINK switcher that the group stands for.</summary>
        public string IpAddress { get; set; }
        public int Category { get; set; }

        public GroupInfo() { }
        public GroupInfo(string name, string memo, bool isCamera) { Name = name; Memo = memo; IsCamera = isCamera; }
        public GroupInfo(string name, string memo, string ipAddress, int category) { Name = name; Memo = memo; IpAddress = ipAddress; Category = category; }

        public static ErrorId CheckParam(string name, string memo) =>
            string.IsNullOrEmpty(name) || memo == null ? ErrorId.ErrInternal : ErrorId.Success;

        /// <summary>Whether the node is a child of this group, or with recursive, anywhere below it.</summary>
        public bool Contains(TreeNodeBase node, bool recursive) =>
            (recursive ? GetAllNodeList() : SubNodes).Exists(n => n.Id == node.Id);

        public override void ChangeInfo(TreeNodeBase info)
        {
            base.ChangeInfo(info);
            IsCamera = ((GroupInfo)info).IsCamera;
        }

        public List<DeviceInfoBase> GetAllProjectorList() => GetAllNodeList().OfType<DeviceInfoBase>().ToList();
        public List<GroupInfo> GetAllGroupList() => GetAllNodeList().OfType<GroupInfo>().ToList();
    }

    [Serializable]
    public class RootGroup : GroupInfo
    {
        public override bool CanDelete => false;
        public override bool CanMove => false;
        public List<DeviceInfoBase> AllProjectorList => GetAllProjectorList();
    }
}

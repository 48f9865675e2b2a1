/*
 * Data that the main server hands to its clients across Remoting: copies of tree nodes and
 * devices, with the parts, lamp, fan, temperature and filter figures of a device.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.RemoteInterface.Data
{
    /// <summary>
    /// Threshold holds a Warning limit and an Error limit as doubles. TemperatureParts, FanParts,
    /// LampStatus and RemainingTime each create their own instance with the object, so it is not
    /// null unless it is replaced.
    /// </summary>
    [Serializable]
    public class Threshold
    {
        public double Warning { get; set; }
        public double Error { get; set; }
    }

    [Serializable]
    public class TemperatureParts
    {
        public string PartsId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The temperature is carried as text in both scales, while its Threshold is numeric.
        /// </summary>
        public string TemperatureC { get; set; }
        public string TemperatureF { get; set; }
        public Threshold Threshold { get; set; } = new Threshold();
    }

    [Serializable]
    public class FanParts
    {
        public enum FanStatus { OK, Warning, Error }
        public enum FanPartsDataType { Standard, Simple, FANV2 }
        public string PartsId { get; set; }
        public string Name { get; set; }
        public string Voltage { get; set; }
        public Threshold Threshold { get; set; } = new Threshold();
        public FanStatus Status { get; set; }
        public double Rpm { get; set; }
        public FanPartsDataType FanPartsType { get; set; }
        public double TargetRpm { get; set; }
    }

    [Serializable]
    public class LampStatus
    {
        /// <summary>
        /// IsExist tells whether the device has this lamp at all. A device has up to four lamps,
        /// which RemoteProjectorInfo holds as Lamp1 to Lamp4.
        /// </summary>
        public bool IsExist { get; set; }
        public bool IsOn { get; set; }
        public double Time { get; set; }
        public Threshold Threshold { get; set; } = new Threshold();
    }

    [Serializable]
    public class DayUsedTime
    {
        /// <summary>yyyy/MM/dd</summary>
        public string Day { get; set; }
        /// <summary>
        /// This is the used time for the one day named by Day. RemoteProjectorInfo.DayUsed holds at
        /// most MAX_DAY_USE_TIME (30) of these entries.
        /// </summary>
        public double UsedTime { get; set; }
    }

    [Serializable]
    public class UsageRate
    {
        public bool IsEffective { get; set; }
        public double Percentage { get; set; }
    }

    [Serializable]
    public class RemainingTime
    {
        public double Time { get; set; }
        public Threshold Threshold { get; set; } = new Threshold();
    }

    [Serializable]
    public class FilterStatus
    {
        /// <summary>
        /// The usage rate and remaining time are created with the object, so they are present even
        /// when IsExist is false.
        /// </summary>
        public bool IsExist { get; set; }
        public UsageRate UsageRate { get; set; } = new UsageRate();
        public RemainingTime RemainigTime { get; set; } = new RemainingTime();
    }

    /// <summary>
    /// RemoteTreeNode wraps a single tree node with its icon and holds its children as further
    /// RemoteTreeNodes. A client therefore receives the tree in the same shape as
    /// TreeNodeBase.SubNodes.
    /// </summary>
    [Serializable]
    public class RemoteTreeNode
    {
        public RemoteTreeNode(TreeNodeBase node) { Node = node; }
        public TreeNodeBase Node { get; set; }
        public string IconId { get; set; }
        /// <summary>
        /// Sub_node starts empty and stays empty for a leaf node.
        /// </summary>
        public List<RemoteTreeNode> Sub_node { get; set; } = new List<RemoteTreeNode>();
    }
}

/*
 * Events that the projector manager raises on tree changes and device tests.
 */
using System;

namespace PJAW.ProjectorInformation
{
    /// <summary>
    /// NodeEventArgs carries only the node that a change concerns. The added, removed, moved and
    /// changed handlers all use it, so a handler learns the kind of change from the event it is
    /// attached to.
    /// </summary>
    [Serializable]
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeNodeBase node) { Node = node; }
        public TreeNodeBase Node { get; private set; }
    }

    [Serializable]
    public class TestConnectionFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// The tested device and the ErrorId of its test are fixed when the object is built,
        /// because both setters are private.
        /// </summary>
        public TestConnectionFinishedEventArgs(DeviceInfoBase projector, ErrorId result) { Projector = projector; Result = result; }
        public DeviceInfoBase Projector { get; private set; }
        public ErrorId Result { get; private set; }
    }

    public delegate void NodeAddedEventHandler(object sender, NodeEventArgs e);
    public delegate void NodeRemovedEventHandler(object sender, NodeEventArgs e);
    public delegate void NodeMovedEventHandler(object sender, NodeEventArgs e);
    public delegate void NodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void TestConnectionFinishedEventHandler(object sender, TestConnectionFinishedEventArgs e);
    /// <summary>
    /// These two handlers take plain EventArgs, so they carry nothing but the sender, and a handler
    /// must look up any data it needs.
    /// </summary>
    public delegate void PartsResetEventHandler(object sender, EventArgs e);
    public delegate void AlarmRequiredEventHandler(object sender, EventArgs e);

    /// <summary>Which programs manage a device; a device may carry several.</summary>
    [Flags]
    public enum ClientSoftwareType { None = 0, GW_CLIENT = 1, GW_RMC_WEB = 2 }
}

/*
 * The events that AdvanceWarningInterface raises to its clients and the data they carry.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW
{
    /// <summary>
    /// [Serializable] lets the BinaryFormatter of the Remoting channel copy these args to a client
    /// process; the copy only succeeds if the node they hold can be serialized too, otherwise
    /// serialization throws.
    /// </summary>
    [Serializable]
    public class TreeNodeEventArgs : EventArgs
    {
        public TreeNodeEventArgs(TreeNodeBase node) { Node = node; }
        public TreeNodeBase Node { get; }
    }

    [Serializable]
    public class TestConnectionFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Projector is the device that was tested and Result its outcome, which Program's checks
        /// treat as a success only when it equals ErrorId.Success.
        /// </summary>
        public TestConnectionFinishedEventArgs(DeviceInfoBase projector, ErrorId result) { Projector = projector; Result = result; }
        public DeviceInfoBase Projector { get; }
        public ErrorId Result { get; }
    }

    [Serializable]
    public class NetworkCameraTestConnectionFinishedEventArgs : EventArgs
    {
        public NetworkCameraTestConnectionFinishedEventArgs(NetworkCameraInfo networkCamera, ErrorId result) { NetworkCamera = networkCamera; Result = result; }
        public NetworkCameraInfo NetworkCamera { get; }
        public ErrorId Result { get; }
    }

    [Serializable]
    public class DigitalLinkSwitcherTestConnectionFinishedEventArgs : EventArgs
    {
        public DigitalLinkSwitcherTestConnectionFinishedEventArgs(DigitalLinkSwitcherInfo digitalLinkSwitcher, ErrorId result) { DigitalLinkSwitcher = digitalLinkSwitcher; Result = result; }
        public DigitalLinkSwitcherInfo DigitalLinkSwitcher { get; }
        public ErrorId Result { get; }
    }

    [Serializable]
    public class ErrorLogLoadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Result and LogList travel together, so a handler should look at Result before it uses
        /// the list.
        /// </summary>
        public ErrorLogLoadCompletedEventArgs(ErrorId result, List<DeviceErrorStatus> logList) { Result = result; LogList = logList; }
        public ErrorId Result { get; }
        public List<DeviceErrorStatus> LogList { get; }
    }

    [Serializable]
    public class ActivationEventArgs : EventArgs
    {
        public ActivationEventArgs(Activation.ActivationInfo info) { Info = info; }
        public Activation.ActivationInfo Info { get; }
    }

    [Serializable]
    public class DeviceControlCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor keeps the caller's list itself; inside one process, a later change to
        /// that list is seen by every handler that still holds these args.
        /// </summary>
        public DeviceControlCompletedEventArgs(List<Control.ControlResultData> controlResultDataList) { ControlResultDataList = controlResultDataList; }
        public List<Control.ControlResultData> ControlResultDataList { get; }
    }

    /// <summary>
    /// The four tree delegates share one signature and TreeNodeEventArgs, yet they are distinct
    /// delegate types, so a handler written for one can be attached to another only as a method,
    /// not as a delegate instance.
    /// </summary>
    public delegate void TreeNodeAddedEventHandler(object sender, TreeNodeEventArgs e);
    public delegate void TreeNodeRemovedEventHandler(object sender, TreeNodeEventArgs e);
    public delegate void TreeNodeMovedEventHandler(object sender, TreeNodeEventArgs e);
    public delegate void TreeNodeChangedEventHandler(object sender, TreeNodeEventArgs e);
    public delegate void TestConnectionFinishedEventHandler(object sender, TestConnectionFinishedEventArgs e);
    public delegate void NetworkCameraTestConnectionFinishedEventHandler(object sender, NetworkCameraTestConnectionFinishedEventArgs e);
    public delegate void DigitalLinkSwitcherTestConnectionFinishedEventHandler(object sender, DigitalLinkSwitcherTestConnectionFinishedEventArgs e);
    public delegate void ErrorLogLoadCompletedEventHandler(object sender, ErrorLogLoadCompletedEventArgs e);
    public delegate void ActivationExpiredEventHandler(object sender, ActivationEventArgs e);
    public delegate void DeviceControlCompletedEventHandler(object sender, DeviceControlCompletedEventArgs e);
}

namespace PJAW
{
    /// <summary>
    /// Created by a client of AdvanceWarningInterface in its own process and subscribed to the
    /// interface's events; it passes each event on to the handlers of that process. A remote
    /// subscriber must be of a type this assembly holds, so that PJAW.exe can call it back.
    /// </summary>
    public class RemoteEventRelay : MarshalByRefObject
    {
        /// <summary>
        /// The relay forwards just these three events; events of the other delegate types above
        /// have no forwarder here.
        /// </summary>
        public event TestConnectionFinishedEventHandler TestConnectionFinished;
        public event DeviceControlCompletedEventHandler DeviceControlCompleted;
        public event ErrorLogLoadCompletedEventHandler ErrorLogLoadCompleted;

        /// <summary>
        /// A null lease never expires, so the server keeps its proxy to this relay; under the
        /// default lease the object would be disconnected after a while, and later callbacks would
        /// fail.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        /// <summary>
        /// The server calls these methods across the channel. With no local handler, the
        /// null-conditional call drops the event, and an exception thrown by a handler is returned
        /// to the remote caller.
        /// </summary>
        public void OnTestConnectionFinished(object sender, TestConnectionFinishedEventArgs e) => TestConnectionFinished?.Invoke(sender, e);
        public void OnDeviceControlCompleted(object sender, DeviceControlCompletedEventArgs e) => DeviceControlCompleted?.Invoke(sender, e);
        public void OnErrorLogLoadCompleted(object sender, ErrorLogLoadCompletedEventArgs e) => ErrorLogLoadCompleted?.Invoke(sender, e);
    }
}

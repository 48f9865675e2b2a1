/*
 * Events that a device raises while it is polled, and those of its attached devices' tests.
 */
using System;

namespace PJAW.ProjectorInformation
{
    /// <summary>
    /// Names the device for events that carry nothing else, such as UpdateFinished, SystemLogSet
    /// and the recoveries.
    /// </summary>
    [Serializable]
    public class ProjectorEventArgs : EventArgs
    {
        public ProjectorEventArgs(DeviceInfoBase projector) { Projector = projector; }
        public DeviceInfoBase Projector { get; private set; }
    }

    /// <summary>
    /// DeviceInfoBase raises ErrorAdded and ErrorRecovered with this, giving only the errors that
    /// changed, not the whole status list.
    /// </summary>
    [Serializable]
    public class ErrorStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the list it is given; ClearErrorWithRecoverEvent passes the device's old list
        /// itself.
        /// </summary>
        public ErrorStatusEventArgs(DeviceInfoBase projector, System.Collections.Generic.List<ErrorStatus> statusList) { Projector = projector; StatusList = statusList; }
        public DeviceInfoBase Projector { get; private set; }
        public System.Collections.Generic.List<ErrorStatus> StatusList { get; private set; }
    }

    /// <summary>
    /// Raised by RaiseSignalControled with the no-signal mode that was applied to the device.
    /// </summary>
    [Serializable]
    public class SignalControledEventArgs : EventArgs
    {
        public SignalControledEventArgs(DeviceInfoBase projector, SignalControlMode mode) { Projector = projector; Mode = mode; }
        public DeviceInfoBase Projector { get; private set; }
        public SignalControlMode Mode { get; private set; }
    }

    /// <summary>
    /// Carries the device in the tree and the one meant to take its place.
    /// </summary>
    [Serializable]
    public class ReplaceTreeRequestEventArgs : EventArgs
    {
        public ReplaceTreeRequestEventArgs(DeviceInfoBase targetDevice, DeviceInfoBase newDevice) { TargetDevice = targetDevice; NewDevice = newDevice; }
        public DeviceInfoBase TargetDevice { get; private set; }
        public DeviceInfoBase NewDevice { get; private set; }
    }

    /// <summary>
    /// Carries the camera that was tested and the ErrorId its connection test gave.
    /// </summary>
    [Serializable]
    public class NetworkCameraTestConnectionFinishedEventArgs : EventArgs
    {
        public NetworkCameraTestConnectionFinishedEventArgs(NetworkCameraInfo networkCamera, ErrorId result) { NetworkCamera = networkCamera; Result = result; }
        public NetworkCameraInfo NetworkCamera { get; private set; }
        public ErrorId Result { get; private set; }
    }

    /// <summary>
    /// The same for a DIGITAL LINK switcher.
    /// </summary>
    [Serializable]
    public class DigitalLinkSwitcherTestConnectionFinishedEventArgs : EventArgs
    {
        public DigitalLinkSwitcherTestConnectionFinishedEventArgs(DigitalLinkSwitcherInfo switcher, ErrorId result) { DigitalLinkSwitcher = switcher; Result = result; }
        public DigitalLinkSwitcherInfo DigitalLinkSwitcher { get; private set; }
        public ErrorId Result { get; private set; }
    }

    /// <summary>
    /// Handler types for the two test-finished events.
    /// </summary>
    public delegate void NetworkCameraTestConnectionFinishedEventHandler(object sender, NetworkCameraTestConnectionFinishedEventArgs e);
    public delegate void DigitalLinkSwitcherTestConnectionFinishedEventHandler(object sender, DigitalLinkSwitcherTestConnectionFinishedEventArgs e);
}

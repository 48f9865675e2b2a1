/*
 * Devices attached to a registered device: network cameras and DIGITAL LINK switchers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PJAW.ProjectorInformation
{
    /// <summary>
    /// Selects the concrete kind of attached device; FindDevice and GetDeviceList match on it, so a
    /// camera and a switcher at one address never match each other.
    /// </summary>
    public enum AroundDeviceType { NetworkCamera, DigitalLink }

    /// <summary>
    /// The XmlInclude and KnownType attributes let the XML and data contract serializers write and
    /// read both subclasses through AroundDeviceInfoList's list of this base type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(NetworkCameraInfo)), XmlInclude(typeof(DigitalLinkSwitcherInfo))]
    [KnownType(typeof(NetworkCameraInfo)), KnownType(typeof(DigitalLinkSwitcherInfo))]
    public abstract class AroundDeviceInfoBase
    {
        /// <summary>
        /// Used by the serializers; Id stays Guid.Empty until the stored value is read into it.
        /// </summary>
        protected AroundDeviceInfoBase() { }

        protected AroundDeviceInfoBase(string ipAddress, string userName, string password, Guid id)
        {
            IpAddress = ipAddress;
            UserName = userName;
            Password = password;
            // An empty id gets a fresh Guid: a camera built without an id gets a new identity,
            // while passing a stored id keeps the identity that FindDevice and RemoveDevice match
            // on.
            Id = id == Guid.Empty ? Guid.NewGuid() : id;
        }

        /// <summary>
        /// The identity of the attached device; changeInfo never copies it.
        /// </summary>
        public Guid Id { get; set; }
        public string IpAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public abstract AroundDeviceType DeviceType { get; }

        /// <summary>ErrorIpAddressString unless the address is dotted IPv4 text.</summary>
        public ErrorId CheckInput()
        {
            string ip = IpAddress;
            // The check takes the address by ref, and the text it leaves there replaces IpAddress
            // only when the check passes; on failure IpAddress keeps its old text.
            if (!IPAddressEx.CheckIpAddressString(ref ip))
                return ErrorId.ErrorIpAddressString;
            IpAddress = ip;
            return ErrorId.Success;
        }

        /// <summary>
        /// Copies address and account but not Id, so an edited device stays the same entry in its
        /// list.
        /// </summary>
        protected void changeInfo(AroundDeviceInfoBase info)
        {
            IpAddress = info.IpAddress;
            UserName = info.UserName;
            Password = info.Password;
        }
    }

    [Serializable]
    public class NetworkCameraInfo : AroundDeviceInfoBase
    {
        public NetworkCameraInfo() { }

        public NetworkCameraInfo(string ipAddress, string userName, string password, DioSetting dioSetting, Guid id = default(Guid))
            : base(ipAddress, userName, password, id)
        {
            DioSetting = dioSetting;
        }

        public override AroundDeviceType DeviceType => AroundDeviceType.NetworkCamera;
        public DioSetting DioSetting { get; set; }

        /// <summary>When the camera's image was last saved.</summary>
        [XmlIgnore]
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// Copies the shared fields through changeInfo, then the DIO setting; Id is kept.
        /// </summary>
        public void ChangeInfo(NetworkCameraInfo info)
        {
            changeInfo(info);
            DioSetting = info.DioSetting;
        }

        public void ChangeDioSetting(DioSetting dioSetting) => DioSetting = dioSetting;
    }

    [Serializable]
    public class DigitalLinkSwitcherInfo : AroundDeviceInfoBase
    {
        public DigitalLinkSwitcherInfo() { }

        public DigitalLinkSwitcherInfo(string ipAddress, string userName, string password, Guid id = default(Guid))
            : base(ipAddress, userName, password, id) { }

        public override AroundDeviceType DeviceType => AroundDeviceType.DigitalLink;

        /// <summary>What the last exchange with the switcher found.</summary>
        [XmlIgnore] public ProjectorConnectStatus ConnectStatus { get; set; }
        /// <summary>
        /// Like ConnectStatus, these are filled at run time and left out of the XML form.
        /// </summary>
        [XmlIgnore] public string SerialNumber { get; set; }
        [XmlIgnore] public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// A switcher has no fields of its own to copy beyond the shared ones.
        /// </summary>
        public void ChangeInfo(DigitalLinkSwitcherInfo info) => changeInfo(info);
    }

    /// <summary>The devices attached to one registered device.</summary>
    [Serializable]
    public class AroundDeviceInfoList
    {
        public List<AroundDeviceInfoBase> AroundDeviceInfos { get; set; } = new List<AroundDeviceInfoBase>();

        /// <summary>
        /// Null when no attached device has that Id.
        /// </summary>
        public AroundDeviceInfoBase FindDevice(Guid id) => AroundDeviceInfos.Find(d => d.Id == id);

        /// <summary>The attached device of the same kind with the same Id or address.</summary>
        public AroundDeviceInfoBase FindDevice(AroundDeviceInfoBase device) =>
            AroundDeviceInfos.Find(d => d.DeviceType == device.DeviceType && (d.Id == device.Id || d.IpAddress == device.IpAddress));

        /// <summary>
        /// Returns a new list, so adding to or removing from it leaves AroundDeviceInfos unchanged.
        /// </summary>
        public List<AroundDeviceInfoBase> GetDeviceList(AroundDeviceType type) => AroundDeviceInfos.FindAll(d => d.DeviceType == type);

        /// <summary>
        /// Adds without checking for an entry with the same Id or address; FindDevice(device) finds
        /// such an entry.
        /// </summary>
        public void AddDevice(AroundDeviceInfoBase device) => AroundDeviceInfos.Add(device);

        /// <summary>
        /// Matches by Id only, removes every entry with that Id, and is true when at least one
        /// went.
        /// </summary>
        public bool RemoveDevice(AroundDeviceInfoBase device) => AroundDeviceInfos.RemoveAll(d => d.Id == device.Id) > 0;

        /// <summary>The first error that a device's CheckInput finds; Success when none does.</summary>
        public ErrorId CheckInput() => AroundDeviceInfos.Select(d => d.CheckInput()).FirstOrDefault(r => r != ErrorId.Success);
    }

    /// <summary>The digital I/O setting of a network camera; a camera that has one counts against MaxDeviceIOConnector.</summary>
    [Serializable]
    public class DioSetting
    {
    }
}

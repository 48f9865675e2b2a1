/*
 * An IPv4 address that converts to and from System.Net.IPAddress and checks address text.
 */
using System;
using System.Net;

namespace PJAW
{
    [Serializable]
    public class IPAddressEx
    {
        private byte[] _bytes = new byte[4];

        public IPAddressEx() { }
        public IPAddressEx(string address) { _bytes = IPAddress.Parse(address).GetAddressBytes(); }

        public static explicit operator IPAddress(IPAddressEx address) => new IPAddress(address._bytes);

        public override string ToString() => ((IPAddress)this).ToString();

        /// <summary>
        /// True for dotted IPv4 text; the text is normalised (leading zeros dropped).
        /// </summary>
        public static bool CheckIpAddressString(ref string ipaddress)
        {
            IPAddress parsed;
            if (ipaddress == null || ipaddress.Split('.').Length != 4 || !IPAddress.TryParse(ipaddress, out parsed))
                return false;
            ipaddress = parsed.ToString();
            return true;
        }
    }
}

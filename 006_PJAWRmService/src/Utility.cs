/*
 * Fixed-width fields of the remote-maintenance messages: strings are zero-padded to their width,
 * integers are little-endian.
 */
using System;
using System.Text;

namespace PJAWRmService
{
    public static class Utility
    {
        public static int ByteToInt32(int length, int offset, byte[] data) => BitConverter.ToInt32(data, offset);

        /// <summary>The string in the field, without its zero padding.</summary>
        public static string ByteToString(int length, int offset, string encodeName, byte[] data) =>
            Encoding.GetEncoding(encodeName).GetString(data, offset, Math.Max(0, Math.Min(length, data.Length - offset))).TrimEnd('\0');

        /// <summary>The value in a field of length bytes, cut or zero-padded.</summary>
        public static byte[] StringToByte(int length, string encodeName, string value)
        {
            var bytes = Encoding.GetEncoding(encodeName).GetBytes(value ?? string.Empty);
            Array.Resize(ref bytes, length);
            return bytes;
        }

        public static byte[] int32ToByte(int length, int value)
        {
            var bytes = BitConverter.GetBytes(value);
            Array.Resize(ref bytes, length);
            return bytes;
        }
    }
}

namespace PJAWRmService.Helper
{
    public static class GuidHelper
    {
        /// <summary>A device ID as the responses carry it.</summary>
        public static string ToRequestResponseString(Guid id) => id.ToString("D");
    }
}

namespace PJAWRmService.Utilities
{
}

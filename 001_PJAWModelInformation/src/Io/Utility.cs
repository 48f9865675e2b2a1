/*
 * File and value helpers of the main server.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Privatra.Io
{
    public static class Utility
    {
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        public static void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        public static void CreateDirectory(string path) => Directory.CreateDirectory(path);

        /// <summary>The bits of a hex text, lowest bit of the last digit first.</summary>
        public static BitArray GetBitArray(string hex)
        {
            var bits = new BitArray(hex.Length * 4);
            for (int i = 0; i < hex.Length; i++)
            {
                int digit = int.Parse(hex[hex.Length - 1 - i].ToString(), NumberStyles.HexNumber);
                for (int b = 0; b < 4; b++)
                    bits[i * 4 + b] = (digit >> b & 1) == 1;
            }
            return bits;
        }

        /// <summary>The value rounded to a whole number, as invariant text.</summary>
        public static string GetIntString(double value) => Math.Round(value, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
    }
}

/*
 * File encryption for the program's own data files (AES, the IV written before the data), the
 * check for a file that a crash left filled with zeros, and an MD5 hex digest.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Privatra.Crypt
{
    public static class Crypt
    {
        private static readonly byte[] _key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Privatra.Crypt file key"));

        /// <summary>Writes the encrypted contents of plainFile to cryptFile.</summary>
        public static void SaveEncryptFile(string plainFile, string cryptFile)
        {
            using (var aes = Aes.Create())
            using (var output = File.Create(cryptFile))
            {
                aes.Key = _key;
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var cs = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (var input = File.OpenRead(plainFile))
                    input.CopyTo(cs);
            }
        }

        /// <summary>Writes the decrypted contents of cryptFile to plainFile.</summary>
        public static void SaveDecryptFile(string cryptFile, string plainFile)
        {
            using (var aes = Aes.Create())
            using (var input = File.OpenRead(cryptFile))
            {
                var iv = new byte[aes.IV.Length];
                if (input.Read(iv, 0, iv.Length) != iv.Length)
                    throw new InvalidDataException(cryptFile + " is too short");
                aes.Key = _key;
                aes.IV = iv;
                using (var cs = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var output = File.Create(plainFile))
                    cs.CopyTo(output);
            }
        }

        /// <summary>True when the file exists and is empty or holds only zero bytes.</summary>
        public static bool IsFilledZeroFile(string path)
        {
            return File.Exists(path) && File.ReadAllBytes(path).All(b => b == 0);
        }
    }

    public static class MD5
    {
        /// <summary>The MD5 digest of the UTF-8 text, as lower-case hex.</summary>
        public static string Encrypt(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)).Select(b => b.ToString("x2")));
        }
    }
}

/*
 * Reads and writes one object as an XML file, optionally encrypted and optionally kept with a
 * ".bak" copy that a damaged (zero-filled or unreadable) file is recovered from.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Privatra.Crypt;

namespace PJAW.DataAccesser
{
    public interface IDataAccess<T>
    {
        bool GetData(out T value);
        bool SetData(T value);
    }

    /// <summary>
    /// GetData tries the main file first and falls back to the ".bak" copy only when backups are
    /// on; SetData writes the main file, then refreshes the backup from it, so the backup always
    /// holds the last fully written file.
    /// </summary>
    public class XmlFileAccess<T> : IDataAccess<T>
    {
        private readonly string _path;
        private readonly bool _useBackup;
        private readonly bool _encrypt;

        public XmlFileAccess(string path, bool useBackup, bool encrypt)
        {
            _path = path;
            _useBackup = useBackup;
            _encrypt = encrypt;
        }

        private string backupPath => _path + ".bak";

        public bool GetData(out T value)
        {
            // The main file counts as unreadable when it is missing, zero-filled or fails to
            // decrypt or deserialize; only then is the backup consulted.
            if (read(_path, out value))
                return true;
            if (!_useBackup || !read(backupPath, out value))
                return false;
            Logger.Instance.WriteInfoTrace("Recovered " + _path + " from its backup");
            // The backup is a byte copy of the main file as written (encrypted or not), so copying
            // it back restores the same format that read expects.
            File.Copy(backupPath, _path, true);
            return true;
        }

        public bool SetData(T value)
        {
            // Serializing into a temporary file first means a failure during serialization throws
            // before the main file is touched.
            string tmp = _path + ".tmp";
            try
            {
                using (var stream = File.Create(tmp))
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                if (_encrypt)
                    Crypt.SaveEncryptFile(tmp, _path);
                else
                    File.Copy(tmp, _path, true);
                File.Delete(tmp);
                // The backup is refreshed only after the main file was written without error, so a
                // failed write never overwrites a good backup.
                if (_useBackup)
                    File.Copy(_path, backupPath, true);
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into false; callers see no exception.
                Logger.Instance.WriteTrace("Failed to write " + _path, e);
                return false;
            }
        }

        private bool read(string path, out T value)
        {
            value = default(T);
            // A crash can leave a file full of zero bytes; treating it as missing sends GetData to
            // the backup.
            if (!File.Exists(path) || Crypt.IsFilledZeroFile(path))
                return false;
            string tmp = path + ".read";
            try
            {
                if (_encrypt)
                    Crypt.SaveDecryptFile(path, tmp);
                using (var stream = File.OpenRead(_encrypt ? tmp : path))
                    value = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace("Failed to read " + path, e);
                return false;
            }
            finally
            {
                // The decrypted copy is removed whether reading succeeded or failed; File.Delete
                // does nothing when the file was never created.
                File.Delete(tmp);
            }
        }
    }
}

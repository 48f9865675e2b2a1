/*
 * The files of the main server: the check of its data files at start and their backup, the
 * load-install (LS) backups and accumulated data, the maintenance information file, and the DIO
 * results of the network cameras. The files for download are made by id-keyed jobs (FileJobs).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Privatra.Crypt;

namespace PJAW.Controller
{
    /// <summary>
    /// Jobs that each write a file for download in a folder of their own under the temporary
    /// folder: the progress is 0 until the file is written and 100 after, and the post-process of
    /// a completed download deletes the folder.
    /// </summary>
    public class FileJobs
    {
        /// <summary>Milliseconds that a caller waits between two progress requests.</summary>
        public const int INTERVAL = 500;

        private readonly Dictionary<Guid, KeyValuePair<string, Task>> _jobs = new Dictionary<Guid, KeyValuePair<string, Task>>();

        public ErrorId Start(string fileName, Action<string> write, out Guid id, out string path)
        {
            id = Guid.NewGuid();
            string file = path = Path.Combine(Path.GetTempPath(), "pjaw-" + id, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            lock (_jobs)
                _jobs[id] = new KeyValuePair<string, Task>(file, Task.Run(() => write(file)));
            return ErrorId.Success;
        }

        public ErrorId GetProgress(Guid id, out int progress, out string path)
        {
            KeyValuePair<string, Task> job;
            bool found;
            lock (_jobs)
                found = _jobs.TryGetValue(id, out job);
            progress = found && job.Value.Status == TaskStatus.RanToCompletion ? 100 : 0;
            path = found ? job.Key : string.Empty;
            return !found ? ErrorId.AW_WEB_ERROR_NOT_FOUND : job.Value.IsFaulted ? ErrorId.AW_WEB_ERROR_CREATE_BACKUP_DATA_FILE : ErrorId.Success;
        }

        public ErrorId PostProcess(Guid id, bool isCompleted)
        {
            KeyValuePair<string, Task> job;
            lock (_jobs)
                if (!_jobs.TryGetValue(id, out job) || !_jobs.Remove(id))
                    return ErrorId.AW_WEB_ERROR_NOT_FOUND;
            if (isCompleted)
                Directory.Delete(Path.GetDirectoryName(job.Key), true);
            return ErrorId.Success;
        }

        /// <summary>Writes a zip of the files, each under its name.</summary>
        public static void Zip(string path, IEnumerable<string> files)
        {
            File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var file in files)
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
        }
    }

    public partial class SystemManager
    {
        private readonly FileJobs _backupDataJobs = new FileJobs(), _lsAccumulateJobs = new FileJobs(), _maintenanceInfoJobs = new FileJobs();

        private static string lsFolder => AppConfigManager.Instance.Config.LsFolder;

        /// <summary>The folder of the main server's own backups.</summary>
        private static string backupFolder => Path.Combine(ApplicationInfo.DataFolderPath, "Backup");

        /// <summary>The data files that the main server keeps (not their backups or temporary copies).</summary>
        private static IEnumerable<string> dataFiles => Directory.GetFiles(ApplicationInfo.DataFolderPath).Where(f => !new[] { ".bak", ".tmp", ".read" }.Contains(Path.GetExtension(f)));

        private static List<string> fileNames(string folder, string pattern) =>
            Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).Select(Path.GetFileName).OrderBy(f => f).ToList() : new List<string>();

        /// <summary>Restores each data file that is missing, zero-filled or empty from its backup copy (.bak).</summary>
        public ErrorId ValidateAndRestoreAllFiles()
        {
            foreach (string backup in Directory.GetFiles(ApplicationInfo.DataFolderPath, "*.bak"))
            {
                string file = backup.Substring(0, backup.Length - 4);
                if (!File.Exists(file) || new FileInfo(file).Length == 0 || Crypt.IsFilledZeroFile(file))
                {
                    File.Copy(backup, file, true);
                    Logger.Instance.WriteInfoTrace("Restored " + file + " from its backup");
                }
            }
            return ErrorId.Success;
        }

        /// <summary>Keeps the data files of this start as Backup/service_backup.zip.</summary>
        public ErrorId CreateBackupServiceFile()
        {
            Directory.CreateDirectory(backupFolder);
            FileJobs.Zip(Path.Combine(backupFolder, "service_backup.zip"), dataFiles);
            return ErrorId.Success;
        }

        /// <summary>Whether the load-install is there (its folder exists).</summary>
        public bool GetLsStateInfo() => Directory.Exists(lsFolder);

        /// <summary>The zips of the main server's backup folder.</summary>
        public List<string> GetLsBackUpDirectoryFileList(out string backupDir)
        {
            backupDir = backupFolder;
            return fileNames(backupDir, "*.zip");
        }

        /// <summary>The backups (zips) that the load-install keeps in its Backup folder.</summary>
        public List<string> GetLsBackupFileList() => fileNames(Path.Combine(lsFolder, "Backup"), "*.zip");

        /// <summary>Starts a zip of the load-install's backups named in the list.</summary>
        public ErrorId CreateBackupDataFile(List<string> downloadFile, out Guid id, out string fileName, out int interval)
        {
            interval = FileJobs.INTERVAL;
            var files = downloadFile.Select(f => Path.Combine(lsFolder, "Backup", Path.GetFileName(f))).ToList();
            return _backupDataJobs.Start("backup_data.zip", path => FileJobs.Zip(path, files), out id, out fileName);
        }

        public ErrorId GetCreateBackupDataFileProgress(Guid id, out int progress) => _backupDataJobs.GetProgress(id, out progress, out _);
        public ErrorId PostProcessBackupDataDownload(Guid id, bool isCompleted) => _backupDataJobs.PostProcess(id, isCompleted);

        /// <summary>Starts a zip of the load-install's accumulated CSV files.</summary>
        public ErrorId CreateLsAccumulateData(out Guid id, out string fileName, out int interval)
        {
            interval = FileJobs.INTERVAL;
            return _lsAccumulateJobs.Start("ls_accumulate_data.zip", path => FileJobs.Zip(path, Directory.GetFiles(lsFolder, "*.csv", SearchOption.AllDirectories)), out id, out fileName);
        }

        public ErrorId GetCreateLsAccumulateDataProgress(Guid id, out int progress) => _lsAccumulateJobs.GetProgress(id, out progress, out _);
        public ErrorId PostProcessLsAccumulateDataDownload(Guid id, bool isCompleted) => _lsAccumulateJobs.PostProcess(id, isCompleted);

        /// <summary>Starts a zip of the main server's data files, the information to look into it with.</summary>
        public ErrorId CreateMaintenanceInfoFile(out Guid id, out string fileName) =>
            _maintenanceInfoJobs.Start("maintenance_info.zip", path => FileJobs.Zip(path, dataFiles), out id, out fileName);

        public ErrorId GetCreateMaintenanceInfoFileProgress(Guid id, out int progress, out string zipFileName) => _maintenanceInfoJobs.GetProgress(id, out progress, out zipFileName);
        public ErrorId PostProcessMaintenanceInfoFileDownload(Guid id, bool isCompleted) => _maintenanceInfoJobs.PostProcess(id, isCompleted);

        public DioResult GetDioResult(Guid deviceId, Guid networkCameraId) => DioManager.Instance.GetLast(deviceId, networkCameraId, false);
        public DioResult GetDioResultHistory(Guid resultId) => DioManager.Instance.GetHistory(resultId, false);
        public DioResult GetDioPopupResult(Guid deviceId, Guid networkCameraId) => DioManager.Instance.GetLast(deviceId, networkCameraId, true);
        public DioResult GetDioPopupResultHistory(Guid resultId) => DioManager.Instance.GetHistory(resultId, true);
    }
}

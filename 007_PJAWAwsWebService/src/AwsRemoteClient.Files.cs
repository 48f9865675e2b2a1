/*
 * The members of AwsRemoteClient for the network cameras' DIO results and the load-install (LS):
 * its state, its files, and its accumulated files (the パターン一括 and カレンダー backups, by
 * DataFileType), which PJAW.exe zips by its id-keyed backup data job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        /// <summary>The name that the LS backups of each DataFileType start with.</summary>
        private static readonly string[] ACCUMULATE_KINDS = { "Pattern", "Calendar" };

        /// <summary>The zip of each accumulated data job.</summary>
        private static readonly Dictionary<Guid, string> _accumulateFiles = new Dictionary<Guid, string>();

        private static ErrorId webResult(ErrorId ret) => ret == ErrorId.AW_EWS4_ERROR_SUCCESS ? ErrorId.ID_000_Success : ret;

        private static ErrorId dioResult(ErrorId ret, Controller.DioResult result, out RemoteDioResult web)
        {
            web = RemoteDioResult.From(result);
            return webResult(ret);
        }

        /// <summary>The camera's last result and its last detection (null when none): the one asked for as web, the other as dio.</summary>
        private static ErrorId dioPair(Guid deviceId, Guid targetId, bool popup, out RemoteDioResult web, out RemoteDioResult dio)
        {
            Controller.DioResult last, detected;
            ErrorId lastRet = webResult(awi.GetDioResult(deviceId, targetId, out last));
            ErrorId detectedRet = webResult(awi.GetDioPopupResult(deviceId, targetId, out detected));
            web = RemoteDioResult.From(popup ? detected : last);
            dio = RemoteDioResult.From(popup ? last : detected);
            return popup ? detectedRet : lastRet;
        }

        public ErrorId GetDioResult(Guid sessionId, Guid deviceId, Guid targetId, out RemoteDioResult web, out RemoteDioResult dio) =>
            dioPair(deviceId, targetId, false, out web, out dio);

        public ErrorId GetDioResultHistory(Guid sessionId, Guid historyId, out RemoteDioResult web)
        {
            Controller.DioResult result;
            return dioResult(awi.GetDioResultHistory(historyId, out result), result, out web);
        }

        public ErrorId GetDioPopupResult(Guid sessionId, Guid deviceId, Guid targetId, out RemoteDioResult web, out RemoteDioResult dio) =>
            dioPair(deviceId, targetId, true, out web, out dio);

        public ErrorId GetDioPopupResultHistory(Guid sessionId, Guid historyId, out RemoteDioResult web)
        {
            Controller.DioResult result;
            return dioResult(awi.GetDioPopupResultHistory(historyId, out result), result, out web);
        }

        public ErrorId GetLsStateInfo(out LsStateInfo info)
        {
            info = new LsStateInfo { IsInstalled = awi.GetLsStateInfo(), BackupFiles = awi.GetLsBackupFileList() };
            return ErrorId.ID_000_Success;
        }

        /// <summary>Copies the file of that name from srcPath to dstPath.</summary>
        public ErrorId TransferLSDownloadFile(Guid sessionId, string fileName, int type, string dstPath, string srcPath)
        {
            string source = Path.Combine(srcPath, fileName);
            if (!File.Exists(source))
                return ErrorId.AW_WEB_ERROR_NOT_FOUND;
            Directory.CreateDirectory(dstPath);
            File.Copy(source, Path.Combine(dstPath, fileName), true);
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetAccumulateFileList(Guid sessionId, int dataFileType, out List<string> fileList)
        {
            fileList = null;
            if (dataFileType < 0 || dataFileType >= ACCUMULATE_KINDS.Length)
                return ErrorId.ID_902_ReceiveValueError;
            fileList = awi.GetLsBackupFileList().Where(f => f.StartsWith(ACCUMULATE_KINDS[dataFileType], StringComparison.OrdinalIgnoreCase)).ToList();
            return ErrorId.ID_000_Success;
        }

        /// <summary>Starts the zip of the files; GetCreateAccumulateDataFileProgress follows it by its id.</summary>
        public ErrorId CreateSelectAccumulateDataFile(Guid sessionId, int dataFileType, List<string> fileList, out string path, out Guid id, out int interval)
        {
            ErrorId ret = awi.CreateBackupDataFile(fileList ?? new List<string>(), out id, out path, out interval);
            lock (_accumulateFiles)
                _accumulateFiles[id] = path;
            return webResult(ret);
        }

        /// <summary>Starts the zip of every file of the DataFileType.</summary>
        public ErrorId CreateAccumulateDataFile(Guid sessionId, int dataFileType, out string path, out Guid id, out int interval)
        {
            List<string> files;
            ErrorId ret = GetAccumulateFileList(sessionId, dataFileType, out files);
            path = null;
            id = Guid.Empty;
            interval = 0;
            return ret == ErrorId.ID_000_Success ? CreateSelectAccumulateDataFile(sessionId, dataFileType, files, out path, out id, out interval) : ret;
        }

        /// <summary>The progress (100 when made) and the zip of the job.</summary>
        public ErrorId GetCreateAccumulateDataFileProgress(Guid sessionId, int dataFileType, Guid dataId, out int status, out string zippath)
        {
            lock (_accumulateFiles)
                _accumulateFiles.TryGetValue(dataId, out zippath);
            return webResult(awi.GetCreateBackupDataFileProgress(dataId, out status));
        }

        /// <summary>The download of the job's zip is complete: its files are removed.</summary>
        public ErrorId NotifyDownloadComplete(Guid sessionId, DownloadCompleteInfo info)
        {
            lock (_accumulateFiles)
                _accumulateFiles.Remove(info.DataId);
            return webResult(awi.PostProcessBackupDataDownload(info.DataId, true));
        }
    }
}

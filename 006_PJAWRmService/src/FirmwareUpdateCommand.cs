/*
 * Handles an incoming firmware update request for projectors and sends back a per-device result.
 * Execute parses the request ID, the device IDs and the tool URLs from the byte command. It sorts
 * the IDs against the projector list fetched over the named pipe, then narrows the accepted set in
 * stages: an update already running, a tool download that failed, then the outcome of the AWS
 * update request. At every stage a rejected device moves from the OK list to the paired NG ID and
 * reason lists, and the shared result object supplies the codes. CreateCommand builds the reply
 * from these lists and GetLogMessage builds the log text.
 */
namespace PJAWRmService
{
    using Ionic.Zip;
    using NamedPipe.Client;
    using PJAW;
    using PJAW.AppCommunicator;
    using PJAW.FirmwareUpdate;
    using PJAWDataList;
    using PJAWRmService.Config;
    using PJAWRmService.Exceptions;
    using PJAWRmService.Helper;
    using PJAWRmService.Loggers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Security.Cryptography.X509Certificates;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// Firmware update command handling
    /// </summary>
    /// <seealso cref="PJAWRmService.CommandBase" />
    public class FirmwareUpdateCommand : CommandBase
    {
        /// <summary>
        /// The command string
        /// </summary>
        public const string COMMAND_STRING = "UPFM";

        /// <summary>
        /// The projector control client
        /// </summary>
        private static PipeClient _clientDb;

        /// <summary>
        /// Folder for downloading firmwareupdate tool
        /// </summary>
        private string _downloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) ?? "", @"Lorvolin\Advance Warning\FirmwareUpdate");

        /// <summary>
        /// Initialize a new instance of <see cref="FirmwareUpdateCommand"/>.
        /// </summary>
        /// <param name="locationId">Location ID</param>
        /// <param name="receiveDate">The receive date.</param>
        public FirmwareUpdateCommand(string locationId, DateTime receiveDate)
            : base(locationId, receiveDate)
        {
            // no process
        }

        /// <summary>
        /// Command execution
        /// </summary>
        /// <param name="cmd">Reception command</param>
        /// <returns>No return value</returns>
        public override async Task Execute(byte[] cmd)
        {
            // The 8 bytes at offset 4 are the request ID, which CreateCommand copies unchanged
            // into the reply.
            byte[] requestid = new byte[8];
            Buffer.BlockCopy(cmd, 4, requestid, 0, 8);

            // The device count is the 4-byte integer at offset 60. The 40-byte ID fields start
            // right after it, at offset 64.
            int cnt = Utility.ByteToInt32(4, 60, cmd);

            // list to store device information
            Dictionary<Guid, FirmwareUpdateInfo> deviceList = new Dictionary<Guid, FirmwareUpdateInfo>();
            List<string> receiveDeviceList = new List<string>(); // receive projector control ID list
            List<string> receiveToolUrlList = new List<string>(); // receive projector tool url list
            List<Guid> okDeviceList = new List<Guid>(); // projector control OK ID list
            // ngDeviceList and ngReasonList are always appended together, so index i in both
            // describes the same device. GetLogMessage depends on this pairing.
            List<string> ngDeviceList = new List<string>(); // Projector control NG ID list
            List<string> ngReasonList = new List<string>(); // Projector control NG reason list

            // Read cursor into cmd. After the ID loop it points past the last ID field, so with
            // cnt = 2 it ends at 64 + 80 = 144.
            int now = 64;

            // Get device ID list
            for (int i = 0; i < cnt; i++)
            {
                receiveDeviceList.Add(Utility.ByteToString(40, now, ENCODE_NAME, cmd));
                now += 40;
            }

            // Scans from the end of the IDs up to, but not including, the 4 trailing CRC bytes.
            // Each URL segment runs from now through the zero byte that closes it.
            int urlLength = 0;
            // Get tool URL list
            for (int i = now; i < cmd.Length - 4; i++)
            {
                urlLength++;

                // A segment closes at a zero byte whose next byte is non-zero. With "ab" at
                // 104..105, a zero at 106 and a non-zero byte at 107, three bytes are taken from
                // 104 and now becomes 107. On the last index the next byte checked is the first
                // CRC byte.
                if (cmd[i] == 0x00 && cmd[i + 1] != 0x00)
                {
                    receiveToolUrlList.Add(Utility.ByteToString(urlLength, now, ENCODE_NAME, cmd));
                    urlLength = 0;
                    now = i + 1;
                }
            }

            // Get projector information
            Dictionary<Guid, FirmwareUpdateInfo> deviceInfo = this.GetDeviceList();

            // GetDeviceList returns an empty dictionary on any pipe or parse failure, so that case
            // also lands here. The throw ends Execute before any response is sent or log is
            // written.
            if (deviceInfo == null || deviceInfo.Count == 0)
            {
                throw new FailedToGetDeviceInformationsException();
            }

            // Get CRC value
            string returnCrc = Utility.ByteToString(4, cmd.Length - 4, ENCODE_NAME, cmd);

            //// Create a list of Projector control IDs that exist
            for (int i = 0; i < receiveDeviceList.Count; i++)
            {
                // Text that is not a GUID goes to NG as received. A parsed GUID unknown to the
                // projector list goes to NG in the response string format.
                if (Guid.TryParse(receiveDeviceList[i], out Guid deviceId))
                {
                    if (deviceInfo.ContainsKey(deviceId))
                    {
                        //// Projector control ID exists
                        okDeviceList.Add(deviceId);
                        // Dictionary.Add throws if the same valid ID appears twice in the request,
                        // which ends Execute without a response.
                        deviceList.Add(deviceId, deviceInfo[deviceId]);
                    }
                    else
                    {
                        ngDeviceList.Add(GuidHelper.ToRequestResponseString(deviceId));
                        ngReasonList.Add("Not Exist in Projector List");
                    }
                }
                else
                {
                    //// Projector control ID does not exist
                    ngDeviceList.Add(receiveDeviceList[i]);
                    ngReasonList.Add("Failed to GUID Try Parse");
                }
            }

            // This starting code stays as the overall result when no device reaches the AWS
            // request, for example when every ID is unknown. AddResultCodeToDeviceId then stamps
            // it on every ID in the reply.
            FirmwareUpdateRequestResult result = new FirmwareUpdateRequestResult()
            {
                RequestResult = ErrorId.RequestFailed_Fail_Exceed_Proc_Limits,
            };

            if (deviceList.Count > 0)
            {
                // Check if any are running
                // Check for duplicates at the start of processing
                ErrorId status = PJAWServiceSender.GetFirmwareUpdateStatus(ref result);
                // The status call may replace result through ref. Devices are rejected only when
                // the status is duplicated and ProcessingList is non-null; otherwise they go on to
                // the download.
                if (status == ErrorId.RequestFailed_Fail_Duplicated_Processing)
                {
                    //// An update is already in progress
                    if (result?.ProcessingList != null)
                    {
                        // OK list subtraction
                        foreach (Guid targetId in deviceList.Keys.ToList())
                        {
                            okDeviceList.Remove(targetId);
                            ngDeviceList.Add(GuidHelper.ToRequestResponseString(targetId));
                            ngReasonList.Add(status.ToString());
                        }

                        // Emptying deviceList makes every later stage skip, so the reply carries
                        // only the lists built so far.
                        deviceList.Clear();
                    }
                }
            }

            if (deviceList.Count > 0)
            {
                // download
                foreach (var toolUrl in receiveToolUrlList)
                {
                    // Every URL is downloaded, and each pass overwrites the path on every device.
                    // Afterwards all devices hold the result of the last URL. With no URLs,
                    // ToolPath stays the empty string set by GetDeviceList, which fails the check
                    // below.
                    var iPath = this.DownloadFirmwareUpdateTool(toolUrl);

                    foreach (var key in deviceList.Keys)
                    {
                        deviceList[key].ToolPath = iPath;
                    }
                }

                // Any tool missing
                if (deviceList.Values.Any(x => string.IsNullOrEmpty(x.ToolPath)))
                {
                    // Setting the overall result makes AddResultCodeToDeviceId give this download
                    // failure code to every ID in the reply, earlier NG IDs included.
                    result.RequestResult = ErrorId.RequestFailed_Fail_Filedownload;

                    // OK list subtraction
                    foreach (Guid targetId in deviceList.Keys.ToList())
                    {
                        okDeviceList.Remove(targetId);
                        ngDeviceList.Add(GuidHelper.ToRequestResponseString(targetId));
                        ngReasonList.Add(result.RequestResult.ToString());
                    }

                    deviceList.Clear();
                }
            }

            if (deviceList.Count > 0)
            {
                AwsClientForRm.AwsRemoteClientAdapter awsCmdManager = new AwsClientForRm.AwsRemoteClientAdapter();
                // The out parameter replaces result, so from here the adapter's overall result and
                // its OkList/NgList decide the codes.
                awsCmdManager.RequestFirmwareUpdate(deviceList, out result);

                ReflectionFirmwareUpdateResults(okDeviceList, ngDeviceList, ngReasonList, result);

                // The downloaded tool is removed only when no device was accepted. All devices
                // share one path, so the first deletion removes it and later File.Exists checks
                // return false. Deletion errors are ignored.
                if (okDeviceList.Count == 0)
                {
                    // Delete Download Tool
                    foreach (var info in deviceList)
                    {
                        var id = info.Key;
                        var param = info.Value;

                        // Delete download tools
                        try
                        {
                            if (File.Exists(param.ToolPath))
                            {
                                File.Delete(param.ToolPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Create command String
            var returnDate = CreateCommand(okDeviceList, ngDeviceList, result, requestid);
            // The reply is sent before logging, so an exception while sending skips the log entry.
            await this.SendResponce(new ArraySegment<byte>(returnDate), COMMAND_STRING);

            // Write Log
            ControlLogger.Write(this.ReceiveDate, this.GetLogMessage(okDeviceList, ngDeviceList, ngReasonList));
        }

        /// <summary>
        /// Get projector list
        /// </summary>
        /// <returns>
        /// Firmware update information by projector control ID (empty on failure)
        /// </returns>
        private Dictionary<Guid, FirmwareUpdateInfo> GetDeviceList()
        {
            Dictionary<Guid, FirmwareUpdateInfo> deviceList = new Dictionary<Guid, FirmwareUpdateInfo>();

            try
            {
                // The pipe client is static, created on first use and then reused by every later
                // instance of this command.
                if (_clientDb == null)
                {
                    _clientDb = new PipeClient(PipeClient.Name.PJAW_NAMED_PIPE_CLIENT_RMDB);
                }

                _clientDb.SendData("GetDeviceList", out var retObjs);
                // The first reply object is expected to be the device dictionary. If it is not,
                // the as-cast gives null, the foreach throws, and the catch returns an empty
                // result.
                Dictionary<Guid, DeviceInfo> retDevice = retObjs[0] as Dictionary<Guid, DeviceInfo>;

                foreach (var pair in retDevice)
                {
                    // Devices without base data are left out, so a request naming them reports
                    // "Not Exist in Projector List".
                    if (pair.Value != null && pair.Value.DeviceBaseData != null)
                    {
                        var info = new FirmwareUpdateInfo();
                        info.ModelName = pair.Value.DeviceBaseData.ModelName;
                        info.ToolPath = string.Empty;
                        info.IpAddressStr = pair.Value.DeviceBaseData.IpAddress.ToString();

                        deviceList.Add(pair.Key, info);
                    }
                }
            }
            catch
            {
                // Entries added before a failure are dropped, so the caller sees either the full
                // list or an empty one.
                deviceList.Clear();
            }

            return deviceList;
        }

        /// <summary>
        /// Command creation
        /// </summary>
        /// <param name="okDeviceList">Projector control ID list</param>
        /// <param name="ngDeviceList">Projector control ID list</param>
        /// <param name="result">Result</param>
        /// <param name="requestid">Request ID</param>
        /// <returns>Creation result</returns>
        private byte[] CreateCommand(IList<Guid> okDeviceList, IList<string> ngDeviceList, FirmwareUpdateRequestResult result, byte[] requestid)
        {
            List<byte> returnDate;
            int dateLength = 0; // message length

            // Create byte type
            byte[] resCmd2Head = Utility.StringToByte(4, ENCODE_NAME, RES_CMD2_HEAD);
            // Each part is built first and its size summed, so the length field can be computed
            // before the parts are joined.
            dateLength += resCmd2Head.Length;
            byte[] reqid = new byte[8];
            Buffer.BlockCopy(requestid, 0, reqid, 0, 8);
            dateLength += reqid.Length;
            byte[] locationId = Utility.StringToByte(40, ENCODE_NAME, _locationId);
            dateLength += locationId.Length;
            byte[] command = Utility.StringToByte(4, ENCODE_NAME, COMMAND_STRING);
            dateLength += command.Length;
            byte[] okCount = Utility.int32ToByte(4, okDeviceList.Count);
            dateLength += okCount.Length;
            byte[] ngCount = Utility.int32ToByte(4, ngDeviceList.Count);
            dateLength += ngCount.Length;
            List<byte[]> deviceId = new List<byte[]>();
            // OK IDs come first, then NG entries. Each is written as "id:code" into a 40-byte
            // field, and NG entries may be raw text that failed GUID parsing.
            foreach (string iId in okDeviceList.Select(id => GuidHelper.ToRequestResponseString(id)).Concat(ngDeviceList))
            {
                string iCode = this.AddResultCodeToDeviceId(iId, result);
                byte[] i = Utility.StringToByte(40, ENCODE_NAME, iCode);
                deviceId.Add(i);
                dateLength += i.Length;
            }

            byte[] resCmdBottom = Utility.StringToByte(4, ENCODE_NAME, RES_CMD2_BOTTOM);
            dateLength += resCmdBottom.Length;
            // The length counts 4 bytes for a CRC that this method does not append, but not the
            // 4-byte length field itself. For one OK and one NG ID it is 4+8+40+4+4+4+80+4+4 =
            // 152.
            dateLength += 4; // CRC
            byte[] responceLength = Utility.int32ToByte(4, dateLength);

            // Byte type integration
            returnDate = new List<byte>();
            returnDate.AddRange(resCmd2Head);
            returnDate.AddRange(reqid);
            // The length field sits after the request ID, so the output order differs from the
            // order in which sizes were summed.
            returnDate.AddRange(responceLength);
            returnDate.AddRange(locationId);
            returnDate.AddRange(command);
            returnDate.AddRange(okCount);
            returnDate.AddRange(ngCount);
            foreach (byte[] byteDeviceId in deviceId)
            {
                returnDate.AddRange(byteDeviceId);
            }

            returnDate.AddRange(resCmdBottom);

            return returnDate.ToArray();
        }

        private string AddResultCodeToDeviceId(string deviceId, FirmwareUpdateRequestResult result)
        {
            string BuildResult(ErrorId errorId)
            {
                int v = ConvertErrorIdToResultCode(errorId);

                return deviceId + ":" + v.ToString();
            }

            // When the overall result is not success, every ID gets that overall code and the
            // per-device lists are not consulted.
            ErrorId tResult = result.RequestResult;
            if (tResult == ErrorId.RequestSuccesful)
            {
                // A per-device code is found only when the text parses as a GUID present in OkList
                // or NgList, checked in that order.
                if (Guid.TryParse(deviceId, out var tGuid))
                {
                    if (result.OkList.TryGetValue(tGuid, out var eId))
                    {
                        return BuildResult(eId);
                    }

                    if (result.NgList.TryGetValue(tGuid, out eId))
                    {
                        return BuildResult(eId);
                    }
                }

                // Used for IDs the AWS result does not mention, such as IDs rejected earlier when
                // the overall request still succeeded.
                return BuildResult(ErrorId.RequestFailed_Error_Undefined);
            }

            return BuildResult(tResult);
        }

        /// <summary>
        /// Get log message
        /// </summary>
        /// <param name="okDeviceList">Projector control ID list</param>
        /// <param name="ngDeviceList">Projector control ID list</param>
        /// <param name="ngReasonList">Projector control ID NG reason list</param>
        /// <returns>Log message</returns>
        private string GetLogMessage(IList<Guid> okDeviceList,  IList<string> ngDeviceList, IList<string> ngReasonList)
        {
            // NG list
            if (ngDeviceList.Count > 0)
            {
                // Writes one line per NG entry, and each line repeats both totals. With 1 OK and 2
                // NG there are two lines, each with "[OK:1] [NG:2]" and its own ID and reason.
                string ngMessage = string.Empty;

                // Log message creation
                for (int cnt = 0; cnt < ngDeviceList.Count; cnt++)
                {
                    ngMessage +=
                      this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " " +
                      string.Format("[{0}:1 Error] [OK:{1}] ", COMMAND_STRING, okDeviceList.Count) +
                      string.Format("[NG:{0}] [{1}: {2}]", ngDeviceList.Count, ngDeviceList[cnt], ngReasonList[cnt]) +
                      Environment.NewLine;
                }

                return ngMessage;
            }

            // Returned whenever the NG list is empty, including a request that named zero devices.
            return this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [UPFM:0 Success]" + Environment.NewLine;
        }

        /// <summary>
        /// Download Firmware Update Tool File
        /// </summary>
        /// <param name="url">File Url</param>
        /// <returns>Return Firmware Update Tool Path (failed -> empty)</returns>
        private string DownloadFirmwareUpdateTool(string url)
        {
            try
            {
                // Create Download Folder
                if (!Directory.Exists(_downloadFolder))
                {
                    // Creates the shared download folder on demand. Both the zip and the extracted
                    // files are placed in it.
                    Directory.CreateDirectory(_downloadFolder);
                }

                // Extract string starting with / and ending with .zip
                string filePath = Regex.Match(url, @"(?<=/)[^/]+\.zip", RegexOptions.IgnoreCase).Value;

                string[] files = filePath.Split(new char[] { '=' });

                string file = filePath;

                // With exactly one '=', the part after it is the file name: "get?file=tool.zip"
                // gives "tool.zip".
                if (files.Length == 2)
                {
                    file = files[1];
                }
                else
                {
                    // With no '=', IndexOf returns -1 and the whole match is kept. With several,
                    // everything after the first '=' is kept, so "a=b=c.zip" gives "b=c.zip".
                    int iIndex = filePath.IndexOf("=");
                    file = filePath.Substring(iIndex + 1, filePath.Length - iIndex - 1);
                }

                var dPath = Path.Combine(this._downloadFolder, file);

                // The archive is expected to contain an executable named like the zip, and that
                // executable's path is what the caller receives.
                var exePath = dPath.Replace(".zip", ".exe");

                ServerInfo serverInfo = ServerInfoCache.GetData();

                HttpClientHandler handler = new HttpClientHandler();
                // Server credentials from ServerInfoCache are sent with the download request.
                handler.Credentials = new System.Net.NetworkCredential(serverInfo.UserName, serverInfo.Password);

                // Download File
                using (HttpClient client = new HttpClient(handler))
                {
                    // The download blocks on the async calls. A non-success HTTP status throws in
                    // EnsureSuccessStatusCode and is handled by the catch below.
                    HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
                    response.EnsureSuccessStatusCode();

                    using (var stream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                    using (var fileStream = new FileStream(dPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        stream.CopyTo(fileStream);
                    }
                }

                // Extraction
                using (ZipFile zip = ZipFile.Read(dPath))
                {
                    // Any executable left from an earlier download is removed before extraction,
                    // so the extracted copy is the one signature-checked.
                    if (File.Exists(exePath))
                    {
                        File.Delete(exePath);
                    }

                    zip.ExtractAll(this._downloadFolder);
                }

                // Zip Delete
                File.Delete(dPath);

                // Signature check
                if (VerifyDigitalSignature(exePath))
                {
                    // This check runs only after verification has passed. A missing file already
                    // fails verification, because the certificate constructor throws.
                    if (!File.Exists(exePath))
                    {
                        return string.Empty;
                    }

                    return exePath;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Every failure, from download through extraction, returns an empty path, which
                // Execute treats as a missing tool for all devices.
                EventLogger.Instance.WriteErrorTrace("An exception occurred while retrieving the Firmware Update tool.", ex);

                return string.Empty;
            }
        }

        /// <summary>
        /// Check File Digital Signature
        /// </summary>
        /// <param name="filepath">File Path</param>
        /// <returns>true -> check Ok, false -> check ng</returns>
        private bool VerifyDigitalSignature(string filepath)
        {
            bool ret = true;

            try
            {
                // Reads the signer certificate embedded in the file's signature.
                X509Certificate2 X509cert = new X509Certificate2(filepath);

                // Requires a non-empty issuer and a chain that builds under the default X509Chain
                // policy.
                if (X509cert.Issuer == string.Empty || !new X509Chain().Build(X509cert))
                {
                    ret = false;
                }
            }
            catch
            {
                // A file with no readable signature, or a missing file, throws here and counts as
                // a failed check.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Reflect the result of the projector firmware update
        /// </summary>
        /// <param name="okDeviceList">Update OK device list</param>
        /// <param name="ngDeviceList">Update NG device list(return value)</param>
        /// <param name="ngReasonList">NG reason device list(return value)</param>
        /// <param name="result">Result</param>
        private void ReflectionFirmwareUpdateResults(List<Guid> okDeviceList, List<string> ngDeviceList, List<string> ngReasonList, FirmwareUpdateRequestResult result)
        {
            // All fail?
            if (result.RequestResult != ErrorId.RequestSuccesful)
            {
                // Reflect all fails
                foreach (var deviceId in okDeviceList)
                {
                    // When the whole request failed, every accepted device moves to NG with the
                    // overall result name as its reason.
                    ngDeviceList.Add(GuidHelper.ToRequestResponseString(deviceId));
                    ngReasonList.Add(result.RequestResult.ToString());
                }

                okDeviceList.Clear();

                return;
            }

            // There is a device with a failure?
            if (result.NgList.Count > 0)
            {
                foreach (var target in result.NgList)
                {
                    // Every NgList entry is appended with its ErrorId name as the reason, whether
                    // or not it was in the OK list.
                    ngDeviceList.Add(GuidHelper.ToRequestResponseString(target.Key));
                    ngReasonList.Add(target.Value.ToString());
                }

                // OK list subtraction
                HashSet<Guid> ngGuids = new HashSet<Guid>(result.NgList.Keys);
                // The device IDs the adapter rejected are removed from the OK list.
                okDeviceList.RemoveAll(deviceId => ngGuids.Contains(deviceId));
            }

            return;
        }
    }
}

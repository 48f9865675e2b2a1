/*
 * Runs a power or mute command on a list of projectors and reports each projector's result.
 * Execute parses the request ID and the projector IDs. It sorts them into OK and NG lists using
 * the known device list, and moves projectors that are updating firmware to NG. It sends the
 * remaining projectors to the remote client adapter and polls until the control finishes. Failed
 * results are moved to NG before the binary response is built and sent. The same OK, NG and reason
 * lists are passed through every step and changed along the way. Each NG entry stays lined up with
 * its reason by index.
 */
using PJAW;
using PJAW.FirmwareUpdate;
using PJAW.RemoteInterface;
using PJAW.RemoteInterface.Data;
using PJAWDataList;
using PJAWRmService.AwsClientForRm;
using PJAWRmService.Exceptions;
using PJAWRmService.Helper;
using PJAWRmService.Loggers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PJAWRmService
{
    public class DeviceControlCommand : CommandBase
    {
        /// <summary>
        /// Four-character command codes as they arrive from the server. ControlDeviceExecute maps
        /// each one to the control word sent to the adapter.
        /// </summary>
        private struct CommandFromServer
        {
            public const string PowerOn = "PWR1";
            public const string PowerOff = "PWR0";
            public const string AvMuteOn = "AMT1";
            public const string AvMuteOff = "AMT0";
            public const string ResetPower = "REPO";
        }

        /// <summary>
        /// The code that Create chose. It is used to pick the control, and it is echoed in the
        /// response and in the log.
        /// </summary>
        private readonly string _command = string.Empty;

        public DeviceControlCommand(string command, string locationId, DateTime receiveDate) : base(locationId, receiveDate)
        {
            this._command = command;
        }

        public override async Task Execute(byte[] cmd)
        {
            // The smallest accepted message is 68 bytes: a 64-byte header plus a 4-byte footer,
            // with no projector IDs.
            if (cmd == null || cmd.Length < 64 + 4)
            {
                throw new ArgumentException();
            }

            // Bytes 4 to 11 hold the request ID, which is copied unchanged into the response.
            byte[] requestid = new byte[8];
            Buffer.BlockCopy(cmd, 4, requestid, 0, 8);

            // The projector count is a 4-byte integer at offset 60.
            var targetNumber = Utility.ByteToInt32(4, 60, cmd);                        //送信対象台数

            // Each projector ID takes 40 bytes after the header, so the count must fit the body.
            // For example, 3 IDs need at least 64 + 120 + 4 = 188 bytes, and (188 - 68) / 40 = 3.
            if (targetNumber > (cmd.Length - 64 - 4) / 40)
            {
                throw new ArgumentException();
            }

            var requestDeviceIdDictionary = new Dictionary<Guid, string>();       //送信対象PJID
            var targetDeviceIdPjStringList = new List<string>();                        //送信対象PJID(String変換前)

            List<Guid> okDeviceList = new List<Guid>();
            List<string> ngDeviceList = new List<string>();
            List<string> ngReasonList = new List<string>();

            // IDs are read as fixed 40-byte UTF-8 fields, starting right after the 64-byte header.
            int posNum = 64;
            for (var num = 0; num < targetNumber; num++)
            {
                targetDeviceIdPjStringList.Add(Utility.ByteToString(40, posNum, this.ENCODE_NAME, cmd));
                posNum += 40;
            }

            // Without a device list no ID can be checked, so the command fails with an exception
            // and no response is sent.
            var dictionary = this.GetDeviceList();

            if (dictionary == null || dictionary.Count == 0)
            {
                throw new FailedToGetDeviceInformationsException();
            }

            var footerStr = Utility.ByteToString(4, cmd.Length - 4, this.ENCODE_NAME, cmd);

            // Each ID ends up in exactly one list. A known GUID goes to OK together with its
            // device name. Anything else goes to NG with a reason, added at the same index.
            for (var num = 0; num < targetDeviceIdPjStringList.Count; num++)
            {
                //GUID変換成功
                if (Guid.TryParse(targetDeviceIdPjStringList[num], out Guid targetDeviceIdGuid))
                {
                    if (dictionary.ContainsKey(targetDeviceIdGuid)) // 検索リストに無いプロジェクタのときはNGになる
                    {
                        okDeviceList.Add(targetDeviceIdGuid);
                        requestDeviceIdDictionary.Add(targetDeviceIdGuid, dictionary[targetDeviceIdGuid].Common.Name);
                    }
                    else //プロジェクタリストにデバイスが含まれない
                    {
                        ngDeviceList.Add(GuidHelper.ToRequestResponseString(targetDeviceIdGuid));
                        ngReasonList.Add("Not Exist in Projector List");
                    }
                }
                //GUID変換失敗
                else
                {
                    ngDeviceList.Add(targetDeviceIdPjStringList[num]);
                    ngReasonList.Add("Failed to GUID Try Parse");
                }
            }

            var resultRes = new List<ControlResponse>();

            //ファームアップ中チェック
            FirmwareUpdateRequestResult firmwareResult = null;

            // The result is used only when the error code says a firmware update is in progress.
            // Any other code leaves all OK projectors in place.
            var error = PJAW.AppCommunicator.PJAWServiceSender.GetFirmwareUpdateStatus(ref firmwareResult);

            if (error == ErrorId.FirmwareUpdateForProjectorIsNowInProgress)
            {
                if (firmwareResult?.ProcessingList != null)
                {
                    var updateingId = firmwareResult.ProcessingList.Keys;

                    // ToList takes a snapshot of the overlap first. Without it, removing keys from
                    // the dictionary while the lazy Intersect still reads them would throw. Each
                    // skipped projector also gets its own result, carrying the in-progress error
                    // code, so the response can show it.
                    foreach (var id in requestDeviceIdDictionary.Keys.Intersect(updateingId).ToList())
                    {
                        requestDeviceIdDictionary.Remove(id);
                        okDeviceList.Remove(id);
                        ngDeviceList.Add(GuidHelper.ToRequestResponseString(id));
                        ngReasonList.Add("FirmwareUpdate in progress.");

                        //result empty
                        var resultEmpty = new ControlResponse()
                        {
                            TargetId = id,
                            ControlResult = new ControlCommandResponse()
                            {
                                Control = string.Empty,
                                Result = error
                            }
                        };
                        resultRes.Add(resultEmpty);
                    }
                }
            }

            // If every requested projector was rejected or skipped, nothing is sent to the
            // adapter, but the response below still goes out.
            if (requestDeviceIdDictionary.Count > 0)
            {
                this.ControlDeviceExecute(requestDeviceIdDictionary);

                var resultRemote = this.ResultDeviceControl();
                resultRes.AddRange(resultRemote);

                this.ReflectControlResults(okDeviceList, ngDeviceList, ngReasonList, resultRes);
            }

            // The response is sent before the log line is written. So if sending throws, this
            // command is not logged.
            await this.SendResponce(okDeviceList, ngDeviceList, resultRes, requestid);

            ControlLogger.Write(this.ReceiveDate, GetLogMessage(okDeviceList, ngDeviceList, ngReasonList));
        }

        /// <summary>
        /// Any code not listed in the switch leaves the control word empty, and the requests are
        /// sent with an empty Control.
        /// </summary>
        private void ControlDeviceExecute(Dictionary<Guid, string> requestDeviceIdDictionary)
        {
            var clientAdapter = new AwsRemoteClientAdapter();
            var control = string.Empty;

            switch (this._command)
            {
                case DeviceControlCommand.CommandFromServer.PowerOn:
                    control = "PowerOn";
                    break;

                case DeviceControlCommand.CommandFromServer.PowerOff:
                    control = "PowerOff";
                    break;

                case DeviceControlCommand.CommandFromServer.AvMuteOn:
                    control = "AvMuteOn";
                    break;

                case DeviceControlCommand.CommandFromServer.AvMuteOff:
                    control = "AvMuteOff";
                    break;

                case DeviceControlCommand.CommandFromServer.ResetPower:
                    control = "ResetPower";
                    break;
            }

            //保持用のリスト

            var requestList = new List<ControlRequest>();

            foreach (var d in requestDeviceIdDictionary)
            {
                var request = new ControlRequest()
                {
                    TargetId = d.Key,
                    DeviceName = d.Value,
                    Control = control,
                };
                requestList.Add(request);
            }

            // This only starts the control. ResultDeviceControl waits for the outcome afterwards.
            clientAdapter.RequestDeviceControl(requestList);
        }

        private async Task SendResponce(List<Guid> okDeviceList, List<string> ngDeviceList,
                                        List<ControlResponse> result, byte[] requestid)
        {
            try
            {
                var cmdData = this.createGeneralCmd(okDeviceList, ngDeviceList, result, requestid);

                await this.SendResponce(new System.ArraySegment<byte>(cmdData), this._command);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Layout: header (4), request ID (8), total size (4), location ID (40), command (4), OK
        /// count (4), NG count (4), one 40-byte "id:code" entry per projector, then footer (4). The
        /// size is worked out last because it must add up every field, including its own 4 bytes.
        /// With every field at its stated width, 1 OK and 1 NG projector give 4+8+40+4+4+4+80+4+4 =
        /// 152.
        /// </summary>
        private byte[] createGeneralCmd(IList<Guid> okDeviceList, IList<string> ngDeviceList, List<ControlResponse> result, byte[] requestid)
        {
            var generalCmd = new List<byte>();

            var cmdSize = 0;

            var resCmdHeaderStr = Utility.StringToByte(4, this.ENCODE_NAME, this.RES_CMD2_HEAD);
            cmdSize += resCmdHeaderStr.Length;

            var requestidStr = new byte[8];
            Buffer.BlockCopy(requestid, 0, requestidStr, 0, 8);
            cmdSize += requestidStr.Length;

            var locIdStr = Utility.StringToByte(40, this.ENCODE_NAME, this._locationId);
            cmdSize += locIdStr.Length;

            var cmdStr = Utility.StringToByte(4, this.ENCODE_NAME, this._command);
            cmdSize += cmdStr.Length;

            var okNumStr = Utility.int32ToByte(4, okDeviceList.Count);
            cmdSize += okNumStr.Length;

            var ngNumStr = Utility.int32ToByte(4, ngDeviceList.Count);
            cmdSize += ngNumStr.Length;

            var pjIdStrList = new List<byte[]>();

            // OK entries come first, then NG entries, matching the two counts written before them.
            // OK GUIDs are formatted the same way as the NG strings.
            foreach (var pjId in okDeviceList.Select(id => { return GuidHelper.ToRequestResponseString(id); }).Concat(ngDeviceList))
            {
                var newPjIdStr = AddResultCodeToDeviceId(pjId, result);
                var pjIdStr = Utility.StringToByte(40, this.ENCODE_NAME, newPjIdStr);

                pjIdStrList.Add(pjIdStr);
                cmdSize += pjIdStr.Length;
            }

            var resCmdBottomStr = Utility.StringToByte(4, this.ENCODE_NAME, this.RES_CMD2_BOTTOM);
            cmdSize += resCmdBottomStr.Length;

            // The size counts its own 4-byte field too.
            cmdSize += 4;   //cmdSize自身

            var cmdSizeStr = Utility.int32ToByte(4, cmdSize);

            //generalCmdに上記で分解した各箇所を再度順番に連結する

            generalCmd = new List<byte>();

            generalCmd.AddRange(resCmdHeaderStr);
            generalCmd.AddRange(requestidStr);
            // The size goes right after the request ID, even though it was worked out last.
            generalCmd.AddRange(cmdSizeStr);
            generalCmd.AddRange(locIdStr);
            generalCmd.AddRange(cmdStr);
            generalCmd.AddRange(okNumStr);
            generalCmd.AddRange(ngNumStr);
            foreach (var idStr in pjIdStrList)
            {
                generalCmd.AddRange(idStr);
            }
            generalCmd.AddRange(resCmdBottomStr);

            return generalCmd.ToArray();
        }

        private string AddResultCodeToDeviceId(string deviceId, List<ControlResponse> results)
        {
            var result = this.GetResultCodeForDevice(deviceId, results);

            return deviceId + ":" + result.ToString();
        }

        /// <summary>
        /// The ID string must parse as a GUID and match a result's target. Otherwise the code is 1.
        /// This covers IDs that failed to parse and devices that got no control result.
        /// </summary>
        private int GetResultCodeForDevice(string deviceId, List<ControlResponse> results)
        {
            if (results?.Count > 0 && Guid.TryParse(deviceId, out Guid deviceGuid))
            {
                var filtered = results.FirstOrDefault(r => r.TargetId == deviceGuid);

                if (filtered != null)
                {
                    // Only the first result for a GUID is used. Its ErrorId is turned into a
                    // numeric code by the base class.
                    return this.ConvertErrorIdToResultCode(filtered.ControlResult.Result);
                }
            }

            //RMがコントロール結果をもたないとき
            return 1;
        }

        /// <summary>
        /// ログメッセージ
        /// </summary>
        /// <param name="okDeviceList">成功したプロジェクタ</param>
        /// <param name="ngDeviceList">失敗したプロジェクタ</param>
        /// <param name="ngReasonList">失敗理由</param>
        /// <returns></returns>
        private string GetLogMessage(IList<Guid> okDeviceList, IList<string> ngDeviceList, IList<string> ngReasonList)
        {
            // Writes one line for each NG projector. Every line repeats the total OK and NG counts
            // along with that projector's ID and reason. If nothing failed, it writes a single
            // success line instead.
            if (ngDeviceList.Count > 0)
            {
                var result = string.Empty;

                for (var index = 0; index < ngDeviceList.Count; index++)
                {
                    result += this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " " +
                        string.Format("[{0}:1 Error] [OK:{1}] ", this._command, okDeviceList.Count) + string.Format("[NG:{0}] [{1}: {2}]", ngDeviceList.Count, ngDeviceList[index], ngReasonList[index]) +
                                                Environment.NewLine;
                }

                return result;
            }
            else
            {
                return this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [" + this._command + ":0 Success]" + Environment.NewLine;
            }
        }

        /// <summary>
        /// プロジェクタ制御の結果取得
        /// </summary>
        /// <returns></returns>
        private List<ControlResponse> ResultDeviceControl()
        {
            //結果用オブジェクト
            var clientAdapter = new AwsRemoteClientAdapter();

            // Polls the adapter every 500 ms and blocks this thread. It keeps going while the
            // state is null, Executing or Waiting. It fetches the results only once the state is
            // something else.
            var res = new QueryStateInfo();

            //結果取得
            do
            {
                clientAdapter.QueryState(QueryStateRequestType.DeviceControl, out res);

                if (res == null || res.State == InvokeState.Executing || res.State == InvokeState.Waiting)
                {
                    Thread.Sleep(500);
                }
            } while (res == null || res.State == InvokeState.Executing || res.State == InvokeState.Waiting);

            //結果取得
            clientAdapter.GetDeviceControlResult(out var resultRes);
            return resultRes;
        }

        /// <summary>
        /// プロジェクタの制御結果を制御に反映する
        /// </summary>
        /// <param name="okList"></param>
        /// <param name="resultList"></param>
        private void ReflectControlResults(List<Guid> okList, List<string> ngList, List<string> ngReasonList, List<ControlResponse> resultList)
        {
            // Only projectors still in the OK list can be moved. Skipped entries from the firmware
            // check are already NG, so they are not added twice.
            if (resultList == null)
            {
                return;
            }

            foreach (var result in resultList)
            {
                var deviceId = result.TargetId;

                var requestResult = result.ControlResult.Result;

                // Any state other than Completed counts as a failure. The ErrorId's text becomes
                // the reason, added at the same index as the new NG entry.
                if (okList.Contains(deviceId) && requestResult != ErrorId.Completed)
                {
                    okList.Remove(deviceId);
                    // Writes the GUID in the request/response form as the NG entry.
                    ngList.Add(GuidHelper.ToRequestResponseString(deviceId));
                    ngReasonList.Add(string.Format("{0}", requestResult));
                }
            }
        }

        /// <summary>
        /// プロジェクタリスト
        /// </summary>
        /// <returns></returns>
        private Dictionary<Guid, DeviceInfo> GetDeviceList()
        {
            // Any result the call reports is ignored. A null or empty dictionary is handled by
            // Execute.
            PJAW.AppCommunicator.PJAWDatabaseSender.GetDeviceList(out var deviceInfos);

            return deviceInfos;
        }
    }
}

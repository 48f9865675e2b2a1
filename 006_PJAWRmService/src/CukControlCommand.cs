/*
 * Handles the SGCK command, which starts or checks a geometric calibration. The data part starts
 * at offset 56 and is text: a project name, optionally followed by a colon and a number. Execute
 * checks the message and calls the client method chosen by the control type at offset 52. It
 * always sends a binary response and then writes a log line. A successful run also starts the
 * singleton status monitor. Any exception during checking, parsing or control is turned into a
 * failure response rather than passed on.
 */
using PJAWRmService.Loggers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PJAWRmService
{
    /// <summary>
    /// CUK(幾何補正演算キャリブレーション)コマンド処理
    /// </summary>
    public class CukControlCommand : CommandBase
    {
        /// <summary>
        /// コマンド文字列。※プロトコル定義が変わったらここを直すこと
        /// </summary>
        public const string COMMAND_STRING = "SGCK";

        /// <summary>
        /// 実データ部分の長さ
        /// </summary>
        private int _dataPartSize = 0;

        /// <summary>
        /// クライアント
        /// </summary>
        private readonly IAwsRemoteClientForRm _clientForRm;

        /// <summary>
        /// 実行パラメータ、コントロールタイプ
        /// </summary>
        private sealed class Parameters
        {
            public string ProjectName { get; }
            public int AdjustmentItems { get; }

            /// <summary>
            /// "name" gives AdjustmentItems = 0, and "name:3" gives 3. A part that is not a number
            /// makes Convert.ToInt32 throw, and Execute then sends the failure response.
            /// </summary>
            public Parameters(string dataPart)
            {
                // dataPart は「projectname:[:number]」
                var dataArray = dataPart.Split(new char[] { ':' });
                this.ProjectName = dataArray[0];
                if (dataArray.Length > 1)
                {
                    this.AdjustmentItems = Convert.ToInt32(dataArray[1]);
                }
            }
        }

        public CukControlCommand(string locationId, IAwsRemoteClientForRm clientForRm, DateTime receiveDate)
            : base(locationId, receiveDate)
        {
            this._clientForRm = clientForRm;
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="cmd">受信コマンド</param>
        public override async Task Execute(byte[] cmd)
        {
            // For a 100-byte message the data part is 100 - 56 - 4 = 40 bytes.
            this._dataPartSize = cmd.Length - 56 - 4;
            var dataPart = Utility.ByteToString(this._dataPartSize, 56, this.ENCODE_NAME, cmd);

            var isSuceeded = false;
            try
            {
                // 制御対象
                var controlType = Utility.ByteToInt32(4, 52, cmd);

                // Checked before the parameters are parsed, so a name that is too long never
                // reaches the client.
                if (this.IsInvalidCommand(cmd))
                {
                    throw new ArgumentException();
                }

                // 制御execute
                isSuceeded = ControlCukExecute(controlType, new Parameters(dataPart));

                // 4.CUK制御コマンドのフォーマット
                var resultCmd = this.CreateCommand(dataPart, isSuceeded);

                // 5.処理結果のレスポンス
                await this.SendResponce(new ArraySegment<byte>(resultCmd), COMMAND_STRING);
            }
            catch (Exception)
            {
                // On any failure, the response echoes the received data part back to the server.
                var failureCmd = this.CreateCommand(dataPart, false);

                await this.SendResponce(new ArraySegment<byte>(failureCmd), COMMAND_STRING);
            }
            finally
            {
                // 3.コマンドログに書き込む
                ControlLogger.Write(this.ReceiveDate, this.GetLogMessage(dataPart, isSuceeded));
                // The finally block runs even when sending the response throws. Monitoring starts
                // only when the client reported success.
                if (isSuceeded)
                {
                    CukStatusResultSend.Instance.StartMonitoring();
                }
            }
        }

        /// <summary>
        /// 不正な制御かどうか
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected override bool IsInvalidCommand(byte[] cmd)
        {
            // On top of the base checks, rejects only a project name longer than 204 characters.
            // An empty name passes.
            if (base.IsInvalidCommand(cmd))
            {
                return true;
            }

            var request = Utility.ByteToString(this._dataPartSize, 56, this.ENCODE_NAME, cmd);

            //プロジェクト名の最大長
            var maxRequestLength = 204;

            var requestList = request.Split(new char[] { ':' });

            if (!string.IsNullOrEmpty(requestList[0]) && requestList[0].Length > maxRequestLength)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CUK制御
        /// </summary>
        /// <param name="controlType">コントロールタイプ</param>
        /// <param name="parameters">プロジェクト名と調整項目</param>
        /// <returns>成否</returns>
        private bool ControlCukExecute(int controlType, Parameters parameters)
        {
            try
            {
                // Control type 1 asks for recalibration, and type 2 asks for a misalignment check.
                // Any other value fails without calling the client.
                if (controlType == 1)
                {
                    return _clientForRm.SetGeoCukRecalibration(parameters.ProjectName, parameters.AdjustmentItems);
                }
                else if (controlType == 2)
                {
                    return _clientForRm.SetGeoCukMisalignmentRequest(parameters.ProjectName, parameters.AdjustmentItems);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Client exceptions are logged here and reported as failure, so Execute's catch
                // does not see them.
                ControlLogger.WriteException(e, this.GetType().Name, "ControlCukExecute");
                // 異常終了
                return false;
            }
        }

        /// <summary>
        /// 制御コマンド作成
        /// </summary>
        /// <param name="dataPart"></param>
        /// <param name="isSucceeded"></param>
        private byte[] CreateCommand(string dataPart, bool isSucceeded)
        {
            // Layout: header (4), size (4), location ID (40), command (4), OK flag (4), NG flag
            // (4), data, then footer (4). There is no request ID. The OK and NG flags are 1/0 or
            // 0/1. The data is a blank 40-byte field on success, or the echoed data part on
            // failure. With those widths, success gives 100 + 4 = 104 bytes, and a failure with a
            // 20-byte data part gives 84.
            var cmdSize = 0;

            var resCmdHeaderStr = Utility.StringToByte(4, this.ENCODE_NAME, RES_CMD_HEAD);
            cmdSize += resCmdHeaderStr.Length;

            var locIdStr = Utility.StringToByte(40, this.ENCODE_NAME, this._locationId);
            cmdSize += locIdStr.Length;

            var cmdStr = Utility.StringToByte(4, this.ENCODE_NAME, COMMAND_STRING);
            cmdSize += cmdStr.Length;

            var okNumStr = Utility.int32ToByte(4, Convert.ToInt32(isSucceeded));
            cmdSize += okNumStr.Length;

            var ngNumStr = Utility.int32ToByte(4, Convert.ToInt32(!isSucceeded));
            cmdSize += ngNumStr.Length;

            var cukData = Utility.StringToByte(40, this.ENCODE_NAME, string.Empty);
            //失敗ならリターンデータを詰める
            if (isSucceeded == false)
            {
                cukData = Utility.StringToByte(this._dataPartSize, this.ENCODE_NAME, dataPart);
            }
            cmdSize += cukData.Length;

            var resCmdBottomStr = Utility.StringToByte(4, this.ENCODE_NAME, RES_CMD_BOTTOM);
            cmdSize += resCmdBottomStr.Length;

            cmdSize += 4;   //cmdSize自身

            var cmdSizeStr = Utility.int32ToByte(4, cmdSize);

            var generalCmd = new List<byte>();

            generalCmd.AddRange(resCmdHeaderStr);
            generalCmd.AddRange(cmdSizeStr);
            generalCmd.AddRange(locIdStr);
            generalCmd.AddRange(cmdStr);
            generalCmd.AddRange(okNumStr);
            generalCmd.AddRange(ngNumStr);
            generalCmd.AddRange(cukData);
            generalCmd.AddRange(resCmdBottomStr);

            return generalCmd.ToArray();
        }

        /// <summary>
        /// ログメッセージ
        /// </summary>
        /// <param name="dataPart">受信データ部</param>
        /// <param name="isSucceed">成否</param>
        /// <returns></returns>
        private string GetLogMessage(string dataPart, bool isSucceed)
        {
            // Failure lines include the raw data part. Success lines do not.
            if (isSucceed)
            {
                return this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [SGCK:0 Success]" + Environment.NewLine;
            }
            else
            {
                return this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [SGCK:1 Error] [" + dataPart + "]" + Environment.NewLine;
            }
        }
    }
}

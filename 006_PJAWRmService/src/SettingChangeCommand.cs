/*
 * Handles the STCH command, which changes one setting. The message must name a single target. The
 * 8 characters at offset 56 hold a 4-character setting code and a 4-digit value. Execute checks
 * and parses these, and ControlExecute sends the value to the matching save method. Three of those
 * methods rewrite one field of the stored settings and keep the others. The fourth forwards the
 * value to the client. A binary response and a log line follow every attempt, whether it succeeded
 * or failed.
 */
using PJAWRmService.Loggers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PJAWRmService
{
    public sealed class SettingChangeCommand : CommandBase
    {
        public const string COMMAND_STRING = "STCH";

        private readonly IAwsRemoteClientForRm _clientForRm;

        /// <summary>
        /// Lists the four setting codes that ControlExecute's switch accepts.
        /// </summary>
        private enum TargetName
        {
            MMCS = 0,
            KPAL,
            IGST,
            SDLG
        }

        public SettingChangeCommand(string locationId, IAwsRemoteClientForRm clientForRm, DateTime receiveDate) : base(locationId, receiveDate)
        {
            this._clientForRm = clientForRm;
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="cmd">受信コマンド</param>
        public override async Task Execute(byte[] cmd)
        {
            // Read before the try block so that the catch and finally blocks can echo and log it
            // too.
            var data = Utility.ByteToString(8, 56, this.ENCODE_NAME, cmd);
            var isSuceeded = false;

            try
            {
                if (this.IsInvalidCommand(cmd))
                {
                    throw new ArgumentException();
                }
                // For example, "KPAL0030" gives target "KPAL" and value 30, which is then sent to
                // SaveRmKeepAlive. Four digits keep the value at 9999 or below.
                var targetName = data.Substring(0, 4);
                var valueUpdate = uint.Parse(data.Substring(4, 4));


                // 制御execute
                isSuceeded = ControlExecute(targetName, valueUpdate);

                // 4.SettingChangeCommandのフォーマット
                var resultCmd = this.CreateCommand(data, isSuceeded);

                // 5.処理結果のレスポンス
                await this.SendResponce(new System.ArraySegment<byte>(resultCmd), COMMAND_STRING);
            }
            catch (Exception e)
            {
                // The failure response is sent before the exception is logged. So if sending
                // throws, the exception log line is not written, though the finally log still
                // runs.
                var failureCmd = this.CreateCommand(data, false);

                await this.SendResponce(new System.ArraySegment<byte>(failureCmd), COMMAND_STRING);
                ControlLogger.WriteException(e, this.GetType().Name, "Execute");
            }
            finally
            {
                // 3.コマンドログに書き込む
                ControlLogger.Write(this.ReceiveDate, this.GetLogMessage(data, isSuceeded));
            }
        }

        /// <summary>
        /// 不正な制御かどうか
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected override bool IsInvalidCommand(byte[] cmd)
        {
            //基底クラスの判定
            if (base.IsInvalidCommand(cmd))
            {
                // On top of the base checks, the target count at offset 52 must be exactly 1. The
                // last four data characters must also parse as a uint.
                return true;
            }

            //送信対象台数
            var targetNumber = Utility.ByteToInt32(4, 52, cmd);

            //送信対象台数が1台でなければ不正
            if (targetNumber != 1)
            {
                return true;
            }

            if (!uint.TryParse(Utility.ByteToString(8, 56, this.ENCODE_NAME, cmd).Substring(4, 4), out uint val))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 設定制御
        /// </summary>
        /// <param name="targetName">設定項目</param>
        /// <param name="valueUpdate">設定値</param>
        /// <returns>成否</returns>
        private bool ControlExecute(string targetName, uint valueUpdate)
        {
            try
            {
                // An unknown code returns false and is reported as NG. An exception from a save is
                // also turned into false here.
                switch (targetName)
                {
                    case "MMCS":
                        return SaveMmmcsSetting(valueUpdate);

                    case "KPAL":
                        return SaveRmKeepAlive(valueUpdate);

                    case "IGST":
                        return SaveRmIntevalOfGettingStatus(valueUpdate);

                    case "SDLG":
                        return SaveRmGatewayCommlogSendTime(valueUpdate);
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                // 異常終了
                return false;
            }
        }

        /// <summary>
        /// RM設定、プロジェクタ状態取得周期 保存
        /// </summary>
        /// <param name="intervalOfGettingStatus">値</param>
        /// <returns>成否</returns>
        private bool SaveRmIntevalOfGettingStatus(uint intervalOfGettingStatus)
        {
            // Reads the current settings and saves a new entity that differs only in the status
            // interval. The other fields are carried over, and the last argument is the same
            // "False" as in the other save methods.
            var repo = new PJAWRmConfigAccessor.SettingRepository();
            var currentSetting = repo.GetData(true);
            repo.Save(new PJAWRmConfigAccessor.SettingEntity(
                intervalOfGettingStatus.ToString(),
                currentSetting.KeepAliveInterval,
                currentSetting.AllowControl, 
                currentSetting.GatewayDataSendTime,
                currentSetting.UnlockPassword,
                currentSetting.InitialSendTime,
                "False"
                ));

            return true;
        }

        /// <summary>
        /// RM設定、遠隔管理用RMシステムへの通信確認周期 保存
        /// </summary>
        /// <param name="keepAiveInterval">値</param>
        /// <returns>成否</returns>
        private bool SaveRmKeepAlive(uint keepAiveInterval)
        {
            // Same read-and-replace pattern as above. This one changes only the keep-alive
            // interval.
            var repo = new PJAWRmConfigAccessor.SettingRepository();
            var currentSetting = repo.GetData(true);
            repo.Save(new PJAWRmConfigAccessor.SettingEntity(
                currentSetting.Interval,
                keepAiveInterval.ToString(),
                currentSetting.AllowControl,
                currentSetting.GatewayDataSendTime,
                currentSetting.UnlockPassword,
                currentSetting.InitialSendTime,
                "False"));
            return true;
        }

        /// <summary>
        /// RM設定、遠隔管理用RMシステムへの通信ログ送信時刻 保存
        /// </summary>
        /// <param name="gatewayCommLogSendTime">値</param>
        /// <returns>成否</returns>
        private bool SaveRmGatewayCommlogSendTime(uint gatewayCommLogSendTime)
        {
            // Same read-and-replace pattern as above. This one changes only the gateway send time.
            var repo = new PJAWRmConfigAccessor.SettingRepository();
            var currentSetting = repo.GetData(true);
            repo.Save(new PJAWRmConfigAccessor.SettingEntity(
                currentSetting.Interval,
                currentSetting.KeepAliveInterval,
                currentSetting.AllowControl,
                gatewayCommLogSendTime.ToString(),
                currentSetting.UnlockPassword,
                currentSetting.InitialSendTime,
                "False"));
            return true;
        }


        /// <summary>
        /// MMCS設定 保存
        /// </summary>
        /// <param name="interval">値</param>
        /// <returns>成否</returns>
        private bool SaveMmmcsSetting(uint interval)
        {
            // Unlike the other saves, this result comes from the client, so it can be false
            // without an exception.
            return _clientForRm.SetGeneralSetting(interval);
        }

        /// <summary>
        /// 制御コマンド作成
        /// </summary>
        /// <param name="dataString"></param>
        /// <param name="isSucceeded"></param>
        private byte[] CreateCommand(string dataString, bool isSucceeded)
        {
            // Layout: header (4), size (4), location ID (40), command (4), data field (4), NG flag
            // (4), then footer (4). There is no OK count, and the NG flag is 1 on failure and 0 on
            // success. With these widths the total is 60 + 4 = 64 bytes.
            var cmdSize = 0;

            var resCmdHeaderStr = Utility.StringToByte(4, this.ENCODE_NAME, RES_CMD_HEAD);
            cmdSize += resCmdHeaderStr.Length;

            var locIdStr = Utility.StringToByte(40, this.ENCODE_NAME, this._locationId);
            cmdSize += locIdStr.Length;

            var cmdStr = Utility.StringToByte(4, this.ENCODE_NAME, COMMAND_STRING);
            cmdSize += cmdStr.Length;

            // The width of this field is taken from COMMAND_STRING.Length, which is 4, not from
            // the 8-character data string.
            var contentStr = Utility.StringToByte(COMMAND_STRING.Length, this.ENCODE_NAME, dataString);
            cmdSize += contentStr.Length;

            var ngNumStr = Utility.int32ToByte(4, Convert.ToInt32(!isSucceeded));
            cmdSize += ngNumStr.Length;

            var resCmdBottomStr = Utility.StringToByte(4, this.ENCODE_NAME, RES_CMD_BOTTOM);
            cmdSize += resCmdBottomStr.Length;

            cmdSize += 4;   //cmdSize自身

            var cmdSizeStr = Utility.int32ToByte(4, cmdSize);

            var generalCmd = new List<byte>();

            generalCmd.AddRange(resCmdHeaderStr);
            generalCmd.AddRange(cmdSizeStr);
            generalCmd.AddRange(locIdStr);
            generalCmd.AddRange(cmdStr);
            generalCmd.AddRange(contentStr);
            generalCmd.AddRange(ngNumStr);
            generalCmd.AddRange(resCmdBottomStr);

            return generalCmd.ToArray();
        }

        /// <summary>
        /// ログメッセージ
        /// </summary>
        /// <param name="data">受信データ</param>
        /// <param name="isSucceed">成否</param>
        /// <returns></returns>
        private string GetLogMessage(string data, bool isSucceed)
        {
            // One line per command, with the received data shown as it came in.
            return   $"{this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)} [{COMMAND_STRING}] [{(isSucceed? "OK" : "NG")}] [{data}]" + Environment.NewLine;
        }
    }
}

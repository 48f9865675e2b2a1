/*
 * Handles the UPSC command: the server's MMCS command schedule changed. The action at 52 goes to
 * the client, which has PJAW.exe update its schedule. The response carries the result (0 success,
 * 1 failure) after the command string.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public sealed class UpdateMmcsScheduleCommand : CommandBase
    {
        public const string COMMAND_STRING = "UPSC";

        private readonly IAwsRemoteClientForRm _clientForRm;

        public UpdateMmcsScheduleCommand(string locationId, IAwsRemoteClientForRm clientForRm, DateTime receiveDate) : base(locationId, receiveDate)
        {
            this._clientForRm = clientForRm;
        }

        public override async Task Execute(byte[] cmd)
        {
            var isSucceeded = false;
            try
            {
                if (this.IsInvalidCommand(cmd))
                {
                    throw new ArgumentException();
                }
                isSucceeded = this._clientForRm.UpdateMmcsSchedule(Utility.ByteToInt32(4, 52, cmd));
            }
            catch (Exception e)
            {
                ControlLogger.WriteException(e, this.GetType().Name, "Execute");
            }
            await this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, COMMAND_STRING, Utility.int32ToByte(4, isSucceeded ? 0 : 1))), COMMAND_STRING);
            ControlLogger.Write(this.ReceiveDate, this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + (isSucceeded ? " [UPSC:0 Success]" : " [UPSC:1 Error]") + Environment.NewLine);
        }
    }
}

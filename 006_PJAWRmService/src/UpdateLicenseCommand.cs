/*
 * Handles the UPLM command: the data part from 56 to the footer is a licence file's content, which
 * PJAW.exe sets up as SetupLicenseWithFile does (it asks the licence server). The response carries
 * the result (0 success, 1 failure) after the command string.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using PJAW;
using PJAWRmService.AwsClientForRm;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public sealed class UpdateLicenseCommand : CommandBase
    {
        public const string COMMAND_STRING = "UPLM";

        public UpdateLicenseCommand(string locationId, DateTime receiveDate) : base(locationId, receiveDate)
        {
        }

        public override async Task Execute(byte[] cmd)
        {
            var result = ErrorId.ErrInternal;
            try
            {
                if (this.IsInvalidCommand(cmd))
                {
                    throw new ArgumentException();
                }
                result = new AwsRemoteClientAdapter().SetupLicenseWithFile(Utility.ByteToString(cmd.Length - 56 - 4, 56, ENCODE_NAME, cmd));
            }
            catch (Exception e)
            {
                ControlLogger.WriteException(e, this.GetType().Name, "Execute");
            }
            await this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, COMMAND_STRING, Utility.int32ToByte(4, this.ConvertErrorIdToResultCode(result)))), COMMAND_STRING);
            ControlLogger.Write(this.ReceiveDate, string.Format("{0} [UPLM:{1}] [{2}]", this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), this.ConvertErrorIdToResultCode(result), result) + Environment.NewLine);
        }
    }
}

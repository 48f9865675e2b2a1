/*
 * The base of every remote-maintenance command. A message from the server is binary: a 4-byte
 * header, its size (4, the whole message), the location ID (40, UTF-8, zero-padded), the command
 * string at 48, data from 52 and a 4-byte footer. A device-control form carries an 8-byte request
 * ID after the header, so its command string is at 56, its count at 60 and its entries from 64.
 * Integers are 4-byte little-endian. A response is sent back over the connection that Main opened.
 */
using System;
using System.Threading.Tasks;
using PJAW;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public abstract class CommandBase
    {
        /// <summary>The header of a request that the server sends.</summary>
        public const string REQ_CMD_HEAD = "RMRQ";

        /// <summary>Sends a message to the server; Main sets it to its WebSocket.</summary>
        public static Func<ArraySegment<byte>, Task> Sender { get; set; }

        protected readonly string ENCODE_NAME = "utf-8";
        public const string RES_CMD_HEAD = "RMRS";
        public const string RES_CMD_BOTTOM = "RMED";
        protected readonly string RES_CMD2_HEAD = "RMR2";
        protected readonly string RES_CMD2_BOTTOM = "RME2";

        protected readonly string _locationId;

        public DateTime ReceiveDate { get; }

        protected CommandBase(string locationId, DateTime receiveDate)
        {
            this._locationId = locationId;
            this.ReceiveDate = receiveDate;
        }

        public abstract Task Execute(byte[] cmd);

        /// <summary>The command string at 48.</summary>
        public static string GetCommandString(byte[] recData) => recData == null || recData.Length < 52 ? string.Empty : Utility.ByteToString(4, 48, "utf-8", recData);

        /// <summary>The command string at 56, where the device-control form has it.</summary>
        public static string GetCommandString2(byte[] recData) => recData == null || recData.Length < 60 ? string.Empty : Utility.ByteToString(4, 56, "utf-8", recData);

        /// <summary>The header of a message.</summary>
        public static string GetHeader(byte[] recData) => recData == null || recData.Length < 4 ? string.Empty : Utility.ByteToString(4, 0, "utf-8", recData);

        protected async Task SendResponce(ArraySegment<byte> data, string commandString)
        {
            EventLogger.Instance.WriteInfoTrace(string.Format("Send {0} ({1} bytes)", commandString, data.Count));
            await Sender(data);
        }

        /// <summary>A message is invalid when it is shorter than a header, size, location, command, data and footer, its size field is not its length, or it is for another location.</summary>
        protected virtual bool IsInvalidCommand(byte[] cmd)
        {
            return cmd == null || cmd.Length < 60 || Utility.ByteToInt32(4, 4, cmd) != cmd.Length
                || Utility.ByteToString(40, 8, this.ENCODE_NAME, cmd) != this._locationId;
        }

        /// <summary>0 for a success, 1 otherwise.</summary>
        protected int ConvertErrorIdToResultCode(ErrorId errorId) => errorId == ErrorId.Success ? 0 : 1;

        /// <summary>A message of the plain form: header, size, location ID, command, the data parts, footer.</summary>
        protected byte[] CreateMessage(string head, string command, params byte[][] data)
        {
            var message = new System.Collections.Generic.List<byte>(Utility.StringToByte(4, this.ENCODE_NAME, head));
            message.AddRange(new byte[4]);
            message.AddRange(Utility.StringToByte(40, this.ENCODE_NAME, this._locationId));
            message.AddRange(Utility.StringToByte(4, this.ENCODE_NAME, command));
            foreach (var part in data)
                message.AddRange(part);
            message.AddRange(Utility.StringToByte(4, this.ENCODE_NAME, head == REQ_CMD_HEAD ? "RQED" : RES_CMD_BOTTOM));
            var result = message.ToArray();
            Buffer.BlockCopy(Utility.int32ToByte(4, result.Length), 0, result, 4, 4);
            return result;
        }
    }
}

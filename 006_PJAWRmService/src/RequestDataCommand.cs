namespace PJAWRmService
{
    using PJAWRmService.Loggers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    /// <summary>
    /// Command to request data from RM for IPT power linked projector
    /// </summary>
    /// <seealso cref="PJAWRmService.CommandBase" />
    internal sealed class RequestDataCommand : CommandBase
    {
        /// <summary>
        /// The command string
        /// </summary>
        public const string COMMAND_STRING = "RDAT";

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestDataCommand" /> class.
        /// </summary>
        /// <param name="locationId">Location ID</param>
        /// <param name="receiveDate">The receive date.</param>
        public RequestDataCommand(string locationId, DateTime receiveDate)
            : base(locationId, receiveDate)
        {
            // no process
        }

        /// <summary>
        /// Execution of command
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <returns>no return value</returns>
        public override async Task Execute(byte[] cmd)
        {
            bool isSuceeded = false;

            try
            {
                // Check valid command
                if (this.IsInvalidCommand(cmd))
                {
                    throw new ArgumentException();
                }

                // Send response
                var fResponse = new ArraySegment<byte>(this.CreateCommand(RequestResult.Executing));

                // Check if the shipping process is in progress
                if (OndemandSendProcedure.IsExecuting)
                {
                    await this.SendResponce(fResponse, COMMAND_STRING);
                    isSuceeded = false;

                    return;
                }

                // Register with send process
                GatewayDataSend.Instance.RequestSend(GatewayDataSendProcFactory.CreateOndemandSendProcedure());

                fResponse = new ArraySegment<byte>(this.CreateCommand(RequestResult.Success));
                await this.SendResponce(fResponse, COMMAND_STRING);

                isSuceeded = true;
            }
            catch (Exception)
            {
                isSuceeded = false;

                var fResponse = new ArraySegment<byte>(this.CreateCommand(RequestResult.Failure));
                await this.SendResponce(fResponse, COMMAND_STRING);
            }
            finally
            {
                // log output
                ControlLogger.Write(this.ReceiveDate, this.GetLogMessage(isSuceeded));
            }
        }

        /// <summary>
        /// Determines whether the command is invalid.
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <returns>
        /// Invalid command
        /// </returns>
        protected override bool IsInvalidCommand(byte[] cmd)
        {
            if (base.IsInvalidCommand(cmd))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Command creation
        /// </summary>
        /// <param name="requestResult">Request result</param>
        /// <returns>Creation result</returns>
        private byte[] CreateCommand(int requestResult)
        {
            int dateLength = 0; // message length

            // Create byte type
            byte[] resCmdHead = Utility.StringToByte(4, ENCODE_NAME, RES_CMD_HEAD);
            dateLength += resCmdHead.Length;
            byte[] locationId = Utility.StringToByte(40, ENCODE_NAME, _locationId);
            dateLength += locationId.Length;
            byte[] command = Utility.StringToByte(4, ENCODE_NAME, COMMAND_STRING);
            dateLength += command.Length;
            byte[] result = Utility.int32ToByte(4, Convert.ToInt32(requestResult));
            dateLength += result.Length;
            byte[] deviceIdLength = Utility.StringToByte(4, ENCODE_NAME, string.Empty);
            dateLength += deviceIdLength.Length;
            byte[] deviceId = Utility.StringToByte(40, ENCODE_NAME, string.Empty);
            dateLength += deviceId.Length;
            byte[] resCmdBottom = Utility.StringToByte(4, ENCODE_NAME, RES_CMD_BOTTOM);
            dateLength += resCmdBottom.Length;
            dateLength += 4; // CRC
            byte[] responceLength = Utility.int32ToByte(4, dateLength);

            // Byte type integration
            List<byte> returnDate = new List<byte>();
            returnDate.AddRange(resCmdHead);
            returnDate.AddRange(responceLength);
            returnDate.AddRange(locationId);
            returnDate.AddRange(command);
            returnDate.AddRange(result);
            returnDate.AddRange(deviceIdLength);
            returnDate.AddRange(deviceId);
            returnDate.AddRange(resCmdBottom);

            return returnDate.ToArray();
        }

        /// <summary>
        /// Get log message
        /// </summary>
        /// <param name="isSucceed">Can it be execute?</param>
        /// <returns>Log message</returns>
        private string GetLogMessage(bool isSucceed)
        {
            if (isSucceed)
            {
                return this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [RDAT:0 Success]" + Environment.NewLine;
            }

            return this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " [RDAT:1 Error]" + Environment.NewLine;
        }

        private struct RequestResult
        {
            public static int Success = 0;
            public static int Failure = 1;
            public static int Executing = 2;
        }
    }
}

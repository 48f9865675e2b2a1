namespace PJAWRmService
{
    using NamedPipe.Client;
    using PJAWRmService.Helper;
    using PJAWRmService.Loggers;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Runtime.Remoting.Services;
    using System.Threading.Tasks;
    using PJAW;
    using PJAW.AppCommunicator;

    /// <summary>
    /// Requesting log command handling
    /// </summary>
    /// <seealso cref="PJAWRmService.CommandBase" />
    public class RequestLogCommand : CommandBase
    {
        /// <summary>
        /// The command string
        /// </summary>
        public const string COMMAND_STRING = "RLOG";

        /// <summary>
        /// The projector control client
        /// </summary>
        private static PipeClient _clientDb;

        /// <summary>
        /// Initialize a new instance of <see cref="RequestLogCommand"/>.
        /// </summary>
        /// <param name="locationId">Control Target Projector Location ID</param>
        /// <param name="receiveDate">The receive date.</param>
        public RequestLogCommand(string locationId, DateTime receiveDate)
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
            int devCnt = Utility.ByteToInt32(4, 52, cmd);

            // list to store device information
            List<Guid> okDeviceList = new List<Guid>(); // projector control OK ID list
            List<string> ngDeviceList = new List<string>(); // Projector control NG ID list
            List<string> ngReasonList = new List<string>(); // Projector control NG reason list

            // Get projector information
            var deviceInfo = this.GetDeviceList();

            if (deviceInfo == null || deviceInfo.Count == 0)
            {
                throw new Exceptions.FailedToGetDeviceInformationsException();
            }
            
            for (int devIndex = 56; devIndex < cmd.Length - 4; devIndex += 40)
            {
                // Get projector control ID
                string deviceStr = Utility.ByteToString(40, devIndex, ENCODE_NAME, cmd);

                //// Create a list of Projector control IDs that exist
                if (Guid.TryParse(deviceStr, out Guid deviceId))
                {
                    if (deviceInfo.Contains(deviceId))
                    {
                        //// Projector control ID exists
                        okDeviceList.Add(deviceId);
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
                    ngDeviceList.Add(deviceStr);
                    ngReasonList.Add("Failed to GUID Try Parse");
                }
            }

            // Get CRC value
            string returnCrc = Utility.ByteToString(4, cmd.Length - 4, ENCODE_NAME, cmd);

            // Create Response Command
            byte[] returnDate = this.CreateCommand(okDeviceList, ngDeviceList);
            await this.SendResponce(new ArraySegment<byte>(returnDate), COMMAND_STRING);
            ControlLogger.Write(this.ReceiveDate, this.GetLogMessage(okDeviceList, ngDeviceList, ngReasonList));

            // Request Log
            AwsClientForRm.AwsRemoteClientAdapter awsCmdManager = new AwsClientForRm.AwsRemoteClientAdapter();
            awsCmdManager.RequestDeviceLog(okDeviceList);
        }

        /// <summary>
        /// Get projector list
        /// </summary>
        /// <returns>
        /// Projector control ID list (empty on failure)
        /// </returns>
        private List<Guid> GetDeviceList()
        {
            List<Guid> deviceList = new List<Guid>();

            try
            {
                if (_clientDb == null)
                {
                    _clientDb = new PipeClient(PipeClient.Name.PJAW_NAMED_PIPE_CLIENT_RMDB);
                }

                _clientDb.SendData("GetDeviceList", out var retObjs);
                Dictionary<Guid, PJAWDataList.DeviceInfo> retDevice = retObjs[0] as Dictionary<Guid, PJAWDataList.DeviceInfo>;
                deviceList = new List<Guid>(retDevice.Keys);
            }
            catch
            {
                deviceList.Clear();
            }

            return deviceList;
        }

        /// <summary>
        /// Command creation
        /// </summary>
        /// <param name="okDeviceList">Projector control ID list</param>
        /// <param name="ngDeviceList">Projector control ID list</param>
        /// <returns>Creation result</returns>
        private byte[] CreateCommand(List<Guid> okDeviceList, List<string> ngDeviceList)
        {
            List<byte> returnDate;
            int dateLength = 0; // message length

            // Create byte type
            byte[] resCmdHead = Utility.StringToByte(4, ENCODE_NAME, RES_CMD_HEAD);
            dateLength += resCmdHead.Length;
            byte[] locationId = Utility.StringToByte(40, ENCODE_NAME, _locationId);
            dateLength += locationId.Length;
            byte[] command = Utility.StringToByte(4, ENCODE_NAME, COMMAND_STRING);
            dateLength += command.Length;
            byte[] okCount = Utility.int32ToByte(4, okDeviceList.Count);
            dateLength += okCount.Length;
            byte[] ngCount = Utility.int32ToByte(4, ngDeviceList.Count);
            dateLength += ngCount.Length;
            List<byte[]> deviceId = new List<byte[]>();
            foreach (string iId in ngDeviceList)
            {
                byte[] i = Utility.StringToByte(40, ENCODE_NAME, iId);
                deviceId.Add(i);
                dateLength += i.Length;
            }

            byte[] resCmdBottom = Utility.StringToByte(4, ENCODE_NAME, RES_CMD_BOTTOM);
            dateLength += resCmdBottom.Length;
            dateLength += 4; // CRC
            byte[] responceLength = Utility.int32ToByte(4, dateLength);

            // Byte type integration
            returnDate = new List<byte>();
            returnDate.AddRange(resCmdHead);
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

        /// <summary>
        /// Get log message
        /// </summary>
        /// <param name="okDeviceList">Projector control ID list</param>
        /// <param name="ngDeviceList">Projector control ID list</param>
        /// <param name="ngReasonList">Projector control ID NG reason list</param>
        /// <returns>Log message</returns>
        private string GetLogMessage(List<Guid> okDeviceList,  List<string> ngDeviceList, List<string> ngReasonList)
        {
            // NG list
            if (ngDeviceList.Count > 0)
            {
                string ngMessage = string.Empty;

                // Log message creation
                for (int cnt = 0; cnt < ngDeviceList.Count; cnt++)
                {
                    ngMessage +=
                      this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss") + " " +
                      string.Format("[{0}:1 Error] [OK:{1}] ", COMMAND_STRING, okDeviceList.Count) +
                      string.Format("[NG:{0}] [{1}: {2}]", ngDeviceList.Count, ngDeviceList[cnt], ngReasonList[cnt]) +
                      Environment.NewLine;
                }

                return ngMessage;
            }

            return this.ReceiveDate.ToString(@"yyyy/MM/dd HH:mm:ss") + " [RLOG:0 Success]" + Environment.NewLine;
        }
    }
}

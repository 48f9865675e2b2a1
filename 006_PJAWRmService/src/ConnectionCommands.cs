/*
 * The handshake and the close of the connection to the remote-maintenance server. The server
 * opens with an AUTH request; the service answers with its user name and password (40 bytes
 * each) and waits, up to the connection timer, for the server's AUTH response, whose result at
 * 52 is 0 when the account is accepted. A CLOS request from the server is answered with a CLOS
 * response; a CLOS request from the service waits, up to the close timer, for the server's CLOS
 * response and then closes the connection.
 */
using System;
using System.Threading.Tasks;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public class AuthRequest : CommandBase
    {
        public const string COMMAND_STRING = "AUTH";
        private readonly string _username;
        private readonly string _password;
        private readonly System.Timers.Timer _connTimer;
        private readonly Func<Task> _callClose;

        public AuthRequest(string locationId, string username, string password, DateTime receiveDate, System.Timers.Timer connTimer, Func<Task> callClose)
            : base(locationId, receiveDate)
        {
            this._username = username;
            this._password = password;
            this._connTimer = connTimer;
            this._callClose = callClose;
        }

        public static bool IsCorrespondCommand(byte[] recData) => GetHeader(recData) == REQ_CMD_HEAD && GetCommandString(recData) == COMMAND_STRING;

        public override async Task Execute(byte[] cmd)
        {
            // Without an account there is nothing to authenticate with.
            if (string.IsNullOrEmpty(this._username))
            {
                ControlLogger.Write(this.ReceiveDate, "[AUTH:1 Error] no account");
                await this._callClose();
                return;
            }
            this._connTimer.Start();
            await this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, COMMAND_STRING,
                Utility.StringToByte(40, ENCODE_NAME, this._username), Utility.StringToByte(40, ENCODE_NAME, this._password))), COMMAND_STRING);
        }
    }

    public class AuthResponse : CommandBase
    {
        private readonly System.Timers.Timer _connTimer;

        public AuthResponse(string locationId, System.Timers.Timer connTimer, DateTime receiveDate) : base(locationId, receiveDate)
        {
            this._connTimer = connTimer;
        }

        public static bool IsCorrespondCommand(byte[] recData, string commandString) => GetHeader(recData) == RES_CMD_HEAD && commandString == AuthRequest.COMMAND_STRING;

        public override Task Execute(byte[] cmd)
        {
            var result = cmd.Length >= 56 ? Utility.ByteToInt32(4, 52, cmd) : 1;
            if (result == 0)
                this._connTimer.Stop();
            ControlLogger.Write(this.ReceiveDate, string.Format("{0:yyyy/MM/dd HH:mm:ss} [AUTH:{1} {2}]", this.ReceiveDate, result, result == 0 ? "Success" : "Error") + Environment.NewLine);
            return Task.FromResult(0);
        }
    }

    public class CloseRequestFromServer : CommandBase
    {
        public const string COMMAND_STRING = "CLOS";

        public CloseRequestFromServer(string locationId, DateTime receiveDate) : base(locationId, receiveDate)
        {
        }

        public static bool IsCorrespondCommand(byte[] recData) => GetHeader(recData) == REQ_CMD_HEAD && GetCommandString(recData) == COMMAND_STRING;

        public override Task Execute(byte[] cmd) =>
            this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, COMMAND_STRING)), COMMAND_STRING);
    }

    public class CloseResponse : CommandBase
    {
        private readonly System.Timers.Timer _clTimer;
        private readonly Func<Task> _callClose;

        public CloseResponse(string locationId, System.Timers.Timer clTimer, Func<Task> callClose, DateTime receiveDate) : base(locationId, receiveDate)
        {
            this._clTimer = clTimer;
            this._callClose = callClose;
        }

        public static bool IsCorrespondCommand(byte[] recData, string commandString) => GetHeader(recData) == RES_CMD_HEAD && commandString == CloseRequestFromServer.COMMAND_STRING;

        public override Task Execute(byte[] cmd)
        {
            this._clTimer.Stop();
            return this._callClose();
        }
    }

    public class CloseRequestFromClient : CommandBase
    {
        private readonly System.Timers.Timer _clTimer;

        public CloseRequestFromClient(string locationId, System.Timers.Timer clTimer) : base(locationId, DateTime.Now)
        {
            this._clTimer = clTimer;
        }

        /// <summary>Sends the CLOS request; cmd is not used.</summary>
        public override Task Execute(byte[] cmd)
        {
            this._clTimer.Start();
            return this.SendResponce(new ArraySegment<byte>(this.CreateMessage(REQ_CMD_HEAD, CloseRequestFromServer.COMMAND_STRING)), CloseRequestFromServer.COMMAND_STRING);
        }
    }
}

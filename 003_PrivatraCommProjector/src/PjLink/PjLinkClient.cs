/*
 * A PJLink class 1 session over TCP: the greeting, the MD5 authentication that "PJLINK 1 <random>"
 * asks for, and one query or setting per call ("%1POWR ?", "%1POWR 1").
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Privatra.Comm.Projector.PjLink
{
    public class PjLinkClient : IDisposable
    {
        public const int DefaultPort = 4352;

        private TcpClient _client;
        private NetworkStream _stream;
        private string _authPrefix = string.Empty;

        public CommResult Connect(string host, int port, string password, int timeoutMs = 5000)
        {
            try
            {
                _client = new TcpClient();
                // A connection not made within timeoutMs returns NoResponse; a faulted connect
                // throws an AggregateException that is caught below.
                if (!_client.ConnectAsync(host, port).Wait(timeoutMs))
                    return CommResult.NoResponse;
                // Read timeouts surface as an IOException from ReadByte and end as NetworkError.
                _client.ReceiveTimeout = _client.SendTimeout = timeoutMs;
                _stream = _client.GetStream();
                string greeting = readLine();
                // A stream that closes before any byte gives null and counts as Error, as does any
                // other greeting.
                if (greeting == null || !greeting.StartsWith("PJLINK "))
                    return CommResult.Error;
                // For "PJLINK 1 <random>", the prefix is the lowercase hex MD5 of the random text
                // after the nine-character "PJLINK 1 ", followed by the password; "PJLINK 0"
                // leaves the prefix empty.
                if (greeting.StartsWith("PJLINK 1 "))
                {
                    using (var md5 = MD5.Create())
                        _authPrefix = string.Concat(Array.ConvertAll(md5.ComputeHash(Encoding.ASCII.GetBytes(greeting.Substring(9) + password)), b => b.ToString("x2")));
                }
                return CommResult.Success;
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is AggregateException)
            {
                return CommResult.NetworkError;
            }
        }

        /// <summary>Sends "%1COMMAND param" and reads its answer: the value after '=', or an ERR code.</summary>
        public CommResult Send(string command, string param, out ResultCode code, out string value)
        {
            code = ResultCode.NoResponse;
            value = null;
            try
            {
                // For example, command "POWR" with param "?" makes "%1POWR ?\r".
                byte[] request = Encoding.ASCII.GetBytes(_authPrefix + "%1" + command + " " + param + "\r");
                // The hash goes only in front of the first request of the session.
                _authPrefix = string.Empty;
                _stream.Write(request, 0, request.Length);
                string reply = readLine();
                if (reply == null)
                    return CommResult.NoResponse;
                if (reply == "PJLINK ERRA")
                    return CommResult.PasswordError;
                // The value is all text after the first '='. "%1POWR=1" gives "1" with
                // ResultCode.Ok, and "%1POWR=ERR3" gives Busy; both return Success. A reply
                // without '=' returns Error with value null.
                int eq = reply.IndexOf('=');
                if (eq < 0)
                    return CommResult.Error;
                value = reply.Substring(eq + 1);
                switch (value)
                {
                    case "ERR1": code = ResultCode.Undefined; break;
                    case "ERR2": code = ResultCode.ParamError; break;
                    case "ERR3": code = ResultCode.Busy; break;
                    case "ERR4": code = ResultCode.Abnormal; break;
                    default: code = ResultCode.Ok; break;
                }
                return CommResult.Success;
            }
            catch (IOException)
            {
                return CommResult.NetworkError;
            }
        }

        // A PJLink line ends with CR alone, so StreamReader.ReadLine would wait for a LF that never comes.
        private string readLine()
        {
            var line = new StringBuilder();
            int b;
            while ((b = _stream.ReadByte()) >= 0 && b != '\r')
                line.Append((char)b);
            // Each byte becomes the char of the same code. The result is null only when the stream
            // ended before any byte; a bare CR gives an empty string, which Send then reports as
            // Error.
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }

        public void Dispose() => _client?.Close();
    }
}

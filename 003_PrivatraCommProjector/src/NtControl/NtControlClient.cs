/*
 * An NTControl session over TCP: the greeting "NTCONTROL 0" or "NTCONTROL 1 <random>", the MD5
 * authentication (user:password:random) that the second asks for, and MIS queries whose answer
 * is one line ending in CR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Privatra.Comm.Projector.NtControl
{
    public class NtControlClient : IDisposable
    {
        public const int DefaultPort = 1024;

        private TcpClient _client;
        private NetworkStream _stream;
        private string _authPrefix = string.Empty;

        public CommResult Connect(string host, int port, string user, string password, int timeoutMs = 5000)
        {
            try
            {
                _client = new TcpClient();
                // Wait returns false when the connection is not made within timeoutMs, while a
                // faulted connect throws an AggregateException that the catch below turns into
                // NetworkError.
                if (!_client.ConnectAsync(host, port).Wait(timeoutMs))
                    return CommResult.NoResponse;
                // Later reads and writes use the same timeout, and a timed-out read surfaces as an
                // IOException.
                _client.ReceiveTimeout = _client.SendTimeout = timeoutMs;
                _stream = _client.GetStream();
                string greeting = Encoding.ASCII.GetString(readLine(64));
                if (!greeting.StartsWith("NTCONTROL "))
                    return CommResult.Error;
                // Only this greeting needs a hash; after "NTCONTROL 0" the prefix stays empty. The
                // hash is the lowercase hex MD5 of user:password:random, where random is
                // everything after the 12-character "NTCONTROL 1 ".
                if (greeting.StartsWith("NTCONTROL 1 "))
                {
                    using (var md5 = MD5.Create())
                        _authPrefix = string.Concat(Array.ConvertAll(md5.ComputeHash(Encoding.ASCII.GetBytes(user + ":" + password + ":" + greeting.Substring(12))), b => b.ToString("x2")));
                }
                return CommResult.Success;
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is AggregateException)
            {
                return CommResult.NetworkError;
            }
        }

        /// <summary>Sends a MIS command and hands its one-line answer to it.</summary>
        public CommResult Send(NtControlMisCommandBase command)
        {
            try
            {
                byte[] request = Encoding.ASCII.GetBytes(_authPrefix + command.GetCommand());
                // The hash is sent once, in front of the first command of the session; later
                // commands go without it.
                _authPrefix = string.Empty;
                _stream.Write(request, 0, request.Length);
                byte[] reply = readLine(command.MaxReceiveSize);
                // Zero bytes means the stream ended, or a CR came, before any data.
                if (reply.Length == 0)
                    return CommResult.NoResponse;
                if (Encoding.ASCII.GetString(reply) == "ERRA")
                    return CommResult.PasswordError;
                command.SetResponse(reply);
                // Success needs a reply that the command accepted as valid and did not flag as an
                // error.
                return command.IsValid && !command.IsError ? CommResult.Success : CommResult.Error;
            }
            catch (IOException)
            {
                return CommResult.NetworkError;
            }
        }

        /// <summary>Connects, asks one MIS command and closes.</summary>
        public static CommResult Query(string host, int port, string user, string password, NtControlMisCommandBase command)
        {
            using (var client = new NtControlClient())
            {
                CommResult result = client.Connect(host, port, user, password);
                // The client is closed on every path, including a failed connect.
                return result == CommResult.Success ? client.Send(command) : result;
            }
        }

        private byte[] readLine(int max)
        {
            var line = new List<byte>();
            int b;
            // Stops at max bytes, at the end of the stream or at CR, and the CR is consumed but
            // not returned; for example, "NTCONTROL 0\r" gives the 11 bytes "NTCONTROL 0".
            while (line.Count < max && (b = _stream.ReadByte()) >= 0 && b != '\r')
                line.Add((byte)b);
            return line.ToArray();
        }

        public void Dispose() => _client?.Close();
    }
}

/*
 * PJAWRmService.exe: connects to the remote-maintenance server (RmServerUrl of its .config, a
 * WebSocket), answers its handshake with this location's account, then executes each message as
 * CommandSimpleFactory makes it a command, until the connection closes. Ctrl+C asks the server to
 * close the connection.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using PJAWRmService.AwsClientForRm;
using PJAWRmService.Config;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public static class Program
    {
        /// <summary>How long the handshake and the close may wait for the server, in milliseconds.</summary>
        private const int TIMEOUT = 30000;

        public static void Main(string[] args)
        {
            Run(ServerInfoCache.GetData()).GetAwaiter().GetResult();
        }

        public static async Task Run(ServerInfo server)
        {
            using (var socket = new ClientWebSocket())
            {
                // The connect has no timeout or cancellation, so a failed or refused connection
                // throws out of Run, and Main then ends with that exception.
                await socket.ConnectAsync(new Uri(server.Url), CancellationToken.None);
                Console.WriteLine("Connected to " + server.Url);
                // ClientWebSocket accepts only one SendAsync at a time; command responses and the
                // sends queued by GatewayDataSend can overlap, so every send waits here first.
                var sendLock = new SemaphoreSlim(1);
                // Each call sends its bytes as one whole binary WebSocket message, because
                // endOfMessage is true.
                CommandBase.Sender = async data =>
                {
                    await sendLock.WaitAsync();
                    try { await socket.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None); }
                    finally { sendLock.Release(); }
                };
                // This is set before the first message is read, so any send procedure created
                // later carries this location.
                GatewayDataSendProcFactory.LocationId = server.LocationId;
                // Only our side of the close is sent. The receive loop keeps running until the
                // server's Close frame arrives and receive returns null.
                Func<Task> close = () => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                // Neither timer is started here; they go to the commands. Once started, each fires
                // a single time after TIMEOUT and then closes the connection.
                var connTimer = new System.Timers.Timer(TIMEOUT) { AutoReset = false };
                var clTimer = new System.Timers.Timer(TIMEOUT) { AutoReset = false };
                connTimer.Elapsed += (s, e) => close();
                clTimer.Elapsed += (s, e) => close();
                Console.CancelKeyPress += (s, e) =>
                {
                    // Cancelling the Ctrl+C keeps the process alive, so the close request can run
                    // and the loop can end when the server closes.
                    e.Cancel = true;
                    CommandSimpleFactory.CreateCloseRequestFromClient(server.LocationId, clTimer).Execute(null);
                };
                var client = new AwsRemoteClientAdapter();

                byte[] data;
                while ((data = await receive(socket)) != null)
                {
                    var receiveDate = DateTime.Now;
                    // Handshake and close messages are tried first. When that factory returns
                    // null, the message goes to the general command factory.
                    var command = CommandSimpleFactory.CreateConnectionCommand(data, server.LocationId, server.UserName, server.Password, receiveDate, connTimer, clTimer, close)
                        ?? CommandSimpleFactory.Create(data, server.LocationId, client, receiveDate, out _);
                    try
                    {
                        // Execute is awaited, so messages are handled one at a time in the order
                        // they arrive. A failing command is logged and the loop reads the next
                        // message.
                        await command.Execute(data);
                    }
                    catch (Exception e)
                    {
                        ControlLogger.WriteException(e, command.GetType().Name, "Execute");
                    }
                }
                Console.WriteLine("Closed");
            }
        }

        /// <summary>The next whole message, or null once the server closes.</summary>
        private static async Task<byte[]> receive(ClientWebSocket socket)
        {
            // The 8192-byte buffer is reused for each frame; message collects the pieces. For
            // example, a 20000-byte message arrives as 8192, 8192 and 3616 bytes.
            var buffer = new ArraySegment<byte>(new byte[8192]);
            using (var message = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // CloseReceived means the server started the close, so our close frame
                        // completes the handshake. When we closed first, the state is already past
                        // this and nothing more is sent.
                        if (socket.State == WebSocketState.CloseReceived)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        return null;
                    }
                    // Only result.Count bytes are copied, because the rest of the buffer may still
                    // hold an earlier frame.
                    message.Write(buffer.Array, 0, result.Count);
                }
                while (!result.EndOfMessage);
                return message.ToArray();
            }
        }
    }
}

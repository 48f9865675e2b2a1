/*
 * The RMDB pipe that PJAWRmService asks for the registered devices. System.IO.Pipes has no named
 * pipes under Mono on Linux, so the pipe is a socket on 127.0.0.1: each connection carries one
 * command name and gets back an object[] with the answer, both in BinaryFormatter form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using PJAW.Controller;
using PJAWDataList;

namespace PJAW
{
    public static class RmdbPipeServer
    {
        public static void Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    Task.Run(() => serve(client));
                }
            });
        }

        private static void serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(stream, Answer((string)formatter.Deserialize(stream)));
                }
                catch (Exception e)
                {
                    Logger.Instance.WriteTrace("RMDB pipe", e);
                }
            }
        }

        /// <summary>The answer to a command; GetDeviceList gives every registered device by Id.</summary>
        public static object[] Answer(string command)
        {
            if (command != "GetDeviceList")
                return new object[0];
            var list = ProjectorManager.Instance.RegisteredProjectors.ToDictionary(d => d.Id, d =>
            {
                IPAddress address;
                IPAddress.TryParse(d.IpAddress, out address);
                return new DeviceInfo { Common = new DeviceCommon { Name = d.Name }, DeviceBaseData = new DeviceBaseData { ModelName = d.ModelName, IpAddress = address } };
            });
            return new object[] { list };
        }
    }
}

/*
 * Device control: power on and off, AV mute on and off and a power reset, sent to each device
 * over PJLink on a worker thread; ControlCompleted reports the results of a request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PJAW.Controller;
using PJAW.ProjectorInformation;
using Privatra.Comm.Projector;
using Privatra.Comm.Projector.PjLink;

namespace PJAW.Control
{
    /// <summary>
    /// In this class, execute uses only TargetId and Control. A Control value that is not a key of
    /// COMMANDS, including null, ends as ErrorDeviceControl.
    /// </summary>
    [Serializable]
    public class ControlRequestData
    {
        public Guid TargetId { get; set; }
        public string DeviceName { get; set; }
        /// <summary>PowerOn, PowerOff, AvMuteOn, AvMuteOff or ResetPower.</summary>
        public string Control { get; set; }
    }

    /// <summary>
    /// ConvertAll keeps the order of the requests, so a result list lines up index by index with
    /// its request list.
    /// </summary>
    [Serializable]
    public class ControlResultData
    {
        public Guid TargetId { get; set; }
        public string Control { get; set; }
        public ErrorId Result { get; set; }
    }

    public class ControlCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// RequestId is the id that RequestDeviceControl returned through its out parameter. A
        /// listener uses it to tell which request finished.
        /// </summary>
        public Guid RequestId { get; set; }
        public List<ControlResultData> ControlResultDataList { get; set; }
    }

    public delegate void ControlCompletedEventHandler(object sender, ControlCompletedEventArgs e);

    public class DeviceControlManager
    {
        public static DeviceControlManager Instance { get; } = new DeviceControlManager();

        // The PJLink settings that each control word sends, in order.
        private static readonly Dictionary<string, string[][]> COMMANDS = new Dictionary<string, string[][]>
        {
            { "PowerOn", new[] { new[] { "POWR", "1" } } },
            { "PowerOff", new[] { new[] { "POWR", "0" } } },
            { "AvMuteOn", new[] { new[] { "AVMT", "31" } } },
            { "AvMuteOff", new[] { new[] { "AVMT", "30" } } },
            { "ResetPower", new[] { new[] { "POWR", "0" }, new[] { "POWR", "1" } } },
        };

        /// <summary>
        /// _results is written on a worker thread and read by GetResult on other threads. For that
        /// reason both places lock on it.
        /// </summary>
        private readonly Dictionary<Guid, List<ControlResultData>> _results = new Dictionary<Guid, List<ControlResultData>>();

        public event ControlCompletedEventHandler ControlCompleted;

        /// <summary>Starts the controls and returns at once; the results come with ControlCompleted and GetResult.</summary>
        public ErrorId RequestDeviceControl(List<ControlRequestData> requests, out Guid requestId)
        {
            // An out parameter cannot be used inside a lambda, so its value is copied into the
            // local id, which the task captures.
            Guid id = requestId = Guid.NewGuid();
            // The call returns Success at once, whatever happens to the devices. Failures show
            // only in the per-request results.
            Task.Run(() =>
            {
                // The requests run one after another on this single worker thread. Each one opens
                // its own PJLink connection.
                var results = requests.ConvertAll(execute);
                // The results are stored before the event fires, so a handler that calls GetResult
                // with RequestId already finds them.
                lock (_results)
                    _results[id] = results;
                // The event is raised on the worker thread, not on the thread that made the
                // request.
                ControlCompleted?.Invoke(this, new ControlCompletedEventArgs { RequestId = id, ControlResultDataList = results });
            });
            return ErrorId.Success;
        }

        /// <summary>The results of a request; null while it runs.</summary>
        public List<ControlResultData> GetResult(Guid requestId)
        {
            List<ControlResultData> results;
            lock (_results)
                return _results.TryGetValue(requestId, out results) ? results : null;
        }

        /// <summary>
        /// The checks run in order: a target that is missing or not a device gives
        /// ErrorNotFoundDevice, then an unknown control word gives ErrorDeviceControl. Nothing is
        /// sent unless both checks pass. A null Control is looked up as an empty string, because
        /// Dictionary throws on a null key.
        /// </summary>
        private static ControlResultData execute(ControlRequestData request)
        {
            var result = new ControlResultData { TargetId = request.TargetId, Control = request.Control, Result = ErrorId.Success };
            var device = ProjectorManager.Instance.GetNode(request.TargetId) as DeviceInfoBase;
            string[][] commands;
            if (device == null)
                result.Result = ErrorId.ErrorNotFoundDevice;
            else if (!COMMANDS.TryGetValue(request.Control ?? string.Empty, out commands))
                result.Result = ErrorId.ErrorDeviceControl;
            else
                result.Result = Send(device, commands);
            // Every request is logged with its result, including those that were never sent.
            Logger.Instance.WriteInfoTrace(string.Format("Device control {0} [{1}] {2}", request.Control, request.TargetId, result.Result));
            return result;
        }

        /// <summary>Sends PJLink settings ({command, parameter}) to the device in order, up to the first that fails.</summary>
        public static ErrorId Send(DeviceInfoBase device, string[][] commands)
        {
            // The using block disposes the client on each return path out of the loop.
            using (var client = new PjLinkClient())
            {
                // The connection is made once for all commands. If it fails, the first pass of the
                // loop skips Send and returns ErrorConnectDevice.
                CommResult comm = client.Connect(device.IpAddress, AppConfigManager.Instance.Config.PjLinkPort, device.PJLinkPassword);
                foreach (var command in commands)
                {
                    // code starts at Ok because Send is skipped when the connection failed. In
                    // that case only the comm check may decide the result.
                    ResultCode code = ResultCode.Ok;
                    string value;
                    if (comm == CommResult.Success)
                        comm = client.Send(command[0], command[1], out code, out value);
                    if (comm != CommResult.Success)
                        return ErrorId.ErrorConnectDevice;
                    // For ResetPower, if the device rejects POWR 0, the method returns
                    // ErrorDeviceControl and POWR 1 is never sent.
                    if (code != ResultCode.Ok)
                        return ErrorId.ErrorDeviceControl;
                }
            }
            return ErrorId.Success;
        }
    }
}

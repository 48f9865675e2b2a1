/*
 * Sending data to the remote-maintenance server outside a command's response. GatewayDataSend
 * runs the procedures it is given one at a time on a worker; the on-demand procedure (RDAT) sends
 * the registered devices' summary as an RDAT data message whose data part is the summary list in
 * DataContract XML; CukStatusResultSend sends a calibration's result in the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using PJAW;
using PJAW.RemoteClient;
using PJAW.RemoteInterface.Data;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public abstract class GatewayDataSendProcedure : CommandBase
    {
        protected GatewayDataSendProcedure(string locationId) : base(locationId, DateTime.Now)
        {
        }
    }

    public static class GatewayDataSendProcFactory
    {
        /// <summary>The location the procedures send for; Main sets it.</summary>
        public static string LocationId { get; set; }

        public static GatewayDataSendProcedure CreateOndemandSendProcedure() => new OndemandSendProcedure(LocationId);
    }

    public class OndemandSendProcedure : GatewayDataSendProcedure
    {
        private static volatile bool _isExecuting;

        public static bool IsExecuting => _isExecuting;

        public OndemandSendProcedure(string locationId) : base(locationId)
        {
        }

        public override async Task Execute(byte[] cmd)
        {
            _isExecuting = true;
            try
            {
                List<DeviceSummaryListInfo> summary;
                new AwsRemoteClient().GetDeviceListSummary(Guid.Empty, out summary);
                var stream = new MemoryStream();
                new DataContractSerializer(typeof(List<DeviceSummaryListInfo>)).WriteObject(stream, summary ?? new List<DeviceSummaryListInfo>());
                await this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, RequestDataCommand.COMMAND_STRING, stream.ToArray())), RequestDataCommand.COMMAND_STRING);
            }
            finally
            {
                _isExecuting = false;
            }
        }
    }

    public class GatewayDataSend
    {
        public static GatewayDataSend Instance { get; } = new GatewayDataSend();

        private Task _last = Task.FromResult(0);

        /// <summary>Runs the procedure after the ones requested before it.</summary>
        public void RequestSend(GatewayDataSendProcedure procedure)
        {
            lock (this)
                _last = _last.ContinueWith(t => procedure.Execute(null).ContinueWith(r =>
                {
                    if (r.Exception != null)
                        ControlLogger.WriteException(r.Exception, nameof(GatewayDataSend), nameof(RequestSend));
                })).Unwrap();
        }
    }

    /// <summary>Watches the geometry calibration that a CUK command started and sends its result.</summary>
    public class CukStatusResultSend
    {
        public static CukStatusResultSend Instance { get; } = new CukStatusResultSend();

        /// <summary>How long a calibration is followed.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(30);

        private readonly Queue<DateTime> _waits = new Queue<DateTime>();
        private int _known;

        /// <summary>
        /// Adds a wait, until Timeout, for a result that the calibration tool posts to PJAW.exe
        /// after this call. One watch looks every second while waits remain and sends each new
        /// result, oldest first, as an SGCK data message for the oldest wait.
        /// </summary>
        public void StartMonitoring()
        {
            var client = new AwsRemoteClient();
            List<GeoCukAdjustmentHistory> history;
            client.GetGeoCukAdjustmentHistory(Guid.Empty, out history);
            lock (_waits)
            {
                _waits.Enqueue(DateTime.Now + Timeout);
                if (_waits.Count > 1)
                    return;
                _known = history.Count;
            }
            Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        await Task.Delay(1000);
                        client.GetGeoCukAdjustmentHistory(Guid.Empty, out history);
                        lock (_waits)
                        {
                            while (_waits.Count > 0 && _waits.Peek() <= DateTime.Now)
                                _waits.Dequeue();
                            for (; _known < history.Count && _waits.Count > 0; _known++, _waits.Dequeue())
                                GatewayDataSend.Instance.RequestSend(new CukResultSendProcedure(GatewayDataSendProcFactory.LocationId, history[_known]));
                            _known = history.Count;
                            if (_waits.Count == 0)
                                return;
                        }
                    }
                }
                catch (Exception)
                {
                    // The watch ends with its waits, so that the next SGCK starts another.
                    lock (_waits)
                        _waits.Clear();
                }
            });
        }
    }

    /// <summary>Sends a calibration result as an SGCK data message whose data part is the result in DataContract XML.</summary>
    public class CukResultSendProcedure : GatewayDataSendProcedure
    {
        private readonly GeoCukAdjustmentHistory _result;

        public CukResultSendProcedure(string locationId, GeoCukAdjustmentHistory result) : base(locationId) { _result = result; }

        public override Task Execute(byte[] cmd)
        {
            var stream = new MemoryStream();
            new DataContractSerializer(typeof(GeoCukAdjustmentHistory)).WriteObject(stream, _result);
            return this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, CukControlCommand.COMMAND_STRING, stream.ToArray())), CukControlCommand.COMMAND_STRING);
        }
    }
}

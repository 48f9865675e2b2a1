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

        /// <summary>
        /// Looks every second, until Timeout, for a result that the calibration tool posts to
        /// PJAW.exe after this call, and sends the first one as an SGCK data message.
        /// </summary>
        public void StartMonitoring()
        {
            var client = new AwsRemoteClient();
            List<GeoCukAdjustmentHistory> history;
            client.GetGeoCukAdjustmentHistory(Guid.Empty, out history);
            int known = history.Count;
            var until = DateTime.Now + Timeout;
            Task.Run(async () =>
            {
                while (DateTime.Now < until)
                {
                    await Task.Delay(1000);
                    client.GetGeoCukAdjustmentHistory(Guid.Empty, out history);
                    if (history.Count > known)
                    {
                        GatewayDataSend.Instance.RequestSend(new CukResultSendProcedure(GatewayDataSendProcFactory.LocationId, history[history.Count - 1]));
                        return;
                    }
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

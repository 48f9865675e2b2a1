/*
 * Handles the PRV1 command: the count at 52 and the 40-byte device IDs from 56 name the devices
 * whose remote preview picture PJAW.exe fetches and saves. The response carries the OK and NG
 * counts and one "id:code" entry per device, OK ones first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PJAW;
using PJAW.AppCommunicator;
using PJAWRmService.AwsClientForRm;
using PJAWRmService.Helper;
using PJAWRmService.Loggers;

namespace PJAWRmService
{
    public sealed class RequestRemotePreviewCommand : CommandBase
    {
        public const string COMMAND_STRING = "PRV1";

        public RequestRemotePreviewCommand(string locationId, DateTime receiveDate) : base(locationId, receiveDate)
        {
        }

        public override async Task Execute(byte[] cmd)
        {
            // The count at offset 52 may not exceed the number of 40-byte IDs that fit between
            // offset 56 and the 4-byte footer. For example, a 140-byte command holds (140−56−4)/40
            // = 2 IDs, so a count of 3 throws. A negative count passes this check, the loop then
            // runs zero times, and the response carries 0 OK and 0 NG.
            if (this.IsInvalidCommand(cmd) || Utility.ByteToInt32(4, 52, cmd) > (cmd.Length - 56 - 4) / 40)
            {
                throw new ArgumentException();
            }
            PJAWDatabaseSender.GetDeviceList(out var devices);
            // With no registered device the command throws before any response is sent.
            if (devices == null || devices.Count == 0)
            {
                throw new Exceptions.FailedToGetDeviceInformationsException();
            }

            var adapter = new AwsRemoteClientAdapter();
            var results = new List<string>();
            var okCount = 0;
            // The loop reads one 40-byte field per device, moving from 56 to 96 to 136 and so on.
            for (int num = 0, pos = 56; num < Utility.ByteToInt32(4, 52, cmd); num++, pos += 40)
            {
                var idString = Utility.ByteToString(40, pos, ENCODE_NAME, cmd);
                // An ID that doesn't parse, or that isn't in the device list, gets
                // ErrorNotFoundDevice without PJAW.exe being asked.
                var result = Guid.TryParse(idString, out Guid id) && devices.ContainsKey(id) ? adapter.RemotePreviewGetImage(id) : ErrorId.ErrorNotFoundDevice;
                // An ID that parsed is written in the response's GUID form. When TryParse fails,
                // id is left empty, so the entry shows the text exactly as received.
                var entry = (id != Guid.Empty ? GuidHelper.ToRequestResponseString(id) : idString) + ":" + this.ConvertErrorIdToResultCode(result);
                // Inserting at okCount keeps OK entries first and NG entries after, each group in
                // request order. For example, results A OK, B NG, C OK become [A, C, B] with
                // okCount 2.
                if (result == ErrorId.Success)
                    results.Insert(okCount++, entry);
                else
                    results.Add(entry);
            }

            // The data part is the 4-byte OK count, the 4-byte NG count, then each entry in a
            // 40-byte field, cut or zero-padded.
            await this.SendResponce(new ArraySegment<byte>(this.CreateMessage(RES_CMD_HEAD, COMMAND_STRING,
                new[] { Utility.int32ToByte(4, okCount), Utility.int32ToByte(4, results.Count - okCount) }.Concat(results.Select(r => Utility.StringToByte(40, ENCODE_NAME, r))).ToArray())), COMMAND_STRING);
            ControlLogger.Write(this.ReceiveDate, string.Format("{0} [PRV1] [OK:{1}] [NG:{2}]", this.ReceiveDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), okCount, results.Count - okCount) + Environment.NewLine);
        }
    }
}

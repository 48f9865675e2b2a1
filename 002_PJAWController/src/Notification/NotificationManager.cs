/*
 * Collects the notifications of device events and sends them by mail and SNMP trap, as the
 * settings (ConfigManager) say: the kinds notified, the ways, and the message ids never notified.
 * A trap is SNMPv2c: sysUpTime, snmpTrapOID (TRAP_OID.1 for an error, .2 for a warning) and the
 * message as an octet string under TRAP_OID.0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using PJAW.Configuration;
using PJAW.ProjectorInformation;

namespace PJAW.Controller.Notification
{
    /// <summary>
    /// Describes one datagram that SelfNotificationManager has parsed. IPAddress is the sender's
    /// address and Time is when this host received it; the device does not supply either.
    /// </summary>
    public class SelfNotificationReceivedEventArgs : EventArgs
    {
        public string IPAddress { get; set; }
        public DateTime Time { get; set; }
        public ErrorType Type { get; set; }
        public string DetailMessageId { get; set; }
        /// <summary>
        /// Holds the fields after the second one, so it is empty when the datagram carried only a
        /// type and a detail id.
        /// </summary>
        public List<string> ProcedureMessageId { get; set; } = new List<string>();
    }

    /// <summary>
    /// Receives the notices that devices send by themselves on the UDP port SelfNotificationUdpPort
    /// ("EWS UDP Port"): one datagram "&lt;ErrorType&gt; &lt;detail message id&gt; [procedure message id ...]",
    /// e.g. "SosError SOS0001", from the device's address.
    /// </summary>
    public class SelfNotificationManager
    {
        public static SelfNotificationManager Instance { get; } = new SelfNotificationManager();

        /// <summary>
        /// Holds the socket that is currently listening. Each receive loop reads the client it was
        /// started with, not this field, so Start can swap in a new client.
        /// </summary>
        private System.Net.Sockets.UdpClient _client;

        public event EventHandler<SelfNotificationReceivedEventArgs> NotificationReceived;

        /// <summary>Listens on the port, in place of the port listened on before.</summary>
        public ErrorId Start(int port)
        {
            // Serializes overlapping Start calls, so exactly one client is left assigned and the
            // others have been closed.
            lock (this)
            {
                // Closing the previous client makes its blocked Receive throw, which ends that
                // client's loop.
                _client?.Close();
                // If the port cannot be bound, the constructor throws out of Start, and the
                // previous client has already been closed by then.
                var client = _client = new UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Any, port));
                // Captures the local client, so the task keeps reading its own socket after a
                // later Start replaces the field.
                System.Threading.Tasks.Task.Run(() => receive(client));
            }
            return ErrorId.Success;
        }

        private void receive(UdpClient client)
        {
            // The loop ends only when Receive throws.
            while (true)
            {
                var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = client.Receive(ref from);
                }
                catch (Exception)
                {
                    // Any receive error stops this client's loop, and that includes the close done
                    // by a later Start.
                    return;
                }
                // Splits on spaces and line breaks and drops empty entries. For example, "SosError
                // SOS0001\r\n" becomes ["SosError", "SOS0001"].
                var fields = Encoding.UTF8.GetString(data).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                ErrorType type;
                // Enum.TryParse is case-sensitive here, and it also accepts numeric text or
                // comma-joined names written without spaces.
                if (fields.Length < 2 || !Enum.TryParse(fields[0], out type))
                {
                    // The raw text is logged and the datagram is dropped; the loop goes on to the
                    // next one.
                    Logger.Instance.WriteWarningTrace("Self notification not understood from " + from.Address, Encoding.UTF8.GetString(data));
                    continue;
                }
                // Handlers run on the receive task, one datagram at a time. An exception from a
                // handler leaves receive and stops this client's reading.
                NotificationReceived?.Invoke(this, new SelfNotificationReceivedEventArgs
                {
                    IPAddress = from.Address.ToString(), Time = DateTime.Now, Type = type, DetailMessageId = fields[1], ProcedureMessageId = fields.Skip(2).ToList(),
                });
            }
        }
    }

    public class NotificationManager
    {
        /// <summary>
        /// Also serves as the lock object for every access to the pending list.
        /// </summary>
        private readonly List<NotificationItem> _pending = new List<NotificationItem>();

        public event EventHandler AlarmRequired;

        /// <summary>Keeps an item until the next Execute.</summary>
        public void Add(NotificationItem item)
        {
            lock (_pending)
                _pending.Add(item);
        }

        /// <summary>Sends the items kept since the last call.</summary>
        public void Execute() => execute(item => true);

        /// <summary>Sends the kept items of one device.</summary>
        public void Execute(Guid deviceId) => execute(item => item.Device?.Id == deviceId);

        /// <summary>
        /// FindAll and RemoveAll use the same predicate under one lock. Because Add takes that same
        /// lock, no item is sent twice or lost in between. Sending runs outside the lock so a slow
        /// SMTP server does not block Add.
        /// </summary>
        private void execute(Predicate<NotificationItem> match)
        {
            List<NotificationItem> items;
            lock (_pending)
            {
                items = _pending.FindAll(match);
                _pending.RemoveAll(match);
            }
            // The parameterless Execute also drains capacity items. In send, those produce only a
            // log line, so ExecuteRemainigNotify must run first if they are to be mailed.
            if (items.Count > 0)
                send(items);
        }

        /// <summary>Sends one item at once.</summary>
        public void Execute(NotificationItem item) => send(new List<NotificationItem> { item });

        /// <summary>Sends the low-disk notice of the kept capacity items.</summary>
        public void ExecuteRemainigNotify()
        {
            List<NotificationItem> items;
            lock (_pending)
            {
                // Items whose Capacity is null, or whose SaveFolderPath is null, stay pending.
                items = _pending.FindAll(i => i.Capacity?.SaveFolderPath != null);
                _pending.RemoveAll(i => i.Capacity?.SaveFolderPath != null);
            }
            var config = ConfigManager.Instance.AdvanceWarningConfig;
            // Removed items without WarnigCapacity are dropped without notice. Low-disk notices go
            // by mail only; they send no trap and record no history. Byte counts are written raw,
            // and "/" and ":" in the format take the current culture's separators.
            foreach (var item in items.Where(i => i.Capacity.WarnigCapacity && config.Notify.Mail))
                SendMail(config.Mail, "[PJAW] Low disk space on " + item.Capacity.TerminalName, string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}: {2} of {3} bytes free",
                    item.OccurredDateTime, item.Capacity.SaveFolderPath, item.Capacity.RemainingCapacity, item.Capacity.TotalCapacity));
        }

        /// <summary>Sends each item's errors, warnings and recoveries that the settings notify, by mail and by trap.</summary>
        private void send(List<NotificationItem> items)
        {
            var config = ConfigManager.Instance.AdvanceWarningConfig;
            foreach (var item in items)
            {
                // This is logged for every item, even one that ends up notifying nothing.
                Logger.Instance.WriteInfoTrace(string.Format("Notification {0:yyyy/MM/dd HH:mm:ss} {1}: {2} added, {3} recovered",
                    item.OccurredDateTime, item.Device?.Name, item.AddList.Count, item.RecoverList.Count));
                // Builds one line per added status that passes notified(). Recoveries are included
                // only when config.Error.Recovery is set. Each line keeps its status type so the
                // trap type can be chosen. For example, AddList [Error SOS0001] with Recovery off
                // yields a single line ending "Error SOS0001".
                var lines = item.AddList.Where(e => notified(config, e)).Select(e => new { e.Type, Text = string.Format("{0} {1}", e.Type, e.DetailMessageId) })
                    .Concat(item.RecoverList.Where(e => config.Error.Recovery && notified(config, e)).Select(e => new { e.Type, Text = "Recovered " + e.DetailMessageId }))
                    .Select(l => new { l.Type, Text = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} ({2}): {3}", item.OccurredDateTime, item.Device?.Name, item.Device?.IpAddress, l.Text) }).ToList();
                if (lines.Count == 0)
                    continue;
                var body = string.Join(Environment.NewLine, lines.Select(l => l.Text));
                // Mail is attempted only when enabled. A history entry is written only when the
                // send succeeds and the item has a device whose Id it can key on.
                if (config.Notify.Mail && SendMail(config.Mail, "[PJAW] " + item.Device?.Name, body) == ErrorId.Success && item.Device != null)
                    NotificationMailHistoryManager.Instance.Add(new NotificationMailContent { DeviceId = item.Device.Id, SentDate = DateTime.Now, To = config.Mail.To, Subject = "[PJAW] " + item.Device.Name, Body = body });
                // Sends one trap per line, whatever the mail result. A recovered error also goes
                // out as an Error trap.
                if (config.Notify.Snmp)
                    foreach (var line in lines)
                        SendTrap(config.Snmp, line.Type.HasFlag(ErrorType.Error) ? SnmpTrapType.Error : SnmpTrapType.Warning, line.Text);
            }
        }

        /// <summary>
        /// A prohibited id is never notified. Otherwise the Warning flag decides, so a status
        /// carrying both flags follows the Warning setting.
        /// </summary>
        private static bool notified(AdvanceWarningConfig config, ErrorStatus error) =>
            !config.ProhibitionNotificationIds.Contains(error.DetailMessageId) && (error.Type.HasFlag(ErrorType.Warning) ? config.Error.Warning : config.Error.Error);

        /// <summary>
        /// Every exception from building or sending the mail is logged and mapped to ErrorSendMail.
        /// </summary>
        public static ErrorId SendMail(MailConfig config, string subject, string body)
        {
            try
            {
                using (var client = new SmtpClient(config.SmtpServer, config.SmtpPort))
                using (var message = new MailMessage(config.From, config.To, subject, body))
                {
                    // When the user name is empty, no credentials are set.
                    if (!string.IsNullOrEmpty(config.UserName))
                        client.Credentials = new System.Net.NetworkCredential(config.UserName, config.Password);
                    client.Send(message);
                }
                return ErrorId.Success;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace("Mail to " + config.To, e);
                return ErrorId.ErrorSendMail;
            }
        }

        /// <summary>The enterprise branch of the traps; no enterprise number is registered for them here.</summary>
        public const string TRAP_OID = "1.3.6.1.4.1.0.1";

        /// <summary>
        /// sysUpTime counts from when this static field was initialized, not from process start.
        /// </summary>
        private static readonly DateTime _started = DateTime.Now;

        /// <summary>
        /// Encodes an SNMPv2c trap by hand, and any failure, such as an unparsable oid arc, returns
        /// ErrorSendSnmp. The message comes from sysUpTime in hundredths of a second: Ticks are 100
        /// ns, so 90 s is 900,000,000 ticks, which gives 9000. The INTEGER encoding 02 02 23 28
        /// loses its first two bytes and is retagged 0x43 (TimeTicks). The cast wraps after about
        /// 248 days.
        /// </summary>
        public static ErrorId SendTrap(SnmpConfig config, SnmpTrapType type, string message)
        {
            try
            {
                var varbinds = seq(seq(oid("1.3.6.1.2.1.1.3.0"), tlv(0x43, integer((int)((DateTime.Now - _started).Ticks / 100000)).Skip(2).ToArray())),
                    seq(oid("1.3.6.1.6.3.1.1.4.1.0"), oid(TRAP_OID + "." + ((int)type + 1))),
                    seq(oid(TRAP_OID + ".0"), tlv(0x04, Encoding.UTF8.GetBytes(message))));
                // Builds version 1 (which means v2c), the community, and PDU 0xA7 holding a
                // non-negative request id, error-status 0, error-index 0 and the varbinds.
                var packet = seq(integer(1), tlv(0x04, Encoding.UTF8.GetBytes(config.Community)),
                    tlv(0xA7, integer(Environment.TickCount & int.MaxValue).Concat(integer(0)).Concat(integer(0)).Concat(varbinds).ToArray()));
                // No reply is awaited.
                using (var client = new UdpClient())
                    client.Send(packet, packet.Length, config.TrapAddress, config.TrapPort);
                return ErrorId.Success;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace("Trap to " + config.TrapAddress, e);
                return ErrorId.ErrorSendSnmp;
            }
        }

        // BER: a tag, its length, its value.
        private static byte[] tlv(byte tag, byte[] value)
        {
            // Uses the short length form below 128. Otherwise it writes 0x82 and two length bytes,
            // so a 300-byte value gets 82 01 2C, and any value must stay under 65536 bytes.
            var length = value.Length < 128 ? new[] { (byte)value.Length } : new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length };
            return new[] { tag }.Concat(length).Concat(value).ToArray();
        }

        private static byte[] seq(params byte[][] items) => tlv(0x30, items.SelectMany(i => i).ToArray());

        private static byte[] integer(int value)
        {
            // Reverse turns little-endian bytes into big-endian. Leading zero bytes are dropped,
            // but at least one byte is kept. For example, 200 becomes C8, and 0 becomes 00.
            var bytes = BitConverter.GetBytes(value).Reverse().SkipWhile((b, i) => i < 3 && b == 0).ToList();
            // A set top bit would read as negative, so a zero byte is added. For example, C8
            // becomes 00 C8, encoded as 02 02 00 C8.
            if ((bytes[0] & 0x80) != 0)
                bytes.Insert(0, 0);
            return tlv(0x02, bytes.ToArray());
        }

        private static byte[] oid(string dotted)
        {
            var arcs = dotted.Split('.').Select(uint.Parse).ToArray();
            // The first two arcs share one byte, computed as 40 × first + second, so "1.3" gives
            // 0x2B.
            var bytes = new List<byte> { (byte)(arcs[0] * 40 + arcs[1]) };
            foreach (var arc in arcs.Skip(2))
            {
                // Later arcs are base-128, big-endian, with the high bit set on every byte except
                // the last. For example, 311 becomes 82 37.
                var part = new List<byte> { (byte)(arc & 0x7F) };
                for (var rest = arc >> 7; rest > 0; rest >>= 7)
                    part.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                bytes.AddRange(part);
            }
            return tlv(0x06, bytes.ToArray());
        }
    }
}

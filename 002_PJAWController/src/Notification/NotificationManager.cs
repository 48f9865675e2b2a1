/*
 * Collects the notifications of device events and sends them by mail and SNMP trap.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.Controller.Notification
{
    public class SelfNotificationReceivedEventArgs : EventArgs
    {
        public string IPAddress { get; set; }
        public DateTime Time { get; set; }
        public ErrorType Type { get; set; }
        public string DetailMessageId { get; set; }
        public List<string> ProcedureMessageId { get; set; } = new List<string>();
    }

    public class NotificationManager
    {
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

        private void execute(Predicate<NotificationItem> match)
        {
            List<NotificationItem> items;
            lock (_pending)
            {
                items = _pending.FindAll(match);
                _pending.RemoveAll(match);
            }
            if (items.Count > 0)
                send(items);
        }

        /// <summary>Sends one item at once.</summary>
        public void Execute(NotificationItem item) => send(new List<NotificationItem> { item });

        /// <summary>Sends the low-disk notice of the kept capacity items.</summary>
        public void ExecuteRemainigNotify() => throw new NotImplementedException(Pending.Settings);

        /// <summary>Writes each item to the trace log; the mail and SNMP destinations are set with the settings issue, and none is set before it.</summary>
        private void send(List<NotificationItem> items)
        {
            foreach (var item in items)
                Logger.Instance.WriteInfoTrace(string.Format("Notification {0:yyyy/MM/dd HH:mm:ss} {1}: {2} added, {3} recovered",
                    item.OccurredDateTime, item.Device?.Name, item.AddList.Count, item.RecoverList.Count));
        }
    }
}

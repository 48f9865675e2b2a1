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
    }
}

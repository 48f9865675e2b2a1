/*
 * Device states as the PJLink POWR and AVMT queries report them, and the values that fill the
 * macros of an error's detail and procedure messages.
 */
using System;
using System.Collections.Generic;

namespace PJAW.ProjectorInformation
{
    public enum ProjectorPowerStatus { Unknown, Standby, PowerOn, Cooling, WarmUp }

    public enum ProjectorAvMuteStatus { Unknown, Off, On }

    /// <summary>Whether the last exchange with the device worked and found the registered device.</summary>
    public enum ProjectorConnectStatus { Unknown, OK, NG, DifferentProjector }

    [Serializable]
    public class ErrorStatusValue
    {
        /// <summary>Macro name (without the % marks) to the text that replaces it.</summary>
        public Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>();
    }
}

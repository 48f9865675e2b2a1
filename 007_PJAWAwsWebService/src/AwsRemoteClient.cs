/*
 * The web service's way to PJAW.exe: each member asks AdvanceWarningInterface over .NET Remoting
 * (MainServerUrl of the .config, on 127.0.0.1) and hands the answer back in the web service's types.
 * The members in this file build their answers from back ends that later issues bring; each
 * throws with that title until then.
 */
using System;
using System.Collections.Generic;
using PJAW.AwsWebService.Data;
using PJAW.Configuration;
using PJAW.Control;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;
using PJAW.UserList;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
    }
}

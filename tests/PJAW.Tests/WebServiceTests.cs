using System;
using System.Linq;
using PJAW.AwsWebService.Data;
using PJAW.ProjectorInformation;
using PJAW.UserList;
using Xunit;

namespace PJAW.Tests
{
    // The operations as the web service's host runs them, reaching the started PJAW.exe through
    // AwsRemoteClient (MainServerUrl of the test's .config).
    [Collection("PJAW.exe")]
    public class WebServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own
        /// AwsWebService object while the PJAW.exe behind it stays shared.
        /// </summary>
        private readonly AwsWebService.AwsWebService service = new AwsWebService.AwsWebService();

        /// <summary>
        /// Fixture of the "PJAW.exe" collection; its Restart is what the persistence tests call
        /// between operations.
        /// </summary>
        private readonly MainServerProcess _server;

        public WebServiceTests(MainServerProcess server) { _server = server; }

        /// <summary>
        /// Opens a session with Start and fails the calling test right there if login is refused,
        /// so no later call runs without a session; the returned SessionId goes into every later
        /// request.
        /// </summary>
        private Guid start(string user, string password)
        {
            var res = service.Start(new StartRequest { user = user, password = password });
            Assert.Equal(ErrorId.ID_000_Success, res.Result);
            return res.Info.SessionId;
        }

        [Fact]
        public void OperationsNeedASessionThatStartOpensAndEndCloses()
        {
            // A random Guid was never issued by Start, so even a read-only call is refused before
            // any login happens.
            Assert.Equal(ErrorId.ID_6001_SessionNotFound, service.GetUserList(new SessionRequest { SessionId = Guid.NewGuid() }).Result);
            // A wrong password yields ErrorUserPassword, a result distinct from the session error
            // above.
            Assert.Equal(ErrorId.ErrorUserPassword, service.Start(new StartRequest { user = "admin", password = "wrong" }).Result);
            Guid session = start("admin", "admin");
            Assert.Equal(ErrorId.ID_000_Success, service.GetUserList(new SessionRequest { SessionId = session }).Result);
            // After End the same Guid behaves like the random one in the first assert.
            service.End(new EndRequest { SessionId = session });
            Assert.Equal(ErrorId.ID_6001_SessionNotFound, service.GetUserList(new SessionRequest { SessionId = session }).Result);
        }

        [Fact]
        public void LoginKeepsItsActivationCheck()
        {
            // The same admin/admin pair that Start accepts is refused by Login with
            // ID_6002_NotActivated, which is why the other tests log in through start.
            Assert.Equal(ErrorId.ID_6002_NotActivated, service.Login(new LoginRequest { user = "admin", password = "admin" }).Result);
        }

        [Fact]
        public void UsersAreAddedListedAndDeleted()
        {
            Guid session = start("admin", "admin");
            // The new user gets UserAuth.User; CheckUserPassword below takes no session, so it
            // checks the stored credentials themselves.
            Assert.Equal(ErrorId.ID_000_Success, service.AddUser(new AddUserRequest { SessionId = session, user = "viewer", password = "v1", Auth = UserAuth.User }).Result);
            Assert.Contains("viewer", service.GetUserList(new SessionRequest { SessionId = session }).Info.Select(u => u.User));
            Assert.Equal(ErrorId.ID_000_Success, service.CheckUserPassword(new LoginRequest { user = "viewer", password = "v1" }).Result);
            // Deletion is checked through the user list rather than through a later login attempt.
            Assert.Equal(ErrorId.ID_000_Success, service.DeleteUser(new DeleteUserInfo { SessionId = session, user = "viewer" }).Result);
            Assert.DoesNotContain("viewer", service.GetUserList(new SessionRequest { SessionId = session }).Info.Select(u => u.User));
        }

        /// <summary>Starts stubs/projector.py on PJAW.exe's PJLink port (4352).</summary>
        internal static System.Diagnostics.Process StartProjector(string erst = "000000", string modelAndPorts = "PJ-STANDIN")
        {
            // The script path climbs five directories from the test's output folder to reach
            // stubs/; modelAndPorts is appended unquoted, so a value such as "PJ-SENSOR 0 1024"
            // reaches the script as three separate arguments after the port and an empty string.
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/projector.py")) + "\" 4352 \"\" " + modelAndPorts)
                { UseShellExecute = false, RedirectStandardOutput = true };
            // PJ_ERST reaches the script through its environment; the tests pass "001000" where
            // they expect an ERST_TEMPERATURE warning and "000000" otherwise.
            info.EnvironmentVariables["PJ_ERST"] = erst;
            var projector = System.Diagnostics.Process.Start(info);
            // A fixed one-second wait, with no readiness check, gives the script time to open port
            // 4352 before PJAW connects.
            System.Threading.Thread.Sleep(1000);
            return projector;
        }

        /// <summary>Registers the projector stand-in at 127.0.0.1 as AddProjector and QueryState do.</summary>
        internal static DeviceInfoBase Register(AwsWebService.AwsWebService service, Guid session)
        {
            // The tree is read first only to get the root node's Id to use as the parent.
            var root = service.GetProjectorTree(new SessionRequest { SessionId = session }).Info;
            // AddProjector only starts the registration; its outcome is read through QueryState
            // below.
            Assert.Equal(ErrorId.ID_000_Success, service.AddProjector(new AddProjectorRequest { SessionId = session, ParentId = root.Node.Id, IpAddr = "127.0.0.1", User = "", Password = "", PJLinkPassword = "" }).Result);
            var state = service.QueryState(new QueryStateRequest { SessionId = session });
            // Polls at most 100 times, 100 ms apart (about 10 s), while the state is Executing;
            // whatever state is left after that goes to the Result assert.
            for (int i = 0; i < 100 && state.Info.State == RemoteInterface.Data.InvokeState.Executing; i++, state = service.QueryState(new QueryStateRequest { SessionId = session }))
                System.Threading.Thread.Sleep(100);
            Assert.Equal(ErrorId.ID_000_Success, state.Info.Result);
            // The node is searched only among the root's direct children, which holds because the
            // parent passed above was the root; Single also fails if no child has the DeviceId.
            return (DeviceInfoBase)service.GetProjectorTree(new SessionRequest { SessionId = session }).Info.Sub_node.Single(n => n.Node.Id == state.Info.DeviceId).Node;
        }

        [Fact]
        public void ProjectorIsRegisteredAfterItsTestConnectionAndPoweredOnAfterPjawRestarts()
        {
            Guid session = start("admin", "admin");
            using (var projector = StartProjector())
            {
                var device = Register(service, session);
                try
                {
                    // ModelName is what the projector script reported during the connection test,
                    // here its default PJ-STANDIN argument.
                    Assert.Equal("PJ-STANDIN", device.ModelName);
                    // The events of the restarted PJAW.exe still reach this client.
                    _server.Restart();

                    // The device Id and the session Guid from before the restart are both reused,
                    // so the registration and the session must outlast it.
                    var control = new Control.ControlRequestData { TargetId = device.Id, Control = "PowerOn" };
                    Assert.Equal(ErrorId.ID_000_Success, service.RequestDeviceControl(new DeviceControlRequest { SessionId = session, RequestList = new System.Collections.Generic.List<Control.ControlRequestData> { control } }).Result);
                    var results = service.GetDeviceControlResult(new SessionRequest { SessionId = session }).ResponseList;
                    // Control results arrive asynchronously: the list is polled up to 100 times at
                    // 100 ms until it is non-empty, then exactly one result is expected.
                    for (int i = 0; i < 100 && results.Count == 0; i++, results = service.GetDeviceControlResult(new SessionRequest { SessionId = session }).ResponseList)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(ErrorId.ID_000_Success, results.Single().ControlResult.Result);
                    // The first line the projector script printed must be the PJLink power-on
                    // command, so no earlier output from it is expected.
                    Assert.Equal("POWR 1", projector.StandardOutput.ReadLine());
                }
                finally
                {
                    // Delete runs before Kill even after a failed assert, so the shared server
                    // does not keep this device for later tests.
                    service.Delete(new ProjectorRequest { SessionId = session, id = device.Id });
                    projector.Kill();
                }
            }
        }

        internal static System.Diagnostics.Process Stub(string script, string arguments)
        {
            // Same path rule as StartProjector, but the arguments go through as given and standard
            // input is redirected as well.
            var stub = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("python3", "\"" + System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/" + script)) + "\" " + arguments)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
            // Same fixed one-second start-up wait; the calibration and notice tests also wait for
            // the script's own "listening on" line.
            System.Threading.Thread.Sleep(1000);
            return stub;
        }

        [Fact]
        public void MailSettingIsSavedAndTheMailAndSnmpTestsReachTheStandIns()
        {
            Guid session = start("admin", "admin");
            using (var smtp = Stub("smtp_sink.py", "12525"))
            using (var traps = Stub("snmp_trap_receiver.py", "11162"))
            {
                try
                {
                    // The same MailConfig object serves the saved setting and both TestMail calls.
                    var mail = new Configuration.MailConfig { SmtpServer = "127.0.0.1", SmtpPort = 12525, From = "pjaw@localhost", To = "admin@localhost" };
                    Assert.Equal(ErrorId.ID_000_Success, service.SetMailSetting(new MailSettingRequest { SessionId = session, ChangedData = new RemoteInterface.Data.MailSetting { Mail = mail } }).Result);
                    // Reading back the port shows the setting was stored, not only accepted.
                    Assert.Equal(12525, service.GetMailSetting(new SessionRequest { SessionId = session }).Info.Mail.SmtpPort);
                    Assert.Equal(ErrorId.ID_000_Success, service.TestMail(new TestMailRequest { SessionId = session, Mail = mail }).Result);
                    // The sink prints one line per received mail, giving the sender, the recipient
                    // and the subject.
                    Assert.Equal("MAIL pjaw@localhost -> admin@localhost: [PJAW] Test mail", smtp.StandardOutput.ReadLine());
                    // Only the port changes, so the ErrorSendMail below can come from the SMTP
                    // connection alone.
                    mail.SmtpPort = 1;
                    Assert.Equal(ErrorId.ErrorSendMail, service.TestMail(new TestMailRequest { SessionId = session, Mail = mail }).Result);

                    var snmp = new Configuration.SnmpConfig { TrapAddress = "127.0.0.1", TrapPort = 11162 };
                    // TestSnmp sends to the receiver on 11162 using the config in the request; the
                    // expected line holds the community public, a fixed OID and the Warning type
                    // in its text.
                    Assert.Equal(ErrorId.ID_000_Success, service.TestSnmp(new TestSnmpRequest { SessionId = session, Snmp = snmp, Trap = Configuration.SnmpTrapType.Warning }).Result);
                    Assert.Equal("TRAP public 1.3.6.1.4.1.0.1.2 Test trap (Warning)", traps.StandardOutput.ReadLine());
                }
                finally
                {
                    smtp.Kill();
                    traps.Kill();
                }
            }
        }

        [Fact]
        public void GatewayServerFromAFileIsConnectedAndReceivesTreeEdits()
        {
            Guid session = start("admin", "admin");
            // The file "Unknown=1" is rejected with ID_902_ReceiveValueError before any gateway is
            // running.
            Assert.Equal(ErrorId.ID_902_ReceiveValueError, service.SetGatewayServerInfoWithFile(new GatewayServerInfoWithFileRequest { SessionId = session, ServerInfoFile = "Unknown=1" }).Result);
            using (var gateway = Stub("gateway_server.py", "18793"))
            {
                try
                {
                    // The file is key=value lines separated by \n; the address points at the
                    // gateway script, and saving it connects PJAW at once, as the
                    // IsGatewayConnected assert shows.
                    Assert.Equal(ErrorId.ID_000_Success, service.SetGatewayServerInfoWithFile(new GatewayServerInfoWithFileRequest { SessionId = session, ServerInfoFile = "ServerAddress=http://127.0.0.1:18793/\nLocationId=LOC-1" }).Result);
                    Assert.Equal("LOC-1", service.GetGatewayServerInfo(new SessionRequest { SessionId = session }).Info.Server.LocationId);
                    Assert.True(service.GetRmStateInfo().Info.IsGatewayConnected);
                    var root = service.GetProjectorTree(new SessionRequest { SessionId = session }).Info;
                    // A tree edit is pushed to the gateway; the script's first output line must be
                    // the matching POST to /registration.
                    service.AddGroup(new AddGroupRequest { SessionId = session, ParentId = root.Node.Id, Name = "Uploaded", Memo1 = "" });
                    Assert.StartsWith("POST /registration?", gateway.StandardOutput.ReadLine());
                }
                finally
                {
                    // Saving an empty GwSettingConfig clears the gateway, which the final assert
                    // sees as a disconnected state after the script is gone.
                    service.SetGatewayServerInfo(new GatewayServerInfoRequest { SessionId = session, Info = new RemoteInterface.Data.GwServerInfo { Server = new GatewayConfig.GwSettingConfig() } });
                    gateway.Kill();
                }
            }
            Assert.False(service.GetRmStateInfo().Info.IsGatewayConnected);
        }

        [Fact]
        public void LoggedErrorIsListedAndItsReadMarkChangesTheUnreadCount()
        {
            Guid session = start("admin", "admin");
            DeviceInfoBase device;
            using (var projector = StartProjector())
            {
                device = Register(service, session);
                projector.Kill();
            }
            // The projector now reports a temperature warning, which the next update logs and mails.
            var mail = new Configuration.MailConfig { SmtpServer = "127.0.0.1", SmtpPort = 12525, From = "pjaw@localhost", To = "admin@localhost" };
            // Mail settings point at the sink on port 12525, which is started only after they are
            // saved.
            service.SetMailSetting(new MailSettingRequest { SessionId = session, ChangedData = new RemoteInterface.Data.MailSetting { Mail = mail } });
            service.SetNotifySetting(new NotifySettingRequest { SessionId = session, ChangedData = new RemoteInterface.Data.NotifySetting { Notify = new Configuration.NotifyConfig { Mail = true } } });
            using (var smtp = Stub("smtp_sink.py", "12525"))
            using (var projector = StartProjector("001000"))
            {
                try
                {
                    // Only this device is updated; the call's success does not yet mean the error
                    // is logged, hence the polling below.
                    Assert.Equal(ErrorId.ID_000_Success, service.UpdateProjectorInfo(new UpdateProjectorInfoRequest { SessionId = session, DeviceList = new System.Collections.Generic.List<Guid> { device.Id } }).Result);
                    RemoteInterface.Data.SystemHistoryInfo error = null;
                    // The Sleep sits in the loop's iterator, so the first read happens at once;
                    // SingleOrDefault gives null while the list is empty and throws if it ever
                    // holds more than one entry.
                    for (int i = 0; i < 100 && error == null; i++, System.Threading.Thread.Sleep(100))
                        error = service.GetProjectorError(new ProjectorRequest { SessionId = session, id = device.Id }).Info.ErrorList.SingleOrDefault();
                    Assert.Equal("ERST_TEMPERATURE", error.DetailMessageId);
                    // An unknown device Id yields an empty list rather than an error result.
                    Assert.Empty(service.GetProjectorError(new ProjectorRequest { SessionId = session, id = Guid.NewGuid() }).Info.ErrorList);

                    // The count is compared relative to this value because entries from earlier
                    // tests may still be unread.
                    int unread = service.GetNumberUnreadErrorLog(new SessionRequest { SessionId = session }).Info.Count;
                    Assert.Equal(ErrorId.ID_000_Success, service.SetReadAlready(new SetErrorLogRequest { SessionId = session, ErrorLogId = error.Id }).Result);
                    Assert.Equal(unread - 1, service.GetNumberUnreadErrorLog(new SessionRequest { SessionId = session }).Info.Count);
                    Assert.Equal(ErrorId.ID_000_Success, service.SetUnread(new SetErrorLogRequest { SessionId = session, ErrorLogId = error.Id }).Result);
                    Assert.Equal(unread, service.GetNumberUnreadErrorLog(new SessionRequest { SessionId = session }).Info.Count);

                    Assert.StartsWith("MAIL pjaw@localhost", smtp.StandardOutput.ReadLine());
                    // Exactly one mail is recorded for the device; its MailId selects the history
                    // file to build.
                    var sent = service.GetHistoryInfo(new ProjectorRequest { SessionId = session, id = device.Id }).Info.Single();
                    string file = service.CreateHistoryFile(new CreateHistoryFileRequest { SessionId = session, ProjectorId = device.Id, MailId = sent.MailId }).Info;
                    Assert.Contains("Warning ERST_TEMPERATURE", System.IO.File.ReadAllText(file));
                    // For mail history, unlike errors, an unknown Id gives ErrorNotFoundDevice.
                    Assert.Equal(ErrorId.ErrorNotFoundDevice, service.GetHistoryInfo(new ProjectorRequest { SessionId = session, id = Guid.NewGuid() }).Result);

                    // The asset report is CSV with quoted fields, and the row for this device
                    // includes its name, address and model.
                    Assert.Contains("\"Stand-in\",\"127.0.0.1\",\"PJ-STANDIN\"", System.IO.File.ReadAllText(service.CreateAssetReportFile(new SessionRequest { SessionId = session }).Info));
                    // No maintenance file has been requested yet, so its progress is reported as
                    // not found.
                    Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, service.GetCreateMaintenanceInfoDownLoadFileProgress(new SessionRequest { SessionId = session }).Result);
                    string zip = service.CreateMaintenanceInfoDownLoadFile(new CreateEnvironmentHistoryFileRequest { SessionId = session, BeAllInfos = true }).Info;
                    // Progress reads 100 right after the create call returns, so creation finishes
                    // within that call.
                    Assert.Equal(100, service.GetCreateMaintenanceInfoDownLoadFileProgress(new SessionRequest { SessionId = session }).Progress);
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
                        Assert.Equal(new[] { "asset_report.csv", "maintenance_report.csv", "projector_tree.xml", "system_history.csv" }, archive.Entries.Select(e => e.Name).Where(n => n.EndsWith(".csv") || n == "projector_tree.xml").OrderBy(n => n));
                    Assert.Contains(service.GetSystemHistory(new SessionRequest { SessionId = session }).Info, e => e.Id == error.Id);
                    Assert.Contains(",Warning,ERST_TEMPERATURE,False", System.IO.File.ReadAllText(service.CreateSystemHistoryFile(new CreateSysHistoryFileRequest { SessionId = session, NeedAllData = true }).Info));
                    string log = service.CreateLogDataFile(new CreateEnvironmentHistoryFileRequest { SessionId = session, ProjectorId = device.Id, StartDate = DateTime.Today, EndDate = DateTime.Now.AddMinutes(1) }).Info;
                    // The last line of the log file covering today up to one minute ahead must be
                    // the warning raised above.
                    Assert.EndsWith(",Warning,ERST_TEMPERATURE,False", System.IO.File.ReadAllLines(log).Last());
                    // DeleteHistory clears the system history for all later tests too, as the
                    // empty list below shows.
                    Assert.Equal(ErrorId.ID_000_Success, service.DeleteHistory(new SessionRequest { SessionId = session }).Result);
                    Assert.Empty(service.GetSystemHistory(new SessionRequest { SessionId = session }).Info);
                }
                finally
                {
                    // Notification goes back to a fresh NotifyConfig, undoing the Mail = true set
                    // above; the device is deleted before both scripts are killed.
                    service.SetNotifySetting(new NotifySettingRequest { SessionId = session, ChangedData = new RemoteInterface.Data.NotifySetting { Notify = new Configuration.NotifyConfig() } });
                    service.Delete(new ProjectorRequest { SessionId = session, id = device.Id });
                    projector.Kill();
                    smtp.Kill();
                }
            }
        }

        [Fact]
        public void SensorReadingsOfAnUpdateAreKeptAsHistoriesAndShownWithTheProjector()
        {
            Guid session = start("admin", "admin");
            // The script is started with the PJ-SENSOR model and two more arguments; the readings
            // asserted below (38 at INTAKE, voltage 100, filter time 280) come from it.
            using (var projector = StartProjector("000000", "PJ-SENSOR 0 1024"))
            {
                var device = Register(service, session);
                try
                {
                    // One update stores the readings that the temperature and voltage histories
                    // and the projector view then return.
                    Assert.Equal(ErrorId.ID_000_Success, service.UpdateProjectorInfo(new UpdateProjectorInfoRequest { SessionId = session, DeviceList = new System.Collections.Generic.List<Guid> { device.Id } }).Result);
                    var history = new TemperatureHistoryRequest { SessionId = session, Id = device.Id, StartDate = DateTime.Today, EndDate = DateTime.Now.AddMinutes(1) };
                    var temperatures = service.GetTemperatureHistory(history).Info;
                    // The list is polled up to 100 times at 100 ms until the first reading
                    // appears.
                    for (int i = 0; i < 100 && temperatures.Count == 0; i++, temperatures = service.GetTemperatureHistory(history).Info)
                        System.Threading.Thread.Sleep(100);
                    Assert.Contains(temperatures, t => t.PartsId == "INTAKE" && t.Temperature == 38);
                    // The exported file must name both parts, next to each other and in this
                    // order.
                    Assert.Contains("INTAKE,EXHAUST", System.IO.File.ReadAllText(service.CreateTemperatureHistoryFile(new CreateEnvironmentHistoryFileRequest { SessionId = session, ProjectorId = device.Id, StartDate = DateTime.Today, EndDate = DateTime.Now.AddMinutes(1) }).Info));
                    Assert.Contains(service.GetVoltageMonitor(new VoltageMonitorRequest { SessionId = session, Id = device.Id, Range = 10 }).Info, v => v.Voltage == 100);
                    // An unknown Id is refused with ErrorNotFoundDevice instead of returning an
                    // empty history.
                    Assert.Equal(ErrorId.ErrorNotFoundDevice, service.GetTemperatureHistory(new TemperatureHistoryRequest { SessionId = session, Id = Guid.NewGuid() }).Result);

                    var shown = service.GetProjector(new GetNodeRequest { SessionId = session, id = device.Id }).Info;
                    Assert.Equal(280, shown.Filter.RemainigTime.Time);
                    // In the projector view the temperature is the string "38", unlike the numeric
                    // 38 in the history.
                    Assert.Equal("38", shown.Temperature.Single(t => t.PartsId == "INTAKE").TemperatureC);
                    // The part identified by SetRunTimePartsDefId is dropped before comparing, so
                    // only FILTER and LAMP are expected.
                    Assert.Equal(new[] { "FILTER", "LAMP" }, service.GetMaintenanceInfo(new ProjectorRequest { SessionId = session, id = device.Id }).Info.Parts.Select(p => p.PartsDefId).Where(p => p != PreWarningPartsData.SetRunTimePartsDefId).OrderBy(p => p));
                }
                finally
                {
                    service.Delete(new ProjectorRequest { SessionId = session, id = device.Id });
                    projector.Kill();
                }
            }
        }

        [Fact]
        public void LsBackupsOfADataFileTypeAreListedZippedAndRemovedAfterTheirDownload()
        {
            Guid session = start("admin", "admin");
            // The path climbs to PJAW.exe's Debug build output, so the test writes into the
            // Data/LS/Backup folder of the running server.
            string backups = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../005_PJAW/bin/Debug/net48/Data/LS/Backup"));
            System.IO.Directory.CreateDirectory(backups);
            System.IO.File.WriteAllText(System.IO.Path.Combine(backups, "Pattern_1.zip"), "pattern");
            System.IO.File.WriteAllText(System.IO.Path.Combine(backups, "Calendar_1.zip"), "calendar");
            Assert.True(service.GetLsStateInfo().Info.IsInstalled);
            // With DataFileType 0 only Pattern_1.zip is listed; Calendar_1.zip from the same
            // folder is left out.
            Assert.Equal(new[] { "Pattern_1.zip" }, service.GetAccumulateFileList(new CreateAccumulateDataFileRequest { SessionId = session, DataFileType = 0 }).FileList);

            var created = service.CreateAccumulateDataFile(new CreateAccumulateDataFileRequest { SessionId = session, DataFileType = 0 });
            var progress = new GetCreateAccumulateDataFileProgressRequest { SessionId = session, DataFileType = 0, DataId = created.DataId };
            var state = service.GetCreateAccumulateDataFileProgress(progress);
            // Polled up to 50 times, each wait lasting the Interval the create call returned,
            // until Progress reaches 100.
            for (int i = 0; i < 50 && state.Progress < 100; i++, state = service.GetCreateAccumulateDataFileProgress(progress))
                System.Threading.Thread.Sleep(created.Interval);
            using (var archive = System.IO.Compression.ZipFile.OpenRead(state.ZipFileName))
                Assert.Equal(new[] { "Pattern_1.zip" }, archive.Entries.Select(e => e.Name));
            string copy = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pjaw-ls-" + Guid.NewGuid());
            // With an unknown session the transfer is refused and, as the next assert shows,
            // leaves no destination folder behind.
            Assert.Equal(ErrorId.ID_6001_SessionNotFound, service.TransferLSDownloadFile(new LSDownloadRequest { SessionId = Guid.NewGuid(), FileName = System.IO.Path.GetFileName(state.ZipFileName), SrcPath = System.IO.Path.GetDirectoryName(state.ZipFileName), DstPath = copy }).Result);
            Assert.False(System.IO.Directory.Exists(copy));
            Assert.Equal(ErrorId.ID_000_Success, service.TransferLSDownloadFile(new LSDownloadRequest { SessionId = session, FileName = System.IO.Path.GetFileName(state.ZipFileName), SrcPath = System.IO.Path.GetDirectoryName(state.ZipFileName), DstPath = copy }).Result);
            // Reporting the download as complete deletes the zip and forgets the DataId, so
            // progress for it becomes AW_WEB_ERROR_NOT_FOUND.
            Assert.Equal(ErrorId.ID_000_Success, service.NotifyDownloadComplete(new NotifyDownloadCompleteRequest { SessionId = session, Info = new RemoteInterface.Data.DownloadCompleteInfo { DataId = created.DataId } }).Result);
            Assert.False(System.IO.File.Exists(state.ZipFileName));
            Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, service.GetCreateAccumulateDataFileProgress(progress).Result);
        }

        [Fact]
        public void CalibrationToolAnswersItsProjectsAndRefusesAnUnknownOneWithTheSavedAccount()
        {
            Guid session = start("admin", "admin");
            // No calibration tool is running yet, so the project list fails with
            // ErrorConnectDevice.
            Assert.Equal(ErrorId.ErrorConnectDevice, service.GetGeoCukProjectList(new GetGeoCukProjectListRequest { SessionId = session }).Result);
            // The script takes its port, the account it accepts and, after --, the project names
            // it serves.
            using (var tool = Stub("cuk_service.py", "8794 cukuser cukpass -- Hall Foyer"))
            {
                try
                {
                    // Reading this line waits until the script is listening; none of the requests
                    // below passes port 8794.
                    Assert.Equal("listening on 8794", tool.StandardOutput.ReadLine());
                    Assert.Equal(ErrorId.ID_000_Success, service.SetGeoCukConfiguration(new SetGeoCukConfigurationRequest { SessionId = session, user = "cukuser", password = "cukpass" }).Result);
                    Assert.Equal("cukuser", service.GetGeoCukConfiguration(new GetGeoCukConfigurationRequest { SessionId = session }).Info.User);
                    var projects = service.GetGeoCukProjectList(new GetGeoCukProjectListRequest { SessionId = session });
                    // Projects come back in the order the script was given them.
                    Assert.Equal(new[] { "Hall", "Foyer" }, projects.Project.Select(p => p.Name));
                    Assert.True(service.CheckGeoCukWebService(new CheckGeoCukWebServieResquest { SessionId = session }).Info.IsRunning);
                    // Recalibration is accepted for a served project, while a project the tool
                    // does not know gives AW_WEB_ERROR_NOT_FOUND.
                    Assert.Equal(ErrorId.ID_000_Success, service.SetGeoCukRecalibration(new SetGeoCukRecalibrationRequest { SessionId = session, CukProjectName = "Hall", AdjustmentItems = new System.Collections.Generic.List<string> { "2" } }).Result);
                    Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, service.SetGeoCukRecalibration(new SetGeoCukRecalibrationRequest { SessionId = session, CukProjectName = "Stage" }).Result);

                    // The saved password is replaced without checking the result; afterwards the
                    // list call gives AW_WEB_ERROR_NOT_FOUND rather than the connection error seen
                    // before the tool started.
                    service.SetGeoCukConfiguration(new SetGeoCukConfigurationRequest { SessionId = session, user = "cukuser", password = "wrong" });
                    Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, service.GetGeoCukProjectList(new GetGeoCukProjectListRequest { SessionId = session }).Result);
                    Assert.False(service.CheckGeoCukWebService(new CheckGeoCukWebServieResquest { SessionId = session }).Info.IsRunning);
                }
                finally
                {
                    tool.Kill();
                }
            }
        }

        [Fact]
        public void PostedCalibrationResultLogsItsErrorAndIsInTheHistoryAfterPjawRestarts()
        {
            Guid session = start("admin", "admin");
            DeviceInfoBase device;
            using (var projector = StartProjector())
            {
                device = Register(service, session);
                projector.Kill();
            }
            try
            {
                // The incident names the device by its IP address; error code 1001 shows up in the
                // histories as CUK_1001.
                var incident = new RemoteInterface.Data.GeoCukIncident { Equipment = "127.0.0.1", ErrorCode = new System.Collections.Generic.List<string> { "1001" } };
                Assert.Equal(ErrorId.ID_000_Success, service.SetGeoCukAdjustResult(new SetGeoCukAdjustmentResultRequest { SessionId = session, Response = new RemoteInterface.Data.GeoCukAdjustResult
                    { ProjectName = "Foyer", Result = "NG", Devices = new System.Collections.Generic.List<string> { "127.0.0.1" }, Incidents = new System.Collections.Generic.List<RemoteInterface.Data.GeoCukIncident> { incident } } }).Result);
                // The posted result is read back at once, before the restart.
                Assert.Equal("Foyer", service.GetGeoCukAdjustResult(new GetGeoCukAdjustResultRequest { SessionId = session }).Info.ProjectName);

                _server.Restart();
                Assert.Contains(service.GetGeoCukAdjustmentHistory(new GetGeoCukAdjustmentHistoryRequest { SessionId = session }).Info, h => h.ProjectName == "Foyer" && h.Errors.Single() == "127.0.0.1 CUK_1001");
                Assert.Contains(service.GetSystemHistory(new SessionRequest { SessionId = session }).Info, e => e.DetailMessageId == "CUK_1001");
            }
            finally
            {
                service.Delete(new ProjectorRequest { SessionId = session, id = device.Id });
            }
        }

        [Fact]
        public void CommandSchedulesAreNoticedKeptAndReadBackAfterPjawRestarts()
        {
            Guid session = start("admin", "admin");
            using (var receiver = Stub("notice_receiver.py", "8795"))
            {
                try
                {
                    // This line confirms that the receiver is listening before the schedule is
                    // set.
                    Assert.Equal("listening on 8795", receiver.StandardOutput.ReadLine());
                    var schedule = new RemoteInterface.Data.CommandListScheduleInfo { Id = "S1", Command = "PWR1", Time = new DateTime(2027, 1, 4, 9, 0, 0), Devices = new System.Collections.Generic.List<string> { "PJ-A" } };
                    Assert.Equal(ErrorId.ID_000_Success, service.SetMmcsCommandScheduleInfo(new SetMmcsCommandScheduleInfoRequest { SessionId = session, Info = new System.Collections.Generic.List<RemoteInterface.Data.CommandListScheduleInfo> { schedule } }).Result);
                    // Setting a schedule produces two notices, one under /mmcs and one under
                    // /swa700; both lines are read before checking, since the test does not fix
                    // their order.
                    var notices = new[] { receiver.StandardOutput.ReadLine(), receiver.StandardOutput.ReadLine() };
                    // The /mmcs notice carries the Id, the command, the time in ISO form and the
                    // device list, separated by commas.
                    Assert.Contains("/mmcs/SetCommandSchedule schedule=S1,PWR1,2027-01-04T09:00:00,PJ-A", notices);
                    Assert.Contains(notices, n => n.StartsWith("/swa700/SetCommandSchedule"));

                    // Restarting shows that the schedule is kept, not only forwarded.
                    _server.Restart();
                    Assert.Equal("S1", service.GetMmcsCommandScheduleInfo(new GetMmcsCommandScheduleInfoRequest { SessionId = session }).Info.Single().Id);
                    // Action 2 is forwarded unchanged in the /mmcs update notice.
                    Assert.Equal(ErrorId.ID_000_Success, service.SetUpdateMmcsCommandScheduleInfo(new SetUpdateMmcsCommandScheduleInfoRequest { SessionId = session, Action = 2 }).Result);
                    Assert.Equal("/mmcs/UpdateCommandSchedule action=2", receiver.StandardOutput.ReadLine());
                }
                finally
                {
                    receiver.Kill();
                }
            }
        }

        [Fact]
        public void AddedGroupIsReadBackFromTheTree()
        {
            Guid session = start("admin", "admin");
            var root = service.GetProjectorTree(new SessionRequest { SessionId = session }).Info;
            // AddGroup returns the new node's Guid, which is then looked up among the root's
            // direct children.
            var added = service.AddGroup(new AddGroupRequest { SessionId = session, ParentId = root.Node.Id, Name = "West wing", Memo1 = "" });
            Assert.Equal(ErrorId.ID_000_Success, added.Result);
            var tree = service.GetProjectorTree(new SessionRequest { SessionId = session }).Info;
            var group = tree.Sub_node.Single(n => n.Node.Id == added.guid);
            Assert.Equal("West wing", group.Node.Name);
            // The node read back must be a GroupInfo, not just any node with that name.
            Assert.IsType<GroupInfo>(group.Node);
        }
    }
}

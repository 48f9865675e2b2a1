using System;
using System.IO;
using System.Linq;
using PJAW.Activation;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using PJAW.UserList;
using Xunit;

// The main server's managers are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PJAW.Tests
{
    public class MainServerTests
    {
        /// <summary>
        /// This static field is initialised once, when the class is first used. Every fact in the
        /// class shares the server it starts.
        /// </summary>
        private static readonly AdvanceWarningInterface awi = start();

        private static AdvanceWarningInterface start()
        {
            // A new folder for each run keeps data from earlier runs out of the tree, the users
            // and the logs. The three folders are assigned and created before Program.Start is
            // called below.
            string dir = Path.Combine(Path.GetTempPath(), "pjaw-main-" + Guid.NewGuid());
            ApplicationInfo.DataFolderPath = Path.Combine(dir, "Data");
            ApplicationInfo.DefinitionsFileFolder = Path.Combine(dir, "Definitions");
            ApplicationInfo.InitSettingFileFolder = Path.Combine(dir, "InitSetting");
            Directory.CreateDirectory(ApplicationInfo.DataFolderPath);
            Directory.CreateDirectory(ApplicationInfo.DefinitionsFileFolder);
            // The backup has real content while the data file is 16 zero bytes. This lets
            // ZeroFilledDataFileIsRestoredFromItsBackup find start_test.xml in service_backup.zip
            // holding "<kept />".
            File.WriteAllText(Path.Combine(ApplicationInfo.DataFolderPath, "start_test.xml.bak"), "<kept />");
            File.WriteAllBytes(Path.Combine(ApplicationInfo.DataFolderPath, "start_test.xml"), new byte[16]);
            // The file has tab-separated lines for two models, the PjLink model and PJ-EWS, and a
            // LAMP command that fills _1552_MaxBrightness. The status test later expects that item
            // to read "1200".
            File.WriteAllText(Path.Combine(ApplicationInfo.DefinitionsFileFolder, "models.def"), "MODEL\t[" + PjLinkModel.ModelName + "]\tPjLink\t1.0\t1\t\nMODEL\t[PJ-EWS]\tEws\t1.0\t1\t\nCOMMAND\tLAMP\t_1552_MaxBrightness\tQuery\t\t\tLampHours\t1\n");
            return Program.Start();
        }

        /// <summary>
        /// This creates the group, attaches it under parentId, and asserts that both steps succeed,
        /// so a failure is reported at the call that caused it.
        /// </summary>
        private static GroupInfo addGroup(Guid parentId, string name)
        {
            GroupInfo group;
            Assert.Equal(ErrorId.Success, awi.CreateGroupInfo(name, "", false, out group));
            Assert.Equal(ErrorId.Success, awi.AddGroup(parentId, group));
            return group;
        }

        [Fact]
        public void TreeEditsAreSavedEncryptedAndReloaded()
        {
            var root = awi.GetProjectorTree();
            var hall = addGroup(root.Id, "Hall");
            var lobby = addGroup(root.Id, "Lobby");
            var spare = addGroup(root.Id, "Spare");
            // The device is imported into Hall and found below by its place in the tree. Hall must
            // then hold exactly this one device.
            Assert.Equal(ErrorId.Success, awi.ImportDevice(hall.Id, "127.0.0.10", "admin", "secret", "", PjLinkModel.ModelName, "PJ1", ClientSoftwareType.None));
            var pj = (DeviceInfoBase)awi.GetProjectorTree().Find(hall.Id).SubNodes.Single();
            Assert.Equal(ModelDefinitionType.PjLink, pj.ModelType);
            // A second import with the same IP address is refused, even with another name in the
            // same group.
            Assert.Equal(ErrorId.ErrorAlreadyExistsIpAddress, awi.ImportDevice(hall.Id, "127.0.0.10", "admin", "secret", "", PjLinkModel.ModelName, "PJ2", ClientSoftwareType.None));

            Assert.Equal(ErrorId.Success, awi.ChangeGroup(lobby.Id, new GroupInfo("Foyer", "north", false)));
            // A copy is edited and handed to ChangeProjector, so the rename comes from the call
            // and not from editing the tree's own object.
            var renamed = (DeviceInfoBase)pj.Clone();
            renamed.Name = "Stage left";
            Assert.Equal(ErrorId.Success, awi.ChangeProjector(pj.Id, renamed));
            Assert.Equal(ErrorId.Success, awi.MoveInfo(lobby.Id, pj.Id));
            // MoveInfo takes the destination first and the moved item second, as the call above
            // shows. This call tries to move the root into Hall and is refused.
            Assert.Equal(ErrorId.ErrorCanNotMove, awi.MoveInfo(hall.Id, root.Id));
            Assert.Equal(ErrorId.Success, awi.DeleteInfo(spare.Id));
            Assert.Equal(ErrorId.ErrorCanNotDelete, awi.DeleteInfo(root.Id));
            Assert.DoesNotContain("secret", File.ReadAllText(ApplicationInfo.ProjectorTreeFile));

            // This rereads the tree from its file, so each assertion below checks what was saved,
            // not what stayed in memory.
            Assert.Equal(ErrorId.Success, awi.LoadProjectorTree());
            var tree = awi.GetProjectorTree();
            Assert.Null(tree.Find(spare.Id));
            Assert.Empty(tree.Find(hall.Id).SubNodes);
            var foyer = tree.Find(lobby.Id);
            Assert.Equal("Foyer", foyer.Name);
            var moved = (DeviceInfoBase)foyer.SubNodes.Single();
            Assert.Equal(pj.Id, moved.Id);
            Assert.Equal("Stage left", moved.Name);
            Assert.Equal("secret", moved.Password);
        }

        /// <summary>
        /// This polls every 100 ms, up to 100 times, about 10 s in all. On timeout it returns
        /// without failing, and the next assertion reports the problem.
        /// </summary>
        private static void waitWhileCommunicating(Guid deviceId)
        {
            bool busy = true;
            for (int i = 0; i < 100 && busy; i++)
            {
                System.Threading.Thread.Sleep(100);
                awi.IsCommunicateDevice(deviceId, out busy);
            }
        }

        [Fact]
        public void UpdateReadsTheProjectorsStateAndErrorsAndPowerOnChangesIt()
        {
            // The stub projector is given a fixed port list and model name. The pause below gives
            // it time to open its ports before the import.
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/projector.py")) + "\" 14352 \"\" PJ-EWS 18081 11024") { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["PJ_ERST"] = "020000";
            info.EnvironmentVariables["PJ_SERIAL"] = "SN-TEST";
            using (var projector = System.Diagnostics.Process.Start(info))
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    var root = awi.GetProjectorTree();
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(root.Id, "127.0.0.1", "admin", "", "", "PJ-EWS", "PJ-L", ClientSoftwareType.None));
                    var pj = (DeviceInfoBase)awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.1");

                    // The update runs in the background. Afterwards the assertions read the fields
                    // of pj, the object that GetProjectorTree returned, once communication has
                    // stopped.
                    Assert.Equal(ErrorId.Success, awi.UpdateStatusAll());
                    waitWhileCommunicating(pj.Id);
                    Assert.Equal(ProjectorConnectStatus.OK, pj.ConnectStatus);
                    Assert.Equal(ModelDefinitionType.Ews, pj.ModelType);
                    Assert.Equal("SN-TEST", pj.SerialNumber);
                    Assert.Equal(ProjectorPowerStatus.Standby, pj.PowerStatus);
                    // The same value shows up as an int under _200_LampTotalTime1 and as the
                    // string "1200" under _1552_MaxBrightness, which comes from the LAMP command
                    // defined in models.def.
                    Assert.Equal(1200, pj.GetData(InternalDataId._200_LampTotalTime1).Value);
                    Assert.Equal("1200", pj.GetData(InternalDataId._1552_MaxBrightness).Value);
                    var error = pj.Status.List.Single();
                    Assert.Equal(ErrorType.Error, error.Type);
                    Assert.Equal("ERST_LAMP", error.DetailMessageId);
                    Assert.Equal(ErrorId.Success, awi.LoadErrorLog());
                    // After reloading the log, exactly one unrecovered entry must exist for this
                    // device, and it carries the same detail id as the device's status.
                    var logged = Controller.ErrorLogManager.Instance.Entries.Single(entry => entry.DeviceId == pj.Id && !entry.Recovered);
                    Assert.Equal("ERST_LAMP", logged.Status.DetailMessageId);
                    Assert.Contains(awi.GetErrorOccurDeviceList().Keys, d => d.Id == pj.Id);
                    Assert.DoesNotContain(awi.GetWarningOccurDeviceList().Keys, d => d.Id == pj.Id);
                    Assert.Equal(ErrorId.Success, awi.SetReadStatus(logged.Id, Controller.ErrorReadInfo.Status.Read));
                    // An unknown log entry id gives AW_WEB_ERROR_NOT_FOUND rather than Success.
                    Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, awi.SetReadStatus(Guid.NewGuid(), Controller.ErrorReadInfo.Status.Read));
                    // The log is reloaded so that the read flag is checked as it was stored.
                    awi.LoadErrorLog();
                    Assert.True(Controller.ErrorLogManager.Instance.Entries.Single(entry => entry.Id == logged.Id).IsRead);

                    Guid requestId;
                    // The control request only returns an id. GetResult stays null until the
                    // request has finished, so the loop waits up to 10 s.
                    Assert.Equal(ErrorId.Success, awi.RequestDeviceControl(new System.Collections.Generic.List<Control.ControlRequestData> { new Control.ControlRequestData { TargetId = pj.Id, Control = "PowerOn" } }, out requestId));
                    for (int i = 0; i < 100 && Control.DeviceControlManager.Instance.GetResult(requestId) == null; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(ErrorId.Success, Control.DeviceControlManager.Instance.GetResult(requestId).Single().Result);
                    awi.UpdateStatus(pj.Id);
                    waitWhileCommunicating(pj.Id);
                    Assert.Equal(ProjectorPowerStatus.PowerOn, pj.PowerStatus);

                    // A model mismatch with a no-signal control mode makes the update mute the picture.
                    pj.Setting.NoSignalControl = SignalControlMode.Shutter;
                    // The status is added by hand, with no device involved. It carries both
                    // ModelNotMatched and UnknownFirmware.
                    pj.Status.List.Add(new ErrorStatus(ErrorType.ModelNotMatched | ErrorType.UnknownFirmware, "MISMATCH"));
                    awi.UpdateStatus(pj.Id);
                    // The first update adds an NSC0001 status of type PartialDifferentProjector. A
                    // second update is then needed before the AV mute state reads On.
                    for (int i = 0; i < 50 && !pj.Status.List.Exists(e => e.DetailMessageId == "NSC0001"); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Contains(pj.Status.List, e => e.DetailMessageId == "NSC0001" && e.Type == ErrorType.PartialDifferentProjector);
                    awi.UpdateStatus(pj.Id);
                    waitWhileCommunicating(pj.Id);
                    Assert.Equal(ProjectorAvMuteStatus.On, pj.AvMuteStatus);

                    Assert.Equal(ErrorId.Success, awi.RemotePreviewGetImage(pj.Id));
                    string picture = Controller.RemotePreviewImageDefinition.GetNowImageFilePath(pj.Id);
                    for (int i = 0; i < 50 && !File.Exists(picture); i++)
                        System.Threading.Thread.Sleep(100);
                    // The picture must begin with the JPEG start-of-image marker.
                    Assert.Equal(new byte[] { 0xff, 0xd8 }, File.ReadAllBytes(picture).Take(2));
                    awi.DeleteInfo(pj.Id);
                }
                finally
                {
                    projector.Kill();
                }
            }
        }

        [Fact]
        public void ErrorsFoundByTheUpdateAreMailedAndTrappedUnlessProhibited()
        {
            // The configuration sends mail to the SMTP stub on port 12525 and traps to the
            // receiver on port 11162. ERST_FAN is on the prohibition list.
            var config = awi.GetConfiguration();
            config.Mail = new Configuration.MailConfig { SmtpServer = "127.0.0.1", SmtpPort = 12525, From = "pjaw@localhost", To = "admin@localhost" };
            config.Snmp = new Configuration.SnmpConfig { TrapAddress = "127.0.0.1", TrapPort = 11162 };
            config.Notify = new Configuration.NotifyConfig { Mail = true, Snmp = true };
            config.ProhibitionNotificationIds = new System.Collections.Generic.List<string> { "ERST_FAN" };
            // SaveConfiguration reports success as AW_EWS4_ERROR_SUCCESS, not as ErrorId.Success.
            Assert.Equal(ErrorId.AW_EWS4_ERROR_SUCCESS, awi.SaveConfiguration(config));
            // The in-memory configuration is replaced by an empty one first, so the port 12525
            // read back below can only come from the saved file.
            Configuration.ConfigManager.Instance.AdvanceWarningConfig = new Configuration.AdvanceWarningConfig();
            Assert.Equal(ErrorId.Success, awi.LoadConfiguration());
            Assert.Equal(12525, awi.GetConfiguration().Mail.SmtpPort);

            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/projector.py")) + "\" 14352 \"\" PJ-L") { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["PJ_ERST"] = "220000";
            // The stub projector reports the value "220000" for PJ_ERST. The test expects the
            // update to find two statuses on the device.
            using (var projector = System.Diagnostics.Process.Start(info))
            using (var smtp = WebServiceTests.Stub("smtp_sink.py", "12525"))
            using (var traps = WebServiceTests.Stub("snmp_trap_receiver.py", "11162"))
            {
                DeviceInfoBase pj = null;
                try
                {
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(awi.GetProjectorTree().Id, "127.0.0.1", "admin", "", "", PjLinkModel.ModelName, "PJ-L", ClientSoftwareType.None));
                    pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.1");
                    awi.UpdateStatus(pj.Id);
                    waitWhileCommunicating(pj.Id);
                    Assert.Equal(2, pj.Status.List.Count);
                    // ReadLine blocks until the stub prints a line. Any wait here is therefore
                    // bounded only by the stubs, not by a loop.
                    Assert.StartsWith("MAIL pjaw@localhost -> admin@localhost: [PJAW] ", smtp.StandardOutput.ReadLine());
                    Assert.EndsWith("Error ERST_LAMP", smtp.StandardOutput.ReadLine());
                    Assert.EndsWith("Error ERST_LAMP", traps.StandardOutput.ReadLine());
                    System.Collections.Generic.List<Controller.NotificationMailContent> mails;
                    // The mail the server keeps for the device must have the same ending as the
                    // one the SMTP stub received.
                    Assert.Equal(ErrorId.Success, awi.GetNotificationMailList(pj, out mails));
                    Assert.EndsWith("Error ERST_LAMP", mails.Single().Body);
                }
                finally
                {
                    if (pj != null)
                        awi.DeleteInfo(pj.Id);
                    // Notification is switched off again in finally, so later tests that raise
                    // errors send no mail or traps.
                    config.Notify = new Configuration.NotifyConfig();
                    awi.SaveConfiguration(config);
                    projector.Kill();
                    smtp.Kill();
                    traps.Kill();
                }
            }
        }

        [Fact]
        public void SosNoticeFromARegisteredDeviceIsLoggedAndOthersAreIgnored()
        {
            // No stub projector runs here. The device only has to be registered so the notices
            // sent below can be matched to it.
            Assert.Equal(ErrorId.Success, awi.ImportDevice(awi.GetProjectorTree().Id, "127.0.0.1", "admin", "", "", PjLinkModel.ModelName, "PJ-SOS", ClientSoftwareType.None));
            var pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.1");
            try
            {
                using (var device = new System.Net.Sockets.UdpClient())
                {
                    // Three notices go by UDP to port 14353. The test expects exactly one SosError
                    // status afterwards: SOS0001, with procedure id SOS0001_PROC. notice.Length
                    // works as a byte count because these strings are ASCII.
                    foreach (var notice in new[] { "Warning SOS0001", "SosError OTHER", "SosError SOS0001 SOS0001_PROC" })
                        device.Send(System.Text.Encoding.UTF8.GetBytes(notice), notice.Length, "127.0.0.1", 14353);
                }
                // The loop waits up to 5 s for the notice to be processed.
                for (int i = 0; i < 50 && !pj.Status.List.Exists(e => e.Type == ErrorType.SosError); i++)
                    System.Threading.Thread.Sleep(100);
                var sos = pj.Status.List.Single(e => e.Type == ErrorType.SosError);
                Assert.Equal("SOS0001", sos.DetailMessageId);
                Assert.Equal(new[] { "SOS0001_PROC" }, sos.ProcedureMessageId);
                Assert.Contains(Controller.ErrorLogManager.Instance.Entries, e => e.DeviceId == pj.Id && e.Status.Equals(sos));
            }
            finally
            {
                awi.DeleteInfo(pj.Id);
            }
        }

        [Fact]
        public void RunTimeOverItsLimitWarnsUntilItIsReset()
        {
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/projector.py")) + "\" 14352 \"\" PJ-EWS 18081 11024") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var projector = System.Diagnostics.Process.Start(info))
            {
                DeviceInfoBase pj = null;
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(awi.GetProjectorTree().Id, "127.0.0.1", "admin", "", "", "PJ-EWS", "PJ-M", ClientSoftwareType.None));
                    pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.1");
                    // A threshold of 1000 hours is set for the run-time part. The stub reports
                    // 1200 hours, so after the update the part is over its limit and a
                    // MAINTENANCE_SetRunTime status appears.
                    Assert.Equal(ErrorId.Success, awi.SetMaintenanceSetting(pj.Id, new System.Collections.Generic.List<PartsMaintenanceSetting> { new PartsMaintenanceSetting { PartsDefId = PreWarningPartsData.SetRunTimePartsDefId, Threshold = 1000 } }));
                    awi.UpdateStatus(pj.Id);
                    waitWhileCommunicating(pj.Id);
                    var runTime = pj.PreWarningPartsDataList.Single();
                    Assert.Equal(1200, runTime.TotalUseHour);
                    Assert.Contains(pj.Status.List, e => e.DetailMessageId == "MAINTENANCE_SetRunTime");

                    // The reset alone sets the hours since reset to 0 and removes the warning,
                    // with no further update.
                    Assert.Equal(ErrorId.Success, awi.ResetPartsUsedTime(pj.Id, PreWarningPartsData.SetRunTimePartsDefId));
                    Assert.Equal(0, pj.PreWarningPartsDataList.Single().UseHourSinceReset);
                    Assert.DoesNotContain(pj.Status.List, e => e.DetailMessageId == "MAINTENANCE_SetRunTime");
                    Controller.MaintenanceSetting setting;
                    // The conditional yields 0 when the read fails, so a failed read shows up as a
                    // wrong value instead of a null reference.
                    Assert.Equal(1000, awi.GetMaintenanceSetting(pj.Id, out setting) == ErrorId.Success ? setting.Parts.Single().Threshold : 0);
                    Assert.Equal(ErrorId.ErrorNotFoundProjector, awi.GetMaintenanceSetting(Guid.NewGuid(), out setting));
                }
                finally
                {
                    if (pj != null)
                        awi.DeleteInfo(pj.Id);
                    projector.Kill();
                }
            }
        }

        [Fact]
        public void CameraImageIsSavedAndAWrongAccountFailsItsTest()
        {
            // The camera stub listens on 18080 and accepts the account cam / secret.
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/network_camera.py")) + "\" 18080 cam secret") { UseShellExecute = false };
            using (var camera = System.Diagnostics.Process.Start(info))
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    var root = awi.GetProjectorTree();
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(root.Id, "127.0.0.20", "", "", "", PjLinkModel.ModelName, "PJ-C", ClientSoftwareType.None));
                    var pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.20");
                    var cam = new NetworkCameraInfo("127.0.0.1", "cam", "secret", null);
                    Assert.Equal(ErrorId.Success, awi.AddNetworkCamera(pj.Id, cam));
                    // One camera may have a DIO setting (MaxDeviceIOConnector of the tests' .config).
                    Assert.Equal(ErrorId.Success, awi.AddNetworkCamera(pj.Id, new NetworkCameraInfo("127.0.0.2", "cam", "secret", new DioSetting())));
                    // A second camera with a DIO setting is refused because the limit has been
                    // reached.
                    Assert.Equal(ErrorId.ErrorMaxDeviceIOConnector, awi.AddNetworkCamera(pj.Id, new NetworkCameraInfo("127.0.0.3", "cam", "secret", new DioSetting())));
                    // Nor may a camera without one be given one, and the refused setting is not kept.
                    Assert.Equal(ErrorId.ErrorMaxDeviceIOConnector, awi.ChangeDioSetting(pj.Id, cam.Id, new DioSetting()));
                    // Changing the whole camera entry to include a DIO setting is refused the same
                    // way.
                    Assert.Equal(ErrorId.ErrorMaxDeviceIOConnector, awi.ChangeNetworkCameraInfo(pj.Id, new NetworkCameraInfo("127.0.0.1", "cam", "secret", new DioSetting(), cam.Id)));
                    // Reading the camera back from the tree confirms that neither refused call
                    // left a DioSetting on it.
                    Assert.Null(((NetworkCameraInfo)awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.Id == pj.Id).AroundDeviceInfos.FindDevice(cam.Id)).DioSetting);

                    Assert.Equal(ErrorId.Success, awi.NetworkCameraGetImage(pj.Id, cam.Id));
                    string image = Controller.NetworkCameraImageDefinition.GetNowImageFilePath(cam.Id);
                    for (int i = 0; i < 50 && !File.Exists(image); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(new byte[] { 0xff, 0xd8 }, File.ReadAllBytes(image).Take(2));

                    // The connection test reports its result through the event, not the return
                    // value. Success from the call only means the test has started. The handler is
                    // removed afterwards because awi is shared with later tests.
                    var finished = new System.Threading.ManualResetEvent(false);
                    ErrorId result = ErrorId.Success;
                    NetworkCameraTestConnectionFinishedEventHandler handler = (s, e) => { result = e.Result; finished.Set(); };
                    awi.NetworkCameraTestConnectionFinished += handler;
                    Assert.Equal(ErrorId.Success, awi.NetworkCameraTestConnection(pj.Id, new NetworkCameraInfo("127.0.0.1", "cam", "wrong", null, cam.Id)));
                    Assert.True(finished.WaitOne(10000));
                    awi.NetworkCameraTestConnectionFinished -= handler;
                    Assert.Equal(ErrorId.ErrorConnectDevice, result);

                    // Deleting the device also removes the folder that held the camera's images.
                    Assert.Equal(ErrorId.Success, awi.DeleteInfo(pj.Id));
                    Assert.False(Directory.Exists(Controller.NetworkCameraImageDefinition.GetFolderPath(cam.Id)));
                }
                finally
                {
                    camera.Kill();
                }
            }
        }

        [Fact]
        public void CameraDetectionOfTheUpdateIsReadBackAndFoundInItsHistory()
        {
            // CAMERA_DIO is set so the camera stub reports a DIO detection. The projector stub is
            // started next to it for the update.
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/network_camera.py")) + "\" 18080") { UseShellExecute = false };
            info.EnvironmentVariables["CAMERA_DIO"] = "1";
            using (var camera = System.Diagnostics.Process.Start(info))
            using (var projector = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/projector.py")) + "\" 14352") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(awi.GetProjectorTree().Id, "127.0.0.1", "", "", "", PjLinkModel.ModelName, "PJ-DIO", ClientSoftwareType.None));
                    var pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.1");
                    var cam = new NetworkCameraInfo("127.0.0.1", "", "", new DioSetting());
                    Assert.Equal(ErrorId.Success, awi.AddNetworkCamera(pj.Id, cam));
                    Controller.DioResult result = null;
                    awi.UpdateStatus(pj.Id);
                    // GetDioResult is polled for up to 10 s until the update has stored a result
                    // for this camera.
                    for (int i = 0; i < 100 && awi.GetDioResult(pj.Id, cam.Id, out result) != ErrorId.AW_EWS4_ERROR_SUCCESS; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(result.IsDetected);
                    Controller.DioResult popup, history;
                    Assert.Equal(ErrorId.AW_EWS4_ERROR_SUCCESS, awi.GetDioPopupResultHistory(result.Id, out popup));
                    Assert.Equal(ErrorId.AW_EWS4_ERROR_SUCCESS, awi.GetDioResultHistory(result.Id, out history));
                    Assert.Equal(result.Time, history.Time);
                    // A camera id that is not registered gives AW_WEB_ERROR_NOT_FOUND.
                    Assert.Equal(ErrorId.AW_WEB_ERROR_NOT_FOUND, awi.GetDioResult(pj.Id, Guid.NewGuid(), out history));
                    Assert.Equal(ErrorId.Success, awi.DeleteInfo(pj.Id));
                    // Once the device is deleted, its DIO history is gone too.
                    Assert.Equal(ErrorId.AW_WEB_ERROR_HISTORY_NOT_FOUND, awi.GetDioResultHistory(result.Id, out history));
                }
                finally
                {
                    camera.Kill();
                    projector.Kill();
                }
            }
        }

        [Fact]
        public void ZeroFilledDataFileIsRestoredFromItsBackup()
        {
            // Here a zero-filled file and its backup are created while the server is running, and
            // the restore is asked for directly.
            string file = Path.Combine(ApplicationInfo.DataFolderPath, "restore_test.xml");
            File.WriteAllText(file + ".bak", "<kept />");
            File.WriteAllBytes(file, new byte[16]);
            Assert.Equal(ErrorId.Success, awi.ValidateAndRestoreAllFiles());
            Assert.Equal("<kept />", File.ReadAllText(file));
            // start_test.xml, zero-filled before Program.Start, must appear in service_backup.zip
            // with the content of its backup.
            using (var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(ApplicationInfo.DataFolderPath, "Backup", "service_backup.zip")))
            using (var start = new StreamReader(zip.GetEntry("start_test.xml").Open()))
                Assert.Equal("<kept />", start.ReadToEnd());
        }

        [Fact]
        public void SwitcherStatusIsReadAndAWrongPasswordFailsItsTest()
        {
            // The switcher stub listens on 11024, accepts admin / pw, and reports DL-TEST as its
            // serial number.
            var info = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/digital_link_switcher.py")) + "\" 11024 admin pw DL-TEST") { UseShellExecute = false };
            using (var switcherStub = System.Diagnostics.Process.Start(info))
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    var root = awi.GetProjectorTree();
                    Assert.Equal(ErrorId.Success, awi.ImportDevice(root.Id, "127.0.0.30", "", "", "", PjLinkModel.ModelName, "PJ-D", ClientSoftwareType.None));
                    var pj = awi.GetProjectorTree().SubNodes.OfType<DeviceInfoBase>().Single(d => d.IpAddress == "127.0.0.30");
                    var switcher = new DigitalLinkSwitcherInfo("127.0.0.1", "admin", "pw");
                    Assert.Equal(ErrorId.Success, awi.AddDigitalLinkSwitcher(pj.Id, switcher));
                    // The registered object is taken from the tree, so the status fields the
                    // update writes can be read from it.
                    var registered = (DigitalLinkSwitcherInfo)pj.AroundDeviceInfos.FindDevice(switcher.Id);

                    Assert.Equal(ErrorId.Success, awi.UpdateDigitalLinkStatus(pj.Id, switcher.Id));
                    // LastUpdateDate stays at its default until the status update has finished.
                    // The loop waits up to 5 s.
                    for (int i = 0; i < 50 && registered.LastUpdateDate == default(DateTime); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(ProjectorConnectStatus.OK, registered.ConnectStatus);
                    Assert.Equal("DL-TEST", registered.SerialNumber);

                    var finished = new System.Threading.ManualResetEvent(false);
                    ErrorId result = ErrorId.Success;
                    DigitalLinkSwitcherTestConnectionFinishedEventHandler handler = (s, e) => { result = e.Result; finished.Set(); };
                    awi.DigitalLinkSwitcherTestConnectionFinished += handler;
                    // The same switcher id with a wrong password must end with
                    // ErrorDevicePassword, delivered through the event.
                    Assert.Equal(ErrorId.Success, awi.DigitalLinkSwitcherTestConnection(pj.Id, new DigitalLinkSwitcherInfo("127.0.0.1", "admin", "wrong", switcher.Id)));
                    Assert.True(finished.WaitOne(10000));
                    awi.DigitalLinkSwitcherTestConnectionFinished -= handler;
                    Assert.Equal(ErrorId.ErrorDevicePassword, result);
                }
                finally
                {
                    switcherStub.Kill();
                }
            }
        }

        [Fact]
        public void PeriodicUpdateIsDelayedStoppedAndResumed()
        {
            string next;
            // The next run time comes back as a local time string in "yyyy/MM/dd HH:mm:ss" format.
            // The range of 29 to 31 minutes allows for the time the call takes.
            Assert.Equal(ErrorId.Success, awi.DelayUpdateStatus(30, out next));
            var when = DateTime.ParseExact(next, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(when, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(31));
            Assert.Equal(ErrorId.Success, awi.StopAndDelayUpdateStatus(5, out next));
            Assert.Equal(ErrorId.Success, awi.CancelDelayUpdateStatus());
            Assert.Equal(ErrorId.Success, awi.StopUpdateStatus());
        }

        /// <summary>
        /// Remaining time is the warning time minus the used time. For example, 400 - 120 gives
        /// 280, while 400 - 450 gives 0, not a negative number. Without a used time the item does
        /// not exist. Without a warning time the usage rate is not effective and the remaining time
        /// is 0.
        /// </summary>
        [Theory]
        [InlineData(null, null, false, false, 0)]
        [InlineData("120", null, true, false, 0)]
        [InlineData("120", "400", true, true, 280)]
        [InlineData("450", "400", true, true, 0)]
        public void FiltersRemainingTimeIsItsWarningTimeLessItsUsedTime(string used, string warning, bool exists, bool effective, double remaining)
        {
            var device = new ProjectorInfo("127.0.0.30", "", "", "");
            // Only the values that are not null are added, so the null rows check what happens
            // when the data is missing.
            foreach (var data in new[] { Tuple.Create(InternalDataId._51_FilterUsedTime, used), Tuple.Create(InternalDataId._65_FilterWarningTime, warning) }.Where(d => d.Item2 != null))
            {
                var item = ProjectorInternalData.Create(data.Item1, "FILTER");
                item.SetValue(data.Item2);
                device.InternalDataList.Add(item);
            }
            var calculator = new Controller.AdvanceWarning.Calculator.AcfCalculator();
            Assert.Equal(ErrorId.Success, calculator.Calculate(device, false));
            Assert.Equal(new object[] { exists, effective, remaining }, new object[] { calculator.IsExist, calculator.IsUsageRateEffective, calculator.RemainTime });
        }

        [Fact]
        public void TestConnectionToAClosedPortFails()
        {
            var finished = new System.Threading.ManualResetEvent(false);
            ErrorId result = ErrorId.Success;
            TestConnectionFinishedEventHandler handler = (s, e) => { result = e.Result; finished.Set(); };
            awi.TestConnectionFinished += handler;
            DeviceInfoBase device;
            Assert.Equal(ErrorId.Success, awi.TestConnection("127.0.0.3", "", "", "", out device));
            Assert.True(finished.WaitOne(10000));
            awi.TestConnectionFinished -= handler;
            Assert.Equal(ErrorId.ErrorConnectDevice, result);
        }

        [Fact]
        public void UsersArePersistedAndCheckedByPassword()
        {
            Assert.Equal(ErrorId.Success, awi.AddUser("operator", "pass1", UserAuth.General));
            // A repeated user name is refused even when the password and authority differ.
            Assert.Equal(ErrorId.ErrorAlreadyExistsUser, awi.AddUser("operator", "other", UserAuth.Admin));
            Assert.Equal(ErrorId.Success, awi.AddUser("chief", "pass2", UserAuth.Admin));
            // The list is reloaded so the checks below run against the stored users.
            Assert.Equal(ErrorId.Success, awi.LoadUserList());

            Assert.Equal(ErrorId.Success, awi.CheckUserPassword("operator", "pass1"));
            Assert.Equal(ErrorId.ErrorUserPassword, awi.CheckUserPassword("operator", "wrong"));
            Assert.Equal(ErrorId.ErrorUserPassword, awi.ChangeUserPassword("operator", "wrong", "pass3"));
            System.Collections.Generic.List<RegistUserInfo> list;
            // A General user gets only its own entry, while an Admin gets both users.
            awi.GetUserList("operator", UserAuth.General, out list);
            Assert.Equal(new[] { "operator" }, list.Select(u => u.UserName));
            awi.GetUserList("chief", UserAuth.Admin, out list);
            Assert.Equal(2, list.Count);

            Assert.Equal(ErrorId.Success, awi.DeleteUser("operator"));
            Assert.Equal(ErrorId.ErrorNotFoundUser, awi.CheckUserPassword("operator", "pass1"));
            // Deleting a user that is already gone gives ErrorNotFoundUser.
            Assert.Equal(ErrorId.ErrorNotFoundUser, awi.DeleteUser("operator"));
        }

        [Fact]
        public void LicenceSetupIsRefusedWithoutTheServersConsent()
        {
            int setupErrorId;
            // Both ways of setting up a licence are refused. Afterwards the status stays NONE and
            // there is no licence info.
            Assert.Equal(ErrorId.ErrorLicenseRefused, awi.SetupLicenseWithCode("ABCD-EFGH", "NORMAL", "20260101", "20361231", out setupErrorId));
            Assert.Equal(ErrorId.ErrorLicenseRefused, awi.SetupLicenseWithFile("licence file", out setupErrorId));
            Assert.Equal(LicenseType.NONE, awi.GetLicenseStatus());
            Assert.Null(awi.GetLicenseInfo());
        }
    }
}

namespace PJAW.Tests
{
    /// <summary>PJAW.exe started from its build folder with an empty Data folder, as README starts it.</summary>
    public sealed class MainServerProcess : IDisposable
    {
        private System.Diagnostics.Process _server;
        /// <summary>
        /// This is the build folder of PJAW.exe, found relative to the test binaries.
        /// </summary>
        private readonly string _dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../005_PJAW/bin/Debug/net48"));

        public MainServerProcess()
        {
            // The Data folder is deleted with everything in it, so the server starts with no
            // stored tree, users or logs.
            if (Directory.Exists(Path.Combine(_dir, "Data")))
                Directory.Delete(Path.Combine(_dir, "Data"), true);
            start();
        }

        private void start()
        {
            // The server runs under mono, with _dir as its working directory, the folder whose
            // Data was just cleared.
            var info = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(_dir, "PJAW.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = _dir };
            _server = System.Diagnostics.Process.Start(info);
            // Reading the first output line blocks until the server prints it, so the constructor
            // and Restart return only after start-up output has begun.
            FirstLine = _server.StandardOutput.ReadLine();
        }

        /// <summary>Stops PJAW.exe and starts it again on the same Data folder.</summary>
        public void Restart()
        {
            _server.Kill();
            // Waiting for the old process to exit keeps it from running at the same time as the
            // new one.
            _server.WaitForExit();
            start();
        }

        public string FirstLine { get; private set; }

        public void Dispose() => _server.Kill();
    }

    /// <summary>
    /// As a collection fixture, one PJAW.exe process is shared by every test class in the
    /// "PJAW.exe" collection.
    /// </summary>
    [CollectionDefinition("PJAW.exe")]
    public class MainServerCollection : ICollectionFixture<MainServerProcess> { }

    [Collection("PJAW.exe")]
    public class ProgramTests
    {
        private readonly MainServerProcess _server;

        public ProgramTests(MainServerProcess server) { _server = server; }

        [Fact]
        public void StartedServerAnswersRemotingCallsFromAnotherProcess()
        {
            Assert.StartsWith("PJAW started", _server.FirstLine);
            // The interface stays published while no client calls it (Mono drops an expired lease every 10 s).
            _server.Restart();
            // This sleep is longer than the 10 s interval in the comment above, so at least one
            // lease check has run before the first remote call.
            System.Threading.Thread.Sleep(12000);
            // The proxy points at TCP port 8787 with Program.ObjectUri. The calls below succeed
            // only if the object is still published.
            var remote = (AdvanceWarningInterface)Activator.GetObject(typeof(AdvanceWarningInterface), "tcp://127.0.0.1:8787/" + Program.ObjectUri);
            Assert.IsType<RootGroup>(remote.GetProjectorTree());
            Assert.Equal(LicenseType.NONE, remote.GetLicenseStatus());
        }
    }
}

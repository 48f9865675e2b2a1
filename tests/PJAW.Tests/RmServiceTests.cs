/*
 * These tests drive remote-maintenance commands as raw byte frames and read fields from the single
 * response at fixed offsets. Short commands use the "RMRQ" frame built by plain, and device
 * commands use the "RMQ2" frame built by deviceForm. The run helper replaces the static
 * CommandBase.Sender with a capture, so the response never leaves the process. Other tests start
 * Python stub servers, a stub projector or PJAWRmService.exe itself, and then check what those
 * processes print or what PJAW.exe reports afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PJAWRmService;
using PJAWRmService.AwsClientForRm;
using Xunit;

namespace PJAW.Tests
{
    // The remote-maintenance commands as PJAWRmService's Main joins them: CommandSimpleFactory makes
    // each message a command and Execute answers through CommandBase.Sender, against the started PJAW.exe.
    [Collection("PJAW.exe")]
    public class RmServiceTests
    {
        private const string LOCATION = "LOC-TEST";

        /// <summary>
        /// Taking the collection fixture ties every test here to the shared process that the
        /// collection starts.
        /// </summary>
        public RmServiceTests(MainServerProcess server) { }

        /// <summary>
        /// The body is a 40-byte location, a 4-byte command, a 4-byte number in machine byte order
        /// and then the data. The length field adds 12 for the tag, the length and the end marker.
        /// For example, RLOG with one 40-byte id has a body of 88, a length of 100, and the frame
        /// is 100 bytes.
        /// </summary>
        private static byte[] plain(string command, int number, byte[] data)
        {
            var body = Utility.StringToByte(40, "utf-8", LOCATION).Concat(Utility.StringToByte(4, "utf-8", command)).Concat(BitConverter.GetBytes(number)).Concat(data).ToArray();
            return Utility.StringToByte(4, "utf-8", "RMRQ").Concat(BitConverter.GetBytes(body.Length + 12)).Concat(body).Concat(Utility.StringToByte(4, "utf-8", "RQED")).ToArray();
        }

        /// <summary>
        /// The body is the location, the command, the count of ids, each id padded to 40 bytes and
        /// then an optional UTF-8 tail. After "RMQ2" come 8 zero bytes, so the length adds 20. For
        /// example, two ids and no tail give a body of 128 and a length of 148.
        /// </summary>
        private static byte[] deviceForm(string command, string[] ids, string tail = "")
        {
            var body = Utility.StringToByte(40, "utf-8", LOCATION).Concat(Utility.StringToByte(4, "utf-8", command)).Concat(BitConverter.GetBytes(ids.Length))
                .Concat(ids.SelectMany(i => Utility.StringToByte(40, "utf-8", i))).Concat(System.Text.Encoding.UTF8.GetBytes(tail)).ToArray();
            return Utility.StringToByte(4, "utf-8", "RMQ2").Concat(new byte[8]).Concat(BitConverter.GetBytes(body.Length + 20)).Concat(body).Concat(Utility.StringToByte(4, "utf-8", "RQED")).ToArray();
        }

        /// <summary>The one response of the message's command.</summary>
        private static byte[] run(byte[] message)
        {
            var sent = new List<byte[]>();
            // Sender is static, so this capture replaces any earlier one; Single then fails unless
            // the command answered exactly once.
            CommandBase.Sender = data => { sent.Add(data.Array); return Task.FromResult(0); };
            CommandSimpleFactory.Create(message, LOCATION, new AwsRemoteClientAdapter(), DateTime.Now, out _).Execute(message).Wait();
            return sent.Single();
        }

        private static int number(byte[] response, int offset) => BitConverter.ToInt32(response, offset);

        /// <summary>
        /// The response from the given offset is cut into 40-byte strings, and the last 4 bytes,
        /// the end marker, are left out. For example, a 152-byte response read from 68 gives
        /// (152-4-68)/40 = 2 entries.
        /// </summary>
        private static string[] entries(byte[] response, int from) =>
            Enumerable.Range(0, (response.Length - 4 - from) / 40).Select(i => Utility.ByteToString(40, from + i * 40, "utf-8", response)).ToArray();

        [Fact]
        public async Task ServiceAuthenticatesRunsRdatAndClosesWithTheServer()
        {
            // The stub's arguments give the same port, location and credentials as the ServerInfo
            // below, and RDAT after "--".
            using (var server = WebServiceTests.Stub("rm_server.py", "18791 " + LOCATION + " rmuser secret -- RDAT"))
            {
                server.StandardInput.Close();
                Assert.Equal("listening on 18791", server.StandardOutput.ReadLine());
                var run = PJAWRmService.Program.Run(new PJAWRmService.Config.ServerInfo { Url = "ws://127.0.0.1:18791/rm", LocationId = LOCATION, UserName = "rmuser", Password = "secret" });
                // Only the Run task itself passes Assert.Same, so a service that has not finished
                // within 30 seconds fails the test instead of hanging it.
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));
                // ReadToEnd follows the end of Run, so the stub's whole transcript is available
                // for the checks below.
                var output = server.StandardOutput.ReadToEnd();
                Assert.Contains("AUTH accepted", output);
                Assert.Contains("RMRS RDAT [0, 0]", output);
                Assert.Contains("ArrayOfDeviceSummaryListInfo", output);
                Assert.Contains("RMRS CLOS", output);
            }
        }

        [Fact]
        public void RegisteredProjectorIsControlledLoggedPreviewedAndRefusesAnUnsignedFirmwareTool()
        {
            var service = new AwsWebService.AwsWebService();
            var session = service.Start(new AwsWebService.Data.StartRequest { user = "admin", password = "admin" }).Info.SessionId;
            using (var projector = WebServiceTests.StartProjector())
            using (var firmware = WebServiceTests.Stub("firmware_server.py", "18792"))
            {
                var device = WebServiceTests.Register(service, session);
                try
                {
                    var id = device.Id.ToString();
                    // With one registered id and one string that is not a GUID, the two counts
                    // read as one success and one failure. Each entry is an id followed by ":0"
                    // for success or ":1" for failure.
                    var response = run(deviceForm("PWR1", new[] { id, "not-a-guid" }));
                    Assert.Equal(new[] { 1, 1 }, new[] { number(response, 60), number(response, 64) });
                    Assert.Equal(new[] { id + ":0", "not-a-guid:1" }, entries(response, 68));
                    // The stub projector prints the POWR command that it received.
                    Assert.Equal("POWR 1", projector.StandardOutput.ReadLine());

                    // A command string that is no control reaches the device as an unknown control.
                    Assert.Equal(new[] { id + ":1" }, entries(run(deviceForm("XXXX", new[] { id })), 68));

                    var log = run(plain("RLOG", 1, Utility.StringToByte(40, "utf-8", id)));
                    Assert.Equal(new[] { 1, 0 }, new[] { number(log, 52), number(log, 56) });
                    // The fetched log must appear as exactly one zip file named with the device id
                    // in the DeviceLog data folder.
                    Assert.Single(Directory.GetFiles(Path.Combine(ApplicationInfo.DataFolderPath, "DeviceLog"), id + "_*.zip"));

                    var other = Guid.NewGuid().ToString();
                    // Here the number 2 is the count of ids in the data, and a freshly made GUID
                    // that was never registered fails.
                    Assert.Equal(new[] { id + ":0", other + ":1" }, entries(run(plain("PRV1", 2, Utility.StringToByte(40, "utf-8", id).Concat(Utility.StringToByte(40, "utf-8", other)).ToArray())), 60));

                    var update = run(deviceForm("UPFM", new[] { id }, "http://127.0.0.1:18792/fw/tool.zip\0"));
                    // The tool served without a signature is refused: zero successes and one
                    // failure.
                    Assert.Equal(new[] { 0, 1 }, new[] { number(update, 60), number(update, 64) });

                    // A tool signed with a certificate of its own is refused as well.
                    string signed = Path.Combine(Path.GetTempPath(), "pjaw-signed-" + Guid.NewGuid() + ".exe");
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PJAW.Resource.dll"), signed);
                    // makecert, cert2spc and signcode run in turn through sh to sign a copy of a
                    // DLL with a new self-made certificate. The exit code is not checked.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sh", string.Format("-c \"makecert -r -n CN=Self -sv {0}.pvk {0}.cer && cert2spc {0}.cer {0}.spc && signcode -spc {0}.spc -v {0}.pvk {0}\"", signed))
                        { UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
                    using (var selfSigned = WebServiceTests.Stub("firmware_server.py", "18793 " + signed))
                    {
                        update = run(deviceForm("UPFM", new[] { id }, "http://127.0.0.1:18793/fw/signed.zip\0"));
                        // The second stub is killed before the using block disposes it, so its
                        // process ends before the result is checked.
                        selfSigned.Kill();
                    }
                    Assert.Equal(new[] { 0, 1 }, new[] { number(update, 60), number(update, 64) });
                }
                finally
                {
                    // The finally block deletes the registered device and kills both stubs, so the
                    // other tests do not find this projector still registered.
                    service.Delete(new AwsWebService.Data.ProjectorRequest { SessionId = session, id = device.Id });
                    projector.Kill();
                    firmware.Kill();
                }
            }
        }

        [Fact]
        public void SettingChangeSavesTheKeepAliveAndRefusesMoreThanOneTarget()
        {
            // The 8-byte setting is "KPAL0030", and it is stored as the keep-alive interval "30".
            var response = run(plain("STCH", 1, Utility.StringToByte(8, "utf-8", "KPAL0030")));
            Assert.Equal(0, number(response, 56));
            Assert.Equal("30", new PJAWRmConfigAccessor.SettingRepository().GetData(true).KeepAliveInterval);
            // A request with number 2, meaning two targets, is refused, and the saved interval
            // stays "30".
            Assert.Equal(1, number(run(plain("STCH", 2, Utility.StringToByte(8, "utf-8", "KPAL0040"))), 56));
            Assert.Equal("30", new PJAWRmConfigAccessor.SettingRepository().GetData(true).KeepAliveInterval);
        }

        [Fact]
        public void StartedServiceSetsTheMmcsIntervalOfPjawExeWithoutAnInterfaceOfItsOwn()
        {
            // The path leads from the test output to the service's own build folder. Deleting its
            // log first means the final check reads only this run.
            string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../006_PJAWRmService/bin/Debug/net48"));
            File.Delete(Path.Combine(dir, "PJAW.log"));
            // The quotes keep "STCH MMCS0045" together as one argument for the stub.
            using (var server = WebServiceTests.Stub("rm_server.py", "8791 LOCATION-0001 rmuser rmpassword -- \"STCH MMCS0045\""))
            using (var service = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(dir, "PJAWRmService.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir }))
            {
                server.StandardInput.Close();
                // The service must exit by itself within 30 seconds once the stub's session ends.
                Assert.True(service.WaitForExit(30000));
                Assert.Contains("RMRS STCH", server.StandardOutput.ReadToEnd());
            }
            // The interval is read back from PJAW.exe over TCP remoting: "0045" arrives as 45.
            var remote = (AdvanceWarningInterface)Activator.GetObject(typeof(AdvanceWarningInterface), "tcp://127.0.0.1:8787/" + Program.ObjectUri);
            Assert.Equal(45u, remote.GetConfiguration().General.MmcsInterval);
            // The log must not show that the service built an interface object of its own.
            Assert.DoesNotContain("AwInterface has been constructed", File.ReadAllText(Path.Combine(dir, "PJAW.log")));
        }

        [Fact]
        public void CalibrationCommandsSucceedAndEachPostedResultIsSentOnce()
        {
            using (var tool = WebServiceTests.Stub("cuk_service.py", "8794 -- Hall"))
            {
                try
                {
                    var sent = new List<byte[]>();
                    // The lock keeps the list whole if results are posted from other threads while
                    // the test reads it.
                    CommandBase.Sender = data => { lock (sent) sent.Add(data.Array); return Task.FromResult(0); };
                    GatewayDataSendProcFactory.LocationId = LOCATION;
                    for (int n = 1; n <= 2; n++)
                    {
                        var message = plain("SGCK", n, System.Text.Encoding.UTF8.GetBytes("Hall:2"));
                        CommandSimpleFactory.Create(message, LOCATION, new AwsRemoteClientAdapter(), DateTime.Now, out _).Execute(message).Wait();
                        // Both runs of the command, numbered 1 and 2, answer one success and no
                        // failure.
                        Assert.Equal(new[] { 1, 0 }, new[] { number(sent.Last(), 52), number(sent.Last(), 56) });
                    }

                    var service = new AwsWebService.AwsWebService();
                    var session = service.Start(new AwsWebService.Data.StartRequest { user = "admin", password = "admin" }).Info.SessionId;
                    foreach (string project in new[] { "Hall", "Lobby" })
                    {
                        int count = sent.Count;
                        service.SetGeoCukAdjustResult(new AwsWebService.Data.SetGeoCukAdjustmentResultRequest { SessionId = session, Response = new RemoteInterface.Data.GeoCukAdjustResult { ProjectName = project, Result = "OK" } });
                        // The result is sent asynchronously, so the sleep gives it time before the
                        // count is checked. Each posting, for "Hall" and for "Lobby" alike, must
                        // add exactly one message.
                        System.Threading.Thread.Sleep(2500);
                        Assert.Equal(count + 1, sent.Count);
                        Assert.Contains("<ProjectName>" + project + "</ProjectName>", System.Text.Encoding.UTF8.GetString(sent.Last()));
                    }
                }
                finally
                {
                    tool.Kill();
                }
            }
        }

        [Fact]
        public void ScheduleUpdateIsNoticedWithTheKeptSchedules()
        {
            // Before any schedule is kept, UPSC answers failure.
            Assert.Equal(1, number(run(plain("UPSC", 3, new byte[0])), 52));
            using (var receiver = WebServiceTests.Stub("notice_receiver.py", "8795"))
            {
                try
                {
                    // Lines that the receiver prints before the notice are read and not checked.
                    receiver.StandardOutput.ReadLine();
                    var service = new AwsWebService.AwsWebService();
                    var session = service.Start(new AwsWebService.Data.StartRequest { user = "admin", password = "admin" }).Info.SessionId;
                    service.SetMmcsCommandScheduleInfo(new AwsWebService.Data.SetMmcsCommandScheduleInfoRequest { SessionId = session, Info = new List<RemoteInterface.Data.CommandListScheduleInfo> { new RemoteInterface.Data.CommandListScheduleInfo { Id = "S2", Command = "PWR0", Time = new DateTime(2027, 1, 4, 22, 0, 0) } } });
                    receiver.StandardOutput.ReadLine();
                    receiver.StandardOutput.ReadLine();
                    Assert.Equal(0, number(run(plain("UPSC", 3, new byte[0])), 52));
                    // The notice names action 3 and lists the kept schedule S2 with its time in
                    // ISO form.
                    Assert.Equal("/mmcs/UpdateCommandSchedule action=3 | schedule=S2,PWR0,2027-01-04T22:00:00,", receiver.StandardOutput.ReadLine());
                }
                finally
                {
                    receiver.Kill();
                }
            }
        }

        [Fact]
        public void UnknownCalibrationTypeAndRefusedLicenceAnswerFailure()
        {
            // The unknown calibration type fails, and its 9-byte "project:2" text is echoed back
            // at offset 60.
            var cuk = run(plain("SGCK", 3, System.Text.Encoding.UTF8.GetBytes("project:2")));
            Assert.Equal(new[] { 0, 1 }, new[] { number(cuk, 52), number(cuk, 56) });
            Assert.Equal("project:2", Utility.ByteToString(9, 60, "utf-8", cuk));
            // A licence file is refused with failure.
            Assert.Equal(1, number(run(plain("UPLM", 0, System.Text.Encoding.UTF8.GetBytes("licence file"))), 52));
        }
    }
}

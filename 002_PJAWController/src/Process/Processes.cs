/*
 * The processes that talk to projectors, network cameras, DIGITAL LINK switchers and the
 * geometry calibration service, and the queues that run them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PJAW.Definition;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using Privatra.Comm.Projector;
using Privatra.Comm.Projector.NtControl;
using Privatra.Comm.Projector.PjLink;

namespace PJAW.Controller.Process.PjCommunicate
{
    public enum CommProcessType { ManualUpdate, TestConnection, GetImage }

    public class PjCommunicateManager : CommunicateManagerBase<PjCommunicateManager> { }

    /// <summary>Reads a device's state over PJLink (port PjLinkPort of the .config) into the device.</summary>
    public class UpdateInfoProcess : CommunicateProcessBase
    {
        private static readonly string[] ERST_PARTS = { "FAN", "LAMP", "TEMPERATURE", "COVER", "FILTER", "OTHER" };

        /// <summary>The message id of each ERST part whose model names no message of its own.</summary>
        public static IEnumerable<string> ErstMessageIds => ERST_PARTS.Select(p => "ERST_" + p);

        public UpdateInfoProcess(DeviceInfoBase projector, CommProcessType processType) { Projector = projector; ProcessType = processType; }
        public DeviceInfoBase Projector { get; }
        public CommProcessType ProcessType { get; }
        public override Guid DeviceId => Projector.Id;

        protected PjLinkClient Client { get; private set; }

        protected override ErrorId Execute()
        {
            using (Client = new PjLinkClient())
            {
                CommResult result = Client.Connect(Projector.IpAddress, AppConfigManager.Instance.Config.PjLinkPort, Projector.PJLinkPassword);
                if (result == CommResult.Success)
                    result = Communicate();
                lock (Projector)
                {
                    Projector.Status.ConnectStatus = result == CommResult.Success ? ProjectorConnectStatus.OK : ProjectorConnectStatus.NG;
                    if (result != CommResult.Success)
                        Projector.SetConnectWarning();
                }
                if (result != CommResult.Success)
                    Logger.Instance.WriteWarningTrace(string.Format("{0} of {1} ({2}) failed.", GetType().Name, Projector.Name, Projector.IpAddress), result);
                if (result != CommResult.Success)
                    return result == CommResult.PasswordError ? ErrorId.ErrorDevicePassword : ErrorId.ErrorConnectDevice;
            }
            Projector.RaiseUpdateFinished(this);
            return ErrorId.Success;
        }

        /// <summary>Asks a PJLink query; null when the device has no answer for it.</summary>
        protected string Query(string command, ref CommResult result)
        {
            ResultCode code;
            string value;
            if (result == CommResult.Success)
                result = Client.Send(command, "?", out code, out value);
            else
                return null;
            return code == ResultCode.Ok ? value : null;
        }

        protected virtual CommResult Communicate()
        {
            CommResult result = CommResult.Success;
            string power = Query("POWR", ref result), avMute = Query("AVMT", ref result), lamp = Query("LAMP", ref result), errors = Query("ERST", ref result);
            if (result != CommResult.Success)
                return result;
            var reported = new List<ErrorStatus>();
            lock (Projector)
            {
                if (power != null)
                    Projector.Status.PowerStatus = power == "1" ? ProjectorPowerStatus.PowerOn : power == "2" ? ProjectorPowerStatus.Cooling : power == "3" ? ProjectorPowerStatus.WarmUp : ProjectorPowerStatus.Standby;
                if (avMute != null)
                    Projector.AvMuteStatus = avMute.EndsWith("1") ? ProjectorAvMuteStatus.On : ProjectorAvMuteStatus.Off;
                setLamps(lamp);
                for (int i = 0; errors != null && i < errors.Length && i < ERST_PARTS.Length; i++)
                {
                    if (errors[i] != '1' && errors[i] != '2')
                        continue;
                    // The model's RESPONSE records name the message of a single reported part, e.g. "200000".
                    string pattern = new string('0', i) + errors[i] + new string('0', ERST_PARTS.Length - i - 1);
                    string code = Projector.ModelInformation?.ResponseCodes.GetCode(CommandId.ERST, pattern) ?? "---";
                    reported.Add(new ErrorStatus(errors[i] == '2' ? ErrorType.Error : ErrorType.Warning, code != "---" ? code : "ERST_" + ERST_PARTS[i]));
                }
                Projector.SetReportedErrors(reported);
            }
            result = readDefinedData();
            if (result == CommResult.Success && Projector.ModelType == ModelDefinitionType.Ews)
                result = readSerialNumber();
            if (result == CommResult.Success && Projector.ModelType == ModelDefinitionType.Ews)
                result = readUsedTime();
            if (result == CommResult.Success)
            {
                ReadingHistories.Append(Projector);
                DioManager.Instance.Update(Projector);
            }
            return result;
        }

        // The time the device has run (NTControl), recorded in its used-time history; its maintenance warnings follow.
        private CommResult readUsedTime()
        {
            var query = new UsedTimeQuery();
            CommResult result = NtControlClient.Query(Projector.IpAddress, AppConfigManager.Instance.Config.NtControlPort, Projector.UserName, Projector.Password, query);
            if (result == CommResult.Success)
            {
                UsedTimeHistoryManager.Instance.Record(Projector.Id, PreWarningPartsData.SetRunTimePartsDefId, query.UsedTime);
                lock (Projector)
                    new AdvanceWarning.Calculator.PreWarningCalculator().Calculate(Projector, true);
            }
            return result;
        }

        // Each COMMAND of the model with a response property puts its answer, or the answer's
        // ResponseIndex-th field, into the internal data it names (the DATA record's name is its
        // part). A PJLink command asks the command itself; MIS asks the NTControl query of the
        // COMMAND's class, with its set property set, and reads its response property. The used
        // time of a named lamp or filter goes into the used-time history of that part.
        private CommResult readDefinedData()
        {
            CommResult result = CommResult.Success;
            foreach (var definition in Projector.ModelInformation?.Commands.List ?? new List<CommandDefinition>())
            {
                if (!definition.UseResponseProperty)
                    continue;
                string answer = definition.Id == CommandId.MIS ? queryMis(definition, ref result) : Query(definition.Id.ToString(), ref result);
                if (result != CommResult.Success)
                    return result;
                if (answer == null)
                    continue;
                string[] fields = answer.Split(' ');
                string value = definition.ResponseIndex == null ? answer : definition.ResponseIndex <= fields.Length ? fields[definition.ResponseIndex.Value - 1] : null;
                string name = Projector.ModelInformation.InternalData.List.Find(d => d.Id == definition.DataId)?.Name;
                lock (Projector)
                {
                    var data = Projector.GetData(definition.DataId);
                    if (data == null)
                        Projector.InternalDataList.Add(data = ProjectorInternalData.Create(definition.DataId, name));
                    data.SetValue(value);
                }
                double hours;
                bool usedTime = definition.DataId == InternalDataId._51_FilterUsedTime || (definition.DataId >= InternalDataId._200_LampTotalTime1 && definition.DataId <= InternalDataId._202_LampTotalTime4);
                if (usedTime && !string.IsNullOrEmpty(name) && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out hours))
                    UsedTimeHistoryManager.Instance.Record(Projector.Id, name, hours);
            }
            return result;
        }

        // The answer of a MIS query; null when the device has none for it.
        private string queryMis(CommandDefinition definition, ref CommResult result)
        {
            var type = typeof(NtControlClient).Assembly.GetType(typeof(NtControlClient).Namespace + "." + definition.CommandClass, true);
            var query = (NtControlMisCommandBase)Activator.CreateInstance(type);
            if (definition.UseSetProperty)
                type.GetProperty(definition.SetProperty).SetValue(query, definition.SetValueInt);
            CommResult asked = NtControlClient.Query(Projector.IpAddress, AppConfigManager.Instance.Config.NtControlPort, Projector.UserName, Projector.Password, query);
            if (asked != CommResult.Success && asked != CommResult.Error)
                result = asked;
            return asked == CommResult.Success ? type.GetProperty(definition.ResponseProperty).GetValue(query)?.ToString() : null;
        }

        // Models with their own definition also answer NTControl (port NtControlPort of the .config) with the serial number.
        private CommResult readSerialNumber()
        {
            var query = new SerialNumberQuery();
            CommResult result = NtControlClient.Query(Projector.IpAddress, AppConfigManager.Instance.Config.NtControlPort, Projector.UserName, Projector.Password, query);
            if (result == CommResult.Success)
                lock (Projector)
                    Projector.SerialNumber = query.SerialNumber;
            return result;
        }

        // LAMP answers "hours on" for each lamp.
        private void setLamps(string lamp)
        {
            string[] fields = (lamp ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < fields.Length && i / 2 < 4; i += 2)
            {
                var id = (InternalDataId)((int)InternalDataId._200_LampTotalTime1 + i / 2);
                var data = Projector.GetData(id);
                if (data == null)
                    Projector.InternalDataList.Add(data = new ProjectorInternalData { Id = id });
                data.Value = int.Parse(fields[i]);
                data.IsValueValid = true;
                bool on = fields[i + 1] == "1";
                switch (i / 2)
                {
                    case 0: Projector.IsLamp1On = on; break;
                    case 1: Projector.IsLamp2On = on; break;
                    case 2: Projector.IsLamp3On = on; break;
                    default: Projector.IsLamp4On = on; break;
                }
            }
        }
    }

    /// <summary>
    /// The update of demo mode: the device keeps the data that Record mode saved and Load gave it
    /// back, and is reported as connected without any network.
    /// </summary>
    public class UpdateInfoProcessForDemo : UpdateInfoProcess
    {
        public UpdateInfoProcessForDemo(DeviceInfoBase projector, CommProcessType processType) : base(projector, processType) { }

        protected override ErrorId Execute()
        {
            lock (Projector)
                Projector.Status.ConnectStatus = ProjectorConnectStatus.OK;
            Projector.RaiseUpdateFinished(this);
            return ErrorId.Success;
        }
    }

    /// <summary>Connects to a device and reads its name and model (INF2), which picks its model definition.</summary>
    public class TestConnectionProcess : UpdateInfoProcess
    {
        public TestConnectionProcess(DeviceInfoBase projector, CommProcessType processType) : base(projector, processType) { }

        protected override CommResult Communicate()
        {
            CommResult result = CommResult.Success;
            string name = Query("NAME", ref result), model = Query("INF2", ref result);
            if (result != CommResult.Success)
                return result;
            lock (Projector)
            {
                if (string.IsNullOrEmpty(Projector.Name))
                    Projector.Name = string.IsNullOrEmpty(name) ? Projector.IpAddress : name;
                if (!string.IsNullOrEmpty(model) && Projector.ModelName != model)
                {
                    Projector.ModelName = model;
                    DefinitionManager.Instance.SetModelInfo(Projector);
                }
            }
            return base.Communicate();
        }
    }

    /// <summary>Saves the picture a projector shows, fetched over HTTP (RemotePreviewImageUrl of the .config, {0} for its address) with its account.</summary>
    public class RemotePreviewSaveImageProcess : UpdateInfoProcess
    {
        /// <summary>Milliseconds after the last image in which another request is not sent.</summary>
        public const int TIME_OUT = 5000;

        public RemotePreviewSaveImageProcess(DeviceInfoBase projector, string outputPath, bool overwrite, bool keep, CommProcessType processType)
            : base(projector, processType) { OutputPath = outputPath; }
        public string OutputPath { get; }

        protected override ErrorId Execute()
        {
            byte[] image = DownloadImage(AppConfigManager.Instance.Config.RemotePreviewImageUrl, Projector.IpAddress, Projector.UserName, Projector.Password);
            if (image == null)
                return ErrorId.ErrorConnectDevice;
            System.IO.File.WriteAllBytes(OutputPath, image);
            Projector.RemotePreviewLastUpdateDate = DateTime.Now;
            return ErrorId.Success;
        }
    }
}

namespace PJAW.Controller.Process.NetworkCameraCommunicate
{
    public enum NetworkCameraCommProcessType { TestConnection, GetImage }

    public class NetworkCameraCommunicateManager : CommunicateManagerBase<NetworkCameraCommunicateManager> { }

    /// <summary>Fetches the camera's image over HTTP (NetworkCameraImageUrl of the .config, {0} for the camera's address) with its account.</summary>
    public class NetworkCameraTestConnectionProcess : CommunicateProcessBase
    {
        public NetworkCameraTestConnectionProcess(NetworkCameraInfo networkCamera, NetworkCameraCommProcessType processType) { NetworkCamera = networkCamera; }
        public NetworkCameraInfo NetworkCamera { get; }

        protected byte[] GetImage() =>
            DownloadImage(AppConfigManager.Instance.Config.NetworkCameraImageUrl, NetworkCamera.IpAddress, NetworkCamera.UserName, NetworkCamera.Password);

        protected override ErrorId Execute() => GetImage() == null ? ErrorId.ErrorConnectDevice : ErrorId.Success;
    }

    /// <summary>Saves the camera's image as the camera's current image.</summary>
    public class NetworkCameraSaveImageProcess : NetworkCameraTestConnectionProcess
    {
        /// <summary>Milliseconds after the last image in which another request is not sent.</summary>
        public const int TIME_OUT = 5000;

        public NetworkCameraSaveImageProcess(NetworkCameraInfo networkCamera, string outputPath, bool overwrite, bool keep, NetworkCameraCommProcessType processType)
            : base(networkCamera, processType) { OutputPath = outputPath; }
        public string OutputPath { get; }

        protected override ErrorId Execute()
        {
            byte[] image = GetImage();
            if (image == null)
                return ErrorId.ErrorConnectDevice;
            System.IO.File.WriteAllBytes(OutputPath, image);
            NetworkCamera.LastUpdateDate = DateTime.Now;
            return ErrorId.Success;
        }
    }
}

namespace PJAW.Controller.Process.DigitalLinkCommunicate
{
    public enum DigitalLinkSwitcherCommProcessType { Manual, TestConnection }

    public class DigitalLinkSwitcherCommunicateManager : CommunicateManagerBase<DigitalLinkSwitcherCommunicateManager> { }

    /// <summary>Asks the switcher its serial number over NTControl (NtControlPort of the .config) with its account.</summary>
    public class DigitalLinkSwitcherTestConnectionProcess : CommunicateProcessBase
    {
        public DigitalLinkSwitcherTestConnectionProcess(DigitalLinkSwitcherInfo digitalLink, DigitalLinkSwitcherCommProcessType processType) { DigitalLinkSwithcer = digitalLink; }
        public DigitalLinkSwitcherInfo DigitalLinkSwithcer { get; }

        protected override ErrorId Execute()
        {
            var query = new SerialNumberQuery();
            CommResult result = NtControlClient.Query(DigitalLinkSwithcer.IpAddress, AppConfigManager.Instance.Config.NtControlPort, DigitalLinkSwithcer.UserName, DigitalLinkSwithcer.Password, query);
            lock (DigitalLinkSwithcer)
            {
                DigitalLinkSwithcer.ConnectStatus = result == CommResult.Success ? ProjectorConnectStatus.OK : ProjectorConnectStatus.NG;
                DigitalLinkSwithcer.LastUpdateDate = DateTime.Now;
                if (result == CommResult.Success)
                    DigitalLinkSwithcer.SerialNumber = query.SerialNumber;
            }
            return result == CommResult.Success ? ErrorId.Success : result == CommResult.PasswordError ? ErrorId.ErrorDevicePassword : ErrorId.ErrorConnectDevice;
        }
    }

    /// <summary>Reads the switcher's state into the registered switcher.</summary>
    public class DigitalLinkSwitcherUpdateInfoProcess : DigitalLinkSwitcherTestConnectionProcess
    {
        public DigitalLinkSwitcherUpdateInfoProcess(DigitalLinkSwitcherInfo digitalLink, DigitalLinkSwitcherCommProcessType processType) : base(digitalLink, processType) { }
    }
}

namespace PJAW.Controller.Process.CameraCalibrationCommunicate
{
    public enum CameraCalibrationCommProcessType
    {
        GetProjectList, GetRMIAInformation, Start, End, SetGeoCukRecalibration, CheckGeoWebServiceStatus, SetGeoCukMisalignment, SetMMCSScheduleListInfo,
    }

    /// <summary>
    /// The geometry calibration tool's web service (GeoCukServiceUrl of the .config): the account
    /// for it (kept encrypted in Data/rmia_account_setting.xml), the values a request sends and
    /// the last answer of each request. It stays in PJAW.exe, and the web service, which gets it
    /// through AdvanceWarningInterface.GetCameraCalibrationInfo, works on it by reference.
    /// </summary>
    public class CameraCalibrationInfo : MarshalByRefObject
    {
        public static CameraCalibrationInfo Instance { get; } = new CameraCalibrationInfo();

        public override object InitializeLifetimeService() => null;

        private static DataAccesser.XmlFileAccess<string[]> accountFile => new DataAccesser.XmlFileAccess<string[]>(System.IO.Path.Combine(ApplicationInfo.DataFolderPath, "rmia_account_setting.xml"), false, true);

        private readonly Dictionary<CameraCalibrationCommProcessType, List<string>> _answers = new Dictionary<CameraCalibrationCommProcessType, List<string>>();

        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        /// <summary>The project, its adjustment items and the target of a recalibration or misalignment request.</summary>
        public string ProjectName { get; set; } = string.Empty;
        public List<string> AdjustmentItems { get; set; } = new List<string>();
        public string Target { get; set; } = string.Empty;
        /// <summary>The command schedules that PJAW.exe keeps (mmcs_schedule.xml), and the last update of them with its action.</summary>
        public List<MmcsScheduleInfo> ScheduleList { get; set; } = new List<MmcsScheduleInfo>();
        public int UpdateAction { get; set; }
        public List<MmcsScheduleInfo> UpdateScheduleList { get; set; } = new List<MmcsScheduleInfo>();

        /// <summary>The lines that the last request of the type answered after its OK; none when it was refused or failed.</summary>
        public List<string> GetAnswer(CameraCalibrationCommProcessType type)
        {
            lock (_answers)
                return _answers.TryGetValue(type, out var lines) ? lines : new List<string>();
        }

        internal void SetAnswer(CameraCalibrationCommProcessType type, List<string> lines)
        {
            lock (_answers)
                _answers[type] = lines;
        }

        public ErrorId LoadAccount()
        {
            string[] account;
            if (accountFile.GetData(out account) && account.Length == 2)
            {
                UserName = account[0];
                Password = account[1];
            }
            return ErrorId.Success;
        }

        public ErrorId SaveAccount() => accountFile.SetData(new[] { UserName, Password }) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;
    }

    /// <summary>
    /// Posts a request to the tool's web service at GeoCukServiceUrl followed by the request type,
    /// with the account and the request's values as "key=value" lines. The tool answers "OK" and
    /// the lines of its answer, which are kept in the info, or "NG" and a reason when it refuses.
    /// </summary>
    public abstract class CameraCalibrationProcessBase : CommunicateProcessBase
    {
        protected CameraCalibrationProcessBase(CameraCalibrationInfo info, CameraCalibrationCommProcessType processType) { Info = info; ProcessType = processType; }
        public CameraCalibrationInfo Info { get; }
        public CameraCalibrationCommProcessType ProcessType { get; }

        /// <summary>The values the request sends beside the account.</summary>
        protected virtual IEnumerable<string> Values() => Enumerable.Empty<string>();

        protected IEnumerable<string> ProjectValues() =>
            new[] { "project=" + Info.ProjectName, "items=" + string.Join(",", Info.AdjustmentItems ?? new List<string>()), "target=" + Info.Target };

        protected override ErrorId Execute()
        {
            Info.SetAnswer(ProcessType, new List<string>());
            try
            {
                string answer;
                using (var client = new System.Net.WebClient())
                    answer = client.UploadString(AppConfigManager.Instance.Config.GeoCukServiceUrl + ProcessType, string.Join("\n", new[] { "user=" + Info.UserName, "password=" + Info.Password }.Concat(Values())));
                var lines = answer.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
                if (lines[0] != "OK")
                {
                    Logger.Instance.WriteWarningTrace("The calibration tool refused " + ProcessType, lines[0]);
                    return ErrorId.AW_WEB_ERROR_NOT_FOUND;
                }
                Info.SetAnswer(ProcessType, lines.Skip(1).Where(l => l.Length > 0).ToList());
                return ErrorId.Success;
            }
            catch (System.Net.WebException e)
            {
                Logger.Instance.WriteTrace("The calibration tool at " + AppConfigManager.Instance.Config.GeoCukServiceUrl, e);
                return ErrorId.ErrorConnectDevice;
            }
        }
    }

    public class CameraCalibrationGetProjectListProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationGetProjectListProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationGetRMIAInformationProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationGetRMIAInformationProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationRequestCukStartProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationRequestCukStartProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationCukEndProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationCukEndProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationRecalibrationRequestProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationRecalibrationRequestProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
        protected override IEnumerable<string> Values() => ProjectValues();
    }

    public class CameraCalibrationCheckCukServiceStateProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationCheckCukServiceStateProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationMisalignmentRequestProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationMisalignmentRequestProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
        protected override IEnumerable<string> Values() => ProjectValues();
    }

    public class CameraCalibrationSetScheduleListProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationSetScheduleListProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
        public List<MmcsScheduleInfo> ScheduleList { get; private set; }
        public void SetSchListInfo(List<MmcsScheduleInfo> list) => ScheduleList = list;
        protected override IEnumerable<string> Values() => ScheduleLines(ScheduleList);

        /// <summary>One "schedule=id,command,time,device;device" line a schedule.</summary>
        public static IEnumerable<string> ScheduleLines(List<MmcsScheduleInfo> list) => (list ?? new List<MmcsScheduleInfo>()).Select(m =>
            "schedule=" + m.Id + "," + m.Command + "," + m.Time.ToString("s") + "," + string.Join(";", m.Devices));
        public void StartProcessSync(List<MmcsScheduleInfo> list)
        {
            SetSchListInfo(list);
            StartProcessSync();
        }

        /// <summary>The list that the tool took is the one PJAW.exe keeps.</summary>
        protected override ErrorId Execute()
        {
            ErrorId ret = base.Execute();
            if (ret == ErrorId.Success)
                Info.ScheduleList = ScheduleList ?? new List<MmcsScheduleInfo>();
            return ret;
        }
    }
}

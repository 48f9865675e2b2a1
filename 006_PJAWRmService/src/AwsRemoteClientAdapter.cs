/*
 * How the remote-maintenance service reaches PJAW.exe: the adapter runs the web service's
 * AwsRemoteClient (Remoting to MainServerUrl) under one session of its own, the database sender
 * asks the RMDB pipe, and the service sender runs the firmware updates, one request at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Ionic.Zip;
using NamedPipe.Client;
using PJAW;
using PJAW.AwsWebService.Data;
using PJAW.Control;
using PJAW.FirmwareUpdate;
using PJAW.RemoteClient;
using PJAW.RemoteInterface.Data;
using PJAWDataList;

namespace PJAWRmService
{
    /// <summary>What the commands that get a client ask PJAW.exe for.</summary>
    public interface IAwsRemoteClientForRm
    {
        bool SetGeoCukRecalibration(string projectName, int adjustmentItems);
        bool SetGeoCukMisalignmentRequest(string projectName, int adjustmentItems);
        bool SetGeneralSetting(uint interval);
        bool UpdateMmcsSchedule(int action);
    }
}

namespace PJAW.FirmwareUpdate
{
    [Serializable]
    public class FirmwareUpdateInfo
    {
        public string ModelName { get; set; }
        public string ToolPath { get; set; }
        public string IpAddressStr { get; set; }
    }

    /// <summary>A firmware update request: its result, the devices it runs on, and each device's result.</summary>
    [Serializable]
    public class FirmwareUpdateRequestResult
    {
        public ErrorId RequestResult { get; set; }
        public Dictionary<Guid, FirmwareUpdateInfo> ProcessingList { get; set; } = new Dictionary<Guid, FirmwareUpdateInfo>();
        public Dictionary<Guid, ErrorId> OkList { get; set; } = new Dictionary<Guid, ErrorId>();
        public Dictionary<Guid, ErrorId> NgList { get; set; } = new Dictionary<Guid, ErrorId>();
    }
}

namespace PJAW.AppCommunicator
{
    public static class PJAWDatabaseSender
    {
        /// <summary>The registered devices by ID, from the RMDB pipe; null when the pipe cannot be reached.</summary>
        public static ErrorId GetDeviceList(out Dictionary<Guid, DeviceInfo> deviceInfos)
        {
            try
            {
                new PipeClient(PipeClient.Name.PJAW_NAMED_PIPE_CLIENT_RMDB).SendData("GetDeviceList", out var retObjs);
                deviceInfos = retObjs[0] as Dictionary<Guid, DeviceInfo>;
                return ErrorId.Success;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace("RMDB pipe", e);
                deviceInfos = null;
                return ErrorId.ErrInternal;
            }
        }
    }

    public static class PJAWServiceSender
    {
        private static FirmwareUpdateRequestResult _processing;

        /// <summary>FirmwareUpdateForProjectorIsNowInProgress with the running request, or Success when none runs.</summary>
        public static ErrorId GetFirmwareUpdateStatus(ref FirmwareUpdateRequestResult result)
        {
            var processing = _processing;
            if (processing == null)
                return ErrorId.Success;
            result = processing;
            return ErrorId.FirmwareUpdateForProjectorIsNowInProgress;
        }

        /// <summary>Runs each device's tool with the device's address, one after another, and deletes the tools when all have run; a tool that exits with 0 updated its device.</summary>
        public static void RequestFirmwareUpdate(Dictionary<Guid, FirmwareUpdateInfo> deviceList, out FirmwareUpdateRequestResult result)
        {
            result = new FirmwareUpdateRequestResult { RequestResult = ErrorId.RequestSuccesful, ProcessingList = new Dictionary<Guid, FirmwareUpdateInfo>(deviceList) };
            foreach (var id in deviceList.Keys)
                result.OkList[id] = ErrorId.RequestSuccesful;
            var request = result;
            lock (typeof(PJAWServiceSender))
            {
                if (_processing != null)
                {
                    result = new FirmwareUpdateRequestResult { RequestResult = ErrorId.RequestFailed_Fail_Duplicated_Processing };
                    return;
                }
                _processing = request;
            }
            Task.Run(() =>
            {
                foreach (var device in request.ProcessingList)
                {
                    try
                    {
                        using (var process = Process.Start(device.Value.ToolPath, device.Value.IpAddressStr))
                        {
                            process.WaitForExit();
                            Logger.Instance.WriteInfoTrace(string.Format("Firmware update {0} {1}: {2}", device.Key, device.Value.IpAddressStr, process.ExitCode));
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.WriteTrace("Firmware update " + device.Key, e);
                    }
                }
                foreach (var tool in request.ProcessingList.Values.Select(v => v.ToolPath).Distinct())
                    File.Delete(tool);
                _processing = null;
            });
        }
    }
}

namespace PJAWRmService.AwsClientForRm
{
    /// <summary>PJAW.exe as the commands ask it, through AwsRemoteClient under this service's own session.</summary>
    public class AwsRemoteClientAdapter : IAwsRemoteClientForRm
    {
        private static readonly Guid Session = Guid.NewGuid();

        private readonly AwsRemoteClient _client = new AwsRemoteClient();

        public bool SetGeoCukRecalibration(string projectName, int adjustmentItems) =>
            _client.SetGeoCukRecalibrationDetail(Session, projectName, string.Empty, out _, new List<string> { adjustmentItems.ToString() }, string.Empty) == ErrorId.Success;

        public bool SetGeoCukMisalignmentRequest(string projectName, int adjustmentItems) =>
            _client.SetGeoCukMisalignmentDetail(Session, projectName, string.Empty, out _, new List<string> { adjustmentItems.ToString() }) == ErrorId.Success;

        /// <summary>Sets the minutes between two runs of the MMCS schedules.</summary>
        public bool SetGeneralSetting(uint interval)
        {
            GeneralSetting setting;
            _client.GetGeneralSetting(Session, out setting);
            setting.General.MmcsInterval = interval;
            return _client.SetGeneralSetting(Session, null, setting) == ErrorId.Success;
        }

        /// <summary>Tells the MMCS scheduler of the update with the schedules that PJAW.exe keeps.</summary>
        public bool UpdateMmcsSchedule(int action)
        {
            List<CommandListScheduleInfo> kept;
            _client.GetMmcsCommandScheduleInfo(Session, out kept);
            return _client.SetUpdateMmcsCommandScheduleInfo(Session, action, kept) == ErrorId.Success;
        }

        public ErrorId RequestDeviceControl(List<ControlRequest> requestList) =>
            _client.RequestDeviceControl(Session, requestList.ConvertAll(r => new ControlRequestData { TargetId = r.TargetId, DeviceName = r.DeviceName, Control = r.Control }));

        public ErrorId QueryState(QueryStateRequestType type, out QueryStateInfo info) => _client.QueryState(Session, (int)type, out info);

        public ErrorId GetDeviceControlResult(out List<ControlResponse> responseList) => _client.GetDeviceControlResult(Session, out responseList);

        public void RequestFirmwareUpdate(Dictionary<Guid, FirmwareUpdateInfo> deviceList, out FirmwareUpdateRequestResult result) =>
            PJAW.AppCommunicator.PJAWServiceSender.RequestFirmwareUpdate(deviceList, out result);

        public ErrorId RemotePreviewGetImage(Guid deviceId) => _client.RemotePreviewGetImage(Session, deviceId, out _, out _);

        /// <summary>Sets the licence up from the licence file's content.</summary>
        public ErrorId SetupLicenseWithFile(string fileInfo)
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, fileInfo);
                return _client.SetupLicenseWithFile(path, out _);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>Saves each device's details as Data/DeviceLog/&lt;device id&gt;_&lt;time&gt;.zip.</summary>
        public void RequestDeviceLog(List<Guid> deviceList)
        {
            var folder = Path.Combine(ApplicationInfo.DataFolderPath, "DeviceLog");
            Directory.CreateDirectory(folder);
            foreach (var id in deviceList)
            {
                DeviceDetailInfo detail;
                var result = _client.GetDeviceDetail(Session, id, DeviceNodeType.Projector, out detail);
                var stream = new MemoryStream();
                new DataContractSerializer(typeof(DeviceDetailInfo)).WriteObject(stream, detail);
                using (var zip = new ZipFile())
                {
                    zip.AddEntry("device_detail.xml", stream.ToArray());
                    zip.AddEntry("result.txt", result.ToString());
                    zip.Save(Path.Combine(folder, string.Format("{0}_{1:yyyyMMddHHmmss}.zip", id, DateTime.Now)));
                }
            }
        }
    }
}

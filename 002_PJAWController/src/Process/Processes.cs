/*
 * The processes that talk to projectors, network cameras, DIGITAL LINK switchers and the
 * geometry calibration service, and the queues that run them.
 */
using System;
using System.Collections.Generic;
using PJAW.ProjectorInformation;

namespace PJAW.Controller.Process.PjCommunicate
{
    public enum CommProcessType { ManualUpdate, TestConnection, GetImage }

    public class PjCommunicateManager : CommunicateManagerBase<PjCommunicateManager> { }

    public class UpdateInfoProcess : CommunicateProcessBase
    {
        public UpdateInfoProcess(DeviceInfoBase projector, CommProcessType processType) { Projector = projector; ProcessType = processType; }
        public DeviceInfoBase Projector { get; }
        public CommProcessType ProcessType { get; }
        public override Guid DeviceId => Projector.Id;
        protected override ErrorId Execute() => throw new NotImplementedException(Pending.DeviceCommunication);
    }

    /// <summary>The update of demo mode, from the recorded data instead of the network.</summary>
    public class UpdateInfoProcessForDemo : UpdateInfoProcess
    {
        public UpdateInfoProcessForDemo(DeviceInfoBase projector, CommProcessType processType) : base(projector, processType) { }
    }

    public class TestConnectionProcess : UpdateInfoProcess
    {
        public TestConnectionProcess(DeviceInfoBase projector, CommProcessType processType) : base(projector, processType) { }
    }

    public class RemotePreviewSaveImageProcess : UpdateInfoProcess
    {
        /// <summary>Milliseconds an image request may take.</summary>
        public const int TIME_OUT = 30000;

        public RemotePreviewSaveImageProcess(DeviceInfoBase projector, string outputPath, bool overwrite, bool keep, CommProcessType processType)
            : base(projector, processType) { OutputPath = outputPath; }
        public string OutputPath { get; }
    }
}

namespace PJAW.Controller.Process.NetworkCameraCommunicate
{
    public enum NetworkCameraCommProcessType { TestConnection, GetImage }

    public class NetworkCameraCommunicateManager : CommunicateManagerBase<NetworkCameraCommunicateManager> { }

    public class NetworkCameraTestConnectionProcess : CommunicateProcessBase
    {
        public NetworkCameraTestConnectionProcess(NetworkCameraInfo networkCamera, NetworkCameraCommProcessType processType) { NetworkCamera = networkCamera; }
        public NetworkCameraInfo NetworkCamera { get; }
        protected override ErrorId Execute() => throw new NotImplementedException(Pending.DeviceCommunication);
    }

    public class NetworkCameraSaveImageProcess : NetworkCameraTestConnectionProcess
    {
        /// <summary>Milliseconds an image request may take.</summary>
        public const int TIME_OUT = 30000;

        public NetworkCameraSaveImageProcess(NetworkCameraInfo networkCamera, string outputPath, bool overwrite, bool keep, NetworkCameraCommProcessType processType)
            : base(networkCamera, processType) { OutputPath = outputPath; }
        public string OutputPath { get; }
    }
}

namespace PJAW.Controller.Process.DigitalLinkCommunicate
{
    public enum DigitalLinkSwitcherCommProcessType { Manual, TestConnection }

    public class DigitalLinkSwitcherCommunicateManager : CommunicateManagerBase<DigitalLinkSwitcherCommunicateManager> { }

    public class DigitalLinkSwitcherTestConnectionProcess : CommunicateProcessBase
    {
        public DigitalLinkSwitcherTestConnectionProcess(DigitalLinkSwitcherInfo digitalLink, DigitalLinkSwitcherCommProcessType processType) { DigitalLinkSwithcer = digitalLink; }
        public DigitalLinkSwitcherInfo DigitalLinkSwithcer { get; }
        protected override ErrorId Execute() => throw new NotImplementedException(Pending.DeviceCommunication);
    }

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

    /// <summary>Where the geometry calibration service is.</summary>
    public class CameraCalibrationInfo
    {
        public static CameraCalibrationInfo Instance { get; } = new CameraCalibrationInfo();
    }

    public abstract class CameraCalibrationProcessBase : CommunicateProcessBase
    {
        protected CameraCalibrationProcessBase(CameraCalibrationInfo info, CameraCalibrationCommProcessType processType) { Info = info; ProcessType = processType; }
        public CameraCalibrationInfo Info { get; }
        public CameraCalibrationCommProcessType ProcessType { get; }
        protected override ErrorId Execute() => throw new NotImplementedException(Pending.DeviceCommunication);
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
    }

    public class CameraCalibrationCheckCukServiceStateProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationCheckCukServiceStateProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationMisalignmentRequestProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationMisalignmentRequestProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
    }

    public class CameraCalibrationSetScheduleListProcess : CameraCalibrationProcessBase
    {
        public CameraCalibrationSetScheduleListProcess(CameraCalibrationInfo info, CameraCalibrationCommProcessType type) : base(info, type) { }
        public List<MmcsScheduleInfo> ScheduleList { get; private set; }
        public void SetSchListInfo(List<MmcsScheduleInfo> list) => ScheduleList = list;
        public void StartProcessSync(List<MmcsScheduleInfo> list)
        {
            SetSchListInfo(list);
            StartProcessSync();
        }
    }
}

namespace PJAW.Controller.Process.CameraCalibrationCommunicate { internal class _Placeholder { } }
namespace PJAW.Controller.Process.DigitalLinkCommunicate { internal class _Placeholder { } }
namespace PJAW.Controller.Process.NetworkCameraCommunicate { internal class _Placeholder { } }
namespace PJAW.Controller.Process.PjCommunicate { internal class _Placeholder { } }
namespace PJAW.Controller.DBUpload { internal class _Placeholder { } }
namespace PJAW.Controller.AdvanceWarning.Calculator { internal class _Placeholder { } }

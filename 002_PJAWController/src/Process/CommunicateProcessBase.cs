/*
 * Base of the processes that talk to a device on a worker thread and report when they finish,
 * and the queues that run them, at most ThreadMax at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PJAW.Controller.Process
{
    public abstract class CommunicateProcessBase
    {
        public delegate void ProcessFinishedEventHandler(object sender, EventArgs e);

        public event ProcessFinishedEventHandler Finished;

        public ErrorId Result { get; protected set; }

        /// <summary>The device the process talks to; Guid.Empty when it is not a registered device.</summary>
        public virtual Guid DeviceId => Guid.Empty;

        protected void OnFinished() => Finished?.Invoke(this, EventArgs.Empty);

        protected abstract ErrorId Execute();

        /// <summary>Runs the process on the calling thread and raises Finished.</summary>
        public void StartProcessSync()
        {
            try
            {
                Result = Execute();
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace(GetType().Name, e);
                Result = ErrorId.ErrUnknown;
            }
            OnFinished();
        }
    }

    public abstract class CommunicateManagerBase<T> where T : CommunicateManagerBase<T>, new()
    {
        private readonly List<CommunicateProcessBase> _waiting = new List<CommunicateProcessBase>();
        private readonly List<CommunicateProcessBase> _running = new List<CommunicateProcessBase>();

        public static T Instance { get; } = new T();

        public int ThreadMax { get; set; } = 16;

        public bool IsCommunicate
        {
            get { lock (_waiting) return _waiting.Count + _running.Count > 0; }
        }

        public bool IsCommunicateDevice(Guid deviceId)
        {
            lock (_waiting)
                return _waiting.Exists(p => p.DeviceId == deviceId) || _running.Exists(p => p.DeviceId == deviceId);
        }

        public bool EnQueue(CommunicateProcessBase process)
        {
            if (process == null)
                return false;
            lock (_waiting)
                _waiting.Add(process);
            startWaiting();
            return true;
        }

        private void startWaiting()
        {
            lock (_waiting)
            {
                while (_waiting.Count > 0 && _running.Count < ThreadMax)
                {
                    var process = _waiting[0];
                    _waiting.RemoveAt(0);
                    _running.Add(process);
                    Task.Run(() =>
                    {
                        process.StartProcessSync();
                        lock (_waiting)
                            _running.Remove(process);
                        startWaiting();
                    });
                }
            }
        }
    }

    public class RemotePreviewCommunicateManager : CommunicateManagerBase<RemotePreviewCommunicateManager> { }

    /// <summary>Turns a device's picture off as its no-signal control mode says, and tells the device so.</summary>
    public class SignalControlProcess : PjCommunicate.UpdateInfoProcess
    {
        public SignalControlProcess(PJAW.ProjectorInformation.DeviceInfoBase projector) : base(projector, PjCommunicate.CommProcessType.ManualUpdate) { }

        protected override ErrorId Execute()
        {
            var mode = Projector.Setting.NoSignalControl;
            string[] command = mode == PJAW.ProjectorInformation.SignalControlMode.Shutter ? new[] { "AVMT", "31" } : new[] { "POWR", "0" };
            using (var client = new Privatra.Comm.Projector.PjLink.PjLinkClient())
            {
                Privatra.Comm.Projector.PjLink.ResultCode code = Privatra.Comm.Projector.PjLink.ResultCode.NoResponse;
                string value;
                var result = client.Connect(Projector.IpAddress, AppConfigManager.Instance.Config.PjLinkPort, Projector.PJLinkPassword);
                if (result == Privatra.Comm.Projector.CommResult.Success)
                    result = client.Send(command[0], command[1], out code, out value);
                if (result != Privatra.Comm.Projector.CommResult.Success)
                    return ErrorId.ErrorConnectDevice;
                if (code != Privatra.Comm.Projector.PjLink.ResultCode.Ok)
                    return ErrorId.ErrorDeviceControl;
            }
            Projector.RaiseSignalControled(mode);
            return ErrorId.Success;
        }
    }
}

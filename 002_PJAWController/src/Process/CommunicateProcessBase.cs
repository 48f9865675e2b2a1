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

        /// <summary>An image fetched over HTTP from the address put into urlFormat, with the account if any; null, logged, when it cannot be had.</summary>
        protected internal static byte[] DownloadImage(string urlFormat, string address, string user, string password)
        {
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    if (!string.IsNullOrEmpty(user))
                        client.Credentials = new System.Net.NetworkCredential(user, password);
                    return client.DownloadData(string.Format(urlFormat, address));
                }
            }
            catch (System.Net.WebException e)
            {
                Logger.Instance.WriteTrace("Image from " + address, e);
                return null;
            }
        }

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
                        try
                        {
                            process.StartProcessSync();
                        }
                        finally
                        {
                            // A Finished handler that throws must not keep the slot or the device busy.
                            lock (_waiting)
                                _running.Remove(process);
                            startWaiting();
                        }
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
            ErrorId ret = PJAW.Control.DeviceControlManager.Send(Projector, new[] { command });
            if (ret != ErrorId.Success)
                return ret;
            Projector.RaiseSignalControled(mode);
            return ErrorId.Success;
        }
    }
}

/*
 * The members of AwsRemoteClient that wait for PJAW.exe's events: a registration finishes when
 * the test connection of its device does, and device controls report their results later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PJAW.Control;
using PJAW.ProjectorInformation;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {

        /// <summary>A registration, or a test alone, waiting for the test connection of its device.</summary>
        private class Registration
        {
            /// <summary>
            /// State starts as Executing, so QueryState reports the session as pending until
            /// registrationFinished writes Result and sets Completed; DeviceId is filled in once
            /// TestConnection has returned the device.
            /// </summary>
            public QueryStateInfo State = new QueryStateInfo { State = InvokeState.Executing };
            /// <summary>
            /// StartTestConnection sets this to false, so registrationFinished records only the
            /// test's result and does not call AddProjecter.
            /// </summary>
            public bool AddWhenConnected = true;
            /// <summary>
            /// ParentId through AroundDevices reach the device only after a successful test. Null
            /// memos become empty strings, and a null AroundDevices leaves the device's own list in
            /// place.
            /// </summary>
            public Guid ParentId;
            public ClientSoftwareType ClientType;
            public string Memo1, Memo2;
            public AroundDeviceInfoList AroundDevices;
        }

        /// <summary>Receives PJAW.exe's events in this process; it lives as long as the process.</summary>
        private static RemoteEventRelay _relay;
        /// <summary>
        /// Keyed by session id, so a session holds one registration or test at a time. A newer
        /// AddProjector or StartTestConnection replaces the older entry, and QueryState can no
        /// longer find the replaced one.
        /// </summary>
        private static readonly Dictionary<Guid, Registration> _registrations = new Dictionary<Guid, Registration>();
        /// <summary>
        /// Holds the latest result for each target device id, written by the DeviceControlCompleted
        /// handler. Both this map and _controlTargets are read and written only under the lock on
        /// this map.
        /// </summary>
        private static readonly Dictionary<Guid, ControlResultData> _controlResults = new Dictionary<Guid, ControlResultData>();
        /// <summary>
        /// Holds the target ids of each session's last control request; QueryState and
        /// GetDeviceControlResult use them to pick results out of _controlResults.
        /// </summary>
        private static readonly Dictionary<Guid, List<Guid>> _controlTargets = new Dictionary<Guid, List<Guid>>();
        /// <summary>
        /// Serializes errorLog, so one caller's reset of _errorLog to null cannot wipe a log that
        /// another caller is about to read.
        /// </summary>
        private static readonly object _errorLogLock = new object();
        private static List<DeviceErrorStatus> _errorLog;

        /// <summary>The run of PJAW.exe that the relay is subscribed to; a restarted PJAW.exe is subscribed to again.</summary>
        private static Guid _subscribedRun;

        /// <summary>
        /// Every member that waits for an event calls this first. The relay and its handlers are
        /// created once; when the server reports a new RunId, only the server-side subscriptions
        /// are added again. Returning early for an unchanged run keeps each handler from being
        /// attached once per call.
        /// </summary>
        private static void subscribe()
        {
            lock (_channelLock)
            {
                // awi is read once, so the run id that is checked and the object that is
                // subscribed to are the same instance.
                var server = awi;
                Guid run = server.RunId;
                if (_relay != null && run == _subscribedRun)
                    return;
                if (_relay == null)
                {
                    _relay = new RemoteEventRelay();
                    // Task.Run runs registrationFinished, which may call AddProjecter, on a pool
                    // thread, so the raiser of the event does not wait for it.
                    _relay.TestConnectionFinished += (s, e) => Task.Run(() => registrationFinished(e.Projector, e.Result));
                    _relay.DeviceControlCompleted += (s, e) =>
                    {
                        // A new result for a target overwrites the one before it, and an event
                        // carrying several results stores each of them.
                        lock (_controlResults)
                            foreach (var result in e.ControlResultDataList)
                                _controlResults[result.TargetId] = result;
                    };
                    // errorLog reads this field as soon as LoadErrorLog returns.
                    _relay.ErrorLogLoadCompleted += (s, e) => _errorLog = e.LogList;
                }
                _subscribedRun = run;
                // These subscriptions run once per run, because of the early return above.
                server.ErrorLogLoadCompleted += _relay.OnErrorLogLoadCompleted;
                server.TestConnectionFinished += _relay.OnTestConnectionFinished;
                server.DeviceControlCompleted += _relay.OnDeviceControlCompleted;
            }
        }

        /// <summary>
        /// The finish event carries the device but not the session, so the entry is found by device
        /// id among those still Executing. For example, AddProjector stores an entry with DeviceId
        /// D; the event (D, Success) calls AddProjecter with the entry's ParentId, and
        /// AddProjecter's result becomes the entry's Result. A test whose entry was removed by
        /// CancelAddProjector finds no entry and does nothing.
        /// </summary>
        private static void registrationFinished(DeviceInfoBase device, ErrorId result)
        {
            KeyValuePair<Guid, Registration> entry;
            // When nothing matches, FirstOrDefault gives a default pair whose Value is null, and
            // the check below returns.
            lock (_registrations)
                entry = _registrations.FirstOrDefault(r => r.Value.State.DeviceId == device.Id && r.Value.State.State == InvokeState.Executing);
            var registration = entry.Value;
            if (registration == null)
                return;
            // A failed test, or a test that only checks a device, keeps the test's own result and
            // adds nothing.
            if (result == ErrorId.Success && registration.AddWhenConnected)
            {
                device.ClientType = registration.ClientType;
                device.Memo = registration.Memo1 ?? string.Empty;
                device.Memo2 = registration.Memo2 ?? string.Empty;
                if (registration.AroundDevices != null)
                    device.AroundDeviceInfos = registration.AroundDevices;
                // The final Result is AddProjecter's, so a test that passed can still complete
                // with an add failure.
                result = awi.AddProjecter(registration.ParentId, device);
            }
            lock (_registrations)
            {
                // QueryState hands out this same QueryStateInfo object, so a caller holding it
                // sees these writes. Result is written before State becomes Completed.
                registration.State.Result = result;
                registration.State.State = InvokeState.Completed;
            }
        }

        /// <summary>Starts the test connection of the device; it is registered when the test succeeds (see QueryState).</summary>
        public ErrorId AddProjector(Guid sessionId, Guid parentId, bool supportEws, string ipAddr, string user, string password, string pJLinkPassword,
            string memo1, string memo2, AroundDeviceInfoList aroundDeviceInfo)
        {
            // The relay has to be subscribed before the test starts, so that the test's finish
            // event reaches registrationFinished.
            subscribe();
            var registration = new Registration { ParentId = parentId, ClientType = clientType(supportEws), Memo1 = memo1, Memo2 = memo2, AroundDevices = aroundDeviceInfo };
            DeviceInfoBase device;
            // TestConnection runs inside the lock, and registrationFinished takes the same lock to
            // search. The finish event therefore always sees the stored entry.
            lock (_registrations)
            {
                ErrorId ret = awi.TestConnection(ipAddr, user, password, pJLinkPassword, out device);
                // A test that cannot start stores nothing, and any earlier entry of the session
                // stays in place.
                if (ret != ErrorId.Success)
                    return ret;
                registration.State.DeviceId = device.Id;
                _registrations[sessionId] = registration;
            }
            return ErrorId.ID_000_Success;
        }

        /// <summary>Tests a registered device's new address and account; QueryState gives the result, and ChangeProjector then keeps them.</summary>
        public ErrorId StartTestConnection(Guid sessionId, Guid targetId, string ipAddr, string user, string password, string pJLinkPassword, AroundDeviceInfoList aroundDeviceInfo)
        {
            subscribe();
            var test = new Registration { AddWhenConnected = false };
            DeviceInfoBase device;
            // Uses the same locking as AddProjector; the stored entry is completed by
            // registrationFinished without adding the device.
            lock (_registrations)
            {
                ErrorId ret = awi.TestConnection(ipAddr, user, password, pJLinkPassword, targetId, out device);
                if (ret != ErrorId.Success)
                    return ret;
                test.State.DeviceId = device.Id;
                _registrations[sessionId] = test;
            }
            return ErrorId.ID_000_Success;
        }

        /// <summary>The state of the session's last registration or test, or of its last device control.</summary>
        public ErrorId QueryState(Guid sessionId, int requestType, out QueryStateInfo info)
        {
            // Only the DeviceControl request type reads control results; every other value reads
            // the registration.
            if (requestType == (int)QueryStateRequestType.DeviceControl)
            {
                List<Guid> targets;
                lock (_controlResults)
                {
                    _controlTargets.TryGetValue(sessionId, out targets);
                    // Executing while any target lacks a result, Completed once all have one. With
                    // no request, targets is null, and null?.All gives null rather than false, so
                    // State is Completed and the return is ErrorNotFoundDevice. For example, with
                    // targets {A, B} and only A answered, All is false and State is Executing; an
                    // empty target list gives Completed.
                    info = new QueryStateInfo { State = targets?.All(_controlResults.ContainsKey) == false ? InvokeState.Executing : InvokeState.Completed };
                }
                return targets == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
            }
            Registration registration;
            lock (_registrations)
                _registrations.TryGetValue(sessionId, out registration);
            // This is the live State object, not a copy.
            info = registration?.State;
            return registration == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
        }

        /// <summary>Forgets the session's registration; a test that has not finished then adds nothing.</summary>
        public void CancelAddProjector(Guid sessionId, Guid id)
        {
            // Removal is by session only. A test still running then finds no Executing entry when
            // it finishes.
            lock (_registrations)
                _registrations.Remove(sessionId);
        }

        public ErrorId RequestDeviceControl(Guid sessionId, List<ControlRequestData> requestList)
        {
            subscribe();
            var targets = requestList.ConvertAll(r => r.TargetId);
            lock (_controlResults)
            {
                // Old results of these targets are removed before the request is sent, so a result
                // from an earlier request does not mark this one Completed.
                targets.ForEach(t => _controlResults.Remove(t));
                _controlTargets[sessionId] = targets;
            }
            Guid requestId;
            // The targets stay recorded even if the request fails; results are matched by target
            // id, not by requestId.
            return awi.RequestDeviceControl(requestList, out requestId);
        }

        /// <summary>The results of the session's last control request, for the devices that have answered.</summary>
        public ErrorId GetDeviceControlResult(Guid sessionId, out List<ControlResponse> responseList)
        {
            List<Guid> targets;
            lock (_controlResults)
            {
                _controlTargets.TryGetValue(sessionId, out targets);
                // Lists only the targets that have answered. A session with no request gets an
                // empty list and ErrorNotFoundDevice.
                responseList = (targets ?? new List<Guid>()).Where(_controlResults.ContainsKey)
                    .Select(t => new ControlResponse { TargetId = t, ControlResult = new ControlCommandResponse { Control = _controlResults[t].Control, Result = _controlResults[t].Result } }).ToList();
            }
            return targets == null ? ErrorId.ErrorNotFoundDevice : ErrorId.ID_000_Success;
        }
    
        /// <summary>PJAW.exe's error log, as LoadErrorLog hands it in its completion event.</summary>
        private static List<DeviceErrorStatus> errorLog()
        {
            subscribe();
            lock (_errorLogLock)
            {
                // Cleared first so a log from an earlier load is not returned. Whatever the
                // completion event has stored by the time LoadErrorLog returns is the result; if
                // it has stored nothing, the result is an empty list.
                _errorLog = null;
                awi.LoadErrorLog();
                return _errorLog ?? new List<DeviceErrorStatus>();
            }
        }

        /// <summary>The logged errors of a device (every device for an empty id) that have not recovered; with plus, the recoveries too.</summary>
        private static ErrorId projectorError(Guid id, bool plus, out ProjectorErrorInfo info)
        {
            // Each log entry becomes one SystemHistoryInfo per status in its ErrorStatusList, all
            // sharing the entry's id, date, device and flags. For example, a recovered entry with
            // two statuses gives two rows when plus is set and none when it is not. An empty id
            // matches every device.
            info = new ProjectorErrorInfo
            {
                ErrorList = errorLog().Where(e => (id == Guid.Empty || e.Projector.Id == id) && (plus || !e.Recovered)).SelectMany(e => e.ErrorStatusList.Select(status => new SystemHistoryInfo
                {
                    Id = e.Id, Date = e.OccurredDateTime, DeviceId = e.Projector.Id, DeviceName = e.Projector.Name,
                    Type = status.Type, DetailMessageId = status.DetailMessageId, Recovered = e.Recovered, IsRead = e.IsRead,
                })).ToList(),
            };
            // Returns success for any log, empty included.
            return ErrorId.ID_000_Success;
        }

        public ErrorId GetProjectorError(Guid sessionId, Guid id, out ProjectorErrorInfo info) => projectorError(id, false, out info);

        public ErrorId GetProjectorErrorPlus(Guid sessionId, Guid id, out ProjectorErrorInfo info) => projectorError(id, true, out info);

        public ErrorId GetNumberUnreadErrorLog(Guid sessionId, out NumberUnreadErrorLogInfo info)
        {
            // Counts log entries, not statuses, and unread recovered entries are counted too.
            info = new NumberUnreadErrorLogInfo { Count = errorLog().Count(e => !e.IsRead) };
            return ErrorId.ID_000_Success;
        }
    
        /// <summary>Every device's logged errors, warnings and recoveries.</summary>
        public ErrorId GetSystemHistory(Guid sessionId, out List<SystemHistoryInfo> info)
        {
            ProjectorErrorInfo errors;
            ErrorId ret = projectorError(Guid.Empty, true, out errors);
            info = errors.ErrorList;
            return ret;
        }

        /// <summary>Writes the log as Download/system_history.csv beside the program; without needAllData, the recoveries are left out.</summary>
        public ErrorId CreateSystemHistoryFile(Guid sessionId, bool needAllData, out string path)
        {
            ProjectorErrorInfo errors;
            ErrorId ret = projectorError(Guid.Empty, needAllData, out errors);
            // The file name is fixed, so each call overwrites the previous file.
            path = downloadPath("system_history.csv");
            // Writes the header, then one line per status row. Only the device name is quoted.
            System.IO.File.WriteAllLines(path, new[] { "Date,Device,Type,Message,Recovered" }.Concat(errors.ErrorList.Select(e =>
                string.Format("{0:yyyy/MM/dd HH:mm:ss},\"{1}\",{2},{3},{4}", e.Date, e.DeviceName, e.Type, e.DetailMessageId, e.Recovered))));
            return ret;
        }

        /// <summary>The device's logged errors from startDate to endDate (with the recoveries when beAllInfos) as log_&lt;device id&gt;.csv.</summary>
        public ErrorId CreateLogDataFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path, bool beAllInfos)
        {
            path = null;
            // An unknown id writes no file and leaves path null.
            if (!(awi.GetNode(projectorId) is DeviceInfoBase))
                return ErrorId.ErrorNotFoundDevice;
            ProjectorErrorInfo errors;
            ErrorId ret = projectorError(projectorId, beAllInfos, out errors);
            path = downloadPath("log_" + projectorId + ".csv");
            // The range is inclusive at both ends and is applied to each row's date, so an endDate
            // at midnight leaves out the rest of that day.
            System.IO.File.WriteAllLines(path, new[] { "Date,Type,Message,Recovered" }.Concat(errors.ErrorList.Where(e => e.Date >= startDate && e.Date <= endDate)
                .Select(e => string.Format("{0:yyyy/MM/dd HH:mm:ss},{1},{2},{3}", e.Date, e.Type, e.DetailMessageId, e.Recovered))));
            return ret;
        }

        /// <summary>Clears PJAW.exe's error log.</summary>
        public ErrorId DeleteHistory(Guid sessionId) => awi.ClearErrorLog();
    }
}

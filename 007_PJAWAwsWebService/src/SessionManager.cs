/*
 * The sessions of the web service's clients: opened by Login and Start, closed by Logout and End,
 * and looked up by the Guid that each request carries.
 */
using System;
using System.Collections.Generic;
using PJAW.UserList;

namespace PJAW.AwsWebService
{
    /// <summary>
    /// One shared instance serves all callers through Instance, and every read or write of the
    /// session table takes a lock on that table. A client gets its session Guid from OpenSession
    /// and passes it back on each later call.
    /// </summary>
    public class SessionManager
    {
        private class Session
        {
            public string UserName;
            public UserAuth Auth;
            public Guid ProjectorId;
        }

        public static SessionManager Instance { get; } = new SessionManager();

        /// <summary>
        /// The table is keyed by session Guid. It is locked on itself in every method, so callers
        /// on different threads see a consistent table.
        /// </summary>
        private readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();

        /// <summary>
        /// This never fails. The new id is a fresh Guid, returned through sessionId, and the result
        /// is always ID_000_Success.
        /// </summary>
        public ErrorId OpenSession(string userName, UserAuth auth, Guid projectorId, out Guid sessionId)
        {
            sessionId = Guid.NewGuid();
            lock (_sessions)
                _sessions[sessionId] = new Session { UserName = userName, Auth = auth, ProjectorId = projectorId };
            return ErrorId.ID_000_Success;
        }

        public ErrorId CloseSession(Guid sessionId, out string userName, out Guid projectorId)
        {
            // The lookup and the removal happen under one lock. If two callers close the same id,
            // only one of them gets the user name and a success result.
            Session session;
            lock (_sessions)
            {
                _sessions.TryGetValue(sessionId, out session);
                _sessions.Remove(sessionId);
            }
            // An unknown id yields a null userName, Guid.Empty for projectorId, and
            // ID_6001_SessionNotFound.
            userName = session?.UserName;
            projectorId = session?.ProjectorId ?? Guid.Empty;
            return session == null ? ErrorId.ID_6001_SessionNotFound : ErrorId.ID_000_Success;
        }

        public ErrorId IsExistSession(Guid sessionId)
        {
            lock (_sessions)
                return _sessions.ContainsKey(sessionId) ? ErrorId.ID_000_Success : ErrorId.ID_6001_SessionNotFound;
        }

        public ErrorId GetSessionInfo(Guid sessionId, out string userName, out UserAuth auth)
        {
            Session session;
            lock (_sessions)
                _sessions.TryGetValue(sessionId, out session);
            userName = session?.UserName;
            // For an unknown id, auth falls back to UserAuth.User and userName is null, so callers
            // must check the returned ErrorId before using either value.
            auth = session?.Auth ?? UserAuth.User;
            return session == null ? ErrorId.ID_6001_SessionNotFound : ErrorId.ID_000_Success;
        }

        /// <summary>Remembers the device that the session's user has chosen last.</summary>
        public ErrorId UpdateProjectorId(Guid sessionId, Guid projectorId)
        {
            lock (_sessions)
            {
                Session session;
                if (!_sessions.TryGetValue(sessionId, out session))
                    return ErrorId.ID_6001_SessionNotFound;
                session.ProjectorId = projectorId;
            }
            return ErrorId.ID_000_Success;
        }
    }
}

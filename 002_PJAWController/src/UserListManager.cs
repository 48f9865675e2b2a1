/*
 * The users that may sign in to the main server's clients, kept in user_list.xml of the data
 * folder with a hash of each password. Without that file the list starts from
 * Default_user_list.xml of the init-setting folder, as the projector tree does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PJAW.DataAccesser;

namespace PJAW.UserList
{
    /// <summary>
    /// One entry of the user file, which is read and written as a whole list through XmlFileAccess.
    /// The password is held only as the output of hash, and DeviceId stays Guid.Empty until
    /// UpdateDeviceId sets it.
    /// </summary>
    [Serializable]
    public class RegistUser
    {
        public string UserName { get; set; }
        public string PasswordHash { get; set; }
        public UserAuth Auth { get; set; }
        public Guid DeviceId { get; set; }
    }

    public class UserListManager
    {
        public static UserListManager Instance { get; } = new UserListManager();

        /// <summary>
        /// Guards _users and the file writes; every public method reads or changes the list only
        /// while holding it.
        /// </summary>
        private readonly object _lock = new object();
        private List<RegistUser> _users = new List<RegistUser>();

        private static string path => Path.Combine(ApplicationInfo.DataFolderPath, "user_list.xml");

        /// <summary>
        /// The path and the accessor are rebuilt on each use rather than cached.
        /// </summary>
        private static IDataAccess<List<RegistUser>> access => new XmlFileAccess<List<RegistUser>>(path, true, false);

        /// <summary>
        /// A null password hashes like an empty one, so each matches the other at sign-in.
        /// </summary>
        private static string hash(string password) => Privatra.Crypt.MD5.Encrypt(password ?? string.Empty);

        /// <summary>Reads the user file; no file is an empty list.</summary>
        public ErrorId Load()
        {
            List<RegistUser> users;
            lock (_lock)
            {
                string initial = Path.Combine(ApplicationInfo.InitSettingFileFolder, "Default_user_list.xml");
                // The default file is copied only when no user file exists, so an existing list is
                // never overwritten. With neither file present, the list starts empty and Load
                // still returns Success.
                if (!File.Exists(path) && File.Exists(initial))
                    File.Copy(initial, path);
                // A failed read returns ErrorLoadUserList and leaves the previous in-memory list
                // as it was.
                if (!File.Exists(path))
                    _users = new List<RegistUser>();
                else if (access.GetData(out users))
                    _users = users;
                else
                    return ErrorId.ErrorLoadUserList;
            }
            return ErrorId.Success;
        }

        /// <summary>
        /// Writes the whole list; a failed write is reported as AW_WEB_ERROR_INTERNAL_SERVER_ERROR,
        /// while the change already made in memory stays.
        /// </summary>
        private ErrorId save() => access.SetData(_users) ? ErrorId.Success : ErrorId.AW_WEB_ERROR_INTERNAL_SERVER_ERROR;

        private RegistUser find(string userName) => _users.Find(u => u.UserName == userName);

        // Runs the edit on the user of that name under the lock and saves the list.
        private ErrorId edit(string userName, Func<RegistUser, ErrorId> change)
        {
            lock (_lock)
            {
                var user = find(userName);
                if (user == null)
                    return ErrorId.ErrorNotFoundUser;
                ErrorId ret = change(user);
                // Only a Success from the change is saved, so a rejected change, such as a wrong
                // old password, writes nothing.
                return ret == ErrorId.Success ? save() : ret;
            }
        }

        public ErrorId AddUser(string userName, string password, UserAuth auth)
        {
            if (string.IsNullOrEmpty(userName))
                return ErrorId.ErrInternal;
            lock (_lock)
            {
                // Names are compared exactly and case-sensitively by find, and a name already
                // present is refused.
                if (find(userName) != null)
                    return ErrorId.ErrorAlreadyExistsUser;
                _users.Add(new RegistUser { UserName = userName, PasswordHash = hash(password), Auth = auth });
                return save();
            }
        }

        /// <summary>
        /// Overwrites the password and authority without checking the old password; DeviceId is
        /// kept.
        /// </summary>
        public ErrorId ChangeUser(string userName, string password, UserAuth auth) =>
            edit(userName, user => { user.PasswordHash = hash(password); user.Auth = auth; return ErrorId.Success; });

        public ErrorId ChangeUserPassword(string userName, string oldPassword, string newPassword) =>
            edit(userName, user =>
            {
                // The old password must hash to the stored value; if it does not,
                // ErrorUserPassword is returned and the stored hash is left as it was.
                if (user.PasswordHash != hash(oldPassword))
                    return ErrorId.ErrorUserPassword;
                user.PasswordHash = hash(newPassword);
                return ErrorId.Success;
            });

        public ErrorId UpdateDeviceId(string userName, Guid deviceId) =>
            edit(userName, user => { user.DeviceId = deviceId; return ErrorId.Success; });

        public ErrorId DeleteUser(string userName)
        {
            // Removes every entry with that name and saves only when at least one was removed;
            // otherwise it returns ErrorNotFoundUser.
            lock (_lock)
                return _users.RemoveAll(u => u.UserName == userName) > 0 ? save() : ErrorId.ErrorNotFoundUser;
        }

        public ErrorId CheckUserPassword(string userName, string password)
        {
            UserAuth auth;
            Guid deviceId;
            return IsExistUser(userName, password, out auth, out deviceId);
        }

        public ErrorId IsExistUser(string userName, string password, out UserAuth auth, out Guid deviceId)
        {
            lock (_lock)
            {
                var user = find(userName);
                // The out values are assigned before the null check. An unknown user yields
                // General and Guid.Empty, and a wrong password still yields the stored authority
                // and device id.
                auth = user?.Auth ?? UserAuth.General;
                deviceId = user?.DeviceId ?? Guid.Empty;
                if (user == null)
                    return ErrorId.ErrorNotFoundUser;
                return user.PasswordHash == hash(password) ? ErrorId.Success : ErrorId.ErrorUserPassword;
            }
        }

        /// <summary>Every user for an administrator; only the user itself for anyone else.</summary>
        public ErrorId GetUserList(string userName, UserAuth auth, out List<RegistUserInfo> list)
        {
            // An Admin sees every entry; anyone else sees only entries whose name equals userName.
            // The copies leave out PasswordHash, and the result is Success even when the list is
            // empty.
            lock (_lock)
                list = _users.FindAll(u => auth == UserAuth.Admin || u.UserName == userName)
                             .ConvertAll(u => new RegistUserInfo { UserName = u.UserName, Auth = u.Auth, DeviceId = u.DeviceId });
            return ErrorId.Success;
        }
    }
}

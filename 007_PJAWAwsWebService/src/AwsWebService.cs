/*
 * Serves the program's web API operations: user login and sessions, users, the device and group
 * tree, device details, history and sensor data, report files, licensing, notification and gateway
 * settings, and device control. Each public operation turns its request object into a call on a
 * fresh AwsRemoteClient and packs the returned ErrorId and out values into a response object. The
 * shared state is the SessionManager.Instance singleton: Login and Start open sessions, Logout and
 * End close them, and most other operations first check the session id with IsExistSession and
 * call the remote client only on ID_000_Success. Operations that change users or global settings
 * also call checkOperationAuthority, which requires the session's authority to equal Admin. A
 * handful of calls, including activation, license, language, application info, password checks and
 * the state queries, run without any session.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PJAW.AwsWebService.Data;
using PJAW.AwsWebService.Data.Data_API;
using PJAW.RemoteClient;
using PJAW.RemoteInterface.Data.Data_API;
using PJAW.RemoteInterface.Data;
using PJAW.UserList;
using PJAW.UserManager;
using PJAW.UserManager.Data;
using PJAW.Configuration;
using PJAW.Activation;
using System.IO;
using PJAW.Data;
using PJAW.PjmcLinkData.Response;

namespace PJAW.AwsWebService
{
    /// <summary>
    /// AWSのWeb API
    /// </summary>
    public class AwsWebService : AwsWebServiceInterface, brinotixInterface
    {
        #region IWebService メンバー

        /// <summary>
        /// ログインする
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>権限情報</returns>
        public LoginResponse Login(LoginRequest req)
        {
            // The response starts empty and each step overwrites Result, so the caller sees the
            // ErrorId of the last step that ran.
            LoginResponse res = new LoginResponse();
            // A new remote client is built for this call only; like the other operations here,
            // none is kept between calls.
            AwsRemoteClient remoteClient = new AwsRemoteClient();

            // アクティベーションの状態を取得する
            res.Result = remoteClient.IsActivationActive();
            // Activation is checked before the credentials are looked at. If it is not active, the
            // method returns at once: Info is never assigned and no login event is logged.
            if (ErrorId.ID_000_Success != res.Result)
            {
                return res;
            }

            // ユーザ認証
            UserAuth auth;
            Guid projectorId;
            Guid sessionId;
            // The LoginInfo is created before authentication, so even a failed login returns an
            // Info object whose fields keep their defaults (Guid.Empty ids) instead of a null
            // Info.
            LoginInfo info = new LoginInfo();
            // Guid.Empty goes in the first argument, as in the password checks further down,
            // because no session exists yet. On success the remote call also reports the user's
            // authority and projector id through the out parameters.
            res.Result = remoteClient.IsExistUser(System.Guid.Empty, req.user, req.password, out auth, out projectorId);
            if (ErrorId.ID_000_Success == res.Result)
            {
                // 認証成功し、セッションを作成する。
                res.Result = SessionManager.Instance.OpenSession(req.user, auth, projectorId, out sessionId);
                if (ErrorId.ID_000_Success == res.Result)
                {
                    info.Auth = auth;
                    info.ProjectorId = projectorId;
                    // From here on SessionId identifies the caller. Later operations pass it back
                    // in their requests, and Logout uses it to close the session.
                    info.SessionId = sessionId;

                    // アクティベーション期限切れが迫っているかどうか取得する
                    res.Result = remoteClient.IsActivationExpireSoon();

                    // イベントログを記録する。
                    remoteClient.SetLogInOutEventLog(string.Format("{0} Log in.", req.user));
                }
            }
            else
            {
                // イベントログを記録する。
                remoteClient.SetLogInOutEventLog(string.Format("{0} Log in Error.", req.user));
            }

            //結果を返す
            res.Info = info;
            // Result here is the expiry status on full success, the OpenSession error, or the
            // authentication error, in that order of precedence.
            return res;
        }

        /// <summary>
        /// ログアウトする
        /// </summary>
        /// <param name="req">セッション情報</param>
        public void Logout(SessionRequest req)
        {
            string userName;
            Guid projectorId;
            // セッションを終了する。
            SessionManager.Instance.CloseSession(req.SessionId, out userName, out projectorId);
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // UpdateDeviceId gets the closed session's id together with the name and projector id
            // from CloseSession. After it, the "Log out." event is logged with that same name.
            remoteClient.UpdateDeviceId(req.SessionId, userName, projectorId);

            // イベントログを記録する。
            remoteClient.SetLogInOutEventLog(string.Format("{0} Log out.", userName));
        }


        /// <summary>
        /// ログインする(API用)
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>権限情報</returns>
        public StartResponse Start(StartRequest req)
        {
            // API variant of Login. It does not check IsActivationActive, writes no login events,
            // and returns only the session id.
            StartResponse res = new StartResponse();
            AwsRemoteClient remoteClient = new AwsRemoteClient();

            // ユーザ認証
            UserAuth auth;
            Guid projectorId;
            Guid sessionId;
            StartInfo info = new StartInfo();
            // Authentication is the same as in Login, with Guid.Empty in the first argument and
            // the authority and projector id coming back through the out parameters.
            res.Result = remoteClient.IsExistUser(System.Guid.Empty, req.user, req.password, out auth, out projectorId);
            if (ErrorId.ID_000_Success == res.Result)
            {
                // 認証成功し、セッションを作成する。
                res.Result = SessionManager.Instance.OpenSession(req.user, auth, projectorId, out sessionId);
                // The session is opened with the authenticated user's authority and projector id,
                // even though only the session id is returned to the caller.
                if (ErrorId.ID_000_Success == res.Result)
                {
                    // Only SessionId is copied into StartInfo. Auth and the projector id stay
                    // inside the session and are read back later through SessionManager.
                    info.SessionId = sessionId;

                    // アクティベーション期限切れが迫っているかどうか取得する
                    res.Result = remoteClient.IsActivationExpireSoon();
                }
            }

            //結果を返す
            res.Info = info;
            // On failure, Info is still a StartInfo whose SessionId keeps its default.
            return res;
        }

        /// <summary>
        /// ログアウトする(API用)
        /// </summary>
        /// <param name="req">セッション情報</param>
        public void End(EndRequest req)
        {
            string userName;
            Guid projectorId;
            // セッションを終了する。
            SessionManager.Instance.CloseSession(req.SessionId, out userName, out projectorId);
            // Same sequence as Logout: close the session, then pass its stored name and projector
            // id to UpdateDeviceId. Nothing is written to the event log here, and the CloseSession
            // result is not checked.
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            remoteClient.UpdateDeviceId(req.SessionId, userName, projectorId);
        }

        /// <summary>
        /// ユーザを追加する。
        /// </summary>
        /// <param name="req">ユーザ名</param>
        /// <returns>エラーID</returns>
        public ErrorResponse AddUser(AddUserRequest req)
        {
            // The three checks run in order (session exists, caller is Admin, remote add), and the
            // first failure's ErrorId is what gets returned.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる。
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // An unknown or expired session stops here with the code from IsExistSession, before
            // any authority lookup.
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 設定可能な権限を保持しているかどうかを調べる。
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                // checkOperationAuthority compares the authority for equality, so only an Admin
                // session passes. A User session gets ID_6006 and the remote client is never
                // created.
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    // The new user's name, password and authority go to the remote side unchanged.
                    // The session id is passed as well, so the remote side can link the change to
                    // the caller.
                    AwsRemoteClient remoteClient = new AwsRemoteClient();

                    // ユーザを追加する。
                    ret.Result = remoteClient.AddUser(req.SessionId, req.user, req.password, req.Auth);
                }
            }

            // 結果を返す。
            return ret;
        }

        /// <summary>
        /// ユーザー情報を変更する
        /// </summary>
        /// <param name="req">ユーザー情報</param>
        /// <returns>エラーID</returns>
        public ErrorResponse ChangeUser(AddUserRequest req)
        {
            // Unlike AddUser, this does not require Admin. isPossibleChangeUser also lets an
            // ordinary user change their own entry, provided the authority stays the same.
            ErrorResponse ret = new ErrorResponse();

            // 有効なセッションかどうかを調べる。
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // If the session check fails, its ErrorId is returned and isPossibleChangeUser is
            // never called.
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // ユーザー情報を変更可能かどうかを調べる
                if (isPossibleChangeUser(req.SessionId ,req.user, req.Auth))
                {

                    // This point is reached for an Admin session, or for a User session whose
                    // request repeats its own name and authority. Any other request gets ID_6008
                    // without contacting the remote side.
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    // The password and authority in the request are sent as given. For a User
                    // session the authority equals the current one, because isPossibleChangeUser
                    // checked that.
                    ret.Result = remoteClient.ChangeUser(req.SessionId, req.user, req.password, req.Auth);
                }
                else
                {
                    // 権限なしエラー
                    ret.Result = ErrorId.ID_6008;
                }
            }

            // 結果を返す。
            return ret;

        }

        /// <summary>
        /// ユーザを削除する。
        /// </summary>
        /// <param name="req">ユーザ名</param>
        /// <returns>エラーID</returns>
        public ErrorResponse DeleteUser(DeleteUserInfo req)
        {
            // Same gate as AddUser: valid session first, then an exact Admin match, then the
            // remote delete.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる。
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 設定可能な権限を保持しているかどうかを調べる。
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                // For a non-Admin caller this holds ID_6006 from checkOperationAuthority, or the
                // GetSessionInfo error if the session vanished between the two checks.
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    // Only the user name from the request identifies the account to delete. The
                    // session id goes along with it to the remote call.
                    AwsRemoteClient remoteClient = new AwsRemoteClient();

                    // ユーザを削除する。
                    ret.Result = remoteClient.DeleteUser(req.SessionId, req.user);
                }
            }

            // 結果を返す。
            return ret;
        }

        /// <summary>
        /// ユーザ一覧を取得する。
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>共通レスポンス情報</returns>
        public UserListResponse GetUserList(SessionRequest req)
        {
            // userList is assigned only by the remote call. When the session check fails, Info is
            // never set and keeps the response's default.
            List<UserInfo> userList;

            // ユーザー一覧取得
            UserListResponse ret = new UserListResponse();
            // The session must exist before its name and authority can be read below.
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // These locals receive the caller's own name and authority from the session, not
                // values supplied in the request.
                string userName;
                UserAuth auth;

                // セッション情報を取得する。
                SessionManager.Instance.GetSessionInfo(req.SessionId, out userName, out auth);

                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote list call receives the caller's name and authority along with the
                // session id, so what it returns can depend on who is asking.
                ret.Result = remoteClient.GetUserList(req.SessionId, userName, auth, out userList);
                // Info is assigned whatever the remote call produced, even when its Result is not
                // success.
                ret.Info = userList;
            }

            return ret;
        }

        /// <summary>
        /// ユーザーパスワードをチェックする
        /// </summary>
        /// <param name="req">ユーザー名、パスワード</param>
        /// <returns>結果</returns>
        public ErrorResponse CheckUserPassword(LoginRequest req)
        {
            // Needs no session: the credentials are checked directly and only an ErrorId comes
            // back.
            ErrorResponse res = new ErrorResponse();

            // リモートに問い合わせる
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Guid.Empty fills the session argument, as in Login, since this check runs without a
            // session.
            res.Result = remoteClient.CheckUserPassword(System.Guid.Empty, req.user, req.password);
            return res;
        }

        /// <summary>
        /// ユーザーパスワードを変更する
        /// </summary>
        /// <param name="req">ユーザー名、パスワード</param>
        /// <returns>結果</returns>
        public ErrorResponse ChangeUserPassword(ChangeUserPasswordRequest req)
        {
            // Needs no session either. The old password is sent along with the new one, so the
            // remote side can verify it before changing anything.
            ErrorResponse res = new ErrorResponse();

            // リモートに問い合わせる
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // The result is just the ErrorId from the remote side; no session or event log entry
            // is touched.
            res.Result = remoteClient.ChangeUserPassword(System.Guid.Empty, req.user, req.oldPassword, req.newPassword);
            return res;
        }

        /// <summary>
        /// プロジェクタツリー情報を取得する
        /// (グループ情報を含む)
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>プロジェクタツリー情報</returns>
        public GetProjectorTreeResponse GetProjectorTree(SessionRequest req)
        {
            // root is filled only through the out parameter. When the session check fails, Info
            // keeps the response's default.
            RemoteTreeNode root;

            GetProjectorTreeResponse ret = new GetProjectorTreeResponse();
            // Standard gate used by the data operations below: only ID_000_Success lets the remote
            // call run, and any other code is returned as is.
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクタツリー情報
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Returns the whole tree as one root node, which includes the group nodes.
                ret.Result = remoteClient.GetProjectorTree(req.SessionId, out root);
                // Info is set even when Result is an error, to whatever the remote call put into
                // root.
                ret.Info = root;
            }

            return ret;
        }

        /// <summary>
        /// プロジェクタ情報を取得する
        /// </summary>
        /// <param name="req">プロジェクタ取得リクエスト情報</param>
        /// <returns>プロジェクタ情報</returns>
        public ProjectorResponse GetProjector(GetNodeRequest req)
        {
            // node comes from the remote call. Its Id is read only on success, when SessionManager
            // is told which projector is selected.
            RemoteProjectorInfo node;

            ProjectorResponse ret = new ProjectorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクタツリー情報
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The node is looked up by id and by the node type in the request.
                ret.Result = remoteClient.GetProjector(req.SessionId, req.id, req.Type, out node);
                ret.Info = node;

                // sessionに対して現在選択されているdeviceIdをセットする
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    // Selecting a projector records its id in the session. This is the projector
                    // id that End and Logout later pass to UpdateDeviceId. A failed lookup leaves
                    // the session's projector id as it was.
                    SessionManager.Instance.UpdateProjectorId(req.SessionId, node.Id);
                }
            }

            return ret;
        }

        /// <summary>
        /// デバイス情報を取得する
        /// </summary>
        /// <param name="req">デバイス取得リクエスト情報</param>
        /// <returns>プロジェクタ情報</returns>
        public DeviceDetailResponse GetDeviceDetail(DeviceNodeRequest req)
        {
            //デバイス情報格納用
            List<DeviceDetailInfo> deviceList = new List<DeviceDetailInfo>();

            // deviceList exists before the session check, so an invalid session returns an empty
            // list in Info rather than null.
            DeviceDetailResponse ret = new DeviceDetailResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // This DeviceDetailInfo is replaced by the out parameter of
                // internalGetDeviceDetail. A DeviceId of Guid.Empty below means "every device the
                // session can list", and any other value means that one device.
                DeviceDetailInfo node = new DeviceDetailInfo();

                // デバイス情報
                AwsRemoteClient remoteClient = new AwsRemoteClient();

                //デバイスIDがemptyの場合
                if (req.DeviceId == Guid.Empty)
                {
                    //デバイスのguidを取得する
                    List<DeviceIdInfo> infoList = null;
                    // When the id list cannot be fetched, its error becomes Result and deviceList
                    // stays empty.
                    ret.Result = remoteClient.GetDeviceIdList(req.SessionId, out infoList);
                    if (ret.Result == ErrorId.ID_000_Success)
                    {
                        // errorId holds the result of the most recent device, so after the loop it
                        // is the last device's code.
                        ErrorId errorId = ErrorId.ID_000_Success;
                        // ID_901_Success_WithError acts as a marker meaning "no device has
                        // succeeded yet". It stays in Result only until the first success.
                        ret.Result = ErrorId.ID_901_Success_WithError;
                        // Each device's details are added to the list, whether its own call
                        // succeeded or not, so the list has one entry per listed id.
                        foreach (DeviceIdInfo deviceInfo in infoList)
                        {
                            //デバイスIDを指定してデバイスの情報の取得する
                            ErrorId errorRet = internalGetDeviceDetail(remoteClient, req, deviceInfo.DeviceId, out node);

                            //デバイス情報を追加
                            deviceList.Add(node);
                            // This is overwritten on every pass. Only the last device's code
                            // survives.
                            errorId = errorRet;

                            //正常終了のセット
                            if (ErrorId.ID_000_Success != ret.Result && errorRet == ErrorId.ID_000_Success)
                            {
                                // Result switches to ID_000_Success the first time a device
                                // succeeds and then stays there. With devices A failing, B
                                // succeeding and C failing, Result ends as ID_000_Success.
                                ret.Result = ErrorId.ID_000_Success;
                            }
                        }

                        // The marker is still present only if no device succeeded. That includes
                        // an empty id list, where errorId is still its initial ID_000_Success.
                        if (ErrorId.ID_901_Success_WithError == ret.Result)
                        {
                            // With every device failing, Result becomes the last device's error.
                            // If A fails with X and B with Y, Result is Y. If the list is empty,
                            // Result is ID_000_Success and Info is empty.
                            ret.Result = errorId;
                        }
                    }
                }
                else
                {
                    //デバイスIDを指定してデバイスの情報の取得する
                    ret.Result = internalGetDeviceDetail(remoteClient, req, req.DeviceId, out node);
                    //デバイス情報を追加
                    deviceList.Add(node);
                }
            }

            //結果の格納
            ret.Info = deviceList;

            // Result is the session error, the id-list error, the combined per-device outcome, or
            // the single device's result when an explicit DeviceId was given.
            return ret;
        }

        /// <summary>
        /// デバイス情報を取得する 内部用メソッド
        /// </summary>
        /// <param name="instance">RemoteCliant</param>
        /// <param name="req">デバイス取得リクエスト情報</param>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="info">取得情報格納用情報</param>
        /// <returns>エラー情報</returns>
        private ErrorId internalGetDeviceDetail(AwsRemoteClient instance, DeviceNodeRequest req, Guid deviceId, out DeviceDetailInfo info)
        {
            // Shared by both branches of GetDeviceDetail. It fetches one device, stamps the id
            // onto the result, and marks the device as selected in the session when the fetch
            // succeeds.
            ErrorId ret;
            // The node type comes from the request, so every device fetched in the all-devices
            // loop uses the same type.
            DeviceNodeType type = req.Type;

            // デバイス情報
            ret = instance.GetDeviceDetail(req.SessionId, deviceId, type, out info);
            // The id is written onto the returned info whatever the remote result was, so each
            // entry in GetDeviceDetail's list can be matched to its device. This requires the
            // remote call to hand back a non-null info.
            info.DeviceId = deviceId;
            // sessionに対して現在選択されているdeviceIdをセットする
            if (ret == ErrorId.ID_000_Success)
            {
                // In the all-devices loop this runs for each successful device, so the session
                // ends up pointing at the last device that succeeded.
                SessionManager.Instance.UpdateProjectorId(req.SessionId, info.DeviceId);
            }

            // Returns only the remote ErrorId. The session update above reports no outcome.
            return ret;
        }


        /// <summary>
        /// アクティベーション情報を取得する
        /// </summary>
        /// <returns>レスポンス情報</returns>
        public ActivationInfoResponse GetActivationInfo()
        {
            // Needs no session; it reads the activation information directly.
            ActivationInfoResponse res = new ActivationInfoResponse();

            // アクティベーション情報を取得する。
            RemoteActivationInfo info;
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Info is assigned whatever the out parameter holds, even on failure.
            res.Result = remoteClient.GetActivationInfo(out info);
            res.Info = info;
            return res;
        }

        /// <summary>
        /// ライセンスの有効性を確認する
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>権限情報</returns>
        public GetLicenseStatusResponse GetLicenseStatus(LoginRequest req)
        {
            // The Result of this response can come from authentication, from GetLicenseInfo, or
            // stay at the authentication success when only the status lookup fails.
            GetLicenseStatusResponse res = new GetLicenseStatusResponse();

            // One client serves both the authentication and the status query.
            AwsRemoteClient amwWebClient = new AwsRemoteClient();

            // ユーザ認証
            UserAuth auth;
            Guid projectorId;
            // IsExistUserNotLicense checks the credentials and reports the authority and projector
            // id. It is called the same way as IsExistUser in Login, with Guid.Empty first.
            res.Result = amwWebClient.IsExistUserNotLicense(System.Guid.Empty, req.user, req.password, out auth, out projectorId);
            // Bad credentials return at once with only Result set. No license information is read.
            if (ErrorId.ID_000_Success != res.Result)
            {
                return res;
            }

            // アクティベーション情報を取得する
            GetLicenseInfoResponse r = GetLicenseInfo();
            // GetLicenseInfo is this class's own public operation, so it builds its own remote
            // client. A failure copies its Result and the license ErrorID into this response.
            if (r.Result != ErrorId.ID_000_Success)
            {
                res.Result = r.Result;
                // This reads Info from the failed license response, so GetLicenseInfo must still
                // return a non-null Info on failure.
                res.ErrorID = r.Info.ErrorID;
                return res;
            }
            LicenseType status;
            // The status query's ErrorId is kept in a local only. Result still holds the success
            // code from authentication.
            ErrorId id = amwWebClient.GetLicenseStatus(out status);
            // Auth and Status are filled only when the status query succeeds; otherwise they keep
            // their defaults.
            if (id == ErrorId.ID_000_Success)
            {
                res.Auth = auth;
                res.Status = status;
            }
            // At this point Result is ID_000_Success from authentication, whether or not Auth and
            // Status were filled.
            return res;
        }

        /// <summary>
        /// アクティベーション情報を取得する
        /// </summary>
        /// <returns>レスポンス情報</returns>
        public GetLicenseInfoResponse GetLicenseInfo()
        {
            // Needs no session. LoginStatus above and GetLicenseMInfo further down reach the same
            // remote GetLicenseInfo call.
            GetLicenseInfoResponse res = new GetLicenseInfoResponse();

            // アクティベーション情報を取得する。
            RemoteLicenseInfo info;

            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Info is set to whatever the out parameter holds. On failure GetLicenseStatus reads
            // its ErrorID from here.
            res.Result = remoteClient.GetLicenseInfo(out info);
            res.Info = info;
            return res;
        }

        /// <summary>
        /// アクティベーション情報を書き込む（キーコード）
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>レスポンス情報</returns>
        public CheckLicenseWithCodeResponse CheckLicenseWithCode(SetupLicenseCodeRequest req)
        {
            // Needs no session. The whole request is handed to the remote side, and its outcome
            // comes back in SetupResult.
            CheckLicenseWithCodeResponse res = new CheckLicenseWithCodeResponse();

            // アクティベーション情報を取得する。
            SetupLicenseCodeResult info;

            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // The same request type is used for SetupLicenseWithCode. Calling this first lets the
            // code be checked without setting it up.
            res.Result = remoteClient.CheckLicenseWithCode(req, out info);
            res.SetupResult = info;
            return res;
        }

        /// <summary>
        /// アクティベーション情報を書き込む（キーコード）
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>レスポンス情報</returns>
        public SetupLicenseWithCodeResponse SetupLicenseWithCode(SetupLicenseCodeRequest req)
        {
            // Needs no session. This one passes the request to SetupLicenseWithCode on the remote
            // side, which applies the code instead of only checking it.
            SetupLicenseWithCodeResponse res = new SetupLicenseWithCodeResponse();

            // アクティベーション情報を取得する。
            SetupLicenseCodeResult info;

            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // SetupResult holds the remote outcome object and Result holds its ErrorId, both taken
            // directly from the remote call.
            res.Result = remoteClient.SetupLicenseWithCode(req, out info);
            res.SetupResult = info;
            return res;
        }

        /// <summary>
        /// 追加のライセンス情報を取得する。
        /// </summary>
        /// <returns>権限情報</returns>
        public GetLicenseInfoAllResponse GetLicenseInfoAll()
        {
            // Needs no session. It returns the main license information and the list of additional
            // licenses together from one remote call.
            GetLicenseInfoAllResponse res = new GetLicenseInfoAllResponse();

            AwsRemoteClient amwWebClient = new AwsRemoteClient();
            RemoteLicenseInfo remoteLicenseInfo;
            List<LMLicense> additionalLicenseInfo;
            // Both out values are taken from a single remote call, so the main and the additional
            // license data come from the same query.
            res.Result = amwWebClient.GetLicenseInfoAll(out remoteLicenseInfo,out additionalLicenseInfo);

            res.Info = remoteLicenseInfo;
            // The additional licenses are stored under the AddtionalLicenseInfo property name
            // exactly as the response type spells it.
            res.AddtionalLicenseInfo = additionalLicenseInfo;

            return res;
        }


        /// <summary>
        /// アクティベーション情報を書き込む（ファイル）
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>レスポンス情報</returns>
        public CheckLicenseWithFileResponse CheckLicenseWithFile(CheckLicenseWithFileRequest req)
        {
            // Only the file path from the request is passed on. The remote side reads and checks
            // the license file and reports through CheckResult.
            CheckLicenseWithFileResponse res = new CheckLicenseWithFileResponse();

            // アクティベーション情報を取得する。
            CheckLicenseFileResult info;

            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // The path is passed as given, with no check here that the file exists.
            res.Result = remoteClient.CheckLicenseWithFile(req.LicenseFilePath, out info);
            res.CheckResult = info;
            return res;
        }

        /// <summary>
        /// アクティベーション情報を書き込む（ファイル）
        /// </summary>
        /// <param name="req">ユーザ名、パスワード</param>
        /// <returns>レスポンス情報</returns>
        public SetupLicenseWithFileResponse SetupLicenseWithFile(SetupLicenseWithFileRequest req)
        {
            // This is the file-based counterpart of SetupLicenseWithCode: the remote side applies
            // the license file found at the given path.
            SetupLicenseWithFileResponse res = new SetupLicenseWithFileResponse();

            // アクティベーション情報を取得する。
            SetupLicenseFileResult info;

            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // SetupResult is filled from the out parameter whatever the ErrorId was.
            res.Result = remoteClient.SetupLicenseWithFile(req.LicenseFilePath, out info);
            res.SetupResult = info;
            return res;
        }

        /// <summary>
        /// プロジェクタリストを取得する
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>プロジェクタリストレスポンス情報</returns>
        public GetProjectorListResponse GetProjectorList(SessionRequest req)
        {
            // list is filled only by the remote call. An invalid session leaves Info at the
            // response's default.
            List<ProjectorListInfo> list;

            GetProjectorListResponse ret = new GetProjectorListResponse();
            // The same session gate as GetProjectorTree, but the result is a flat list instead of
            // a tree.
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクタリスト
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                ret.Result = remoteClient.GetProjectorList(req.SessionId, out list);
                ret.Info = list;
            }

            return ret;
        }
        #endregion

        #region Device Device_API
        /// <summary>
        /// デバイスのId一覧を取得する。
        /// </summary>
        /// <param name="req">共通情報</param>
        /// <returns>レスポンス情報</returns>
        public DeviceIdListResponse GetDeviceIdList(EndRequest req)
        {
            // Returns the device ids the session can see. GetDeviceDetail and
            // GetDeviceTemperatureHistory use the same remote call when the request's DeviceId is
            // Guid.Empty.
            DeviceIdListResponse ret = new DeviceIdListResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // The local is named the same as its element type, DeviceIdInfo, but holds the
                // whole list.
                List<DeviceIdInfo> DeviceIdInfo;

                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info is set to the remote list even when the remote call reports an error.
                ret.Result = remoteClient.GetDeviceIdList(req.SessionId, out DeviceIdInfo);
                ret.Info = DeviceIdInfo;
            }
            return ret;

        }
        #endregion

        /// <summary>
        /// グループ情報を含むプロジェクタツリー情報を取得する
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>プロジェクタツリー情報</returns>
        public GroupTreeInfoResponse GetGroupTreeInfo(EndRequest req)
        {
            // The group tree comes from its own remote call and is stored in TreeInfo instead of
            // Info.
            GroupTreeInfoResponse ret = new GroupTreeInfoResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                GroupTreeInfo treeInfo;
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // treeInfo is filled only through the out parameter when the session is valid.
                ret.Result = remoteClient.GetGroupTreeInfo(req.SessionId, out treeInfo);
                ret.TreeInfo = treeInfo;
            }
            return ret;
        }

        /// <summary>
        /// デバイスのIPアドレスを取得する
        /// </summary>
        /// <param name="req">取得リクエスト情報</param>
        /// <returns>結果</returns>
        public DeviceIpAddressResponse GetDeviceIpAddress(DeviceIpAddressRequest req)
        {
            // レスポンス情報
            string ipAddress = "...";
            // 有効なセッションかどうかを調べる
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // ipAddress keeps its initial text when the session check fails. The response is built
            // from the session error and that text.
            if (errId == ErrorId.ID_000_Success)
            {
                // リモートへの問い合わせ
                errId = new AwsRemoteClient().GetDeviceIpAddress(req.SessionId, req.Id, out ipAddress);
            }

            // 結果を返す。
            return new DeviceIpAddressResponse(errId, ipAddress);
        }

        /// <summary>
        /// 周辺機器情報を取得する
        /// </summary>
        /// <param name="req">取得リクエスト情報</param>
        /// <returns>結果</returns>
        public AroundDeviceInfoResponse GetAroundDeviceInfo(AroundDeviceInfoRequest req)
        {
            // レスポンス情報
            RemoteAroundDeviceInfo info = null;
            // 有効なセッションかどうかを調べる
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // info stays null when the session check fails, and the response then carries the
            // session error with a null info.
            if (errId == ErrorId.ID_000_Success)
            {
                // リモートへの問い合わせ
                errId = new AwsRemoteClient().GetAroundDeviceInfo(req.SessionId, req.DeviceId, out info);
            }

            // 結果を返す。
            return new AroundDeviceInfoResponse(errId, info);
        }

        /// <summary>
        /// プロジェクタエラー情報取得する
        /// </summary>
        /// <param name="req">ProjectorId情報</param>
        /// <returns>プロジェクタエラー情報一覧</returns>
        public ProjectorErrorResponse GetProjectorError(ProjectorRequest req)
        {
            // The normal and Plus variants below share the request, the response and the info
            // types. They differ only in which remote method is called.
            ProjectorErrorInfo info;

            ProjectorErrorResponse ret = new ProjectorErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Only a valid session reaches the remote error query; otherwise the IsExistSession
            // code is returned.
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The projector is chosen by req.id. The remote side returns its error information
                // through the out parameter.
                ret.Result = remoteClient.GetProjectorError(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// プロジェクタエラー情報取得する(Plus版)
        /// </summary>
        /// <param name="req">ProjectorId情報</param>
        /// <returns>プロジェクタエラー情報一覧</returns>
        public ProjectorErrorResponse GetProjectorErrorPlus(ProjectorRequest req)
        {
            // Same flow as GetProjectorError, but it calls GetProjectorErrorPlus on the remote
            // side.
            ProjectorErrorInfo info;

            ProjectorErrorResponse ret = new ProjectorErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info is set from the Plus query whatever its ErrorId was.
                ret.Result = remoteClient.GetProjectorErrorPlus(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// メンテナンス情報を取得する
        /// </summary>
        /// <param name="req">プロジェクタ情報</param>
        /// <returns>結果</returns>
        public MaintenanceInfoResponse GetMaintenanceInfo(ProjectorRequest req)
        {
            // Reads the maintenance information of the projector given by req.id.
            MaintenanceInfo info;

            MaintenanceInfoResponse ret = new MaintenanceInfoResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info keeps the response default when the session is invalid, and is otherwise
                // whatever the remote side returned.
                ret.Result = remoteClient.GetMaintenanceInfo(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// メンテナンス時間をリセットする
        /// </summary>
        /// <param name="req">リセット時間リクエスト情報</param>
        /// <returns>結果</returns>
        public ResetMaintenanceTimeResponse ResetMaintenanceTime(ResetTimeRequest req)
        {
            // The reset returns the updated maintenance information, so the caller gets new values
            // without a separate GetMaintenanceInfo call.
            MaintenanceInfo info;

            ResetMaintenanceTimeResponse ret = new ResetMaintenanceTimeResponse();

            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Parts selects what gets reset, for the device given by req.Id.
                ret.Result = remoteClient.ResetMaintenanceTime(req.SessionId, req.Id, req.Parts, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// メンテナンス設定を取得する
        /// </summary>
        /// <param name="req">プロジェクタ情報</param>
        /// <returns>結果</returns>
        public MaintenanceSettingResponse GetMaintenanceSetting(ProjectorRequest req)
        {
            // Reads the maintenance settings of one projector. SetMaintenanceSetting below writes
            // them back.
            RemoteMaintenanceSetting info;

            MaintenanceSettingResponse ret = new MaintenanceSettingResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The projector is selected by req.id, the same field GetMaintenanceInfo uses.
                ret.Result = remoteClient.GetMaintenanceSetting(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// メンテナンス設定を設定する
        /// </summary>
        /// <param name="req">メンテナンス設定リクエスト情報</param>
        /// <returns>メンテナンス設定レスポンス</returns>
        public ErrorResponse SetMaintenanceSetting(MaintenanceSettingRequest req)
        {
            // Only the session is checked here, not the Admin authority that the general, SNMP,
            // mail, error and notification setters require.
            ErrorResponse ret = new ErrorResponse();

            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Both SrcData and ChangedData are sent, so the remote side receives the settings
                // as they were read and as they were changed.
                ret.Result = remoteClient.SetMaintenanceSetting(req.SessionId, req.id, req.SrcData, req.ChangedData);
            }

            return ret;
        }

        /// <summary>
        /// デフォルトのメンテナンス設定を取得する
        /// </summary>
        /// <param name="req">メンテナンス設定リクエスト情報</param>
        /// <returns>メンテナンス設定レスポンス</returns>
        public MaintenanceSettingResponse GetDefaultMaintenanceSetting(DefaultMaintenanceSettingRequest req)
        {
            // The defaults are looked up by model name, not by device id, so no projector has to
            // be selected.
            RemoteMaintenanceSetting info;

            MaintenanceSettingResponse ret = new MaintenanceSettingResponse();

            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info is set even when the remote call fails.
                ret.Result = remoteClient.GetDefaultMaintenanceSetting(req.SessionId, req.ModelName, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// 履歴情報を取得する
        /// </summary>
        /// <param name="req">プロジェクタ情報</param>
        /// <returns>結果</returns>
        public HistoryInfoResponse GetHistoryInfo(ProjectorRequest req)
        {
            // Returns the history entries of the projector given by req.id as a list.
            List<HistoryInfo> info;

            HistoryInfoResponse ret = new HistoryInfoResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // When the session is invalid, info is never assigned and Info keeps the
                // response's default.
                ret.Result = remoteClient.GetHistoryInfo(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// 履歴情報ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報CSV作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateHistoryFile(CreateHistoryFileRequest req)
        {
            // The file is created on the remote side, and its path comes back in Info.
            CreateFileResponse ret = new CreateFileResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // ファイル作成
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                string path;
                // The file is chosen by the projector id and the mail id in the request.
                ret.Result = remoteClient.CreateHistoryFile(req.SessionId, req.ProjectorId, req.MailId, out path);
                // Backslashes are turned into forward slashes, so "a\b.csv" becomes "a/b.csv". The
                // ?. operator leaves Info null when the remote call gave no path.
                ret.Info = path?.Replace('\\', '/');
            }

            return ret;
        }

        /// <summary>
        /// グループ管理から使用され、指定されたノードに該当する情報を取得する
        /// </summary>
        /// <param name="req">リクエスト情報</param>
        /// <returns>情報</returns>
        public GroupInfoResponse GetGroupInfo(ProjectorRequest req)
        {
            // Returns the information for the node given by req.id, as used by group management.
            RemoteGroupInfo info;

            GroupInfoResponse ret = new GroupInfoResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info keeps the response default when the session check fails.
                ret.Result = remoteClient.GetGroupInfo(req.SessionId, req.id, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// システム履歴情報を取得する
        /// </summary>
        /// <param name="req">リクエスト情報</param>
        /// <returns>結果</returns>
        public SystemHistoryResponse GetSystemHistory(SessionRequest req)
        {
            // The system history is not tied to a device, so only the session id goes to the
            // remote call.
            List<SystemHistoryInfo> info;

            SystemHistoryResponse ret = new SystemHistoryResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // info is assigned only by the remote call.
                ret.Result = remoteClient.GetSystemHistory(req.SessionId, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// システム履歴情報ファイルの作成
        /// </summary>
        /// <param name="req">システム履歴情報CSV作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateSystemHistoryFile(CreateSysHistoryFileRequest req)
        {
            // Unlike CreateHistoryFile, the returned path is stored as given, without changing the
            // separators.
            CreateFileResponse ret = new CreateFileResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // ファイル作成
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                string path;
                // NeedAllData is passed on to the remote side along with the session id.
                ret.Result = remoteClient.CreateSystemHistoryFile(req.SessionId, req.NeedAllData, out path);
                // path is null if the session check failed, because the remote call never ran.
                ret.Info = path;
            }

            return ret;
        }

        /// <summary>
        /// 履歴情報を削除する
        /// </summary>
        /// <param name="req">レスポンス情報</param>
        /// <returns>結果</returns>
        public ErrorResponse DeleteHistory(SessionRequest req)
        {
            // Deletes history data, and only the session id is passed, so the request names no
            // device.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is returned directly.
                ret.Result = remoteClient.DeleteHistory(req.SessionId);
            }

            return ret;
        }

        /// <summary>
        /// 最終更新日を取得する
        /// </summary>
        /// <param name="req">レスポンス情報</param>
        /// <returns>結果</returns>
        public GetLastUpdateDateResponse GetLastUpdateDate(SessionRequest req)
        {
            // info is assigned only by the remote call, so an invalid session leaves Info at its
            // default.
            LastUpdateDate info;
            GetLastUpdateDateResponse ret = new GetLastUpdateDateResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一覧情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The last update date is read through the session, like the other data queries
                // here.
                ret.Result = remoteClient.GetLastUpdateDate(req.SessionId, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// 表示言語を取得する
        /// </summary>
        /// <returns>レスポンス情報</returns>
        public GetLanguageResponse GetLanguage()
        {
            // Needs no session, so the display language can be read before anyone logs in.
            GetLanguageResponse res = new GetLanguageResponse();
            // 表示言語を取得する
            LanguageInfo info;
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Info is set from the out parameter whatever Result is.
            res.Result = remoteClient.GetLanguage(out info);
            res.Info = info;
            return res;
        }

        /// <summary>
        /// 未読アラームの件数を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>レスポンス情報</returns>
        public GetNumberUnreadErrorLogResponse GetNumberUnreadErrorLog(SessionRequest req)
        {
            // The count of unread alarms goes through the usual session gate. The remote result is
            // put into Info just after the call.
            GetNumberUnreadErrorLogResponse ret = new GetNumberUnreadErrorLogResponse();

            // セッション情報チェック
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ErrorId.ID_000_Success == ret.Result)
            {
                // リモートクライアント
                NumberUnreadErrorLogInfo info;
                AwsRemoteClient remoteClient = new AwsRemoteClient();

                // 未読アラーム一覧件数取得
                ret.Result = remoteClient.GetNumberUnreadErrorLog(req.SessionId, out info);
                // Info is assigned only inside the success branch, so an invalid session leaves it
                // at the default.
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// 指定デバイスが存在するかチェックする
        /// </summary>
        /// <param name="req">プロジェクタ情報</param>
        /// <returns>デバイス登録確認結果</returns>
        public ErrorResponse IsExistDevice(ProjectorRequest req)
        {
            // Only an ErrorId comes back, and its value is the answer to whether the device given
            // by req.id is registered.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 機器情報取得
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // With an invalid session the result is the session error, not a "device not
                // found" code.
                ret.Result = remoteClient.IsExistDevice(req.SessionId, req.id);
            }

            return ret;
        }

        /// <summary>
        /// 資産管理レポートファイルを作成する
        /// </summary>
        /// <param name="req">共通リクエスト</param>
        /// <returns>レスポンス</returns>
        public CreateFileResponse CreateAssetReportFile(SessionRequest req)
        {
            // The remote side returns a FileResponse, and its Result and FileName are copied into
            // this response.
            CreateFileResponse response = new CreateFileResponse();
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (response.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The null second argument is passed to the remote report creation as it is.
                FileResponse fileRes = remoteClient.CreateAssetReportFile(req.SessionId, null);
                response.Result = fileRes.Result;
                // Info holds only the file name, not a path.
                response.Info = fileRes.FileName;
            }
            return response;
        }

        /// <summary>
        /// メンテナンス情報レポートファイルを作成する
        /// </summary>
        /// <param name="req">共通リクエスト</param>
        /// <returns>レスポンス</returns>
        public CreateFileResponse CreateMaintenanceReportFile(MaintenanceReportRequest req)
        {
            // Same copying of Result and FileName as in CreateAssetReportFile, with the report
            // settings from the request.
            CreateFileResponse response = new CreateFileResponse();
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (response.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Setting selects what goes into the report, and the null last argument is
                // passed through unchanged.
                FileResponse fileRes = remoteClient.CreateMaintenanceReportFile(req.SessionId, req.Setting, null);
                response.Result = fileRes.Result;
                response.Info = fileRes.FileName;
            }
            return response;
        }

        /// <summary>
        /// メンテナンス情報レポートファイルを取得する
        /// </summary>
        /// <param name="req">共通リクエスト</param>
        /// <returns>レスポンス</returns>
        public GetMaintenanceReportResponse GetMaintenanceReport(MaintenanceReportRequest req)
        {
            // Returns the report data itself, using the same request and settings as the file
            // variant above.
            GetMaintenanceReportResponse response = new GetMaintenanceReportResponse();
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (response.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                MaintenanceReport report;
                // report is filled only through the out parameter and then put into Info.
                response.Result = remoteClient.GetMaintenanceReport(req.SessionId, req.Setting, out report);
                response.Info = report;
            }
            return response;
        }
        #region application area
        /// <summary>
        /// アプリケーション情報を取得する
        /// </summary>
        /// <returns>結果</returns>
        public ApplicationInfoResponse GetApplicationInfo()
        {
            // Needs no session; the application information is read directly.
            RemoteApplicationInfo info;
            // The client is built inline, since it is used for this single call.
            ErrorId result = (new AwsRemoteClient()).GetApplicationInfo(out info);
            // The response is built from the ErrorId and the info, whatever the ErrorId is.
            return new ApplicationInfoResponse(result, info);
        }
        #endregion

        #region temperature area
        /// <summary>
        /// 温度センサー種別一覧取得API
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TemperatureTypeListResponse GetTemperatureTypeList(TemperatureTypeListRequest req)
        {
            // レスポンス情報
            List<RemoteTemperatureType> list = null;

            // This first assignment is overwritten at once by the session check.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // list stays null on an invalid session, and the response then carries that null.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().GetTemperatureTypeList(req.SessionId, req.Id, out list);
            }

            // 結果を返す。
            return new TemperatureTypeListResponse(errId, list);
        }

        /// <summary>
        /// 温度情報履歴取得API
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TemperatureHistoryResponse GetTemperatureHistory(TemperatureHistoryRequest req)
        {
            // レスポンス情報
            List<RemoteTemperatureInfo> list = null;
            // Celsius is what the response reports when the remote call does not run. Otherwise
            // the remote side sets the unit.
            TemperatureUnitType unitType = TemperatureUnitType.CELSIUS;

            // This starting value is replaced at once by the session check.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The remote side gets the date range as given. The list and unit come back through
            // out parameters.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().GetTemperatureHistory(req.SessionId, req.Id, req.StartDate, req.EndDate,out list,out unitType);
            }

            // 結果を返す。
            return new TemperatureHistoryResponse(errId, list, unitType);
        }

        /// <summary>
        /// 温度情報履歴を取得する。
        /// </summary>
        /// <param name="req">温度情報履歴取得リクエスト情報</param>
        /// <returns></returns>
        public Data.Data_API.DeviceTemperatureHistoryResponse GetDeviceTemperatureHistory(Data.Data_API.DeviceTemperatureHistoryRequest req)
        {
            // Returns temperature history for one device, or for all of them. The date pair is
            // checked before any remote call.
            DeviceTemperatureHistoryResponse ret = new DeviceTemperatureHistoryResponse();
            // ret.Info must already hold a list when the response is constructed, because both
            // branches below add entries to it directly.
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Both dates at their defaults (MinValue and MaxValue) mean no range. A range is
            // accepted only when both ends are set.
            if (ErrorId.ID_000_Success == ret.Result)
            {
                //以下の不正なパターンである場合はエラー
                //StartDate!=empty(default)　　EndDate=max(default)
                //StartDate=empty(default)     EndDate!=max(default)
                if (!DateTime.MinValue.Equals(req.StartDate) && DateTime.MaxValue.Equals(req.EndDate))
                {
                    //Startのみ設定されている
                    ret.Result = ErrorId.ID_902_ReceiveValueError;
                    // A StartDate without an EndDate, for example StartDate set and EndDate left
                    // at DateTime.MaxValue, returns ID_902_ReceiveValueError before any device is
                    // contacted.
                    return ret;
                }

                // This is the mirror case: an EndDate without a StartDate is rejected the same
                // way.
                if (DateTime.MinValue.Equals(req.StartDate) && !DateTime.MaxValue.Equals(req.EndDate))
                {
                    //Endのみ設定されている
                    ret.Result = ErrorId.ID_902_ReceiveValueError;
                    // If neither check fires, both dates are at their defaults or both are set.
                    return ret;
                }


                // Overwritten by the out parameter of internalGetDeviceTemperatureHistory in both
                // branches.
                DeviceTemperatureHistoryInfo info = new DeviceTemperatureHistoryInfo();

                // This client is used only for the id list. internalGetDeviceTemperatureHistory
                // creates its own client for each device.
                AwsRemoteClient remoteClient = new AwsRemoteClient();

                //SessionのGuidがemptyの場合
                if (req.DeviceId == Guid.Empty)
                {
                    //SessionのGuidを取得する
                    List<DeviceIdInfo> infoList = null;
                    // Guid.Empty as DeviceId means every device the session can list, in the same
                    // way as in GetDeviceDetail.
                    ret.Result = remoteClient.GetDeviceIdList(req.SessionId, out infoList);
                    if (ErrorId.ID_000_Success == ret.Result)
                    {
                        // errorId tracks the most recent device's result, so after the loop it is
                        // the last device's code.
                        ErrorId errorId = ErrorId.ID_000_Success;
                        // ID_901_Success_WithError is the "nothing succeeded yet" marker and is
                        // replaced on the first successful device.
                        ret.Result = ErrorId.ID_901_Success_WithError;
                        foreach (DeviceIdInfo item in infoList)
                        {
                            // Every device gets an entry in Info, whether its history request
                            // succeeded or not.
                            ErrorId errorRet = internalGetDeviceTemperatureHistory(req ,item.DeviceId, out info);

                            ret.Info.Add(info);
                            // This is overwritten on each pass, so only the last device's code is
                            // kept.
                            errorId = errorRet;

                            //エラー以外の場合
                            if (ErrorId.ID_000_Success != ret.Result)
                            {
                                // The first successful device sets Result to ID_000_Success, and
                                // later failures do not change it.
                                if (errorRet == ErrorId.ID_000_Success)
                                {
                                    ret.Result = ErrorId.ID_000_Success;
                                }
                            }

                        }
                        // The marker remains only when no device succeeded or the id list was
                        // empty. In the empty case errorId is still ID_000_Success.
                        if (ErrorId.ID_901_Success_WithError == ret.Result)
                        {
                            // If every device fails, for example A with X and then B with Y,
                            // Result is Y, the code of the last device in the list.
                            ret.Result = errorId;
                        }

                    }
                }
                else
                {
                    //SessionのGuidを指定して温度情報履歴を取得する
                    ret.Result = internalGetDeviceTemperatureHistory(req, req.DeviceId, out info);
                    // With an explicit DeviceId, Info gets exactly one entry and Result is that
                    // device's own code.
                    ret.Info.Add(info);
                }
            }
            // The early returns above leave Info empty. All other paths return one entry per
            // device that was queried.
            return ret;
    }
        /// <summary>
        /// デバイスIDを指定して温度情報履歴を取得する 内部用メソッド
        /// </summary>
        /// <param name="req">温度情報履歴取得リクエスト情報</param>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="Info">結果の格納</param>
        /// <returns>エラー情報</returns>
        private ErrorId internalGetDeviceTemperatureHistory(Data.Data_API.DeviceTemperatureHistoryRequest req, Guid deviceId,out DeviceTemperatureHistoryInfo Info)
        {
            // A fresh info object is created for each device, so the entries added by the caller
            // never share one instance.
            Info = new DeviceTemperatureHistoryInfo();
            // Device情報
            List<DeviceTemperature> list = new List<DeviceTemperature>();
            // A new client is built for each device. The date range is taken from the request, and
            // the caller has already validated it.
            ErrorId ret = new AwsRemoteClient().GetDeviceTemperatureHistory(req.SessionId,deviceId, req.StartDate, req.EndDate, out list);
            // The temperature list and the device id are stored whatever the ErrorId was, so
            // failed devices still show up with their ids.
            Info.Temperature = list;
            Info.DeviceId = deviceId;
            return ret;
        }

        /// <summary>
        /// 温度モニター情報を取得する。
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TemperatureMonitorResponse GetTemperatureMonitor(TemperatureMonitorRequest req)
        {
            // レスポンス情報
            List<RemoteTemperatureInfo> list = null;
            // receivedTime stays DateTime.MinValue unless the remote call runs and sets it.
            System.DateTime receivedTime = DateTime.MinValue;
            // Celsius is reported when the remote call does not run.
            TemperatureUnitType unitType = TemperatureUnitType.CELSIUS;

            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // req.Range is passed on to the remote side. The readings, the unit and the time
            // received all come back through out parameters.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().GetTemperatureMonitor(req.SessionId, req.Id, req.Range, out list,out unitType,out receivedTime);
            }

            // 結果を返す。
            return new TemperatureMonitorResponse(errId, receivedTime, list, unitType);
        }
        #endregion

        #region voltage area
        /// <summary>
        /// 電圧センサー情報履歴取得API
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public VoltageHistoryResponse GetVoltageHistory(VoltageHistoryRequest req)
        {
            // レスポンス情報
            List<RemoteVoltageInfo> list = null;

            // This starting value is replaced at once by the session check.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The voltage history for the date range is read from the remote side. list stays null
            // when the session is invalid.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().GetVoltageHistory(req.SessionId, req.Id, req.StartDate, req.EndDate, out list);
            }

            // 結果を返す。
            return new VoltageHistoryResponse(errId, list);
        }

        /// <summary>
        /// 電圧モニター情報を取得する
        /// </summary>
        /// <param name="req">電圧モニター情報取得リクエスト情報</param>
        /// <returns>結果</returns>
        public VoltageMonitorResponse GetVoltageMonitor(VoltageMonitorRequest req)
        {
            // レスポンス情報
            List<RemoteVoltageInfo> list = null;
            // receivedTime stays DateTime.MinValue when the session check fails.
            System.DateTime receivedTime = DateTime.MinValue;

            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The same shape as GetTemperatureMonitor, but without a unit out parameter.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().GetVoltageMonitor(req.SessionId, req.Id, req.Range, out list, out receivedTime);
            }

            // 結果を返す。
            return new VoltageMonitorResponse(errId, receivedTime, list);
        }
        #endregion

        #region file area
        /// <summary>
        /// 履歴情報(電圧センサー情報)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(電圧センサー情報)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateVoltageHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // path stays null unless the remote side creates the file.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The environment-history file operations below all take
            // CreateEnvironmentHistoryFileRequest and pass the projector, the date range and
            // BeAllInfos on, differing only in the remote method.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateVoltageHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId ,Info = path };
        }

        /// <summary>
        /// 履歴情報(電源オンオフ入力検出センサー情報のログ)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(電源オンオフ入力検出センサー情報のログ)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateCurrentHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // Same pattern as CreateVoltageHistoryFile. A null path in Info means the file was not
            // created.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The remote side gets the request's projector, date range and BeAllInfos flag
            // unchanged.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateCurrentHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// 履歴情報(温度センサー情報)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(温度センサー情報)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateTemperatureHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // path is filled only when the session is valid and the remote call assigns it.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The temperature history file is built from the same request fields as the voltage
            // file.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateTemperatureHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// 履歴情報(明るさセンサー情報のログ)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(明るさセンサー情報のログ)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateBrightnessHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // With an invalid session, this returns the session error and a null Info.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The brightness history file uses the same date range and BeAllInfos fields.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateBrightnessHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// 履歴情報(ファン状態センサー情報のログ)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(ファン状態センサー情報のログ)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateFanInfoHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // Same flow again. Only the remote method that builds the fan history file differs.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The projector id and the date range are passed on without any check here.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateFanInfoHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// 履歴情報(本体メニュー操作検出センサー情報のログ)ファイルの作成
        /// </summary>
        /// <param name="req">履歴情報(本体メニュー操作検出センサー情報のログ)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateMenuSettingsHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // Result and Info come directly from the remote call's ErrorId and out path.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The menu-settings history file takes the same request fields as the others in this
            // group.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateMenuSettingsHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// ログデータ(発生したエラーログ情報報)ファイルの作成
        /// </summary>
        /// <param name="req">発生したエラーログ情報報ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateLogDataFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // The error-log data file goes through the same session-checked pattern.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // No date validation is done here; the dates are passed on as they arrived.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateLogDataFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// 明るさセンサー光源駆動時情報ログファイルの作成
        /// </summary>
        /// <param name="req">明るさセンサー光源駆動時情報ログファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateBrightnessSensorLightDriveHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // path stays null if the session check fails.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The request's fields are handed unchanged to the remote method that builds the
            // light-drive history file.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateBrightnessSensorLightDriveHistoryFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// Lightsecc LSからファイルを転送する
        /// </summary>
        /// <param name="req">転送Payload</param>
        /// <returns>レスポンス</returns>
        public CreateFileResponse TransferLSDownloadFile(LSDownloadRequest req)
        {
            // Unlike the other file operations, the client is created before the session check and
            // Info is set afterwards whatever Result is.
            CreateFileResponse res = new CreateFileResponse();
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Only a valid session triggers the transfer. Otherwise Result holds the session
            // error.
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ErrorId.ID_000_Success == res.Result)
            {
                // The file name, the type and both paths go to the remote side. Only an ErrorId
                // comes back.
                res.Result = remoteClient.TransferLSDownloadFile(req.SessionId, req.FileName, req.Type, req.DstPath, req.SrcPath);
            }
            // Info is built from the request alone, so it names the intended destination even when
            // the session or the transfer failed. Path.Combine throws if DstPath or FileName is
            // null.
            res.Info = System.IO.Path.Combine(req.DstPath, req.FileName);
            return res;
        }

        /// <summary>
        /// データ一括ダウンロード(全履歴情報一式)ファイルの作成
        /// </summary>
        /// <param name="req">データ一括ダウンロード(全履歴情報一式)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateAllInfoHistoryFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // Only the session and BeAllInfos are passed; this request's projector and dates are
            // not used.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // path is filled only when the remote call runs.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateAllInfoHistoryFile(req.SessionId, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// データ一括ダウンロード(所定の期間以上経過しているメンテナンス情報)ファイルの作成
        /// </summary>
        /// <param name="req">データ一括ダウンロード(メンテナンス情報)ファイルの作成リクエスト情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateMaintenanceInfoDownLoadFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // Starts building the maintenance download file. Its progress is then polled with
            // GetCreateMaintenanceInfoDownLoadFileProgress below.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateMaintenanceInfoDownLoadFile(req.SessionId, out path, req.BeAllInfos);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }

        /// <summary>
        /// データ一括ダウンロード(所定の期間以上経過しているメンテナンス情報)ファイルの作成の進捗状況を取得する
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>結果</returns>
        public GetCreateDataFileProgressResponse GetCreateMaintenanceInfoDownLoadFileProgress(SessionRequest req)
        {
            // Progress is taken from status, which stays 0 when the session is invalid.
            GetCreateDataFileProgressResponse res = new GetCreateDataFileProgressResponse();

            // セッション情報を取得する。
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // 進捗状況
            int status = 0;
            // The remote side reports progress through the out parameter when the session is
            // valid.
            if (ErrorId.ID_000_Success == res.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Progress is copied from status after this branch, so it is set on both paths.
                res.Result = remoteClient.GetCreateMaintenanceInfoDownLoadFileProgress(req.SessionId, out status);
            }

            // 結果を返す。
            res.Progress = status;
            return res;
        }

        /// <summary>
        /// メンテナンス情報を取得する。
        /// </summary>
        /// <param name="req">共通リクエスト情報</param>
        /// <returns>結果</returns>
        public FileResponse CreateMaintenanceInfoFile(SessionRequest req)
        {
            // セッション情報を取得する。
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // On an invalid session this returns a FileResponse with the session error and an
            // empty file name, without building a client.
            if (ErrorId.ID_000_Success != errId)
            {
                // 結果を返す。
                return new FileResponse(errId, string.Empty);
            }

            // リモートクライアント操作
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // The remote FileResponse is returned unchanged. The false argument is passed as it
            // is.
            return remoteClient.CreateMaintenanceInfoFile(req.SessionId, false);
        }

        /// <summary>
        /// 機器運用管理レポートを作成する。
        /// </summary>
        /// <param name="req">レポート情報</param>
        /// <returns>結果</returns>
        public CreateFileResponse CreateMonthlyReportFile(CreateEnvironmentHistoryFileRequest req)
        {
            // レスポンス情報
            string path = null;
            // path stays null when the session check fails.
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The report covers the projector and date range in the request. BeAllInfos is not
            // passed in this call.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                errId = new AwsRemoteClient().CreateMonthlyReportFile(req.SessionId, req.ProjectorId, req.StartDate, req.EndDate, out path);
            }

            // 結果を返す。
            return new CreateFileResponse() { Result = errId, Info = path };
        }
        #endregion

        #region utility area
        /// <summary>
        /// サーバの日時を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>レスポンス情報</returns>
        public ServiceDateTimeResponse GetServiceDateTime(ServiceDateTimeRequest req)
        {
            // MinValue is what the response reports if the server time is never read.
            System.DateTime serviceDateTime = DateTime.MinValue;
            ErrorId errId = ErrorId.ID_000_Success;

            // セッション情報を取得する。
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // The server time is read only for a valid session. Otherwise the response carries the
            // session error and MinValue.
            if (ErrorId.ID_000_Success == errId)
            {
                // サーバの日時を取得する。
                errId = new AwsRemoteClient().GetServiceDateTime(req.SessionId, out serviceDateTime);
            }

            // 結果を返す。
            return new ServiceDateTimeResponse(errId, serviceDateTime);
        }
        #endregion

        #region change IP area
        /// <summary>
        /// すべてのプロジェクタのIPアドレスを一括変更する。
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>結果</returns>
        public ErrorResponse UpdateAllProjectorInfo(SessionRequest req)
        {
            // Requests an address update for all projectors in one remote call, using only the
            // session id.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクターのIP更新の一括変更
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is returned as the result of the whole batch.
                ret.Result = remoteClient.UpdateAllProjectorInfo(req.SessionId);
            }

            return ret;
        }

        /// <summary>
        /// 指定したプロジェクタのIPアドレスを変更する。
        /// </summary>
        /// <param name="req">DeviceIdリスト</param>
        /// <returns>結果</returns>
        public ErrorResponse UpdateProjectorInfo(UpdateProjectorInfoRequest req)
        {
            // Same as UpdateAllProjectorInfo, but limited to the devices in req.DeviceList.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクターのIP更新の一括変更
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The device list is passed on without any check here.
                ret.Result = remoteClient.UpdateProjectorInfo(req.SessionId, req.DeviceList);
            }

            return ret;
        }

        /// <summary>
        /// 一斉点灯の遅延時間を設定する
        /// </summary>
        /// <param name="req">遅延対象のプロジェクタタグとセッションID</param>
        /// <returns>結果</returns>
        public DelayUpdateProjectorInfoResponse DelayUpdateProjectorInfo(DelayUpdateProjectorInfoRequest req)
        {
            // 戻りパラメータ
            string nextTiming = "";

            // 共通認証
            ErrorId errId = ErrorId.ID_000_Success;


            // 有効なセッションかどうかを調べる
            // INFO: 共通認証処理
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // nextTiming starts as "" and is returned that way when the session check fails.
            if (errId == ErrorId.ID_000_Success)
            {
                // 一斉点灯の遅延設定
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The delay in minutes goes to the remote side, and the time of the next run comes
                // back through the out parameter.
                errId = remoteClient.DelayUpdateProjectorInfo(req.SessionId, req.DelayMinute ,out nextTiming);
            }

            // The response carries the ErrorId and the next timing together, so a failed call
            // returns an empty timing.
            return new DelayUpdateProjectorInfoResponse { Result = errId, NextTiming = nextTiming };
        }

        /// <summary>
        /// 一斉点灯の処理を停止する
        /// </summary>
        /// <param name="req">SessionId</param>
        /// <returns>結果</returns>
        public ErrorResponse StopUpdateProjectorInfo(StopUpdateProjectorInfoRequest req)
        {
            // Stops the batch lighting process with only the session id.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一斉点灯の処理を停止する
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the remote ErrorId is returned.
                ret.Result = remoteClient.StopUpdateProjectorInfo(req.SessionId);
            }

            return ret;
        }

        /// <summary>
        /// 一斉点灯の処理を停止して遅延時間を設定する
        /// </summary>
        /// <param name="req">SessionId</param>
        /// <returns>結果</returns>
        public DelayUpdateProjectorInfoResponse StopAndDelayUpdateProjectorInfo(DelayUpdateProjectorInfoRequest req)
        {
            // 戻りパラメータ
            string nextTiming = "";

            // 共通認証
            ErrorId errId = ErrorId.ID_000_Success;


            // 有効なセッションかどうかを調べる
            // INFO: 共通認証処理
            errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // Same shape as DelayUpdateProjectorInfo: nextTiming stays "" unless the remote call
            // sets it.
            if (errId == ErrorId.ID_000_Success)
            {
                // 一斉点灯の遅延停止設定
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // One remote call both stops the running process and sets the new delay, and the
                // next timing comes back through the out parameter.
                errId = remoteClient.StopAndDelayUpdateProjectorInfo(req.SessionId, req.DelayMinute, out nextTiming);
            }

            return new DelayUpdateProjectorInfoResponse { Result = errId, NextTiming = nextTiming };
        }

        /// <summary>
        /// 一斉点灯の遅延機能で設定された時間時に実行させない
        /// </summary>
        /// <param name="req">遅延対象のプロジェクタタグとセッションID</param>
        /// <returns>結果</returns>
        public ErrorResponse CancelDelayUpdateProjectorInfo(SessionRequest req)
        {
            // Cancels the delayed run that DelayUpdateProjectorInfo or
            // StopAndDelayUpdateProjectorInfo set up.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 一斉点灯の遅延設定を取り消す
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is returned directly.
                ret.Result = remoteClient.CancelDelayUpdateProjectorInfo(req.SessionId);
            }

            return ret;
        }

        /// <summary>
        /// 事前接続テストを開始する。
        /// </summary>
        /// <param name="req">リクエスト情報</param>
        /// <returns>原因</returns>
        public ErrorResponse StartTestConnection(TestConnectionRequest req)
        {
            // Runs a connection test before a device is added, using the same kind of address and
            // credential fields that AddProjector takes.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // 事前接続テストの開始
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The target id, the address, both sets of credentials and the peripheral device
                // information are passed in this order, and only an ErrorId comes back.
                ret.Result = remoteClient.StartTestConnection(
                                req.SessionId,
                                req.TargetId,
                                req.IpAddr,
                                req.User,
                                req.Password,
                                req.PJLinkPassword,
                                req.AroundDeviceInfo
                             );
            }

            return ret;
        }

        /// <summary>
        /// デジタルリンク機器情報選択を変更する
        /// </summary>
        /// <param name="req">更新対象のプロジェクタタグとチャンネルIDとセッションID</param>
        /// <returns>結果</returns>
        public ErrorResponse UpdateDigitalLinkStatus(UpdateDigitalLinkInfoRequest req)
        {
            // Changes which digital link channel is selected for the device given by req.id.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // デジタルリンク機器情報選択の変更
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The channel id from the request is passed as it is.
                ret.Result = remoteClient.UpdateDigitalLinkStatus(req.SessionId,req.id,req.DigitalLinkId);
            }

            return ret;
        }

        /// <summary>
        /// デジタルリンク機器情報ステータスを取得する
        /// </summary>
        /// <param name="req">デジタルリンク機器情報ステータス取得リクエスト</param>
        /// <returns>デジタルリンク機器情報ステータスレスポンス</returns>
        public DigitalLinkResponse GetDigitalLinkStatus(DigitalLinkStatusRequest req)
        {

            // info is filled only by the remote call, inside the success branch.
            RemoteDigitalLinkSwitcherInfo info;

            DigitalLinkResponse ret = new DigitalLinkResponse();

            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();

                // デジタルリンクステータスを取得する。
                ret.Result = remoteClient.GetDigitalLinkStatus(req.SessionId, req.id, req.digitalLinkId, out info);
                // Info is assigned whatever the status query returned.
                ret.Info = info;
            }

            return ret;
        }
        #endregion

        #region user login list edit area

        /// <summary>
        /// プロジェクタを追加する
        /// </summary>
        /// <param name="req">プロジェクタ登録情報</param>
        /// <returns>登録結果</returns>
        public ErrorResponse AddProjector(AddProjectorRequest req)
        {
            // Registers a new projector under ParentId in the device tree.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The arguments go in this order: session, parent, EWS support, address, web
                // credentials, PJLink password, two memos, peripheral info.
                ret.Result = remoteClient.AddProjector(req.SessionId, req.ParentId, req.SupportEws, req.IpAddr, req.User, req.Password, req.PJLinkPassword, req.Memo1, req.Memo2, req.AroundDeviceInfo);
            }

            return ret;
        }

        /// <summary>
        /// デバイスを追加する
        /// </summary>
        /// <param name="req">デバイス登録情報</param>
        /// <returns>登録結果</returns>
        public ErrorResponse AddDevice(AddDeviceRequest req)
        {
            // AddDevice calls the same remote AddProjector method with the same fields, so the two
            // operations differ only in their request type.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The argument order matches AddProjector exactly.
                ret.Result = remoteClient.AddProjector(req.SessionId, req.ParentId, req.SupportEws, req.IpAddr, req.User, req.Password, req.PJLinkPassword, req.Memo1, req.Memo2, req.AroundDeviceInfo);
            }

            return ret;
        }

        /// <summary>
        /// グループを追加する
        /// </summary>
        /// <param name="req">グループ登録情報</param>
        /// <returns>登録結果</returns>
        public ResistrationResponse AddGroup(AddGroupRequest req)
        {
            // guid is assigned only inside the success branch, so an invalid session leaves the
            // response's guid at its default.
            ResistrationResponse ret = new ResistrationResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Declared outside the branch but assigned only by the remote call's out parameter.
            Guid guid;
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // isCamera is passed along with the name and memo. The new group's id comes back
                // through guid.
                ret.Result = remoteClient.AddGroup(req.SessionId, req.ParentId, req.Name, req.Memo1 , req.isCamera ,out guid);
                // The caller gets the new group's id so that it can place devices under it.
                ret.guid = guid;
            }

            return ret;
        }

        /// <summary>
        /// プロジェクタをインポートする
        /// </summary>
        /// <param name="req">プロジェクタインポート情報</param>
        /// <returns>インポート結果</returns>
        public ErrorResponse ImportDevice(ImportDeviceRequest req)
        {
            // Unlike AddProjector, this also passes the model and device names and does not pass
            // peripheral information.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // All fields go to the remote import unchanged, and only an ErrorId comes back.
                ret.Result = remoteClient.ImportDevice(req.SessionId, req.ParentId, req.IpAddr, req.User, req.Password, req.PJLinkPassword, req.ModelName, req.DeviceName, req.SupportEws, req.Memo1, req.Memo2);
            }

            return ret;
        }

        /// <summary>
        /// デバイスのアカウント設定を変更する
        /// </summary>
        /// <param name="req">デバイスIDとログイン情報</param>
        /// <returns>変更結果</returns>
        public ErrorResponse ChangeDeviceAccountSetting(ChangeDeviceAccountSettingRequest req)
        {
            // Changes only the account fields and memos of an existing device given by TargetId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The address and EWS support are not part of this call; ChangeProjector covers
                // those.
                ret.Result = remoteClient.ChangeDeviceAccountSetting(req.SessionId, req.TargetId, req.User, req.Password, req.PJLinkPassword, req.Memo1, req.Memo2);
            }

            return ret;
        }

        /// <summary>
        /// プロジェクタを変更する
        /// </summary>
        /// <param name="req">プロジェクタ変更情報</param>
        /// <returns>変更結果</returns>
        public ErrorResponse ChangeProjector(ChangeProjectorRequest req)
        {
            // Changes an existing projector's address, EWS support, credentials and memos in one
            // call.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The argument order follows AddProjector, with TargetId in place of ParentId and
                // without the peripheral information.
                ret.Result = remoteClient.ChangeProjector(req.SessionId, req.TargetId, req.SupportEws, req.IpAddr, req.User, req.Password, req.PJLinkPassword, req.Memo1, req.Memo2);
            }

            return ret;
        }

        /// <summary>
        /// グループを変更する
        /// </summary>
        /// <param name="req">グループ変更情報</param>
        /// <returns>変更結果</returns>
        public ErrorResponse ChangeGroup(ChangeGroupRequest req)
        {
            // Renames a group and updates its memo and camera flag.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The group is identified by TargetId.
                ret.Result = remoteClient.ChangeGroup(req.SessionId, req.TargetId, req.Name, req.Memo1 , req.isCamera);
            }

            return ret;
        }

        /// <summary>
        /// 指定したプロジェクタのオトリ情報を更新する
        /// </summary>
        /// <param name="req">更新対象のプロジェクタタグとセッションID</param>
        /// <returns>結果</returns>
        public ErrorResponse UpdateDifferentDeviceInfo(UpdateDifferentDeviceInfoRequest req)
        {
            // Updates the stored details of the device given by TargetId, including its model and
            // name.
            ErrorResponse ret = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // プロジェクターのオトリ情報の更新
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // All ten values are passed on unchanged, and only the ErrorId returns.
                ret.Result = remoteClient.UpdateDifferentDeviceInfo(req.SessionId, req.TargetId, req.ModelName, req.IpAddr, req.User, req.Password, req.PJLinkPassword, req.Name, req.Memo1, req.Memo2);
            }

            return ret;
        }

        /// <summary>
        /// 機器ツリーにあるノードを削除する
        /// </summary>
        /// <param name="req">削除の対象のノードIdが入ったパラメータ</param>
        /// <returns>削除の結果</returns>
        public ErrorResponse Delete(ProjectorRequest req)
        {
            // Deletes the tree node whose Guid is in req.id; the same remote DeleteNode serves
            // DeleteDevice.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Whether a group or a device is removed is left to the remote side.
                ret.Result = remoteClient.DeleteNode(req.SessionId, req.id);
            }

            return ret;
        }

        /// <summary>
        /// 機器ツリーにあるデバイスノードを削除する
        /// </summary>
        /// <param name="req">削除の対象のノードIdのパラメータ</param>
        /// <returns>削除の結果</returns>
        public ErrorResponse DeleteDevice(DeviceRequest req)
        {
            // Same as Delete, but the id arrives as a string.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Guid.Parse throws FormatException for text that is not a Guid and
                // ArgumentNullException for null, so a bad DeviceId ends the call with an
                // exception instead of an ErrorId.
                ret.Result = remoteClient.DeleteNode(req.SessionId, Guid.Parse(req.DeviceId));
            }

            return ret;
        }

        /// <summary>
        /// ノードを移動する
        /// </summary>
        /// <param name="req">移動対象のIdが入ったパラメータ</param>
        /// <returns>移動結果</returns>
        public ErrorResponse Move(MoveRequest req)
        {
            // Moves the node given by nodeId under targetId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Note the argument order: targetId comes before nodeId in the remote call.
                ret.Result = remoteClient.MoveNode(req.SessionId, req.targetId, req.nodeId);
            }
            return ret;
        }

        /// <summary>
        /// デバイス設定を変更する
        /// </summary>
        /// <param name="req">デバイスIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public ErrorResponse ChangeDeviceSetting(ChangeDeviceSettingRequest req)
        {
            // Changes the device setting carried in NoSignalControl for the device given by
            // targetId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId comes back, and the remote side applies the new setting.
                ret.Result = remoteClient.ChangeDeviceSetting(req.SessionId, req.targetId, req.NoSignalControl);
            }

            return ret;
        }
        #endregion    
        #region query state area

        /// <summary>
        /// TrapまたはCECにより機器の状態を取得する
        /// </summary>
        /// <param name="req">タグ及びセッションIDが入ったパラメータ</param>
        /// <returns>結果が入ったパラメータ</returns>
        public QueryStateResponse QueryState(QueryStateRequest req)
        {
            // Queries device state of the kind given by RequestType.
            QueryStateResponse res = new QueryStateResponse();
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (res.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                QueryStateInfo info;
                // info is filled by the remote call and put into Info whatever the result.
                res.Result = remoteClient.QueryState(req.SessionId, req.RequestType, out info);
                res.Info = info;
            }

            return res;
        }
        #endregion

        #region IsCommunicateDevice
        /// <summary>
        /// ヘルスチェック対象機器に指定できる製品かどうかを判定する
        /// </summary>
        /// <param name="req">タグおよびセッションIDが入ったパラメータ</param>
        /// <returns>ヘルスチェック対象機器に指定できる製品かどうか</returns>
        public IsCommunicateDeviceResponse IsCommunicateDevice(IsCommunicateDeviceRequest req)
        {
            // false is what the response reports when the session check fails.
            bool isCommunicableOfDevice = false;
            ErrorId result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The answer comes back through the out bool, separately from the ErrorId.
                result = remoteClient.IsCommunicateDevice(req.SessionId, req.DeviceId, out isCommunicableOfDevice);
            }
            // The caller has to check the ErrorId before trusting the bool, since false is also
            // returned on failure.
            return new IsCommunicateDeviceResponse(result, isCommunicableOfDevice);
        }
        #endregion

        #region CancelAddProjector area
        /// <summary>
        /// 機器追加の処理をキャンセルする。
        /// </summary>
        /// <param name="req">プロジェクタ情報</param>
        public void CancelAddProjector(ProjectorRequest req)
        {
            // セッション情報を取得する。
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            // There is no return value, so neither an invalid session nor a failed cancel is
            // reported to the caller.
            if (ErrorId.ID_000_Success == errId)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is discarded; the request's id names the device whose
                // addition is cancelled.
                remoteClient.CancelAddProjector(req.SessionId, req.id);
            }
        }

        #endregion

        #region network camera area
        /// <summary>
        /// ネットワークカメラ情報を変更する
        /// </summary>
        /// <param name="req">ネットワークカメラ情報変更リクエスト情報</param>
        /// <returns>結果</returns>
        public ResistrationResponse ChangeNetworkCameraInfo(ChangeNetworkCameraInfoRequest req)
        {
            // Adds or changes a network camera entry on a device and returns its id in guid.
            ResistrationResponse ret = new ResistrationResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // guid is assigned only by the remote call inside the success branch.
            Guid guid;

            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // isConnect is passed along with the camera information. The camera entry's id
                // comes back through the out parameter.
                ret.Result = remoteClient.ChangeNetworkCameraInfo(req.SessionId, req.DeviceId, req.NetworkCameraInfo, req.isConnect , out guid);
                ret.guid = guid;
            }

            return ret;
        }

        /// <summary>
        /// ネットワークカメラ情報を削除する
        /// </summary>
        /// <param name="req">ネットワークカメラ情報削除リクエスト情報</param>
        /// <returns>結果</returns>
        public ErrorResponse DeleteNetworkCameraInfo(DeleteNetworkCameraInfoRequest req)
        {
            // Removes the camera entry TargetId from the device DeviceId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is returned directly.
                ret.Result = remoteClient.DeleteNetworkCameraInfo(req.SessionId, req.DeviceId, req.TargetId);
            }

            return ret;
        }

        /// <summary>
        /// ネットワークカメラの画像データを取得する
        /// </summary>
        /// <param name="req">ネットワークカメラの画像データ取得リクエスト情報</param>
        /// <returns>結果</returns>
        public NetworkCameraImageResponse NetworkCameraGetImage(GetNetworkCameraImageRequest req)
        {
            // imageId stays empty when the session check fails.
            string imageId = string.Empty;
            // 有効なセッションかどうかを調べる
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                // 取得処理
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The image is returned as an identifier, not as image data, through the out
                // parameter.
                errId = remoteClient.NetworkCameraGetImage(req.SessionId, req.DeviceId, req.TargetId, out imageId);
            }

            // 結果を返す
            return new NetworkCameraImageResponse(errId, imageId);
        }

        /// <summary>
        /// リモートプレビューの画像データを取得する
        /// </summary>
        /// <param name="req">接続情報</param>
        /// <returns>結果</returns>
        public RemotePreviewGetImageResponse RemotePreviewGetImage(GetRemotePreviewImageRequest req)
        {
            // 返却情報
            string imageId = string.Empty;
            // duration stays 0 and imageId stays empty when the session is invalid.
            int duration = 0;
            // 有効なセッションかどうかを調べる
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                // 取得処理
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Both the image id and the duration come from the remote preview call.
                errId = remoteClient.RemotePreviewGetImage(req.SessionId, req.DeviceId, out imageId, out duration);
            }

            // 結果を返す
            return new RemotePreviewGetImageResponse(errId, imageId, duration);
        }

        /// <summary>
        /// デバイスのプレビュー画像データを取得する。
        /// </summary>
        /// <param name="req">取得条件</param>
        /// <returns>結果</returns>
        public Data.Data_API.GetPreviewImageResponse GetPreviewImage(Data.Data_API.GetPreviewImageRequest req)
        {
            // 返却情報
            string imageId = string.Empty;
            // Same outputs as RemotePreviewGetImage, but the request and response types come from
            // Data.Data_API.
            int duration = 0;
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                // 取得処理
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the device id from the request selects the preview.
                errId = remoteClient.GetPreviewImage(req.SessionId, req.DeviceId, out imageId, out duration);
            }

            // The response is built from the ErrorId, the image id and the duration whatever the
            // outcome.
            return new GetPreviewImageResponse(errId, imageId, duration);
        }


        #endregion
        #region device list area
        /// <summary>
        /// デバイスリスト画面で表示するデバイスの情報一覧を取得する
        /// </summary>
        /// <param name="req">共通リクエスト</param>
        /// <returns>レスポンス情報</returns>
        public GetDeviceListSummaryResponce GetDeviceListSummary(Data.Data_API.GetDeviceListSummaryRequest req)
        {
            // Returns the device list screen's summary entries.
            GetDeviceListSummaryResponce res = new GetDeviceListSummaryResponce();
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (res.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                List<DeviceSummaryListInfo> info;
                // info is filled only when the session is valid and is then put into Info.
                res.Result = remoteClient.GetDeviceListSummary(req.SessionId, out info);
                res.Info = info;
            }

            return res;
        }

        /// <summary>
        /// 特徴的なプレビュー画像があるデバイスのデバイスリスト情報を取得する
        /// </summary>
        /// <param name="req">共通リクエスト</param>
        /// <returns>レスポンス</returns>
        public GetDeviceListFeaturePreviewResponce GetDeviceListFeaturePreview(Data.Data_API.GetDeviceListFeaturePreviewRequest req)
        {
            // Same shape as GetDeviceListSummary, but only for devices that have a feature preview
            // image.
            GetDeviceListFeaturePreviewResponce res = new GetDeviceListFeaturePreviewResponce();
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (res.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                List<DeviceSummaryListInfo> info;
                // The result type is the same DeviceSummaryListInfo list.
                res.Result = remoteClient.GetDeviceListFeaturePreview(req.SessionId, out info);
                res.Info = info;
            }

            return res;
        }
        #endregion
        #region DIO SETTING AREA

        /// <summary>
        /// DIO Settingの設定を変更する
        /// </summary>
        /// <param name="req">デバイスIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public ErrorResponse ChangeDioSetting(ChangeDioSettingRequest req)
        {
            // Writes the DIO setting of the target under the device DeviceId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The device id, the target id and the setting are passed unchanged.
                ret.Result = remoteClient.ChangeDioSetting(req.SessionId, req.DeviceId, req.TargetId, req.DioSetting);
            }

            return ret;
        }

        /// <summary>
        /// Dio検出結果を取得する
        /// </summary>
        /// <param name="req">DeviceId,TargetIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetDioResultResponse GetDioResult(GetDioResultRequest req)
        {
            // 検出結果
            RemoteDioResult web = null;
            // Both results stay null on an invalid session and are returned that way.
            RemoteDioResult dio = null;
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Two separate results come back, web and dio, and both go into the response.
                errId = remoteClient.GetDioResult(req.SessionId, req.DeviceId, req.TargetId, out web, out dio);
            }

            // The response carries both results and the ErrorId whatever the outcome.
            return new GetDioResultResponse(errId, web, dio);
        }

        /// <summary>
        /// Dio検出結果履歴を取得する
        /// </summary>
        /// <param name="req">HistoryIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetDioResultHistoryResponse GetDioResultHistory(GetDioResultHistoryRequest req)
        {
            // 検出結果
            RemoteDioResult web = null;
            // web stays null when the session check fails.
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The history entry is selected by HistoryId alone.
                errId = remoteClient.GetDioResultHistory(req.SessionId, req.HistoryId, out web);
            }

            return new GetDioResultHistoryResponse(errId, web);
        }

        /// <summary>
        /// ポップアップ画面用Dio検出結果を取得する
        /// </summary>
        /// <param name="req">DeviceId,TargetIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetDioResultResponse GetDioPopupResult(GetDioResultRequest req)
        {
            // 検出結果
            RemoteDioResult web = null;
            // Same flow as GetDioResult, but it calls the remote method for the popup screen.
            RemoteDioResult dio = null;
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Both out results are passed to the response unchanged.
                errId = remoteClient.GetDioPopupResult(req.SessionId, req.DeviceId, req.TargetId, out web, out dio);
            }

            return new GetDioResultResponse(errId, web, dio);
        }

        /// <summary>
        /// ポップアップ画面用Dio検出結果履歴を取得する
        /// </summary>
        /// <param name="req">HistoryIdと設定データの入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetDioResultHistoryResponse GetDioPopupResultHistory(GetDioResultHistoryRequest req)
        {
            // 検出結果
            RemoteDioResult web = null;
            // Popup counterpart of GetDioResultHistory. web stays null on an invalid session.
            ErrorId errId = SessionManager.Instance.IsExistSession(req.SessionId);
            if (errId == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // HistoryId selects the entry.
                errId = remoteClient.GetDioPopupResultHistory(req.SessionId, req.HistoryId, out web);
            }

            return new GetDioResultHistoryResponse(errId, web);
        }
        #endregion       
        /// <summary>
        /// デジタルリンクスイッチャー情報を更新する
        /// </summary>
        /// <param name="req">更新情報</param>
        /// <returns>変更結果</returns>
        public ErrorResponse ChangeDigitalLinkSwitcherInfo(ChangeDigitalLinkSwitcherInfoRequest req)
        {
            // Updates the digital link switcher information attached to the device DeviceId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The switcher information object is passed as it is, and only the ErrorId
                // returns.
                ret.Result = remoteClient.ChangeDigitalLinkSwitcherInfo(req.SessionId, req.DeviceId, req.DigitalLinkSwitcherInfo);
            }

            return ret;
        }

        #region Delete DigitalLinkSwitcherInfo area
        /// <summary>
        /// Deviceのデジタルリンクswitcher情報を削除する
        /// </summary>
        /// <param name="req">削除対象</param>
        /// <returns>削除結果</returns>
        public ErrorResponse DeleteDigitalLinkSwitcherInfo(DeleteDigitalLinkSwitcherInfoRequest req)
        {
            // Deletes the switcher entry TargetId from the device DeviceId.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is the whole result.
                ret.Result = remoteClient.DeleteDigitalLinkSwitcherInfo(req.SessionId, req.DeviceId, req.TargetId);
            }

            return ret;
        }
        #endregion

        #region SetReadAlready area
        /// <summary>
        /// 未読アラームを既読にする
        /// </summary>
        /// <param name="req">セッション情報、既読対象のErrorLogId</param>
        /// <returns>結果</returns>
        public ErrorResponse SetReadAlready(SetErrorLogRequest req)
        {
            // Marks the alarm given by ErrorLogId as read. SetUnread below undoes it.
            ErrorResponse ret = new ErrorResponse();
            // セッション情報チェック
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Only a valid session reaches the remote update.
            if (ErrorId.ID_000_Success == ret.Result)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // 未読アラームを既読にする
                ret.Result = remoteClient.SetReadAlready(req.SessionId, req.ErrorLogId);
            }
            return ret;
        }
        #endregion

        #region SetUnread area
        /// <summary>
        /// 既読アラームを未読にする
        /// </summary>
        /// <param name="req">セッション情報、未読対象のErrorLogId</param>
        /// <returns>結果</returns>
        public ErrorResponse SetUnread(SetErrorLogRequest req)
        {
            // Mirror of SetReadAlready: the same request type, with the entry marked unread
            // instead.
            ErrorResponse ret = new ErrorResponse();
            // セッション情報チェック
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // An invalid session returns its own ErrorId and nothing is changed.
            if (ErrorId.ID_000_Success == ret.Result)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // 既読アラームを未読にする
                ret.Result = remoteClient.SetUnread(req.SessionId, req.ErrorLogId);
            }
            return ret;
        }
        #endregion

        #region general setting area
        /// <summary>
        /// 全般設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>全般設定</returns>
        public GetGeneralSettingResponse GetGeneralSetting(SessionRequest req)
        {
            // Reading the general setting needs only a valid session. Writing it needs Admin.
            GetGeneralSettingResponse ret = new GetGeneralSettingResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                GeneralSetting info;
                // info is filled only on this path.
                ret.Result = remoteClient.GetGeneralSetting(req.SessionId, out info);
                ret.Info = info;
            }

            return ret;
        }

        /// <summary>
        /// 全般設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetGeneralSetting(GeneralSettingRequest req)
        {
            // A session check and then an exact Admin match are required before the setting is
            // written.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // A User session gets ID_6006 here.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    // Both the original and the changed settings are passed to the remote side.
                    ret.Result = remoteClient.SetGeneralSetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }
        #endregion

        #region SNMP setting area
        /// <summary>
        /// SNMPの設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>SNMPの設定</returns>
        public GetSnmpSettingResponse GetSnmpSetting(SessionRequest req)
        {
            // Reading the SNMP setting needs no Admin check, only a valid session.
            GetSnmpSettingResponse ret = new GetSnmpSettingResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                SnmpSetting info;
                // Info is set from the out parameter whatever Result is.
                ret.Result = remoteClient.GetSnmpSetting(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// SNMPの設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetSnmpSetting(SnmpSettingRequest req)
        {
            // Same gate as SetGeneralSetting: valid session first, then Admin.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // checkOperationAuthority reads the session again, so a session that vanished
                // after the first check returns its error here.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    ret.Result = remoteClient.SetSnmpSetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }

        /// <summary>
        /// SNMP/Trap通信出来るかの確認を行う
        /// </summary>
        /// <param name="req">Snmp/Trapの書式</param>
        /// <returns>可否</returns>
        public ErrorResponse TestSnmp(TestSnmpRequest req)
        {
            // Only a valid session is needed to test SNMP and Trap communication; it does not
            // check Admin.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The SNMP and Trap parameters from the request are used for the test as given.
                ret.Result = remoteClient.TestSnmp(req.SessionId, req.Snmp, req.Trap);
            }
            return ret;
        }
        #endregion

        #region mail setting area
        /// <summary>
        /// Mailの設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>Mailの設定</returns>
        public GetMailSettingResponse GetMailSetting(SessionRequest req)
        {
            // Reading the mail setting needs only a valid session.
            GetMailSettingResponse ret = new GetMailSettingResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                MailSetting info;
                // info is assigned only by the remote call.
                ret.Result = remoteClient.GetMailSetting(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// Mailの設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetMailSetting(MailSettingRequest req)
        {
            // Writing the mail setting requires Admin, as the other setters in this class do.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // A non-Admin caller stops here with ID_6006.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    ret.Result = remoteClient.SetMailSetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }

        /// <summary>
        /// メール送信を確認を行う
        /// </summary>
        /// <param name="req">メールの書式</param>
        /// <returns>可否</returns>
        public ErrorResponse TestMail(TestMailRequest req)
        {
            // Sends a test mail with the request's mail parameters. There is no Admin check.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId of the test comes back.
                ret.Result = remoteClient.TestMail(req.SessionId, req.Mail);
            }
            return ret;
        }
        #endregion

        #region error setting area
        /// <summary>
        /// 新規アラームの設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>新規アラームの設定</returns>
        public GetErrorSettingResponse GetErrorSetting(SessionRequest req)
        {
            // Reading the new-alarm setting needs only a valid session.
            GetErrorSettingResponse ret = new GetErrorSettingResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                ErrorSetting info;
                // The remote setting is put into Info after this call.
                ret.Result = remoteClient.GetErrorSetting(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// 新規アラームの設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetErrorSetting(ErrorSettingRequest req)
        {
            // The new-alarm setting is written only by an Admin session.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // The same exact-match check: Admin passes, anything else gets ID_6006.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    ret.Result = remoteClient.SetErrorSetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }
        #endregion

        #region notify setting area
        /// <summary>
        /// 通知の設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>通知の設定</returns>
        public GetNotifySettingResponse GetNotifySetting(SessionRequest req)
        {
            // Reading the notification setting needs only a valid session.
            GetNotifySettingResponse ret = new GetNotifySettingResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                NotifySetting info;
                // info is filled only on this path.
                ret.Result = remoteClient.GetNotifySetting(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// 通知の設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetNotifySetting(NotifySettingRequest req)
        {
            // Writing the notification setting follows the Admin-only pattern.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // The remote write below is skipped unless this returns ID_000_Success.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    ret.Result = remoteClient.SetNotifySetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }
        #endregion

        #region temperature setting area
        /// <summary>
        /// 温度センサー情報設定を保存する
        /// </summary>
        /// <param name="req">設定</param>
        /// <returns>可否</returns>
        public ErrorResponse SetTemperatureInfoSetting(TemperatureInfoSettingRequest req)
        {
            // Temperature sensor settings are written only by Admin sessions.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                // A User session gets ID_6006, and the remote side is not contacted.
                ret.Result = checkOperationAuthority(req.SessionId, UserAuth.Admin);
                if (ret.Result == ErrorId.ID_000_Success)
                {
                    AwsRemoteClient remoteClient = new AwsRemoteClient();
                    ret.Result = remoteClient.SetTemperatureInfoSetting(req.SessionId, req.SrcData, req.ChangedData);
                }
            }
            return ret;
        }
        #endregion

        #region control area
        /// <summary>
        /// 機器の制御要求を行う
        /// </summary>
        /// <param name="req">TrapまたはCECにより機器の認証情報が入ったパラメータ</param>
        /// <returns>結果</returns>
        public ErrorResponse RequestDeviceControl(DeviceControlRequest req)
        {
            // Queues the control requests in RequestList. Their responses are read later with
            // GetDeviceControlResult.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId of the queueing call comes back, not the result of each
                // command.
                ret.Result = remoteClient.RequestDeviceControl(req.SessionId, req.RequestList);
            }

            return ret;
        }

        /// <summary>
        /// 機器の制御を行った結果を取得する
        /// </summary>
        /// <param name="req">TrapまたはCECにより機器の認証情報が入ったパラメータ</param>
        /// <returns>結果</returns>
        public DeviceControlResponse GetDeviceControlResult(SessionRequest req)
        {
            // 送信要求で設定された制御コマンドのレスポンスを取得する。
            List<ControlResponse> responseList = null;
            // ResponseList keeps the response default when the session is invalid.
            DeviceControlResponse response = new DeviceControlResponse();

            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (response.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // This returns the responses to the commands queued by RequestDeviceControl for
                // this session.
                response.Result = remoteClient.GetDeviceControlResult(req.SessionId, out responseList);
                response.ResponseList = responseList;
            }
            return response;
        }
        #endregion

        #region PushNotification area
        /// <summary>
        /// プッシュ通知のデバイスIDを取得します。
        /// </summary>
        /// <param name="req">セッション情報が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public GetPushNotificationStatusResponse GetPushNotificationStatus(GetPushNotificationStatus req)
        {
            // The session result is kept in a local ErrorId and passed straight to the response
            // constructor.
            ErrorId ret = SessionManager.Instance.IsExistSession(req.SessionId);
            // An empty list is returned when the session check fails, instead of null.
            List<Guid> statusList = new List<Guid>();
            if (ret == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote call replaces the empty list through the out parameter.
                ret = remoteClient.GetPushNotificationStatus(req.SessionId, out statusList);
            }
            return new GetPushNotificationStatusResponse(ret, statusList);
        }
        #endregion

        #region  GeoCuk設定　取得、保存
        /// <summary>
        /// GeoCuk調整を行った結果を取得する
        /// </summary>
        /// <param name="req">セッション情報が入ったパラメータ</param>
        /// <returns>結果</returns>
        public EwsReceiveResponse SetGeoCukAdjustResult(SetGeoCukAdjustmentResultRequest req)
        {
            // Hands the GeoCuk adjustment result in req.Response to the remote side.
            EwsReceiveResponse ret = new EwsReceiveResponse();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId comes back in the response.
                ret.Result = remoteClient.SetGeoCukAdjustResult(req.SessionId, req.Response);
            }
            return ret;
        }

        /// <summary>
        /// GeoCukの操作結果取得要求を行う
        /// </summary>
        /// <param name="req">セッション情報が入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetGeoCukAdjustResultResponse GetGeoCukAdjustResult(GetGeoCukAdjustResultRequest req)
        {
            // The preset object is replaced by the remote out parameter, and it is not put into
            // Info when the session is invalid.
            GeoCukAdjustResult info = new GeoCukAdjustResult();

            GetGeoCukAdjustResultResponse ret = new GetGeoCukAdjustResultResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The adjustment result is read for the session and stored in Info.
                ret.Result = remoteClient.GetGeoCukAdjustResult(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// GeoCukの機器側プロジェクト一覧取得要求を行う
        /// </summary>
        /// <param name="req">機器選択情報が入ったパラメータ</param>
        /// <returns>結果</returns>
        public GetGeoCukProjectListResponse GetGeoCukProjectList(GetGeoCukProjectListRequest req)
        {
            // The empty list is replaced by the remote out parameter. Project keeps its default
            // when the session is invalid.
            List<CukProjectList> info = new List<CukProjectList>();

            GetGeoCukProjectListResponse ret = new GetGeoCukProjectListResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                ret.Result = remoteClient.GetGeoCukProjectList(req.SessionId, out info);
                // The project list is stored under Project, not Info.
                ret.Project = info;
            }
            return ret;
        }

        /// <summary>
        /// GeocukのWebサービス設定取得要求を行う
        /// </summary>
        /// <param name="req">セッション情報が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public GetGeoCukConfigurationResponse GetGeoCukConfiguration(GetGeoCukConfigurationRequest req)
        {
            // Reads the GeoCuk web service account setting through the session.
            GetGeoCukConfigurationResponse ret = new GetGeoCukConfigurationResponse();
            // This object is overwritten by the out parameter and is not used when the session
            // check fails.
            GeoCukWebServiceAccountSetting info = new GeoCukWebServiceAccountSetting();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info is set whatever the remote ErrorId is.
                ret.Result = remoteClient.GetGeoCukConfiguration(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// GeocukのWebサービス設定を登録する
        /// </summary>
        /// <param name="req">ユーザ名、パスワード等が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public SetGeoCukConfigurationResponse SetGeoCukConfiguration(SetGeoCukConfigurationRequest req)
        {
            // Stores the user name and password for the GeoCuk web service. Unlike the other
            // setters, there is no Admin check.
            SetGeoCukConfigurationResponse ret = new SetGeoCukConfigurationResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The credentials are passed as given.
                ret.Result = remoteClient.SetGeoCukConfiguration(req.SessionId, req.user, req.password);
            }
            return ret;
        }

        /// <summary>
        /// GeocukのリキャリブレーションをWebサービスに行う
        /// </summary>
        /// <param name="req">再調整情報が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public SetGeoCukRecalibrationResponse SetGeoCukRecalibration(SetGeoCukRecalibrationRequest req)
        {
            // Sends a recalibration request built from the project name, the application id, the
            // adjustment items and the target.
            SetGeoCukRecalibrationResponse ret = new SetGeoCukRecalibrationResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The out applicationID is received into this local, and the response does not include
            // it.
            int applicationID = 0;
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The request's ApplicationID goes in and a new one comes out through the out
                // parameter. Only Result is returned.
                ret.Result
                    = remoteClient.SetGeoCukRecalibrationDetail(
                        req.SessionId,
                        req.CukProjectName,
                        req.ApplicationID,
                        out applicationID,
                        req.AdjustmentItems,
                        req.Target);
            }
            return ret;
        }

        /// <summary>
        /// GeocukのWebサービス状態をチェックする
        /// </summary>
        /// <param name="req">セッション情報が入ったパラメータ</param>
        /// <returns>可否</returns>
        public CheckGeoCukWebServiceResponse CheckGeoCukWebService(CheckGeoCukWebServieResquest req)
        {
            // Checks the GeoCuk web service state for the session.
            CheckGeoCukWebServiceResponse ret = new CheckGeoCukWebServiceResponse();
            GeoCukWebServiceState info = new GeoCukWebServiceState();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The state object from the out parameter goes into Info.
                ret.Result = remoteClient.CheckGeoCukWebService(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// GeocukのWebサービス調整履歴一覧を取得する
        /// </summary>
        /// <param name="req">共通パラメータ</param>
        /// <returns>履歴情報</returns>
        public GetGeoCukAdjustmentHistoryResponse GetGeoCukAdjustmentHistory(GetGeoCukAdjustmentHistoryRequest req)
        {
            // The empty list is replaced by the remote result when the session is valid.
            GetGeoCukAdjustmentHistoryResponse ret = new GetGeoCukAdjustmentHistoryResponse();
            List<GeoCukAdjustmentHistory> info = new List<GeoCukAdjustmentHistory>();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The adjustment history is returned as a list.
                ret.Result = remoteClient.GetGeoCukAdjustmentHistory(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// GeocukのミスアラインメントをWebサービスに行う
        /// </summary>
        /// <param name="req">再調整情報が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public SetGeoCukMisalignmentResponse SetGeoCukMisalignment(SetGeoCukMisalignmentRequest req)
        {
            // Same shape as SetGeoCukRecalibration, but without a target argument.
            SetGeoCukMisalignmentResponse ret = new SetGeoCukMisalignmentResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The out applicationID is received into this local and is not returned.
            int applicationID = 0;
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId of the misalignment request reaches the caller.
                ret.Result
                    = remoteClient.SetGeoCukMisalignmentDetail(
                        req.SessionId,
                        req.CukProjectName,
                        req.ApplicationID,
                        out applicationID,
                        req.AdjustmentItems);
            }
            return ret;
        }

        /// <summary>
        /// GeocukのRMIA情報取得をWebサービスに行う
        /// </summary>
        /// <param name="req">再調整情報が入ったパラメータ</param>
        /// <returns>レスポンス情報</returns>
        public GetGeoCukRMIAInformationResponse GetGeoCukRMIAInformation(GetGeoCukRMIAInformationRequest req)
        {
            // Reads the RMIA information from the GeoCuk side.
            GetGeoCukRMIAInformationResponse ret = new GetGeoCukRMIAInformationResponse();
            CukRMIAInformation info = new CukRMIAInformation();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                ret.Result = remoteClient.GetGeoCukRMIAInformation(req.SessionId, out info);
                // The information is stored in the Version property of the response.
                ret.Version = info;
            }
            return ret;
        }

        #endregion

        #region 通知ID有効無効　情報一覧取得、変更
        /// <summary>
        /// 通知ID有効無効情報一覧取得を行う
        /// </summary>
        /// <param name="req">共通パラメータ</param>
        /// <returns>履歴情報</returns>
        public GetNotificationIDInfoResponse GetNotificationIDInfo(SessionRequest req)
        {
            // Returns each notification id with its enabled or disabled state.
            GetNotificationIDInfoResponse ret = new GetNotificationIDInfoResponse();
            List<NotificationIDInfo> info = new List<NotificationIDInfo>();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // info is filled only when the session is valid.
                ret.Result = remoteClient.GetNotificationIDInfo(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// 通知を抑制にするIDを変更するを行う
        /// </summary>
        /// <param name="req">共通パラメータとIDリスト</param>
        /// <returns>変更結果</returns>
        public ErrorResponse SetProhibitionNotificationID(ProhibitionNotificationIDRequest req)
        {
            // Sends the list of message ids whose notifications are to be suppressed.
            ErrorResponse ret = new ErrorResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The id list is passed unchanged, and only the ErrorId comes back.
                ret.Result = remoteClient.SetProhibitionNotificationID(req.SessionId, req.MessageIDList);
            }
            return ret;
        }
        #endregion

        #region PJMCLink Controller
        /// <summary>
        /// PJMCリンク用にデバイス名リストを取得する
        /// </summary>
        /// <returns>デバイス名リストレスポンス情報</returns>
        public DeviceInfoListResponse GetProjectorListForPJMC()
        {
            // Needs no session. It uses PjmcLinkData's own DeviceInfo and ErrorId types instead of
            // the ones used elsewhere in this class.
            List<PjmcLinkData.Data.DeviceInfo> infoList;
            // This ErrorId belongs to PjmcLinkData.Data, a different type from the ErrorId the
            // other operations return.
            PjmcLinkData.Data.ErrorId ret;
            ret =
                new AwsRemoteClient()
                .GetProjectorListForPJMC(out infoList);

            // The list is placed in the response before Result is set. Both come from the one
            // remote call.
            DeviceInfoListResponse response = new DeviceInfoListResponse
            {
                DeviceInfoList = infoList
            };
            // Result takes the PJMC-link ErrorId directly.
            response.Result = ret;
            return response;
        }

        /// <summary>
        /// RMIAにPJMCスケジュールリスト情報を書き込む
        /// </summary>
        /// <param name="req">共通パラメータとリスト情報</param>
        /// <returns>設定結果</returns>
        public SetMmcsCommandScheduleInfoResponse SetMmcsToRMIAScheduleListInfo(SetMmcsCommandScheduleInfoRequest req)
        {
            // Writes PJMC schedule list information to the RMIA side for a valid session.
            SetMmcsCommandScheduleInfoResponse ret = new SetMmcsCommandScheduleInfoResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Info is passed as it is.
                ret.Result = remoteClient.SetMmcsToRMIAScheduleListInfo(req.SessionId, req.Info);
            }
            return ret;
        }

        /// <summary>
        /// RMIAにPJMCスケジュールリスト情報を書き込む(Plus対応）
        /// </summary>
        /// <param name="req">共通パラメータとリスト情報</param>
        /// <returns>設定結果</returns>
        public SetMmcsCommandScheduleInfoResponse SetMmcsCommandScheduleInfo(SetMmcsCommandScheduleInfoRequest req)
        {
            // The Plus-compatible write uses the same request and response types as
            // SetMmcsToRMIAScheduleListInfo, but calls a different remote method.
            SetMmcsCommandScheduleInfoResponse ret = new SetMmcsCommandScheduleInfoResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId comes back.
                ret.Result = remoteClient.SetMmcsCommandScheduleInfo(req.SessionId, req.Info);
            }
            return ret;
        }

        /// <summary>
        /// RMIAからPJMCスケジュールリスト情報を読み込む(Plus対応）
        /// </summary>
        /// <param name="req">共通パラメータとリスト情報</param>
        /// <returns>取得結果</returns>
        public GetMmcsCommandScheduleInfoResponse GetMmcsCommandScheduleInfo(GetMmcsCommandScheduleInfoRequest req)
        {
            // Reads back the schedule list written by SetMmcsCommandScheduleInfo.
            GetMmcsCommandScheduleInfoResponse ret = new GetMmcsCommandScheduleInfoResponse();
            List<CommandListScheduleInfo> info = new List<CommandListScheduleInfo>();

            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The empty list is replaced by the remote out parameter and stored in Info.
                ret.Result = remoteClient.GetMmcsCommandScheduleInfo(req.SessionId, out info);
                ret.Info = info;
            }
            return ret;
        }

        /// <summary>
        /// RMIAにPJMC同一制御またはスケジュールの制御情報を書き込む
        /// </summary>
        /// <param name="req">共通パラメータとリスト情報</param>
        /// <returns>設定結果</returns>
        public SetUpdateMmcsCommandScheduleInfoResponse SetUpdateMmcsCommandScheduleInfo(SetUpdateMmcsCommandScheduleInfoRequest req)
        {
            // Writes an action code together with a command or schedule list.
            SetUpdateMmcsCommandScheduleInfoResponse ret = new SetUpdateMmcsCommandScheduleInfoResponse();
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Action and req.Info go to the remote side together.
                ret.Result
                    = remoteClient.SetUpdateMmcsCommandScheduleInfo(req.SessionId,
                    req.Action, req.Info);
            }
            return ret;
        }

        /// <summary>
        /// RMIAからPJMC同一制御またはスケジュールの制御情報を読み込む
        /// </summary>
        /// <param name="req">共通パラメータとリスト情報</param>
        /// <returns>取得結果</returns>
        public GetUpdateMmcsCommandScheduleInfoResponse GetUpdateMmcsCommandScheduleInfo(GetUpdateMmcsCommandScheduleInfoRequest req)
        {
            // Reads back the action code and the list written by SetUpdateMmcsCommandScheduleInfo.
            GetUpdateMmcsCommandScheduleInfoResponse ret = new GetUpdateMmcsCommandScheduleInfoResponse();
            List<CommandListScheduleInfo> info
                = new List<CommandListScheduleInfo>();
            // action is assigned only by the remote call. Action and Info are set only inside the
            // success branch.
            int action;
            ret.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ret.Result == ErrorId.ID_000_Success)
            {
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Both out values come from one remote call, so the action and the list belong
                // together.
                ret.Result
                    = remoteClient.GetUpdateMmcsCommandScheduleInfo(req.SessionId,
                    out action, out info);
                // With an invalid session, Action and Info keep the response defaults.
                ret.Action = action;
                ret.Info = info;
            }
            return ret;
        }

        #endregion

        #region RMコンソールアプリ用処理
        /// <summary>
        /// リモートマネージャのステート情報を取得する。
        /// </summary>
        /// <returns>結果</returns>
        public GetRmStateInfoResponse GetRmStateInfo()
        {
            // Needs no session. It reads the remote manager's state for the console application.
            GetRmStateInfoResponse response = new GetRmStateInfoResponse();
            
            // リモートクライアント操作
            RmStateInfo infomation;
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Info is set from the out parameter whatever Result is.
            response.Result = remoteClient.GetRmStateInfo(out infomation);
            response.Info = infomation;
            return (response);
        }
        #endregion

        #region データダウンロードメニュー関連
        /// <summary>
        /// パターン一括またはカレンダーのファイル一覧を取得する
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GetAccumulateFileListResponse GetAccumulateFileList(CreateAccumulateDataFileRequest req)
        {
            // レスポンス情報
            GetAccumulateFileListResponse response = new GetAccumulateFileListResponse();
            // セッション情報を取得する。
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // fileList stays null on an invalid session, and FileList is assigned after the branch
            // in either case.
            List<string> fileList = null;
            if (ErrorId.ID_000_Success == response.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // DataFileType selects whether pattern or calendar files are listed.
                response.Result = remoteClient.GetAccumulateFileList(req.SessionId, req.DataFileType, out fileList);
            }

            // FileList is always assigned, so the caller sees null when the session check failed.
            response.FileList = fileList;
            // 結果を返す。
            return response;
        }

        /// <summary>
        /// パターン一括またはカレンダーファイルを蓄積用フォルダに生成する
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public CreateAccumulateDataFileResponce CreateSelectAccumulateDataFile(CreateSelectAccumulateDataFileRequest req)
        {
            // レスポンス情報
            CreateAccumulateDataFileResponce response = new CreateAccumulateDataFileResponce();
            // セッション情報を取得する。
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // These defaults (null path, an all-zero Guid from new Guid(), interval 0) are what
            // the response reports when the remote call does not run.
            string path = null;
            Guid id = new Guid();
            int interval = 0;
            if (ErrorId.ID_000_Success == response.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the files named in FileList are put into the data file. The path, the data
                // id and the interval come back through out parameters.
                response.Result = remoteClient.CreateSelectAccumulateDataFile(req.SessionId, req.DataFileType, req.FileList, out path, out id, out interval);
            }

            // All four fields are set after the branch, so a failed session returns the defaults
            // with the request's DataFileType echoed.
            response.Info = path;
            response.DataFileType = req.DataFileType;
            response.DataId = id;
            response.Interval = interval;
            // 結果を返す。
            return response;
        }

        /// <summary>
        /// パターン一括またはカレンダーファイルを蓄積用フォルダに生成する
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public CreateAccumulateDataFileResponce CreateAccumulateDataFile(CreateAccumulateDataFileRequest req)
        {
            // レスポンス情報
            CreateAccumulateDataFileResponce response = new CreateAccumulateDataFileResponce();
            // セッション情報を取得する。
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The same defaults as in CreateSelectAccumulateDataFile apply when the session check
            // fails.
            string path = null;
            Guid id = new Guid();
            int interval = 0;
            if (ErrorId.ID_000_Success == response.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Unlike the Select variant, no file list is passed, so the remote side decides
                // what goes into the data file.
                response.Result = remoteClient.CreateAccumulateDataFile(req.SessionId, req.DataFileType, out path, out id, out interval);
            }

            // DataId is what GetCreateAccumulateDataFileProgress and NotifyDownloadComplete later
            // refer to.
            response.Info = path;
            response.DataFileType = req.DataFileType;
            response.DataId = id;
            response.Interval = interval;
            // 結果を返す。
            return response;
        }

        /// <summary>
        /// パターン一括またはカレンダーの生成状態を取得する
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GetCreateAccumulateDataFileProgressResponse GetCreateAccumulateDataFileProgress(GetCreateAccumulateDataFileProgressRequest req)
        {
            // This polls progress for the DataId returned by one of the two create operations
            // above.
            GetCreateAccumulateDataFileProgressResponse response = new GetCreateAccumulateDataFileProgressResponse();
            // セッション情報を取得する。
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // 進捗状況
            int status = 0;
            // ZipFileName is assigned only inside the success branch, so on an invalid session it
            // keeps the response default.
            string zippath = string.Empty;
            if (ErrorId.ID_000_Success == response.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The data file type and the data id select the job. Its status and zip path come
                // back through out parameters.
                response.Result = remoteClient.GetCreateAccumulateDataFileProgress(req.SessionId, req.DataFileType , req.DataId ,out status,out zippath);
                response.ZipFileName = zippath;
            }

            // 結果を返す。
            response.Progress = status;
            // Progress was copied from status just above; it is 0 when the remote call did not
            // run.
            return response;
        }

        /// <summary>
        /// パターン一括またはカレンダーのダウンロードが完了した旨をRMに通知する
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public NotifyDownloadCompleteResponse NotifyDownloadComplete(NotifyDownloadCompleteRequest req)
        {
            // Tells the remote side that the download of a data file has finished.
            NotifyDownloadCompleteResponse response = new NotifyDownloadCompleteResponse();
            // セッション情報を取得する。
            response.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            if (ErrorId.ID_000_Success == response.Result)
            {
                // リモートクライアント操作
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Info is passed as it is and carries the DataId of the finished download.
                response.Result = remoteClient.NotifyDownloadComplete(req.SessionId, req.Info);
            }
            // DataId is echoed from the request whatever the result, so req.Info must be non-null
            // even when the session is invalid.
            response.DataId = req.Info.DataId;
            return response;
        }
        #endregion

        #region light sec area
        /// <summary>
        /// Lightsec情報を取得する
        /// </summary>
        /// <returns>レスポンス</returns>
        public GetLsStateInfoResponse GetLsStateInfo()
        {
            // Needs no session. It reads the light sec state directly.
            GetLsStateInfoResponse response = new GetLsStateInfoResponse();
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            LsStateInfo info;
            // Info is set from the out parameter whatever Result is.
            response.Result = remoteClient.GetLsStateInfo(out info);
            response.Info = info;

            return response;
        }
        #endregion

        #region gateway server area
        /// <summary>
        /// サーバ情報を取得する
        /// </summary>
        /// <param name="req">共通リクエスト共通パラメータ</param>
        /// <returns>サーバ情報</returns>
        public Data.Data_API.GetGwServerInfoResponse GetGatewayServerInfo(SessionRequest req)
        {
            // レスポンス
            Data.Data_API.GetGwServerInfoResponse res = new Data.Data_API.GetGwServerInfoResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Only a valid session reaches the remote call. The preset GwServerInfo below is then
            // replaced by the out parameter.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続
                GwServerInfo info = new GwServerInfo();
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The server information is read for the session and put into Info.
                res.Result = remoteClient.GetGwServerInfo(req.SessionId, out info);
                res.Info = info;
            }
            return res;
        }

        /// <summary>
        /// サーバ情報を登録する
        /// </summary>
        /// <param name="req">サーバ情報</param>
        /// <returns>結果</returns>
        public ErrorResponse SetGatewayServerInfo(GatewayServerInfoRequest req)
        {
            // レスポンス
            ErrorResponse res = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Writes the server information object in req.Info. There is no Admin check.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続             
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId comes back.
                res.Result = remoteClient.SetGwServerInfo(req.SessionId, req.Info);
            }
            return res;
        }

        /// <summary>
        /// サーバ情報(GwServerInfo.xml)を登録する
        /// </summary>
        /// <param name="req">サーバ情報</param>
        /// <returns>結果</returns>
        public ErrorResponse SetGatewayServerInfoWithFile(GatewayServerInfoWithFileRequest req)
        {
            // レスポンス
            ErrorResponse res = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The file variant passes req.ServerInfoFile instead of an object.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続             
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The remote ErrorId is returned as Result.
                res.Result = remoteClient.SetGwServerInfoWithFile(req.SessionId, req.ServerInfoFile);
            }
            return res;
        }

        /// <summary>
        /// ゲートウェイサーバの設定を取得する
        /// </summary>
        /// <param name="req">セッション情報</param>
        /// <returns>ゲートウェイサーバの設定</returns>
        public Data.Data_API.GetGwSettingInfoResponce GetGatewaySettingInfo(SessionRequest req)
        {
            // レスポンス
            Data.Data_API.GetGwSettingInfoResponce res = new Data.Data_API.GetGwSettingInfoResponce();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Reads the gateway settings. The preset object is replaced by the remote out
            // parameter.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続
                GwSetting info = new GwSetting();
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Info is set whatever the remote result is.
                res.Result = remoteClient.GetGwSetting(req.SessionId, out info);
                res.Info = info;            
            }
            return res;
        }

        /// <summary>
        /// ゲートウェイサーバの設定を登録する
        /// </summary>
        /// <param name="req">ゲートウェイサーバの設定</param>
        /// <returns>結果</returns>
        public ErrorResponse SetGatewaySettingInfo(GatewaySettingInfoRequest req)
        {
            // レスポンス
            ErrorResponse res = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // Writes the gateway settings in req.Info for a valid session.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続                
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the ErrorId returns to the caller.
                res.Result = remoteClient.SetGwSetting(req.SessionId, req.Info);
            }
            return res;
        }
        #endregion

        /// <summary>
        /// ライセンス情報を取得する
        /// </summary>
        /// <param name="req">共通リクエスト共通パラメータ</param>
        /// <returns>ライセンス情報</returns>
        public Data.Data_API.GetLicenseInfoResponce GetLicenseMInfo(SessionRequest req)
        {
            // レスポンス
            Data.Data_API.GetLicenseInfoResponce res = new Data.Data_API.GetLicenseInfoResponce();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The session is checked here, but the remote GetLicenseInfo call takes no session id,
            // like the session-free GetLicenseInfo above.
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続
                RemoteLicenseInfo info = new RemoteLicenseInfo();
                // The preset RemoteLicenseInfo is replaced by the out parameter of the remote
                // call.
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // The result is the same information as GetLicenseInfo, put into a response of a
                // different type.
                res.Result = remoteClient.GetLicenseInfo(out info);
                res.Info = info;
            }
            return res;
        }

        /// <summary>
        /// ライセンス(キーコード)情報を登録する
        /// </summary>
        /// <param name="req">ライセンス情報</param>
        /// <returns>結果</returns>
        public SetupLicenseCodeResult SetLicenseInfoWithCode(LicenseInfoWithCodeRequest req)
        {
            // レスポンス
            ErrorResponse res = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // This freshly constructed result object is what the caller receives when the session
            // check fails.
            SetupLicenseCodeResult result = new SetupLicenseCodeResult();
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続             
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // req.Info carries the code request. The remote outcome replaces result through
                // the out parameter.
                res.Result = remoteClient.SetupLicenseWithCode(req.Info, out result);
            }
            // Only the setup result object is returned to the caller; the ErrorId in res stays
            // inside this method.
            return result;
        }

        /// <summary>
        /// ライセンス(ファイル)情報を登録する
        /// </summary>
        /// <param name="req">ライセンス情報</param>
        /// <returns>結果</returns>
        public SetupLicenseFileResult SetLicenseInfoWithFile(LicenseInfoWithFileRequest req)
        {
            // レスポンス
            ErrorResponse res = new ErrorResponse();
            // 有効なセッションかどうかを調べる
            res.Result = SessionManager.Instance.IsExistSession(req.SessionId);
            // The caller receives this freshly constructed object if the session is invalid.
            SetupLicenseFileResult result = new SetupLicenseFileResult();
            if (res.Result == ErrorId.ID_000_Success)
            {
                // リモート接続             
                AwsRemoteClient remoteClient = new AwsRemoteClient();
                // Only the license file path from the request is passed on, as in
                // SetupLicenseWithFile.
                res.Result = remoteClient.SetupLicenseWithFile(req.LicenseFilePath, out result);
            }
            // Only the setup result object reaches the caller.
            return result;
        }

        #region private method

        /// <summary>
        /// アクティベーションの状態を取得する
        /// </summary>
        /// <param name="sessionId">セッションId</param>
        /// <returns>アクティベーションの状態</returns>
        private ErrorId isActivationActive(System.Guid sessionId)
        {
            // アクティベーションの状態を取得する。            
            AwsRemoteClient remoteClient = new AwsRemoteClient();
            // Unlike the session-free IsActivationActive call in Login, this overload receives a
            // session id.
            return remoteClient.IsActivationActive(sessionId);
        }

        /// <summary>
        /// ユーザー情報を変更可能かどうかを調べる
        /// </summary>
        /// <param name="sessionId">セッションId</param>
        /// <param name="reqUserName">リクエストのユーザー名</param>
        /// <param name="reqAuth">リクエストの権限</param>
        /// <returns>判定結果</returns>
        private bool isPossibleChangeUser(System.Guid sessionId, string reqUserName , UserAuth reqAuth)
        {
            // These receive the caller's name and authority from the session; the ErrorId of
            // GetSessionInfo is not checked.
            string userName;
            UserAuth auth;
            // セションから情報をとる
            SessionManager.Instance.GetSessionInfo(sessionId, out userName, out auth);
           
            // adminならどう変更でも許可
            if (auth == UserAuth.Admin)
            {
                // An Admin session may change any user, including the authority.
                return true;
            }

            // userなら、ユーザー名と権限が同一の場合だけ許可
            if (UserAuth.User == auth)
            {
                // A User session may change only its own entry, with the authority unchanged. For
                // a session of "alice" with User authority, a request for "alice" with User
                // passes, while "bob", or "alice" with Admin, is refused.
                if (reqUserName == userName && reqAuth == auth)
                {
                    return true;
                }
                else
                {
                    // Any mismatch in the name or the authority refuses the change, and ChangeUser
                    // then returns ID_6008.
                    return false;
                }

            }

            // それ以外(ゲスト）は許可しない
            return false;

        }

        /// <summary>
        /// 操作権限及びセッションの整合性を判定する
        /// </summary>
        /// <param name="sessionId">セッションId</param>
        /// <param name="requiredAuth">必要な権限</param>
        /// <returns>判定結果</returns>
        private ErrorId checkOperationAuthority(System.Guid sessionId, UserAuth requiredAuth)
        {
            // Shared by the user and setting operations that need a specific authority.
            string userName;
            UserAuth auth;
            // The session is looked up again here, so if it vanished after IsExistSession, that
            // error is returned unchanged.
            ErrorId ret = SessionManager.Instance.GetSessionInfo(sessionId, out userName, out auth);
            // The comparison is for equality, not a ranking. Asking for Admin with a User or any
            // other authority fails, and only an exact match passes.
            if (ret == ErrorId.ID_000_Success && auth != requiredAuth)
            {
                // ID_6006 is the authority error that AddUser, DeleteUser and the Admin-only
                // setters return.
                ret = ErrorId.ID_6006;
            }
            // The result is ID_000_Success only when the session exists and its authority equals
            // requiredAuth.
            return ret;
        }
        #endregion
    }
}

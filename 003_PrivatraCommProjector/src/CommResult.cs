/*
 * Outcome codes for one communication attempt. They separate success from connection,
 * authentication, session-mode, general and cancellation failures. Values are implicit and count
 * up from Success = 0, so reordering members renumbers them.
 */
namespace Privatra.Comm.Projector
{
    public enum CommResult
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        Success,

        /// <summary>
        /// ネットワークエラー
        /// </summary>
        NetworkError,

        /// <summary>
        /// 応答なし
        /// </summary>
        NoResponse,

        /// <summary>
        /// パスワード間違い
        /// </summary>
        PasswordError,

        /// <summary>
        /// SessionModeエラー
        /// </summary>
        SessionModeError,

        /// <summary>
        /// エラー
        /// </summary>
        Error,

        /// <summary>
        /// キャンセルされた
        /// </summary>
        Cancel,



    }
}

/*
 * Used-time query; the constructor installs a PjHttp.UsedTimeQuery, whose parsed hours UsedTime
 * exposes.
 */
namespace Privatra.Comm.Projector.NtControl
{
    /// <summary>
    /// 使用時間を確認します。
    /// </summary>
    public class UsedTimeQuery : NtControlMisCommandBase
    {
        public int UsedTime => ((PjHttp.UsedTimeQuery)_query).UsedTime;

        public UsedTimeQuery() : base()
        {
            _query = new PjHttp.UsedTimeQuery();
        }
    }
}

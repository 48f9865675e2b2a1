/*
 * Sets _query to a PjHttp.UsedTimeExQuery after the base constructor runs, so commands and parsing
 * use it.
 */
using Privatra.Comm.Projector.PjHttp;

namespace Privatra.Comm.Projector.NtControl
{
    /// <summary>
    /// 使用時間を確認します。
    /// </summary>
    public class UsedTimeExQuery : UsedTimeQuery
    {
        public UsedTimeExQuery() : base()
        {
            _query = new PjHttp.UsedTimeExQuery();
        }
    }
}

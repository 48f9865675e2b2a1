/*
 * Serial-number query; the constructor installs a PjHttp.SerialNumberQuery, whose parsed value
 * SerialNumber exposes.
 */
using Privatra.Comm.Projector.PjHttp;

namespace Privatra.Comm.Projector.NtControl
{
    /// <summary>
    /// シリアルナンバー確認
    /// </summary>
    public class SerialNumberQuery : NtControlMisCommandBase
    {
        /// <summary>
        /// The cast holds because the constructor sets _query to this type.
        /// </summary>
        public string SerialNumber => ((PjHttp.SerialNumberQuery)_query).SerialNumber;

        public SerialNumberQuery() : base()
        {
            _query = new PjHttp.SerialNumberQuery();
        }
    }
}

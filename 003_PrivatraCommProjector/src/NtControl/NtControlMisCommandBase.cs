/*
 * Sends a wrapped PjHttp MIS query as a "00"-prefixed command and passes the ASCII reply body back
 * to that query to parse. Derived constructors must set _query, or GetCommand and the reply
 * handling throw.
 */
using Privatra.Comm.Projector.PjHttp;
using System.Text;

namespace Privatra.Comm.Projector.NtControl
{
    /// <summary>
    /// MIS系の解析処理の基底クラス
    /// </summary>
    public abstract class NtControlMisCommandBase : NtControlCommandBase
    {
        /// <summary>
        /// 受信の最大バイト数です
        /// </summary>
        private const int MAX_RECIEVE_SIZE = 1024;
        private const string MIS_COMMAND_FORMAT = "00{0}\r";
        private const byte FIRST_BYTE = 0x30; // '0';
        private const byte SECOND_BYTE = 0x30; // '0';
        protected PjHttpMisCommandBase _query = null;

        public NtControlMisCommandBase() : base(MAX_RECIEVE_SIZE)
        {

        }

        /// <summary>
        /// コマンドを作成します
        /// </summary>
        /// <returns></returns>
        public override string GetCommand()
        {
            return string.Format(MIS_COMMAND_FORMAT, GetCommandBody());
        }

        public string GetCommandBody() => _query.GetCommandBody();
        protected override bool onSetResponse(byte[] response)
        {
            // Unlike the log base, a wrong prefix returns false without touching _valid.
            if (FIRST_BYTE != response[0] || SECOND_BYTE != response[1])
            {
                _isError = false;
                return false;
            }

            var data = this.getResponseBody(response);

            var misData = Encoding.ASCII.GetString(data);

            //エラー
            //問題
            //0000ERR3の為にCheckMisErrorResponseでは正常と判断できない。
            //でも、WriteToControllerでは0000ERR3でエラーとしたいので、WriteToControllerでのみ特別に正常扱いとした。
            if (!ErrorResponse.CheckMisErrorResponse(misData) && (_query.GetCommandBody().IndexOf("TWTS") < 0))
            {
                // A failed check counts as an error only when the query body lacks "TWTS"; a body
                // containing it goes on to parsing.
                _isError = true;
                return false;
            }
            _isError = false;

            return this.OnSetMisResponse(misData);
        }

        public bool OnSetMisResponse(string misResponse)
        {
            return _query.OnSetMisResponse(misResponse);
        }
    }
}

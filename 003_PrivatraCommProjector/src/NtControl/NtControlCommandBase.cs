/*
 * Base of every NTControl command: holds the reply state and hands the received bytes, without
 * the closing carriage return, to the derived class.
 */
using System;
using System.Linq;

namespace Privatra.Comm.Projector.NtControl
{
    public abstract class NtControlCommandBase
    {
        protected bool _isError = false;
        protected bool _valid = true;

        protected NtControlCommandBase(int maxReceiveSize)
        {
            MaxReceiveSize = maxReceiveSize;
        }

        public int MaxReceiveSize { get; }
        public virtual int ReceiveWaitTimeMax => 5000;
        public bool IsError => _isError;
        public bool IsValid => _valid;

        public abstract string GetCommand();
        protected abstract bool onSetResponse(byte[] response);

        /// <summary>
        /// 受信データを設定します
        /// </summary>
        public bool SetResponse(byte[] response)
        {
            if (response == null || response.Length < 2)
            {
                _valid = false;
                return false;
            }
            return onSetResponse(response);
        }

        /// <summary>
        /// Returns the reply after its two prefix bytes, without a trailing carriage return.
        /// </summary>
        protected byte[] getResponseBody(byte[] response)
        {
            int end = response.Length;
            while (end > 2 && (response[end - 1] == 0x0D || response[end - 1] == 0x0A)) end--;
            return response.Skip(2).Take(end - 2).ToArray();
        }
    }
}

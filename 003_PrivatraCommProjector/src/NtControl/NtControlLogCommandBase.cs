/*
 * Builds "01"-prefixed log commands and decodes their replies. A reply must start with ASCII
 * '0','1', and its body must start with "02". The body's hex pairs become bytes, which
 * ErrorResponse.CheckBinErrorResponse checks before the subclass's onSetBinResponse parses them.
 * Subclasses supply the command body and may supply a follow-up body. IsCompleted turns true once
 * _logBytes is non-null. Static helpers read unsigned values in a chosen byte order.
 */
using System.Linq;
using System.Text;
using System;
namespace Privatra.Comm.Projector.NtControl
{

    /// <summary>
    /// LOG系の解析処理の基底クラス
    /// </summary>
    public abstract class NtControlLogCommandBase : NtControlCommandBase
    {
        /// <summary>
        /// Wraps a body in the prefix and a carriage return; for example, body "AB" gives "01AB\r".
        /// </summary>
        private const string BIN_COMMAND_FORMAT = "01{0}\r";
        private const byte FIRST_BYTE = 0x30; // '0';
        private const byte SECOND_BYTE = 0x31; // '1';

        /// <summary>
        /// LOGデータ
        /// </summary>
        protected byte[] _logBytes = null;

        public NtControlLogCommandBase(int maxReceiveSize) : base(maxReceiveSize)
        {

        }
        public override int ReceiveWaitTimeMax => 60000;

        /// <summary>
        /// コマンド本文を取得します
        /// </summary>
        /// <returns></returns>
        protected abstract string getCommandBody();
        /// <summary>
        /// Binレスポンスの設定処理です
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected abstract bool onSetBinResponse(byte[] response);
        /// <summary>
        /// LOGデータ
        /// </summary>
        public byte[] LogBytes => _logBytes;
        public virtual bool IsCompleted
        {
            get { return _logBytes != null; }
        }


        /// <summary>
        /// コマンドを作成します
        /// </summary>
        /// <returns></returns>
        public override string GetCommand()
        {
            var body = this.getCommandBody();

            if (body == null)
                return null;

            // A null body gives a null command rather than a bare "01\r".
            return string.Format(BIN_COMMAND_FORMAT, body);
        }
        /// <summary>
        /// 続きのコマンドを作成します
        /// </summary>
        /// <returns></returns>
        public string GetNextCommand()
        {
            var body = getNextCommandBody();

            if (body == null)
                return null;

            return string.Format(BIN_COMMAND_FORMAT, body);
        }

        /// <summary>
        /// With no override there is no follow-up, so GetNextCommand returns null.
        /// </summary>
        protected virtual string getNextCommandBody()
        {
            return null;
        }

        /// <summary>
        /// レスポンスヘッダをチェックします
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected virtual bool checkResponseCommandHeader(string command)
        {
            if (!command.StartsWith("02")) return false;
            return true;
        }

        /// <summary>
        /// レスポンスの設定処理です
        /// </summary>
        /// <param name="response"></param>
        /// <returns>true:正常終了 false:エラー</returns>
        /// <remarks>
        /// </remarks>
        protected override bool onSetResponse(byte[] response)
        {
            // A reply shorter than two bytes throws here. A wrong prefix clears both _valid and
            // _isError, so the reply counts as unmatched rather than as an error answer.
            if (FIRST_BYTE != response[0] || SECOND_BYTE != response[1])
            {
                _valid = false;
                _isError = false;
                return false;
            }

            var binData = Encoding.ASCII.GetString(this.getResponseBody(response));

            if (!checkResponseCommandHeader(binData))
            {
                _valid = false;
                _isError = false;
                return false;
            }

            // The hex text, including its "02" header, becomes bytes; an odd final character is
            // dropped. For example, "0241" gives 0x02, 0x41. Any non-hex pair makes Convert.ToByte
            // throw a FormatException.
            var data = new byte[binData.Length / 2];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(binData.Substring(i * 2, 2), 16);
            }

            //エラー
            if (!ErrorResponse.CheckBinErrorResponse(data))
            {
                _isError = true;
                return false;
            }

            _isError = false;

            return this.onSetBinResponse(data);
        }

        /// <summary>
        /// Reads two bytes at startIndex; isLittleEndian gives their order in data. For example,
        /// 0x01,0x02 read as little-endian gives 0x0201, which is 513.
        /// </summary>
        protected static ushort ToUShort(byte[] data, int startIndex, bool isLittleEndian)
        {
            var dest = new byte[2];

            Array.Copy(data, startIndex, dest, 0, 2);

            return BitConverter.ToUInt16(adjustByteData(dest, isLittleEndian), 0);
        }

        /// <summary>
        /// The four bytes are always read as little-endian; for example, 01 00 00 00 gives 1.
        /// </summary>
        protected static uint ToUInt(byte[] data, int startIndex)
        {
            var dest = new byte[4];

            Array.Copy(data, startIndex, dest, 0, 4);

            return BitConverter.ToUInt32(adjustByteData(dest, true), 0);
        }

        /// <summary>
        /// Returns the value as four little-endian bytes whatever the host order; for example, 1
        /// gives 01 00 00 00.
        /// </summary>
        protected byte[] toByte(int value)
        {
            return adjustByteData(BitConverter.GetBytes(value), true);
        }

        private static byte[] adjustByteData(byte[] src, bool isLittleEndian)
        {
            byte[] newSrc;

            // The bytes are reversed only when the host order differs from the requested one.
            // Otherwise the same array is returned without a copy.
            if (BitConverter.IsLittleEndian != isLittleEndian)
            {
                newSrc = src.Reverse().ToArray();
            }
            else
            {
                newSrc = src;
            }

            return newSrc;
        }
    }
}

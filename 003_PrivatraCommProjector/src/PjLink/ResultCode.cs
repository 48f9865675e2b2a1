/*
 * Reply result codes with explicit values, so their numbers stay fixed whatever the member order.
 */
namespace Privatra.Comm.Projector.PjLink
{
    public enum ResultCode
    {
        /// <summary>
        /// Zero is also the default value of an unset ResultCode.
        /// </summary>
        NoResponse = 0,
        /// <summary>
        /// リザルトコードの値
        /// </summary>
        Ok = 1,
        Undefined = 2,
        ParamError = 3,
        Busy = 4,
        Abnormal = 5,
    }
}

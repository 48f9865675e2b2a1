/*
 * A MIS query: its command body and the parsing of the text that answers it.
 */
namespace Privatra.Comm.Projector.PjHttp
{
    /// <summary>
    /// Each subclass pairs one command body with the parser of its answer, and the shown subclasses
    /// set their result properties inside OnSetMisResponse.
    /// </summary>
    public abstract class PjHttpMisCommandBase
    {
        public abstract string GetCommandBody();
        public abstract bool OnSetMisResponse(string misResponse);
    }

    public class SerialNumberQuery : PjHttpMisCommandBase
    {
        public string SerialNumber { get; private set; }
        public override string GetCommandBody() => "QSN";
        public override bool OnSetMisResponse(string misResponse)
        {
            SerialNumber = misResponse.Trim();
            // An answer that is blank after trimming is rejected.
            return SerialNumber.Length > 0;
        }
    }

    public class UsedTimeQuery : PjHttpMisCommandBase
    {
        public int UsedTime { get; private set; }
        public override string GetCommandBody() => "QTM";
        public override bool OnSetMisResponse(string misResponse)
        {
            int value;
            var ok = int.TryParse(misResponse.Trim(), out value);
            // A failed parse still sets UsedTime, to 0, and returns false; " 1234 " gives 1234 and
            // true.
            UsedTime = value;
            return ok;
        }
    }

    /// <summary>
    /// 使用時間(拡張)
    /// </summary>
    public class UsedTimeExQuery : UsedTimeQuery
    {
        /// <summary>
        /// Parses the answer the same way as UsedTimeQuery; only the command body differs.
        /// </summary>
        public override string GetCommandBody() => "QTMX";
    }

    /// <summary>
    /// センサー値: "QSE:" and the reading's number, answered by its value, e.g. "45 70 80".
    /// </summary>
    public class SensorQuery : PjHttpMisCommandBase
    {
        public int Number { get; set; }
        public string Value { get; private set; }
        /// <summary>
        /// Number is padded to three digits: 7 gives "QSE:007", while 1234 gives "QSE:1234".
        /// </summary>
        public override string GetCommandBody() => "QSE:" + Number.ToString("D3");
        public override bool OnSetMisResponse(string misResponse)
        {
            Value = misResponse.Trim();
            return Value.Length > 0;
        }
    }
}

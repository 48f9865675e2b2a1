/*
 * Sensor query; the constructor installs a PjHttp.SensorQuery. Number picks the reading (a model
 * definition's COMMAND sets it), and Value is the device's answer.
 */
namespace Privatra.Comm.Projector.NtControl
{
    /// <summary>
    /// センサー値を確認します。
    /// </summary>
    public class SensorQuery : NtControlMisCommandBase
    {
        public int Number
        {
            get => ((PjHttp.SensorQuery)_query).Number;
            set => ((PjHttp.SensorQuery)_query).Number = value;
        }

        public string Value => ((PjHttp.SensorQuery)_query).Value;

        public SensorQuery() : base()
        {
            _query = new PjHttp.SensorQuery();
        }
    }
}

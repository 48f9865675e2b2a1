/*
 * Identifiers used by the model definitions: command ids, internal data ids (ids from 10000 on
 * are the application's own items), condition operators and the kind of a model definition.
 */
namespace PJAW.ModelInformation
{
    public enum CommandId
    {
        POWR, INPT, AVMT, ERST, LAMP, INST, NAME, INF1, INF2, INFO, CLSS,
    }

    public enum InternalDataId
    {
        ModelName = 1,
        _101_ShutterStatus = 101,
        _200_LampTotalTime1 = 200,
        _201_LampTotalTime2 = 201,
        _202_LampTotalTime3 = 202,
        _202_LampTotalTime4 = 203,
        _1552_MaxBrightness = 1552,
        /// <summary>The time the device has run (PreWarningPartsData.SetRunTimePartsDefId).</summary>
        _10000_SetRunTime = 10000,
    }

    public enum ConditionalOperator
    {
        Any,
        Equals,
    }

    public enum ModelDefinitionType
    {
        Unknown,
        PjLink,
        Ews,
    }

    /// <summary>
    /// 内部データ定義
    /// </summary>
    [System.Serializable]
    public class InternalDataDefinition
    {
        public InternalDataId Id { get; set; }
        public string Name { get; set; }
    }
}

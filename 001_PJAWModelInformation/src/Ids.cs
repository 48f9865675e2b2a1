/*
 * Identifiers used by the model definitions: command ids, internal data ids (ids from 10000 on
 * are the application's own items), condition operators and the kind of a model definition.
 */
namespace PJAW.ModelInformation
{
    public enum CommandId
    {
        POWR, INPT, AVMT, ERST, LAMP, INST, NAME, INF1, INF2, INFO, CLSS,
        /// <summary>An NTControl MIS query: the COMMAND's class names the query of Privatra.Comm.Projector.NtControl.</summary>
        MIS,
    }

    public enum InternalDataId
    {
        ModelName = 1,
        /// <summary>The hours the filter has been used (its maintenance part is the DATA name).</summary>
        _51_FilterUsedTime = 51,
        /// <summary>The filter's used hours at which it warns.</summary>
        _65_FilterWarningTime = 65,
        _101_ShutterStatus = 101,
        _200_LampTotalTime1 = 200,
        _201_LampTotalTime2 = 201,
        _202_LampTotalTime3 = 202,
        _202_LampTotalTime4 = 203,
        /// <summary>300 to 399: a temperature part, answered "current warning shutdown" in degrees Celsius.</summary>
        _300_Temperature1 = 300,
        _301_Temperature2 = 301,
        _302_Temperature3 = 302,
        /// <summary>400 to 499: a fan, answered "voltage threshold rpm target-rpm".</summary>
        _400_Fan1 = 400,
        _401_Fan2 = 401,
        _500_ACVoltage = 500,
        _501_ACCurrent = 501,
        /// <summary>600 to 699: a menu setting's value.</summary>
        _600_MenuSetting1 = 600,
        _601_MenuSetting2 = 601,
        _1552_MaxBrightness = 1552,
        /// <summary>The brightness sensor's reading.</summary>
        _1553_SensorBrightness = 1553,
        /// <summary>The light source's drive value.</summary>
        _1554_LightDrive = 1554,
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

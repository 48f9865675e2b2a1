/*
 * One model's definitions as DefinitionManager reads them from a definition file.
 */
using System;
using System.Collections.Generic;

namespace PJAW.ModelInformation
{
    [Serializable]
    public class ModelCategory
    {
        /// <summary>
        /// Compared against the ranges in Category; DefinitionManager stores 0 when the definition
        /// leaves the field empty.
        /// </summary>
        public int Number { get; set; }
    }

    /// <summary>Category numbers: projectors from 1, flat panels from 1001.</summary>
    public static class Category
    {
        public enum CategoryType { Projector = 1, FlatPanel = 1001 }

        /// <summary>
        /// Worked values: 1 and 999 are projector numbers, 1000 is neither, 1001 and 1999 are
        /// flat-panel numbers, 2000 is neither, and 0 is neither.
        /// </summary>
        public static bool IsProjectorNumber(int number) => number >= (int)CategoryType.Projector && number < 1000;
        public static bool IsFlatPanelNumber(int number) => number >= (int)CategoryType.FlatPanel && number < 2000;
    }

    [Serializable]
    public class ModelInfo
    {
        /// <summary>
        /// One definition can cover several model names; lookups match any of them.
        /// </summary>
        public List<string> ModelNames { get; set; } = new List<string>();
        public ModelDefinitionType Type { get; set; }
        public string BuildVersion { get; set; } = string.Empty;
        public ModelCategory Category { get; set; } = new ModelCategory();
        public bool IsFlatPanel { get; set; }
        public bool SupportsHotPlugControl { get; set; }
        public bool SupportsLampWarnShutTime { get; set; }
        /// <summary>
        /// True when any name is the PJLink common model name; RemoveUnusedDefinitions keeps such a
        /// definition even when no device uses it.
        /// </summary>
        public bool IsPjLinkModel => ModelNames.Contains(PjLinkModel.ModelName);
        public CommandDefinitionList Commands { get; set; } = new CommandDefinitionList();
        public ResponseCodeDefinitionList ResponseCodes { get; set; } = new ResponseCodeDefinitionList();
        public List<Conditions> Conditions { get; set; } = new List<Conditions>();
        public InternalDataDefinitionList InternalData { get; set; } = new InternalDataDefinitionList();

        /// <summary>
        /// First Conditions with that id, or null; DefinitionManager creates one on null, so
        /// repeated CONDITION records with one id add values to the same Conditions.
        /// </summary>
        public Conditions GetConditions(string id) => Conditions.Find(item => item.Id == id);
    }
}

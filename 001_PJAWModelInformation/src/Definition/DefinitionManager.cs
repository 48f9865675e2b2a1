/*
 * Holds the model definitions and the message and parts texts read from a definition file.
 * Each line is one tab-separated record:
 *   MODEL     [name][name]  PjLink|Ews  build-version  category  flags(FP,HOTPLUG,LAMPWARN)
 *   COMMAND   id  data-id  class  set-property  set-value  response-property  response-index
 *   RESPONSE  command-id  response  code
 *   CONDITION id  default  value  (data-id=value)...
 *   DATA      data-id  name
 *   DETAIL / PROCEDURE / PARTS  culture(empty for neutral)  id  text
 * COMMAND to DATA records belong to the last MODEL record above them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PJAW.ModelInformation;

namespace PJAW.Definition
{
    public class DefinitionManager
    {
        private static readonly DefinitionManager _instance = new DefinitionManager();
        public static DefinitionManager Instance => _instance;

        private readonly object _lock = new object();
        private List<ModelInfo> _models = new List<ModelInfo>();
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        private DefinitionManager() { }


        /// <summary>
        /// Reads a definition file and replaces the loaded definitions. A malformed record
        /// rejects the whole file: it is logged, the old definitions stay and false is returned.
        /// </summary>
        public bool Load(string path)
        {
            var models = new List<ModelInfo>();
            var texts = new Dictionary<string, string>();
            int lineNo = 0;
            try
            {
                ModelInfo model = null;
                foreach (var line in File.ReadAllLines(path))
                {
                    lineNo++;
                    if (line.Trim().Length == 0 || line.StartsWith("#"))
                        continue;
                    var f = line.Split('\t');
                    string at(int i) => i < f.Length ? f[i] : string.Empty;
                    switch (f[0])
                    {
                        case "MODEL":
                            model = new ModelInfo
                            {
                                ModelNames = DefinitionParser.ParseModelName(at(1)),
                                Type = (ModelDefinitionType)Enum.Parse(typeof(ModelDefinitionType), at(2)),
                                BuildVersion = at(3).Trim(),
                                Category = new ModelCategory { Number = at(4).Trim().Length == 0 ? 0 : int.Parse(at(4)) },
                            };
                            var flags = DefinitionParser.ParseIdStringList(at(5));
                            model.IsFlatPanel = flags.Contains("FP");
                            model.SupportsHotPlugControl = flags.Contains("HOTPLUG");
                            model.SupportsLampWarnShutTime = flags.Contains("LAMPWARN");
                            if (model.ModelNames.Count == 0)
                                throw new FormatException("no model name");
                            models.Add(model);
                            break;
                        case "COMMAND":
                            current(model).Commands.List.Add(new CommandDefinition(
                                CommandDefinition.ParseCommandId(at(1)), CommandDefinition.ParseInternalDataId(at(2)),
                                CommandDefinition.ParseCommandClass(at(3)), CommandDefinition.ParsePropertyString(at(4)),
                                at(5).Trim().Length == 0 ? (int?)null : CommandDefinition.ParseSetValue(at(5)),
                                CommandDefinition.ParsePropertyString(at(6)), CommandDefinition.ParseResponseIndex(at(7))));
                            break;
                        case "RESPONSE":
                            current(model).ResponseCodes.List.Add(new ResponseCodeDefinition
                            {
                                CommandId = ResponseCodeDefinition.ParseCommandId(at(1)),
                                Response = ResponseCodeDefinition.ParseResponse(at(2)),
                                Code = ResponseCodeDefinition.ParseCode(at(3)),
                            });
                            break;
                        case "CONDITION":
                            var conditions = current(model).GetConditions(at(1).Trim());
                            if (conditions == null)
                            {
                                conditions = new Conditions { Id = at(1).Trim(), DefaultValue = double.Parse(at(2), CultureInfo.InvariantCulture) };
                                model.Conditions.Add(conditions);
                            }
                            var value = new ConditionalValue { Value = double.Parse(at(3), CultureInfo.InvariantCulture) };
                            foreach (var c in f.Skip(4))
                            {
                                var kv = c.Split(new[] { '=' }, 2);
                                value.Conditions.Add(new ProjectorDataCondition
                                {
                                    DataId = CommandDefinition.ParseInternalDataId(kv[0].Trim()),
                                    Operator = kv.Length == 2 ? ConditionalOperator.Equals : ConditionalOperator.Any,
                                    Value = kv.Length == 2 ? kv[1].Trim() : null,
                                });
                            }
                            conditions.List.Add(value);
                            break;
                        case "DATA":
                            current(model).InternalData.List.Add(new InternalDataDefinition { Id = CommandDefinition.ParseInternalDataId(at(1)), Name = at(2).Trim() });
                            break;
                        case "DETAIL":
                        case "PROCEDURE":
                        case "PARTS":
                            texts[textKey(f[0], at(1).Trim(), at(2).Trim())] = at(3);
                            break;
                        default:
                            throw new FormatException("unknown record " + f[0]);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace(string.Format("{0}:{1}", path, lineNo), e);
                return false;
            }
            lock (_lock)
            {
                _models = models;
                _texts = texts;
            }
            return true;
        }

        private static ModelInfo current(ModelInfo model) => model ?? throw new FormatException("record before MODEL");

        private static string textKey(string kind, string culture, string id) => kind + "\t" + culture + "\t" + id;

        /// <summary>The definition of a model name, or null when none names it.</summary>
        public ModelInfo GetModelInfo(string modelName)
        {
            lock (_lock)
                return _models.Find(m => m.ModelNames.Contains(modelName ?? string.Empty));
        }

        // A text in the current UI culture, else in its language, else the neutral one; "" when none.
        private string getText(string kind, string id)
        {
            var culture = CultureInfo.CurrentUICulture;
            lock (_lock)
            {
                foreach (var name in new[] { culture.Name, culture.TwoLetterISOLanguageName, string.Empty })
                {
                    string text;
                    if (_texts.TryGetValue(textKey(kind, name, id ?? string.Empty), out text))
                        return text;
                }
            }
            return string.Empty;
        }

        public string GetDetailMessage(string messageId) => getText("DETAIL", messageId);
        public string GetProcedureMessage(string messageId) => getText("PROCEDURE", messageId);
        public string GetPartsName(string partsId) => getText("PARTS", partsId);
    }
}

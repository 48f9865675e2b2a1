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
using PJAW.ProjectorInformation;

namespace PJAW.Definition
{
    public class DefinitionManager
    {
        private static readonly DefinitionManager _instance = new DefinitionManager();
        public static DefinitionManager Instance => _instance;

        private readonly object _lock = new object();
        private List<ModelInfo> _models = new List<ModelInfo>();
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        private string _path;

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
                _path = path;
            }
            return true;
        }

        private static ModelInfo current(ModelInfo model) => model ?? throw new FormatException("record before MODEL");

        private static string textKey(string kind, string culture, string id) => kind + "\t" + culture + "\t" + id;

        /// <summary>The definition of a model name, or null when none names it.</summary>
        public ModelInfo GetModelInfo(string modelName)
        {
            ModelInfo model;
            lock (_lock)
                model = _models.Find(m => m.ModelNames.Contains(modelName ?? string.Empty));
            // A definition dropped by RemoveUnusedDefinitions is read again from the file.
            if (model == null && _path != null && Load(_path))
                lock (_lock)
                    model = _models.Find(m => m.ModelNames.Contains(modelName ?? string.Empty));
            return model;
        }

        /// <summary>Drops the definitions of the models that no device uses; the PJLink common one stays.</summary>
        public void RemoveUnusedDefinitions(HashSet<string> usedModelNames)
        {
            lock (_lock)
                _models.RemoveAll(m => !m.IsPjLinkModel && !m.ModelNames.Exists(usedModelNames.Contains));
        }

        /// <summary>The kind of definition of a model name; modelMigrate tells whether a device of it needs a new object (every model is built as ProjectorInfo, so never).</summary>
        public ModelDefinitionType GetModelType(string modelName, out bool modelMigrate)
        {
            modelMigrate = false;
            return GetModelInfo(modelName)?.Type ?? ModelDefinitionType.Unknown;
        }

        /// <summary>Gives the device the definition of its model name; an unknown model gets the PJLink common one.</summary>
        public void SetModelInfo(DeviceInfoBase device)
        {
            var model = GetModelInfo(device.ModelName);
            device.ModelType = model?.Type ?? ModelDefinitionType.Unknown;
            device.ModelInformation = model ?? GetModelInfo(PjLinkModel.ModelName) ?? new ModelInfo();
        }

        public void RefreshModelInfo(DeviceInfoBase device) => SetModelInfo(device);

        public DeviceInfoBase CreateDeviceInfo(string ipAddress, string userName, string password, string pjlinkPassword, string modelName)
        {
            var device = new ProjectorInfo(ipAddress, userName, password, pjlinkPassword) { ModelName = modelName };
            SetModelInfo(device);
            return device;
        }

        /// <summary>A copy of the device with its model's current definition; isNewModel drops the data read under the old one.</summary>
        public DeviceInfoBase CreateDeviceInfo(DeviceInfoBase source, bool isNewModel)
        {
            var device = (DeviceInfoBase)source.Clone();
            if (isNewModel)
                device.InternalDataList.Clear();
            SetModelInfo(device);
            return device;
        }

        /// <summary>The flat-panel variant ("FP_" + id) of a message when the definitions hold one.</summary>
        public string GetMessageId(string messageId, bool isFp)
        {
            string fp = "FP_" + messageId;
            return isFp && (GetDetailMessage(fp) != string.Empty || GetProcedureMessage(fp) != string.Empty) ? fp : messageId;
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

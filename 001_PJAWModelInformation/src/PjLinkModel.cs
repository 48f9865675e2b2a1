/*
 * Describes projector command and data definitions and how they are read from definition-file
 * text. PjLinkModel marks command definitions as optional and builds a fallback device name from
 * the model name and an address. ResponseCodeDefinitionList turns a command and its response text
 * into a display code. Conditions picks the first ConditionalValue whose ProjectorDataCondition
 * entries all match a device's data. The Parse helpers and DefinitionParser turn raw text fields
 * into enums, numbers, flags and lists, and DefinitionParser logs parse errors and returns an
 * empty list or false. List properties replace a null backing list with an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace PJAW.ModelInformation
{
    public static class PjLinkModel
    {
		private const string _PJLINKMODEL_NAME = "__PJLINK_COMMON__";

		public static string ModelName { get { return _PJLINKMODEL_NAME; } }

		/// <summary>
		/// ModelName is the only entry, so it is the only standard data item that
		/// SetOptionalCommandAttribute leaves as it is.
		/// </summary>
		private static readonly InternalDataId[] _MANDATORY_DATA_LIST = new InternalDataId[]{ // 必ず表示される
			InternalDataId.ModelName
		};

		/// <summary>
		/// 必ずオプション表示してほしいコマンドを定義
		/// </summary>
		/// <param name="commands"></param>
		/// <returns></returns>
		public static CommandDefinitionList SetOptionalCommandAttribute(CommandDefinitionList commands)
		{
			// A null list is handed back unchanged rather than raising an exception.
			if (commands == null)
				return commands;
			
			foreach (var item in commands.List)
			{
				// Only IDs below 10000 that are not mandatory are set to optional; other items
				// keep whatever IsOption value they already had, since nothing here sets it back
				// to false.
				if ((((int)item.DataId) < 10000) // 独自項目以外は解除
					&& !_MANDATORY_DATA_LIST.Contains(item.DataId) )
				{
					// Items are changed in place, so the returned list is the same instance that
					// was passed in.
					item.IsOption = true;
				}
			}
			return commands;
		}

		public static string GetDeviceName(string modelName, string deviceName, IPAddressEx ipaddress)
		{
			if (!string.IsNullOrEmpty(deviceName))
				return deviceName;

			var addr = ((System.Net.IPAddress)ipaddress).GetAddressBytes();

			return string.Format("{0}-{1:D3}-{2:D3}", modelName, addr[2], addr[3]);
		}
    }

	[Serializable]
	public class ResponseCodeDefinition
	{
		#region Fields
		private CommandId _commandId;
		private string _response = string.Empty;
		private string _code = string.Empty;
		#endregion

		#region Propertys
		public CommandId CommandId	// X.15.4.1
		{ 
			get { return _commandId; }
			set { _commandId = value; }
		}
		public string Response		// パラメータ
		{ 
			// Null is stored and returned as an empty string, so the Equals call in GetCode never
			// runs on a null Response.
			get { return _response ?? string.Empty; }
			set { _response = value ?? string.Empty; }
		}
		public string Code			// 再定義結果
		{ 
			get { return _code ?? string.Empty; }
			set { _code = value ?? string.Empty; }
		}

		#endregion

		#region Method
		public static CommandId ParseCommandId(string data)
		{
			return CommandDefinition.ParseCommandId(data);
		}

		public static string ParseResponse(string data)
		{
			// Surrounding whitespace is removed; a null argument throws NullReferenceException.
			return data.Trim();
		}

		public static string ParseCode(string data)
		{
			return data.Trim();
		}
		#endregion
	}

	[Serializable]
	public class ResponseCodeDefinitionList
	{
		#region Fields
		private Guid _id = Guid.NewGuid();
		private List<ResponseCodeDefinition> _list = new List<ResponseCodeDefinition>();
		#endregion

		#region Propertys
		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public List<ResponseCodeDefinition> List
		{
			// If the field is null, a new empty list is returned but not stored, so anything added
			// to it is lost.
			get { return _list ?? new List<ResponseCodeDefinition>(); }
			set { _list = value ?? new List<ResponseCodeDefinition>(); }
		}
		#endregion

		#region Methods
		public string GetCode(CommandId commandId, string response)
		{
			// Matches need the same command and a case-sensitive, exact response string; with
			// duplicates the first entry wins, and a null response never matches.
			var o = List.Find(item => commandId == item.CommandId && item.Response.Equals(response));
			if (o == null)
				return "---";
			// "---" above is the display code used when no definition matches.
			return o.Code;
		}
		#endregion
	}

	[Serializable]
	public class CommandDefinitionList
	{
		#region Fields
		private List<CommandDefinition> _list = new List<CommandDefinition>();
		#endregion

		#region Propertys
		public List<CommandDefinition> List
		{
			get { return _list ?? new List<CommandDefinition>(); }
			set { _list = value ?? new List<CommandDefinition>(); }
		}
		#endregion

		public CommandDefinition GetDefinition(CommandId commandId)
		{
			// Returns the first definition with this Id, or null when none exists.
			return List.Find(item => item.Id.Equals(commandId));
		}
	}

	[Serializable]
	public class CommandDefinition
	{
		#region Fields
		private CommandId _id;
		private InternalDataId _dataId;
		private string _commandClass;
		private bool _isOption;
		private bool _useSetProperty; // Setプロパティを利用するかどうか
		private string _setProperty;
		private int _setValueInt;
		/// <summary>
		/// Defaults to true for the parameterless constructor, while the full constructor sets it
		/// from whether responseProperty is non-empty.
		/// </summary>
		private bool _useResponseProperty = true; // Getプロパティを利用するかどうか
		private string _responseProperty;
		private int? _responseIndex;
		#endregion

		#region Propertys
		public CommandId Id					// X.15.4.1
		{ 
			get { return _id; }
			set { _id = value; }
		}
		public InternalDataId DataId		// X.14.0
		{ 
			get { return _dataId; }
			set { _dataId = value; }
		}
		public string CommandClass	// コマンドクラス
		{ 
			get { return _commandClass; }
			set { _commandClass = value; }
		}
		public bool IsOption		// 必須設定値
		{ 
			get { return _isOption; }
			set { _isOption = value; }
		}
		public bool UseSetProperty
		{
			get { return _useSetProperty; }
			set { _useSetProperty = value; }
		}
		public string SetProperty	// パラメータ
		{ 
			get { return _setProperty; }
			set { _setProperty = value; }
		}
		public int SetValueInt	// パラメータに対する再定義(enum向け)
		{ 
			get { return _setValueInt; }
			set { _setValueInt = value; }
		}
		public bool UseResponseProperty
		{
			get { return _useResponseProperty; }
			set { _useResponseProperty = value; }
		}
		public string ResponseProperty	// 返答を向ける対象
		{ 
			get { return _responseProperty; }
			set { _responseProperty = value; }
		}
		public int? ResponseIndex	// 返答の何番目を指すか 1 or 2
		{ 
			get { return _responseIndex; }
			set { _responseIndex = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public CommandDefinition()
		{

		}

		/// <summary>
		/// デフォルト
		/// </summary>
		/// <param name="id"></param>
		/// <param name="dataId"></param>
		/// <param name="commandClass"></param>
		/// <param name="setProperty"></param>
		/// <param name="setValueInt"></param>
		/// <param name="responseProperty"></param>
		/// <param name="responseIndex"></param>
		public CommandDefinition(CommandId id, InternalDataId dataId, string commandClass,
			string setProperty, int? setValueInt,
			string responseProperty, int? responseIndex)
		{
			_id = id;
			_dataId = dataId;
			_commandClass = commandClass;
			// The Use flags follow from whether the property strings are non-empty, and a null
			// setValueInt is stored as 0.
			_useSetProperty = !string.IsNullOrEmpty(setProperty);
			_setProperty = setProperty;
			_setValueInt = setValueInt.GetValueOrDefault();
			_useResponseProperty = !string.IsNullOrEmpty(responseProperty);
			_responseProperty = responseProperty;
			_responseIndex = responseIndex;
		}
		#endregion

		#region Parser
		/// <summary>
		/// True only when the text parses to 1; see DefinitionParser.ParseFlag.
		/// </summary>
		public static bool ParseAvailable(string data)
		{
			return DefinitionParser.ParseFlag(data);
		}

		public static CommandId ParseCommandId(string data)
		{
			// Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name;
			// numeric text is accepted even when that value is not defined.
			return (CommandId)Enum.Parse(typeof(CommandId), data);
		}

		public static InternalDataId ParseInternalDataId(string data)
		{
			return (InternalDataId)Enum.Parse(typeof(InternalDataId), data);
		}

		public static string ParseIdString(string data)
		{
			return data.Trim();
		}

		public static string ParseCommandClass(string data)
		{
			return data.Trim();
		}
		
		public static bool ParseUseFlag(string data)
		{

			return DefinitionParser.ParseFlag(data);
		}

		public static string ParsePropertyString(string data)
		{
			return data.Trim();
		}
		
		public static int ParseSetValue(string data)
		{
			// int.Parse allows surrounding whitespace but throws FormatException on empty or
			// non-numeric text.
			return int.Parse(data);
		}

		public static int? ParseResponseIndex(string data)
		{
			// Blank or whitespace-only text means no index (null); otherwise " 2 " gives 2. A null
			// argument throws at Trim.
			if (string.IsNullOrEmpty(data.Trim()))
				return null;

			return int.Parse(data);
		}
		#endregion
	}

	[Serializable]
	public class ConditionalValue
	{
		#region Fields
		private List<ProjectorDataCondition> _conditions = new List<ProjectorDataCondition>();
		/// <summary>
		/// Two-slot backing store: Value reads and writes slot 0, Value2 slot 1.
		/// </summary>
		private double[] _value = new double[2];
		private double _warning_level = 0.0;
		#endregion

		#region Property
		public List<ProjectorDataCondition> Conditions
		{
			get { return _conditions ?? new List<ProjectorDataCondition>(); }
			set { _conditions = value ?? new List<ProjectorDataCondition>(); }
		}
		public double Value
		{
			get { return _value[0]; }
			set { _value[0] = value; }
		}
		public double Value2
		{
			get { return _value[1]; }
			set { _value[1] = value; }
		}
		public double WarningLevel
		{
			get { return _warning_level; }
			set { _warning_level = value; }
		}
		#endregion

		#region Method
		public bool IsMatch(PJAW.ProjectorInformation.DeviceInfoBase pInfo)
		{
			if (pInfo == null)
				throw new ArgumentNullException();

			// An empty condition list counts as no match, overriding TrueForAll's true for an
			// empty list.
			if (Conditions.Count == 0)
				return false;

			// Every condition must hold, so the conditions are combined with AND.
			return Conditions.TrueForAll(item => item.IsMatch(pInfo));
		}
		#endregion
	}

	[Serializable]
	public class Conditions
	{
		#region Fields
		private string _id = string.Empty;
		private List<ConditionalValue> _list = new List<ConditionalValue>();
		private double _defaultValue;
		#endregion

		#region Property
		public string Id
		{
			get { return _id ?? string.Empty; }
			set { _id = value ?? string.Empty; }
		}
		public List<ConditionalValue> List
		{
			get { return _list ?? new List<ConditionalValue>(); }
			set { _list = value ?? new List<ConditionalValue>(); }
		}
		public double DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		#endregion

		#region Method
		public bool IsMatch(PJAW.ProjectorInformation.DeviceInfoBase pInfo, out double matchedValue)
		{
			// Set before the null check, so a caller that gets false reads DefaultValue as the
			// result.
			matchedValue = DefaultValue;
			if (pInfo == null)
				throw new ArgumentNullException();
			if (List.Count == 0)
				return false;

			// Entries are tried in list order and the first match wins; only its Value is
			// returned, not Value2 or WarningLevel.
			var o = List.Find(item => item.IsMatch(pInfo));
			if (o != null)
			{
				matchedValue = o.Value;
				return true;
			}
			return false;
		}
		#endregion

		#region Method
		/// <summary>
		/// This overload returns the whole matched entry, so callers can reach Value2 and
		/// WarningLevel; on no match it returns false and null.
		/// </summary>
		public bool IsMatch(PJAW.ProjectorInformation.DeviceInfoBase pInfo, out ConditionalValue matchedValue)
		{
			matchedValue = null;
			if (pInfo == null)
				throw new ArgumentNullException();
			if (List.Count == 0)
				return false;

			var o = List.Find(item => item.IsMatch(pInfo));
			if (o != null)
			{
				matchedValue = o;
				return true;
			}
			return false;
		}
		#endregion
	}

	[Serializable]
	public class ProjectorDataCondition
	{
		#region Fields
		private InternalDataId _dataId;
		private object _value;
		private ConditionalOperator _operator;
		#endregion

		#region Property
		public InternalDataId DataId
		{
			get { return _dataId; }
			set { _dataId = value; }
		}
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}
		public ConditionalOperator Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}
		#endregion

		#region Method
		public bool IsMatch(PJAW.ProjectorInformation.DeviceInfoBase pInfo)
		{
			if (pInfo == null)
				throw new ArgumentNullException();

			// The data is fetched before the operator is checked, even for Any, which ignores it.
			var basedata = pInfo.GetData(DataId);
			switch (Operator)
			{
				case ConditionalOperator.Any:
					return true;
				case ConditionalOperator.Equals:
					return isEquals(basedata);
			}

			// Any operator other than Any or Equals never matches.
			return false;
		}

		private bool isEquals(PJAW.ProjectorInformation.ProjectorInternalData data)
		{
			if (data == null || Value == null)
				return false;

			// Both sides are compared as strings ignoring case, so a stored value "ON" matches
			// data that reads "on", and an int 1 matches "1".
			return data.ToValueString().Equals(Value.ToString(), StringComparison.OrdinalIgnoreCase);
		}
		#endregion
	}

    public class DefinitionParser
    {
		/// <summary>
		/// Captures the text inside each pair of square brackets: "[A][B-2]" gives "A" and "B-2",
		/// and "[]" is skipped because at least one character is needed.
		/// </summary>
		private const string REGEX_MODELNAME = @"\[([^\]]+)\]";
		private const char IDLIST_DELIMITER = ',';

		public static List<string> ParseModelName(string modelListString)
        {
            var modelNameList = new List<string>();
            try
            {
                // A null input makes Regex throw ArgumentNullException, which is caught and
                // logged, so the result is an empty list.
                if (System.Text.RegularExpressions.Regex.IsMatch(modelListString, REGEX_MODELNAME))
                {
                    var matches = System.Text.RegularExpressions.Regex.Matches(modelListString, REGEX_MODELNAME);
                    foreach (System.Text.RegularExpressions.Match m in matches)
                    {
                        modelNameList.Add(m.Groups[1].Value);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteTrace(e);
            }

            return modelNameList;
        }

		public static List<int> ParseIdList(string idListString)
		{
			List<int> idList = new List<int>();
			try
			{
				// A null string throws at Trim and one bad entry, e.g. "1,,3", fails int.Parse; in
				// both cases idList is never assigned and an empty list is returned.
				if (!string.IsNullOrEmpty(idListString.Trim()))
				{
					idList = idListString.Split(new char[] { IDLIST_DELIMITER }).ToList().ConvertAll(item => int.Parse(item.Trim()));
				}
			}
			catch (Exception e)
			{
				Logger.Instance.WriteTrace(e);
			}
			return idList;
		}
		public static List<string> ParseIdStringList(string idListString)
		{
			var idList = new List<string>();
			// Null or blank input returns an empty list; entries are trimmed but empty ones are
			// kept, so "a, ,b" gives "a", "", "b".
			if (string.IsNullOrEmpty(idListString?.Trim()))
				return idList;

			try
			{
				idList = idListString.Split(new char[] { IDLIST_DELIMITER }).ToList();
				idList = idList.ConvertAll(item => item.Trim());
			}
			catch (Exception e)
			{
				Logger.Instance.WriteTrace(e);
			}
			return idList;
		}

		public static bool ParseFlag(string flagString)
		{
			try
			{
				if (!string.IsNullOrEmpty(flagString))
				{
					// Only text that parses to exactly 1 (" 1 " included) returns true; "0", "2"
					// or non-numeric text (logged) return false.
					if (1 == int.Parse(flagString.Trim()))
						return true;
				}
			}
			catch (Exception e)
			{
				Logger.Instance.WriteTrace(e);
			}
			return false;
		}
    }

	[Serializable]
	public class InternalDataDefinitionList
	{
		#region Fields

		/// <summary>
		/// Each new instance gets its own random Guid unless the setter replaces it.
		/// </summary>
		private Guid _id = Guid.NewGuid();
		private List<InternalDataDefinition> _list = new List<InternalDataDefinition>();
		#endregion

		#region Propertys
		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public List<InternalDataDefinition> List
		{
			get { return _list ?? new List<InternalDataDefinition>(); }
			set { _list = value ?? new List<InternalDataDefinition>(); }
		}
		#endregion
	}
}

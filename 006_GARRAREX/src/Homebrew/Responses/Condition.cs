/*
 * Parses one comparison, written as a command name followed by two square-bracketed arguments, and
 * evaluates it against a data bucket and a payload. The constructor strips spaces and takes the
 * text before the first '[' as the command. It then splits the rest into exactly two arguments and
 * classifies each as a data path, a brace-wrapped payload key or a literal value. Test resolves
 * both arguments at call time, then picks the comparison from the command and from the runtime
 * type of the first argument. Test does not read Valid itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Homebrew.Responses
{
	using Utils = Homebrew.Core.Utils;
	public class Condition
	{
		/// <summary>
		/// Commands are handled in complementary pairs in Test: lt and gte share one branch, and so
		/// do lte and gt, with one result being the negation of the other.
		/// </summary>
		private static readonly string[] ValidCommands = {"eq", "neq", "lt", "lte", "gt", "gte", "st", "en", "co", "nco"};
		
		private readonly string _cmd;
		
		private readonly string _arg1DataPath;
		private readonly string _arg1PayloadKey;
		private readonly object _arg1Value;
		
		private readonly string _arg2DataPath;
		private readonly string _arg2PayloadKey;
		private readonly object _arg2Value;

		private readonly string _panelID;

		public readonly bool Valid;

		public Condition(string condition, string panelID)
		{
			_panelID = panelID;
			
			// Every space is removed before parsing, so a literal string argument can never
			// contain a space.
			condition = condition.Replace(" ", "");
			
			int squareBracketIndex = condition.IndexOf('[');
			// Without a '[' there is no argument list, and Valid keeps its default of false.
			if (squareBracketIndex == -1)
			{
				LogService.LogError(ZString.Format("Homebrew response does not have expected condition args in '{0}' for '{1}'.", condition, panelID));
				return;
			}

			_cmd = condition.Substring(0, squareBracketIndex);
			// An unknown command returns here with Valid false and, unlike the other failures,
			// logs nothing.
			Valid = ValidCommands.Contains(_cmd);
			if (!Valid)
				return;

			string[] comparisons = condition.Remove(0, _cmd.Length).SplitArgs(Utils.Brackets.Square);
			// Exactly two arguments are required after the command prefix is removed; any other
			// count invalidates the condition.
			if (comparisons.Length != 2 )
			{
				LogService.LogError(ZString.Format("Homebrew response has unexpected number of condition args in '{0}' for '{1}'.", condition, panelID));
				Valid = false;
				return;
			}

			//Args
			if (comparisons[0].ValidDataPath())
				_arg1DataPath = comparisons[0].CleanDataPath(null, panelID);
			else if (comparisons[0].StartsWith("{"))
				_arg1PayloadKey = comparisons[0].Replace("{", "").Replace("}", "");
			else
				_arg1Value = comparisons[0].ConvertStringValue();
			
			// Only one of the three fields for each argument is set, tried in order: data path,
			// brace-wrapped payload key, then literal. Data paths are cleaned here with the panel
			// ID only; the element and index are applied later in Test.
			if (comparisons[1].ValidDataPath())
				_arg2DataPath = comparisons[1].CleanDataPath(null, panelID);
			else if (comparisons[1].StartsWith("{"))
				_arg2PayloadKey = comparisons[1].Replace("{", "").Replace("}", "");
			else
				_arg2Value = comparisons[1].ConvertStringValue();
		}

		public bool Test(DataBucket dataBucket, Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			//Fetch values in case of datapath
			object arg1;
			if (_arg1DataPath == null)
			{
				// A payload key that is absent from the payload yields null. A literal is passed
				// through ApplySubstitutes with the element, panel and index on every call.
				arg1 = _arg1PayloadKey == null ? _arg1Value.ApplySubstitutes(elementID, _panelID, dataPathIndex) : payload.ContainsKey(_arg1PayloadKey) ? payload[_arg1PayloadKey] : null;
			}
			else
			{
				string arg1DataPath = _arg1DataPath.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
				// arg1 takes whatever FindValidEntry writes to its out parameter; the returned
				// bool is not consulted.
				dataBucket.FindValidEntry<object>(arg1DataPath, out arg1);
			}

			object arg2;
			if (_arg2DataPath == null)
			{
				arg2 = _arg2PayloadKey == null ? _arg2Value.ApplySubstitutes(elementID, _panelID, dataPathIndex) : payload.ContainsKey(_arg2PayloadKey) ? payload[_arg2PayloadKey] : null;
			}
			else
			{
				string datapath = _arg2DataPath.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
				dataBucket.FindValidEntry(datapath, out arg2);
			}

			switch (_cmd)
			{
				// ==
				case "eq":
				// !=
				case "neq":
				{
					bool isEquals = _cmd == "eq";
					// The first argument's runtime type decides the comparison, and the second is
					// converted to that type with Convert. For example, Convert.ToInt32 on a
					// non-numeric string throws FormatException, and on null it returns 0.
					switch (arg1)
					{
						case string s:
							return (s == Convert.ToString(arg2)) == isEquals;
						case float f:
							// Floats count as equal only when they differ by less than
							// float.Epsilon, which in practice means identical values.
							return (System.Math.Abs(f - Convert.ToSingle(arg2)) < float.Epsilon) == isEquals;
						case int i:
							return (i == Convert.ToInt32(arg2)) == isEquals;
						case bool b:
							return (b == Convert.ToBoolean(arg2)) == isEquals;
						default:
							// With a null or unhandled first argument, eq passes only when arg2 is
							// null, "", 0f or false. An int 0 is not a float?, so it does not
							// count as empty here.
							return ((arg2 == null || arg2 as string == "" || arg2 as float? == 0f || arg2 as bool? == false) == isEquals);
					}
				}
				// <
				case "lt":
				case "gte":
				{
					// gte is computed as not-lt. For example, arg1 5 and arg2 3 give 5 < 3 as
					// false, which matches isLT false, so gte returns true.
					bool isLT = _cmd == "lt";
					switch (arg1)
					{
						case string s:
							return (string.CompareOrdinal(s, Convert.ToString(arg2)) < 0) == isLT;
						case float f:
							return (f < Convert.ToSingle(arg2)) == isLT;
						case int i:
							return (i < Convert.ToInt32(arg2)) == isLT;
						default:
							// A null or unsupported first argument makes lt fail and gte pass.
							return !isLT;
					}
				}
				// <=
				case "lte":
				case "gt":
				{
					// gt is computed as not-lte, so a null or unsupported first argument makes lte
					// fail and gt pass.
					bool isLTE = _cmd == "lte";
					switch (arg1)
					{
						case string s:
							return (string.CompareOrdinal(s, Convert.ToString(arg2)) <= 0) == isLTE;
						case float f:
							return (f <= Convert.ToSingle(arg2)) == isLTE;
						case int i:
							return (i <= Convert.ToInt32(arg2)) == isLTE;
						default:
							return !isLTE;
					}
				}
				// ^=
				case "st":
				case "en":
				case "co":
				case "nco":
					// Both sides must already be strings. StartsWith and EndsWith with a string
					// argument compare using the current culture, while Contains compares
					// ordinally.
					if (arg1 is string arg1String && arg2 is string arg2String)
						switch (_cmd)
						{
							case "st":
								return arg1String.StartsWith(arg2String);
							case "en":
								return arg1String.EndsWith(arg2String);
							case "co":
								return arg1String.Contains(arg2String);
							case "nco":
								return !arg1String.Contains(arg2String);
						}

					break;
			}

			// This is reached when a string command has a non-string argument.
			return false;
		}
	}
}

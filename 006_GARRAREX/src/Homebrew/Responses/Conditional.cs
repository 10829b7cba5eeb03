/*
 * Gates the rest of a response chain on a set of conditions that must all hold. The constructor
 * reads 'continue' or 'stop' from the start of the response text and builds a Condition from each
 * parenthesised argument. Execute tests the conditions in order against the panel's data bucket,
 * stops at the first failure, and maps the outcome to Continue or Abort according to the mode.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Responses
{
	public class Conditional : IPanelResponse
	{
		private readonly string _bucketName;
		
		private readonly string _response;
		
		private readonly List<Condition> _conditions = new List<Condition>();

		private readonly bool _isContinue;
		private readonly string _responseType;

		private readonly bool _valid;

		public Conditional(string panelRef, string response)
		{
			_bucketName = panelRef.FetchPanelBucketName();
			_response = response;

			// Only the prefix is checked, so any text beginning with "continue" or "stop" selects
			// that mode.
			if (_response.StartsWith("continue"))
			{
				_responseType = "continue";
				_isContinue = true;
			}
			else if (_response.StartsWith("stop"))
			{
				_responseType = "stop";
				_isContinue = false;
			}
			else
			{
				LogService.LogError("Homebrew conditional response requires either 'continue' or 'stop' commands: " + _response);
				return;
			}
			
			string[] conditions = _response.SplitArgs(Core.Utils.Brackets.Parenthesis);
			// An empty argument list leaves _valid false.
			if (conditions.Length == 0)
			{
				LogService.LogError(ZString.Format("Homebrew '{0}' response requires at least two arguments: {1}", _responseType, _response));
				return;
			}

			_valid = true;
			string panelID = panelRef.FetchPanelID();
			// Every condition is still built and stored, but a single invalid one makes the whole
			// response invalid.
			foreach (string arg in conditions)
			{
				Condition condition = new Condition(arg, panelID);
				_conditions.Add(condition);
				
				if (!condition.Valid)
					_valid = false;
			}
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			string error = null;
			
			// This stays true when the response is invalid or the bucket is missing, so in those
			// cases continue proceeds and stop aborts.
			bool conditionsResult = true;
			if (_valid)
			{
				DataBucket dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
				if (dataBucket == null)
				{
					error = ZString.Format("Homebrew response couldn't perform '{0}' response by element '{1}' as panel data bucket '{2}' was not found", _responseType, elementID, _bucketName);
					LogService.LogError(error);
				}
				else
				{
					foreach (Condition condition in _conditions)
					{
						if (condition.Test(dataBucket, payload, elementID, dataPathIndex))
							continue;
						
						conditionsResult = false;
						break;
					}

					if (conditionsResult)
						LogService.Log(ZString.Format("Homebrew response '{0}' for '{1}' by element '{2}' met all conditions", _responseType, _response, elementID));
					else
						LogService.Log(ZString.Format("Homebrew response '{0}' for '{1}' by element '{2}' did not meet all conditions", _responseType, _response, elementID));
				}
			}
			else
			{
				error = ZString.Format("Homebrew response invalid '{0}' for '{1}' by element '{2}'", _responseType, _response, elementID);
				LogService.LogError(error);
			}

			// For continue, the chain proceeds only when all conditions hold; for stop, it
			// proceeds only when at least one fails. For example, stop with every condition true
			// gives true == false, so the result is Abort. The server is notified only when an
			// error was recorded.
			return new ResponseResult()
			{
				NotifyServer = error != null,
				Error = error,
				Action = conditionsResult == _isContinue ? ResponseAction.Continue : ResponseAction.Abort
			};
		}
	}
}

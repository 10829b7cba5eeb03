/*
 * Chooses one response key by testing conditions in order and runs it through
 * PanelResponse.Process. The arguments alternate between condition and response key. An odd
 * trailing argument becomes the else response; without one, "nop" is used. Execute takes the key
 * of the first passing condition, or the else key, and returns the nested response's notify flag
 * and error.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Responses
{
	public class If : IPanelResponse
	{
		/// <summary>
		/// Pairs one parsed condition with the response key to run when that condition passes.
		/// </summary>
		private struct ConditionalResponse
		{
			public readonly Condition Condition;
			public readonly string ResponseKey;
			
			public ConditionalResponse(string condition, string responseKey, string panelID)
			{
				Condition = new Condition(condition, panelID);
				ResponseKey = responseKey;
			}
		}
		
		private readonly string _panelRef;
		private readonly string _bucketName;
		
		private readonly string _response;
		
		private readonly List<ConditionalResponse> _conditionalResponses = new List<ConditionalResponse>();
		/// <summary>
		/// This default is used when no odd trailing argument supplies an else response.
		/// </summary>
		private readonly string _elseResponse = "nop";

		private readonly bool _valid;

		public If(string panelRef, string response)
		{			
			_panelRef = panelRef;
			_bucketName = panelRef.FetchPanelBucketName();
			
			_response = response;
			if (!_response.StartsWith("if"))
				return;

			string[] args = _response.SplitArgs(Core.Utils.Brackets.Parenthesis);
			// The minimum is one condition and its key, such as if(cond,key).
			if (args.Length < 2)
			{
				LogService.LogError("Homebrew 'if' response requires at least two arguments: " + _response);
				return;
			}

			_valid = true;
			string panelID = panelRef.FetchPanelID();

			int numberOfStatements;
			// For example, [c1,k1,c2,k2,fallback] has length 5, so numberOfStatements is 4 and
			// args[4] becomes the else response.
			if (args.Length % 2 == 0)
				numberOfStatements = args.Length;
			else
			{
				numberOfStatements = args.Length - 1;
				_elseResponse = args[numberOfStatements];
			}

			for (int i = 0; i < numberOfStatements; i += 2)
			{
				int responseIndex = i + 1;
				ConditionalResponse cr = new ConditionalResponse(args[i], args[responseIndex], panelID);
				_conditionalResponses.Add(cr);
				
				// Every pair is still built, but one invalid condition invalidates the whole
				// response.
				if (!cr.Condition.Valid)
					_valid = false;
			}
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			bool notifyServer = false;
			string error = null;
			if (_valid)
			{
				DataBucket dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
				if (dataBucket == null)
				{
					error = ZString.Format("Homebrew response couldn't perform 'if' response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
					LogService.LogError(error);
				}
				else
				{
					// The else key is used unless a condition passes, and only the first passing
					// condition counts.
					string firstConditionMetResponseKey = _elseResponse;
					foreach (ConditionalResponse cr in _conditionalResponses)
					{
						if (cr.Condition.Test(dataBucket, payload, elementID, dataPathIndex))
						{
							firstConditionMetResponseKey = cr.ResponseKey;
							break;
						}
					}

					if (firstConditionMetResponseKey != null)
					{
						LogService.Log(ZString.Format("Homebrew response 'if' for '{0}' by element '{1}' resulted in '{2}'", _response, elementID, firstConditionMetResponseKey));
					
						// The chosen key runs as a single-entry response list with the same
						// element, panel reference, index and payload, so the nested response can
						// change the payload.
						ResponseResult responseResult = PanelResponse.Process(new []{firstConditionMetResponseKey}, elementID, _panelRef, dataPathIndex, payload);
						notifyServer = responseResult.NotifyServer;
						error = responseResult.Error;
					}
					else
					{
						// This branch only logs; error stays null, so the server is not notified.
						LogService.LogError(ZString.Format("Homebrew response 'if' for '{0}' by element '{1}' no result key", _response, elementID));
					}
				}
			}
			else
			{
				error = ZString.Format("Homebrew response invalid 'if' for '{0}' by element '{1}'", _response, elementID);
				LogService.LogError(error);
			}
			
			// The server is notified if the nested response asked for it or an error occurred
			// here.
			return new ResponseResult()
			{
				NotifyServer = notifyServer || error != null,
				Error = error
			};
		}
	}
}

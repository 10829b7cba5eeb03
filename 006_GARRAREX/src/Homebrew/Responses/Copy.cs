/*
 * Copies values between pairs of data paths inside the panel's data bucket. The constructor reads
 * the arguments as source and target pairs and cleans them at panel level. Execute finishes
 * cleaning each path for the triggering element and index, fills it from the payload, and calls
 * DataBucket.Copy with the strict flag.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Responses
{
	public class Copy : IPanelResponse
	{
		private readonly string _bucketName;
		
		private readonly string _response;
		private readonly bool _isStrict;
		
		private readonly bool _valid;
		
		private readonly Dictionary<string, string> _dataPaths = new Dictionary<string, string>();
		
		public Copy(string panelRef, string response, bool isStrict = false)
		{			
			_bucketName = panelRef.FetchPanelBucketName();
			_response = response;
			string[] args = _response.SplitArgs(Core.Utils.Brackets.Parenthesis);
			// An odd argument count or a missing "copy" prefix leaves _valid false. Text beginning
			// "copy_array" also passes this prefix test, and zero arguments count as valid with
			// nothing to copy.
			if (!_response.StartsWith("copy") || args.Length % 2 != 0)
				return;

			_valid = true;
			string panelID = panelRef.FetchPanelID();
			for (int i = 0; i < args.Length; i += 2)
			{
				int input = i + 1;
				if (args[i].ValidDataPath() && args[input].ValidDataPath())
				{
					string source = args[i].CleanDataPath(null, panelID);
					string target = args[input].CleanDataPath(null, panelID);

					// Pairs are keyed by source, so a repeated source keeps only its last target;
					// for example, copy(a,b,a,c) copies a to c only.
					_dataPaths[source] = target;
				}
				else
				{
					// One pair that is not two data paths invalidates the whole response, although
					// the remaining pairs are still parsed.
					_valid = false;
				}
			}

			_isStrict = isStrict;
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			string error = null;
			
			if (_valid)
			{
				DataBucket dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
				if (dataBucket == null)
				{
					error = ZString.Format("Homebrew response couldn't perform copy response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
					LogService.LogError(error);
				}
				else
				{
					foreach (KeyValuePair<string, string> kvp in _dataPaths)
					{
						string source = kvp.Key.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
						string target = kvp.Value.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
						dataBucket.Copy(source, target, _isStrict);
					}
				
					LogService.Log(ZString.Format("Homebrew response copy '{0}' by element '{1}'", _response, elementID));
				}
			}
			else
			{
				error = ZString.Format("Homebrew response invalid copy '{0}' by element '{1}'", _response, elementID);
				LogService.LogError(error);
			}
			
			// The server is never asked to be notified, even when an error is returned.
			return new ResponseResult()
			{
				NotifyServer = false,
				Error = error
			};
		}
	}
}

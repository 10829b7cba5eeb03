/*
 * Copies from one data path into an array that must already exist in the panel's data bucket. The
 * first argument is the source, the second is the target array, and any further arguments are kept
 * as plain key strings for ArrayCopy. Execute resolves both paths for the element, index and
 * payload, then copies only if the bucket already has the target array.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Responses
{
	public class CopyArray : IPanelResponse
	{
		private readonly string _bucketName;
		
		private readonly string _response;
		private readonly bool _isStrict;
		
		private readonly bool _valid;
		
		private readonly string _sourceDataPath;
		private readonly string _targetArrayDataPath;
		private readonly List<string> _keys = new List<string>();
		
		public CopyArray(string panelRef, string response, bool isStrict = false)
		{			
			_bucketName = panelRef.FetchPanelBucketName();
			_response = response;
			string[] args = _response.SplitArgs(Core.Utils.Brackets.Parenthesis);
			// At least two arguments are required; with fewer, or without the "copy_array" prefix,
			// the response stays invalid.
			if (!_response.StartsWith("copy_array") || args.Length <= 1)
				return;

			_valid = true;
			string panelID = panelRef.FetchPanelID();
			if (args[0].ValidDataPath() && args[1].ValidDataPath())
			{
				_sourceDataPath = args[0].CleanDataPath(null, panelID);
				_targetArrayDataPath = args[1].CleanDataPath(null, panelID);

				for (int i = 2; i < args.Length; i++)
				{
					// Keys are stored exactly as written, with no data path cleaning.
					_keys.Add(args[i]);
				}
			}
			else
			{
				_valid = false;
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
					error = ZString.Format("Homebrew response couldn't perform copy array response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
					LogService.LogError(error);
				}
				else
				{
					string source = _sourceDataPath.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
					string target = _targetArrayDataPath.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
					// The target array is never created here; a missing array produces an error
					// instead of a copy.
					if (dataBucket.HasArray(target))
					{
						dataBucket.ArrayCopy(source, target, _isStrict, _keys);
						LogService.Log(ZString.Format("Homebrew response copy array '{0}' by element '{1}'", _response, elementID));
					}
					else
					{
						error = ZString.Format("Homebrew response invalid copy array '{0}' by element '{1}' as array '{2}' does not exist", _response, elementID, target);
						LogService.LogError(error);
					}
				}
			}
			else
			{
				error = ZString.Format("Homebrew response invalid copy array '{0}' by element '{1}'", _response, elementID);
				LogService.LogError(error);
			}
			
			// The server is never notified, even when an error is returned.
			return new ResponseResult()
			{
				NotifyServer = false,
				Error = error
			};
		}
	}
}

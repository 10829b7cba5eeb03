/*
 * Sends debug information to the server, but only on debug clients. The arguments are read either
 * as key and value pairs or as a single message. In the pair form, values that are data paths are
 * looked up in the panel's bucket, and the results are written into the payload. With a single
 * argument or none, the payload gets one "debug_msg" entry.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using static GARRAREX.Services;

namespace Homebrew.Responses
{
	public class Debug : IPanelResponse
	{
		private readonly string _response;
		private readonly string _bucketName;
		
		private readonly string[] _message;

		public Debug(string panelRef, string response)
		{
			_response = response;
			_bucketName = panelRef.FetchPanelBucketName();
			
			if (response.StartsWith("debug"))
				_message = response.SplitArgs(Core.Utils.Brackets.ParenthesisOrNone);
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			//Debug responses are not evaluated in release builds
			if (!User.DebugClient)
				return new ResponseResult
				{
					NotifyServer = false
				};

			string error = null;

			//If there are values, then add them to the response payload.
			if (_message.Length > 1)
			{
				DataBucket dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
				if (dataBucket == null)
				{
					error = ZString.Format("Homebrew response couldn't perform debug response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
					LogService.LogError(error);
				}
				else
				{
					// Arguments are consumed in pairs and an odd trailing one is dropped; for
					// example, 5 arguments give kvpCount 2, so indices 0 to 3 are used and the
					// fifth is ignored.
					int kvpCount = _message.Length / 2;
					for (int i = 0; i < kvpCount * 2; i += 2)
					{
						string key = _message[i];
						string value = _message[i + 1];
						if (value.ValidDataPath())
						{
							string datapath = value.CleanDataPath(elementID, null, dataPathIndex).PrepareDataPath(payload);
							// A data path with no valid entry leaves that key out of the payload.
							if (dataBucket.FindValidEntry(datapath, out object o))
							{
								payload[key] = o;
							}
						}
						else
						{
							// A value that is not a data path is written as its raw string.
							payload[key] = value;
						}
					}
				}
			}
			else
			{
				// No arguments send "Debug"; one argument sends that text.
				payload["debug_msg"] = _message.Length == 0 ? "Debug" : _message[0];
			}

			// On debug clients the server is notified every time, including when the bucket was
			// missing.
			return new ResponseResult()
			{
				NotifyServer = true,
				Error = error
			};
		}
	}
}

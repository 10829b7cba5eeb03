/*
 * Fallback response for text that no other response recognises. The constructor only stores the
 * panel ID and the text. Execute logs an error naming the response, element and panel, and always
 * returns that error with a request to notify the server.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using WebSocketSharp;

namespace Homebrew.Responses
{
	public class Error : IPanelResponse
	{
		private readonly string _panelID;
		
		private readonly string _response;
		
		public Error(string panelRef, string response)
		{
			_panelID = panelRef.FetchPanelID();
			_response = response;
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			string error = ZString.Format("Homebrew response '{0}' is not recognised or malformed in element '{1}' on panel {2}", _response, elementID, _panelID);
			LogService.LogError(error);

			return new ResponseResult()
			{
				NotifyServer = true,
				Error = error
			};
		}
	}
}

/*
 * Shows or hides the loading screen panel. The arguments are a show or hide command, an optional
 * data path for the displayed text, and an optional pulse flag that defaults to true. On show,
 * Execute pushes or reuses the panel with text from the bucket or the localised "Loading" text. On
 * hide, it pops the panel.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Brivator;
using UnityEngine;

namespace Homebrew.Responses
{
	public class LoadingScreen : IPanelResponse
	{
		private const string ShowCmd = "show";
		private const string HideCmd = "hide";
		
		private readonly string _bucketName;
		
		private readonly string _response;
		
		private readonly bool _valid;
		private readonly bool _isShow;
		/// <summary>
		/// Stays true unless a third argument is given.
		/// </summary>
		private readonly bool _isPulse = true;

		private readonly string _textDatapath;

		public LoadingScreen(string panelRef, string response)
		{
			_bucketName = panelRef.FetchPanelBucketName();
			_response = response;
			
			string[] args = _response.SplitArgs(Core.Utils.Brackets.Parenthesis);
			// A missing "loading_screen" prefix or an empty argument list leaves the response
			// invalid without logging.
			if (_response.StartsWith("loading_screen") && args.Length != 0)
			{
				_valid = true;
				
				string bundleCommand = args[0];
				// The command match is case-sensitive, so "Show" is rejected.
				if (bundleCommand.Equals(ShowCmd))
				{
					_isShow = true;
				}
				else if (!bundleCommand.Equals(HideCmd))
				{
					LogService.LogError(ZString.Format("Homebrew response loading_screen '{0}' requires 'show' or 'hide' command", _response));
					_valid = false;
				}
				
				if (args.Length >= 2)
				{
					// The text path is stored raw and cleaned only in Execute, without the panel
					// ID and without PrepareDataPath.
					_textDatapath = args[1];
				}
				
				if (args.Length >= 3)
				{
					// bool.TryParse accepts "true" or "false" in any case; any other text leaves
					// the response invalid.
					if (!bool.TryParse(args[2], out _isPulse))
					{
						LogService.LogError(ZString.Format("Homebrew response loading_screen '{0}' requires 'true' or 'false' for pulse", _response));
						_valid = false;
					}
				}
			}
		}

		public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
		{
			string error = null;
			if (_valid)
			{
				if (_isShow)
				{
					if (!string.IsNullOrEmpty(_textDatapath))
					{
						DataBucket dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
						if (dataBucket == null)
						{
							error = ZString.Format("Homebrew response couldn't perform loading_screen response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
							LogService.LogError(error);
						}
						else
						{
							string textDataPath = _textDatapath.CleanDataPath(elementID, null, dataPathIndex);
							// When the entry is missing, only a warning is logged and the screen
							// is not shown.
							object textObj = dataBucket.GetEntry(textDataPath);
							if (textObj != null)
							{
								string _text = Convert.ToString(textObj);
								Panel_LoadingScreen.GetOrPush(_isPulse, LoadProgress.LoadingType.homebrew_loading).SetText(_text);
							}
							else
							{
								LogService.LogWarning(ZString.Format("Homebrew response loading_screen '{0}' by element '{1}' cannot find datapath '{2}'", _response, elementID, textDataPath));
							}
						}
					}
					else
					{
						// With no text path, the localised "Loading" text is shown.
						Panel_LoadingScreen.GetOrPush(_isPulse, LoadProgress.LoadingType.homebrew_loading).SetText(Localisation.GetText("Loading"));
					}
				}
				else
				{
					// Hide ignores the text and pulse arguments.
					Services.UIManager.Pop<Panel_LoadingScreen>();
				}
			}
			else
			{
				error = ZString.Format("Homebrew response invalid loading_screen '{0}' by element '{1}'", _response, elementID);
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

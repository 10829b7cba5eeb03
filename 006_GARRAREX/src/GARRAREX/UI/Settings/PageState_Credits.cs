/*
 * Credits page that downloads a credits file from the CDN, parses it as a JSON object, and fills
 * two name blocks from it before handing them to the view. Leaving the page completes the
 * Hub_ViewCredits challenge.
 */
using System.Collections.Generic;
using System.Text;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.UI.Settings;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX.UI.Settings
{
	public class PageState_Credits : PageState
	{
		/// <summary>
		/// Each block's NamesKey is looked up in the parsed JSON; a block with an empty NamesKey
		/// gets no names.
		/// </summary>
		private readonly List<CreditsNameBlockData> m_List_CreditsNameBlockData = new List<CreditsNameBlockData>()
		{
			new CreditsNameBlockData(string.Empty, "credits"),
			new CreditsNameBlockData("Credits_Special", "special")
		};

		protected override PageView.eType m_PageViewType => PageView.eType.Credits;

		private PageView_Credits m_View => m_PageView as PageView_Credits;

		protected override void OnEnter()
		{
			base.OnEnter();
			m_View.Initialize();
			LoadData();
		}

		protected override void OnExit()
		{
			base.OnExit();

			Brivator.Hub.CompleteChallenge("Hub_ViewCredits", true);
		}

	    protected override void OnResume()
	    {
	        base.OnResume();
	        // Resuming resets the view without downloading again.
	        m_View.ResetView();
	    }

		private void LoadData()
		{
			string path = Globals.RootContentDataURL + "/credits/credits_v1.txt";
			Services.ResourceManager.Get<byte[]>(Globals.EvaluateCDNUrl(path), ResourceOptions.Default().SetReadMode(ResourceOptions.ReadMode.CDN), DecodeJSONData);
		}

		private void DecodeJSONData(Future<byte[]> result)
		{
			// A failed download leaves the view as it was initialised.
			if (!result.IsSuccess)
				return;

			// The bytes are decoded with Encoding.Default; empty, unparsable or empty-object JSON
			// skips the update entirely.
			string json = Encoding.Default.GetString(result.Get());
			if (!string.IsNullOrEmpty(json) && json.TryGetJsonData(out Dictionary<string, object> data) && data != null && data.Count != 0)
			{
				for (int i = 0; i < m_List_CreditsNameBlockData.Count; i++)
				{
					CreditsNameBlockData listView = m_List_CreditsNameBlockData[i];
					if (string.IsNullOrEmpty(listView.NamesKey) == false && data.ContainsKey(listView.NamesKey))
					{
						// Only values that are already string arrays are used; other shapes are
						// skipped.
						if (data[listView.NamesKey] is string[] namesList)
						{
							listView.AddNamesToList(namesList, true);
						}
					}
				}
				// The view is updated once with every block, even if none received names.
				m_View.UpdateCredit(m_List_CreditsNameBlockData);
			}
		}
	}
}

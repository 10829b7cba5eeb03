using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Shows the new-user explanations (NUX): pages of text in a Panel_Speech, one request at a time,
/// queued while something blocks them. The one-off progressions remember when they were seen.
/// </summary>
public class NUXManager : MonoBehaviour
{
	/// <summary>
	/// The one-off explanations; each shows once and is then finished.
	/// </summary>
	public enum eActiveProgression
	{
		Audio_Settings,
		Bundle_Store_Open,
		Edit_Done,
		Fashion_ItemPicker,
		Fashion_Pose,
		Gifting_Choose,
		Gifting_Select,
		Gifting_Sent,
		Interaction_Receive,
		Interaction_Select,
		Interaction_Sent,
		Live_Whisper,
		Message,
		Outfits_Save,
		Paint_Apartment,
		PreferredChat,
		Travel_OpenApartments
	}

	/// <summary>
	/// What a block holds back: the client's own requests, or every request.
	/// </summary>
	public enum eQueue
	{
		Client,
		ALL
	}

	class Request
	{
		public string[] Pages;
		public bool Localise;
		public string ImageURL;
		public string AudioURL;
		public string MiscIconURL;
		public Action<bool> Callback;
		public Panel_Speech Panel;
		public SpeechData.AdditionalImageData AdditionalImage;
		public bool FromClient;
	}

	const string k_FinishedEntry = "nux_finished";
	const string k_PrefsPrefix = "NUX_";

	readonly Queue<Request> m_Queue = new Queue<Request>();
	readonly HashSet<eActiveProgression> m_Finished = new HashSet<eActiveProgression>();
	readonly int[] m_Blocks = new int[2];

	Request m_Current;
	int m_Page;
	Panel_Speech m_Panel;

	void Awake()
	{
		ServiceLocator.Instance.RegisterInstance(this);
	}

	void OnDestroy()
	{
		ServiceLocator.Instance.UnregisterInstance(this);
	}

	/// <summary>
	/// Reads the finished progressions from the user's saved entries and from this device.
	/// </summary>
	public void Load(Dictionary<string, object> lEntries)
	{
		m_Finished.Clear();
		if (lEntries != null && lEntries.GetValidEntry(k_FinishedEntry, out List<object> lNames))
		{
			foreach (object lName in lNames)
			{
				if (Enum.TryParse(lName as string, out eActiveProgression lProgression))
				{
					m_Finished.Add(lProgression);
				}
			}
		}
		foreach (eActiveProgression lProgression in Enum.GetValues(typeof(eActiveProgression)))
		{
			if (PlayerPrefs.GetInt(k_PrefsPrefix + lProgression, 0) == 1)
			{
				m_Finished.Add(lProgression);
			}
		}
	}

	public bool HasFinishedActive(eActiveProgression progression)
	{
		return m_Finished.Contains(progression);
	}

	/// <summary>
	/// Marks the progression seen without showing it.
	/// </summary>
	public void ForceFinishActiveProgression(eActiveProgression progression)
	{
		if (m_Finished.Add(progression))
		{
			PlayerPrefs.SetInt(k_PrefsPrefix + progression, 1);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Shows a one-off explanation (its text is the localisation key "NUX_" + its name) unless it
	/// was seen before; it counts as seen once shown. With force it shows again.
	/// </summary>
	public void OpenNUX(eActiveProgression progression, string imageURL = null, string audioURL = null, bool force = false, Action<bool> callback = null)
	{
		if (!force && HasFinishedActive(progression))
		{
			callback?.Invoke(false);
			return;
		}
		ForceFinishActiveProgression(progression);
		Enqueue(new Request { Pages = new[] { k_PrefsPrefix + progression }, Localise = true, ImageURL = imageURL, AudioURL = audioURL, Callback = callback });
	}

	/// <summary>
	/// Shows one page whose text is the given localisation key.
	/// </summary>
	public void OpenNUX(string key)
	{
		Enqueue(new Request { Pages = new[] { key }, Localise = true });
	}

	/// <summary>
	/// Shows the given texts, already localised, one page each. The callback hears true when every
	/// page was shown.
	/// </summary>
	public void OpenNUX(string[] messages, string imageURL = null, string audioURL = null, string miscIconURL = null, Action<bool> callback = null, Panel_Speech panel = null, SpeechData.AdditionalImageData additionalImageData = null)
	{
		Enqueue(new Request
		{
			Pages = messages,
			ImageURL = imageURL,
			AudioURL = audioURL,
			MiscIconURL = miscIconURL,
			Callback = callback,
			Panel = panel,
			AdditionalImage = additionalImageData,
			FromClient = panel != null
		});
	}

	public void OpenNUX(string[] messages, Action<bool> onComplete)
	{
		OpenNUX(messages, null, null, null, onComplete);
	}

	/// <summary>
	/// Holds requests back until the matching DecrementBlock.
	/// </summary>
	public void IncrementBlock(eQueue queue, bool closeCurrent = true)
	{
		m_Blocks[(int)queue]++;
		if (closeCurrent && m_Current != null)
		{
			Finish(false);
		}
	}

	public void DecrementBlock(eQueue queue)
	{
		if (m_Blocks[(int)queue] > 0)
		{
			m_Blocks[(int)queue]--;
		}
		ProcessQueue();
	}

	/// <summary>
	/// Shows the next queued request when none shows and nothing blocks it.
	/// </summary>
	public void ProcessQueue()
	{
		if (m_Current != null || m_Queue.Count == 0 || m_Blocks[(int)eQueue.ALL] > 0)
		{
			return;
		}
		if (m_Queue.Peek().FromClient && m_Blocks[(int)eQueue.Client] > 0)
		{
			return;
		}
		m_Current = m_Queue.Dequeue();
		m_Page = 0;
		if (m_Current.Pages == null || m_Current.Pages.Length == 0)
		{
			Finish(true);
			return;
		}
		m_Panel = m_Current.Panel == null ? Services.UIManager.Push<Panel_Speech>(null, eShowType.HIDE) : m_Current.Panel;
		ShowPage();
	}

	/// <summary>
	/// The speech panel calls this when its page is done: the next page, or the end.
	/// </summary>
	public void ShowNextPage()
	{
		if (m_Current == null)
		{
			return;
		}
		m_Page++;
		if (m_Page < m_Current.Pages.Length)
		{
			ShowPage();
		}
		else
		{
			Finish(true);
		}
	}

	void Enqueue(Request request)
	{
		m_Queue.Enqueue(request);
		ProcessQueue();
	}

	void ShowPage()
	{
		SpeechData lData = new SpeechData(SpeechData.eSpeechType.NUX, m_Current.Pages[m_Page])
		{
			Localise = m_Current.Localise,
			ImageURL = m_Current.ImageURL,
			AudioURL = m_Page == 0 ? m_Current.AudioURL : null,
			MiscIconURL = m_Current.MiscIconURL,
			AdditionalImage = m_Current.AdditionalImage
		};
		if (m_Panel != null)
		{
			m_Panel.Setup(lData);
			m_Panel.SetPageButtons(m_Page < m_Current.Pages.Length - 1, m_Page > 0, m_Page, m_Current.Pages.Length);
			// The panel comes hidden (this manager's push, or the one handed in): it shows once its page is set up.
			if (m_Page == 0)
			{
				m_Panel.Show();
			}
		}
	}

	void Finish(bool completed)
	{
		Request lRequest = m_Current;
		m_Current = null;
		Panel_Speech lPanel = m_Panel;
		m_Panel = null;
		if (lPanel != null)
		{
			Services.UIManager.Pop(lPanel);
		}
		lRequest?.Callback?.Invoke(completed);
		ProcessQueue();
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.Utils.Extensions;

/// <summary>
/// The chat languages a player can pick for rooms: the list the configuration offers and the
/// player's selection (at most MaxCount, in the order picked), sent to SmartFox with the platform
/// data as "cl".
/// </summary>
public partial class LifeLanguages
{
	/// <summary>One language of the list: its ISO code, its localisation key and its plain name.</summary>
	public class LanguageSFS
	{
		public string isoCode;
		public string locaName;
		public string refName;
	}

	private readonly List<string> m_Selection = new List<string>();

	public List<LanguageSFS> List { get; private set; } = new List<LanguageSFS>();

	public bool IsLoaded { get; private set; }

	/// <summary>How many languages may be selected at once.</summary>
	public int MaxCount { get; set; } = 1;

	public string[] Selection => m_Selection.ToArray();

	public int SelectionCount => m_Selection.Count;

	/// <summary>
	/// Reads the list from configuration entries {"iso", "loca", "name"}; entries without an ISO
	/// code are skipped. A selected language the new list lacks is dropped.
	/// </summary>
	public void Load(IEnumerable<Dictionary<string, object>> lEntries, int lMaxCount)
	{
		List = new List<LanguageSFS>();
		if (lEntries != null)
		{
			foreach (var entry in lEntries)
			{
				if (!entry.GetValidEntry("iso", out string iso) || string.IsNullOrEmpty(iso))
					continue;
				entry.GetValidEntry("loca", out string loca, iso);
				entry.GetValidEntry("name", out string name, iso);
				List.Add(new LanguageSFS { isoCode = iso, locaName = loca, refName = name });
			}
		}

		MaxCount = Math.Max(1, lMaxCount);
		m_Selection.RemoveAll(iso => List.All(l => l.isoCode != iso));
		IsLoaded = true;
	}

	/// <summary>Sets the selection as saved; unknown codes and any past MaxCount are ignored.</summary>
	public void SetSelection(IEnumerable<string> lIsoCodes)
	{
		m_Selection.Clear();
		if (lIsoCodes == null)
			return;
		foreach (var iso in lIsoCodes)
			AddUserLanguage(iso);
	}

	public bool SelectedUserLanguage(string lIsoCode)
	{
		return m_Selection.Contains(lIsoCode);
	}

	/// <summary>False when already selected, not offered (once a list is loaded) or the selection is full.</summary>
	public bool AddUserLanguage(string lIsoCode)
	{
		if (string.IsNullOrEmpty(lIsoCode) || m_Selection.Contains(lIsoCode) || m_Selection.Count >= MaxCount)
			return false;
		if (IsLoaded && List.All(l => l.isoCode != lIsoCode))
			return false;
		m_Selection.Add(lIsoCode);
		return true;
	}

	public bool RemoveUserLanguage(string lIsoCode)
	{
		return m_Selection.Remove(lIsoCode);
	}
}

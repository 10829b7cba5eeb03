using System;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>A look in the wardrobe list: its name, and a frame while it is selected. Pressing it reports the look.</summary>
public class WardrobeCell : MonoBehaviour
{
#pragma warning disable 0649
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] private GameObject m_Selected;
	[SerializeField] private GameObject m_Empty;
#pragma warning restore

	public Action<OutfitConfig> OnPressed;

	private OutfitConfig m_Look;

	/// <summary>Shows the look; one without a token is an empty slot.</summary>
	public void Initialise(OutfitConfig look)
	{
		m_Look = look;
		m_TxtName.text = look.Name;
		m_Empty.SetActive(string.IsNullOrEmpty(look.JWT));
	}

	public void ToggleSelected(bool isSelected)
	{
		m_Selected.SetActive(isSelected);
	}

	public void OnBtnPressed() => OnPressed.AttemptInvoke(m_Look);
}

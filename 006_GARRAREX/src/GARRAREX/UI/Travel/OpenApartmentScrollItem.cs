using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	/// <summary>
	/// A cell of the open-apartments list: the space's thumbnail, rating and favourite mark (as
	/// every scene cell), its title and visitor count, and a favourite button whose press hands
	/// the cell's space to OnFavouritePressed. Spaces without header data (no owner's details)
	/// hide the details.
	/// </summary>
	public class OpenApartmentScrollItem : SceneTravelScrollItem
	{
		[Header("OpenApartmentScrollItem")]
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtUsers;
		[SerializeField] private GameObject m_Details;

		public Action<TravelInfoDataObject> OnFavouritePressed;

		public void SetupCell(bool hasHeaderData)
		{
			Assets.Scripts.UI.Data.SpaceInfoDataObject itemData = m_ItemData != null ? m_ItemData.GetAs<Assets.Scripts.UI.Data.SpaceInfoDataObject>() : null;
			if (m_Details != null)
			{
				m_Details.SetActive(hasHeaderData);
			}
			if (itemData == null)
			{
				return;
			}
			if (m_TxtTitle != null)
			{
				m_TxtTitle.text = itemData.Title;
			}
			if (m_TxtUsers != null)
			{
				m_TxtUsers.text = hasHeaderData ? itemData.UserCount + "/" + itemData.MaxUsers : itemData.UserCount.ToString();
			}
		}

		public void OnBtnFavourite()
		{
			OnFavouritePressed?.Invoke(m_ItemData);
		}
	}
}

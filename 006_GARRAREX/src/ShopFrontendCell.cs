using System;
using Cysharp.Text;
using GARRAREX.ConfigurationClasses;
using UnityEngine;

/// <summary>
/// A category tile of the V2 shop front end: title, image, new tag and sale banner. It counts as
/// ready once its image has loaded or failed, so the panel can fade in with its tiles drawn.
/// </summary>
public class ShopFrontendCell : MonoBehaviour
{
	[SerializeField] private RectTransform m_Rect;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_Button;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgMain;
	[SerializeField] private GameObject m_NewObject;
	[SerializeField] private GameObject m_SaleObject;

	private ShopFrontendCategoryData m_Data;
	private Action<ShopFrontendCategoryData> m_ButtonAction;

	public ShopFrontendCategoryData Data => m_Data;

	public string Id => m_Data?.ID;

	public bool IsReady { get; private set; }

	public void Initialise(ShopFrontendCategoryData data, Action<ShopFrontendCategoryData> action)
	{
		m_Data = data;
		m_ButtonAction = action;
		name = ZString.Format("Cell_{0}", data.ID);
		m_Button.AddPersistentListener(OnBtnPressed);
		m_TxtTitle.text = Brivator.Localisation.GetText(data.Localisation);
		IsReady = string.IsNullOrEmpty(data.ImageURL);
		if (!IsReady)
		{
			m_ImgMain.LoadImage(data.ImageURL, OnImgMainLoaded);
		}
		UpdateBadges(data);
		UpdateSize();
	}

	public void UpdateSize()
	{
		m_Rect.sizeDelta = new Vector2(ShopFrontendLayout.CellSize, ShopFrontendLayout.CellSize);
	}

	/// <summary>
	/// The sale banner shows for a sale or for offers about to expire.
	/// </summary>
	public void UpdateBadges(ShopFrontendCategoryData data)
	{
		m_NewObject.SetActive(data.IsNew);
		m_SaleObject.SetActive(data.IsSale || data.HasExpiringOffers());
	}

	private void OnImgMainLoaded(bool succeeded)
	{
		IsReady = true;
	}

	private void OnBtnPressed()
	{
		m_ButtonAction?.Invoke(m_Data);
	}
}

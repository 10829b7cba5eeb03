using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goal card of the Community Goals panel: the goal's text and sub text, its prize (a shop
/// item's model, or an image when the goal gives an image url), its background, and a tick once
/// the community has reached it. Panel_CommunityGoals sets the colours and the lock state.
/// </summary>
public class CommunityGoalUI : MonoBehaviour
{
	/// <summary>
	/// One goal as the minigame's "goals_data" describes it.
	/// </summary>
	public class Settings
	{
		public string Text;
		public string SubText;
		public string SubTextColourStr;
		public string BackgroundImage;
		public string ImageUrl;
		public string ShopItemId;
		public int GoalValue;
		public bool IsLocked;
	}

	[SerializeField] private GARRAREXTextMeshProUGUI m_Text;
	[SerializeField] private GARRAREXTextMeshProUGUI m_SubText;
	[SerializeField] private GARRAREXImage m_Background;
	[SerializeField] private GARRAREXImage m_BackgroundImage;
	[SerializeField] private GARRAREXImage m_PrizeImage;
	[SerializeField] private LKWDUIModel m_PrizeModel;
	[SerializeField] private GARRAREXImage m_Tick;
	[SerializeField] private GARRAREXImage m_GlowOutline;
	[SerializeField] private GameObject m_Lock;
	[SerializeField] private Canvas m_Canvas;

	private RectTransform m_RectTransform;

	public RectTransform ThisRectTransform
	{
		get
		{
			if (m_RectTransform == null)
			{
				m_RectTransform = transform as RectTransform;
			}
			return m_RectTransform;
		}
	}

	public void Initialise(Settings settings)
	{
		m_Text.text = settings.Text;
		m_SubText.text = settings.SubText;
		if (ColorUtility.TryParseHtmlString(settings.SubTextColourStr, out Color subTextColour))
		{
			m_SubText.color = subTextColour;
		}

		bool hasBackgroundImage = !string.IsNullOrEmpty(settings.BackgroundImage);
		m_BackgroundImage.gameObject.SetActive(hasBackgroundImage);
		if (hasBackgroundImage)
		{
			m_BackgroundImage.LoadImage(settings.BackgroundImage);
		}

		// An image url wins over the shop item; a goal with neither shows no prize.
		bool hasImage = !string.IsNullOrEmpty(settings.ImageUrl);
		bool hasShopItem = !hasImage && !string.IsNullOrEmpty(settings.ShopItemId);
		m_PrizeImage.gameObject.SetActive(hasImage);
		m_PrizeModel.gameObject.SetActive(hasShopItem);
		if (hasImage)
		{
			m_PrizeImage.LoadImage(settings.ImageUrl);
		}
		else if (hasShopItem)
		{
			m_PrizeModel.SetShopItem(settings.ShopItemId);
		}

		m_Tick.gameObject.SetActive(!settings.IsLocked);
		m_Lock.SetActive(settings.IsLocked);
	}

	public void SetTickColour(Color colour)
	{
		m_Tick.color = colour;
	}

	public void SetBackgroundColour(Color colour)
	{
		m_Background.color = colour;
	}

	public void SetTextColour(Color colour)
	{
		m_Text.color = colour;
	}

	public void SetGlowOutlineColour(Color colour)
	{
		m_GlowOutline.color = colour;
	}

	/// <summary>
	/// Draws the card in its own canvas at the given sorting order, above the panel it sits in.
	/// </summary>
	public void SetSortingOrderHigher(int order)
	{
		m_Canvas.overrideSorting = true;
		m_Canvas.sortingOrder = order;
	}
}

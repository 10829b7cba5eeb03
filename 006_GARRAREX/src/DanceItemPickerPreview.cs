/*
 * Shows one shop item in a floating panel: its name, its price or level lock, a favourite marker,
 * and a looping preview of its first animation on a model built under m_WhoParent. Setup fills the
 * labels and destroys any existing model, so PlayPreview always creates a fresh one through
 * InitWhoAvakin before starting the item's action. StopPreview destroys the model without touching
 * the labels. Reposition is independent of the other methods: it moves the panel and slides its
 * arrow toward a given height.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

public class DanceItemPickerPreview : MonoBehaviour
{
	private const string SPRITE_NAME_COIN = "avakin_coin_icon_Large";

	private const string SPRITE_NAME_GEM = "gem_icon";

	private const string SPRITE_NAME_PADLOCK = "LockedIcon2";

	private static readonly Color s_ColorCoinTxt = "FFB800".FromHexString();

	private static readonly Color s_TxtColorGemTxt = "068AFF".FromHexString();

	private static readonly Color s_TxtColorLockTxt = "323232".FromHexString();

	/// <summary>
	/// Applied to the preview model each time InitWhoAvakin creates it; the rotation is a world
	/// rotation of 180 degrees around Y.
	/// </summary>
	private static readonly Vector3 s_ModelScale = new Vector3(100f, 100f, 100f);

	private static readonly Vector3 s_ModelPosition = new Vector3(0f, -50f, -100f);

	private static readonly Quaternion s_ModelRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

	[SerializeField]
	private RectTransform m_CachedTrans;

	[SerializeField]
	private RectTransform m_ArrowTrans;

	[SerializeField]
	private Transform m_WhoParent;

	[SerializeField]
	private GARRAREXCost m_GARRAREXCost;

	[SerializeField]
	private global::GARRAREX.UI.Components.GARRAREXImage m_ImgFavorite;

	[SerializeField]
	private global::GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtLabel;

	/// <summary>
	/// Set by Setup and read by PlayPreview, so Setup must run first; it holds only the item's
	/// first animation entry.
	/// </summary>
	private AnimationItem m_AnimationItem;

	private GameObject m_WhoAvakin;

	public void Setup(ShopItem item)
	{
		// An item whose AnimationItems list is empty throws here, before the old model or any
		// label is changed.
		m_AnimationItem = item.AnimationParams.AnimationItems[0];
		// Dropping the old model forces PlayPreview to build a new one, which gets the idle
		// action, transform and tint again before the item's action.
		if (m_WhoAvakin != null)
		{
			Object.Destroy(m_WhoAvakin);
			m_WhoAvakin = null;
		}
		m_TxtLabel.text = item.Name;
		bool owned = GARRAREX.Services.User.IsItemOwned(item);
		// The cost widget appears only for unowned items with a positive sale cost. Owned or free
		// items hide it entirely.
		if (!owned && item.SaleCost > 0)
		{
			m_GARRAREXCost.gameObject.SetActive(true);
			// With item level 10 and player level 8 the widget shows the lock; at level 10 or
			// above it shows the price.
			if (item.Level > GARRAREX.Services.XPManager.Level)
			{
				m_GARRAREXCost.InitialiseLock(item, false);
			}
			else
			{
				m_GARRAREXCost.Initialise(item);
			}
		}
		else
		{
			m_GARRAREXCost.gameObject.SetActive(false);
		}
		// The marker needs both ownership and a favourite entry for this item ID.
		m_ImgFavorite.gameObject.SetActive(owned && DanceRoutineUserSettings.Instance.IsFavourite(item.ID));
		PlayPreview();
	}

	public void Reposition(Vector2 position, float arrowY)
	{
		m_CachedTrans.position = position;
		// Only the y of the converted point is used, so the x of 0 has no effect.
		float arrowLocalY = m_CachedTrans.InverseTransformPoint(new Vector3(0f, arrowY)).y;
		// Keeps the arrow 32 units inside the panel's edges: with yMin -200 and yMax 200, a local
		// y of 190 becomes 168.
		arrowLocalY = Mathf.Clamp(arrowLocalY, m_CachedTrans.rect.yMin + 32f, m_CachedTrans.rect.yMax - 32f);
		m_ArrowTrans.anchoredPosition = new Vector2(0f, arrowLocalY);
	}

	private void PlayPreview()
	{
		if (m_WhoAvakin == null)
		{
			InitWhoAvakin();
		}
		m_WhoAvakin.GetComponent<Brivator.AvakinController>().PlayAction(m_AnimationItem.BundleName, true, true, eAnimationType.Full);
	}

	public void StopPreview()
	{
		if (m_WhoAvakin != null)
		{
			Object.Destroy(m_WhoAvakin);
			m_WhoAvakin = null;
		}
	}

	private void InitWhoAvakin()
	{
		if (m_WhoAvakin == null)
		{
			m_WhoAvakin = Brivator.Avakin.CreateWho("ShopWho", QualityOptions.FrontEndAvakinSettings);
		}
		m_WhoAvakin.GetComponent<Brivator.AvakinController>().PlayAction("set_life/idle_01", true, true, eAnimationType.Full);
		m_WhoAvakin.transform.localScale = s_ModelScale;
		m_WhoAvakin.transform.localPosition = s_ModelPosition;
		m_WhoAvakin.transform.rotation = s_ModelRotation;
		// Layer 5 is Unity's built-in UI layer; it is set on the model and all of its children.
		m_WhoAvakin.ChangeLayerRecursively(5);
		// Only the first SkinnedMeshRenderer found is tinted. Reading .material gives this
		// renderer its own material instance, so shared materials stay unchanged.
		m_WhoAvakin.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.black;
		m_WhoAvakin.SetParentObject(m_WhoParent.gameObject);
	}
}

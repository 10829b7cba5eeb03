/*
 * Scroller cell for one placeable item in the edit-apartment picker, or a "get more" tile when the
 * data asks for one. Setup rebuilds the whole view from CellData each time the cell is reused. It
 * sets the background colour from ownership, loads a thumbnail asynchronously for non-local items
 * or shows a text label for local ones, and sets up to two status icons. Pointer drag and click
 * events go to the CellData callbacks together with the item. Clicks are ignored between the start
 * and end of a drag.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using DG.Tweening;
using Cysharp.Text;

using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

using Inventory.Interfaces;

public class EditApartmentItemCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerClickHandler
{
    #region Serialized fields
    [SerializeField]
    private GARRAREXImage m_ImgBackground = null;
	
	[SerializeField]
	private RectTransform m_RTThumbnail = null;
	
    [SerializeField]
    private GARRAREXImage m_ImgThumbnail = null;
    
    [SerializeField]
    private SpriteSwitcherNew m_ImgIcon1 = null;
    
    [SerializeField]
    private SpriteSwitcherNew m_ImgIcon2 = null;

    [SerializeField]
    private GameObject m_GetMore = null;
    
    [SerializeField]
    private GameObject m_Arrow = null;
    
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtLabel = null;
    #endregion

    #region Members
    /// <summary>
    /// Per-cell state supplied by the owner. Setup reads Item whenever m_IsGetMore is false, so
    /// Item must be set in that case.
    /// </summary>
    public class CellData
    {
        public IItemPickerItem Item = default;
        
        public bool m_IsGetMore = false;
        public bool m_ShowArrow = false;
        public bool m_IsLocal = false;
        
        public Action<IItemPickerItem, PointerEventData> OnBeginDragEvent = null;
        public Action<IItemPickerItem, PointerEventData> OnDragEvent = null;
        public Action<IItemPickerItem, PointerEventData> OnEndDragEvent = null;
        public Action<IItemPickerItem> OnClickEvent = null;
    }
    
    private const string ICON_KEY_COIN = "avacoin";
    private const string ICON_KEY_GEM = "gem";
    private const string ICON_KEY_CROWN = "crown";
    private const string ICON_KEY_INTERACTABLE = "interactable";
    private const string ICON_KEY_FEATURELOCK = "feature_lock";

    private const float THUMBNAIL_TWEEN_PERIOD = 0.2f;
	
    private CellData m_Data = null;
    /// <summary>
    /// This flag is false from drag start to drag end, so a release after dragging does not count
    /// as a click. Setup sets it back to true because a reused cell may have been left mid-drag.
    /// </summary>
    private bool m_AllowClick = true;

    private static readonly Color s_ColorOwned = Color.white;
    private static readonly Color s_ColorUnowned = new Color(1f, 0.773f, 0.435f); // FFC56F
    private static readonly Color s_ColorGetMore = new Color(0.988f, 0.592f, 0.004f); // FC9701
    #endregion

    #region Methods
    public void Setup(CellData data)
    {
        m_Data = data;
        m_AllowClick = true;

        // Null data keeps the previous visuals but clears the reference. Drag and click events and
        // a late image load then do nothing.
        if (m_Data == null)
        {
            return;
        }

        if (m_Data.m_IsGetMore)
        {
            m_GetMore.SetActive(true);
            m_Arrow.SetActive(m_Data.m_ShowArrow);
            
            m_ImgBackground.color = s_ColorGetMore;
			
            m_ImgThumbnail.Dispose();
			m_ImgThumbnail.gameObject.SetActive(false);
            m_ImgIcon1.gameObject.SetActive(false);
            m_ImgIcon2.gameObject.SetActive(false);
			
			m_TxtLabel.gameObject.SetActive(false);

			// The object name ends in "getmore" instead of an item id, so the tile can be told
			// apart by name.
			gameObject.name = ZString.Format("{0}_getmore", cellIdentifier);
        }
        else
        {
            bool owned = User.IsItemOwned(m_Data.Item);
            
            m_GetMore.SetActive(false);
            m_ImgBackground.color = owned ? s_ColorOwned : s_ColorUnowned;

			// The thumbnail stays hidden until OnImageLoaded reports success, so a reused cell
			// does not show the previous item's image while the new one loads.
			m_ImgThumbnail.gameObject.SetActive(false);

			if(m_Data.m_IsLocal == false)
			{
				m_TxtLabel.gameObject.SetActive(false);
                
				m_ImgThumbnail.LoadImage(m_Data.Item, OnImageLoaded, new GARRAREXImage.ImageSettings(ShopItem.ThumbnailSize.REGULAR, false, true, 0));

                gameObject.name = ZString.Format("{0}_{1}", cellIdentifier, m_Data.Item.ID);
            }
            else
            {
                m_TxtLabel.gameObject.SetActive(true);
                m_TxtLabel.text = m_Data.Item.Name;

                // Local items are shown and named by their Name, because they have no remote
                // thumbnail to load.
                gameObject.name = ZString.Format("{0}_local_{1}", cellIdentifier, m_Data.Item.Name);
            }
            
            string icon1Key = null;
            string icon2Key = null;
            
            // A feature lock comes before any currency icon. A currency icon appears only for
            // unowned items that implement IPurchaseableItem, and it is chosen by cost type. Any
            // other cost type leaves the first slot empty.
            if (!m_Data.Item.AreFeatureRequirementsMet())
            {
                icon1Key = ICON_KEY_FEATURELOCK;
            }
            else if (!owned)
            {
                IPurchaseableItem purchaseableItem = m_Data.Item as IPurchaseableItem;

                if (purchaseableItem != null)
                {
                    switch (purchaseableItem.CostType)
                    {
                        case ShopItem.Types.eCostType.Crowns:
                            icon1Key = ICON_KEY_CROWN;
                            break;
                        
                        case ShopItem.Types.eCostType.Coins:
                            icon1Key = ICON_KEY_COIN;
                            break;
                        
                        case ShopItem.Types.eCostType.Gems:
                            icon1Key = ICON_KEY_GEM;
                            break;
                        
                        default:
                            break;
                    }
                }
            }
            
            // Interactive items take the first free slot. For example, an unowned coin item shows
            // coin then interactable, while an owned one shows only interactable, in slot one.
            if (m_Data.Item.ContainsTag(ShopItemIndex.InteractiveTag.Index()))
            {
                if (string.IsNullOrEmpty(icon1Key))
                {
                    icon1Key = ICON_KEY_INTERACTABLE;
                }
                else
                {
                    icon2Key = ICON_KEY_INTERACTABLE;
                }
            }
            
            // A slot with no key is hidden, so icons from the cell's previous item do not remain.
            if(string.IsNullOrEmpty(icon1Key) == true)
            {
                m_ImgIcon1.gameObject.SetActive(false);
            }
            else
            {
                m_ImgIcon1.gameObject.SetActive(true);
                m_ImgIcon1.Change(icon1Key, true);
            }

            if(string.IsNullOrEmpty(icon2Key) == true)
            {
                m_ImgIcon2.gameObject.SetActive(false);
            }
            else
            {
                m_ImgIcon2.gameObject.SetActive(true);
                m_ImgIcon2.Change(icon2Key, true);
            }
        }
    }

    private void OnImageLoaded(bool success)
    {
        // The load can finish after the cell has been reused as a get-more or local tile, and this
        // check keeps the thumbnail off those tiles.
        if (m_Data != null && !m_Data.m_IsGetMore && !m_Data.m_IsLocal)
        {
			m_ImgThumbnail.gameObject.SetActive(success);
            
            // The thumbnail grows from zero to full size over 0.2 seconds with a linear ease. The
            // tween also runs when the load failed and the image stays hidden.
            m_RTThumbnail.localScale = Vector2.zero;
            m_RTThumbnail.DOScale(1f, THUMBNAIL_TWEEN_PERIOD).SetEase(Ease.Linear);
        }
    }
    
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        m_Data?.OnBeginDragEvent.AttemptInvoke(m_Data.Item, eventData);
        m_AllowClick = false;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        m_Data?.OnDragEvent.AttemptInvoke(m_Data.Item, eventData);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        m_Data?.OnEndDragEvent.AttemptInvoke(m_Data.Item, eventData);
        m_AllowClick = true;
    }
    
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) 
    { 
        // Solving the selectable pressed conflicting with the scrollview
    }
	
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (m_AllowClick)
        {
            m_Data?.OnClickEvent.AttemptInvoke(m_Data.Item);
        }
    }
    #endregion
}

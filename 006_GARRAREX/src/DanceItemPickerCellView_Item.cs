/*
 * Drives one animation-item tile in an EnhancedScroller list. Initialise binds the data, tags the
 * tile with its data index, picks owned or purchase styling, blanks the thumbnail and requests it
 * asynchronously, and OnThumbnailFetched fills it in later. A cell whose data has no animation
 * item hides its image, text, favourite icon, border and purchase info instead. The click,
 * double-click and long-press handlers pass the cell itself to the matching public Action fields
 * through AttemptInvoke. The visibility helpers skip unassigned references and call SetActive only
 * when the state changes.
 */
using EnhancedUI.EnhancedScroller;
using static GARRAREX.Services;
using GARRAREX.Tutorial;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using Inventory.Interfaces;
using System;
using TMPro;
using UnityEngine;
using static ShopItem;

public class DanceItemPickerCellView_Item : EnhancedScrollerCellView
{
    [SerializeField] GARRAREXImage m_Thumbnail = null;
    [SerializeField] GARRAREXImage m_Overlay = null;
    [SerializeField] GARRAREXImage m_Border = null;
    [SerializeField] GARRAREXTextMeshProUGUI m_Text = null;
    [SerializeField] GARRAREXImage m_FavouriteIcon = null;
    [SerializeField] GARRAREXImage m_CurrencyIcon = null;
    [SerializeField] TutorialTag m_Tag = null;

    public Action<DanceItemPickerCellView_Item> OnClickEvent;
    public Action<DanceItemPickerCellView_Item> OnDoubleClickEvent;
    public Action<DanceItemPickerCellView_Item> OnLongPressBeginEvent;
    public Action<DanceItemPickerCellView_Item> OnLongPressEndEvent;

    readonly Color s_UnownedColor = new Color(0.76f, 0.81f, 0.85f);

    public DanceItemPickerCellData_Item Data { get; private set; }
    public AnimationItem AnimationItem => Data?.AnimationItem;

    /// <summary>
    /// Tiles start with no selection border and no unowned overlay until Initialise decides.
    /// </summary>
    private void Awake()
    {
        SetBorderVisibility(false);
        SetOverlay(false);
    }

    private void OnDestroy()
    {
        // Releases whatever image ShowPurchaseInfo last loaded into the currency icon.
        m_CurrencyIcon.Dispose();
    }

    public void Initialise(DanceItemPickerCellData_Item data)
    {
        // For example, identifier 3 and text Wave name the object 3_Wave.
        gameObject.name = ZString.Format("{0}_{1}", data.CellIdentifier, data.CellText);

        Data = data;
        m_Tag.SetTag(Data.DataIndex.ToString());

        AnimationItem animation = Data.AnimationItem;
        if (animation != null)
        {
            if (User.IsItemOwned(animation.ItemBundle))
            {
                HidePurchaseInfo();
            }
            else
            {
                ShowPurchaseInfo();
            }

            // Clearing the texture and showing the loading state first keeps a cell that is
            // initialised again from showing the previous item's thumbnail until the fetch
            // returns.
            m_Thumbnail.SetTexture(null);
            m_Thumbnail.SetLoadingState(true);

            // set thumbnail
            animation.ItemBundle.GetThumbnail(this, OnThumbnailFetched, ShopItem.ThumbnailSize.REGULAR);

            if (m_Text != null)
            {
                SetTextVisibility(true);
                m_Text.text = animation.ItemBundle.Name;
            }

            // Favourite state comes from the shared DanceRoutineUserSettings instance, keyed by
            // the item bundle ID.
            SetFavouriteVisibility(DanceRoutineUserSettings.Instance.IsFavourite(animation.ItemBundle.ID));
        }
        else
        {
            SetImageVisibility(false);
            SetFavouriteVisibility(false);
            SetBorderVisibility(false);
            SetTextVisibility(false);
            HidePurchaseInfo();
        }
    }

    void OnThumbnailFetched(IThumbnailItem item)
    {
        // The fetch completes later, so the tile's image may already have been destroyed by then.
        if (m_Thumbnail == null)
        {
            return;
        }

        // If no item or no texture arrives, the tile stays in its loading state.
        if (item != null)
        {
            if (item.Thumbnail != null)
            {
                m_Thumbnail.SetLoadingState(false);
                m_Thumbnail.SetTexture(item.Thumbnail);
                m_Thumbnail.color = Color.white;
                m_Thumbnail.gameObject.SetActive(true);
            }
        }
    }

    private void ShowPurchaseInfo()
    {
        // Disposing first drops any icon from a previous binding before a new one loads.
        m_CurrencyIcon.Dispose();

        // An item above the player's level, for example level 10 against player level 7, shows the
        // locked icon instead of its cost.
        if (AnimationItem.ItemBundle.Level > XPManager.Level)
        {
            m_CurrencyIcon.LoadImage(GARRAREXCost.LockedIconURL);
            m_CurrencyIcon.gameObject.SetActive(true);
        }
        else
        {
            string icon = GARRAREXCost.CostIconURL(AnimationItem.ItemBundle);
            // A null or empty cost icon URL leaves the currency icon hidden, but the overlay below
            // still marks the item as unowned.
            bool active = !string.IsNullOrEmpty(icon);
            if (active)
            {
                m_CurrencyIcon.LoadImage(icon);
            }

            m_CurrencyIcon.gameObject.SetActive(active);
        }

        SetOverlay(true);
    }

    private void HidePurchaseInfo()
    {
        m_CurrencyIcon.Dispose();
        m_CurrencyIcon.gameObject.SetActive(false);

        SetOverlay(false);
    }

    public void SetImageVisibility(bool lVisible)
    {
        if (m_Thumbnail != null && m_Thumbnail.gameObject.activeSelf != lVisible)
        {
            m_Thumbnail.gameObject.SetActive(lVisible);
        }
    }

    public void SetBorderVisibility(bool visible)
    {
        if (m_Border != null && m_Border.gameObject.activeSelf != visible)
        {
            m_Border.gameObject.SetActive(visible);
        }
    }

    public void SetFavouriteVisibility(bool lVisible)
    {
        if (m_FavouriteIcon != null && m_FavouriteIcon.gameObject.activeSelf != lVisible)
        {
            m_FavouriteIcon.gameObject.SetActive(lVisible);
        }
    }

    public void SetTextVisibility(bool lVisible)
    {
        if (m_Text != null && m_Text.gameObject.activeSelf != lVisible)
        {
            m_Text.gameObject.SetActive(lVisible);
        }
    }

    public void SetOverlay(bool active)
    {
        if (m_Overlay != null && m_Overlay.gameObject.activeSelf != active)
        {
            m_Overlay.gameObject.SetActive(active);
        }
    }

    public void OnClick()
    {
        OnClickEvent.AttemptInvoke(this);
    }

    public void OnDoubleClick()
    {
        OnDoubleClickEvent.AttemptInvoke(this);
    }

    public void OnLongPressBegin()
    {
        OnLongPressBeginEvent.AttemptInvoke(this);
    }

    public void OnLongPressEnd()
    {
        OnLongPressEndEvent.AttemptInvoke(this);
    }

    void OnBecameInvisible()
    {
        // Unity message; clears the selection border once the object is no longer visible.
        SetBorderVisibility(false);
    }
}

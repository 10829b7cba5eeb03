/*
 * Scroller cell that shows one shop item: thumbnail, name, owned or exclusive banner and an
 * optional gender icon, and passes clicks and long presses to the caller's callbacks together with
 * the item. The id overload fetches the item asynchronously and hands it to the item overload
 * through InitialiseItem. The item overload releases any thumbnail lock held for the previous
 * item, hides the cell when there is no item, no thumbnail or no image, and otherwise requests the
 * thumbnail with this cell as lock owner. LoadThumbnailCallback shows the texture only if it
 * belongs to the item currently held. The lock is released again on re-initialise, on destroy or
 * through UnloadThumbnail.
 */
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;

public class GARRAREXShopItem : EnhancedScrollerCellView
{
    /// <summary>
    /// Default thumbnail size; a size passed to Initialise replaces it and stays in use for later
    /// calls that pass none.
    /// </summary>
    [SerializeField] private ShopItem.ThumbnailSize     m_Size = ShopItem.ThumbnailSize.REGULAR;
    
    [SerializeField] private GARRAREXImage                  m_ImgItem = null;
    [SerializeField] private GARRAREXTextMeshProUGUI        m_TxtName = null;

    [Header("Banners")]
    [SerializeField] private GameObject OwnedItemBanner = null;
    [SerializeField] private GameObject ExclusiveItemBanner = null;

    [Header("Gender")]
    [SerializeField] private GARRAREXImage m_ImgGender = null;
    [SerializeField] private bool m_ShowGender = false;
    [SerializeField] private Sprite m_FemaleSprite = null;
    
    private Action< ShopItem > OnClickAction = null;
    private Action< ShopItem > OnLongPressBeginAction = null;
    private Action< ShopItem > OnLongPressHeldAction = null;
    private Action< ShopItem > OnLongPressEndAction = null;

    private ShopItem m_ShopItem = null;
    /// <summary>
    /// Kept only so InitialiseItem can name the id in its warnings.
    /// </summary>
    private string   m_ShopId   = null;

    private void OnDestroy()
    {
        // Releases the thumbnail lock when the cell is destroyed.
        UnloadThumbnail();
    }

    public void Initialise( string id, Action<ShopItem> clickAction, ShopItem.ThumbnailSize? size = null )
    {
        // An empty id hides the cell and leaves the previous item and callbacks as they were.
        if( string.IsNullOrEmpty( id ) )
        {
            gameObject.SetActive( false );
            return;
        }

        m_ShopId = id;
        // Stored before the lookup because InitialiseItem passes it on to the item overload.
        OnClickAction = clickAction;
        
        m_Size = size ?? m_Size;
        // InitialiseItem runs when the lookup finishes.
        GARRAREX.Services.Shop.GetItemAsync(id, InitialiseItem);
    }

    private void InitialiseItem( Future<ShopItem> future )
    {
        // A failed lookup and a null result both log the same warning and hide the cell.
        if (future.IsSuccess == false)
        {
            LogService.LogWarning("Warning: GARRAREXShopItem: item {0} does not exist in the database", m_ShopId);
            gameObject.SetActive(false);
            return;
        }

        ShopItem item = future.Get();

        if (item != null)
        {
            Initialise(item, OnClickAction, m_Size);
        }
        else
        {
            LogService.LogWarning("Warning: GARRAREXShopItem: item {0} does not exist in the database", m_ShopId);
            gameObject.SetActive(false);
        }
    }

    public void Initialise( ShopItem item, Action<ShopItem> clickAction = null, ShopItem.ThumbnailSize? size = null )
    {
        // Releases the lock for the previous item before m_ShopItem is replaced, because
        // UnloadThumbnail only checks the current item.
        UnloadThumbnail();

        // On this early return m_ShopItem still holds the previous item.
        if ( item == null || item.HasThumbnail == false || m_ImgItem == null )
        {
            gameObject.SetActive( false );
            return;
        }
        
        m_ShopItem = item;
        OnClickAction = clickAction;
        
        m_Size = size ?? m_Size;
        // The image stays hidden until LoadThumbnailCallback supplies the new texture, so the
        // previous texture is not shown meanwhile.
        m_ImgItem.enabled = false;
        LoadThumbnail();

        SetItemName();

        if (ExclusiveItemBanner != null)
        {
            // The exclusive banner shows only on unowned items, so an owned exclusive item shows
            // just the owned banner.
            ExclusiveItemBanner.SetActive( !m_ShopItem.IsOwned && m_ShopItem.IsExclusive );
        }

        if (OwnedItemBanner != null)
        {
            OwnedItemBanner.SetActive( m_ShopItem.IsOwned );
        }

        // m_ImgGender is only used when m_ShowGender is set.
        if (m_ShowGender)
        {
            switch (m_ShopItem.Gender)
            {
                case ShopItem.eGender.FEMALE:   
                    m_ImgGender.overrideSprite = m_FemaleSprite;
                    m_ImgGender.gameObject.SetActive(true);
                break;

                case ShopItem.eGender.MALE:
                    // A null override brings back the image's own sprite, while values other than
                    // FEMALE and MALE hide the icon.
                    m_ImgGender.overrideSprite = null;
                    m_ImgGender.gameObject.SetActive(true);
                    break;

                default:                   
                    m_ImgGender.gameObject.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Kept apart from Initialise, which does not clear these, so they stay set when the cell is
    /// reused.
    /// </summary>
    public void SetLongPress( Action<ShopItem> longPressBegin, Action<ShopItem> longPressHeld, Action<ShopItem> longPressEnd )
    {
        OnLongPressBeginAction = longPressBegin;
        OnLongPressHeldAction = longPressHeld;
        OnLongPressEndAction = longPressEnd;
    }

    private void SetItemName()
    {
        if (m_TxtName == null)
        {
            return;
        }

        m_TxtName.text = m_ShopItem.Name;
    }

    private void LoadThumbnail()
    {
        // This cell is the lock owner, which is what IsLockedBy checks in UnloadThumbnail.
        m_ShopItem.GetThumbnail( this, LoadThumbnailCallback, m_Size );
    }

    public void UnloadThumbnail()
    {
        if (m_ShopItem != null && m_ShopItem.IsLockedBy(this))
        {
            m_ShopItem.ReleaseThumbnailLock( this );
        }
    }

    private void LoadThumbnailCallback( IThumbnailItem item )
    {
        // Results for an item other than the one now held are dropped, for example when the cell
        // was re-initialised before the load finished.
        if (item != null && m_ShopItem.Equals( item ))
        {
            m_ImgItem.enabled = true;
            m_ImgItem.SetTexture(item.Thumbnail);
        }
    }

    public void OnButtonPressed()
    {
        // Passes the current item, which is null if no item was ever accepted.
        OnClickAction.AttemptInvoke( m_ShopItem );
    }

    public void OnLongPressBegin()
    {
        OnLongPressBeginAction.AttemptInvoke( m_ShopItem );
    }

    public void OnLongPressHeld()
    {
        OnLongPressHeldAction.AttemptInvoke( m_ShopItem );
    }

    public void OnLongPressEnd()
    {
        OnLongPressEndAction.AttemptInvoke( m_ShopItem );
    }
}

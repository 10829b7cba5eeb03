/*
 * Shows an outfit on the profile widget: the owner's name, the outfit name, a model loaded from a
 * config, and a second scroller that lists the outfit's items. Item cells are recorded as the item
 * scroller handles them, the same way the base class records its main cells, so callers can look
 * them up by name. The buttons only forward to Action fields.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using TMPro;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Panels;
using static GARRAREX.WebService.WebServices;
using Brivator;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Panel that controls the outfit info of the profile widget.
/// </summary>
public class Panel_ProfileInfoOutfits : Panel_ProfileInfoBase
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUsername;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtOutfitName;

    [SerializeField] private LKWDUIModel m_ModelAvakin;

    [SerializeField] private GARRAREXButton m_BtnFavourite;
    [SerializeField] private GARRAREXButton m_BtnBuy;

    [SerializeField] private GARRAREXImage m_ImgFavourite;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFavourite;
    [SerializeField] private Sprite m_OverrideFavouriteSprite;

    [SerializeField] private GameObject m_ItemPanel;
    [SerializeField] private GARRAREXEnhancedScroller m_ItemScroller;
    public Action<EnhancedScrollerCellView, int> ItemCellHandling;

    public Action OnInspectPressed;
    public Action OnFavouritePressed;
    public Action OnBuyPresssed;
    public Action OnGiftPressed;

    /// <summary>
    /// Every distinct item cell view the item scroller has handled; it is never pruned.
    /// </summary>
    private List<EnhancedScrollerCellView> m_ItemCells = new List<EnhancedScrollerCellView>();

    public void Initialise(bool isForMe, string username, string processedUsername = null)
    {
        // When isForMe is true only Favourite shows; otherwise only Buy shows.
        m_BtnBuy.gameObject.SetActive(!isForMe);
        m_BtnFavourite.gameObject.SetActive(isForMe);

        // A processed username is shown with the raw name passed alongside it; without one, the
        // raw name is set as plain text.
        if (processedUsername != null)
        {
            m_TxtUsername.SetProcessedText(processedUsername, null, false, username);
        }
        else
        {
            m_TxtUsername.text = username;
        }
    }

    public void UpdateOutfitName(string name)
    {
        m_TxtOutfitName.text = name;
    }

    public void UpdateModel(AvakinConfig config)
    {
        m_ModelAvakin.LoadAvakin(config, "Outfit", true);
    }


    public void UpdateFavouriteButton(bool state)
    {
        m_ImgFavourite.overrideSprite = state ? m_OverrideFavouriteSprite : null;
        // These labels are fixed English strings, not localised text.
        m_TxtFavourite.text = state ? "Un-Favourite" : "Favourite";
    }

    public void ReloadItems(List<iEnhancedScrollerCellInformation> data, int index = 0)
    {
        // Shows the item panel again in case HideInspect closed it, then hooks the handler before
        // Reload so new cells are recorded; an index of 0 skips the jump.
        m_ItemPanel.SetActive(true);

        m_ItemScroller.CellHandling = OnItemCellHandled;
        m_ItemScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);

        m_ItemScroller.Reload(data.Count);
        if (index > 0) m_ItemScroller.JumpToData(index);
    }

    private void OnItemCellHandled(EnhancedScrollerCellView cell, int index)
    {
        if (!m_ItemCells.Contains(cell)) m_ItemCells.Add(cell);

        ItemCellHandling.AttemptInvoke(cell, index);
    }

    public EnhancedScrollerCellView GetItemCell(string id)
    {
        // Only cells active in the hierarchy match; returns null otherwise.
        return m_ItemCells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
    }

    public T GetTypedItemCell<T>(string id) where T : EnhancedScrollerCellView
    {
        var cell = m_ItemCells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
        // Returns null when nothing matches or when the match is not a T.
        return cell != null ? cell as T : null;
    }

    public void HideInspect()
    {
        // Hides only the item panel; the recorded item cells are kept.
        m_ItemPanel.SetActive(false);
    }

    #region On Click functions

    public void OnBtnInspect()
    {
        OnInspectPressed.AttemptInvoke();
    }

    public void OnBtnFavourite()
    {
        OnFavouritePressed.AttemptInvoke();
    }

    public void OnBtnBuy()
    {
        OnBuyPresssed.AttemptInvoke();
    }

    public void OnBtnGift()
    {
        OnGiftPressed.AttemptInvoke();
    }
    #endregion
}

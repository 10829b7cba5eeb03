/*
 * View for a scrolling list of build machines. Initialise must run before Refresh, because it
 * creates the cell list and routes the scroller's cell handling through CellHandling. Each time
 * the scroller fills a cell, OnCellCreated receives the cell and its index to populate it, and the
 * cell is remembered so GetCell can later find the one showing a given machine. The other methods
 * update display pieces, such as token balances, the loading spinner, the empty-list text, the
 * advert state and the next-token timer. Info and back presses go to callbacks set by the owner.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
public class Panel_BuildMachine : Panel
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNoItem;
    [SerializeField] private GARRAREXImage m_ImgLoading;
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField] private GARRAREXCost m_BoostBalance;
    [SerializeField] private GARRAREXCost m_BoostSuperBalance;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNextToken;
    public Sprite IconIdle;
    public Sprite IconLock;
    public Sprite IconShop;
    public Sprite IconVideo;
    public Sprite CrownIcon;
    public Sprite CoinIcon;
    public Sprite GemIcon;
    public Sprite NormalBoostTokenIcon;
    public Sprite SuperBoostTokenIcon;

    [Header("Advert")]
    [SerializeField] private GARRAREXShine m_AdvertButtonShine;
    [SerializeField] private Adverts.AdvertButton m_AdvertButton;
    public Adverts.AdvertButton AdvertButton => m_AdvertButton;
    [SerializeField] private GARRAREXTextMeshProUGUI m_AdvertText;
    
    private List<BuildMachineCell> m_Cells;
    public override ePanelLocation PanelLocation
    {
        get { return ePanelLocation.All; }
    }
    
    public Action<BuildMachineCell, int>OnCellCreated;
    
    public Action OnInfoPressed;
    public Action OnBackPressed;
    
    public void Initialise()
    {
        m_Cells = new List<BuildMachineCell>();
        m_Scroller.CellHandling = CellHandling;
    }

    public void Refresh(int count)
    {
        m_Scroller.Reload(count);
        // Vertical scrolling is enabled only for three or more cells; with two or fewer the list
        // stays fixed.
        m_Scroller.ScrollRect.vertical = count > 2;
    }

    public void UpdateBoostTokens(int boost, int super)
    {
        m_BoostBalance.SetValue(boost);
        m_BoostSuperBalance.SetValue(super);
    }

    public void SetAdvertButtonShine(bool enable)
    {
        if (m_AdvertButtonShine.gameObject.activeSelf != enable)
            m_AdvertButtonShine.gameObject.SetActive(enable);
    }
    
    public void SetAdvertNotAvailable()
    {
        m_AdvertText.text = LocalisationKeys.AdsNotAvailable.Localise();
    }

    public void UpdateNextTokenTimer(bool enabled, string message = "")
    {
        if (m_TxtNextToken.gameObject.activeSelf != enabled)
            m_TxtNextToken.gameObject.SetActive(enabled);

        // Text is written only if the label ends up active in the hierarchy, so a hidden timer or
        // hidden parent leaves the old text. The message replaces the <TIME> token of the
        // localised string.
        if (m_TxtNextToken.gameObject.activeInHierarchy)
            m_TxtNextToken.text = LocalisationKeys.BuildNextToken.LocaliseWithReplacement("<TIME>", message);
    }

    public void SetLoading(bool loading)
    {
        // Acting only on a change keeps repeated SetLoading(true) calls from stacking extra
        // rotation tweens. The spinner turns a full -360 degrees per second and loops until DOKill
        // stops it.
        if (m_ImgLoading.gameObject.activeSelf != loading)
        {
            m_ImgLoading.gameObject.SetActive(loading);

            if (loading)
                m_ImgLoading.rectTransform.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            else
                m_ImgLoading.rectTransform.DOKill();
        }
    }

    public void SetNoItem(bool state)
    {
        if (m_TxtNoItem.gameObject.activeSelf != state)
            m_TxtNoItem.gameObject.SetActive(state);
    }

    public Sprite GetCostSprite(ShopItem.Types.eCostType costType)
    {
        switch (costType)
        {
            case ShopItem.Types.eCostType.Coins:
                return CoinIcon;
            case ShopItem.Types.eCostType.Crowns:
                return CrownIcon;
            case ShopItem.Types.eCostType.Gems:
                return GemIcon;
            default:
                return null;
        }
    }

    private void CellHandling(EnhancedScrollerCellView cell, int index)
    {
        var bCell = cell as BuildMachineCell;

        // OnCellCreated is invoked directly, so it must be assigned before the first Refresh. A
        // cell the scroller reuses is added to m_Cells only once.
        OnCellCreated(bCell, index);

        if (!m_Cells.Contains(bCell))
        {
            m_Cells.Add(bCell);
        }
    }

    public BuildMachineCell GetCell(BuildMachine machine)
    {
        // Returns the first remembered cell whose Machine equals the argument, or null if none
        // matches; a reused cell matches whatever machine it was last given.
        return m_Cells.Find(c => c.Machine == machine);
    }

    public void OnBtnInfo()
    {
        OnInfoPressed.AttemptInvoke();
    }

    public void OnBtnBack()
    {
        OnBackPressed.AttemptInvoke();
    }
}
}

/*
 * Shows a scrolling list panel with title, description and count texts, an option list and a
 * create button, and hands the setup of each cell to the OnCellCreated callback. Initialise must
 * run first so the scroller routes cell creation through CellHandling and the create button
 * reaches OnCreateAction. Reload and ReloadKeepPosition give the data to the scroller, set the
 * right padding for the scroll bar, then reload with the item count.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Groups;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_GroupPending : Panel
{
    //===== CONSTANTS ==============================
    
    private const int ScrollBarVisibleCount = 6;
    /// <summary>
    /// Right padding in pixels kept for the scroll bar once the list holds ScrollBarVisibleCount
    /// items or more.
    /// </summary>
    private const int ScrollBarOffsetWith = 40;
    private const int ScrollBarOffsetWithout = 0;
    
    //===== FIELDS ==============================

    [Header("Scroller")] 
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField] private EmptyScrollerState m_EmptyScroller;
    
    [Header("Top Bar")] 
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;

    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtCount;

    [Header("Left Bar")] 
    [SerializeField] private GroupOptionList m_OptionList;

    [SerializeField] private GroupOptionButton m_BtnCreate;

    [Header("Sprite Collection")] 
    [SerializeField] private SpriteCollection m_SpriteCollection;

    //===== ACTIONS ==============================
    
    public Action OnBackAction;
    public Action OnCreateAction;
    public Action<EnhancedScrollerCellView, int> OnCellCreated;
    
    // PROPERTIES
    //===================================
    
    public GroupOptionList OptionList
    {
        get { return m_OptionList; }
    }
    
    public RectTransform CreateRect
    {
        // The component is looked up on every access rather than cached.
        get { return m_BtnCreate.GetComponent<RectTransform>(); }
    }
    
    //===== UTILITY ==============================

    public void Initialise()
    {
        m_Scroller.CellHandling = CellHandling; 
        m_BtnCreate.SetPressAction(OnCreatePressed);
    }
    
    public void SetTitle(string title, string description)
    {
        m_TxtTitle.text = title;
        m_TxtDescription.text = description;
    }

    public void SetCount(string count)
    {
        m_TxtCount.text = count;
    }
    
    public void SetEmptyLimitMessage(string message, string sprite)
    {
        m_EmptyScroller.SetText(message);
        // The sprite argument is a name that is resolved through the serialized sprite collection.
        m_EmptyScroller.SetSprite(m_SpriteCollection.GetSprite(sprite));
    }
    
    public async UniTask Reload(List<iEnhancedScrollerCellInformation> data, bool instant)
    {
        // The data is stored in the scroll data before the reload, so the reload sees the new
        // cells.
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        HandleScrollBar(data.Count);

        if (!instant)
        {
            // Unless instant is set, the reload waits two frames at PreLateUpdate.
            await UniTask.DelayFrame(2, PlayerLoopTiming.PreLateUpdate);
        }
        
        m_Scroller.Reload(data.Count);
    }

    public void ReloadKeepPosition(List<iEnhancedScrollerCellInformation> data)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        HandleScrollBar(data.Count);
        
        // Same as Reload but keeps the current scroll position, with no frame delay.
        m_Scroller.ReloadKeepPosition(data.Count);
    }

    public async UniTask ScrollerJumpToData(int index)
    {
        // Waits the same two frames as a non-instant Reload, then jumps to the item with true
        // passed to JumpToData.
        await UniTask.DelayFrame(2, PlayerLoopTiming.PreLateUpdate);
        m_Scroller.JumpToData(index, true);
    }
    
    private void CellHandling(EnhancedScrollerCellView cell, int index)
    {
        // OnCellCreated must be assigned before the scroller creates cells, because it is invoked
        // without a null check.
        OnCellCreated.Invoke(cell, index);
    }
    
    private void HandleScrollBar(int count)
    {
        // For example, 5 items give 0 padding, while 6 or more give 40.
        m_Scroller.EnhancedScrollerComponent.padding.right = count >= ScrollBarVisibleCount ? ScrollBarOffsetWith : ScrollBarOffsetWithout;
    }
    
    //===== BUTTON ACTIONS ==============================
    
    public void OnBackPressed()
    {
        OnBackAction.AttemptInvoke();
    }
    
    private void OnCreatePressed()
    {
        OnCreateAction.AttemptInvoke();
    }
}

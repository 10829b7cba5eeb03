/*
 * Shows the daily task panel, which has a scrolling task list and a segmented radial for overall
 * progress. Initialise sets the radial's segment count and hooks the scroller's cell callback.
 * Reload fills and rebuilds the list, and CellHandling records each distinct cell view so GetCell
 * can find active ones by GameObject name. UpdateMasterFill sets the progress text and fill, and
 * can also play a scale pulse. Button presses go out through OnMainRewardPressed and
 * OnClosePressed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class Panel_DailyTask : Panel
{
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField] private CanvasGroup m_ScrollFader;
    
    [SerializeField] private GARRAREXSegmentedRadial m_MainProgress;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtMainProgress;
    [SerializeField] private DailyTaskPopup m_Popup;

    [SerializeField] private Sprite m_KeySprite;

    public RectTransform m_Panel;
    
    public Action<DailyTaskCell, int> OnCellCreated;

    public Action OnMainRewardPressed;
    public Action OnClosePressed;

    /// <summary>
    /// Every distinct cell view the scroller has handed out, added by CellHandling.
    /// </summary>
    private List<DailyTaskCell> m_Cells = new List<DailyTaskCell>(8);

    /// <summary>
    /// The running pulse, kept so a new pulse can stop it first.
    /// </summary>
    private Sequence m_PulseSequence;

    public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

    public RectTransform MainProgressTransform => m_MainProgress.Rect;

    public DailyTaskPopup Popup => m_Popup;

    public Sprite KeySprite => m_KeySprite;

    protected override void OnBeforeShow(bool showAnimation)
    {
        // Before each show, the panel is placed 1024 units below its anchor.
        m_Panel.anchoredPosition = new Vector2(0f, -1024f);
    }

    public void Initialise(int segments)
    {
        m_MainProgress.Initialise(segments);
        
        m_Scroller.CellHandling = CellHandling;
    }

    /// <summary>
    /// Fades the task list to the alpha (0 hides it while the tasks are fetched again, 1 shows it)
    /// and calls onComplete when done. The list takes no touches while faded out.
    /// </summary>
    public void FadeScroller(float alpha, Action onComplete = null)
    {
        // Stops any running fade so two fades do not fight over the alpha. Touches are blocked as
        // soon as a fade to 0 starts, and allowed as soon as a fade above 0 starts.
        m_ScrollFader.DOKill();
        m_ScrollFader.blocksRaycasts = alpha > 0f;
        m_ScrollFader.DOFade(alpha, 0.25f).OnComplete(() => onComplete.AttemptInvoke());
    }

    public void Reload(List<iEnhancedScrollerCellInformation> data)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_Scroller.Reload(data.Count);
    }
    
    private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        var dailyTaskCell = cell as DailyTaskCell;
            
        OnCellCreated.AttemptInvoke(dailyTaskCell, index);
        
        // Reused views come back for other indices, so each is stored once.
        if (m_Cells.Contains(dailyTaskCell))
            return;
            
        m_Cells.Add(dailyTaskCell);
    }

    public T GetCell<T>(string id) where T : DailyTaskCell
    {
        // Only active views count, so a recycled view parked with the same name is skipped.
        DailyTaskCell cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
        return cell != null ? cell as T : default;
    }

    public void UpdateMasterFill(int current, int max, bool animate = false)
    {
        if (animate)
        {
            // A pulse still playing is killed and the scale is reset to 1, so a new pulse does not
            // start from a half-grown size.
            if (m_PulseSequence != null && m_PulseSequence.IsActive())
                m_PulseSequence.Kill();
            m_MainProgress.Rect.localScale = Vector3.one;
            
            Sequence sequence = DOTween.Sequence();
            m_PulseSequence = sequence;
            // The pulse grows to 1.15 over 0.25 s, then returns to 1 over 0.35 s.
            sequence.Append(m_MainProgress.Rect.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.25f).SetEase(Ease.InOutSine));
            sequence.Append(m_MainProgress.Rect.DOScale(Vector3.one, 0.35f).SetEase(Ease.InOutSine));
            sequence.Play();
        }

        // For example, 3 of 5 shows "3/5" and fills to 0.6; the float cast avoids integer division
        // giving 0. When max is 0 or less, the fill is set to 0 and the text keeps its old value.
        if (max > 0)
        {
            m_TxtMainProgress.text = current + "/" + max;
            m_MainProgress.UpdateFill((float)current / max);
        }
        else
        {
            m_MainProgress.UpdateFill(0f);
        }
    }

    public void OnBtnMainReward()
    {
        OnMainRewardPressed.AttemptInvoke();
    }

    public void OnBtnClose()
    {
        OnClosePressed.AttemptInvoke();
    }
}

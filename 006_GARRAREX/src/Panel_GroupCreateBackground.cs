/*
 * Shows a row of pips that mark the selected index, and fades the panel in when it is shown with
 * animation. SetCurrentIndex fades the previous pip to the disabled colour and animates the new
 * one in. Each of these uses its own DOTween sequence, which is killed before it is rebuilt.
 * Initialise registers a back delegate that invokes OnExitAction, and OnDestroy kills every tween
 * and deregisters that delegate.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Panel_GroupCreateBackground : Panel
{
    private const string TweenCanvasGroupId = "TweenCanvasGroup";
    
    [SerializeField] private List<GARRAREXImage> PipList;
    [SerializeField] private Color PipEnabledColour;
    [SerializeField] private Color PipDisabledColour;
    [SerializeField] private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// A value of -1 means no pip is selected yet, so the first SetCurrentIndex only animates in.
    /// </summary>
    private int CurrentIndex { get; set; } = -1;
    private Sequence TweenIn;
    private Sequence TweenOut;
    
    public Action OnExitAction;

    public void Initialise()
    {
        ApplicationBackHandler.RegisterBackDelegate(gameObject, OnExitPressed);
    }
    
    protected override void OnBeforeShow(bool showAnimation)
    {
        base.OnBeforeShow(showAnimation);

        if (showAnimation)
        {
            m_CanvasGroup.alpha = 0f;
            // The fade is tagged with an id so OnDestroy can kill it, because no field holds it.
            m_CanvasGroup.DOFade(1f, 0.25f).SetId(TweenCanvasGroupId);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        TweenIn?.Kill();
        TweenOut?.Kill();
        DOTween.Kill(TweenCanvasGroupId);
        
        ApplicationBackHandler.DeregisterBackDelegate(gameObject);
    }

    public void SetCurrentIndex(int index)
    {
        if (CurrentIndex != -1)
        {
            // Animation logic here pass in last index
            AnimateOut(CurrentIndex);
        }
        
        CurrentIndex = index;
        // The index must be a valid PipList position, because the tween getters and setters index
        // the list with it.
        AnimationIn(CurrentIndex);
    }

    private void AnimateOut(int index)
    {
        TweenOut?.Kill();
        TweenOut = DOTween.Sequence();
        
        TweenOut.Append(
            DOTween.To(() => PipList[index].color, value => { PipList[index].color = value; }, PipDisabledColour, .25f)
        );
    }
    
    private void AnimationIn(int index)
    {
        TweenIn?.Kill();
        TweenIn = DOTween.Sequence();
        
        TweenIn.Append(
            DOTween.To(() => PipList[index].color, value => { PipList[index].color = value; }, PipEnabledColour, .5f)
        );
        
        // The pip shrinks to half scale over 0.1 s, then from 0.1 s grows back to full size over
        // 0.4 s with an overshoot. The pop therefore ends at 0.5 s, together with the 0.5 s colour
        // fade.
        TweenIn.Insert(0f,
            PipList[index].transform.DOScale(new Vector3(.5f, .5f, .5f), .1f)
        );
        
        TweenIn.Insert(0.1f,
            PipList[index].transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack)
        );
    }

    public void OnExitPressed()
    {
        OnExitAction.AttemptInvoke();
    }
}

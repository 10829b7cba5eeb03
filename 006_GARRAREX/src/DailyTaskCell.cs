/*
 * Drives one scroller row for a daily task, switching between an active view (title, description,
 * icons, reward slots, progress bar, claim and cancel buttons) and a claimed view (status image
 * plus a refresh countdown). Initialise fills the row from a TaskManager.Task and hands the
 * previously viewed progress to UpdateLastViewedProgress. That method either shows the bar or
 * enters the claim state, then starts DelayedAnimateUpdate to tween the bar from the viewed value
 * to the current one. UpdateValues redraws the row after a claim or cancel, and while the task is
 * inactive and m_CanTick is set, Update refreshes the countdown every frame. Button presses are
 * forwarded to OnClaimPressed or OnCancelPressed with the task id.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class DailyTaskCell : EnhancedScrollerCellView
{
    [Header("Cell States")] 
    [SerializeField] private GameObject m_Active;
    [SerializeField] private GameObject m_Claimed;

    [Header("Active: Components")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private GARRAREXImage m_ImgIcon;
    [SerializeField] private GARRAREXImage m_ImgSubIcon;

    [Space]
    [SerializeField] private GameObject m_Progress;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtProgress;
    [SerializeField] private GARRAREXSlider m_SliderProgress;
    [SerializeField] private GARRAREXImage m_SliderCap;
    
    [Space]
    [SerializeField] private GARRAREXButton m_BtnClaim;
    [SerializeField] private GARRAREXButton m_BtnCancel;
    [SerializeField] private RectTransform m_ClaimNotification;

    [Space]
    [SerializeField] private List<GARRAREXCost> m_Rewards;
    
    [Header("Claimed: Components")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRefreshTime;
    [SerializeField] private GARRAREXImage m_ImgComplete;
    [SerializeField] private GARRAREXImage m_ImgCancelled;
    [SerializeField] private GARRAREXImage m_ImgClock;

    /// <summary>
    /// Gates the per-frame countdown refresh in Update; UpdateValues clears it so the claimed or
    /// cancelled text stays visible until its fade sequence sets it back.
    /// </summary>
    private bool m_CanTick = true;
    
    /// <summary>
    /// Task shown by this cell; set by Initialise and read by every other method, so Initialise
    /// must run first.
    /// </summary>
    private TaskManager.Task m_Task;
    /// <summary>
    /// Sparkle effect on the slider cap while progress animates; kept so a second animation reuses
    /// it instead of spawning another, and destroyed when the sequence finishes.
    /// </summary>
    private GameObject m_SpawnedParticles;
    /// <summary>
    /// Running progress tween; Initialise kills it so a reused cell does not keep moving the slider
    /// toward the previous task's value.
    /// </summary>
    private Sequence m_ProgressSequence;

    public Transform BtnClaim => m_BtnClaim.transform;

    /// <summary>
    /// Raised by OnBtnClaim with the task id and this cell, so the listener can call back into the
    /// row, for example through ChangeButtonState.
    /// </summary>
    public Action<string, DailyTaskCell> OnClaimPressed;
    public Action<string, DailyTaskCell> OnCancelPressed;
    
    public void Initialise(TaskManager.Task task)
    {
        // Stops any progress tween left from the previous task before the row is refilled.
        m_ProgressSequence?.Kill();
        m_ProgressSequence = null;
        m_Task = task;

        // Claim, cancel and notification start hidden; UpdateLastViewedProgress or EnterClaimState
        // turn on the ones that apply.
        m_BtnClaim.gameObject.SetActive(false);
        m_BtnCancel.gameObject.SetActive(false);
        m_ClaimNotification.gameObject.SetActive(false);

        if (m_Task.Active)
        {
            m_Active.SetActive(true);
            m_Claimed.SetActive(false);
            
            // The animation starts from the last progress the player saw; if that is above current
            // progress (viewed 5, now 2) it starts from 0 so the bar never runs backwards.
            int lastProgress = m_Task.LastViewedProgress;
            if (lastProgress > m_Task.Progress)
            {
                lastProgress = 0;
            }
            
            m_TxtTitle.text = m_Task.Title;

            // Developer and debug clients get a suffix saying whether the task is client
            // authoritative or backend driven.
            if (Services.User.DeveloperAccount || Services.User.DebugClient)
            {
                m_TxtDescription.text = ZString.Concat(m_Task.Description, " ", m_Task.ClientAuthoritative ? "(Client)" : "(Backend)");    
            }
            else
            {
                m_TxtDescription.text = m_Task.Description;
            }
            
            m_ImgIcon.LoadImage(m_Task.ImagePath);
            m_ImgSubIcon.LoadImage(m_Task.SubImagePath);
            
            // counter is the next free reward slot: coins first, then XP, then the key every
            // active task grants. With coins 50 and XP 0, slot 0 gets coins, slot 1 the key, and
            // the rest are hidden; when both amounts are positive, m_Rewards needs at least three
            // entries.
            var counter = 0;
            if (m_Task.Rewards != null)
            {
                if (m_Task.Rewards.Coins > 0)
                {
                    m_Rewards[counter].Initialise(ShopItem.Types.eCostType.Coins, m_Task.Rewards.Coins);
                    counter++;
                }

                if (m_Task.Rewards.AvakinXp > 0)
                {
                    m_Rewards[counter].Initialise("local://Common/icon_XP-small", m_Task.Rewards.AvakinXp);
                    counter++;
                }
            }
            
            // The key reward is added whether or not Rewards is null.
            m_Rewards[counter].Initialise("local://DailyTask/Taskbox_key_32px", 1);
            counter++;

            // Hides slots left over from a previous use of this recycled cell.
            for (var i = 0; i < m_Rewards.Count; i++)
            {
                m_Rewards[i].gameObject.SetActive(i < counter);
            }
            
            UpdateLastViewedProgress(lastProgress);
        }
        else
        {
            // Claimed rows refresh their countdown every frame through Update.
            m_CanTick = true;
            
            m_Active.SetActive(false);
            m_Claimed.SetActive(true);
            
            m_ImgComplete.gameObject.SetActive(false);
            m_ImgCancelled.gameObject.SetActive(false);
            m_ImgClock.gameObject.SetActive(true);
            
            SetTimeRemaining();
        }
    }

    /// <summary>
    /// Shows the bar at lastProgress, or the claim state once it reaches Condition, then animates
    /// toward the real progress; does nothing for an inactive task. With Condition 10 and
    /// lastProgress 4 it shows 4/10 at 0.4, and if Progress is 10 the tween later runs to 1.0 and
    /// enters the claim state.
    /// </summary>
    public void UpdateLastViewedProgress(int lastProgress)
    {
        if (!m_Task.Active)
        {
            return;
        }
        
        // Reaching or passing the condition means the task is claimable. Anything else shows the bar
        // at the last viewed value.
        if (lastProgress < m_Task.Condition)
        {
            m_Progress.SetActive(true);
            m_TxtProgress.text = lastProgress + "/" + m_Task.Condition;
            m_SliderProgress.value = (float) lastProgress / m_Task.Condition;

            // Cancel is offered only while the task cannot be claimed, and only if TaskManager
            // allows cancelling.
            if (!m_Task.CanClaim)
            {
                m_BtnCancel.gameObject.SetActive(TaskManager.AllowCancelTasks);
                m_BtnCancel.interactable = TaskManager.AllowCancelTasks;
            }
        }
        else
        {
            EnterClaimState();
        }
        
        DelayedAnimateUpdate(lastProgress);

    }

    /// <summary>
    /// Waits 1s, tweens the slider to Progress/Condition over 0.6s, updates the text, waits 0.5s,
    /// then removes the particles and enters the claim state if the condition is met. Returns early
    /// when there is nothing to animate.
    /// </summary>
    private void DelayedAnimateUpdate(int lastProgress)
    {
        if (!m_Task.Active || lastProgress == m_Task.Progress)
        {
            return;
        }
        
        // Reuses particles still held from an earlier animation.
        if (m_SpawnedParticles == null)
        {
            m_SpawnedParticles = ParticleManager.Spawn("ProgressParticle", "DailyTasks/PFXSparkle", m_SliderCap.transform);    
        }
        
        // Snaps to the starting value so the tween runs from the last viewed progress.
        m_SliderProgress.value = (float) lastProgress / m_Task.Condition;

        m_ProgressSequence = DOTween.Sequence();
        m_ProgressSequence.AppendInterval(1.0f);
        
        // We want to show the actual progress, not capped at claim, so update text after tween
        m_ProgressSequence.Append(m_SliderProgress.DOValue((float) m_Task.Progress / m_Task.Condition, 0.6f).SetEase(Ease.OutCubic));
        m_ProgressSequence.AppendCallback(() =>
        {
            m_TxtProgress.text = m_Task.Progress + "/" + m_Task.Condition;
        });
        m_ProgressSequence.AppendInterval(0.5f);

        m_ProgressSequence.AppendCallback(() =>
        {
            // Clears both the manager's entry under the name used at spawn and the spawned object
            // itself.
            ParticleManager.Remove("ProgressParticle");
                    
            if (m_SpawnedParticles != null)
            {
                Destroy(m_SpawnedParticles);
            }

            m_SpawnedParticles = null;

            m_TxtProgress.text = m_Task.Progress + "/" + m_Task.Condition;

            // The claim state follows once progress reaches or passes the condition.
            if (m_Task.Progress >= m_Task.Condition)
            {
                EnterClaimState();
            }
        });
                
        // Clears the field once the sequence ends, so the next Initialise has nothing left to
        // kill.
        m_ProgressSequence.OnComplete(() =>
        {
            m_ProgressSequence = null;
        });
                
        m_ProgressSequence.Play();
    }

    /// <summary>
    /// Redraws the row after a claim or cancel, with completed choosing the status image and text.
    /// For an inactive task it shows the result for 3s and fades it out over 1s. At 4s it swaps in
    /// the clock and countdown, fades them in over 1s and turns ticking back on.
    /// </summary>
    public void UpdateValues(bool completed)
    {
        // Keeps Update from overwriting the result text while the sequence runs.
        m_CanTick = false;
        
        m_BtnClaim.gameObject.SetActive(false);
        m_ClaimNotification.gameObject.SetActive(false);

        if (m_Task.Active)
        {
            int lastProgress = m_Task.LastViewedProgress;
            
            if (lastProgress != m_Task.Condition)
            {
                m_Progress.SetActive(true);
                m_TxtProgress.text = lastProgress + "/" + m_Task.Condition;
                m_SliderProgress.value = (float) lastProgress / m_Task.Condition;
            }
            else
            {
                EnterClaimState();
            }
        }
        else
        {
            m_Active.SetActive(false);
            m_Claimed.SetActive(true);

            GARRAREXImage animImage;
            if (completed)
            {
                m_ImgComplete.gameObject.SetActive(true);
                m_ImgCancelled.gameObject.SetActive(false);
                m_TxtRefreshTime.text = LocalisationKeys.MyTask_TaskClaimed.Localise();
                animImage = m_ImgComplete;
            }
            else
            {
                m_ImgComplete.gameObject.SetActive(false);
                m_ImgCancelled.gameObject.SetActive(true);
                m_TxtRefreshTime.text = LocalisationKeys.MyTask_TaskCancelled.Localise();
                animImage = m_ImgCancelled;
            }

            m_ImgClock.gameObject.SetActive(false);

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(3);
            seq.Insert(3, animImage.DOFade(0, 1));
            seq.Insert(3, m_TxtRefreshTime.DOFade(0, 1));

            seq.InsertCallback(4, () =>
            {
                animImage.gameObject.SetActive(false);
                // The clock starts transparent so the fade inserted at 4s brings it in from zero.
                Color col = m_ImgClock.color;
                col.a = 0;
                m_ImgClock.color = col;
                m_ImgClock.gameObject.SetActive(true);

                SetTimeRemaining();
                m_CanTick = true;
            });

            seq.Insert(4, m_ImgClock.DOFade(1, 1));
            seq.Insert(4, m_TxtRefreshTime.DOFade(1, 1));

        }
    }

    /// <summary>
    /// Only inactive tasks with ticking enabled refresh their countdown here.
    /// </summary>
    public void Update()
    {
        if (!m_Task.Active && m_CanTick)
        {
            SetTimeRemaining();
        }
    }
    
    private void SetTimeRemaining()
    {
        // TimeRemaining is truncated to whole units before formatting.
        string time = GARRAREX.BuildMachineManager.GetTimeRemainingText((int) m_Task.TimeRemaining);
        m_TxtRefreshTime.text =
            LocalisationKeys.BuildTimeRemaining.LocaliseWithReplacement(LocalisationReplacements.TIME, time);
    }
    
    /// <summary>
    /// Hides the bar and cancel, shows claim, pops the notification from scale 0 to 1 with an
    /// overshooting ease, and makes the buttons interactable.
    /// </summary>
    private void EnterClaimState()
    {
        m_Progress.SetActive(false);
        m_BtnClaim.gameObject.SetActive(true);
        m_BtnCancel.gameObject.SetActive(false);

        m_ClaimNotification.localScale = Vector3.zero;
        m_ClaimNotification.gameObject.SetActive(true);

        m_ClaimNotification.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

        ChangeButtonState(true);
    }

    /// <summary>
    /// Sets claim and cancel interactability together.
    /// </summary>
    public void ChangeButtonState(bool state)
    {
        m_BtnClaim.interactable = state;
        m_BtnCancel.interactable = state;
    }

    #region BUTTONS
    
    public void OnBtnClaim()
    {
        // Ignores presses before Initialise has set a task.
        if (m_Task != null)
        {
            OnClaimPressed.AttemptInvoke(m_Task.Id, this);    
        }
    }

    public void OnBtnCancel()
    {
        // Logs and ignores the press when cancelling is turned off.
        if (!TaskManager.AllowCancelTasks)
        {
            LogService.LogError($"Error - Cancel Task functionality is not allowed");
            return;
        }
        
        if (m_Task != null)
        {
            OnCancelPressed.AttemptInvoke(m_Task.Id, this);
        }
    }
    
    #endregion //Buttons
}

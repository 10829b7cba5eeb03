/*
 * Side panel listing one spinner entry per animation path, with dividers between entries.
 * Initialise builds or reuses pooled spinners and dividers under the list holder, marks the entry
 * at startIndex as current and hides surplus pooled items. Pressing an entry moves the current
 * mark and reports its index through OnPressed. Show and hide slide the inner panel horizontally
 * with a sound.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.Services;

public class Panel_ShopAnimationBar : Panel
{
    [SerializeField] private GameObject m_AnimationSpinnerPrefab;

    [SerializeField] private GameObject m_ListDivider;
    [SerializeField] private RectTransform m_ParentPanel;
    [SerializeField] private RectTransform m_Panel;
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private RectTransform m_ListHolder;

    private List<ShopAnimSpinner> m_Spawned = new List<ShopAnimSpinner>();
    private List<GameObject> m_SpawnedDividers = new List<GameObject>();

    private ShopAnimSpinner m_Current;
    public Action<int> OnPressed;

    public override bool IsUnique { get { return false; } }
    
    public void Initialise(List<string> paths, GameObject obj, List<string> iconPaths, int startIndex)
    {
        // adjust alignment of animation panel for ipad
        if ((float)Screen.width / Screen.height < 1.4f)
            m_ParentPanel.anchoredPosition = new Vector2(-654f, m_ParentPanel.anchoredPosition.y);
        
        if (obj == null)
            return;

        Animation anim = obj.GetComponent<Animation>();

        // Scrolling is enabled only for more than five entries.
        m_ScrollRect.enabled = paths.Count > 5;

        for (int i = 0; i < paths.Count; i++)
        {
            ShopAnimSpinner sh = null;
            // Spinners are pooled: a new one is created only when the list is longer than any
            // before, and existing ones are reused by index.
            if (i >= m_Spawned.Count)
            {
                sh = SpawnPrefab<ShopAnimSpinner>(m_AnimationSpinnerPrefab);
                m_Spawned.Add(sh);
            }
            else
                sh = m_Spawned[i];

            // There is one divider fewer than there are entries, so none is made after the last;
            // on a first build each divider is instantiated right after its spinner, so they
            // alternate in the holder.
            if (i >= m_SpawnedDividers.Count && i != paths.Count - 1)
            {
                GameObject div = GameObject.Instantiate<GameObject>(m_ListDivider, m_ListHolder);
                m_SpawnedDividers.Add(div);
            }

            string icon = null;
            if (iconPaths != null && i < iconPaths.Count)
                icon = iconPaths[i];

            // A missing Animation component is passed as null along with a true flag, and an entry
            // with no icon path gets a null icon.
            sh.Initialise(i, paths[i], anim, icon, anim == null);
            sh.OnPressed = OnSpinnerPressed;

            // If startIndex matches no entry, every spinner is marked inactive and m_Current keeps
            // its previous value.
            if (i == startIndex)
            {
                m_Current = sh;
                sh.SetActive(true);
            }
            else
            {
                sh.SetActive(false);
            }
        }

        // Pooled items beyond the current list are hidden rather than destroyed.
        for (int i = 0; i < m_Spawned.Count; i++)
        {
            m_Spawned[i].gameObject.SetActive(i < paths.Count);
        }

        for (int i = 0; i < m_SpawnedDividers.Count; i++)
        {
            m_SpawnedDividers[i].SetActive(i < paths.Count - 1);
        }
    }

    // hide animation panel contents also
    public void SetAllSpawnedActive(bool isActive)
    {
        // Applies to every pooled spinner and divider, including those Initialise hid for a
        // shorter list.
        for (int i = 0; i < m_Spawned.Count; i++)
        {
            m_Spawned[i].gameObject.SetActive(isActive);
        }

        for (int i = 0; i < m_SpawnedDividers.Count; i++)
        {
            m_SpawnedDividers[i].SetActive(isActive);
        }
    }
    
    protected override void OnTweenShow(Action finishedCallback)
    {
        // Show slides the panel from x = 100 to -100 over 0.25 seconds, and hide runs the reverse;
        // the callback runs when the tween completes.
        m_Panel.anchoredPosition = new Vector2(100, 0);
        GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
        m_Panel.DOAnchorPosX(-100, 0.25f).OnComplete(() =>
        {
            finishedCallback();
        });
    }

    protected override void OnTweenHide(Action finishedCallback)
    {
        m_Panel.anchoredPosition = new Vector2(-100, 0);
        GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
        m_Panel.DOAnchorPosX(100, 0.25f).OnComplete(() =>
        {
            finishedCallback();
        });
    }

    private T SpawnPrefab<T>(GameObject prefab)
    {
        GameObject go = GameObject.Instantiate<GameObject>(prefab, m_ListHolder);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        // Scale is reset to one after parenting; the result is null if the prefab lacks a T
        // component.
        return go.GetComponent<T>();
    }

    private void OnSpinnerPressed(int index)
    {
        // index equals the spinner's position in m_Spawned because Initialise passes i; m_Current
        // must already have been set by Initialise.
        m_Current.SetActive(false);
        m_Current = m_Spawned[index];
        m_Current.SetActive(true);

        OnPressed.AttemptInvoke(index);
    }
}

/*
 * Abstract base for snapshot panels. Subclasses hide and restore their UI around a capture through
 * BeforeCaptureShot and AfterCaptureShot, while this class steps through a list of post-process
 * filters, shows the current filter's name and raises OnCameraUpdate on each step.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Snapshot;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public abstract class Panel_PhotoSnapshot_Base : Panel
{
    public Action OnClosePressed;
    public Action OnCameraUpdate;

    [Header("UI (Filter)")]
    [SerializeField] private GameObject m_UIFilters = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFilter = null;

    protected List<CaptureSnapshot.eCameraPostProcessFX> m_FilterList;
    protected int m_FilterIndex;

    /// <summary>
    /// Falls back to PPFX_0 when there are no filters; the index is not checked against the list
    /// here.
    /// </summary>
    public CaptureSnapshot.eCameraPostProcessFX CurrentFilter
    {
        get
        {
            if (m_FilterList != null && m_FilterList.Count > 0)
                return m_FilterList[m_FilterIndex];

            return CaptureSnapshot.eCameraPostProcessFX.PPFX_0;
        }
    }

    public abstract void BeforeCaptureShot();

    public abstract void AfterCaptureShot(Texture2D texture);

    public string SnapshotTitle { get; protected set; }

    /// <summary>
    /// The filter controls are hidden when the list is null or empty; m_FilterIndex is kept as it
    /// was.
    /// </summary>
    public virtual void SetupFilters(List<CaptureSnapshot.eCameraPostProcessFX> filterList)
    {
        m_FilterList = filterList;

        if (m_FilterList != null && m_FilterList.Count > 0)
        {
            m_UIFilters.gameObject.SetActive(true);
            SetFilterName();
        }
        else
        {
            m_UIFilters.gameObject.SetActive(false);
        }
    }

    public void SetCurrentFilterIndex(int index)
    {
        m_FilterIndex = index;
        SetFilterName();
    }

    protected void SetFilterName()
    {
        m_TxtFilter.text = CaptureSnapshot.GetFilterName(CurrentFilter);
    }

    public void OnBtnClosePressed()
    {
        OnClosePressed.AttemptInvoke();
    }

    /// <summary>
    /// Wraps at both ends: with 3 filters, right from index 2 gives 0 and left from 0 gives 2.
    /// Needs a non-null list, since Count is read.
    /// </summary>
    public void OnBtnFilterPressed(bool left)
    {
        m_FilterIndex = left ? m_FilterIndex - 1 : m_FilterIndex + 1;

        if (m_FilterIndex >= m_FilterList.Count)
            m_FilterIndex = 0;

        if (m_FilterIndex < 0)
            m_FilterIndex = m_FilterList.Count - 1;

        SetFilterName();

        OnCameraUpdate.AttemptInvoke();
    }
}

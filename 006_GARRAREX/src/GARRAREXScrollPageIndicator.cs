/*
 * Shows one dot per page under a scroll list and marks the current page by swapping dot sprites.
 * Setup must run first: it stores the paging data, looks up the selected and default sprites, sets
 * up a centred horizontal layout and hides the template dot. SetCount then clones the template
 * until there are enough dots. SetIndicator puts the previously marked dot back to the default
 * sprite and gives the dot at the requested index the selected sprite.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Manages the display of dots at the bottom of a GARRAREXScroll list</summary>
public class GARRAREXScrollPageIndicator : MonoBehaviour
{
    /// <summary>
    /// Dots in creation order, so a dot's position in this list is the index SetIndicator takes.
    /// </summary>
    private readonly List< GARRAREXImage > m_AllIndicators = new List< GARRAREXImage >();

    /// <summary>
    /// Kept so the next SetIndicator call can restore this dot's default sprite.
    /// </summary>
    private GARRAREXImage  m_CurrentlySelected = null;
    private Sprite     m_Selected          = null;
    private Sprite     m_Deselected        = null;

    private Homebrew.Elements.PagingData m_PagingData;

    private HorizontalLayoutGroup m_LayoutGroup;

    public void Setup(Homebrew.Elements.PagingData pagingData)
    {
        m_PagingData = pagingData;
        m_Selected = GARRAREX.Services.UIManager.GetSprite(m_PagingData.SelectedImage);
        m_Deselected = GARRAREX.Services.UIManager.GetSprite(m_PagingData.DefaultImage);

        // Dots are centred with 5 units between them, and childControlWidth false leaves each
        // dot's width as the template has it.
        m_LayoutGroup = gameObject.AddOrGetComponent< HorizontalLayoutGroup >();
        m_LayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        m_LayoutGroup.childControlWidth = false;
        m_LayoutGroup.spacing = 5.0f;
        // The template stays hidden so it is not laid out as an extra dot; each clone is switched
        // on in SetCount.
        m_PagingData.TemplateIndicator.gameObject.SetActive(false);
    }

    public void SetCount( int entryCount )
    {
        if (entryCount != m_AllIndicators.Count)
        {
            // Starts at the current count, so only missing dots are made: with 3 dots and
            // entryCount 5, dots 3 and 4 are cloned. A smaller count creates nothing and removes
            // nothing.
            for (int i = m_AllIndicators.Count; i < entryCount; ++i)
            {
                GARRAREXImage result = GameObject.Instantiate(m_PagingData.TemplateIndicator);
                result.transform.SetParent(transform);
                result.gameObject.SetActive(true);
                // Scale is reset after reparenting so each dot keeps the template's local size
                // under this layout.
                result.transform.localScale = Vector3.one;
                m_AllIndicators.Add(result);
            }
        }
    }

    public void SetIndicator( int dataIndex )
    {
        if (m_CurrentlySelected)
        {
            m_CurrentlySelected.sprite = m_Deselected;
        }

        // An index past the last dot leaves no dot selected, but m_CurrentlySelected still points
        // at the old, now deselected dot.
        if (m_AllIndicators.Count > dataIndex)
        {
            m_CurrentlySelected = m_AllIndicators[dataIndex];
            if (m_CurrentlySelected)
            {
                m_CurrentlySelected.sprite = m_Selected;
            }
        }
    }
}

/*
 * Scroller cell that shows a dance category's title and icon and reports its data index when
 * tapped. Initialise copies the index, picks the icon from m_Icons by sprite name matching
 * IconKey, and sets the tutorial tag.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Tutorial;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DanceItemPickerCellView_Category : EnhancedScrollerCellView
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_Txt;
    [SerializeField] private Image m_ImgSprite;
    [SerializeField] private GARRAREXButton m_Btn;
    [SerializeField] private TutorialTag m_Tag;

    [SerializeField] private List<Sprite> m_Icons;

    private int m_Index;
    
    public Action<int> m_OnPressed;
    
    public void Initialise(DanceItemPickerCellData_Category data)
    {
        name = data.CellName;
        m_Index = data.DataIndex;
        m_Btn.interactable = true;
        m_Txt.text = data.CellText;
        // With no match catsprite is null, which hides the icon image.
        Sprite catsprite = m_Icons.Find(i => { return i.name == data.IconKey; });
        m_ImgSprite.gameObject.SetActive(catsprite != null);
        m_ImgSprite.overrideSprite = catsprite;
        m_Tag.SetTag(data.TagKey);
    }

    public void OnBtnPressed()
    {
        m_OnPressed.AttemptInvoke(m_Index);
    }
}

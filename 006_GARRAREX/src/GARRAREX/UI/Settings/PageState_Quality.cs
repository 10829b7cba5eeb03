/*
 * Lists the three quality levels as checkmark cells, using each array index as the level number
 * and checking the one equal to LifeSettings.QualityLevel. A tap is first offered to
 * EvleNo.UltraQuality.HandleQuality. If that declines it, the level is parsed from the cell key
 * and applied, and the list is rebuilt.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.UI.Settings
{
    public class PageState_Quality : PageState_Scroller
    {
        private readonly string[] qualityLevels =
        {
            "SettingsQualityLow",
            "SettingsQualityMedium",
            "SettingsQualityHigh"
        };

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            for (int i = 0; i < qualityLevels.Length; i++)
            {
                m_ScrollerCellDataList.Add(QualitySelectionData(qualityLevels[i], i));
            }


            // The extra handling is attached after the three base cells have been built.
            EvleNo.UltraQuality.AttachQuality(this);
        }

        private ScrollerCellData_Checkmark QualitySelectionData(string qualityKey, int level)
        {
            // Key "QualitySettings_2" maps back to level 2, the High entry, in CellCallback.
            return new ScrollerCellData_Checkmark($"QualitySettings_{level}", qualityKey,
                level == LifeSettings.QualityLevel);
        }

        protected override void CellCallback(string cellKey)
        {
            if(EvleNo.UltraQuality.HandleQuality(this, cellKey))
                return;

            // Keys must be the prefix followed by an integer, or int.Parse throws.
            ChangeQuality(int.Parse(cellKey.Replace("QualitySettings_", string.Empty)));
        }

        private void ChangeQuality(int level)
        {
            // Selecting the level already in use does nothing. Otherwise the reload rebuilds the
            // checkmarks against LifeSettings.QualityLevel.
            if (LifeSettings.QualityLevel != level)
            {
                Services.QualitySettingsController.SetLevel(level);
                ReloadAndUpdateView();
            }
        }
    }
}

/*
 * Offers one checkmark cell per DisplayMode value, each labelled from m_ScreenModeLocaKeys and
 * checked when it equals LifeSettings.DisplayMode. The cell key is the prefix plus the enum name.
 * A tap parses that name back, applies the mode at once and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using Norravik.Graphics;
using ZString = Cysharp.Text.ZString;

namespace GARRAREX.UI.Settings
{
    public class PageState_ScreenMode : PageState_Scroller
    {
        private const string ModePrefix = "ScreenMode_";
        private readonly Dictionary<QualitySettingsController.DisplayMode, string> m_ScreenModeLocaKeys;

        public PageState_ScreenMode()
        {
            // Every DisplayMode value needs an entry here. LoadCellData looks up each value with
            // the indexer, which throws KeyNotFoundException on a missing key.
            m_ScreenModeLocaKeys = new Dictionary<QualitySettingsController.DisplayMode, string>
            {
                { QualitySettingsController.DisplayMode.Windowed, "SettingsDisplayWindowed" },
                {
                    QualitySettingsController.DisplayMode.FullScreenWindow,
                    "SettingsDisplayFullscreen"
                },
            };
        }

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();

            foreach (QualitySettingsController.DisplayMode mode in Enum.GetValues(typeof(QualitySettingsController.DisplayMode)))
            {
                m_ScrollerCellDataList.Add(ScreenModeData(m_ScreenModeLocaKeys[mode], mode));
            }
        }

        private ScrollerCellData_Checkmark ScreenModeData(string modeKey, QualitySettingsController.DisplayMode level)
        {
            var levelStr = level.ToString();
            return new ScrollerCellData_Checkmark(ZString.Format("{0}{1}", ModePrefix, levelStr),
                modeKey, level == LifeSettings.DisplayMode);
        }

        protected override void CellCallback(string cellKey)
        {
            // For example, "ScreenMode_Windowed" parses to Windowed. A key whose remainder is not
            // a mode name is ignored.
            if (Enum.TryParse(cellKey.Replace(ModePrefix, string.Empty), out QualitySettingsController.DisplayMode mode))
            {
                ChangeMode(mode);
            }
        }

        private void ChangeMode(QualitySettingsController.DisplayMode level)
        {
            // There is no same-value check, so picking the current mode sets it again and reloads.
            Services.QualitySettingsController.SetDisplayMode(level);
            ReloadAndUpdateView();
        }
    }
}

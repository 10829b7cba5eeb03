/*
 * Lets the player pick a display resolution and applies it only when the page is left.
 * LoadCellData keeps the resolutions whose refresh rate is within one of the current screen's
 * rate, and records the one in use as both original and selected. Tapping a cell just moves the
 * checkmark and SelectedResolution. OnExit applies the selection if its width or height differs
 * from the original and its width, height and refresh rate are all positive. Cell keys carry the
 * index into m_FilteredResolutions, which stays aligned with the cell list because both are filled
 * in the same order.
 */
using System;
using System.Collections.Generic;
using ZString = Cysharp.Text.ZString;
using Valmetix;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageState_Resolution : PageState_Scroller
    {
        /// <summary>
        /// Rebuilt on each LoadCellData. Its indices match both the cell indices and the numbers in
        /// the cell keys.
        /// </summary>
        private readonly List<Resolution> m_FilteredResolutions = new List<Resolution>();
        private Resolution OriginalResolution { get; set; }
        private Resolution SelectedResolution { get; set; }
        private int CurrentIndex  { get; set; }

        protected override void OnExit()
        {
            base.OnExit();
            // Only width and height are compared, so choosing an entry of the same size with
            // another refresh rate applies nothing.
            if (!IsResolutionMatched(OriginalResolution, SelectedResolution))
            {
                LogService.Log("Resolution changed");
                
                Resolution selectedResolution = SelectedResolution;
                if(selectedResolution.width > 0 && selectedResolution.height > 0 && selectedResolution.refreshRate > 0) //most probable cause of corruption is setting a blank resolution, so block it
                    Services.QualitySettingsController.SetDisplayResolutionImmediate(SelectedResolution);
                else
                    DebugAssert.Message("Resolution is not valid, cannot apply it.");
            }
        }

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            SetupFilterResolutions();

            for (int i = 0; i < m_FilteredResolutions.Count; i++)
            {
                m_ScrollerCellDataList.Add(ResolutionSelectionData(m_FilteredResolutions[i], i));
            }
        }

        private void SetupFilterResolutions()
        {
            m_FilteredResolutions.Clear();
            var refreshRate = Screen.currentResolution.refreshRate;
            var resolutions = DisplayResolutions.List();
            foreach (var r in resolutions)
            {
                var isRefreshRateValid = IsRefreshRateMatched(r, refreshRate);
                if (isRefreshRateValid)
                {
                    m_FilteredResolutions.Add(r);

                    // If several filtered entries count as current, the last one becomes the
                    // original. If none do, both properties keep the default Resolution, whose
                    // fields are zero.
                    if (Services.QualitySettingsController.IsCurrentResolution(r))
                    {
                        OriginalResolution = r;
                        SelectedResolution = OriginalResolution;
                    }
                }
            }
        }

        protected override void CellCallback(string cellKey)
        {
            // Key "ResolutionSettings_3" selects m_FilteredResolutions[3].
            ChangeResolution(int.Parse(cellKey.Replace("ResolutionSettings_", string.Empty)));
        }

        private ScrollerCellData_Checkmark ResolutionSelectionData(Resolution resolution, int index)
        {
            bool isCurrent = Services.QualitySettingsController.IsCurrentResolution(resolution);

            if (isCurrent)
            {
                // CurrentIndex records which cell holds the checkmark, so ChangeResolution can
                // clear it.
                CurrentIndex = index;
            }
            
            string resolutionKey = resolution.ToString();
            
            return new ScrollerCellData_Checkmark(GetCellKey(index), resolutionKey, isCurrent, "", false);
        }
        
        private void ChangeResolution(int index)
        {
            // Compares with the pending selection, not the resolution actually in use. Only the
            // checkmarks and SelectedResolution change here.
            if (!m_FilteredResolutions[index].Equals(SelectedResolution))
            {
                UpdateCellValue(CurrentIndex, false);
                UpdateCellValue(index, true);
                CurrentIndex = index;
                SelectedResolution = m_FilteredResolutions[index];
            }
        }

        private static bool IsRefreshRateMatched(Resolution resolution, int refreshRate)
        {
            // With a current rate of 60, entries at 59, 60 and 61 pass, while 58 and 62 do not.
            if (resolution.refreshRate == refreshRate)
                return true;

            if (resolution.refreshRate + 1 == refreshRate)
                return true;

            if (resolution.refreshRate - 1 == refreshRate)
                return true;

            return false;
        }

        private static string GetCellKey(int index)
        {
            return ZString.Format("ResolutionSettings_{0}", index);
        }

        private static bool IsResolutionMatched(Resolution resolution, Resolution targetResolution)
        {
            return resolution.width == targetResolution.width
                   && resolution.height == targetResolution.height;
        }

        private void UpdateCellValue(int index, bool value)
        {
            var cellData = m_ScrollerCellDataList[index] as ScrollerCellData_Checkmark;
            // The null-conditional calls skip a cell that is not a checkmark cell and a cell view
            // the view does not return.
            cellData?.SetValue(value);
            
            var cellView = m_View.GetCellViewByKey(GetCellKey(index));
            cellView?.UpdateValue(value);
        }
    }
}

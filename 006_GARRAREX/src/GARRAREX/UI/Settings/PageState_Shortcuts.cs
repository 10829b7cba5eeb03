/*
 * Settings page for keyboard shortcuts. The list holds a show-prompts toggle, a reset button, and
 * one key-select cell for each prompt type that has a library prompt not marked hidden. Pressing a
 * key-select cell puts the page into capture mode for that cell with button prompts disabled.
 * While capturing, ActiveUpdate runs each frame: it cancels on a left click or scroll and
 * otherwise takes the first accepted key pressed. Capture ends through StopChangingKey, which
 * clears the captured cell and re-enables prompts.
 */
using System;
using System.Collections.Generic;
using ZString = Cysharp.Text.ZString;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageState_Shortcuts : PageState_Scroller
    {
        private readonly Dictionary<PromptManager.PromptType, ScrollerCellData_KeySelect> m_KeySelectCellData = new Dictionary<PromptManager.PromptType, ScrollerCellData_KeySelect>();
        private ScrollerCellView_KeySelect m_CurrentlyChangingKey = null;

        private string GetCellKeyForKey(PromptManager.PromptType key)
        {
            // A prompt type named X gives the key "Controls_KeySelect_X".
            return ("Controls_KeySelect_" + key);
        }

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>
            {
                new ScrollerCellData_Toggle("Controls_ShowPrompts", "ShowButtonPrompts", LifeSettings.ButtonPromptsOn),
                new ScrollerCellData_PushButton("Controls_ResetShortcuts", "ResetShortcuts", "Reset"),
            };

            foreach (PromptManager.PromptType prompt in Enum.GetValues(typeof(PromptManager.PromptType)))
            {
                LibraryPrompt libraryPrompt = Services.PromptManager.GetPrompt(prompt);
                // Prompt types without a library prompt, or whose name key is the hidden title,
                // get no cell.
                if (libraryPrompt == null)
                    continue;

                if (libraryPrompt.NameKey == PromptManager.HiddenPromptTitle)
                    continue;

                ScrollerCellData_KeySelect promptCellData = new ScrollerCellData_KeySelect(
                     GetCellKeyForKey(prompt),
                    libraryPrompt.NameKey,
                    prompt);

                m_KeySelectCellData[prompt] = promptCellData;
                m_ScrollerCellDataList.Add(promptCellData);
            }
        }

        protected override void CellCallback(string cellKey)
        {
            if (cellKey == "Controls_ResetShortcuts")
            {
                // Only OK resets all shortcuts, because Cancel passes null.
                PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, string.Empty,
                    Brivator.Localisation.GetText("ConfirmResetPromptShortcuts"), () => { Services.PromptManager.ResetAll(); }, null);
            }
        }

        protected override void CellCallback(string cellKey, bool value)
        {
            if (cellKey == "Controls_ShowPrompts")
            {
                // The manager's state is flipped from its own Showing flag rather than set from
                // value. The value is then stored on the cell's data.
                Services.PromptManager.ShowButtonPrompts(!Services.PromptManager.Showing);
                UpdateScrollerCellData("Controls_ShowPrompts", value);
            }
        }

        protected override void OnKeyPressed(string cellKey, PromptManager.PromptType keyID)
        {
            ScrollerCellView cell = m_View.GetCellViewByKey(cellKey);
            // Ignores keys whose cell view is missing or is not a key-select cell.
            if (cell == null || !(cell is ScrollerCellView_KeySelect))
                return;

            ScrollerCellView_KeySelect keySelectCell = cell as ScrollerCellView_KeySelect;
            if (keySelectCell != null)
            {
                if (m_CurrentlyChangingKey != null)
                {
                    // Starting a new capture first ends the previous one, so at most one cell
                    // captures at a time.
                    StopChangingKey();
                }

                // A read-only prompt starts no capture, though any earlier capture has already
                // been stopped.
                if (!Services.PromptManager.IsPromptReadOnly(keySelectCell.PromptType))
                {
                    m_CurrentlyChangingKey = keySelectCell;
                    Services.PromptManager.DisableButtonPrompts(this);
                    m_CurrentlyChangingKey.StartKeyChange();
                }
            }
        }

        private void StopChangingKey()
        {
            // Clearing the field ends capture for ActiveUpdate. Re-enabling with this page as
            // owner matches the DisableButtonPrompts call made when capture began.
            m_CurrentlyChangingKey.StopKeyChange();
            m_CurrentlyChangingKey = null;
            Services.PromptManager.EnableButtonPrompts(this);
        }

        protected override void ActiveUpdate()
        {
            // Nothing is done unless a key-select cell is capturing.
            if (m_CurrentlyChangingKey == null)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0) ||
                Input.mouseScrollDelta.y != 0) //check for mouse buttons and scroll movement
            {
                StopChangingKey();
                return;
            }

            // Check possible keys
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                // Every KeyCode value is scanned each frame. A key counts only if the manager
                // accepts it for prompts and it went down this frame, and the break stops at the
                // first such key.
                if (Services.PromptManager.IsValidKeyForPrompt(key) &&
                    Services.PromptManager.CanKeyBeUsedForPrompt(key) &&
                    Input.GetKeyDown(key))
                {
                    // Check for prompts already using this key
                    bool keyInUse = Services.PromptManager.IsKeyInUseByOtherPrompts(key, m_CurrentlyChangingKey.PromptType);
                    if(keyInUse)
                    {
                        // A key already bound to another prompt is not assigned. An
                        // auto-dismissing error popup is shown instead, and capture still ends
                        // below.
                        PopupData errorPopup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, Brivator.Localisation.GetText("Error"), Brivator.Localisation.GetText("KeyInUse"));
                        errorPopup.VisualStyle = PopupData.Style.eTheme.AuraForge;
                        errorPopup.AutoDismiss = true;
                        errorPopup.PreferedWidth = 700f;
                        errorPopup.PreferedHeight = 350f;
                        PopupController.Show(errorPopup);
                    }
                    else
                    {
                        Services.PromptManager.SetShortcut(m_CurrentlyChangingKey.PromptType, key);
                    }

                    StopChangingKey();
                    break;
                }
            } 
        }

        private void UpdateScrollerCellData(string cellKey, bool value)
        {
            // Searches the page's own list, not m_Data, and updates the first cell with that key.
            var cellData = m_ScrollerCellDataList.Find(x => x.CellKey == cellKey);
            if (cellData != null)
            {
                cellData.SetValue(value);
            }
            else
            {
                LogService.LogWarning("Cell data with key " + cellKey + " not found in ScrollerCellDataList.");
            }
        }
    }
}

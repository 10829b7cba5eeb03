/*
 * Settings row showing one input prompt's name and bound key. Initialize runs only when the prompt
 * manager has a prompt for the row's PromptType, then subscribes to prompt updates so the shown
 * key follows later changes; OnDestroy removes that subscription. Pressing reports the row key and
 * prompt type, and StartKeyChange and StopKeyChange tint the button red and back, the latter also
 * refreshing the display.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    [ExecuteInEditMode]
    public class ScrollerCellView_KeySelect : ScrollerCellView
    {
        [SerializeField] protected GARRAREXButton m_Button;
        [SerializeField] private GARRAREXTextMeshProUGUI m_ValueText;
        [SerializeField] private GARRAREXImage m_ButtonImage;

        public Action<string, PromptManager.PromptType> OnPressedEvent;
        public PromptManager.PromptType PromptType { get; private set; }

        public override void Initialize(ScrollerCellData data)
        {
            var textData = data as ScrollerCellData_KeySelect;
            if (textData != null && Services.PromptManager.GetPrompt(textData.Value) != null)
            {
                PromptType = textData.Value;
                m_CellKey = textData.CellKey;
                UpdatePromptDisplay();

                base.Initialize(textData);
                // Removing before adding keeps a view initialized more than once from holding two
                // subscriptions and refreshing twice per update.
                Services.PromptManager.OnPromptsUpdated -= OnPromptsChanged;
                Services.PromptManager.OnPromptsUpdated += OnPromptsChanged;
            }
        }

        private void OnDestroy()
        {
            Services.PromptManager.OnPromptsUpdated -= OnPromptsChanged;
        }

        private void UpdatePromptDisplay()
        {
            var prompt = Services.PromptManager.GetPrompt(PromptType);
            if (prompt != null)
            {
                m_TxtTitle.LocalisationKey = prompt.NameKey;
                // The bound key is shown through its ToString form.
                m_ValueText.text = prompt.Key.ToString();
            }
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string, PromptManager.PromptType>;
        }

        // Delegate method to ensure compatibility with OnPromptsUpdated which is an Action type
        public void OnPromptsChanged()
        {
            UpdatePromptDisplay();
        }

        // Called via GARRAREXButton in the prefab
        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(CellKey, PromptType);
        }

        public void StartKeyChange()
        {
            m_ButtonImage.Color = Color.red;
        }

        public void StopKeyChange()
        {
            m_ButtonImage.Color = Color.white;
            UpdatePromptDisplay();
        }
    }
}

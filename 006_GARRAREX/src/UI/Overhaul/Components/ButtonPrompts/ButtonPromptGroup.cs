/*
 * Applies one display toggle to a serialized list of prompts through ButtonPrompt.Show, which only
 * switches each prompt's button object. Show returns early when the global prompt setting is off.
 * Enable, Disable and Hide act on every listed prompt regardless.
 */
using System.Collections.Generic;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;

namespace UI.Overhaul.Components.ButtonPrompts
{
    public class ButtonPromptGroup : MonoBehaviour
    {
        [SerializeField] private List<ButtonPrompt>  m_ButtonPrompts;

        public void Hide()
        {
            foreach (var prompt in m_ButtonPrompts)
            {
                prompt.Show(false);
            }
        }

        public void Show()
        {
            // Even without this check, ButtonPrompt.Show combines its argument with the same
            // setting.
            if (!LifeSettings.ButtonPromptsOn)
            {
                return;
            }
            
            foreach (var prompt in m_ButtonPrompts)
            {
                prompt.Show(true);
            }
        }

        public void Disable()
        {
            foreach (var prompt in m_ButtonPrompts)
            {
                prompt.Show(false);
            }
        }

        public void Enable()
        {
            foreach (var prompt in m_ButtonPrompts)
            {
                prompt.Show(true);
            }
        }
    }
}

/*
 * Row model for an account-link button. It adds button and title colours and a ButtonInteractable
 * flag kept apart from the base Interactable. All three are set once by the constructor, and
 * buttonInteractable defaults to true.
 */
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_ButtonAccountLink : ScrollerCellData
    {
        public Color ButtonColor { get; private set; }
        public Color TitleColor { get; private set; }
        public bool ButtonInteractable { get; private set; }

        public ScrollerCellData_ButtonAccountLink(string cellKey, string titleKey, Color buttonColor, Color titleColor, string iconKey, bool localiseTitle = true, bool buttonInteractable = true)
        : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            ButtonColor = buttonColor;
            TitleColor = titleColor;
            ButtonInteractable = buttonInteractable;
        }
    }
}

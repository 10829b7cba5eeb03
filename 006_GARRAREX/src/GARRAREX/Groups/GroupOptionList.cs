/*
 * Builds a vertical menu of option buttons from setup data and then addresses them by their
 * GameObject name. InitialiseButtons must run before the other methods, because it creates the
 * ButtonList they iterate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class GroupOptionList : MonoBehaviour
    {
        [Header("Menu Options")]
        [SerializeField]
        private GroupOptionButton m_ButtonPrefab;
        
        [SerializeField]
        private RectTransform m_ListRect;
        
        [Header("Sprites")]
        [SerializeField]
        private SpriteCollection m_Sprites;

        public List<GroupOptionButton> ButtonList { get; private set; }
        
        public void InitialiseButtons(List<GroupOptionButton.ButtonSetup> optionList)
        {
            ButtonList = new List<GroupOptionButton>(optionList.Count);
            
            foreach (var setup in optionList)
            {
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // list rect.
                var button = Instantiate(m_ButtonPrefab, m_ListRect, false);
                button.Initialise(setup, m_Sprites);
                ButtonList.Add(button);
            }
        }

        public void SetHighlight(string id)
        {
            foreach (var button in ButtonList)
            {
                // Only buttons whose name equals id are highlighted and all others are cleared, so
                // an unknown id clears every highlight.
                button.SetHighlight(button.name == id);
            }
        }

        public void SetCount(string id, int count)
        {
            // Only the first button with a matching name receives the count; any later duplicates
            // keep theirs.
            using (var enumerator = ButtonList.Where(button => button.name == id).GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    enumerator.Current.SetCount(count);
                }
            }
        }

        public void SetVisibility(string id, bool active)
        {
            // Unlike SetCount, this shows or hides every button that shares the name.
            var buttons = ButtonList.Where(groupOptionButton => groupOptionButton.name == id);
            foreach (var button in buttons)
            {
                if (active == true)
                {
                    button.Show();
                }
                else
                {
                    button.Hide();
                }
            }
        }
    }
}

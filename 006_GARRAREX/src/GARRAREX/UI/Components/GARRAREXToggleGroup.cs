/*
 * Keeps a set of toggle buttons mutually exclusive and shows the content object at the same list
 * index as the active button. Buttons come from Setup when it is called before Start; otherwise
 * they come from the serialized list, or from the direct children if that list is empty.
 * CheckButtons filters the buttons and hooks each click to RadioBehaviour, which turns the clicked
 * button on and the others off, and EnableButton mirrors each state onto m_Contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Components {
  [RequireComponent(typeof(RectTransform))]
  public class GARRAREXToggleGroup : MonoBehaviour {
    [SerializeField]
    bool m_AlwaysActive = true;
    [SerializeField]
    List<GARRAREXButton> m_Buttons;
    [SerializeField]
    List<GameObject> m_Contents;

    public int SelectedIDX => m_SelectedIDX;
    /// <summary>
    /// -1 means nothing is selected; CheckButtons sets it to the first button already toggled on,
    /// and each radio selection sets it after that.
    /// </summary>
    int m_SelectedIDX = -1;

    bool m_Setup;

    /// <summary>
    /// Skipped when Setup has already configured the group. With no serialized buttons, direct
    /// children are used, and children without an GARRAREXButton add null, which CheckButtons drops.
    /// </summary>
    void Start() {
      if (m_Setup) {
        return;
      }

      // The list is copied because CheckButtons clears m_Buttons before it reads its argument.
      List<GARRAREXButton> buttons = new List<GARRAREXButton>(m_Buttons);
      if (buttons.Count == 0) {
        foreach (Transform child in transform) {
          GARRAREXButton btn = child.GetComponent<GARRAREXButton>();
          buttons.Add(btn);
        }
      }

      CheckButtons(buttons);
    }

    public void Setup(IList<GARRAREXButton> buttons = null) {
      m_Setup = true;
      CheckButtons(buttons);
    }

    public void Select(int idx) {
      // Out-of-range indices are ignored, so with three buttons Select(3) does nothing.
      if (idx >= 0 && idx < m_Buttons.Count) {
        RadioBehaviour(m_Buttons[idx]);
      }
    }

    void CheckButtons(IList<GARRAREXButton> buttons) {
      if (m_Buttons == null) {
        m_Buttons = new List<GARRAREXButton>();
      }
      else {
        m_Buttons.Clear();
      }

      if (buttons == null || buttons.Count <= 0) {
        return;
      }

      foreach (GARRAREXButton button in buttons) {
        // Null, non-toggle and repeated buttons are skipped, so a button listed twice gets only
        // one listener. For A off, B on and C on, m_SelectedIDX becomes 1 if it was still -1.
        if (button != null && button.IsToggle && !m_Buttons.Contains(button)) {
          button.onClick.AddListener(() => {
            RadioBehaviour(button);
          });
          m_Buttons.Add(button);

          if (m_SelectedIDX == -1 && button.ToggleActive) {
            m_SelectedIDX = m_Buttons.Count - 1;
          }
        }
      }
    }

    void RadioBehaviour(GARRAREXButton selectedButton) {
      bool alwaysActiveBreak = true;
      for (int i = 0; i < m_Buttons.Count; i++) {
        if (m_Buttons[i].ToggleActive) {
          alwaysActiveBreak = false;
          break;
        }
      }

      // If there are no active toggles but this is always specified as needing one, skip the deselection
      if (m_AlwaysActive && alwaysActiveBreak) {
        // When no button is toggled on, the given button is turned back on and m_SelectedIDX keeps
        // its old value.
        selectedButton.SetToggle(true, true);
        return;
      }

      for (int i = 0; i < m_Buttons.Count; i++) {
        if (m_Buttons[i] == selectedButton) {
          m_SelectedIDX = i;
          EnableButton(i, true);
        }
        else {
          EnableButton(i, false);
        }
      }
    }

    void EnableButton(int index, bool status) {
      m_Buttons[index].SetToggle(status, true);
      if (index < m_Contents.Count) {
        m_Contents[index].SetActive(status);
      }
    }
  }
}

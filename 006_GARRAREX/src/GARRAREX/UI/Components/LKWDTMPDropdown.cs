/*
 * Registers the Canvas of each opened dropdown list with the nearest Panel above this dropdown,
 * and unregisters it before the list is destroyed. The Panel is looked up lazily and then cached;
 * if none is found, only the base class handles the list.
 */
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Components {
  public class LKWDTMPDropdown : TMPro.TMP_Dropdown {
    [SerializeField]
    Panel m_Panel;
    Panel Panel {
      get {
        if (m_Panel == null) {
          m_Panel = GetComponentInParent<Panel>();
        }

        return m_Panel;
      }
    }

    protected override GameObject CreateDropdownList(GameObject template) {
      GameObject dropdownTemplate = base.CreateDropdownList(template);
      if (Panel != null) {
        Panel.AddCanvas(dropdownTemplate.GetComponent<Canvas>());
      }

      return dropdownTemplate;
    }

    protected override void DestroyDropdownList(GameObject dropdownList) {
      if (Panel != null) {
        Panel.RemoveCanvas(dropdownList.GetComponent<Canvas>());
      }

      base.DestroyDropdownList(dropdownList);
    }
  }
}

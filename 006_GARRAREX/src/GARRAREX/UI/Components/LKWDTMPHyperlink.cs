/*
 * Opens the link under the pointer as a URL when this text is pressed. Start forces rich text and
 * raycast targeting on. The hit test uses the mouse position and the UI manager's canvas camera; a
 * result of -1 means no link was hit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.UI.Components {
  public class LKWDTMPHyperlink : MonoBehaviour, IPointerDownHandler {
    GARRAREXTextMeshProUGUI htmlText;

    void Start() {
      htmlText = GetComponent<GARRAREXTextMeshProUGUI>();
      htmlText.richText = true;
      htmlText.raycastTarget = true;
    }

    public void OnPointerDown(PointerEventData eventData) {
      int linkIndex = TMP_TextUtilities.FindIntersectingLink(htmlText, Input.mousePosition, Services.UIManager.Canvas.worldCamera);
      if (linkIndex != -1) {
        TMP_LinkInfo linkInfo = htmlText.textInfo.linkInfo[linkIndex];
        Application.OpenURL(linkInfo.GetLinkID());
      }
    }
  }
}

/*
 * On Awake, places an info button at a corner of the first child BaseElement, then opens the
 * configured link when that button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using UnityEngine.Serialization;

namespace GARRAREX.UI.Demo
{
    public class UIElementHolder : MonoBehaviour
    {
        [SerializeField] private GARRAREXButton infoButton;
        [SerializeField] private string documentationLink;

        private void Awake()
        {
            SetupInfoButton();
        }

        private void SetupInfoButton()
        {
            var rectTransform = transform.GetComponentInChildren<Elements.BaseElement>().transform
                .GetComponent<RectTransform>();

            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order,
            // so index 2 is the top-right corner.
            var pos = corners[2];

            var buttonSize = infoButton.GetComponent<RectTransform>().sizeDelta;
            // Shifts by half the button's sizeDelta so the button sits up and right of the corner
            // rather than centred on it.
            infoButton.transform.position = pos + new Vector3(buttonSize.x / 2, buttonSize.y / 2);
            infoButton.gameObject.SetActive(true);
        }

        public void OnInfoButtonClick()
        {
            Application.OpenURL(documentationLink);
        }
    }
}

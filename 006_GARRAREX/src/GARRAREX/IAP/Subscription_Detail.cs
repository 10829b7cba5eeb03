/*
 * Shows one detail row of a subscription card: the detail's text, struck through and drawn at half
 * opacity when disabled, with an icon loaded from its URL and tinted with its colour. The icon is
 * disposed when the object is destroyed.
 */
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace GARRAREX.IAP
{
    public class Subscription_Detail : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage m_Icon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text;
        [SerializeField] private CanvasGroup m_CanvasGroup;

        public void Initialise(OfferDetail detail)
        {
            m_Text.text = detail.Text;
            m_Text.fontStyle = detail.Disabled ? FontStyles.Strikethrough : FontStyles.Normal;
            m_CanvasGroup.alpha = detail.Disabled ? 0.5f : 1f;
            m_Icon.LoadImage(detail.IconURL, settings: new GARRAREXImage.ImageSettings());
            m_Icon.color = detail.IconColor;
        }

        public void OnDestroy()
        {
            m_Icon.Dispose();
        }
    }
}

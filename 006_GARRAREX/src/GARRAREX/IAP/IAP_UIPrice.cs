/*
 * Fills an offer's price label and purchase button from an IAPOffer. It writes the store's
 * localised price string and always hides the old-price label. Button text and interactability
 * follow the availability, and anything else leaves both unchanged. When purchase is blocked,
 * every child image is greyed out, and the original colours are stored so they can be restored
 * once the offer becomes purchasable.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.IAP
{
    public class IAP_UIPrice : MonoBehaviour
    {
        private const string BuyNow = "IAP_BuyNow";
        private const string ComingSoon = "IAP_ComingSoon";

        [Header("Button")]
        [SerializeField] private GARRAREXButton m_BtnPurchase;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtButton;
        [Header("Price")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtOldPrice;

        /// <summary>
        /// These two lists run in parallel by index. They are non-null only while the images are
        /// greyed, and they hold the colours the images had before greying.
        /// </summary>
        private List<GARRAREXImage> m_ImageList;
        private List<Color> m_ColorList;

        public void Setup(IAPOffer itemData)
        {
            // Without a store product there is no price to show, so the whole block is hidden.
            if (itemData?.ItemProduct == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            if (m_TxtPrice)
            {
                m_TxtPrice.text = itemData.ItemProduct.metadata.localizedPriceString;
            }
            
            SetButtonText(itemData.Availability);
            SetButtonInteractable(itemData.Availability);
            
            if (m_TxtOldPrice)
            {
                m_TxtOldPrice.gameObject.SetActive(false);
            }
        }

        private void SetButtonText(IAPOffer.eAvailability availability)
        {
            if (!m_TxtButton) return;

            // ComingSoon and LevelUp both show the coming-soon label. Any other availability value
            // keeps the current text.
            switch (availability)
            {
                case IAPOffer.eAvailability.ComingSoon:
                case IAPOffer.eAvailability.LevelUp:
                    m_TxtButton.text = LocalisationKeys.IapComingSoon.Localise();
                    break;
                case IAPOffer.eAvailability.Available:
                case IAPOffer.eAvailability.Expiring:
                    m_TxtButton.text = LocalisationKeys.IapBuyNow.Localise();
                    break;
                default:
                    return;
            }
        }

        private void SetButtonInteractable(IAPOffer.eAvailability availability)
        {
            if (!m_BtnPurchase) return;

            // This switch mirrors SetButtonText, so the button state and its label stay in step
            // for each availability value.
            switch (availability)
            {
                case IAPOffer.eAvailability.ComingSoon:
                case IAPOffer.eAvailability.LevelUp:
                    m_BtnPurchase.interactable = false;
                    DisableColor();
                    break;
                case IAPOffer.eAvailability.Available:
                case IAPOffer.eAvailability.Expiring:
                    m_BtnPurchase.interactable = true;
                    EnableColor();
                    break;
                default:
                    return;
            }
        }

        private void EnableColor()
        {
            // Restores only when colours were saved. Clearing the lists afterwards lets a later
            // DisableColor capture fresh originals.
            if (m_ImageList != null)
            {
                for (int i = 0; i < m_ImageList.Count; ++i)
                {
                    m_ImageList[i].color = m_ColorList[i];
                }

                m_ImageList = null;
                m_ColorList = null;
            }
        }

        private void DisableColor()
        {
            // Skipping when already greyed stops a second call from saving grey values as the
            // originals.
            if (m_ImageList != null) return;

            // By default this includes the component's own GameObject but skips inactive children,
            // so hidden images keep their colours.
            var images = transform.GetComponentsInChildren<GARRAREXImage>();

            if (images != null && images.Length > 0)
            {
                m_ImageList = new List<GARRAREXImage>(images);
                m_ColorList = new List<Color>(images.Length);

                for (int i = 0; i < m_ImageList.Count; ++i)
                {
                    m_ColorList.Add(m_ImageList[i].color);
                    m_ImageList[i].color = GreyColor(m_ColorList[i]);
                }
            }
        }

        private static Color GreyColor(Color original)
        {
            // A plain channel average with alpha forced to 1. For example, (0.9, 0.3, 0.0, 0.5)
            // becomes (0.4, 0.4, 0.4, 1).
            var grey = (original.r + original.g + original.b) / 3.0f;
            return new Color(grey, grey, grey, 1.0f);
        }
    }
}

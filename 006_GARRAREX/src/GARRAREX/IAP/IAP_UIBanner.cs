/*
 * Configures the highlight banner on an offer card from an IAPOffer. The banner is hidden while
 * the offer has time left, shows level-up text for LevelUp offers, and otherwise shows only for
 * special offers, picking one of two labels from the goody's AgeVerification value.
 */
using Cysharp.Text;
using GARRAREX.UI.Components;
using Brivator;
using UnityEngine;

namespace GARRAREX.IAP
{
    public class IAP_UIBanner : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_PopularTxt;

        public void Initialise(IAPOffer itemData)
        {
            // This check runs first, so a timed offer never shows the banner, even when it is
            // LevelUp or special.
            if (itemData.HasTimeLeft)
            {
                gameObject.SetActive(false);
                return;
            }

            if (itemData.Availability == IAPOffer.eAvailability.LevelUp)
            {
                gameObject.SetActive(true);
                m_PopularTxt.text = Localisation.GetText("IAP_LevelUp");
                return;
            }

            if (itemData.SpecialOffer)
            {
                gameObject.SetActive(true);

                // Any positive AgeVerification picks the best-value label; zero or negative picks
                // most-popular.
                if (itemData.Goody.AgeVerification > 0)
                {
                    m_PopularTxt.text = LocalisationKeys.IapBestValue.Localise();
                }
                else
                {
                    m_PopularTxt.text = LocalisationKeys.IapMostPopular.Localise();
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}

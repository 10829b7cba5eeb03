/*
 * Displays one currency amount with its icon and optional tint colours. SetPrimary takes the first
 * currency key of an offer's goody and shows its plain value. The list builder calls
 * SetDataViaDefinition or SetData to show "+value" rows. Any missing data hides the object instead
 * of showing empty fields.
 */
using Cysharp.Text;
using GARRAREX.UI.Components;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.IAP
{
    public class IAP_UICurrency : MonoBehaviour
    {
        [Header("Currency")]
        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtValue;
        [Header("Colourise")]
        [SerializeField] private GARRAREXImage m_ImgBackground;
        [SerializeField] private GARRAREXImage m_ImgInner;
        [SerializeField] private GARRAREXImage m_ImgFade;

        private void OnDestroy()
        {
            m_ImgIcon.Dispose(true, true, true, true, true, true);
        }

        /// <summary>
        /// Hides the object when the offer, its goody or its currency keys are missing. It also
        /// hides it when the first key has no wallet definition, and logs an error in that case.
        /// </summary>
        public void SetPrimary(IAPOffer itemData)
        {
            if (itemData?.Goody == null)
            {
                gameObject.SetActive(false);
                return;
            }

            var currencyKeys = itemData.Goody.CurrencyKeys;
            if (currencyKeys == null || currencyKeys.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            var primaryCurrency = Wallet.GetDefinition(currencyKeys[0]);

            if (primaryCurrency != null)
            {
                // Passes additional as false, so the primary amount has no leading "+".
                SetDataViaDefinition(itemData.Goody.GetValue(currencyKeys[0]), primaryCurrency, false);
            }
            else
            {
                LogService.LogError(ZString.Format("Error: IAP_UICurrency.Setup - currency definition:{0} not available", currencyKeys[0]));
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The icon stays disabled until LoadImageCallback reports the result, so a failed load
        /// never shows a stale or blank sprite.
        /// </summary>
        public void SetDataViaDefinition(int value, Wallet.CurrencyDefinition definition, bool additional)
        {
            gameObject.SetActive(true);
            m_ImgIcon.enabled = false;
            m_ImgIcon.LoadImage(definition.SmallIconPath, LoadImageCallback);
            SetValue(value, additional);
            SetColours(definition);
        }

        /// <summary>
        /// Leaves the prefab's own icon and colours as they are and, through SetValue's default,
        /// prefixes the number with "+".
        /// </summary>
        public void SetData(int value)
        {
            gameObject.SetActive(true);
            SetValue(value);
        }

        private void SetValue(int value, bool additional = true)
        {
            var valueText = Localisation.ConvertNumber(value);
            // The number is localised before the "+" is added, so 1500 becomes "+" followed by the
            // locale's own formatting of 1500.
            m_TxtValue.text = additional ? ZString.Format("+{0}", valueText) : valueText;
        }

        private void SetColours(Wallet.CurrencyDefinition definition)
        {
            // Only the background is checked, so prefabs without colour images skip tinting. The
            // inner and fade images must be assigned whenever the background is.
            if (m_ImgBackground == null) return;

            m_ImgBackground.color = definition.PrimaryColour;
            // Unity multiplies all four channels, alpha included, so a primary of (0.5, 0.2, 0.4,
            // 1) becomes (0.55, 0.22, 0.44, 1.1).
            m_ImgInner.color = definition.PrimaryColour * 1.1f;
            m_ImgFade.color = definition.SecondaryColour;
        }

        private void LoadImageCallback(bool success)
        {
            m_ImgIcon.enabled = success;
        }
    }
}

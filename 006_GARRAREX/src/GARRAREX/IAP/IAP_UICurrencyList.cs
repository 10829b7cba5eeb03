/*
 * Builds a row of currency entries for an offer by cloning one prefab per currency key. It then
 * shows the row only if it has any children. Keys are walked from last to first, and each clone is
 * moved to the front, so the final order matches the key order. Clear removes earlier clones, and
 * SetupNoAdvert can add a no-adverts entry at the end.
 */
using UnityEngine;

namespace GARRAREX.IAP
{
    public class IAP_UICurrencyList : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField] private IAP_UICurrency m_CrownPrefab;
        [SerializeField] private IAP_UICurrency m_CoinPrefab;
        [SerializeField] private IAP_UICurrency m_GemPrefab;
        [SerializeField] private IAP_UICurrency m_BoostPrefab;
        [SerializeField] private IAP_UICurrency m_PECPrefab;
        [SerializeField] private IAP_UINoAdverts m_NoAdsPrefab;
        [Header("Setup")]
        [SerializeField] private bool m_IgnorePrimary;

        public bool IgnorePrimary { get => m_IgnorePrimary; set => m_IgnorePrimary = value; }

        // cached
        private Transform m_CachedTransform;

        private void Awake()
        {
            // Clear relies on this cached transform, so Clear must not run before Awake.
            m_CachedTransform = transform;
        }

        public void Clear()
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            for (int i = 0; i < m_CachedTransform.childCount; ++i)
            {
                Destroy(m_CachedTransform.GetChild(i).gameObject);
            }
        }

        public void Setup(IAPOffer itemData)
        {
            if (itemData?.Goody == null)
            {
                gameObject.SetActive(false);
                return;
            }

            var currencyKeys = itemData.Goody.CurrencyKeys;

            // Reverse order plus SetAsFirstSibling keeps key order. For keys [coins, gems], gems
            // is added first, then coins goes in front of it, giving coins, gems.
            for (int i = currencyKeys.Count - 1; i >= 0; --i)
            {
                if (i == 0 && m_IgnorePrimary) continue;
                // Keys with no value in the goody produce no entry.
                if (!itemData.Goody.HasValue(currencyKeys[i])) continue;

                var value = itemData.Goody.GetValue(currencyKeys[i]);

                switch (currencyKeys[i])
                {
                    // Crowns, coins and gems use their prefab's built-in icon and skip the wallet
                    // definition.
                    case "crowns":
                        InstantiatePrefab(m_CrownPrefab, value);
                        break;
                    case "coins":
                        InstantiatePrefab(m_CoinPrefab, value);
                        break;
                    case "gems":
                        InstantiatePrefab(m_GemPrefab, value);
                        break;
                    case "bmachine_super":
                    case "bmachine_normal":
                        // No error is logged here. The definition overload silently skips a null
                        // definition or one without a small icon path.
                        var boostDefinition = Wallet.GetDefinition(currencyKeys[i]);
                        InstantiatePrefab(m_BoostPrefab, value, boostDefinition);
                        break;
                    default:
                        var pecDefinition = Wallet.GetDefinition(currencyKeys[i]);
                        if (pecDefinition != null)
                        {
                            InstantiatePrefab(m_PECPrefab, value, pecDefinition);
                        }
                        else
                        {
                            LogService.LogError("Error: IAP_UICurrencyList.Setup - currency definition:" + currencyKeys[i] + " not available");
                        }
                        break;
                }
            }

            // Every existing child counts, including a no-adverts entry or clones from an earlier
            // call that were not cleared, so the row can stay visible without any new currency.
            gameObject.SetActive(transform.childCount > 0);
        }

        public void SetupNoAdvert()
        {
            // The entry is added only when the IAPUpsellConfig value is found, show_on_popup is
            // true and ShowAdvertBanner returns true.
            if (Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.IAPUpsellConfig>("IAPUpsellConfig", out var scriptableObect)
                && scriptableObect.Upsell.Iap.show_on_popup && scriptableObect.ShowAdvertBanner())
            {
                var instance = Instantiate(m_NoAdsPrefab, transform);
                // Placed last, so it follows the currency entries even when it is added before
                // Setup.
                instance.transform.SetAsLastSibling();
                instance.Setup(true);
            }
        }

        private void InstantiatePrefab(IAP_UICurrency prefab, int value)
        {
            var instance = Instantiate(prefab, transform);
            instance.transform.SetAsFirstSibling();
            instance.SetData(value);
        }

        /// <summary>
        /// Passes additional as true, so the value shows with "+" and the definition's icon and
        /// colours.
        /// </summary>
        private void InstantiatePrefab(IAP_UICurrency prefab, int value, Wallet.CurrencyDefinition definition)
        {
            if (definition != null && !string.IsNullOrEmpty(definition.SmallIconPath))
            {
                var instance = Instantiate(prefab, transform);
                instance.transform.SetAsFirstSibling();
                instance.SetDataViaDefinition(value, definition, true);
            }
        }
    }
}

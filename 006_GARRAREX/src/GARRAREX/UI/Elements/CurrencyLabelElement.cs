/*
 * Shows an integer amount beside a currency icon, using a fixed preset icon and text colour for
 * each currency type. The setters store the value, type or icon and mark the element dirty.
 * UpdateElement then formats the number, applies the chosen text colour preset and, for a
 * non-custom type, loads the preset icon and, under the Currency text preset, the preset colour.
 * Setting an icon by URL switches the type to Custom, so later updates leave that icon in place.
 */
using Brivator;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Elements
{
    public class CurrencyLabelElement : BaseElement
    {
        #region Inspector

        [SerializeField] private HorizontalIconLabelElement m_IconLabel;

        [SerializeField] private eCurrencyType m_CurrencyType;
        [SerializeField] private eTextColorPreset m_TextColorPreset;

        [SerializeField] private int m_Value;

        public enum eCurrencyType
        {
            /// <summary>
            /// Custom means no preset applies, so UpdateElement leaves the icon as last set.
            /// </summary>
            Custom = -1,
            Coin,
            Gem,
            BoostToken,
            SuperBoostToken
        }
        public enum eTextColorPreset
        {
            /// <summary>
            /// Custom and Currency leave the label colour alone in the first switch. Currency takes
            /// effect only later, and only for a non-custom currency type.
            /// </summary>
            Custom = -1,
            White,
            Black,
            Currency
        }

        #endregion Inspector

        #region Methods

        public void SetCurrencyType(eCurrencyType type)
        {
            m_CurrencyType = type;
            SetDirty();
        }

        public void SetIcon(string url)
        {
            // Icons set this way are drawn white, while preset icons pass false. Switching the
            // type to Custom stops UpdateElement from replacing this icon.
            m_IconLabel.SetIcon(url, true);
            m_CurrencyType = eCurrencyType.Custom;
            SetDirty();
        }

        public void SetValue(int value)
        {
            m_Value = value;
            SetDirty();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            #region Text

            // Play mode uses the localised number formatter. In the editor, the "#,0" pattern
            // groups thousands using the current culture, so 1234567 becomes 1,234,567 under a
            // comma-separator culture and 0 stays 0.
            m_IconLabel.SetLabel( Application.isPlaying ? Localisation.ConvertNumber(m_Value) : m_Value.ToString("#,0") );

            // Only White and Black act here; any other preset keeps whatever colour the label
            // already has.
            switch (m_TextColorPreset)
            {
                case eTextColorPreset.White:
                    m_IconLabel.SetColor(Color.white);
                    break;
                case eTextColorPreset.Black:
                    m_IconLabel.SetColor(Color.black);
                    break;
            }

            #endregion Text

            #region Icon/Currency Colour

            // With a Custom type and the Currency text preset, neither branch sets a colour, so
            // the label keeps its previous one.
            if (m_CurrencyType != eCurrencyType.Custom)
            {
                Preset preset = GetPreset(m_CurrencyType);

                m_IconLabel.SetIcon(preset.IconUrl, false);

                if (m_TextColorPreset == eTextColorPreset.Currency)
                {
                    m_IconLabel.SetColor(preset.CurrencyTextColor);
                }
            }

            #endregion Icon/Currency Colour

            m_IconLabel.UpdateElement();
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            m_IconLabel.UpdateLayout();
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_IconLabel);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_IconLabel);
        }

        #region Preset Methods

        private struct Preset
        {
            public string IconUrl;
            public Color CurrencyTextColor;
        }
        
        /// <summary>
        /// The static presets are built once, when the class is first used. Each pairs an icon path
        /// with a currency text colour parsed by FromHexString.
        /// </summary>
        private static readonly Preset m_CoinPreset = new Preset
        {
            IconUrl = "local://Common/avakin_coin_icon_Large",
            CurrencyTextColor = "FFB800".FromHexString()
        };
        
        private static readonly Preset m_GemPreset = new Preset
        {
            IconUrl = "local://Common/gem_icon",
            CurrencyTextColor = "068AFF".FromHexString()
        };

        private static readonly Preset m_BoostTokenPreset = new Preset
        {
            IconUrl = "local://Common/boost_token",
            CurrencyTextColor = "F8E71C".FromHexString()
        };

        private static readonly Preset m_SuperBoostTokenPreset = new Preset
        {
            IconUrl = "local://Common/super_boost_token",
            CurrencyTextColor = "74FDF9".FromHexString()
        };

        private Preset GetPreset(eCurrencyType type)
        {
            switch (type)
            {
                case eCurrencyType.Coin:
                    return m_CoinPreset;
                case eCurrencyType.Gem:
                    return m_GemPreset;
                case eCurrencyType.BoostToken:
                    return m_BoostTokenPreset;
                case eCurrencyType.SuperBoostToken:
                    return m_SuperBoostTokenPreset;
                default:
                    // Reached only for values outside the four currencies, since the caller
                    // already filters out Custom. It yields a null icon path and the default
                    // colour (0,0,0,0).
                    return new Preset();
            }
        }

        #endregion Preset Methods

        #endregion Methods
    }
}

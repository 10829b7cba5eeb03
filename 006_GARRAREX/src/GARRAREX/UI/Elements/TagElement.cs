/*
 * Renders a small badge whose label and background come either from one of three built-in presets
 * or from values set directly in code. The serialized m_Preset picks the preset. UpdateElement
 * resolves it to a Preset struct and pushes text, text style, horizontal padding, colour and shape
 * into the label and background children. Calling SetText or SetBackgroundColor switches m_Preset
 * to None, which stops UpdateElement from overwriting the custom values.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Elements
{
    public class TagElement : BaseElement
    {
        /// <summary>
        /// Each preset bundles a localisation key, text style, label padding per side, background
        /// colour and shape. New and Sale differ only in key and colour.
        /// </summary>
        private Preset NewPreset = new Preset()
        {
            LabelLoca = "New",
            LabelStyle = TextStyleLibrary.eTextStyle.Caption2,
            LabelPadding = 24,
            BackgroundColor = ColorLibrary.New,
            BackgroundShape = BasicShapeElement.eShape.Rect
        };
        
        private Preset SalePreset = new Preset()
        {
            LabelLoca = "Sale",
            LabelStyle = TextStyleLibrary.eTextStyle.Caption2,
            LabelPadding = 24,
            BackgroundColor = ColorLibrary.Sale,
            BackgroundShape = BasicShapeElement.eShape.Rect
        };

        /// <summary>
        /// Its colour is parsed from a hex string rather than taken from ColorLibrary, and it uses
        /// a pill shape with 16 padding instead of the rectangular tags' 24.
        /// </summary>
        private Preset FeaturedPreset = new Preset
        {
            LabelLoca = "Featured",
            LabelStyle = TextStyleLibrary.eTextStyle.Caption3,
            LabelPadding = 16,
            BackgroundColor = "9013FE".FromHexString(),
            BackgroundShape = BasicShapeElement.eShape.Pill
        };
        
        [SerializeField] private RectTransform m_RTLabel;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLabel;
        [SerializeField] private BasicShapeElement m_Background;
        [SerializeField] private ePreset m_Preset;

        public void SetText(string text)
        {
            // Clearing the preset first lets the custom text survive later UpdateElement calls,
            // while the background keeps whatever colour it last had.
            m_Preset = ePreset.None;
            m_TxtLabel.text = text;
            SetDirty();
        }
        
        public void SetBackgroundColor(Color color)
        {
            m_Preset = ePreset.None;
            m_Background.SetColor(color);
            SetDirty();
        }
        
        public override void UpdateElement()
        {
            base.UpdateElement();
            if (m_Preset != ePreset.None)
            {
                var preset = GetPreset(m_Preset);
                // At play time the key is looked up through Brivator.Localisation. In the editor
                // the raw key is shown upper-cased, e.g. "Sale" becomes "SALE".
                UpdateLabel(Application.isPlaying ? Brivator.Localisation.GetText(preset.LabelLoca) : preset.LabelLoca.ToUpper(), preset.LabelStyle, preset.LabelPadding);
                UpdateBackground(preset.BackgroundColor, preset.BackgroundShape);
            }
        }

        private void UpdateLabel(string text, TextStyleLibrary.eTextStyle style, float padding)
        {
            m_TxtLabel.text = text;
            m_TxtLabel.SetTextStyle(style);
            // Padding insets the label rect equally from both sides, e.g. 24 on each side for New
            // and Sale.
            m_RTLabel.SetLeft(padding);
            m_RTLabel.SetRight(padding);
        }

        private void UpdateBackground(Color color, BasicShapeElement.eShape shape)
        {
            m_Background.SetColor(color);
            m_Background.SetShape(shape);
            m_Background.UpdateElement();
        }

        private Preset GetPreset(ePreset preset)
        {
            switch (preset)
            {
                case ePreset.New:
                    return NewPreset;
                case ePreset.Sale:
                    return SalePreset;
                case ePreset.Featured:
                    return FeaturedPreset;
                // None is filtered out before this is called, so this branch is reached only for
                // values outside New, Sale and Featured, and it returns an all-default Preset.
                default:
                    return new Preset();
            }
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_TxtLabel);
            RegisterChildrenComponent(m_Background);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_TxtLabel);
            DeregisterChildrenComponent(m_Background);
        }

        private struct Preset
        {
            public string LabelLoca;
            public float LabelPadding;
            public TextStyleLibrary.eTextStyle LabelStyle;
            public Color BackgroundColor;
            public BasicShapeElement.eShape BackgroundShape;
        }
        
        public enum ePreset
        {
            None = -1,
            New,
            Sale,
            Featured,
        }
    }
}

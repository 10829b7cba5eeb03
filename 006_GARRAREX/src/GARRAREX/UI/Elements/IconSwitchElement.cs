/*
 * Switch shown as a single icon whose image and tint depend on the switch Value and the chosen
 * preset. Each preset holds an image URL and a colour for the on and off states. UpdateElement
 * looks up the preset, loads the matching URL and sets the tint. SetPreset therefore only stores
 * the preset and marks the element dirty.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class IconSwitchElement : SwitchBaseElement
    {
        public enum ePreset
        {
            Visibility,
            Thumb
        }

        private struct Preset
        {
            public string UrlOn;
            public string UrlOff;
            public Color ColorOn;
            public Color ColorOff;
        }

        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private ePreset m_Preset;

        public void SetPreset(ePreset preset)
        {
            m_Preset = preset;
            SetDirty();
        }

        /// <summary>
        /// Presets are static and built once; their colours come from the colour library, a hex
        /// string or a built-in colour.
        /// </summary>
        private static readonly Preset Visibility = new()
        {
            UrlOn = "local://Profile/Visibility-Off",
            UrlOff = "local://Profile/Visibility-On",
            ColorOn = ColorLibrary.ButtonCTA.Background,
            ColorOff = ColorExtension.FromHexString("737373")
        };

        private static readonly Preset Thumb = new()
        {
            UrlOn = "local://Common/LikeIcon",
            UrlOff = "local://Common/LikeIcon",
            ColorOn = ColorExtension.FromHexString("74FDF9"),
            ColorOff = Color.white
        };

        /// <summary>
        /// An unlisted preset yields the default struct: null URLs and a fully transparent black
        /// colour.
        /// </summary>
        private static Preset GetStyle(ePreset preset)
        {
            return preset switch
            {
                ePreset.Visibility => Visibility,
                ePreset.Thumb => Thumb,
                _ => default
            };
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            var style = GetStyle(m_Preset);
            
            // Both the image and the tint are chosen by the same Value test, so they always switch
            // together.
            m_ImgIcon.LoadImage(Value ? style.UrlOn : style.UrlOff);
            m_ImgIcon.color = (Value ? style.ColorOn : style.ColorOff);
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgIcon);
            RegisterChildrenComponent(m_Button);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgIcon);
            DeregisterChildrenComponent(m_Button);
        }
    }
}

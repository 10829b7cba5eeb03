/*
 * A small badge showing either a text label or an icon on a coloured background, driven by a
 * preset or by direct setters. Sale and New show localised text, while ComingSoon shows an icon;
 * all use ColorLibrary colours. Any direct setter switches the preset to Custom, which
 * UpdateElement has no case for, so a manually set icon, label or colour survives later updates.
 */
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using UnityEngine;

namespace GARRAREX.UI.Elements
{
	public class FlagElement : BaseElement
    {
        #region Inspector

        [SerializeField] private GARRAREXImage m_ImgBackground;
        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLabel;

        [SerializeField] private ePreset m_Preset;

        #endregion Inspector

        #region Methods

        /// <summary>
        /// Applies at once by calling UpdateElement, instead of marking the element dirty for a
        /// later refresh.
        /// </summary>
        public void SetPreset(ePreset preset)
        {
            m_Preset = preset;
            UpdateElement();
        }

        public void SetIcon(string icon)
        {
            // Icon and label are exclusive: this shows the icon and hides the label, and SetLabel
            // does the reverse.
            m_Preset = ePreset.Custom;
            m_ImgIcon.LoadImage(icon);
            m_ImgIcon.gameObject.SetActive(true);
            m_TxtLabel.gameObject.SetActive(false);
        }

        public void SetLabel(string text)
        {
            m_Preset = ePreset.Custom;
            m_TxtLabel.text = text;
            m_ImgIcon.gameObject.SetActive(false);
            m_TxtLabel.gameObject.SetActive(true);
        }

        public void SetColour(Color color)
        {
            // The colour goes straight to the background image. The update that SetDirty requests
            // leaves it alone, because the preset is now Custom.
            m_Preset = ePreset.Custom;
            m_ImgBackground.color = color;
            SetDirty();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            switch (m_Preset)
            {
                case ePreset.Sale:
                    m_ImgBackground.color = ColorLibrary.Sale;
                    m_ImgIcon.gameObject.SetActive(false);
                    m_TxtLabel.gameObject.SetActive(true);
                    // The key is stored on the text component. Play mode fetches the localised
                    // string; outside play mode a fixed uppercase fallback is shown.
                    m_TxtLabel.LocalisationKey = "Sale";
                    m_TxtLabel.text = Application.isPlaying ? Localisation.GetText("Sale") : "SALE";
                    break;

                case ePreset.New:
                    m_ImgBackground.color = ColorLibrary.New;
                    m_ImgIcon.gameObject.SetActive(false);
                    m_TxtLabel.gameObject.SetActive(true);
                    m_TxtLabel.LocalisationKey = "New";
                    m_TxtLabel.text = Application.isPlaying ? Localisation.GetText("New") : "NEW";
                    break;

                case ePreset.ComingSoon:
                    // ComingSoon reuses the Sale background colour and shows a fixed local clock
                    // icon instead of text.
                    m_ImgBackground.color = ColorLibrary.Sale;
                    m_ImgIcon.gameObject.SetActive(true);
                    m_TxtLabel.gameObject.SetActive(false);
                    m_ImgIcon.LoadImage("local://Common/clock");
                    break;
            }
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgBackground);
            RegisterChildrenComponent(m_ImgIcon);
            RegisterChildrenComponent(m_TxtLabel);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgBackground);
            DeregisterChildrenComponent(m_ImgIcon);
            DeregisterChildrenComponent(m_TxtLabel);
        }

        #endregion Methods

        #region Enums

        public enum ePreset
        {
            /// <summary>
            /// Custom is -1 so that the enum's zero value is Sale; a flag whose preset was never
            /// set shows as Sale.
            /// </summary>
            Custom = -1,
            Sale = 0,
            New,
            ComingSoon,
        }

        #endregion Enums
    }
}

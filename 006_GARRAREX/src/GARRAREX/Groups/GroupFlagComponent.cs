/*
 * Shows a flag image and a text label, either for a language (its native name) or for a country
 * location. The country label is localised from a "Country_" key, and both setters prefer a raster
 * sprite over the SVG.
 */
using Cysharp.Text;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class GroupFlagComponent : MonoBehaviour
    {
        [SerializeField]
        private GARRAREXTextMeshProUGUI txtFlag;
        [SerializeField]
        private GARRAREXImage imgFlag;

        public void SetLanguage(Brivator.Localisation.Language language, FlagGraphicsSO flagGraphics)
        {
            FlagGraphicsSO.Entry entry = flagGraphics.Get(Brivator.Localisation.GetLanguageFlag(language));
            // The Unity object's bool conversion is false for a null or destroyed sprite, so the
            // SVG is used instead.
            if ((bool)entry.m_Raster)
            {
                imgFlag.SetSprite(entry.m_Raster);
            }
            else
            {
                imgFlag.SetLocalSVG(entry.m_SVG);
            }

            txtFlag.text = Brivator.Localisation.GetLocalisationLanguageNativeName(language);
        }

        public void SetLocation(eFlagNames location, FlagGraphicsSO flagGraphics)
        {
            FlagGraphicsSO.Entry entry = flagGraphics.Get(location);
            if ((bool)entry.m_Raster)
            {
                imgFlag.SetSprite(entry.m_Raster);
            }
            else
            {
                imgFlag.SetLocalSVG(entry.m_SVG);
            }

            // The enum name is formatted into the key, so a location value named X looks up
            // "Country_X".
            txtFlag.text = Brivator.Localisation.GetText(ZString.Format("Country_{0}", location));
        }
    }
}

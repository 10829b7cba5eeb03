/*
 * Selection cell that adds a flag image, using the entry's raster sprite when it has one and its
 * SVG otherwise.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class GroupFlagSelectionCell : GroupSelectionCell
    {
        [SerializeField]
        private GARRAREXImage imgFlag;

        public void SetFlag(FlagGraphicsSO.Entry entry)
        {
            if ((bool)entry.m_Raster)
            {
                imgFlag.SetSprite(entry.m_Raster);
                return;
            }

            imgFlag.SetLocalSVG(entry.m_SVG);
        }
    }
}

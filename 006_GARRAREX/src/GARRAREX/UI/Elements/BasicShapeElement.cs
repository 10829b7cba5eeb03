/*
 * Draws a plain shape by building a sprite path from the shape, corner radius and fullness, and
 * loading that sprite into one image. Each setter only stores its value and calls SetDirty. The
 * sprite is loaded later, when the base Rebuild calls UpdateElement. A Rect shape has no sprite
 * path, so the image is left with no sprite. Only the image is registered as an owned child.
 */
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class BasicShapeElement : BaseElement
    {
        public enum eFullness
        {
            Full,
            Half,
            Quarter
        }

        public enum eRadius
        {
            Size_10 = 10,
            Size_12 = 12,
            Size_20 = 20,
            Size_32 = 32
        }

        public enum eShape
        {
            /// <summary>
            /// Rect gets an empty path from GetPath, so UpdateElement clears the sprite. Because
            /// RoundRect is 0, a serialized m_Shape left at its default means RoundRect, not Rect.
            /// </summary>
            Rect = -1,
            RoundRect = 0,
            Pill,
            Circle
        }

        public void SetShape(eShape shape)
        {
            m_Shape = shape;
            SetDirty();
        }

        public void SetRadius(eRadius radius)
        {
            m_Radius = radius;
            SetDirty();
        }

        public void SetFullness(eFullness fullness)
        {
            m_Fullness = fullness;
            SetDirty();
        }

        public void SetRotation(GARRAREXImage.eTextureUVRotation rotation)
        {
            m_Image.TextureUVRotation = rotation;
            SetDirty();
        }

        public void SetColor(Color color)
        {
            m_Image.color = color;
            SetDirty();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            var path = GetPath(m_Shape, m_Radius, m_Fullness);
            if (!string.IsNullOrEmpty(path))
            {
                m_Image.LoadImage(path);
                // Rounded rects and pills are sliced, so their corners keep their size when the
                // element is stretched; the circle is drawn Simple and scales as a whole.
                m_Image.type = (m_Shape == eShape.RoundRect || m_Shape == eShape.Pill) ? Image.Type.Sliced : Image.Type.Simple;
            }
            else
            {
                // An empty path means no shape sprite, so any earlier sprite is removed rather
                // than left showing.
                m_Image.sprite = null;
            }
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_Image);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_Image);
        }

        private static string GetPath(eShape shape, eRadius radius, eFullness fullness)
        {
            switch (shape)
            {
                case eShape.RoundRect:
                    return $"local://Common/roundcorner_{(int)radius}pt_{GetPortionText(fullness)}";
                case eShape.Pill:
                    return $"local://Common/pill_{GetPortionText(fullness)}";
                case eShape.Circle:
                    return "local://Common/full_circle";
                default:
                    return "";
            }
        }

        private static string GetPortionText(eFullness fullness)
        {
            switch (fullness)
            {
                case eFullness.Half:
                    return "half";
                case eFullness.Quarter:
                    return "quarter";
                default:
                    // Full, and any value outside the enum, both map to the full sprite.
                    return "full";
            }
        }

        [SerializeField] private GARRAREXImage m_Image;
        [SerializeField] private eShape m_Shape;
        /// <summary>
        /// Defaults to the 12-point corner sprite when nothing else is serialized.
        /// </summary>
        [SerializeField] private eRadius m_Radius = eRadius.Size_12;
        [SerializeField] private eFullness m_Fullness;
    }
}

// Stand-in for Unity text layout (UnityEngine.TextGenerator): the per-character layout and quads of the last populated text, on the stand-in's fixed advance per character.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public partial struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public sealed partial class TextGenerator
    {
        /// <summary>
        /// One entry per character: where its line and column put it, and its advance (0 for a
        /// line break).
        /// </summary>
        public IList<UICharInfo> characters
        {
            get
            {
                var list = new List<UICharInfo>(m_Text.Length);
                float advance = m_FontSize * 0.6f;
                float lineHeight = m_FontSize * 1.2f;
                float x = 0f;
                float y = 0f;
                foreach (char c in m_Text)
                {
                    bool lineBreak = c == '\n';
                    list.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = lineBreak ? 0f : advance });
                    if (lineBreak)
                    {
                        x = 0f;
                        y -= lineHeight;
                    }
                    else
                    {
                        x += advance;
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Four corners (top-left, top-right, bottom-right, bottom-left) per character.
        /// </summary>
        public IList<UIVertex> verts
        {
            get
            {
                IList<UICharInfo> chars = characters;
                var list = new List<UIVertex>(chars.Count * 4);
                float height = m_FontSize;
                foreach (UICharInfo info in chars)
                {
                    Vector2 p = info.cursorPos;
                    float w = info.charWidth;
                    list.Add(Vertex(new Vector3(p.x, p.y, 0f)));
                    list.Add(Vertex(new Vector3(p.x + w, p.y, 0f)));
                    list.Add(Vertex(new Vector3(p.x + w, p.y - height, 0f)));
                    list.Add(Vertex(new Vector3(p.x, p.y - height, 0f)));
                }

                return list;
            }
        }

        static UIVertex Vertex(Vector3 position)
        {
            UIVertex vertex = UIVertex.simpleVert;
            vertex.position = position;
            return vertex;
        }
    }
}

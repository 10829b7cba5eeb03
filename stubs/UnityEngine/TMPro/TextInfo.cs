// Stand-in for TextMeshPro (TMPro): what a parse leaves (characters, links, mesh and material slots) and the text utilities.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public partial struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int stringLength;
        public TMP_TextElementType elementType;
        public TMP_TextElement textElement;
        public TMP_FontAsset fontAsset;
        public TMP_SpriteAsset spriteAsset;
        public int materialReferenceIndex;
        public int lineNumber;
        public bool isVisible;
        public Color32 color;
        public FontStyles style;
    }

    public partial struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string m_LinkId;
        internal string m_LinkText;

        public string GetLinkID() => m_LinkId ?? string.Empty;
        public string GetLinkText() => m_LinkText ?? string.Empty;
    }

    public partial struct TMP_LineInfo
    {
        public int characterCount;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float width;
        public float lineHeight;
    }

    public partial struct TMP_MeshInfo
    {
        public Mesh mesh;
        public int vertexCount;
        public Vector3[] vertices;
        public Color32[] colors32;
        public Material material;
    }

    public partial struct MaterialReference
    {
        public int index;
        public TMP_FontAsset fontAsset;
        public TMP_SpriteAsset spriteAsset;
        public Material material;
        public bool isDefaultMaterial;
        public int referenceCount;
    }

    /// <summary>The result of the last parse: one entry per shown character (a sprite counts as one), the links and the lines.</summary>
    public partial class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public int materialCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];

        public TMP_TextInfo() { }

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }

        public void Clear()
        {
            characterCount = spriteCount = spaceCount = wordCount = linkCount = lineCount = pageCount = 0;
            materialCount = 1;
        }
    }

    public static partial class TMP_TextUtilities
    {
        /// <summary>
        /// The link under the position. This stand-in lays out no glyphs on screen, so a position is over a link only when the
        /// text is one link from end to end; otherwise -1.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null || text.textInfo.linkCount != 1)
            {
                return -1;
            }
            TMP_LinkInfo link = text.textInfo.linkInfo[0];
            bool wholeText = link.linkTextfirstCharacterIndex == 0 && link.linkTextLength == text.textInfo.characterCount;
            return wholeText && RectTransformUtility.RectangleContainsScreenPoint(text.rectTransform, position, camera) ? 0 : -1;
        }
    }
}

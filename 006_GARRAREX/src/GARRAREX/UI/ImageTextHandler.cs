using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
    /// <summary>An icon with a text beside it, such as a currency and its amount.</summary>
    public class ImageTextHandler : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage m_Image;
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text;

        public void SetText(string text)
        {
            m_Text.text = text;
        }

        public void SetImage(Sprite sprite)
        {
            m_Image.SetSprite(sprite);
        }
    }
}

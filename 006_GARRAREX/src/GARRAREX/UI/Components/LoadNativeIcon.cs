using UnityEngine;

namespace GARRAREX.UI.Components
{
    /// <summary>The icon of a platform's store (Google Play or the App Store), from the packaged sprites.</summary>
    public class LoadNativeIcon : MonoBehaviour
    {
        public enum PlatformType
        {
            Android,
            iOS
        }

        [SerializeField] private GARRAREXImage m_Image;
        [SerializeField] private Sprite m_AndroidIcon;
        [SerializeField] private Sprite m_IOSIcon;

        public void SetIcon(PlatformType platform)
        {
            m_Image.SetSprite(platform == PlatformType.Android ? m_AndroidIcon : m_IOSIcon);
        }
    }
}

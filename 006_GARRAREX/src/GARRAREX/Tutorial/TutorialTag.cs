/*
 * Attaches a name to a GameObject so that tutorial steps can find components on it by tag.
 */
using UnityEngine;

namespace GARRAREX.Tutorial
{
    public class TutorialTag : MonoBehaviour
    {
        [SerializeField]
        private string m_TagName;

        public string TagName => m_TagName;

        public void SetTag(string tagName)
        {
            m_TagName = tagName;
        }
    }
}

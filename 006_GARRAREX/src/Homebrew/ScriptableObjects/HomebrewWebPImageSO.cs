/*
 * Finds a WebP image asset by path using two lists kept aligned by index. An unknown path returns
 * null, while a path whose index exceeds the asset list throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.ScriptableObjects
{
    public class HomebrewWebPImageSO : ScriptableObject
    {
        [SerializeField] public List<string> m_Paths = new List<string>();
        [SerializeField] public List<WebPImageSO> m_WebPImageSOs = new List<WebPImageSO>();

        public WebPImageSO GetWebPImageSO(string name)
        {
            int index = m_Paths.IndexOf(name);

            if (index > -1)
            {
                return m_WebPImageSOs[index];
            }

            return null;
        }
    }
}

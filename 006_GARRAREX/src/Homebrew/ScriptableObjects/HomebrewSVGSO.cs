/*
 * Looks up an SVG asset by path through two parallel lists, where the path at each index names the
 * asset at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.ScriptableObjects
{
    public class HomebrewSVGSO : ScriptableObject
    {
        [SerializeField] public List<string> m_Paths = new List<string>();
        [SerializeField] public List<SVGSO> m_Assets = new List<SVGSO>();

        public SVGSO GetAsset(string name)
        {
            int index = m_Paths.IndexOf(name);

            if (index > -1)
            {
                return m_Assets[index];
            }

            // Unknown paths give null rather than throwing.
            return null;
        }
    }
}

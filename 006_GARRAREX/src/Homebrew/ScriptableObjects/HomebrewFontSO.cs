/*
 * Holds a list of fonts and hands out the first one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.ScriptableObjects
{
    public class HomebrewFontSO : ScriptableObject
    {
        public enum eFontType
        {
            Dynamic
        }

        [SerializeField] public List<Font> m_Fonts = new ();
        
        /// <summary>
        /// Throws ArgumentOutOfRangeException when the list is empty.
        /// </summary>
        public Font GetFont() => m_Fonts[0];
    }
}

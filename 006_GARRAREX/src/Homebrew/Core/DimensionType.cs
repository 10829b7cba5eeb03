using Homebrew.Core;
using Homebrew.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Core
{
    /// <summary>
    /// FixedValue is 0, so an unset DimensionType means a fixed size.
    /// </summary>
    public enum DimensionType
    {
        /// <summary>
        /// Element should fit style specified size in space where it's placed.
        /// </summary>
        FixedValue,

        /// <summary>
        /// Element should fit style specified size percent of parent.
        /// </summary>
        Percentage,

        /// <summary>
        /// Element should grow to content.
        /// </summary>
        Grow
    }
}

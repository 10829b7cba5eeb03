/*
 * A scroll cell that keeps a map from string keys to HomebrewCellStateContainer objects.
 * CachedStates hands out that same dictionary instance, so entries added by callers persist on the
 * cell.
 */
using System.Collections.Generic;
using Homebrew.Core;
using Homebrew.Elements;
using GARRAREX;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Components
{
    public class BaseHomebrewCell : GARRAREXAbstractScrollCell
    {
        public Dictionary<string, HomebrewCellStateContainer> CachedStates => m_CachedObjectStates;
        public override void UpdateCell(object cellData)
        {
            
        }
        Dictionary<string, HomebrewCellStateContainer> m_CachedObjectStates = new Dictionary<string, HomebrewCellStateContainer>();
    }
}

/*
 * Shared marketplace UI state: events for the enter button and info panel, the last enter state,
 * and a selection list that Clear empties.
 */
using System;
using System.Collections.Generic;

namespace States.Marketplace
{
    public class MarketplaceExternalHandler
    {
        public event Action<bool> OnEnterChanged;
        public event Action<string> OnUpdateEnterText;

        public event Action<bool> OnToggleInfo;
        public event Action<bool, string, List<bool>> OnUpdateInfo;

        public bool LastEnterState;

        public List<string> Selected { get; } = new List<string>();

        public void Clear()
        {
            Selected.Clear();
        }
    }
}

/*
 * Settings navigation button description: id, target page, normal and selected sprite URLs, and
 * icon size, which defaults to 100×100.
 */
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class NavButtonData
    {
        public string Id;
        public Vector2 IconSize = new Vector2(100f, 100f);
        public State_Settings.ePage Page;
        public string SpriteURL;
        public string SelectedSpriteURL;
    }
}

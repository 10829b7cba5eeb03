/*
 * Exposes an AudioMob debug panel component as a protected, non-fullscreen panel that reports the
 * All panel location.
 */
using Audiomob;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_AudioMobDebug : Panel
    {
        [SerializeField] private AudiomobDebugPanel _AudioMobDebugPanel;
        
        #region Overrides

        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public override bool IsProtected => true;
        public override bool IsFullScreen => false;
        #endregion
    }
}

using Brivator;
using UnityEngine;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Panels
{ 
    /// <summary>
    /// Pop-up grid of flag buttons. Picking one closes it and reports the flag. The dismiss
    /// callback runs whenever it is destroyed.
    /// </summary>
    public class Panel_FlagSelector : Panel
    {
        [SerializeField] private GameObject m_FlagCell = null; // the prefab of the flag and its view holder

        private Transform m_GridParent; // Grid layout of the flags

        private eFlagNames m_CurrentFlag = eFlagNames.NONE;
        private System.Action<eFlagNames> m_OnFlagPressed; // Call back to update the choose flag
        private System.Action m_OnDismissEvent; // Call back for when the selector is dismissed

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);

            // Find the content holder in the panel
            m_GridParent = transform.Find("Panel/Scroll View/Viewport/Content");

            // Hide the header bar to stop clipping
            Services.UIManager.TopBarManager.ToggleVisiblity("Flag", false);
            // Each hide, lock and registration here is undone in OnBeforeDestroy. Keep the pairs
            // matched.
            Services.UIManager.NotificationManager.Lock(this);
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnBack, true);
        }
        
        /// <summary>
        /// Before destroy show the header bar new header back 
        /// </summary>
        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            
            // Show back the header bar
            Services.UIManager.TopBarManager.ToggleVisiblity("Flag", true);
            Services.UIManager.NotificationManager.Unlock(this);
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            // Runs on every destroy, including after a flag was picked, so callers get it after
            // OnFlagSelected.
            m_OnDismissEvent.AttemptInvoke();
        }
        
        /// <summary>
        /// Start setup of the pop up, instantiate prefabs for each flag, initialise vars
        /// </summary>
        public void Initialise(eFlagNames currentFlag, System.Action<eFlagNames> OnFlagSelected, System.Action OnDismiss)
        {
            m_CurrentFlag = currentFlag;
            m_OnFlagPressed = OnFlagSelected;
            m_OnDismissEvent = OnDismiss;

            // One cell for each eFlagNames value cast from 0 to 86. The enum needs a value at each
            // of these indices.
            for (int i = 0; i < 87; i++)
            {
                Instantiate(m_FlagCell, m_GridParent).GetComponent<FlagButton>().Initialise((eFlagNames) i, OnFlagPressed);
            }
        }
        
        /// <summary>
        /// React to flag button press, stores the selected flag, closes the panel
        /// and passes the selected flag to the callback
        /// </summary>
        private void OnFlagPressed(eFlagNames flagName)
        {
            m_CurrentFlag = flagName;
            
            // The pop is requested before the selection callback runs.
            Services.UIManager.Pop(this);

            m_OnFlagPressed.AttemptInvoke(flagName);
        }
        
        /// <summary>
        /// Call back to say that the back button has ben pressed, just triggers the tween callback to destroy
        /// </summary>
        public void OnBtnBack()
        {
            // Animate hide with clear
            Services.UIManager.Pop(this);
        }
        
        /// <summary>
        /// Checks if the flag should be unloaded, any other flag other than current will be
        /// </summary>
        private bool ShouldUnload(eFlagNames flagName)
        {
            return flagName != m_CurrentFlag;
        }
    }
}

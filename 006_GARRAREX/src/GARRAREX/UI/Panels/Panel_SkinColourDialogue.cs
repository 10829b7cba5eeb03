/*
 * Lets the user pick a skin colour from a colour wheel and returns it through a callback on
 * confirmation. Setup seeds the pending colour with the shop's default skin colour and gives the
 * wheel the config's current skin colour. Each wheel press overwrites the pending colour.
 * OnSelectClick, which the back button also triggers, passes the last colour to the callback and
 * pops the panel.
 */
using Brivator;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_SkinColourDialogue : Panel
    {
        private Color m_Colour = Color.white;
        [Header("Scene References")]
        [SerializeField] private Panel_EAColours m_ColourWheel = null;

        #region CALLBACKS
        private void Start()
        {
            // Register the back button action for this panel
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnSelectClick, true);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Deregisters only while the back handler service still exists.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            }
        }
        #endregion

        #region SETUP CALLBACKS
        private Action<Color> m_Callback;
        public void SetConfirmCallback(Action<Color> callback)
        {
            m_Callback = callback;
        }
        
        public void Setup(AvakinConfig config)
        {
            var skinSettings = Shop.GetSkinColourSettings();

            // After this, only OnColourPressed changes m_Colour, so OnSelectClick returns the shop
            // default until the wheel reports a press.
            m_Colour = skinSettings.DefaultColorAsColor32;
            m_ColourWheel.OnColourPressed = OnColourPressed;
            m_ColourWheel.Setup(skinSettings, config.GetColour("skin"));
        }
        #endregion

        #region CALLBACKS 
        private void OnColourPressed(Color colour)
        {
            m_Colour = colour;
        }

        public void OnSelectClick()
        {
            m_Callback.AttemptInvoke(m_Colour);
            Services.UIManager.Pop(this, true);
        }
        #endregion
    }
}

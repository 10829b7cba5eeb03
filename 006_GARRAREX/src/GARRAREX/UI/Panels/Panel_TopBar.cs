/*
 * Top-bar panel that binds each TopBarManager.Type to one serialized TopBarButton and lets outside
 * code drive those buttons by type. Initialise fills the type-to-button map. Every later toggle,
 * highlight, notification or component lookup goes through that map, so Initialise must run first.
 * Clicks flow the other way: each handler raises OnButtonPressed with a type for a listener to act
 * on, except the VIP handler, which raises OnSubscriptionPressed. The panel also owns indicators
 * outside the map: presence and ANR icons, mail and social arrows, the social label and a button
 * prompt group.
 */
using System;
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils;
using TMPro;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine.UI;
using UnityEngine;
using static GARRAREX.RestrictedEntries;
using UI;
using UnityEngine.Serialization;

namespace GARRAREX.UI.Panels
{
	public class Panel_TopBar : Panel
    {
        #region Attributes
        /// <summary>
        /// Raised by every click handler except OnBtnVIP, carrying the type that handler names.
        /// </summary>
        public System.Action<TopBarManager.Type> OnButtonPressed;
        /// <summary>
        /// Raised only by OnBtnVIP. The VIP button is still mapped under Subscription for
        /// visibility and highlight, but its click never goes through OnButtonPressed.
        /// </summary>
        public Action OnSubscriptionPressed;
        
        [SerializeField]
        private TopBarButton m_BtnProfile = null;
        [SerializeField]
        private TopBarButton m_BtnFriends = null;
        [SerializeField]
        private TopBarButton m_BtnMail = null;
        [SerializeField]
        private TopBarButton m_BtnShop = null;
        [SerializeField]
        private TopBarButton m_BtnTravel = null;
        [SerializeField]
        private TopBarButton m_BtnEdit = null;
        [SerializeField]
        private TopBarButton m_BtnBuild = null;
        [SerializeField]
        private TopBarButton m_BtnMarketFeed = null;
        [SerializeField]
        private TopBarButton m_BtnSettings = null;
        [SerializeField]
        private TopBarButton m_BtnFree = null;
        [SerializeField]
        private TopBarButton m_BtnLevel = null;
        [SerializeField]
        private TopBarButton m_BtnCurrency = null;
        [SerializeField]
        private TopBarButton m_BtnVIP = null;
        
        [SerializeField]
        private GameObject m_ImgPresence = null;
        [SerializeField]
        private GameObject m_ImgANR = null;

        [SerializeField]
        private RectTransform m_RectMailArrow = null;
        
        [SerializeField]
        private GARRAREXCurrency m_GARRAREXCurrency = null;
        
        [SerializeField]
        private RectTransform m_RectSocialArrow = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSocialButton = null;
        
        [SerializeField] 
        private ButtonPromptGroup m_ButtonPromptGroup;
        
        /// <summary>
        /// Filled by Initialise. The number passed is only a starting capacity, and the dictionary
        /// grows to hold all thirteen entries added there.
        /// </summary>
        private Dictionary<TopBarManager.Type, TopBarButton> m_Buttons = new Dictionary<TopBarManager.Type, TopBarButton>(9);

        public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }
        /// <summary>
        /// Builds a new list on each call, so callers get a snapshot of the registered types that
        /// they can change without touching the map.
        /// </summary>
        public List<TopBarManager.Type> ButtonTypes { get { return new List<TopBarManager.Type>(m_Buttons.Keys); } }
        
        public override bool IsProtected => true;
        
        public GARRAREXCurrency CurrencyUI => m_GARRAREXCurrency;
        public RectTransform BtnMailRect => m_BtnMail.Rect;
        public RectTransform BtnSocialRect => m_BtnFriends.Rect;
        #endregion
        #region MonoBehaviours
        public void Initialise()
        {
            // Dictionary.Add throws on a key already present, so a second call to Initialise
            // throws here instead of registering the buttons again.
            m_Buttons.Add(TopBarManager.Type.BuildMachine, m_BtnBuild);
            m_Buttons.Add(TopBarManager.Type.Edit, m_BtnEdit);
            m_Buttons.Add(TopBarManager.Type.FreeCoins, m_BtnFree);
            m_Buttons.Add(TopBarManager.Type.Friends, m_BtnFriends);
            m_Buttons.Add(TopBarManager.Type.Mail, m_BtnMail);
            m_Buttons.Add(TopBarManager.Type.MarketFeed, m_BtnMarketFeed);
            m_Buttons.Add(TopBarManager.Type.Profile, m_BtnProfile);
            m_Buttons.Add(TopBarManager.Type.Shop, m_BtnShop);
            m_Buttons.Add(TopBarManager.Type.Travel, m_BtnTravel);
            m_Buttons.Add(TopBarManager.Type.Settings, m_BtnSettings);
            m_Buttons.Add(TopBarManager.Type.Level, m_BtnLevel);
            m_Buttons.Add(TopBarManager.Type.Currency, m_BtnCurrency);
            m_Buttons.Add(TopBarManager.Type.Subscription, m_BtnVIP);
            
            // The prompt group starts hidden, and ShowButtonPrompts is what shows it again.
            m_ButtonPromptGroup.Hide();
        }
        #endregion
        /// <summary>
        /// Unknown types are ignored here and in ToggleButtonInteractability instead of throwing.
        /// This includes every type before Initialise has run.
        /// </summary>
        public void ToggleButtonVisibility(TopBarManager.Type type, bool state)
        {
            if (m_Buttons.ContainsKey(type))
            {
                m_Buttons[type].ToggleVisibility(state);
            }
        }

        public void ToggleButtonInteractability(TopBarManager.Type type, bool state)
        {
            if (m_Buttons.ContainsKey(type))
            {
                m_Buttons[type].ToggleInteractability(state);
            }
        }

        /// <summary>
        /// Walks every registered button, turning on the one matching highlight and turning all
        /// others off. A type not in the map leaves every button unhighlighted.
        /// </summary>
        public void UpdateHighlight(TopBarManager.Type highlight)
        {
            foreach (var type in m_Buttons.Keys)
            {
                m_Buttons[type].ToggleHighlight(type == highlight);
            }
        }
        
        /// <summary>
        /// The notification overloads index the map directly, so an unregistered type, or any call
        /// before Initialise, throws KeyNotFoundException.
        /// </summary>
        public void ToggleNotification(TopBarManager.Type type, bool state, int index = 0)
        {
            m_Buttons[type].ToggleNotification(state, index);
        }

        public void ToggleNotification(TopBarManager.Type type, bool state, int value, int index = 0)
        {
            // Counts above two digits are capped for display: 100 or 250 shows "99+", while 99
            // shows "99" and 7 shows "7". Values at or below 99, negatives included, are shown as
            // their plain number.
            if (value > 99)
            {
                m_Buttons[type].ToggleNotification(state, "99+", index);
            }
            else
            {
                m_Buttons[type].ToggleNotification(state, value.ToString(), index);
            }
        }

        public void ToggleNotification(TopBarManager.Type type, bool state, string value, int index = 0)
        {
            m_Buttons[type].ToggleNotification(state, value, index);
        }
        
        /// <summary>
        /// Searches the button's own object and its children, returning the first T found. Inactive
        /// ones are included because of the true argument.
        /// </summary>
        public T GetComponentFromButton<T>(TopBarManager.Type type)
        {
            return m_Buttons[type].GetComponentInChildren<T>(true);
        }
        
        public void SetPresenceIcon(bool state)
        {
            m_ImgPresence.SetActive(state);
        }
        
        public void SetANRIcon(bool state)
        {
            m_ImgANR.SetActive(state);
        }
        
        public void CustomiseEarnCoins(EarnCoinsConfig.TopBarConfig config)
        {
            // Only a free-coins button with a customised button takes the config's text, icon and
            // colours; otherwise the call does nothing.
            if (m_BtnFree.CustomisedButton != null)
            {
                m_BtnFree.CustomisedButton.SetText(config.GetText, config.GetTextColor);
                m_BtnFree.CustomisedButton.SetIcon(config.Icon, config.GetIconColor);
            }
        }

        public void SetSocialArrow(bool selected)
        {
            // A scale of -1 on x mirrors the arrow horizontally, so selected shows it as authored
            // and unselected shows it flipped. SetMailArrow does the same for the mail arrow.
            m_RectSocialArrow.localScale = selected ? Vector3.one : new Vector3(-1, 1, 1);
        }
        
        public void SetupSocialButton(bool isSocial)
        {
            m_TxtSocialButton.text = isSocial ? LocalisationKeys.Social.Localise() : LocalisationKeys.Friends.Localise();
            // The arrow is shown only in social mode, where the label reads the Social key. In
            // friends mode the arrow is hidden.
            m_RectSocialArrow.gameObject.SetActive(isSocial);
        }
        
        #region Button Click Functions
        public void ShowButtonPrompts(bool visible)
        {
            if(visible)
            {
                m_ButtonPromptGroup.Show();
            }
            else
            {
                m_ButtonPromptGroup.Hide();
            }
        }
        
        public void EnableButtonPrompts(bool enabled)
        {
            if (enabled)
            {
                m_ButtonPromptGroup.Enable();
            }
            else
            {
                m_ButtonPromptGroup.Disable();
            }
        }
        
        /// <summary>
        /// Sends Profile, not Level, so for any listener a click on the level display is the same
        /// as a click on the profile button.
        /// </summary>
        public void OnBtnLevel()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Profile);
        }
        
        public void OnBtnCurrency()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Currency);
        }
        
        public void OnBtnProfile()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Profile);
        }
        
        public void OnBtnFriends()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Friends);
        }
        
        public void OnBtnMail()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Mail);
        }

        public void SetMailArrow(bool selected)
        {
            m_RectMailArrow.localScale = selected ? Vector3.one : new Vector3(-1, 1, 1);
        }

        public void OnBtnShop()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Shop);
        }
        
        public void OnBtnTravel()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Travel);
        }
        
        public void OnBtnEdit()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Edit);
        }
        
        public void OnBtnBuildMachine()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.BuildMachine);
        }
        
        public void OnBtnMarketFeed()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.MarketFeed);
        }
        
        public void OnBtnFree()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.FreeCoins);
        }
        
        public void OnBtnSettings()
        {
            OnButtonPressed.AttemptInvoke(TopBarManager.Type.Settings);
        }
        
        public void OnBtnVIP()
        {
            OnSubscriptionPressed.AttemptInvoke();
        }
        #endregion
    }
}

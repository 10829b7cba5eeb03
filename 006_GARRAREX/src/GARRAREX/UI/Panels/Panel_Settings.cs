/*
 * Drives the settings screen's frame: a side navigation bar of generated buttons with a sliding
 * highlight background, a title and subtitle for the current page, time and build labels, and a
 * content area where page views are created from prefabs. It holds no page logic. Outside code
 * calls InitNavBar and GenerateNavButton to build the bar, SetFocusedNavButton to move the
 * highlight, and PushView to create page content. Presses are forwarded out through the public
 * Action fields. The page-to-button dictionary is the shared state that focus changes and height
 * refreshes both work from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.UI.Settings;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Panels
{
    public class Panel_Settings : Panel
    {
        [Header("Panel")]
        [SerializeField] [Tooltip("The transform which is being tweened in or out")] private Transform m_TweenTarget = null;

        [Header("Navigation Bar Components")]
        [SerializeField] [Tooltip("The parent GameObject of time, what's new button and build ver.")] private GameObject m_ObjWhatsNewHolder = null;
        [SerializeField] [Tooltip("The header text for the time")] private GARRAREXTextMeshProUGUI m_TimeText = null;
        [SerializeField] [Tooltip("The header text for the build version")] private GARRAREXTextMeshProUGUI m_BuildText = null;
        [SerializeField] [Tooltip("The transform side tabs button should be instantiate from")] private Transform m_NavButtonHolder = null;
        [SerializeField] [Tooltip("The animatable background for navigation buttons")] private RectTransform m_NavButtonBackground = null;
        [SerializeField] [Tooltip("The Prefab of the Navigation Button")] private NavButtonView m_Prefab_NavButton = null;
        [SerializeField] [Tooltip("The on screen back button")] private GARRAREXButton m_BackButton = null;

        [Header("Page Components")]
        [SerializeField] [Tooltip("The Title text of the tab Contents")] private GARRAREXTextMeshProUGUI m_PageTitleText = null;
        [SerializeField] [Tooltip("The Title text of the Sub Pages")] private GARRAREXTextMeshProUGUI m_PageSubTitleText = null;
        [SerializeField] [Tooltip("The parent which holds all pages being generated")] private Transform m_ContentHolder = null;

        [SerializeField] private List<PageView> List_PageViewPrefabs = new List<PageView>();
        [SerializeField] private GARRAREXButton m_BtnClose = null;

        /// <summary>
        /// One button per page. Dictionary.Add throws if GenerateNavButton is called twice for the
        /// same page.
        /// </summary>
        private Dictionary<State_Settings.ePage, NavButtonView> Dict_NavButton = new Dictionary<State_Settings.ePage, NavButtonView>();
        /// <summary>
        /// Remembered so that its highlight animation can be reversed when focus moves to another
        /// button.
        /// </summary>
        private NavButtonView m_FocusedNavButton = null;
        private NavButtonView m_HelpAndSupportButton = null;
        /// <summary>
        /// Must be assigned from outside; UpdateHelpShiftNotificationText does nothing until it is.
        /// </summary>
        public NavButtonView HelpAndSupportButton { get => m_HelpAndSupportButton; set => m_HelpAndSupportButton = value; }

        /// <summary>
        /// Kept so RefreshNavButtons can put the background back under the selected page's button
        /// after heights change.
        /// </summary>
        private State_Settings.ePage SelectedPage { get; set; }

        //Events
        public Action OnBackButtonPressedEvent;
        public Action OnExitButtonPressedEvent;
        public Action<NavButtonData> OnNavButtonPressedEvent;
        public Action<NavButtonView> OnNavButtonViewSetupEvent;
        public Action OnChangeLogPressedEvent;
        public Action OnDestroyCallback;

        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public override bool IsFullScreen => true;

        protected override void OnAfterHide()
        {
            // Puts the tweened transform back at its local origin once the panel has been hidden.
            m_TweenTarget.localPosition = new Vector3(0, 0, 0);
        }

        public void InitNavBar(float navButtonHeight)
        {
            // A zero x in sizeDelta makes the background exactly as wide as its anchors, and its
            // height matches one nav button.
            m_NavButtonBackground.sizeDelta = new Vector2(0f, navButtonHeight);
            CreateBuildVersionString();
        }

        private void CreateBuildVersionString()
        {
            bool isChinese = false;
            // The prefix depends on whether Services.AppsFlyer.IsRunning is set.
            string version = !Services.AppsFlyer.IsRunning ? "FRNO build. " : isChinese ? "FRSB build. " : "FRAF build. ";

            // When Valmetix.PrivateServer.Version is empty, the label is the prefix plus the app
            // version plus the fixed number. Otherwise it shows the server version.
            m_BuildText.text = string.IsNullOrEmpty(Valmetix.PrivateServer.Version) ?
                version + Generic.TryGetSimpleAppVersion("2.023.00.107856") + "." + 107856.ToString() :
                "Jailbroken " + Valmetix.PrivateServer.Version;
        }

        /// <summary>
        /// Each new button gets the event delegates held at this moment. The public events must
        /// therefore be assigned before buttons are generated; assigning them later does not reach
        /// existing buttons.
        /// </summary>
        public void GenerateNavButton(NavButtonData data, int index, float height)
        {
            var navButton = GameObject.Instantiate(m_Prefab_NavButton, m_NavButtonHolder);
            navButton.OnPressedEvent = OnNavButtonPressedEvent;
            navButton.OnViewSetupEvent = OnNavButtonViewSetupEvent;
            navButton.SetupGameObject(data, index, height);
            Dict_NavButton.Add(data.Page, navButton);

            // The button's GARRAREXButton is also added to m_PanelTabs, which is created on first
            // use.
            var garrarexButton = navButton.GetComponent<GARRAREXButton>();
            if (m_PanelTabs == null)
                m_PanelTabs = new List<GARRAREXButton>();
            m_PanelTabs.Add(garrarexButton);
        }

        /// <summary>
        /// Lays out every button again at the new height, passing a running count as its index, and
        /// moves the background to the button of SelectedPage.
        /// </summary>
        public void RefreshNavButtons(float height)
        {
            m_NavButtonBackground.sizeDelta = new Vector2(0f, height);

            int count = 0;
            foreach (KeyValuePair<State_Settings.ePage, NavButtonView> kvp in Dict_NavButton)
            {
                kvp.Value.SetupButtonHeight(height, count);
                count++;

                if (kvp.Key == SelectedPage)
                {
                    // Keeps the background's x and takes only the y of the selected button.
                    m_NavButtonBackground.anchoredPosition = new Vector2(m_NavButtonBackground.anchoredPosition.x, kvp.Value.AnchoredY);
                }
            }
        }

        public void SetTitle(string val, bool localise = true)
        {
            m_PageTitleText.text = localise ? Localisation.GetText(val) : val;
        }

        /// <summary>
        /// A null or empty value hides the subtitle object instead of showing empty text.
        /// </summary>
        public void SetSubTitle(string val = "", bool localise = true)
        {
            if (string.IsNullOrEmpty(val))
            {
                m_PageSubTitleText.gameObject.SetActive(false);
                return;
            }

            m_PageSubTitleText.gameObject.SetActive(true);
            m_PageSubTitleText.text = localise ? Localisation.GetText(val) : val;
        }

        public void SetCloseButton(bool visible)
        {
            // The active state is set only when it differs from the requested one.
            if (m_BtnClose.gameObject.activeSelf != visible)
            {
                m_BtnClose.gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// SelectedPage is recorded even when no button exists for the page; in that case the old
        /// highlight and view are left as they are.
        /// </summary>
        public void SetFocusedNavButton(State_Settings.ePage page)
        {
            SelectedPage = page;

            NavButtonView targetNavButton = null;
            if (Dict_NavButton.TryGetValue(page, out targetNavButton))
            {
                if (m_FocusedNavButton != null)
                {
                    // The old button is animated off before the new one is animated on, so only
                    // one button shows the focused state.
                    m_FocusedNavButton.AnimateButton(false);
                }

                targetNavButton.AnimateButton(true);
                m_NavButtonBackground.anchoredPosition = new Vector2(m_NavButtonBackground.anchoredPosition.x, targetNavButton.AnchoredY);
                m_FocusedNavButton = targetNavButton;

                SetCurrentViewToNavButtonView(targetNavButton.gameObject);
            }
        }

        /// <summary>
        /// Passing true hides the nav bar and the holder for the time and build labels and shows
        /// the back button; false does the reverse.
        /// </summary>
        public void ToggleNavBarAndBackButton(bool BackButtonOn)
        {
            // If m_NavButtonHolder.activeSelf is equal to the parameter, BackButtonOn, these are on and off
            if (m_NavButtonHolder.gameObject.activeSelf == BackButtonOn)
            {
                m_NavButtonHolder.gameObject.SetActive(!BackButtonOn);

                if (BackButtonOn)
                {
                    // Tabbing is turned off while the nav bar is hidden and back on when it
                    // reappears. This runs only when the nav bar actually changes state, so the
                    // disable and enable calls stay paired.
                    Services.ApplicationTabHandler.DisableTabbing(this);
                }
                else
                {
                    Services.ApplicationTabHandler.EnableTabbing(this);
                }
            }

            // These are just the opposite
            if (m_ObjWhatsNewHolder.activeSelf == BackButtonOn)
            {
                m_ObjWhatsNewHolder.SetActive(!BackButtonOn);
            }

            if (m_BackButton.gameObject.activeSelf == !BackButtonOn)
            {
                m_BackButton.gameObject.SetActive(BackButtonOn);
            }
        }

        public void UpdateHelpShiftNotificationText()
        {
            if (HelpAndSupportButton == null)
            {
                return;
            }

            // Counts from 1 to 9 are shown as digits, larger counts as "9+", and zero or below
            // clears the text: 3 shows "3" and 12 shows "9+".
            var count = Services.HelpshiftHandler.GetNotificationCount();

            if (count > 0)
            {
                if (count <= 9)
                {
                    HelpAndSupportButton.SetText(count.ToString());
                }
                else
                {
                    HelpAndSupportButton.SetText("9+");
                }
            }
            else
            {
                HelpAndSupportButton.SetText("");
            }
        }

        /// <summary>
        /// Finds the prefab whose exact runtime type matches the requested kind; subclasses do not
        /// match, because GetType is compared directly. It logs and returns null for NULL, for an
        /// unknown kind or for a missing prefab. Otherwise it returns a new instance under
        /// m_ContentHolder.
        /// </summary>
        public PageView PushView(PageView.eType pageViewType)
        {
            PageView targetPrefab = null;

            switch (pageViewType)
            {
                case PageView.eType.NULL:
                    LogService.LogError($"You need to override m_PageViewType in the {nameof(PageState)} and specify which type of {nameof(PageView)} you would need to instantiate");
                    return null;

                case PageView.eType.Scroller:
                    // Find returns the first match, so if the list holds two prefabs of the same
                    // type the earlier one is used.
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_Scroller));
                    break;

                case PageView.eType.InputFieldForm:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_InputFieldForm));
                    break;

                case PageView.eType.Credits:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_Credits));
                    break;

                case PageView.eType.ResetFriendCode:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_ResetFriendCode));
                    break;

                case PageView.eType.LegalText:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_LegalText));
                    break;

                case PageView.eType.GDPR:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_GDPR));
                    break;

                case PageView.eType.AccountDelete:
                    targetPrefab = List_PageViewPrefabs.Find(x => x.GetType() == typeof(PageView_AccountDelete));
                    break;

                // An unknown kind logs here and then falls through to the null check below, which
                // logs a second error and returns null.
                default:
                    LogService.LogError("PageViewType unknown.");
                    break;
            }

            if (targetPrefab == null)
            {
                LogService.LogError("PageView Prefabe not found! Please check if it has attached to Panel_Settings");
                return null;
            }

            return GameObject.Instantiate(targetPrefab, m_ContentHolder);
        }

        public void UpdateTime(string text)
        {
            m_TimeText.text = text;
        }

        //Callbacks
        public void OnBackButtonPressed()
        {
            // These handlers only forward to the matching public Action; the real handling lives
            // with whatever code assigned it.
            OnBackButtonPressedEvent.AttemptInvoke();
        }

        public void OnExitButtonPressed()
        {
            OnExitButtonPressedEvent.AttemptInvoke();
        }

        public void OnChangeLogPressed()
        {
            OnChangeLogPressedEvent.AttemptInvoke();
        }
    }
}

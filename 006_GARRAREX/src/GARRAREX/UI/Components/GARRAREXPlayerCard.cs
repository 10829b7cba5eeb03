/*
 * Shows the player's level bar, profile picture and name, subscription-tier visuals and a
 * free-currency button, as either a standard or a fashion card. Setup runs once from Awake and
 * subscribes to tier changes until OnDestroy. While the card is enabled and a level slider is
 * assigned, XP manager callbacks refresh the bar, and a level-up flag set by one callback is used
 * up in CheckLevelUp once the bar update finishes. In fashion mode the level values come from the
 * fashion manager instead of the user and XP manager. The button handlers send actions to the top
 * bar panel when one exists, and otherwise push the matching game state.
 */
namespace GARRAREX.UI.Components
{
    using System;
    using GARRAREX.UI.Panels;
    using GARRAREX.Utils.Extensions;
    using Brivator;
    using Metrics = Brivator.Metrics;
    using UnityEngine;

    public class GARRAREXPlayerCard : MonoBehaviour
    {
        //Configuration
        [Header("Configuration")]
        [SerializeField] private bool m_IsFashion;
        /// <summary>
        /// When true, XP refreshes from OnEnable, the XP-updated callback and the XP-increase
        /// callback are all skipped, but OnLevelIncreaseCallback still updates the bar.
        /// </summary>
        [SerializeField] private bool m_ManuallyControlled;
        /// <summary>
        /// Only a top-bar card can have an interactable profile button, shows the nickname on
        /// enable, and passes store and free actions to the top bar panel.
        /// </summary>
        [SerializeField] private bool m_IsTopBar;
        /// <summary>
        /// When set, Setup leaves the profile button's interactable state exactly as it was
        /// serialized.
        /// </summary>
        [SerializeField] private bool m_ForceProfileButton;

        //Level
        [Header("Level Components")]
        [SerializeField] private LevelSlider m_Level;
        [SerializeField] private GARRAREXImage m_LevelImg;
        [SerializeField] private GARRAREXTextMeshProUGUI m_LevelTxt;
        /// <summary>
        /// Together with the visible flag from the XP manager, this decides whether an XP gain
        /// spawns a floating XP effect.
        /// </summary>
        [SerializeField] private bool m_XPEffect = true;

        //Profile
        [Header("Profile Components")]
        [SerializeField] private GARRAREXButton m_ProfileButton;
        [SerializeField] private GARRAREXTextMeshProUGUI m_ProfileName;
        [SerializeField] private GARRAREXProfilePicture m_LWKDProfile;
        [SerializeField] private GARRAREXImage m_ProfileGlow;

        //Subscriptions
        [Header("Subscription Components")]
        [SerializeField] private bool m_ShowVIPTier;
        /// <summary>
        /// SetupSubscription uses the first entry whose tier matches; later duplicates are ignored.
        /// </summary>
        [SerializeField] private SubscriptionLevelData[] m_SubscriptionLevelData;

        //Currency
        [Header("Currency Components")]
        [SerializeField] private GARRAREXButton m_FreeButton;

        /// <summary>
        /// Set by OnLevelIncreaseCallback and cleared by CheckLevelUp, so a level-up panel waits
        /// until the bar has finished updating.
        /// </summary>
        private bool m_ShowLevelUp;
        /// <summary>
        /// Keeps Setup from running more than once.
        /// </summary>
        private bool m_IsSetup;

        /// <summary>
        /// The tier-change handler is subscribed here and removed in OnDestroy, so it stays
        /// attached while the card is disabled.
        /// </summary>
        private void Awake()
        {
            Setup();

            Services.User.OnSubscriptionTierChangeEvent += OnSubscriptionTierChangeEvent;
        }

        private void OnDestroy()
        {
            Services.User.OnSubscriptionTierChangeEvent -= OnSubscriptionTierChangeEvent;
        }

        /// <summary>
        /// Order matters: SetupLevel sets the default slider colour first, and SetupSubscription
        /// can then replace it with tier visuals. The profile button is interactable only on a
        /// non-fashion top bar while no profile state is on the stack.
        /// </summary>
        private void Setup()
        {
            if (!m_IsSetup)
            {
                m_IsSetup = true;

                SetupProfile();
                SetupLevel();
                SetupSubscription();
                SetupFreeButton();

                if (m_ProfileButton != null && !m_ForceProfileButton)
                    m_ProfileButton.interactable = m_IsTopBar && !Services.GameStateManager.HasState<State_Profile>() && !m_IsFashion;
            }
        }

        private void SetupProfile()
        {
            if (m_LWKDProfile == null)
                return;

            // Loads the current user's picture at the 128 size.
            m_LWKDProfile.LoadUser(ProfileImgData.eSize.x128);
        }

        /// <summary>
        /// The level text colour, slider colour and badge image each come from one of two fixed
        /// choices, picked by m_IsFashion. The badge loads only in play mode, so edit mode never
        /// requests the image.
        /// </summary>
        private void SetupLevel()
        {
            if (m_LevelTxt != null)
                m_LevelTxt.color = m_IsFashion ? Color.white : Color.black;

            if (m_Level != null)
            {
                Color color;
                ColorUtility.TryParseHtmlString(m_IsFashion ? "#be00ff" : "#12d0ed", out color);
                m_Level.SliderImg.color = color;
            }

            if (m_LevelImg != null && Application.isPlaying)
                m_LevelImg.LoadImage(m_IsFashion ? "Fashion/fashion_xp_badge" : "Common/icon_Defaultbadge");
        }

        /// <summary>
        /// With m_ShowVIPTier false the tier is always Free. If no entry matches, the function
        /// returns early and the colours from SetupLevel stay. On a match the level sprite and
        /// colour are replaced, and the profile glow is shown with the tier's sprite unless the
        /// tier is Free, in which case it is hidden.
        /// </summary>
        private void SetupSubscription()
        {
            //If it is not to be shown, force to Free
            eSubscriptionTier tier = m_ShowVIPTier ? Services.User.SubscriptionTier : eSubscriptionTier.Free;

            //Find matching subscription tier
            SubscriptionLevelData? desiredData = null;
            for (int i = 0; i < m_SubscriptionLevelData.Length; i++)
            {
                if (m_SubscriptionLevelData[i].SubscriptionTier == tier)
                {
                    desiredData = m_SubscriptionLevelData[i];
                    break;
                }
            }

            //Check whether a match data was found
            if (desiredData == null)
                return;

            //Set to corresponding tier visuals
            m_Level.SliderImg.SetSprite(desiredData.Value.LevelSprite);
            // Replaces the colour that SetupLevel gave the slider.
            m_Level.SliderImg.color = desiredData.Value.LevelColor;

            //Set subscription profile image
            if (tier != eSubscriptionTier.Free)
            {
                m_ProfileGlow.SetSprite(desiredData.Value.ProfileSprite);
                m_ProfileGlow.gameObject.SetActive(true);
            }
            else
            {
                m_ProfileGlow.gameObject.SetActive(false);
            }
        }

        private void SetupFreeButton()
        {
            if (m_FreeButton == null)
                return;

            m_FreeButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The first refresh is instant so the bar does not slide from an old value. Callbacks are
        /// added only when a level slider exists, matching the removal in OnDisable. An empty
        /// nickname falls back to a fixed name; otherwise the processed nickname is used if it is
        /// not null, and the raw one is kept as its unprocessed text.
        /// </summary>
        private void OnEnable()
        {
            //Do not update XP data if Manual Control is active
            if (!m_ManuallyControlled)
            {
                UpdateXP(true);
            }

            if (m_Level != null)
            {
                Services.XPManager.m_ShowLevelUpCallback += OnLevelIncreaseCallback;
                Services.XPManager.m_XPIncreaseCallback += OnXpIncreaseCallback;
                Services.XPManager.m_XPUpdatedCallback += OnXpUpdatedCallback;
            }

            if (m_IsTopBar && Application.isPlaying)
            {
                bool nicknameIsNull = string.IsNullOrEmpty(Services.User.Nickname);
                string nickname = nicknameIsNull ? "Avakin" : Services.User.Nickname;
                string processedName = nicknameIsNull ? "Avakin" : Services.User.ProcessedNickname;

                if (processedName != null)
                    m_ProfileName.SetProcessedText(processedName, unprocessedText: nickname);
                else
                    m_ProfileName.text = nickname;
            }
        }

        private void OnDisable()
        {
            if (m_Level != null)
            {
                Services.XPManager.m_ShowLevelUpCallback -= OnLevelIncreaseCallback;
                Services.XPManager.m_XPIncreaseCallback -= OnXpIncreaseCallback;
                Services.XPManager.m_XPUpdatedCallback -= OnXpUpdatedCallback;
            }
        }

        private void OnXpUpdatedCallback()
        {
            if (!m_ManuallyControlled)
                UpdateXP();
        }

        /// <summary>
        /// Ignores m_ManuallyControlled: it sets the flag and refreshes the bar, so the level-up
        /// panel follows once that update completes.
        /// </summary>
        private void OnLevelIncreaseCallback()
        {
            m_ShowLevelUp = true;
            UpdateXP();
        }

        /// <summary>
        /// The effect is spawned only under automatic control, with the effect enabled and the gain
        /// marked visible.
        /// </summary>
        private void OnXpIncreaseCallback(int xp, bool visible)
        {
            //Do not update XP data if Manual Control is active
            if (!m_ManuallyControlled)
            {
                UpdateXP();

                if (m_XPEffect && visible)
                    SpawnXPEffect(xp);
            }
        }

        /// <summary>
        /// Passes progress within the current level, not total XP. For example, XP 1500 with the
        /// current level starting at 1000 and the next at 2000 gives current 500 of next 1000. In
        /// fashion mode the same sums use FXPData's LevelXPMin and LevelXPMax.
        /// </summary>
        private void UpdateXP(bool instant = false)
        {
            if (m_IsFashion)
            {
                UpdateLevel(Services.FashionManager.FXPData.Level,
                            Services.FashionManager.FXPData.XP - Services.FashionManager.FXPData.LevelXPMin,
                            Services.FashionManager.FXPData.LevelXPMax - Services.FashionManager.FXPData.LevelXPMin,
                            instant,
                            Services.FashionManager.FXPData.ReachedMaxLevel,
                            CheckLevelUp);

            }
            else
            {
                UpdateLevel(Services.User.XPLevel,
                            Services.User.XP - Services.XPManager.XPCurrLvl,
                            Services.XPManager.XPNextLvl - Services.XPManager.XPCurrLvl,
                            instant,
                            Services.XPManager.ReachedMaxLevel,
                            CheckLevelUp);
            }
        }

        /// <summary>
        /// With no slider it returns before the callback, so a pending level-up waits for a later
        /// update. Instant updates call Set and then the callback right away; otherwise the
        /// callback is handed to SlideTo. At max level, next is passed as 0 and the callback runs
        /// immediately.
        /// </summary>
        private void UpdateLevel(int level, int current, int next, bool instant, bool maxLevel, Action callback)
        {
            if (m_Level == null)
                return;

            if (!maxLevel)
            {
                if (instant)
                {
                    m_Level.Set(level, current, next);
                    callback.AttemptInvoke();
                }
                else
                {
                    m_Level.SlideTo(level, current, next, callback);
                }
            }
            else
            {
                m_Level.Set(level, current, 0);
                callback.AttemptInvoke();
            }
        }

        /// <summary>
        /// Clears the flag before acting, so repeated completions show the panel only once per
        /// level-up. It shows the level-up panel, logs the level, and sends a level-achieved event
        /// with the level as a string to two metrics platforms, each under its own event and key
        /// names.
        /// </summary>
        private void CheckLevelUp()
        {
            if (m_ShowLevelUp)
            {
                m_ShowLevelUp = false;
                Services.XPManager.ShowLevelUpPanel();

                LogService.Log("user xp level ****" + Services.User.XPLevel);

                Metrics.IMetricsTracker afMetrics = Services.GARRAREXMetrics.GetPlatform(Metrics.GARRAREXMetrics.Platform.AppsFlyer);
                afMetrics.SendAppEvent("af_level_achieved", new System.Collections.Generic.Dictionary<string, string>() { { "af_level", Services.User.XPLevel.ToString() } });

                Metrics.IMetricsTracker firebaseMetrics = Services.GARRAREXMetrics.GetPlatform(Metrics.GARRAREXMetrics.Platform.Firebase);
                firebaseMetrics.SendAppEvent("level_achieved", new System.Collections.Generic.Dictionary<string, string>() { { "level", Services.User.XPLevel.ToString() } });
            }
        }

        /// <summary>
        /// Reuses an existing effects panel, pushes one if none exists, and passes the callback,
        /// null by default, on to SpawnXp.
        /// </summary>
        private static void SpawnXPEffect(int xp, Action callback = null)
        {
            Panel_Effects panel = Services.UIManager.Get<Panel_Effects>();
            if (panel == null)
                panel = Services.UIManager.Push<Panel_Effects>();

            panel.SpawnXp(xp, callback);
        }

        /// <summary>
        /// Tier changes are ignored when the VIP tier is not shown, since SetupSubscription would
        /// pick Free again anyway.
        /// </summary>
        private void OnSubscriptionTierChangeEvent()
        {
            if (m_ShowVIPTier)
                SetupSubscription();
        }

        /// <summary>
        /// Works only on a non-fashion top bar. If a profile state is already on the stack, it pops
        /// back to it; else a live top bar panel (the pattern checks both C# null and a destroyed
        /// Unity object) handles the action; else the user's own profile is pushed.
        /// </summary>
        public void OnBtnUser()
        {
            if (!m_IsTopBar || m_IsFashion)
                return;

            if (Services.GameStateManager.HasState<State_Profile>())
                Services.GameStateManager.PopUntil<State_Profile>();
            else if (Services.UIManager.Get<Panel_TopBar>() is { } panel && panel)
                panel.OnBtnLevel();
            else
                Services.GameStateManager.Push<State_Profile>(Services.User.SouqaID);
        }

        /// <summary>
        /// Does nothing while the store panel is active. A top-bar card hands off to the top bar
        /// panel; any other card pushes the store with a fixed source tag, unless in-app purchases
        /// are disabled.
        /// </summary>
        public void OnBtnStore()
        {
            if (Services.UIManager.GetActive<Panel_Store>())
                return;

            if (m_IsTopBar && Services.UIManager.Get<Panel_TopBar>() is { } panel && panel)
            {
                panel.OnBtnCurrency();
                return;
            }

            if (!Services.User.IAPIsDisabled())
                Services.GameStateManager.Push<State_Store>(new State_Store.AttachStoreData("cut_down_top_bar"));
        }

        /// <summary>
        /// Does nothing when an earn-coins state is already on the stack; otherwise it uses the top
        /// bar panel for a top-bar card, or pushes that state.
        /// </summary>
        public void OnBtnFree()
        {
            if (Services.GameStateManager.HasState<State_EarnCoins>())
                return;

            if (m_IsTopBar && Services.UIManager.Get<Panel_TopBar>() is { } panel && panel)
                panel.OnBtnFree();
            else
                Services.GameStateManager.Push<State_EarnCoins>();
        }

        /// <summary>
        /// One Inspector row that maps a subscription tier to its profile glow sprite, level bar
        /// sprite and level bar colour.
        /// </summary>
        [Serializable]
        private struct SubscriptionLevelData
        {
            [SerializeField] public eSubscriptionTier SubscriptionTier;
            [SerializeField] public Sprite ProfileSprite;
            [SerializeField] public Sprite LevelSprite;
            [SerializeField] public Color LevelColor;
        }
    }
}

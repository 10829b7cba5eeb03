/*
 * Shows a full-screen popup that presents a list of reward claims one at a time, each with its own
 * title, message, images, sound and intro animation. The list comes from three places: a Settings
 * object whose BaseReward is expanded by SetupRewardsAsync, a list passed in directly, or a
 * dictionary payload read by InitialiseAsync. Shop items in the first and last cases are fetched
 * over several frames, so m_RewardsPopulated gates the first display. Each continue tap or back
 * press advances m_CurrentRewardIndex through DisplayNextReward, and the intro animation starts
 * only once the base, main and background image callbacks have all fired. Currency rewards show
 * the balance minus the pending totals in _rewardAmount, then spawn a balance effect that restores
 * the real value. Reset runs before every initialise because it clears the list, flags, callbacks
 * and index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TMPro;
using static Cysharp.Text.ZString;

namespace GARRAREX.UI.Panels
{
    public class Panel_AwardItem : Panel_BaseMiniGame
    {
        /// <summary>
        /// One entry is built for each non-empty bronze, silver or gold tag in the private
        /// Initialise, pairing the tag with its overlay sprite. The list is handed to
        /// m_ShopItemUI.Initialise together with each shop reward.
        /// </summary>
        public class CustomSingleItemBackgroundData
        {
            public bool ShowItemText;
            public string ItemTag;
            public Sprite BackgroundImage;
            public Vector2 LocalPosition = Vector2.zero;
            public Vector2 ImageSizeDelta = Vector2.one;
        }
        
        /// <summary>
        /// When an instance is set, DisplayReward fills the custom title and title images instead
        /// of the per-reward title text, and a non-empty Message replaces every reward's own
        /// message.
        /// </summary>
        public class CustomSettings
        {
            public string Title;
            public string Message;
            public string TitleImageUrl;
            public string TitleInnerImageUrl;
            public string BackgroundImageUrl;

            public string BronzeItemTag;
            public string SilverItemTag;
            public string GoldItemTag;

            public bool ShowSingleItemText;
            public Vector2 CustomSingleItemLocalPosition = Vector2.zero;
            public Vector2 CustomSingleItemSize = Vector2.one;
            public Color TitleColour = Color.black;

            public CustomSettings() { }

            /// <summary>
            /// Each field is an out argument, so GetValidEntry must assign it even when a key is
            /// absent. The field initialisers (Vector2.zero, Vector2.one, Color.black) are
            /// therefore replaced by whatever it writes, not kept as fallbacks.
            /// </summary>
            public CustomSettings(Dictionary<string, object> settingsData)
            {
                settingsData.GetValidEntry<string>("title", out Title);
                settingsData.GetValidEntry<string>("message", out Message);
                settingsData.GetValidEntry<string>("title_image_url", out TitleImageUrl);
                settingsData.GetValidEntry<string>("title_inner_url", out TitleInnerImageUrl);
                settingsData.GetValidEntry<string>("background_url", out BackgroundImageUrl);

                settingsData.GetValidEntry<string>("bronze_item_tag", out BronzeItemTag);
                settingsData.GetValidEntry<string>("silver_item_tag", out SilverItemTag);
                settingsData.GetValidEntry<string>("gold_item_tag", out GoldItemTag);
                settingsData.GetValidEntry<bool>("show_single_text", out ShowSingleItemText);
                settingsData.GetValidEntry<Vector2>("single_item_local_pos", out CustomSingleItemLocalPosition);
                settingsData.GetValidEntry<Vector2>("single_item_size", out CustomSingleItemSize);
                
                settingsData.GetValidEntry<Color>("title_color", out TitleColour);
            }
        }
        
        /// <summary>
        /// Input for Initialise(Settings). Reward is expanded into claim entries by
        /// SetupRewardsAsync, and the three RewardUI values are attached to the badge, level-up and
        /// shop entries it builds. OnShowAddButtonCallback ends up in
        /// OnShowAdButtonPressedCallback.
        /// </summary>
        public class Settings
        {
            public BaseReward Reward;
            public string Title;
            public Action OnDisplayedAllRewardsCallback;
            public Action OnShowAddButtonCallback;
            
            //Override settings
            public global::BaseClaimData.RewardUI BadgeDataUI;
            public global::BaseClaimData.RewardUI LevelUpDataUI;
            public global::BaseClaimData.RewardUI ShopItemDataUI;

            //Custom settings
            public CustomSettings CustomData;
        }


        /// <summary>
        /// Pairs a reward type with a currency sprite and text and effect colours. It is marked
        /// serializable so Unity can store it in serialized data.
        /// </summary>
        [Serializable]
        class CurrencyAward
        {
            public global::BaseClaimData.RewardType m_AwardType;
            public Sprite m_CurrencyImage;
            public Color m_TextColour = Color.white;
            public Color m_EffectColour = Color.white;
        }

        #region Constants

        /// <summary>
        /// Duration of the image root growing from scale 0 to 1 in AnimateRootImageScale.
        /// </summary>
        private const float ScaleDuration = 0.5f;
        private const float FlipDuration = 0.1f;

        private const float PreFlipDelay = 0.2f;

        /// <summary>
        /// AnimateMainImageFlip snaps scale X to -1, waits PreFlipDelay, then runs six linear 0.1 s
        /// steps through -0.1, 1, 0.1, -1, -0.1 and 1. This ends facing forward 0.8 s after the
        /// sequence starts.
        /// </summary>
        private const float FlipSequence1 = -0.1f;
        private const float FlipSequence2 = 1f;
        private const float FlipSequence3 = 0.1f;
        private const float FlipSequence4 = -1f;
        private const float FlipSequence5 = -0.1f;
        private const float FlipSequence6 = 1f;

        private const int NoOfFlips = 6;

        /// <summary>
        /// The main image parent grows to 1.2 over ImageScaleDuration, then eases back to 1 over
        /// ImageScaleDownDuration.
        /// </summary>
        private const float ImageScale = 1.2f;

        private const float ImageScaleDuration = 0.2f;
        private const float ImageScaleDownDuration = 1f;

        /// <summary>
        /// After ImageColourDelay the base image fades from alpha 1 to 0 over ImageColourDuration,
        /// leaving only the main image visible.
        /// </summary>
        private const float ImageColourDuration = 1f;
        private const float ImageColourDelay = 0.5f;

        /// <summary>
        /// For currency rewards, the icon and glow slide to x -190 and the label holder to x 200
        /// after 0.8 s. The amount and name fade in at 0.9 s. CurrencyIconEndPosition is also the x
        /// of the effect spawn point set in Awake.
        /// </summary>
        private const Ease CurrencyIconMovementEaseType = Ease.OutCirc;
        private const float CurrencyIconMovementDuration = 0.3f;
        private const float CurrencyIconMovementDelay = 0.8f;
        private const float CurrencyIconEndPosition = -190f;

        private const Ease CurrencyTextMovementEaseType = Ease.OutCirc;
        private const float CurrencyTextMovementDuration = 0.25f;
        private const float CurrencyTextMovementDelay = 0.8f;
        private const float CurrencyTextEndPosition = 200f;

        private const Ease CurrencyTextFadeEaseType = Ease.OutCirc;
        private const float CurrencyTextFadeDuration = 0.25f;
        private const float CurrencyTextFadeDelay = 0.9f;

        /// <summary>
        /// Title and message fade in over 0.6 s after 0.8 s. The continue text waits 3 s on normal
        /// rewards, but uses no delay when a shop reward's items finish animating.
        /// </summary>
        private const Ease TitleTextFadeEaseType = Ease.OutCirc;
        private const float TitleTextFadeDuration = 0.6f;
        private const float TitleTextFadeDelay = 0.8f;

        private const Ease ContinueTextFadeEaseType = Ease.OutCirc;
        private const float ContinueTextFadeDuration = 0.4f;
        private const float ContinueTextFadeDelay = 3f;

        #endregion

        #region Fields

        /// <summary>
        /// SetupLevelUpXpPopupData writes this colour into the level-up RewardUI's EffectColour,
        /// overriding whatever that object carried.
        /// </summary>
        [SerializeField]
        public Color m_LevelUpEffectColour = Color.white;
        /// <summary>
        /// Used as the effect colour when a shop reward arrives without any RewardDataUI.
        /// </summary>
        [SerializeField] private Color m_DefaultShopItemEffectColor = Color.white;
        
        /// <summary>
        /// Balance widget shown only for currency rewards whose ShowCurrencyBalance is set. Slot 0
        /// is re-keyed to the rewarded currency and slot 1 is hidden.
        /// </summary>
        [Header("Top Left Balance")]
        [SerializeField]
        private GARRAREXCurrency m_Currency = null;

        [Header("Common")]
        [SerializeField]
        private GARRAREXImage m_BackgroundImage = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_ContinueButtonText = null;

        [SerializeField]
        private GARRAREXButton m_ContinueButton = null;

        [SerializeField]
        private GARRAREXButton m_ShowAdButton = null;

        [SerializeField]
        private GARRAREXButton m_CloseButton = null;

        [SerializeField]
        private Transform m_ShowAdButtonTransform = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TitleText = null;

        [SerializeField]
        private GameObject m_ImageRoot = null;

        [SerializeField]
        private GARRAREXImage m_MainImage = null;

        [SerializeField]
        private GARRAREXImage m_BaseMainImage = null;

        [SerializeField]
        private GameObject m_MainImageParent = null;

        /// <summary>
        /// Copied from the current reward at the end of DisplayReward. It is read by
        /// OnAllImagesLoaded to pick shadow, glow or neither, and by AnimateCurrencyPopup to decide
        /// whether the glow moves with the icon.
        /// </summary>
        private global::BaseClaimData.Shadow m_ShadowType = global::BaseClaimData.Shadow.None;

        [Header("Shadow Effect")]
        [SerializeField]
        private GameObject m_ShadowGObject = null;

        [SerializeField]
        private GARRAREXImage m_ShadowImage = null;

        [Header("Glow Effect")]
        [SerializeField]
        private GameObject m_GlowGObject = null;

        [SerializeField]
        private GARRAREXImage m_GlowImage = null;

        [SerializeField]
        private ParticleSystem m_GlowParticle = null;

        [Space]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_MessageText = null;

        [SerializeField]
        private GARRAREXShine m_ShineSFX = null;

        [SerializeField]
        private GARRAREXImage m_MaskImage = null;

        [Header("Currency")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_CurrencyNameText = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_CurrencyAmountText = null;

        [SerializeField]
        private GameObject m_CurrencyLabelsHolder = null;

        [Header("Level Up UI")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_LevelUpXpText = null;

        [Header("Shop Items")]
        [SerializeField]
        private RewardShopItemUI m_ShopItemUI = null;

        /// <summary>
        /// SpawnBalanceEffect sends the currency effect to the top anchor when the widget reports
        /// index 0 and to the bottom anchor for index 1. Any other index also goes to the top
        /// anchor.
        /// </summary>
        [Header("Currency UI")]
        [SerializeField]
        private RectTransform m_TopEffectAnchor = null;

        [SerializeField]
        private RectTransform m_BottomEffectAnchor = null;

        [Header("Custom Title")]
        [SerializeField]
        private GameObject m_CustomlItemsRoot;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_CustomTitle;
        [SerializeField]
        private GARRAREXImage m_CustomTitleImage;
        [SerializeField]
        private GARRAREXImage m_CustomTitleInnerImage;

        /// <summary>
        /// Overlay sprites paired with the bronze, silver and gold item tags from CustomSettings.
        /// </summary>
        [Header("Custom Item Overlays")]
        [SerializeField]
        private Sprite m_BronzeOverlay;
        [SerializeField]
        private Sprite m_SilverOverlay;
        [SerializeField]
        private Sprite m_GoldOverlay;

        
        /// <summary>
        /// Cleared before each reward and set only by the image-loaded callbacks. OnAllImagesLoaded
        /// proceeds only when all three are true.
        /// </summary>
        private bool m_LoadedMainImage;
        private bool m_LoadedBaseImage;
        private bool m_LoadedBgImage;

        /// <summary>
        /// Title used when there is no custom data and the reward's RewardUI carries no TitleText.
        /// </summary>
        private string m_DefaultTitle;
        private CustomSettings m_CustomData;

        /// <summary>
        /// Created once with room for three entries and cleared at the start of each private
        /// Initialise, so overlays from a previous run never carry over.
        /// </summary>
        private List<CustomSingleItemBackgroundData> m_SingleItemCustomData;

        /// <summary>
        /// m_CurrentRewardIndex is -1 before the first reward is shown; DisplayNextReward
        /// increments it before indexing. m_RewardsPopulated is true only once the list is
        /// complete.
        /// </summary>
        private List<global::BaseClaimData> m_Rewards;
        private bool m_RewardsPopulated;
        private int m_CurrentRewardIndex = -1;

        /// <summary>
        /// Maps a currency key to the summed amount of all unclaimed currency rewards. It is
        /// subtracted from the live balance so the widget first shows the pre-reward value. For
        /// example, unclaimed rewards of 50 and 25 coins give 75.
        /// </summary>
        private readonly Dictionary<string, int> _rewardAmount = new Dictionary<string, int>();

        /// <summary>
        /// Clips from rewards flagged AudioClipDestroyOnFinished, collected without duplicates and
        /// unloaded with Resources.UnloadAsset when the panel is destroyed.
        /// </summary>
        private List<AudioClip> m_AudioClipList;

        private Action m_OnDisplayedAllRewardsCallback;

        public Action OnPanelHideCallback;
        public Action OnShowAdButtonPressedCallback;

        //Animation
        private Color m_EffectColour = Color.white;
        /// <summary>
        /// Set in Awake to (-190, 25, 0), the spot the currency icon slides to, so the balance
        /// effect starts where the icon ends.
        /// </summary>
        private Vector3 m_SpawnCurrencyEffectPosition = Vector3.zero;

        /// <summary>
        /// Kept so a running root or continue-text sequence can be killed before a new one starts.
        /// The continue-text sequence is also killed when a shop reward is shown.
        /// </summary>
        private Sequence m_RootSequence;
        private Sequence m_ContinueTextSequence;
        #endregion

        #region Properties

        public override bool IsFullScreen => true;

        public override ePanelLocation PanelLocation => ePanelLocation.All;
        
        #endregion

        #region MonoBehaviour Methods
        
        /// <summary>
        /// Walks every reward and adds the Amount of each unclaimed currency entry to its key,
        /// creating the key on first sight. It only adds, so recomputing needs a cleared dictionary
        /// first. SetupRewardsAsync adds currency entries before its first yield, and
        /// StartCoroutine runs up to that yield at once, so they exist when the private Initialise
        /// calls this.
        /// </summary>
        private void GenerateRewardAmount()
        {
            for (int i = 0; i < m_Rewards.Count; i++)
            {
                if (!m_Rewards[i].Claimed)
                {
                    string key;
                    if (m_Rewards[i] is CurrencyClaimData currencyClaimData)
                    {
                        key = currencyClaimData.Key;
                        if (_rewardAmount.ContainsKey(key))
                        {
                            _rewardAmount[key] += m_Rewards[i].Amount;
                        }
                        else
                        {
                            _rewardAmount.Add(key, m_Rewards[i].Amount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return amount for specific currency exist
        /// return 0 if not opened yet
        /// </summary>
        private int GetRewardAmount(string key)
        {
            // Returns 0 for a key never summed or already removed by DeleteRewardAmount, so the
            // widget then shows the full balance.
            if (!_rewardAmount.ContainsKey(key))
            {
                return 0;
            }
                
            return _rewardAmount[key];
        }

        /// <summary>
        /// Delete key after open it
        /// </summary>
        /// <param name="key"></param>
        private void DeleteRewardAmount(string key)
        {
            // Called from SpawnBalanceEffect after the widget has the real balance. Once the key
            // is gone, later displays of that currency subtract nothing.
            if (_rewardAmount.ContainsKey(key))
            {
                _rewardAmount.Remove(key);
            }
        }

        /// <summary>
        /// The y of 25 offsets the effect spawn point slightly above the icon's end position.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_SpawnCurrencyEffectPosition = new Vector3(CurrencyIconEndPosition, 25f, 0f);
        }

        /// <summary>
        /// Reset runs first so the back delegate is deregistered and the images are disposed.
        /// Collected clips are then unloaded. Kill with false stops the ad button's scale tween
        /// without jumping it to its end.
        /// </summary>
        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();

            Reset();
            
            if(m_AudioClipList != null)
            {
                foreach(AudioClip audioClip in m_AudioClipList)
                {
                    Resources.UnloadAsset(audioClip);
                }
            }
            
            DOTween.Kill(m_ShowAdButtonTransform, false);
        }

        /// <summary>
        /// Lets the owner react to the panel hiding, whether the last reward was dismissed or the
        /// panel was popped elsewhere.
        /// </summary>
        protected override void OnBeforeHide()
        {
            base.OnBeforeHide();
            OnPanelHideCallback?.Invoke();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only settings[0] is read, and it must be a Settings instance. Otherwise the error is
        /// logged, the panel pops itself and false is returned. Any further elements are ignored.
        /// </summary>
        public override bool SetupPanel(string panelID, int openedActionID, params object[] settings)
        {
            base.SetupPanel(panelID, openedActionID, settings);
            
            if(settings == null || settings.Length < 1)
            {
                LogService.LogError("Invalid settings parameters passed", null);
                
                Services.UIManager.Pop(this);
                return false;
            }

            if(!(settings[0] is Settings))
            {
                LogService.LogError("Invalid first settings parameter. Expected Settings.", null);
                
                Services.UIManager.Pop(this);
                return false;
            }
            
            Initialise((Settings)settings[0]);
            return true;
        }

        /// <summary>
        /// Reset runs before m_CustomData is assigned because Reset nulls it. SetupRewards starts
        /// its coroutine, and if that finishes without yielding (no shop items), the private
        /// Initialise displays the first reward at once.
        /// </summary>
        public void Initialise(Settings settings)
        {
            Reset();

            if (settings == null)
            {
                LogService.LogError("Failed to initialise popup. Invalid AwardPanelSettings.", null);
                Services.UIManager.Pop(this);

                return;
            }

            m_CustomData = settings.CustomData;
            SetupRewards(settings.Reward, settings.BadgeDataUI, settings.LevelUpDataUI, settings.ShopItemDataUI);
            Initialise(settings.Title, settings.OnDisplayedAllRewardsCallback, settings.OnShowAddButtonCallback);
        }

        /// <summary>
        /// The list is kept by reference, not copied. The panel then owns it, and the next Reset
        /// calls Clear on that same list object.
        /// </summary>
        public void Initialise(string title, List<global::BaseClaimData> rewards, Action onDisplayedAllRewardsCallback = null,
            Action onShowAdButtonPressedCallback = null, CustomSettings customData = null)
        {
            Reset();

            if(rewards == null || rewards.Count == 0)
            {
                LogService.LogError("Failed to initialise popup. Invalid list of RewardClaimData passed.", null);
                Services.UIManager.Pop(this);

                return;
            }

            m_Rewards = rewards;
            m_RewardsPopulated = true;
            m_CustomData = customData;
            
            Initialise(title, onDisplayedAllRewardsCallback, onShowAdButtonPressedCallback);
        }
        
        /// <summary>
        /// Works through a coroutine because shop items named in the payload are fetched
        /// asynchronously before the list can be built.
        /// </summary>
        public void Initialise(IDictionary<string, object> rewardData)
        {
            StartCoroutine(InitialiseAsync(rewardData));
        }

        /// <summary>
        /// Reads the keys title, base_reward, shop_ui, badge_ui, level_ui, custom_settings and
        /// reward_data. When reward_data is present it alone defines the list and base_reward is
        /// not expanded. The callbacks passed on are never set on this path, so they are null.
        /// </summary>
        private IEnumerator InitialiseAsync(IDictionary<string, object> rewardData)
        {
            Settings settings = new Settings();

            rewardData.GetValidEntry<string>("title", out settings.Title);
            
            if (rewardData.ContainsKey("base_reward"))
            {
                settings.Reward = new BaseReward((Dictionary<string, object>) rewardData["base_reward"]);
            }
            if (rewardData.ContainsKey("shop_ui"))
            {
                settings.ShopItemDataUI = new global::BaseClaimData.RewardUI((Dictionary<string, object>) rewardData["shop_ui"]);
            }
            if (rewardData.ContainsKey("badge_ui"))
            {
                settings.BadgeDataUI = new global::BaseClaimData.RewardUI((Dictionary<string, object>) rewardData["badge_ui"]);
            }
            if (rewardData.ContainsKey("level_ui"))
            {
                settings.LevelUpDataUI = new global::BaseClaimData.RewardUI((Dictionary<string, object>) rewardData["level_ui"]);
            }
            if (rewardData.ContainsKey("custom_settings"))
            {
                // Assigned directly to the field rather than to settings, so the private
                // Initialise picks it up from m_CustomData.
                m_CustomData = new CustomSettings((Dictionary<string, object>) rewardData["custom_settings"]);
            }
            if (rewardData.ContainsKey("reward_data"))
            {
                rewardData.GetValidEntry("reward_data", out List<object> rewardClaimData);
                var rewardClaimDataList = new List<global::BaseClaimData>();
                
                for (int i = 0; i < rewardClaimData.Count; i++)
                {
                    Dictionary<string, object> claimData = (Dictionary<string, object>) rewardClaimData[i];
                    
                    claimData.GetValidEntry<int>("amount", out int rewardAmount);
                    // reward_type must name a RewardType member exactly, since Enum.Parse is
                    // case-sensitive by default and throws on an unknown name.
                    var rewardType = (global::BaseClaimData.RewardType) Enum.Parse(typeof(global::BaseClaimData.RewardType), claimData["reward_type"].ToString());

                    List<global::ShopItem> shopItemList = null;
                    // Item ids are fetched one at a time; each yield waits for its Future before
                    // Get is read, so shopItemList keeps the payload's order.
                    if (claimData.GetValidEntry<List<object>>("reward_items", out List<object> shopItems))
                    {
                        if (shopItems != null && shopItems.Count > 0)
                        {
                            shopItemList = new List<global::ShopItem>();
                            for (int j = 0; j < shopItems.Count; j++)
                            {
                                Future<global::ShopItem> shopItemFuture = Services.Shop.GetItemAsync(shopItems[j].ToString());
                                yield return shopItemFuture;
                                
                                shopItemList.Add(shopItemFuture.Get());
                            }

                        }                            
                    }

                    global::BaseClaimData baseClaimData = null;
                    // Only badge, level-up and shop entries are built. Any other type leaves
                    // baseClaimData null and the entry is dropped. A shop entry whose item list is
                    // empty or missing is dropped too.
                    switch (rewardType)
                    {
                        case global::BaseClaimData.RewardType.Badge:
                            baseClaimData = new global::BadgeClaimData(settings.BadgeDataUI);
                            break;
                        case global::BaseClaimData.RewardType.LevelUp:
                            baseClaimData = new global::LevelUpClaimData(rewardAmount, settings.LevelUpDataUI);
                            break;
                        case global::BaseClaimData.RewardType.ShopItem:
                            if (shopItemList != null && shopItemList.Count > 0)
                            {
                                baseClaimData = new global::ShopClaimData(shopItemList, settings.ShopItemDataUI);
                            }
                            break;
                    }

                    if (baseClaimData != null)
                    {
                        rewardClaimDataList.Add(baseClaimData);
                    }
                }

                // The flag is set after the whole list is built, so the Initialise call below
                // finds it true and displays the first reward immediately.
                m_Rewards = rewardClaimDataList;
                m_RewardsPopulated = true;
            }
            else
            {
                SetupRewards(settings.Reward, settings.BadgeDataUI, settings.LevelUpDataUI, settings.ShopItemDataUI);
            }
            
            Initialise(settings.Title, settings.OnDisplayedAllRewardsCallback, settings.OnShowAddButtonCallback);
        }
        
        /// <summary>
        /// Also registered as the back-button delegate, so back behaves like continue. The
        /// all-rewards callback is invoked before Reset, because Reset nulls it. Then Panel_Effects
        /// and this panel are popped.
        /// </summary>
        public void HandleOnContinueButtonClickedCallback()
        {
            if(!DisplayNextReward())
            {
                m_OnDisplayedAllRewardsCallback.AttemptInvoke();

                Reset();

                Services.UIManager.Pop<Panel_Effects>();
                Services.UIManager.Pop(this);
            }
        }

        /// <summary>
        /// Disables the button so repeated presses do not re-run the callback. The advert reward
        /// itself is added through AwardAdvertReward.
        /// </summary>
        public void HandleOnShowAddButtonClickedCallback()
        {
            OnShowAdButtonPressedCallback?.Invoke();

            m_ShowAdButton.interactable = false;
        }

        public bool AwardAdvertReward()
        {
            var advertRewardClaimData = GetCurrentReward()?.RewardDataUI?.AdvertRewardClaimData;
            if(advertRewardClaimData == null)
            {
                return false;
            }
            
            // Inserting right after the current index makes it the next reward shown. For example,
            // at index 1 of three rewards it lands at 2 and the old third moves to 3.
            m_Rewards.Insert(m_CurrentRewardIndex + 1, advertRewardClaimData);

            // This rebuilds the pending totals, the inserted reward's amount included, before it is
            // displayed, so its balance display subtracts it too. Rewards already shown are claimed
            // and are skipped.
            _rewardAmount.Clear();
            GenerateRewardAmount();
            DisplayNextReward();

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies custom data before the first display. A custom background keeps the background
        /// black and the custom title hidden until HandleOnCustomBackgroundImageLoaded runs. It
        /// then builds the overlay list, registers the back delegate, stores callbacks and totals,
        /// and displays now or polls for the list.
        /// </summary>
        private void Initialise(string title, Action onDisplayedAllRewardsCallback, Action onShowAdButtonPressed)
        {
            m_SingleItemCustomData?.Clear();

            if (m_CustomData != null)
            {
                m_TitleText.color = m_CustomData.TitleColour;
                
                if(!string.IsNullOrEmpty(m_CustomData.BackgroundImageUrl))
                {
                    m_CustomlItemsRoot.SetActive(true);
                    m_BackgroundImage.color = Color.black;
                    m_CustomTitle.gameObject.SetActive(false);
                    m_BackgroundImage.LoadImage(m_CustomData.BackgroundImageUrl, HandleOnCustomBackgroundImageLoaded);
                }

                if (m_SingleItemCustomData == null)
                {
                    m_SingleItemCustomData = new List<CustomSingleItemBackgroundData>(3);
                }

                if(!string.IsNullOrEmpty(m_CustomData.BronzeItemTag))
                {
                    m_SingleItemCustomData.Add(new CustomSingleItemBackgroundData()
                    {
                        ItemTag = m_CustomData.BronzeItemTag,
                        BackgroundImage = m_BronzeOverlay,
                        ImageSizeDelta = m_CustomData.CustomSingleItemSize,
                        LocalPosition = m_CustomData.CustomSingleItemLocalPosition,
                        ShowItemText = m_CustomData.ShowSingleItemText
                    });
                }
                
                if(!string.IsNullOrEmpty(m_CustomData.SilverItemTag))
                {
                    m_SingleItemCustomData.Add(new CustomSingleItemBackgroundData()
                    {
                        ItemTag = m_CustomData.SilverItemTag,
                        BackgroundImage = m_SilverOverlay,
                        ImageSizeDelta = m_CustomData.CustomSingleItemSize,
                        LocalPosition = m_CustomData.CustomSingleItemLocalPosition,
                        ShowItemText = m_CustomData.ShowSingleItemText
                    });
                }
                
                if(!string.IsNullOrEmpty(m_CustomData.GoldItemTag))
                {
                    m_SingleItemCustomData.Add(new CustomSingleItemBackgroundData()
                    {
                        ItemTag = m_CustomData.GoldItemTag,
                        BackgroundImage = m_GoldOverlay,
                        ImageSizeDelta = m_CustomData.CustomSingleItemSize,
                        LocalPosition = m_CustomData.CustomSingleItemLocalPosition,
                        ShowItemText = m_CustomData.ShowSingleItemText
                    });
                }
            }
            
            // Paired with the deregistration at the top of Reset, so each initialise leaves
            // exactly this panel's delegate in place.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, HandleOnContinueButtonClickedCallback);

            m_DefaultTitle = title;

            m_OnDisplayedAllRewardsCallback = onDisplayedAllRewardsCallback;
            OnShowAdButtonPressedCallback = onShowAdButtonPressed;

            m_ContinueButtonText.text = Brivator.Localisation.GetText("TapToContinue");
            
            // Totals must exist before the first DisplayReward, since a first currency reward
            // subtracts them from the balance it shows.
            GenerateRewardAmount();
            
            if(m_RewardsPopulated)
            {
                DisplayNextReward();
                return;
            }
            
            
            StartCoroutine(WaitToDisplayRewards());
        }

        /// <summary>
        /// Polls once per frame until SetupRewardsAsync or InitialiseAsync marks the list complete,
        /// then shows the first reward.
        /// </summary>
        private IEnumerator WaitToDisplayRewards()
        {
            while(!m_RewardsPopulated)
            {
                yield return null;
            }
            
            DisplayNextReward();
        }

        /// <summary>
        /// Returns the panel to a blank state: the list is emptied, totals and load flags are
        /// cleared, callbacks are nulled and the index is set back to -1. It runs at the start of
        /// each initialise, after the last reward and on destroy.
        /// </summary>
        private void Reset()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);

            m_Rewards?.Clear();
            _rewardAmount.Clear();
            m_RewardsPopulated = false;

            m_TitleText.text = string.Empty;
            m_CustomData = null;
            m_CustomlItemsRoot.SetActive(false);

            m_ShowAdButton.gameObject.SetActive(false);

            m_BackgroundImage.Dispose();
            m_BackgroundImage.color = Color.black;

            m_MainImage.gameObject.SetActive(false);
            m_MaskImage.overrideSprite = null;
            m_MaskImage.gameObject.SetActive(false);

            m_MessageText.text = string.Empty;

            m_LevelUpXpText.gameObject.SetActive(false);

            m_CurrencyNameText.text = string.Empty;
            m_CurrencyAmountText.text = string.Empty;
            m_CurrencyLabelsHolder.SetActive(false);

            m_BaseMainImage.Dispose();
            m_MainImage.Dispose();
            m_MaskImage.Dispose();
            m_ImageRoot.SetActive(false);

            m_ShadowGObject.SetActive(false);
            m_GlowGObject.SetActive(false);

            StopShineEffect();

            m_Currency.gameObject.SetActive(false);
            
            m_ShopItemUI.Reset();
            
            m_LoadedBaseImage = false;
            m_LoadedMainImage = false;
            m_LoadedBgImage = false;
            
            m_OnDisplayedAllRewardsCallback = null;
            OnShowAdButtonPressedCallback = null;
            
            m_CurrentRewardIndex = -1;

            m_DefaultTitle = null;
        }

        /// <summary>
        /// Returns null while the index is -1 or past the end, for example after Reset or before
        /// the first display.
        /// </summary>
        private BaseClaimData GetCurrentReward()
        {
            if(m_CurrentRewardIndex < 0 || m_CurrentRewardIndex >= m_Rewards.Count)
            {
                return null;
            }

            return m_Rewards[m_CurrentRewardIndex];
        }

        /// <summary>
        /// Advances only when a next entry exists, and returns DisplayReward's result. A false
        /// return tells HandleOnContinueButtonClickedCallback that every reward has been shown.
        /// </summary>
        private bool DisplayNextReward()
        {
            if(m_Rewards == null || m_Rewards.Count == 0)
            {
                return false;
            }

            var nextRewardIndex = m_CurrentRewardIndex + 1;
            if(nextRewardIndex < 0 || nextRewardIndex >= m_Rewards.Count)
            {
                return false;
            }
            
            m_CurrentRewardIndex = nextRewardIndex;

            return DisplayReward(m_Rewards[m_CurrentRewardIndex]);
        }

        /// <summary>
        /// Prepares one reward. It sets the title, disables continue and resets load flags, then
        /// builds the message and images by type. It zeroes text alpha for the fade-ins, picks
        /// audio and background, and marks the reward claimed. The intro itself waits for the image
        /// callbacks.
        /// </summary>
        private bool DisplayReward(BaseClaimData reward)
        {
            if(reward == null)
            {
                return false;
            }

            StopShineEffect();

            // With custom data, the shared custom title and title images are used for every reward
            // and the per-reward title text is ignored.
            if (m_CustomData == null)
            {
                if (reward.RewardDataUI != null && reward.RewardDataUI.TitleText != null)
                {
                    m_TitleText.text = reward.RewardDataUI.TitleText;
                }
                else
                {
                    m_TitleText.text = m_DefaultTitle;
                }
            }
            else
            {
                m_CustomTitle.text = m_CustomData.Title;
                m_CustomTitleImage.LoadImage(m_CustomData.TitleImageUrl, null, new GARRAREXImage.ImageSettings(true, true));
                m_CustomTitleInnerImage.LoadImage(m_CustomData.TitleInnerImageUrl, null, new GARRAREXImage.ImageSettings(true, true));
            }


            m_ContinueButton.SetInteractable(false);
            
            m_ShopItemUI.Reset();

            m_LoadedBaseImage = false;
            m_LoadedMainImage = false;
            m_LoadedBgImage = false;

            // A custom message replaces the type's message below. It is also not passed to the
            // shop UI and its alpha is not zeroed, so it stays visible.
            bool customMessageSet = m_CustomData != null && !string.IsNullOrEmpty(m_CustomData.Message);
            
            bool showCurrency = false;
            bool showBalance = false;

            string message = null;
            switch(reward.Type)
            {
            case global::BaseClaimData.RewardType.Badge:
            case global::BaseClaimData.RewardType.Custom:
                if(reward.RewardDataUI !=  null)
                {
                    message = reward.RewardDataUI.MessageText;
                    SetupStandardPopupData(reward.RewardDataUI.BaseImageURL, reward.RewardDataUI.ImageURL, reward.RewardDataUI.ImageColor, reward.RewardDataUI.EffectColour);
                }
                else
                {
                    message = string.Empty;
                }
                break;

            // A currency entry that is not CurrencyClaimData, lacks a definition or has an amount
            // of 0 or less is skipped by recursing into DisplayNextReward. If it is the last
            // entry, that returns false and the panel finishes.
            case global::BaseClaimData.RewardType.Currency:
                var currencyData = reward as CurrencyClaimData;
                if (currencyData == null)
                {
                    return DisplayNextReward();
                }

                var definition = currencyData.CurrencyDef;
                if (definition == null || reward.Amount <= 0)
                {
                    LogService.LogError( ZString.Format("Def - {0} or value was bad {1}", currencyData.Key, reward.Amount), null);
                    return DisplayNextReward();
                }
                
                // For the "coins" key, the label is a fixed singular word when Amount is 1 and a
                // plural word otherwise, replacing the definition's localisation.
                string currencyText = definition.Localisation;
                if (currencyData.Key == "coins")
                {
                    currencyText = reward.Amount == 1
                        ? "Avacoin"
                        : "Avacoins";
                }

                // A RewardUI message is looked up as a localisation key when it is one, and used
                // literally otherwise. An empty result falls back to the default localised text.
                if (reward.RewardDataUI != null && !string.IsNullOrEmpty(reward.RewardDataUI.MessageText))
                {
                    message = Brivator.Localisation.IsKeyLocalised(reward.RewardDataUI.MessageText)
                        ? Brivator.Localisation.GetText(reward.RewardDataUI.MessageText)
                        : reward.RewardDataUI.MessageText;
                }

                if (string.IsNullOrEmpty(message))
                {
                    message = Brivator.Localisation.GetText("YouEarnedCurrencyAmount"); 
                }

                // {amount} and {VALUE} become the formatted amount, while {item_type} and
                // {CURRENCY} become the label. For example, "{amount} {CURRENCY}" for 5 of a
                // currency labelled "Gems" becomes "5 Gems".
                message = message.Replace("{amount}", Brivator.Localisation.ConvertNumber(reward.Amount))
                    .Replace("{item_type}", currencyText).Replace("{VALUE}", Brivator.Localisation.ConvertNumber(reward.Amount))
                    .Replace("{CURRENCY}", currencyText);

                    showCurrency = true;
                showBalance = currencyData.ShowCurrencyBalance;
                
                SetupCurrencyPopupData(currencyData);
                break;

            case global::BaseClaimData.RewardType.LevelUp:
                message = Brivator.Localisation.GetText("AvakinLevelBlurb");
                SetupLevelUpXpPopupData(reward.Amount, reward.RewardDataUI);
                break;

            // ResetAnimation is also called inside SetupStandardPopupData, so the intro state is
            // cleared before the images load.
            case global::BaseClaimData.RewardType.Xp:
                ResetAnimation();
                message = reward.RewardDataUI.MessageText;
                SetupStandardPopupData(reward.RewardDataUI.BaseImageURL, reward.RewardDataUI.ImageURL, reward.RewardDataUI.ImageColor, reward.RewardDataUI.EffectColour);
                break;

            // Shop rewards skip the intro path, so the title fade is started here. The
            // continue-text fade is killed and restarted by HandleOnFinishedAnimatingShopItems
            // when m_ShopItemUI finishes.
            case global::BaseClaimData.RewardType.ShopItem:
                AnimateTitle();
                
                if (reward.RewardDataUI == null)
                {
                    reward.RewardDataUI = new BaseClaimData.RewardUI()
                    {
                        EffectColour = m_DefaultShopItemEffectColor
                    };
                }
                
                //Stop hold animation
                if (m_ContinueTextSequence != null)
                {
                    m_ContinueTextSequence.Kill();
                }
                
                m_ShopItemUI.Initialise(reward as ShopClaimData, customMessageSet ? null : m_MessageText, 
                    HandleOnFinishedAnimatingShopItems, null, m_SingleItemCustomData);
                
                break;

            // Unsupported types are only logged. The reward still gets its text state, audio and
            // background, and is marked claimed below.
            default:
                LogService.LogError(ZString.Format("Reward Type [{0}] is not supported by this popup.", reward.Type), null);
                break;
            }

            if(customMessageSet)
            {
                message = m_CustomData.Message;
            }

            m_MessageText.text = message;

            m_CurrencyLabelsHolder.SetActive(showCurrency);

            m_LevelUpXpText.gameObject.SetActive(reward.Type == global::BaseClaimData.RewardType.LevelUp);
            
            m_Currency.gameObject.SetActive(showBalance);

            // Alpha starts at 0 so the DOFade tweens in AnimateText and AnimateTitle can fade
            // these texts in.
            m_TitleText.color = SetColorAlphaToZero(m_TitleText.color);
            
            if(!customMessageSet)
            {
                m_MessageText.color = SetColorAlphaToZero(m_MessageText.color);
            }
            
            m_ContinueButtonText.color = SetColorAlphaToZero(m_ContinueButtonText.color);

            // Shop rewards are drawn by m_ShopItemUI, so the image root is hidden for them.
            m_ImageRoot.SetActive(!(reward.Type == global::BaseClaimData.RewardType.ShopItem));
            m_ShadowType = reward.ShadowType;

            SetAudioClip(reward);

            SetBackgroundImage(reward);
            
            // Marking it claimed keeps later GenerateRewardAmount runs, such as the one in
            // AwardAdvertReward, from counting it again.
            reward.Claimed = true;
            
            return true;
        }

        /// <summary>
        /// Overwrites the EffectColour of the RewardUI passed in, so the caller's object keeps
        /// m_LevelUpEffectColour afterwards. The title set here replaces whatever DisplayReward
        /// wrote before its switch.
        /// </summary>
        private void SetupLevelUpXpPopupData(int xpLevel, BaseClaimData.RewardUI levelUpDataUI)
        {
            ResetAnimation();
            
            m_LevelUpXpText.gameObject.SetActive(true);
            m_LevelUpXpText.text = xpLevel.ToString();

            if (levelUpDataUI != null)
            {
                levelUpDataUI.EffectColour = m_LevelUpEffectColour;
                SetupStandardPopupData(levelUpDataUI.BaseImageURL, levelUpDataUI.ImageURL, levelUpDataUI.ImageColor, levelUpDataUI.EffectColour);
            }
            
            m_TitleText.text = Brivator.Localisation.GetText("LevelUp");
        }

        /// <summary>
        /// A load starts only for a non-empty URL, and the matching loaded flag is set only by that
        /// load's callback. The effect colour is stored for OnAllImagesLoaded to tint the shadow or
        /// glow.
        /// </summary>
        private void SetupStandardPopupData(string baseImageURL, string imageURL, Color imageColor, Color effectColor)
        {
            ResetAnimation();

            m_MaskImage.overrideSprite = null;
            
            if(!string.IsNullOrEmpty(baseImageURL))
            {
                m_BaseMainImage.LoadImage(baseImageURL, HandleOnBaseImageLoaded);
            }
            if(!string.IsNullOrEmpty(imageURL))
            {
                m_MainImage.LoadImage(imageURL, HandleOnMainImageLoaded);
                m_MainImage.color = imageColor;
            }

            m_EffectColour = effectColor;
        }
        
        /// <summary>
        /// Base and main images both load the same icon, the multi icon when UseMultiIcon is set
        /// and the large icon otherwise. For "craft_coins", slot 0 stays hidden until the wallet
        /// balance arrives, and the images load only then. The shown balance is the live balance
        /// minus pending totals: 120 with 20 pending shows 100.
        /// </summary>
        private void SetupCurrencyPopupData(CurrencyClaimData currencyData)
        {
            if(currencyData == null)
            {
                return;
            }

            var definition = currencyData.CurrencyDef;
            if (definition == null)
            {
                return;
            }

            string currencyText;
            if (currencyData.Key == "coins")
            {
                currencyText = currencyData.Amount == 1
                    ? "Avacoin"
                    : "Avacoins";
            }
            else
            {
                currencyText = definition.Localisation;
            }
            
            
            Color currencyTextColour = definition.PrimaryColour;
            m_EffectColour = definition.SecondaryColour;

            string iconPath = currencyData.UseMultiIcon ? definition.MultiIconPath : definition.LargeIconPath;

            //Set previous currency amount
            m_Currency.HideIndex(1);
            var userBalance = 0;
            if (definition.Id == "craft_coins")
            {
                m_Currency.HideIndex(0);
                
                Services.UgcMarketplaceController.Wallet.UpdateBalance().ContinueWith(balance =>
                {
                    userBalance = balance;
                    m_Currency.ShowIndex(0);
                    Finish();
                });
            }
            else
            {
                userBalance = Services.User.Currency.GetValue(definition.Id);
                Finish();
            }
            
            // Closes over userBalance, so each branch assigns it before calling Finish. The labels
            // get alpha 0 and the holder snaps to x 0, ready for AnimateCurrencyPopup to fade and
            // slide them.
            void Finish()
            {
                m_BaseMainImage.LoadImage(iconPath, HandleOnBaseImageLoaded);
                m_MainImage.LoadImage(iconPath, HandleOnMainImageLoaded);
                
                var displayAmount = userBalance - GetRewardAmount(definition.Id);
                m_Currency.OverrideKey(0, definition.Id);
                m_Currency.SetBalance(definition.Id, displayAmount);
                
                currencyTextColour.a = 0;
                m_CurrencyNameText.text = currencyText;
                m_CurrencyNameText.color = currencyTextColour;
                m_CurrencyAmountText.text = Brivator.Localisation.ConvertNumber(currencyData.Amount);
                m_CurrencyAmountText.color = currencyTextColour;
                m_CurrencyLabelsHolder.SetActive(true);
                m_CurrencyLabelsHolder.transform.DOLocalMoveX(0.0f, 0.0f);
            }
        }

        /// <summary>
        /// The success flag is ignored, so a failed load still counts as loaded and does not block
        /// the intro.
        /// </summary>
        private void HandleOnBaseImageLoaded(bool success)
        {
            m_LoadedBaseImage = true;
            OnAllImagesLoaded();
        }

        /// <summary>
        /// The mask shows the same sprite as the main image, so it is copied once the main image
        /// has one.
        /// </summary>
        private void HandleOnMainImageLoaded(bool success)
        {
            m_LoadedMainImage = true;
            m_MaskImage.overrideSprite = m_MainImage.sprite;
            OnAllImagesLoaded();
        }

        /// <summary>
        /// Each load callback calls this, and only the last of the three to arrive passes the
        /// check. It then reveals the images, applies the shadow or glow tinted with
        /// m_EffectColour, restarts the glow particles, and starts the intro.
        /// </summary>
        private void OnAllImagesLoaded()
        {
            if(m_LoadedBaseImage && m_LoadedMainImage && m_LoadedBgImage)
            {
                m_MainImage.gameObject.SetActive(true);
                m_MaskImage.gameObject.SetActive(true);

                switch(m_ShadowType)
                {
                case global::BaseClaimData.Shadow.Shadow:
                    m_GlowGObject.SetActive(false);
                    m_ShadowGObject.SetActive(true);
                    m_ShadowImage.color = m_EffectColour;
                    break;

                case global::BaseClaimData.Shadow.Glow:
                    m_ShadowGObject.gameObject.SetActive(false);
                    m_GlowGObject.gameObject.SetActive(true);
                    m_GlowImage.color = m_EffectColour;

                    m_GlowParticle.Clear();
                    m_GlowParticle.Play();
                    break;

                case global::BaseClaimData.Shadow.None:
                    m_GlowGObject.gameObject.SetActive(false);
                    m_ShadowGObject.gameObject.SetActive(false);
                    break;
                }

                PlayIntroAnimation();
            }
        }

        /// <summary>
        /// Without a reward clip, two default sounds play for every type except shop items, the
        /// second at 0.25 volume. A reward clip flagged for destruction is remembered once so
        /// OnBeforeDestroy can unload it.
        /// </summary>
        private void SetAudioClip(BaseClaimData reward)
        {
            if(reward.AudioClip == null)
            {
                if(reward.Type != global::BaseClaimData.RewardType.ShopItem)
                {
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSingle);
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionParticleTwinkle, 0.25f);
                }
            }
            else
            {
                Services.SFXManager.PlaySound(reward.AudioClip);

                if(reward.AudioClipDestroyOnFinished)
                {
                    if(m_AudioClipList == null)
                    {
                        m_AudioClipList = new List<AudioClip> {reward.AudioClip};
                    }
                    else
                    {
                        if(!m_AudioClipList.Contains(reward.AudioClip))
                        {
                            m_AudioClipList.Add(reward.AudioClip);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// With no background URL the background counts as loaded at once. That call can start the
        /// intro immediately when the other two images are already in. The main image parent is
        /// sized from ImageDimension for both arguments, or 400 and 400 without RewardDataUI.
        /// </summary>
        private void SetBackgroundImage(BaseClaimData reward)
        {
            //Background sprite
            if(!string.IsNullOrEmpty(reward.BackgroundURL))
            {
                m_BackgroundImage.LoadImage(reward.BackgroundURL, HandleOnBackgroundImageLoaded);
                m_BackgroundImage.color = reward.BackgroundColor;
            }
            else
            {
                HandleOnBackgroundImageLoaded(true);
            }
            
            //Main sprite
            if(reward.RewardDataUI != null)
            {
                var dimensions = reward.RewardDataUI.ImageDimension;
                m_MainImageParent.SetRect(0, 70, dimensions, dimensions);
            }
            else
            {
                m_MainImageParent.SetRect(0, 70, 400, 400);
            }
        }

        /// <summary>
        /// Zero-duration tweens snap the image parent and glow back to x 0 and hide the amount
        /// text. The image root goes to scale 0 so AnimateRootImageScale can grow it.
        /// </summary>
        private void ResetAnimation()
        {
            // Reset the intro animation
            m_MainImageParent.transform.DOLocalMoveX(0.0f, 0.0f);
            m_GlowGObject.transform.DOLocalMoveX(0.0f, 0.0f);
            m_CurrencyAmountText.DOFade(0.0f, 0.0f);
            
            m_ImageRoot.transform.localScale = Vector3.zero;
            m_BaseMainImage.sprite = null;
        }

        /// <summary>
        /// All parts start together and stagger through their own delays. The ad button replaces
        /// continue when the current reward offers an advert reward.
        /// </summary>
        private void PlayIntroAnimation()
        {
            AnimateRootImageScale();
            AnimateBaseImageFadeOut();
            AnimateMainImageScale();
            AnimateMainImageFlip();
            AnimateText();
            AnimateCurrencyPopup();
            
            if(CanShowAdvertGui())
            {
                ShowAdvertGui();
            }
            else
            {
                HideAdvertGui();
            }
        }
        
        /// <summary>
        /// Determines whether the advert gui should be displayed
        /// </summary>
        private bool CanShowAdvertGui()
        {
            // Reads the same AdvertRewardClaimData that AwardAdvertReward later inserts into the
            // list.
            var reward = GetCurrentReward();
            if (reward.RewardDataUI == null)
            {
                return false;
            }
            
            return reward.RewardDataUI.AdvertRewardClaimData != null;
        }
        
        /// <summary>
        /// The ad button pops in from scale 0 with OutBack after 0.2 s. Continue and its text are
        /// hidden and a close button is shown instead.
        /// </summary>
        private void ShowAdvertGui()
        {
            //Update continue button
            m_ShowAdButton.gameObject.SetActive(true);
            m_ShowAdButton.interactable = true;
            m_ShowAdButtonTransform.localScale = Vector3.zero;

            m_ShowAdButtonTransform
                .DOScale(Vector3.one, 0.5f)
                .SetEase(Ease.OutBack)
                .SetDelay(0.2f);

            m_ContinueButton.gameObject.SetActive(false);
            m_ContinueButtonText.gameObject.SetActive(false);

            m_CloseButton.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Restores the continue button and its text for rewards without an advert offer, and hides
        /// the ad and close buttons.
        /// </summary>
        private void HideAdvertGui()
        {
            //Update continue button
            m_ShowAdButton.gameObject.SetActive(false);
            m_ShowAdButton.SetInteractable(false);

            m_ContinueButton.gameObject.SetActive(true);
            m_ContinueButtonText.gameObject.SetActive(true);

            m_CloseButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The sequence is not stored, so it cannot be killed and runs to the end even if the next
        /// reward starts.
        /// </summary>
        private void AnimateTitle()
        {
            // Fade in title text
            Sequence titleSequence = DOTween.Sequence().SetDelay(TitleTextFadeDelay);
            titleSequence.Append(m_TitleText.DOFade(1.0f, TitleTextFadeDuration).SetEase(TitleTextFadeEaseType));
        }
        
        /// <summary>
        /// The message shares the title's delay and duration, so both appear together at 0.8 s.
        /// </summary>
        private void AnimateText()
        {
            AnimateTitle();
            
            // Fade in message text (Shop Message is set by RewardShopItemUI)
            Sequence messageSequence = DOTween.Sequence().SetDelay(TitleTextFadeDelay);
            messageSequence.Append(m_MessageText.DOFade(1.0f, TitleTextFadeDuration).SetEase(TitleTextFadeEaseType));
            
            // Fade in continue text
            
            AnimateButtonText(ContinueTextFadeDelay);
        }

        /// <summary>
        /// Stored so AnimateRootImageScale and the shop path can kill it before starting another.
        /// </summary>
        private void AnimateButtonText(float initialDelay)
        {
            m_ContinueTextSequence = DOTween.Sequence().SetDelay(initialDelay);

            m_ContinueTextSequence.Append(m_ContinueButtonText.DOFade(1.0f, ContinueTextFadeDuration).SetEase(ContinueTextFadeEaseType));
        }

        /// <summary>
        /// Any previous root and continue-text sequences are killed first, so repeated displays do
        /// not stack tweens on the same targets.
        /// </summary>
        private void AnimateRootImageScale()
        {
            if (m_RootSequence != null)
            {
                m_RootSequence.Kill();
            }

            if (m_ContinueTextSequence != null)
            {
                m_ContinueTextSequence.Kill();
            }

            m_ImageRoot.transform.localScale = Vector3.zero;
            m_ImageRoot.SetActive(true);

            m_RootSequence = DOTween.Sequence();
            m_RootSequence.Append(m_ImageRoot.transform.DOScale(1.0f, ScaleDuration));
        }

        /// <summary>
        /// Alpha is forced to 1 first so each reward's fade starts from fully visible.
        /// </summary>
        private void AnimateBaseImageFadeOut()
        {
            // Base image fade out
            Color c = m_BaseMainImage.color;
            c.a = 1.0f;
            m_BaseMainImage.color = c;

            Color c2 = m_BaseMainImage.color;
            c2.a = 0f;
            Sequence baseImageFadeSequence = DOTween.Sequence().SetDelay(ImageColourDelay);
            baseImageFadeSequence.Append(m_BaseMainImage.DOColor(c2, ImageColourDuration));
        }

        /// <summary>
        /// SetDelay applies to the whole sequence, so the grow starts after 0.6 s. Completion
        /// therefore comes at 0.6 + 0.2 + 1.0 = 1.8 s. It then enables continue for non-shop
        /// rewards and shows the shine.
        /// </summary>
        private void AnimateMainImageScale()
        {
            // Main image
            Sequence mainImageSequence = DOTween.Sequence();
            mainImageSequence.Append(m_MainImageParent.transform.DOScale(ImageScale, ImageScaleDuration));
            mainImageSequence.SetDelay(TitleTextFadeDuration);
            mainImageSequence.Append(m_MainImageParent.transform.DOScale(1.0f, ImageScaleDownDuration).SetEase(Ease.OutCubic)).OnComplete(()=>
            {
                var currentReward = GetCurrentReward();
                if (currentReward != null && currentReward.Type != global::BaseClaimData.RewardType.ShopItem)
                {
                    m_ContinueButton.SetInteractable(true);
                }

                m_ShineSFX.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// The first zero-duration step flips the image to mirrored before the delay, so it starts
        /// facing away.
        /// </summary>
        private void AnimateMainImageFlip()
        {
            // Main image flip
            Sequence flipSequence = DOTween.Sequence();
            flipSequence.Append(m_MainImage.transform.DOScaleX(-1f, 0.0f));
            flipSequence.SetDelay(PreFlipDelay);
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence1, FlipDuration).SetEase(Ease.Linear));
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence2, FlipDuration).SetEase(Ease.Linear));
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence3, FlipDuration).SetEase(Ease.Linear));
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence4, FlipDuration).SetEase(Ease.Linear));
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence5, FlipDuration).SetEase(Ease.Linear));
            flipSequence.Append(m_MainImage.transform.DOScaleX(FlipSequence6, FlipDuration).SetEase(Ease.Linear));
        }

        /// <summary>
        /// Runs only for currency rewards. The amount fade completes at 0.9 + 0.25 = 1.15 s and
        /// then triggers SpawnBalanceEffect for that same reward.
        /// </summary>
        private void AnimateCurrencyPopup()
        {
            global::BaseClaimData reward = GetCurrentReward();
            if(reward is { Type: BaseClaimData.RewardType.Currency })
            {
                // Reset position from previous animations
                m_MainImageParent.transform.DOLocalMoveX(0.0f, 0.0f);
            
                // Move the currency icon into position
                Sequence balanceSequence = DOTween.Sequence().SetDelay(CurrencyIconMovementDelay);
                balanceSequence.Append(m_MainImageParent.transform.DOLocalMoveX(CurrencyIconEndPosition, CurrencyIconMovementDuration).SetEase(CurrencyIconMovementEaseType));
                

                // Move the glow icon into position
                if(m_ShadowType == global::BaseClaimData.Shadow.Glow)
                {
                    m_GlowGObject.transform.DOLocalMoveX(0.0f, 0.0f);
                
                    Sequence balanceSequence2 = DOTween.Sequence().SetDelay(CurrencyIconMovementDelay);
                    balanceSequence2.Append(m_GlowGObject.transform.DOLocalMoveX(CurrencyIconEndPosition, CurrencyIconMovementDuration).SetEase(CurrencyIconMovementEaseType));
                }

                // Move the text into position
                Sequence balanceSequence4 = DOTween.Sequence().SetDelay(CurrencyIconMovementDelay);
                balanceSequence4.Append(m_CurrencyLabelsHolder.transform.DOLocalMoveX(CurrencyTextEndPosition, CurrencyTextMovementDuration).SetEase(CurrencyTextMovementEaseType));

                // Fade the amount text in
                Sequence balanceSequence3 = DOTween.Sequence().SetDelay(CurrencyTextFadeDelay);
                balanceSequence3.Append(m_CurrencyAmountText.DOFade(1.0f, CurrencyTextFadeDuration).SetEase(CurrencyTextFadeEaseType))
                    .OnComplete(() =>
                    {
                        SpawnBalanceEffect(reward);
                    });

                // Fade in the name text
                Sequence currencyNameSequence = DOTween.Sequence().SetDelay(CurrencyTextFadeDelay);
                currencyNameSequence.Append(m_CurrencyNameText.DOFade(1.0f, CurrencyTextFadeDuration).SetEase(CurrencyTextFadeEaseType));
            }
        }

        /// <summary>
        /// StartCoroutine runs SetupRewardsAsync up to its first yield at once, so the list is
        /// already complete here when no shop items need fetching.
        /// </summary>
        private void SetupRewards(BaseReward reward, global::BaseClaimData.RewardUI badgeDataUI, global::BaseClaimData.RewardUI levelUpDataUI, global::BaseClaimData.RewardUI shopItemDataUI)
        {
            StartCoroutine(SetupRewardsAsync(reward, badgeDataUI, levelUpDataUI, shopItemDataUI));
        }

        /// <summary>
        /// Appends to m_Rewards in a fixed order: badge, XP entries, level-up, currencies, custom
        /// rewards, then one shop entry for all items. A null reward leaves only the badge. Every
        /// exit sets m_RewardsPopulated.
        /// </summary>
        private IEnumerator SetupRewardsAsync(BaseReward reward, global::BaseClaimData.RewardUI badgeDataUI, global::BaseClaimData.RewardUI levelUpDataUI, global::BaseClaimData.RewardUI shopItemDataUI)
        {
            if (m_Rewards == null)
            {
                m_Rewards = new List<global::BaseClaimData>();
            }

            if (badgeDataUI != null)
            {
                m_Rewards.Add(new global::BadgeClaimData(badgeDataUI));
            }
            
            if (reward == null)
            {
                m_RewardsPopulated = true;
                yield break;
            }

            if (reward.XpRewardDict != null)
            {
                // Zero XP values and keys with no definition are skipped. Each remaining entry
                // shows its formatted amount with either an "XP" suffix or the definition's
                // localised name.
                foreach (var (key, value) in reward.XpRewardDict)
                {
                    if (value != 0)
                    {
                        var definition = XPManager.GetDefinition(key);
                        if (definition != null)
                        {
                            var quantityString = Brivator.Localisation.ConvertNumber(value);
                            var xpString = key == "avakinlife"
                                ? ZString.Format("{0} XP", quantityString)
                                : ZString.Format("{0} {1}", quantityString, definition.Localisation);

                            var rewardUi = new global::BaseClaimData.RewardUI
                            {
                                MessageText = xpString, 
                                BaseImageURL = definition.LargeIconPath, 
                                ImageURL = definition.LargeIconPath, 
                                EffectColour = Color.white
                            };
                            
                            m_Rewards.Add(new XPClaimData(value, rewardUi));
                        }
                    }
                }
            }

            // A level-up entry needs both XP in the reward and a level-up RewardUI from the
            // caller.
            if (reward.HasXP && levelUpDataUI != null)
            {
                m_Rewards.Add(new LevelUpClaimData(reward.XP, levelUpDataUI));
            }

            // Currency entries with a value of 0 or less are not added.
            if (reward.HasBalance)
            {
                foreach (var (key, value) in reward.Balance.GetValues())
                {
                    if (value <= 0)
                    {
                        continue;
                    }

                    m_Rewards.Add(new CurrencyClaimData(key, value));
                }
            }

            if (reward.CustomRewardList != null)
            {
                foreach (BaseReward.CustomReward customReward in reward.CustomRewardList)
                {
                    var rewardUi = new global::BaseClaimData.RewardUI
                    {
                        MessageText = customReward.Message, ImageURL = customReward.IconUrl,
                        BaseImageURL = customReward.IconUrl
                    };
                    m_Rewards.Add(new CustomClaimData(rewardUi));
                }
            }

            if (!reward.HasItemList)
            {
                m_RewardsPopulated = true;
                yield break;
            }
            
            // Items are fetched one per yield in list order. Empty ids are skipped and unknown ids
            // are logged and dropped, so no shop entry is added when none resolve.
            var shopItems = new List<ShopItem>(reward.ItemList.Count);
            for (int i = 0; i < reward.ItemList.Count; i++)
            {
                if(string.IsNullOrEmpty(reward.ItemList[i]))
                {
                    continue;
                }
                
                var itemFuture = Services.Shop.GetItemAsync(reward.ItemList[i]);
                yield return itemFuture;
                ShopItem item = itemFuture.Get();

                if (item != null)
                {
                    shopItems.Add(item);
                }
                else
                {
                    LogService.LogError(ZString.Format("Unknown item : {0}", reward.ItemList[i]), null);
                }
            }

            if (shopItems.Count > 0)
            {
                m_Rewards.Add(new ShopClaimData(shopItems, shopItemDataUI));    
            }
            
            // Set only after all fetches, so WaitToDisplayRewards holds the first display until
            // the whole list exists.
            m_RewardsPopulated = true;
        }

        /// <summary>
        /// Plays the glint sound for any reward. Only currency rewards with ShowCurrencyBalance
        /// update the widget to the real balance, clear their pending total and spawn the flying
        /// effect. Keys not listed use the MINIGAME effect type.
        /// </summary>
        private void SpawnBalanceEffect(BaseClaimData reward)
        {
            Panel_Effects panelEffects = Panel_Effects.Instance();
            string sprite = null;

            Services.SFXManager.PlaySound(SFXManager.eButtonType.GlintSheen);

            if (reward is CurrencyClaimData currencyClaimData && currencyClaimData.ShowCurrencyBalance)
            {
                var effectType = Panel_Effects.eSpawnType.MINIGAME;
                switch (currencyClaimData.Key)
                {
                    case "crowns":
                        effectType = Panel_Effects.eSpawnType.CROWNS;
                        break;

                    case "coins":
                        effectType = Panel_Effects.eSpawnType.COINS;
                        break;

                    case "gems":
                        effectType = Panel_Effects.eSpawnType.MINIGAME;
                        break;

                    case "bmachine_normal":
                        effectType = Panel_Effects.eSpawnType.BOOST_TOKEN;
                        break;

                    case "bmachine_super":
                        effectType = Panel_Effects.eSpawnType.SUPER_BOOST_TOKEN;
                        break;

                    case "craft_coins":
                        effectType = Panel_Effects.eSpawnType.CRAFT_COINS;
                        break;
                }
                
                // Picks the anchor matching the widget slot that holds this currency, defaulting
                // to the top anchor.
                Vector3 holderPosition = m_Currency.GetIndex(currencyClaimData.Key) switch
                {
                    0 => m_TopEffectAnchor.position,
                    1 => m_BottomEffectAnchor.position,
                    _ => m_TopEffectAnchor.position
                };

                var definition = currencyClaimData.CurrencyDef;
                if(definition != null)
                {
                    // Only MINIGAME-type effects or gems use the small icon sprite; other types
                    // pass an empty sprite. "craft_coins" reads the wallet's stored Balance rather
                    // than the user currency store.
                    sprite = effectType == Panel_Effects.eSpawnType.MINIGAME || currencyClaimData.Key == "gems"
                        ? definition.SmallIconPath
                        : string.Empty;

                    var balance = definition.Id == "craft_coins"
                        ? Services.UgcMarketplaceController.Wallet.Balance
                        : Services.User.Currency.GetValue(definition.Id);
                    m_Currency.SetBalance(definition.Id, balance, false);
                    
                    DeleteRewardAmount(definition.Id);
                }
                
                if(string.IsNullOrEmpty(sprite) || !sprite.Contains("local://"))
                {
                    var worldPosition = panelEffects.GetLocalScreenPosition(transform, holderPosition);
                    panelEffects.SpawnAward(reward.Amount, effectType, m_SpawnCurrencyEffectPosition, worldPosition, null, sprite);
                }
            }
        }

        private void StopShineEffect()
        {
            m_ShineSFX.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called by m_ShopItemUI when its items finish, standing in for the main image's
        /// OnComplete, which shop rewards never reach.
        /// </summary>
        private void HandleOnFinishedAnimatingShopItems()
        {
            m_ContinueButton.SetInteractable(true);

            AnimateButtonText(0.0f);
        }

        private void HandleOnBackgroundImageLoaded(bool success)
        {
            m_LoadedBgImage = true;
            OnAllImagesLoaded();
        }

        /// <summary>
        /// The background counts as loaded even on failure, but turns white only on success, so a
        /// failed load leaves it black. The custom title shows either way.
        /// </summary>
        private void HandleOnCustomBackgroundImageLoaded(bool success)
        {
            HandleOnBackgroundImageLoaded(success);
            if (success)
            {
                m_BackgroundImage.color = Color.white;
            }

            m_CustomTitle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Color is a struct, so the parameter is a copy and the caller's value is changed only
        /// through the returned colour.
        /// </summary>
        private static Color SetColorAlphaToZero(Color original)
        {
            original.a = 0f;

            return original;
        }
        #endregion
    }
}

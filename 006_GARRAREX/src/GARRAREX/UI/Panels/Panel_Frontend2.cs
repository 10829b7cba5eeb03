/*
 * Drives the front-end hub panel. Awake builds a map from feature button types to their cell
 * GameObjects, and ShowCell uses that map to toggle cells, so Awake must run before any ShowCell
 * call. Button handlers forward presses to public Action fields through AttemptInvoke. DOTween
 * slides the daily rect and pulses the invite logo, and OnDestroy kills those tweens. When the app
 * version is out of date, a soft-update banner appears with a store badge picked by platform and
 * language. In the editor, gizmos draw the current theme's user positions and linked points.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Valmetix;
using Brivator;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_Frontend2 : Panel
    {
        [SerializeField] private GameObject m_FashionContestCell;
        [SerializeField] private GameObject m_MarketFeedCell;
        [SerializeField] private GameObject m_MysteryBoxCell;
        [SerializeField] private GameObject m_AchievementCell;
        [SerializeField] private GameObject m_ShopCell;
        [SerializeField] private GameObject m_ApartmentsCell;
        [SerializeField] private GameObject m_TravelCell;
        [SerializeField] private GameObject m_BuildMachineCell;

        [SerializeField] private GameObject m_FashionAlertGo;
        [SerializeField] private GameObject m_DailyBonusButton;
        [SerializeField] private Button_FE_Spinner m_RewardSpinnerButton;
        [SerializeField] private GameObject m_BuildMachineAlert;
        [SerializeField] private GameObject m_BtnTodoList;
        [SerializeField] private GameObject m_BtnDailyTasks;
        [SerializeField] private GameObject m_AgeVerificationTokenCell;
        [SerializeField] private GameObject m_AvacraftCell;
        [SerializeField] private Button_FE_Reconversion m_BtnReconversion;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAchievementTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAchievementBody;
        [SerializeField] private GARRAREXImage m_ImgAchievementFill;

        [SerializeField] private RectTransform m_InviteFriendsButtonLogo;

        [SerializeField] private RectTransform m_ItemsRect;
        [SerializeField] private RectTransform m_TopItemsRect;
        [SerializeField] private RectTransform m_DailyRect;
        [SerializeField] private RectTransform m_EmailVerificationSettingsRect;
        public RectTransform EmailVerificationRect => m_EmailVerificationSettingsRect;
        
        [Header("Soft Update Banner")]
        [SerializeField] private RectTransform m_UpdateRect;
        [SerializeField] private GARRAREXImage m_UpdateImage;

        /// <summary>
        /// Null until Awake fills it, so ShowCell needs Awake to have run. The market feed cell has
        /// no entry, so ShowCell cannot toggle it.
        /// </summary>
        private Dictionary<State_FrontEndDisplay.ButtonTypes, GameObject> m_Cells;

        private const string AppStoreBadgeResPath = "AppStoreBadges/";
        /// <summary>
        /// Used negated, so MoveDailyRect(true) slides the daily rect to x = -861.
        /// </summary>
        private const float NewsFeedOffset = 861;

        public Action OnAvacraftPressed;
        public Action OnTodoPressed;
        public Action OnDailyPressed;
        public Action OnSpinnerPressed;
        public Action OnEmailVerificationSettingsPressed;
        public Action OnFashionPressed;
        public Action OnMarketFeedPressed;
        public Action OnMysteryBoxPressed;
        public Action OnChallengePressed;
        public Action OnShopPressed;
        public Action OnApartmentsPressed;
        public Action OnTravelPressed;
        public Action OnBuildPressed;
        public Action OnInvitePressed;
        public Action OnUpdatePressed;
        public Action OnUpdateInfoPressed;
        public Action OnDailyTaskPressed;
        public Action OnGroupsPressed;

        /// <summary>
        /// Kept so OnDestroy can kill the looping pulse, which otherwise has no end.
        /// </summary>
        private Sequence m_InviteFriendsSequence;

        protected override void Awake()
        {
            base.Awake();

            // Each key maps to a serialized cell. A cell left unassigned in the inspector is
            // stored as null, and ShowCell skips it.
            m_Cells = new Dictionary<State_FrontEndDisplay.ButtonTypes, GameObject>
            {
                { State_FrontEndDisplay.ButtonTypes.Achievement, m_AchievementCell },
                { State_FrontEndDisplay.ButtonTypes.BuildMachine, m_BuildMachineCell },
                { State_FrontEndDisplay.ButtonTypes.Fashion, m_FashionContestCell },
                { State_FrontEndDisplay.ButtonTypes.MyApartments, m_ApartmentsCell },
                { State_FrontEndDisplay.ButtonTypes.MysteryBox, m_MysteryBoxCell },
                { State_FrontEndDisplay.ButtonTypes.Shop, m_ShopCell },
                { State_FrontEndDisplay.ButtonTypes.Travel, m_TravelCell },
                { State_FrontEndDisplay.ButtonTypes.AgeVerificationToken, m_AgeVerificationTokenCell},
                { State_FrontEndDisplay.ButtonTypes.Avacraft, m_AvacraftCell },
             };

            // Must come after the map is built, because it ends in ShowCell.
            UpdateAgeVerificationTokenState();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Kills by target, which stops any slide started by MoveDailyRect.
            DOTween.Kill(m_DailyRect);
            // The invite sequence also has the logo as its target, so this kill reaches it too.
            DOTween.Kill(m_InviteFriendsButtonLogo);
            DOTween.Kill(m_InviteFriendsSequence);
        }

        public void MoveDailyRect(bool state)
        {
            if (state)
            {
                // Tweens the x position to -861 over half a second and leaves y alone.
                m_DailyRect.DOAnchorPosX(-NewsFeedOffset, 0.5f);
            }
            else
            {
                // Kills any running slide first; otherwise the tween would keep writing x and
                // override the snap below.
                DOTween.Kill(m_DailyRect);
                // Snaps straight back to x = -16 and keeps the current y.
                m_DailyRect.anchoredPosition = new Vector2(-16,m_DailyRect.anchoredPosition.y);
            }
        }

        public void StartInviteTween()
        {
            // On mobile, the invite cell is found by child path and deactivated, and no pulse
            // tween is created.
            if (StreamingFiles.OnMobile)
            {
                // Disable the "invite friends" button on mobile since there isn't a global suggested implementation for it on all mobile platforms.
                Transform btnTransform = transform.Find("Items/Cell_Invite");
                if (btnTransform != null)
                    btnTransform.gameObject.SetActive(false);

                return;
            }

            // With no logo assigned, nothing is animated and m_InviteFriendsSequence stays unset.
            if (m_InviteFriendsButtonLogo == null) return;

            m_InviteFriendsSequence = DOTween.Sequence();
            // The pulse grows the logo to 1.1 scale in 0.35 s, then the next step settles it back
            // to 1 in 0.3 s with a back ease, so one cycle lasts 0.65 s.
            m_InviteFriendsSequence.Append(m_InviteFriendsButtonLogo.DOScale(1.1f, 0.35f).SetEase(Ease.OutSine));
            m_InviteFriendsSequence.Append(m_InviteFriendsButtonLogo.DOScale(1f, 0.3f).SetEase(Ease.InBack));
            // Waits 7 seconds before starting, and -1 loops makes it repeat without end. Setting
            // the logo as target lets DOTween.Kill(logo) stop it.
            m_InviteFriendsSequence.SetDelay(7f).SetLoops(-1).SetTarget(m_InviteFriendsButtonLogo).Play();
        }
        
        public void SetupAchievement(string title, string body, float fill)
        {
            m_TxtAchievementTitle.SetText(title);
            m_TxtAchievementBody.SetText(body);
            // Assigned as given, so callers pass the progress fraction, e.g. 0.25 for a
            // quarter-filled bar.
            m_ImgAchievementFill.fillAmount = fill;
        }
        
        public void ShowAppUpdate()
        {
            bool needsUpdate = Generic.IsAppVersionOutOfDate(Application.version, Hub.LatestAppVersion);
            float offset = m_UpdateRect.sizeDelta.y;
            // The banner is only ever shown here, never hidden. If the version is current, the
            // layout is left as it was.
            if (needsUpdate)
            {
                LoadAppTexture();
                m_UpdateRect.gameObject.SetActive(true);
                m_UpdateRect.anchoredPosition = new Vector3(m_UpdateRect.anchoredPosition.x, 0);
                // Both item rects move by the banner's height to make room, and x is reset to 0.
                // For example, a 120-high banner puts both rects at (0, 120).
                m_ItemsRect.anchoredPosition = new Vector2(0, offset);
                m_TopItemsRect.anchoredPosition = new Vector2(0, offset);
            }
        }

        private void LoadAppTexture()
        {
            // The badge loads only once, on the first call that finds no sprite.
            if(m_UpdateImage.sprite != null) return;
            
            string badge = null;
            // Any platform other than Android gets the Apple badge. On Android, an Amazon build
            // gets Amazon and every other build gets Android.
            badge = Application.platform != RuntimePlatform.Android ? "Apple" :
                Hub.AmazonBuild ? "Amazon" : "Android";

            string lang = null;
            // Maps the current language to the suffix of the badge file. Languages not listed fall
            // back to US.
            switch (Localisation.GetLanguage)
            {
                case Localisation.Language.ChineseSimplified:
                    lang = "CS";
                    break;
                case Localisation.Language.ChineseTraditional:
                    lang = "CT";
                    break;
                case Localisation.Language.French:
                    lang = "FR";
                    break;
                case Localisation.Language.German:
                    lang = "DE";
                    break;
                case Localisation.Language.Indonesian:
                    lang = "ID";
                    break;
                case Localisation.Language.Italian:
                    lang = "IT";
                    break;
                case Localisation.Language.Japanese:
                    lang = "JP";
                    break;
                case Localisation.Language.Korean:
                    lang = "KR";
                    break;
                case Localisation.Language.Portuguese:
                    lang = "PT";
                    break;
                case Localisation.Language.Russian:
                    lang = "RU";
                    break;
                case Localisation.Language.Spanish:
                    lang = "ES";
                    break;
                case Localisation.Language.Arabic:
                    lang = "SA";
                    break;
                default:
                    lang = "US";
                    break;
            }

            if (!string.IsNullOrEmpty(badge))
            {
                m_UpdateImage.LoadImage($"res://{AppStoreBadgeResPath}{badge}/{badge}Store_{lang}");
            }
        }

        public void ShowFTUEButton(bool state)
        {
            m_BtnTodoList.SetActive(state);
        }

        public void ShowDailyTaskButton(bool state)
        {
            m_BtnDailyTasks.SetActive(state);
        }

        public void ShowReconversionButton()
        {
            m_BtnReconversion.Show();
        }

        public void ShowFashionAlert(bool state)
        {
            m_FashionAlertGo.SetActive(state);
        }
        
        public void ShowBuildAlert(bool state)
        {
            m_BuildMachineAlert.SetActive(state);
        }

        public void ShowDailyBonus(bool state)
        {
            m_DailyBonusButton.SetActive(state);
        }

        public bool IsSpinnerActive()
        {
            // isActiveAndEnabled is false if the component is disabled or any parent is inactive.
            // It can therefore be false even after ShowRewardSpinner(true), which only sets this
            // object's own active flag.
            return m_RewardSpinnerButton.isActiveAndEnabled;
        }
        
        public void ShowRewardSpinner(bool state)
        {
            m_RewardSpinnerButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// Shows or hides the avacraft button.
        /// </summary>
        public void ShowAvacraftButton(bool state)
        {
            // Toggles the same object as the Avacraft entry in m_Cells, but directly, without
            // ShowCell's lookup or change check.
            m_AvacraftCell.gameObject.SetActive(state);
        }

        public void ResetRewardSpinner()
        {
            m_RewardSpinnerButton.Reset();
        }

        public void ResetDailyRect(Panel_Feed feed)
        {
            // Only when a feed is passed is the width set to 0; the height is kept. The feed
            // itself is only checked for null.
            if (feed != null)
            {
                m_DailyRect.sizeDelta = new Vector2(0f, m_DailyRect.sizeDelta.y);
            }
        }

        public void ShowCell(State_FrontEndDisplay.ButtonTypes type, bool state)
        {
            // A type with no entry in the map, such as MarketFeed, does nothing.
            if (m_Cells.TryGetValue(type, out var cell))
            {
                // SetActive is skipped when the cell is null or already in the requested state.
                if (cell != null && cell.activeSelf != state)
                {
                    cell.SetActive(state);
                }
            }
        }
        
        /// <summary>
        /// Each OnBtn handler forwards the press to its matching Action through AttemptInvoke. The
        /// panel itself does no work for these buttons.
        /// </summary>
        public void OnBtnAvacraft()
        {
            OnAvacraftPressed.AttemptInvoke();
        }

        public void OnBtnTodo()
        {
            OnTodoPressed.AttemptInvoke();
        }

        public void OnBtnDaily()
        {
            OnDailyPressed.AttemptInvoke();
        }

        public void OnBtnSpinner()
        {
            OnSpinnerPressed.AttemptInvoke();
        }
        
        public void OnBtnEmailVerificationSettings()
        {
            OnEmailVerificationSettingsPressed.AttemptInvoke();
        }

        public void OnBtnDailyTask()
        {
            OnDailyTaskPressed.AttemptInvoke();
        }

        public void OnBtnFashion()
        {
            OnFashionPressed.AttemptInvoke();
        }

        public void OnBtnMarketFeed()
        {
            OnMarketFeedPressed.AttemptInvoke();
        }

        public void OnBtnMysteryBox()
        {
            OnMysteryBoxPressed.AttemptInvoke();
        }

        public void OnBtnChallenge()
        {
            OnChallengePressed.AttemptInvoke();
        }

        public void OnBtnAgeVerify()
        {
            // Unlike the other handlers, this one pushes the age verification game state directly
            // instead of raising a callback.
            Services.GameStateManager.Push<State_AgeVerificationSteam>();
        }

        public void OnBtnShop()
        {
            OnShopPressed.AttemptInvoke();
        }

        public void OnBtnApartments()
        {
            OnApartmentsPressed.AttemptInvoke();
        }

        public void OnBtnTravel()
        {
            OnTravelPressed.AttemptInvoke();
        }

        public void OnBtnBuildMachine()
        {
            OnBuildPressed.AttemptInvoke();
        }

        public void OnBtnInviteFriends()
        {
            OnInvitePressed.AttemptInvoke();
        }

        public void OnBtnUpdate()
        {
            OnUpdatePressed.AttemptInvoke();
        }

        public void OnBtnInfo()
        {
            OnUpdateInfoPressed.AttemptInvoke();
        }

        public void OnBtnGroup()
        {
            OnGroupsPressed.AttemptInvoke();
        }

        #region DEV
        public void UpdateAgeVerificationTokenState()
        {
            // Reads the user's current status and applies it through the same path a status change
            // would take.
            OnAgeVerificationStatusChanged(Services.User.AgeVerificationStatus);
        }
        private void OnAgeVerificationStatusChanged(AgeVerificationData.eAccountStatus newStatus)
        {
            bool hasTokens = Services.User.Currency.AgeVerificationTokens > 0;
            // The token cell shows only for an account that is not_verified and holds at least one
            // token. A verified account, or one with 0 tokens, hides it.
            bool showToken = newStatus == AgeVerificationData.eAccountStatus.not_verified && hasTokens;

            ShowCell(State_FrontEndDisplay.ButtonTypes.AgeVerificationToken, showToken);
        }

        // Dev Only on Areas of Interest
        private void OnDrawGizmos()
        {
            // Blue cubes of 0.5 units mark each user position of the current theme.
            Gizmos.color = Color.blue;
            if (Services.ThemeManager.CurrentTheme.Users != null)
            {
                var users = Services.ThemeManager.CurrentTheme.Users.Users;
                // If Users is null, users?.Count is null and the comparison is false, so the loop
                // does not run.
                for (int i = 0; i < users?.Count; i++)
                {
                    Gizmos.DrawCube(users[i].Position, new Vector3(0.5f, 0.5f, 0.5f));
                }
            }
            
            Gizmos.color = Color.red;
            // Red spheres mark points, and lines join each point to the points it links to. The
            // drawing stops early when the theme has no Petkin or no points.
            if(Services.ThemeManager.CurrentTheme.Petkin == null) return;
            var points = Services.ThemeManager.CurrentTheme.Petkin.Points;
            if(points == null) return;
            for (int i = 0; i < points.Count; i++)
            {
                Gizmos.DrawSphere(points[i], 0.4f);
                // Links is indexed in parallel with Points, and each entry in links is an index
                // back into points. For example, links [2, 5] for point 0 draws lines from point 0
                // to points 2 and 5.
                var links = Services.ThemeManager.CurrentTheme.Petkin.Links[i];
                for (int j = 0; j < links.Count; j++)
                {
                    Gizmos.DrawLine(points[i], points[links[j]]);
                }
            }
        }
        #endregion
    }
}

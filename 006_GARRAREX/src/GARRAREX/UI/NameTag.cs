/*
 * Drives the tag shown over one avatar in the scene. Setup binds it to a user ID and a target
 * transform, reads level, selected badge and subscription tier (from the local user services or
 * from the life client's user data), then paints the name, badge, friend tint, group marker and
 * background. Callers then toggle indicators, move it with UpdatePosition, and control visibility
 * through SetActive and SetInShowDistance; the object is shown only when both are true. Role and
 * background calls carry a roleOwner string, and once an owner is recorded, calls from other
 * owners are logged and ignored until LeaveRole. Dispose hides the object and clears per-user
 * state, role and indicators.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Cysharp.Text;
using GARRAREX.Groups;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Brivator;
using ZString = Cysharp.Text.ZString;

namespace GARRAREX.UI
{
    /// <summary>
    /// NameTags act as a avatar/user information anchor inside the scene
    /// </summary>
    public class NameTag : MonoBehaviour
    {
        /// <summary>
        /// Tint applied to both the name text and the small-tag icon by the IsFriend setter; false
        /// restores white.
        /// </summary>
        private static readonly Color FriendlyGreen = new Color(0f, 1f, 1f);
        /// <summary>
        /// Plain background colour that ResetBackgroundColour writes before re-applying the
        /// subscription tier.
        /// </summary>
        private static readonly Color BackgroundGrey = new Color(0.654902f, 0.654902f, 0.654902f, 0.509804f);
        
        public string UserId { get; private set; }
        public Transform Target { get; private set; }
        /// <summary>
        /// Starts true, so SetTagSize only toggles m_GOLarge and m_GOSmallTag when a different size
        /// is requested; a first call with true leaves them as they are.
        /// </summary>
        public bool IsLarge { get; private set; } = true;
        /// <summary>
        /// Compared live against the current user ID, unlike m_IsLocalPlayer, which is captured in
        /// Setup and cleared in Dispose.
        /// </summary>
        public bool IsLocalPlayer => UserId == Services.User.DratavanID;
        /// <summary>
        /// Edit, busy and chat all share m_ImgIndicator, so this is true only when the image is
        /// active and the edit sprite was the last one set.
        /// </summary>
        public bool IsEditIndicatorVisible { get { return m_ImgIndicator.gameObject.activeSelf && m_ImgIndicator.overrideSprite == m_SpriteEdit; } }
        public bool IsBusyIndicatorVisible { get { return m_ImgIndicator.gameObject.activeSelf && m_ImgIndicator.overrideSprite == m_SpriteBusy; } }
        /// <summary>
        /// Empty when no one owns the tag; set by SetRole or SetRoleLabelOverlay and cleared by
        /// LeaveRole.
        /// </summary>
        public string RoleOwner => m_RoleOwner;
        [SerializeField]
        private RectTransform m_RTMain;
        [SerializeField]
        private CanvasGroup m_CanvasGroup;
        [Header("Large Tag")]
        [SerializeField]
        private GameObject m_GOLarge;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField]
        private NameTagBadge m_Badges;
        [SerializeField]
        private GARRAREXImage m_ImgBackgroundGlow;
        [SerializeField]
        private NameTagBackground m_nameTagBackground;
        [Header("Large Tag - Upper")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtRole;
        [SerializeField]
        private GARRAREXImage m_ImgRecording;
        [SerializeField]
        private GARRAREXImage m_ImgIndicator;
        [Tooltip("Used to indicate another user is a member of your group")]
        [SerializeField]
        private GARRAREXImage m_ImgGroupMember;
        [Header("Large Tag - Sprites")]
        [SerializeField]
        private Sprite m_SpriteChat;
        [SerializeField]
        private Sprite m_SpriteBusy;
        [SerializeField]
        private Sprite m_SpriteEdit;
        [Header("Large Tag - Lower")]
        [SerializeField]
        private GARRAREXImage m_ImgBottomBar;
        [SerializeField]
        private GARRAREXImage m_ImgArrow;
        [Header("Small Tag")]
        [SerializeField]
        private GameObject m_GOSmallTag;
        [SerializeField]
        private GARRAREXImage m_ImgSmallTagIcon;
        [SerializeField]
        private Sprite m_PetkinSmallTag;
        [SerializeField]
        private Sprite m_AvakinSmallTag;

        /// <summary>
        /// Ownership token for role and background changes; string.Empty means unowned, which is
        /// what every ownership check compares against.
        /// </summary>
        private string m_RoleOwner = string.Empty;
        private bool m_IsLocalPlayer;
        /// <summary>
        /// Badge ID passed to m_Badges.SetXP; ResetToDefaultBadge replaces a null or empty value
        /// with a fixed ID.
        /// </summary>
        private string m_SelectedBadgeID;
        /// <summary>
        /// Null for the local player, and for remote users the life client returned no data for;
        /// then XPLevel is -1 and SubscriptionTier is None.
        /// </summary>
        private LifeUserData m_UserData;
        private bool m_IsPetkin;
        /// <summary>
        /// True while a role image has replaced the default badge; UpdateBadge leaves the badge
        /// alone while it is set.
        /// </summary>
        private bool m_RoleAssigned;
        /// <summary>
        /// Combined with m_Active in RefreshActive; both must be true for the object to be shown.
        /// </summary>
        private bool m_InShowDistance;
        private bool m_Active;
        
        /// <summary>
        /// Created on the first SetChatIndicator(true) and kept afterwards so it can be restarted.
        /// </summary>
        private Sequence m_ChatIndicatorSequence;

        /// <summary>
        /// The local player reads the live level from the XP manager; remote users use the level
        /// held in m_UserData, or -1 when no data was found.
        /// </summary>
        private int XPLevel
        {
            get
            {
                if (m_IsLocalPlayer)
                {
                    return Services.XPManager.Level;
                }
                else
                {
                    if (m_UserData != null)
                    {
                        return m_UserData.Level;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// A tier is shown only when its owner made subscription info visible. The local player's
        /// flag and tier are read live; others come from m_UserData. Anything else yields None,
        /// which NameTagBackground maps to the default background.
        /// </summary>
        private eSubscriptionTier SubscriptionTier
        {
            get
            {
                if (m_IsLocalPlayer && Services.User.UserEntry.VisibleSubscriptionInfo)
                {
                    return Services.User.SubscriptionTier;
                }

                if (m_UserData != null && m_UserData.VisibleSubscriptionInfo)
                {
                    return (eSubscriptionTier)m_UserData.SubscriptionTier;
                }
                
                return eSubscriptionTier.None;
            }
        }

        /// <summary>
        /// Write-only: true applies FriendlyGreen to the name and small icon, false sets both to
        /// white.
        /// </summary>
        private bool IsFriend
        {
            set
            {
                m_TxtName.color = m_ImgSmallTagIcon.color = value ? FriendlyGreen : Color.white;
            }
        }

        /// <summary>
        /// Write-only switch for the group-member marker image.
        /// </summary>
        private bool IsGroupMember
        {
            set => m_ImgGroupMember.gameObject.SetActive(value);
        }

        /// <summary>
        /// Raised from OnMouseUpAsButton, which Unity calls when a press and release both happen
        /// over this object's collider.
        /// </summary>
        public System.Action OnMouseUpAsButtonEvent;
        public bool IsBadgeLoading => m_Badges.IsLoading;

        /// <summary>
        /// Group events are attached only when the feature and its in-scene tag option are on; the
        /// current group's member event is attached only if a group exists at this moment.
        /// </summary>
        private void Awake()
        {
            FriendsManager.OnFriendStateChange += OnFriendStateChange;
            
            if (Services.GroupManager.IsFeatureAvailable && Services.GroupManager.Config.ShowInSceneTag)
            {
                Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;
                
                if (Services.GroupManager.HasGroup)
                {
                    Services.GroupManager.CurrentGroup.GroupUpdateAction += CurrentGroupOnGroupUpdateAction;
                }
            }
        }

        private void OnDestroy()
        {
            FriendsManager.OnFriendStateChange -= OnFriendStateChange;

            // Exists is checked first so teardown does not touch a group manager or user service
            // that is already gone.
            if (Services.Ref.GroupManager.Exists && Services.GroupManager.IsFeatureAvailable)
            {
                Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
                
                if (Services.GroupManager.HasGroup)
                {
                    Services.GroupManager.CurrentGroup.GroupUpdateAction -= CurrentGroupOnGroupUpdateAction;
                }
            }

            if (Services.Ref.User.Exists)
            {
                // Removes the handler Setup adds for the local player.
                Services.User.OnVisibleSubscriptionInformationChangedEvent -= OnVisibleSubscriptionInformation;
            }
        }

        private void OnFriendStateChange(Friend friend, Friend.eState fromState, Friend.eState toState,
            bool userAction)
        {
            // Events about other users are ignored; any target state other than friend removes the
            // tint.
            if (friend.DratavanID == UserId)
            {
                IsFriend = toState == Friend.eState.friend;
            }
        }

        private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
        {
            // Only joining or leaving a group can change whether this user counts as a member;
            // other actions are ignored.
            if (action == GroupManager.eUpdateAction.JoinGroup ||
                action == GroupManager.eUpdateAction.LeaveGroup)
            {
                UpdateGroupTag();
            }
        }

        private void CurrentGroupOnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            if (action == GroupData.eUpdateAction.Members)
            {
                UpdateGroupTag();
            }
        }

        private void UpdateGroupTag()
        {
            // With no group, HasGroup is false and CurrentGroup is not read, so the marker hides.
            IsGroupMember = Services.GroupManager.HasGroup && Services.GroupManager.CurrentGroup.IsMember(UserId);
        }

        private void OnMouseUpAsButton()
        {
            OnMouseUpAsButtonEvent.AttemptInvoke();
        }

        /// <summary>
        /// No-op when the size is unchanged, so repeated calls do not re-toggle the objects.
        /// </summary>
        public void SetTagSize(bool large)
        {
            if (IsLarge != large)
            {
                IsLarge = large;

                m_GOLarge.SetActive(IsLarge);
                m_GOSmallTag.SetActive(!IsLarge);
            }
        }

        /// <summary>
        /// With processedName, both strings go to SetProcessedText; otherwise the raw label is
        /// assigned as plain text.
        /// </summary>
        public void SetNameLabel(string label, string processedName = null)
        {
            if (processedName != null)
            {
                m_TxtName.SetProcessedText(processedName, null, false, label);
            }
            else
            {
                m_TxtName.text = label;
            }
        }

        public void SetRole(string roleTag, string roleBadgeText, string urlImage, string urlCustomSurroundImage, Color roleBadgeColour, Color roleImageColour, string roleOwner)
        {
            // Accepted only when the tag is unowned or already owned by roleOwner; otherwise the
            // call is logged and dropped.
            if (m_RoleOwner == string.Empty || m_RoleOwner == roleOwner)
            {
                // Either URL being non-empty installs a role badge; with both empty the default XP
                // or pet badge returns.
                if (!string.IsNullOrEmpty(urlImage) || !string.IsNullOrEmpty(urlCustomSurroundImage))
                {
                    m_RoleAssigned = true;
                        
                    m_Badges.SetRole(roleBadgeText, urlImage, urlCustomSurroundImage, roleBadgeColour, roleImageColour);
                }
                else
                {
                    m_RoleAssigned = false;
                    
                    ResetToDefaultBadge();
                }
                    
                SetRoleLabel(roleTag);
                // The owner is recorded after the badge and label, so an empty roleOwner leaves
                // the tag unowned.
                m_RoleOwner = roleOwner;
            }
            else
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to set role when owned by '{1}'", roleOwner, m_RoleOwner));
            }
        }

        /// <summary>
        /// Changes only the role text, not the badge or m_RoleAssigned, under the same ownership
        /// rule as SetRole.
        /// </summary>
        public void SetRoleLabelOverlay(string roleTag, string roleOwner)
        {
            if (m_RoleOwner == string.Empty || m_RoleOwner == roleOwner)
            {
                SetRoleLabel(roleTag);
                m_RoleOwner = roleOwner;
            }
            else
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to set role label when owned by '{1}'", roleOwner, m_RoleOwner));
            }
        }

        public void LeaveRole(string roleOwner)
        {
            if (m_RoleOwner == string.Empty || m_RoleOwner == roleOwner)
            {
                // Rebuilds the default badge only if a role image had replaced it.
                if (m_RoleAssigned)
                {
                    m_RoleAssigned = false;
                    UpdateBadge();
                }
                    
                SetRoleLabel(string.Empty);
                // Passes roleOwner so the background reset passes its own ownership check.
                ResetBackgroundColour(roleOwner);
                m_RoleOwner = string.Empty;
            }
            else
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to leave role when owned by '{1}'", roleOwner, m_RoleOwner));
            }
        }

        private void SetRoleLabel(string roleTag)
        {
            m_TxtRole.text = roleTag;
            // Hides the role text object when the tag is null or empty.
            m_TxtRole.gameObject.SetActive(!String.IsNullOrEmpty(roleTag));
        }

        public void SetBackgroundGradient(Color colour1, Color colour2, LinearGradientMeshEffect.eDirection direction = LinearGradientMeshEffect.eDirection.Up, string roleOwner = null)
        {
            // While unowned, any caller, including one passing null, may change the background;
            // once owned, only the matching owner may.
            if (!String.IsNullOrEmpty(m_RoleOwner) && m_RoleOwner != roleOwner)
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to reset the gradient colour when owned by '{1}'", roleOwner, m_RoleOwner));
                return;
            }
            m_nameTagBackground.SetBackgroundGradient(colour1, colour2, direction);
        }

        public void SetBackgroundColour(Color colour, string roleOwner = null)
        {
            if (!String.IsNullOrEmpty(m_RoleOwner) && m_RoleOwner != roleOwner)
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to set the background colour when owned by '{1}'", roleOwner, m_RoleOwner));
                return;
            }

            m_nameTagBackground.SetBackgroundColour(colour);
        }

        public void SetSubscriptionBackgroundTier(eSubscriptionTier targetTier, string roleOwner = null)
        {
            if (!String.IsNullOrEmpty(m_RoleOwner) && m_RoleOwner != roleOwner)
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to set the glow colour when owned by '{1}'", roleOwner, m_RoleOwner));
                return;
            }

            m_nameTagBackground.SetSubscriptionBadge(targetTier);
        }

        public void SetBackgroundGlow(Color colour, string roleOwner = null)
        {
            if (!String.IsNullOrEmpty(m_RoleOwner) && m_RoleOwner != roleOwner)
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to set the glow colour when owned by '{1}'", roleOwner, m_RoleOwner));
                return;
            }

            m_ImgBackgroundGlow.color = colour;
            // The glow object is hidden when alpha is 0; for example Color.clear turns it off.
            m_ImgBackgroundGlow.gameObject.SetActive((colour.a > 0.0f));
        }

        /// <summary>
        /// Writes the grey default, then re-applies the subscription tier: a Tier1 to Tier3 user
        /// ends on the tier image, and anyone else keeps the grey default.
        /// </summary>
        public void ResetBackgroundColour(string roleOwner = null)
        {
            if (!String.IsNullOrEmpty(m_RoleOwner) && m_RoleOwner != roleOwner)
            {
                LogService.LogWarning(ZString.Format("'{0}' attempted to reset the background colour when owned by '{1}'", roleOwner, m_RoleOwner));
                return;
            }

            m_nameTagBackground.SetBackgroundColour(BackgroundGrey);
            m_ImgBackgroundGlow.gameObject.SetActive(false);
            
            // Reset tier background
            UpdateSubscriptionNameTagBackground();
        }

        /// <summary>
        /// Loading references are forwarded to the badge component, whose state IsBadgeLoading
        /// exposes.
        /// </summary>
        public void AddBadgeLoadingRef(object lRef)
        {
            m_Badges.AddLoadingRef(lRef);
        }

        public void RemoveBadgeLoadingRef(object lRef)
        {
            m_Badges.RemoveLoadingRef(lRef);
        }

        #region Fade
        /// <summary>
        /// Snaps alpha to 0 and starts the tween; the await ends after a delay of the same length,
        /// not on tween completion.
        /// </summary>
        public async UniTask FadeIn(float duration = 1f)
        {
            m_CanvasGroup.alpha = 0f;
            m_CanvasGroup.DOFade(1f, duration);
            
            await UniTask.Delay(TimeSpan.FromSeconds(duration));
        }

        /// <summary>
        /// Snaps alpha to 1 and fades to 0; the await returns after duration seconds.
        /// </summary>
        public async UniTask FadeOut(float duration = 1f)
        {
            m_CanvasGroup.alpha = 1f;
            m_CanvasGroup.DOFade(0f, duration);
            
            await UniTask.Delay(TimeSpan.FromSeconds(duration));
        }
        #endregion

        /// <summary>
        /// Sets up the nametag with the user details, and to track the avakin
        /// </summary>
        public void Setup(string lUserId, string lName, Transform lTarget, bool lIsPetkin, string lProcessedName = null)
        {
            // The user ID in the object name tells tags apart in the hierarchy.
            gameObject.name = ZString.Format("NameTag_{0}", lUserId);
            
            UserId = lUserId;
            Target = lTarget;
            m_IsPetkin = lIsPetkin;
            // Captured once here and read by XPLevel, SubscriptionTier and the branches below.
            m_IsLocalPlayer = Services.User.DratavanID == lUserId;

            if (m_IsLocalPlayer)
            {
                m_UserData = null;
                m_SelectedBadgeID = Services.User.SelectedBadgeId;
                // Only the local player listens for live subscription-visibility changes; remote
                // tags use data read at setup.
                Services.User.OnVisibleSubscriptionInformationChangedEvent += OnVisibleSubscriptionInformation;
            }
            else
            {
                // GetUserData may return null, in which case m_SelectedBadgeID keeps its current
                // value.
                m_UserData = Services.LifeClient.GetUserData(UserId);
                if (m_UserData != null)
                {
                    m_SelectedBadgeID = m_UserData.SelectedBadgeId;
                }
            }

            SetNameLabel(lName, lProcessedName);
            m_ImgSmallTagIcon.sprite = m_IsPetkin ? m_PetkinSmallTag : m_AvakinSmallTag;

            // Must follow the assignments above, since ResetToDefaultBadge reads m_IsPetkin,
            // m_UserData and m_SelectedBadgeID.
            UpdateBadge();
            m_CanvasGroup.alpha = 1;
            IsFriend = FriendsManager.IsFriend(lUserId);

            // Only check for remote players if the group manager is available
            if (Services.GroupManager.IsFeatureAvailable && !m_IsLocalPlayer)
            {
                UpdateGroupTag();
            }
            else
            {
                IsGroupMember = false;
            }

            // Applied last, so the subscription background decides the starting look.
            UpdateSubscriptionNameTagBackground();
        }

        private void UpdateSubscriptionNameTagBackground()
        {
            m_nameTagBackground.SetSubscriptionBadge(SubscriptionTier);
        }

        private void OnVisibleSubscriptionInformation()
        {
            UpdateSubscriptionNameTagBackground();
        }

        /// <summary>
        /// Primarily intended for in-game updates to XP
        /// </summary>
        public void UpdateBadge()
        {
            // A role badge takes precedence; outside a role this rebuilds the default badge with
            // the current level.
            if (!m_RoleAssigned)
            {
                ResetToDefaultBadge();
            }
        }

        private void ResetToDefaultBadge()
        {
            // m_IsPetkin tags show the pet badge; others show the XP badge with XPLevel (for
            // example -1 when remote data was missing) and the selected badge.
            if (m_IsPetkin)
            {
                m_Badges.SetPet();
            }
            else
            {
                if (string.IsNullOrEmpty(m_SelectedBadgeID))
                {
                    // The fallback ID is stored in the field, so later calls reuse it.
                    m_SelectedBadgeID = "fauoKM1Jk21bUuaS";
                }
                
                m_Badges.SetXP(XPLevel, m_SelectedBadgeID);
            }
        }

        public void SetTarget(Transform lTarget)
        {
            Target = lTarget;
        }

        public void SetBottomBarColour(Color colour)
        {
            m_ImgBottomBar.color = m_ImgArrow.color = colour;
        }

        public void SetSelectedBadgeID(string badgeId)
        {
            // Only stores the ID; it shows at the next UpdateBadge or ResetToDefaultBadge.
            m_SelectedBadgeID = badgeId;
        }

        public void SetEditIndicator(bool state)
        {
            // The sprite is swapped even when hiding; the image is then inactive, so
            // IsEditIndicatorVisible is false.
            m_ImgIndicator.overrideSprite = m_SpriteEdit;
            m_ImgIndicator.gameObject.SetActive(state);
        }
        
        public void SetChatIndicator(bool state)
        {
            // Pulse: fade in 0.5 s, fade out 0.5 s, looped 3 times, about 3 seconds in all.
            // Restart replays from the beginning; Complete jumps to the final state, alpha 0.
            if (state)
            {
                if (m_ChatIndicatorSequence == null)
                {
                    // Starts transparent so the first fade-in begins at alpha 0.
                    m_ImgIndicator.color = new Color(1f, 1f, 1f, 0f);
                    m_ChatIndicatorSequence = DOTween.Sequence();
                    m_ChatIndicatorSequence.Append(m_ImgIndicator.DOFade(1f, .5f));
                    m_ChatIndicatorSequence.Append(m_ImgIndicator.DOFade(0f, .5f));
                    // Auto-kill is off so the finished sequence stays usable for Restart and
                    // Complete.
                    m_ChatIndicatorSequence.SetLoops(3).SetAutoKill(false);
                }
                
                m_ChatIndicatorSequence.Restart();
            }
            else
            {
                m_ChatIndicatorSequence?.Complete();
            }
            
            // The chat sprite is set whether showing or hiding, matching the edit and busy
            // setters.
            m_ImgIndicator.overrideSprite = m_SpriteChat;
            m_ImgIndicator.gameObject.SetActive(state);
        }
        
        public void SetVideoRecording(bool state)
        {
            m_ImgRecording.gameObject.SetActive(state);
        }

        public void SetBusyIndicator(bool state)
        {
            m_ImgIndicator.overrideSprite = m_SpriteBusy;
            m_ImgIndicator.gameObject.SetActive(state);
        }

        public void SetInShowDistance(bool inDistance)
        {
            m_InShowDistance = inDistance;
            RefreshActive();
        }

        public void SetActive(bool state)
        {
            m_Active = state;
            RefreshActive();
        }

        public void UpdatePosition(Vector2 position)
        {
            // Anchored position within the parent rect, supplied by the caller.
            m_RTMain.anchoredPosition = position;
        }

        public void Dispose()
        {
            // Hidden first, then per-user state is cleared.
            gameObject.SetActive(false);
            
            m_Badges.Dispose();
            // Cleared before LeaveRole, so LeaveRole does not rebuild a default badge on the
            // just-disposed badge component.
            m_RoleAssigned = false;
            m_Active = false;
            m_InShowDistance = false;

            UserId = null;
            m_UserData = null;
            Target = null;
            m_SelectedBadgeID = null;
            m_IsLocalPlayer = false;
            m_IsPetkin = false;

            // Passing the current owner makes the ownership check pass, so the label, background
            // and owner are all reset.
            LeaveRole(m_RoleOwner);
            SetBottomBarColour(Color.white);
            SetBusyIndicator(false);
            SetChatIndicator(false);
            SetEditIndicator(false);
            SetVideoRecording(false);
        }

        private void RefreshActive()
        {
            // Example: SetActive(true) while out of range keeps it hidden; a later
            // SetInShowDistance(true) shows it. SetActive is skipped when the state already
            // matches.
            bool state = m_Active && m_InShowDistance;
            if (gameObject.activeSelf != state)
            {
                gameObject.SetActive(state);
            }
        }
    }
}

/*
 * Shows a player's name tag: a coloured bar and arrow, the nickname, and badges that fade through
 * DOTween sequences on canvas groups. Setup always starts from Reset, which blanks the name, hides
 * the badges and zeroes the group alphas, so a tag stays invisible until PlayFadeInAnimation runs.
 * The default badge is filled asynchronously from the shop by the player's selected badge id, the
 * new badge directly by SetBadgeTexture; PlayBadgeAnimation then fades the default badge out and
 * the new one in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GARRAREX.Async;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json.Linq;
using Cysharp.Text;
using Brivator;

namespace GARRAREX.UI.Panels
{
    public class NameTagDataUI : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_PlayerNameText = null;
        [SerializeField] private GARRAREXBadge m_NewBadge = null;
        [SerializeField] private GARRAREXBadge m_OriginalBadge = null;
        [SerializeField] private Image m_ImgBar = null;
        [SerializeField] private Image m_ImgArrow = null;
        [SerializeField] private CanvasGroup m_NameplateGroup = null;
        [SerializeField] private CanvasGroup m_DefaultBadgeGroup = null;
        [SerializeField] private CanvasGroup m_NewBadgeGroup = null;
        [SerializeField] private CanvasGroup m_AnimationBadgeGroup = null;

        // Animation
        [SerializeField] private float m_BaseImageToOpaqueDuration = 0.5f;
        [SerializeField] private float m_BaseImageToTransparentDuration = 0.5f;
        [SerializeField] private float m_BaseImageDelayBetweenColours = 0.1f;
        [SerializeField] private float m_BadgeImageToOpaqueDuration = 0.5f;
        [SerializeField] private float m_DefaultBadgeToTransparentDuration = 1f;
        [SerializeField] private float m_BadgeAnimationDelay = 1f;
        [SerializeField] private float m_FadeInAnimationDelay = 1f;
        [SerializeField] private float m_FadeInAnimationDuration = 0.5f;

        public void SetBadgeTexture(ShopItem badge, int level, bool show = true)
        {
            m_NewBadge.Initialise(badge, level);
        }

        public void AnimateBadgeFromDefault()
        {
            PlayBadgeAnimation();
        }

        public void SetDefaultBadgeTexture(Person player, System.Action<bool> callback)
        {
            if(player == null || m_OriginalBadge == null)
            {
                // A missing player or badge slot reports false at once and no shop request is
                // made.
                callback.AttemptInvoke(false);
                return;
            }

            Services.Shop.GetItemAsync(player.SelectedBadgeId, (Future<ShopItem> future) => {

                // The badge is initialised with whatever the future yields, and true is reported
                // afterwards whatever that item is.
                ShopItem badgeItem = future.Get();
                m_OriginalBadge.Initialise(badgeItem, player.XPLevel);


                callback.AttemptInvoke(true);
                return;
            });
        }

        public void Setup(Person playerInfo, Color barColour)
        {
            Reset();

            // Reset has already run, so a null player leaves a blank, fully transparent tag.
            if (playerInfo == null)
                return;

            if (m_ImgBar != null)
            {
                m_ImgBar.color = barColour;
            }

            if (m_ImgArrow != null)
            {
                m_ImgArrow.color = barColour;
            }

            if (m_PlayerNameText != null)
            {
                // The processed nickname wins when present, with the raw nickname passed along;
                // otherwise the raw nickname is set as plain text.
                if (playerInfo.ProcessedNickname != null)
                {
                    m_PlayerNameText.SetProcessedText(playerInfo.ProcessedNickname, null, false, playerInfo.Nickname);
                }
                else
                {
                    m_PlayerNameText.text = playerInfo.Nickname;
                }
            }
        }

        public void Reset()
        {
            // Reset Name
            if (m_PlayerNameText != null)
            {
                m_PlayerNameText.text = string.Empty;
            }

            // Badges are switched off only when active, and the animation group is hidden rather
            // than zeroed because DoFadeAnimation sets its start alpha when it shows it.
            if ((m_NewBadge != null) && m_NewBadge.gameObject.activeInHierarchy)
            {
                m_NewBadge.gameObject.SetActive(false);
            }

            if ((m_OriginalBadge != null) && m_OriginalBadge.gameObject.activeInHierarchy)
            {
                m_OriginalBadge.gameObject.SetActive(false);
            }

            if ((m_AnimationBadgeGroup != null) && m_AnimationBadgeGroup.gameObject.activeInHierarchy)
            {
                m_AnimationBadgeGroup.gameObject.SetActive(false);
            }

            SetTransparent(m_NameplateGroup, 0f);
            SetTransparent(m_DefaultBadgeGroup, 0f);
            SetTransparent(m_NewBadgeGroup, 0f);
        }

        public void PlayFadeInAnimation()
        {
            DoFadeAnimation(m_NameplateGroup, 0f, 1f, m_FadeInAnimationDelay, m_FadeInAnimationDuration);
            DoFadeAnimation(m_DefaultBadgeGroup, 0f, 1f, m_FadeInAnimationDelay, m_FadeInAnimationDuration);
        }

        public void PlayBadgeAnimation()
        {
            if (m_OriginalBadge != null)
            {
                // Guarded by the badge references, but the fades act on the groups;
                // DoFadeAnimation itself skips a null group.
                DoFadeAnimation(m_DefaultBadgeGroup, 1f, 0f, m_BadgeAnimationDelay, m_DefaultBadgeToTransparentDuration);
            }

            if (m_NewBadge != null)
            {
                DoFadeAnimation(m_NewBadgeGroup, 0f, 1f, m_BadgeAnimationDelay, m_BadgeImageToOpaqueDuration);
            }

            if (m_AnimationBadgeGroup != null)
            {
                // The flash fades in, waits, then fades out; with the defaults it ends 2.1 s after
                // the call (1 s delay, 0.5 in, 0.1 wait, 0.5 out).
                Sequence fadeAniamtion = DoFadeAnimation(m_AnimationBadgeGroup, 0f, 1f, m_BadgeAnimationDelay, m_BaseImageToOpaqueDuration);
                fadeAniamtion.AppendInterval(m_BaseImageDelayBetweenColours);
                fadeAniamtion.Append(m_AnimationBadgeGroup.DOFade(0f, m_BaseImageToTransparentDuration));
            }
        }

        private void Awake()
        {
            // Hands every serialized reference to VerifyObjects with a message naming this object
            // and its type.
            Brivator.Generic.VerifyObjects(ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(NameTagDataUI)), 
                m_PlayerNameText, m_NewBadge, m_OriginalBadge, m_ImgBar, m_ImgArrow, 
                m_NameplateGroup, m_DefaultBadgeGroup, m_NewBadgeGroup, m_AnimationBadgeGroup);
        }

        /// <summary>
        /// Returns null for a null group, so callers that extend the sequence must check the group
        /// first, as PlayBadgeAnimation does.
        /// </summary>
        private Sequence DoFadeAnimation(CanvasGroup group, float start, float end, float delay, float duration)
        {
            if (group == null)
            {
                return null;
            }

            // The start alpha is set before the object is activated so it never appears for a
            // frame at its old alpha.
            SetTransparent(group, start);
            group.gameObject.SetActive(true);

            Sequence fadeAniamtion = DOTween.Sequence();
            fadeAniamtion.SetDelay(delay);
            fadeAniamtion.Append(group.DOFade(end, duration));

            return fadeAniamtion;
        }

        private void SetTransparent(CanvasGroup group, float value)
        {
            if (group != null)
            {
                group.alpha = value;
            }
        }
    }
}

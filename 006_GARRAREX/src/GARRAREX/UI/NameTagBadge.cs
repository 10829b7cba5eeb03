/*
 * Shows one of three mutually exclusive visuals on a name tag (an XP badge, a role tag or a pet
 * marker), with a spinning indicator that covers them while role images download. Loading is
 * tracked as a list of distinct keys: the indicator turns on when the first key is added and off
 * when the last is removed. Turning it off restores whatever visual m_CurrentType records. SetXP
 * and SetRole record their type but show it at once only when nothing is loading; otherwise the
 * image callbacks' final RemoveLoadingRef shows it. Dispose resets everything so the object can be
 * reused.
 */
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI {
    public class NameTagBadge : MonoBehaviour {

        #region DEFINES

        /// <summary>
        /// NULL hides all three visuals in SetGOActiveByType, which is also how the loading state
        /// clears them.
        /// </summary>
        private enum eType {
            NULL = 0,
            XP   = 1,
            Role = 2,
            Pet  = 3
        }

        /// <summary>
        /// The visual to bring back when loading ends; SetLoading(false) reads it.
        /// </summary>
        private eType m_CurrentType;

        #endregion

        #region CONSTANTS

        /// <summary>
        /// One full turn on Z. With RotateMode.FastBeyond360 the tween spins the whole turn instead
        /// of treating -360 as the unchanged angle 0.
        /// </summary>
        private static readonly Vector3 m_SpinnerRotation = new(0f, 0f, -360f);

        /// <summary>
        /// Used as the tween duration, so one revolution takes one second.
        /// </summary>
        private const float SPINNER_ROTATE_SPEED = 1f;

        #endregion

        #region SERIALIZABLE

        [Header("XP")]
        [SerializeField] private GARRAREXBadge m_Badge;

        [Header("Role")]
        [SerializeField] private GameObject         m_GORole;
        [SerializeField] private GARRAREXImage          m_ImgRoleIcon;
        [SerializeField] private GARRAREXImage          m_ImgRoleSurround;
        [SerializeField] private GARRAREXImage          m_ImgRoleBackground;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRoleLabel;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRoleLabelShadow;

        [Header("Pet")]
        [SerializeField] private GameObject m_GOPet;

        [Header("Loading Thobber")]
        [SerializeField] private GameObject m_GOLoading;
        [SerializeField] private RectTransform m_RTLoadingSpinner;

        [SerializeField] private Sprite m_DefaultRoleSurroundingSprite;

        #endregion

        #region NON-SERIALIZABLE

        public bool IsLoading => m_LoadingRefs.Count > 0;

        /// <summary>
        /// Keys for the two role image loads. List.Contains and Remove compare strings by value, so
        /// each key counts once however often it is added.
        /// </summary>
        private string loadingRoleIconRef = "loading_role_icon";
        private string loadingRoleSurroundRef = "loading_role_surround";

        private List<object> m_LoadingRefs = new List<object>(2);

        private Tween m_LoadingSpinnerTween;

        #endregion

        #region INIT

        /// <summary>
        /// Kills by tween and by target transform, so no spinner tween keeps running against the
        /// destroyed object.
        /// </summary>
        private void OnDestroy() {
            DOTween.Kill(m_LoadingSpinnerTween);
            DOTween.Kill(m_RTLoadingSpinner);
        }

        /// <summary>
        /// Duplicates are ignored, so one RemoveLoadingRef always undoes any number of adds of the
        /// same key. Only the 0→1 transition turns the indicator on.
        /// </summary>
        public void AddLoadingRef(object lRef) {
            if(!m_LoadingRefs.Contains(lRef)) {
                m_LoadingRefs.Add(lRef);
                if(m_LoadingRefs.Count == 1) {
                    SetLoading(true);
                }
            }
        }
        
        /// <summary>
        /// Remove returns false for an unknown key, so removing a key that was never added does
        /// nothing. Only the last removal turns the indicator off.
        /// </summary>
        public void RemoveLoadingRef(object lRef) {
            if(m_LoadingRefs.Remove(lRef) && m_LoadingRefs.Count == 0) {
                SetLoading(false);
            }
        }

        /// <summary>
        /// The spinner tween is built once and kept with SetAutoKill(false), so later loads can
        /// Restart it instead of creating a new one. While loading, every badge visual is hidden.
        /// </summary>
        private void SetLoading(bool loading) {
            m_GOLoading.gameObject.SetActive(loading);

            if(loading) {
                if (m_LoadingSpinnerTween == null) {
                    m_LoadingSpinnerTween = m_RTLoadingSpinner.DOLocalRotate(m_SpinnerRotation, SPINNER_ROTATE_SPEED, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetAutoKill(false);
                }

                m_LoadingSpinnerTween.Restart();

                SetGOActiveByType(eType.NULL);
            } else {
                DOTween.Complete(m_LoadingSpinnerTween);
                // Restores the recorded visual, which may have been set by SetXP or SetRole while
                // loading was under way.
                SetGOActiveByType(m_CurrentType);
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// The type is only set inside the shop callback, so the previous visual stays until the
        /// item arrives. If role images are still loading, the badge appears when their last key is
        /// removed.
        /// </summary>
        public void SetXP(int level, string badgeId) {
            Services.Shop.GetItemAsync(badgeId, (future) => {
                ShopItem badgeItem = future.Get();

                m_Badge.Initialise(badgeItem, level);

                m_CurrentType = eType.XP;
                if(!IsLoading) {
                    SetGOActiveByType(m_CurrentType);
                }
            });
        }

        /// <summary>
        /// For each image, a URL adds its key and starts a load. An empty URL removes the key,
        /// dropping any wait left over from an earlier call, and applies the fallback. For example,
        /// with both URLs empty both keys go, IsLoading is false (if no other keys are held) and
        /// the role shows at once.
        /// </summary>
        public void SetRole(string label, string imageUrl, string customSurroundImgUrl, Color backgroundColour, Color imageColour) {
            SetBadgeLabel(eType.Role, label);

            m_CurrentType = eType.Role;

            if(!string.IsNullOrEmpty(imageUrl)) {
                m_ImgRoleIcon.gameObject.SetActive(true);
                AddLoadingRef(loadingRoleIconRef);
                m_ImgRoleIcon.LoadImage(imageUrl, OnImgRoleIconLoaded);
                m_ImgRoleIcon.color = imageColour;
            } else {
                RemoveLoadingRef(loadingRoleIconRef);
                m_ImgRoleIcon.gameObject.SetActive(false);
            }

            if(!string.IsNullOrEmpty(customSurroundImgUrl)) {
                AddLoadingRef(loadingRoleSurroundRef);
                m_ImgRoleSurround.LoadImage(customSurroundImgUrl, OnImgRoleSurroundLoaded);
            } else {
                RemoveLoadingRef(loadingRoleSurroundRef);
                m_ImgRoleSurround.sprite = m_DefaultRoleSurroundingSprite;
            }

            m_ImgRoleBackground.color = backgroundColour;

            if(!IsLoading) {
                SetGOActiveByType(m_CurrentType);
            }
        }

        /// <summary>
        /// The key is removed before the icon is hidden. On failure the role tag may appear first
        /// and then lose its icon.
        /// </summary>
        private void OnImgRoleIconLoaded(bool success) {
            RemoveLoadingRef(loadingRoleIconRef);
            if(!success) {
                m_ImgRoleIcon.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// On failure the surround falls back to the default sprite assigned in the inspector.
        /// </summary>
        private void OnImgRoleSurroundLoaded(bool success) {
            RemoveLoadingRef(loadingRoleSurroundRef);
            if (!success) {
                m_ImgRoleSurround.sprite = m_DefaultRoleSurroundingSprite;
            }
        }

        /// <summary>
        /// Shows the pet marker at once; it has no image loading step.
        /// </summary>
        public void SetPet()
        {
            m_CurrentType = eType.Pet;
            SetGOActiveByType(m_CurrentType);
        }

        /// <summary>
        /// The type is cleared before SetLoading(false), so ending the loading state restores no
        /// visual.
        /// </summary>
        public void Dispose()
        {
            gameObject.name = "NameTag_Recycled";

            m_CurrentType = eType.NULL;
            SetGOActiveByType(m_CurrentType);

            m_ImgRoleIcon.Dispose(true, true, true, true, true, true);

            m_LoadingRefs.Clear();
            SetLoading(false);
        }
        #endregion

        #region PRIVATES

        /// <summary>
        /// Mod takes precedence over bot. Otherwise the level is divided by ten and truncated:
        /// level 37 gives "Badge3", level 9 gives "Badge0".
        /// </summary>
        public static string BadgeSpriteName(bool isMod, bool isBot, int level)
        {
            string levellessSpriteName = "Badge";
            int sprite;

            sprite = (int)(level / 10f);
            return (isMod ? (levellessSpriteName + "Mod") : (isBot ? (levellessSpriteName + "Bot") : ZString.Format("{0}{1}", levellessSpriteName, sprite)));
        }

        /// <summary>
        /// Exactly one visual is active for XP, Role or Pet, and none for NULL.
        /// </summary>
        private void SetGOActiveByType(eType type) {
            m_Badge.gameObject.SetActive(type == eType.XP);
            m_GORole.SetActive(type == eType.Role);
            m_GOPet.SetActive(type == eType.Pet);
        }

        /// <summary>
        /// XP returns early. Pet gets null targets and changes nothing, so only Role touches the
        /// label. Empty text hides both the label and its shadow; otherwise both receive the same
        /// text.
        /// </summary>
        private void SetBadgeLabel(eType type, string text) {
            if(type == eType.XP) {
                return;
            }

            GARRAREXTextMeshProUGUI targetGARRAREX = (type == eType.Role) ? m_TxtRoleLabel : null;
            GARRAREXTextMeshProUGUI targetGARRAREXShadow = (type == eType.Role) ? m_TxtRoleLabelShadow : null;
            if(targetGARRAREX != null) {
                if (string.IsNullOrEmpty(text)) {
                    targetGARRAREX.gameObject.SetActive(false);
                    targetGARRAREXShadow.gameObject.SetActive(false);
                } else {
                    targetGARRAREX.gameObject.SetActive(true);
                    targetGARRAREXShadow.gameObject.SetActive(true);
                    targetGARRAREX.text = text;
                    targetGARRAREXShadow.text = text;
                }
            }
        }
        #endregion
    }
}

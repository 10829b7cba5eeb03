/*
 * Drives one card in a fashion voting round. Setup stores a contest entry, a shared ready counter
 * and a select callback, then starts loading the entry's picture, profile image and username. When
 * the picture loads the card counts itself ready, and the shared task is incremented whether the
 * load succeeds or fails. ShowCard flips the card to reveal the picture and enables the button,
 * OnSelectedClicked hands the entry back, and SetupScore shows the vote badge and user details
 * before flipping back. Each flip scales X to zero, swaps the visible content, then scales back to
 * one, each half taking 0.25 seconds.
 */
using System;
using System.Collections;
using DG.Tweening;
using Brivator;
using GARRAREX.Contests;
using GARRAREX.Utils;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
    public class Button_FashionVote : MonoBehaviour
    {
        public enum eVoteType
        {
            WIN,
            LOSE,
            DRAW
        }

        [SerializeField] Button m_Button;
        [SerializeField] Image m_CardImage;
        [SerializeField] GARRAREXImage m_CrownImage;
        [SerializeField] RawImage m_FashionImage;
        [SerializeField] GameObject m_LoadingGo;

        [Header("Vote Badge Prefab")]
        [SerializeField] GameObject m_VotePrefab;
        [SerializeField] Transform m_VoteTransform;

        [Header("Hint Icon")]
        [SerializeField] Image m_HintIcon;

        [Header("User Details")]
        [SerializeField] GameObject m_UserDetailsGo;
        [SerializeField] GARRAREXProfilePicture m_UserDetails_ProfilePic;
        [SerializeField] GARRAREXTextMeshProUGUI m_UserDetails_Name;

        private System.Action<ContestEntry> m_OnSelectAction;
        private Task m_OnReadyTask;

        /// <summary>
        /// Set only after the picture texture arrives, and cleared again by Setup so a reused card
        /// is not reported ready with stale content.
        /// </summary>
        private bool m_Ready = false;

        // Show load spinner after x time
        private const float LoadWaitTime = 2.0f;
        /// <summary>
        /// Holds the Time.time at which the current picture request began; it is compared against
        /// the time of a successful load to set m_ShowLoadSpinner.
        /// </summary>
        private float m_LoadTime = 0f;
        /// <summary>
        /// Becomes true when the last picture took longer than LoadWaitTime to arrive, or when set
        /// through ShowLoadSpinner; ToggleLoading only shows the spinner while it is true.
        /// </summary>
        private bool m_ShowLoadSpinner = false;

        private ContestEntry m_Entry;
        private GameObject m_VoteBadge;
        private WebPImage m_WebPImage;
        private Coroutine m_HintIconCoroutine;
        private Coroutine m_UsernameCoroutine;

        public bool ShowLoadSpinner
        {
            get => m_ShowLoadSpinner;
            set => m_ShowLoadSpinner = value;
        }
        public Transform VoteTransform => m_VoteTransform;
        public bool IsReady => m_Ready;

        private void Awake()
        {
            // The card stays unclickable until ShowCardCoroutine finishes its reveal.
            m_Button.enabled = false;
        }

        private void OnDestroy()
        {
            // Releases the profile image and picture texture, then kills the DOScale tweens that
            // target this transform so none keep running on a destroyed object.
            m_UserDetails_ProfilePic.Unload();

            RemoveFashionPicture();
            DOTween.Kill(transform);
        }

        public void Setup(ContestEntry entry, Task onReadyTask, Action<ContestEntry> onSelectAction)
        {
            // Readiness and the previous profile picture are reset first, so a reused card neither
            // reports ready nor shows the last user while the new loads run.
            m_Ready = false;
            m_UserDetails_ProfilePic.Unload();

            m_Entry = entry;
            m_OnReadyTask = onReadyTask;
            m_OnSelectAction = onSelectAction;

            m_Button.enabled = false;
            m_UserDetailsGo.SetActive(false);
            LoadFashionPicture();

            m_UserDetails_ProfilePic.Load(m_Entry.UserID.ToString(), ProfileImgData.eSize.x128);

            // Hides the hint instantly (duration 0), so ShowHintIconCoroutine later fades it in
            // from zero.
            m_HintIcon.CrossFadeAlpha(0.0f, 0, true);

            // Stops a lookup still running from an earlier Setup, so its late result cannot
            // overwrite the new entry's name.
            if (m_UsernameCoroutine != null)
                StopCoroutine(m_UsernameCoroutine);
            m_UsernameCoroutine = StartCoroutine(SetUsernameCoroutine());
        }

        public void SetCardSprite(Sprite cardSprite, Sprite crownSprite)
        {
            m_CardImage.sprite = cardSprite;
            m_CrownImage.sprite = crownSprite;
        }

        public void ShowCard(Action onComplete)
        {
            // Hides the spinner before flipping; the hint coroutine handle is kept so
            // ScoreCoroutine can cancel it.
            ToggleLoading(false);
            StartCoroutine(ShowCardCoroutine(onComplete));
            m_HintIconCoroutine = StartCoroutine(ShowHintIconCoroutine());
        }

        public void HideCard()
        {
            StartCoroutine(HideCoroutine());
        }

        public void SetupScore(bool selected)
        {
            // Disables the button at once so a second vote cannot be cast while the score
            // animation plays.
            m_Button.enabled = false;
            StartCoroutine(ScoreCoroutine(selected));
        }

        private void GenerateVoteBadge(bool selected)
        {
            m_VoteBadge = null;
            // Only the selected card gets a badge; every other card leaves m_VoteBadge null, so
            // ScoreCoroutine skips the destroy.
            if (selected)
            {
                m_VoteBadge = Instantiate(m_VotePrefab);
                m_VoteBadge.transform.SetParent(m_VoteTransform);
                // SetParent keeps the world position by default, so the local transform is reset
                // to place the badge exactly on m_VoteTransform.
                m_VoteBadge.transform.localPosition = Vector3.zero;
                m_VoteBadge.transform.localRotation = Quaternion.identity;
                m_VoteBadge.transform.localScale = Vector3.one;
            }
        }

        private void ToggleLoading(bool activate)
        {
            if (m_ShowLoadSpinner)
                m_LoadingGo.SetActive(activate);
            else m_LoadingGo.SetActive(false);
        }

        private void LoadFashionPictureTimer(bool startTimer)
        {
            // Called with true when a request starts and with false on success. For example, a
            // start at Time.time 10.0 and a success at 12.5 give 2.5 > 2.0, so the flag becomes
            // true; a success at 11.0 gives false.
            if (startTimer)
                m_LoadTime = Time.time;
            else m_ShowLoadSpinner = Time.time - m_LoadTime > LoadWaitTime;
        }

        private void LoadFashionPicture()
        {
            // Disposes any previous texture before requesting a new one. An entry with no
            // ImageUUID leaves the card without a picture, and this card then never increments the
            // ready task.
            RemoveFashionPicture();
            if (!string.IsNullOrEmpty(m_Entry.ImageUUID))
            {
                ToggleLoading(true);
                LoadFashionPictureTimer(true);
                m_WebPImage = new WebPImage(Globals.ImageContentURL(m_Entry.ImageUUID), false);
                m_WebPImage.Options.SetWriteMode(GARRAREX.Data.Resources.ResourceOptions.WriteMode.NONE);
                m_WebPImage.LoadImage(LoadWebPImageCallback);
            }
        }

        private void LoadWebPImageCallback(bool success, WebPImage image)
        {
            // Readiness and the spinner timing change only on success, but the shared task is
            // incremented either way, so the count advances once per load even when a load fails.
            if (success && m_WebPImage.Texture != null)
            {
                LoadFashionPictureTimer(false);
                m_FashionImage.texture = m_WebPImage.Texture;
                m_Ready = true;
            }

            m_OnReadyTask.Increment();
        }

        private void RemoveFashionPicture()
        {
            if (m_WebPImage != null)
            {
                m_WebPImage.DisposeTexture();
                m_WebPImage = null;
            }

            ToggleLoading(false);
        }

        /// <summary>
        /// Flip reveal: a 0.25 s pause, X shrinks to zero, the picture is shown while the card is
        /// edge-on, X grows back, and after another 0.25 s the button is enabled and onComplete
        /// runs, about 0.75 s in all.
        /// </summary>
        private IEnumerator ShowCardCoroutine(Action onComplete)
        {
            yield return new WaitForSeconds(0.25f);

            transform.DOScale(new Vector3(0.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.InExpo);

            Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionCardFlip);

            yield return new WaitForSeconds(0.25f);

            m_FashionImage.gameObject.SetActive(true);

            transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.25f);

            m_Button.enabled = true;

            onComplete.AttemptInvoke();
        }

        private IEnumerator HideCoroutine()
        {
            // The button is disabled before the flip so the hidden card cannot be chosen.
            m_Button.enabled = false;

            yield return new WaitForSeconds(0.25f);

            transform.DOScale(new Vector3(0.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.InExpo);

            Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionCardFlip);

            yield return new WaitForSeconds(0.25f);

            m_FashionImage.gameObject.SetActive(false);

            transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.OutExpo);
        }

        private IEnumerator ScoreCoroutine(bool selected)
        {
            // Cancels the 10-second hint so it cannot appear after voting, then fades out any hint
            // already shown.
            if (m_HintIconCoroutine != null)
            {
                StopCoroutine(m_HintIconCoroutine);
                m_HintIconCoroutine = null;
            }

            m_HintIcon.CrossFadeAlpha(0.0f, 0.25f, true);

            GenerateVoteBadge(selected);

            m_UserDetailsGo.SetActive(true);

            // The badge and user details stay visible for 1.75 s; the card then flips back with
            // the picture, details and badge removed.
            yield return new WaitForSeconds(1.75f);

            transform.DOScale(new Vector3(0.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.InExpo);

            yield return new WaitForSeconds(0.25f);

            m_FashionImage.gameObject.SetActive(false);
            m_UserDetailsGo.SetActive(false);

            if (m_VoteBadge != null)
            {
                Destroy(m_VoteBadge);
                m_VoteBadge = null;
            }

            Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionCardFlip);

            transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.InExpo);
        }
        
        private IEnumerator SetUsernameCoroutine()
        {
            // A placeholder is shown while the lookup runs, and a failed lookup falls back to a
            // localised unknown-name text.
            m_UserDetails_Name.text = "...";
            var usernameLookup = Services.Username.LookUp(m_Entry.UserID.ToString());
            yield return usernameLookup;

            if (usernameLookup.IsSuccess)
            {
                var userNameData = usernameLookup.Get();
                m_UserDetails_Name.SetProcessedText(userNameData.ProcessedName, null, false, userNameData.Name);
            }
            else
            {
                m_UserDetails_Name.text = Localisation.GetText("Region_unknown_Title");
            }
        }

        private IEnumerator ShowHintIconCoroutine()
        {
            // After 10 s on the revealed card, the hint icon fades in over 1 s unless
            // ScoreCoroutine stopped this coroutine first.
            yield return new WaitForSeconds(10.0f);

            m_HintIcon.gameObject.SetActive(true);
            m_HintIcon.CrossFadeAlpha(1.0f, 1.0f, false);
        }

        public void OnSelectedClicked()
        {
            // Passes the entry from Setup to the caller's select callback.
            m_OnSelectAction.AttemptInvoke(m_Entry);
        }
    }
}

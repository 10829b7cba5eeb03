/*
 * Fills one scroller cell for a fashion contest group. Setup shows the title, loads the banner
 * from Resources or as a WebP download behind a loading indicator, starts the submit countdown,
 * and shows the gender and one entry icon per bronze, silver or gold contest. The countdown
 * coroutine's handle is kept, so a new Setup or a re-enable stops the old timer before starting
 * another. OnEnable restarts it because Unity stops a component's coroutines when its object is
 * deactivated. Banner textures are released by DisposeImage before each new load and on destroy,
 * and clicks forward the group to the callback given to Setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Cysharp.Text;

using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using GARRAREX.Audio;
using GARRAREX.UI.Emoji;
using GARRAREX.Async;

using GARRAREX.Contests;
using TMPro;
using Brivator;
using EnhancedUI.EnhancedScroller;

namespace GARRAREX.UI.Fashion
{
    /// <summary>
    /// Fashion Contest list panel on the fashion overview panel
    /// </summary>
    public class Button_FashionContestGroup : EnhancedScrollerCellView
    {
        public RectTransform Rect => m_Rect;

        [SerializeField]
        private RectTransform m_Rect = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextTimer = null;

        [SerializeField]
        private RawImage m_Image = null;
        [SerializeField]
        private GameObject m_LoadingGo = null;

        [SerializeField]
        private List<Sprite> m_GenderSprites = null;
        [SerializeField]
        private Image m_ImgGender = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtGender = null;
        [SerializeField]
        private FashionLevelEntryIcon m_BronzeIcon = null;
        [SerializeField]
        private FashionLevelEntryIcon m_SilverIcon = null;
        [SerializeField]
        private FashionLevelEntryIcon m_GoldIcon = null;

        [SerializeField]
        private GARRAREXButton m_Btn = null;


        /// <summary>
        /// Group and click callback from the last Setup; OnEnable treats a non-null group as a sign
        /// that the cell has been set up.
        /// </summary>
        private ContestGroup m_Group = null;
        private System.Action<ContestGroup> m_OnClickedAction = null;

        private Texture2D m_LoadedIcon = null;

        private WebPImage m_WebpImage = null;

        /// <summary>
        /// Handle of the live countdown, kept so StartCountdown can stop it; set back to null when
        /// the timer runs out.
        /// </summary>
        private Coroutine m_RunningCoroutine = null;

        public void Setup(ContestGroup group, System.Action<ContestGroup> onClickedAction)
        {
            m_Group = group;
            m_OnClickedAction = onClickedAction;
            gameObject.SetActive(true);

            m_TxtTitle.text = m_Group.Title;

            // The previous group's banner is released first, then the banner and loading indicator
            // are hidden until this group's image decides what to show.
            DisposeImage();

            m_Image.gameObject.SetActive(false);
            m_LoadingGo.SetActive(false);
            if (!string.IsNullOrEmpty(m_Group.ImageURL))
            {
                if (m_Group.ImageURL.Contains("res://"))
                {
                    // Resources.Load completes synchronously, so the indicator shown here is
                    // hidden again at once by OnTextureLoaded.
                    m_LoadingGo.SetActive(true);
                    string[] des = m_Group.ImageURL.Split(new string[] { "res://" }, System.StringSplitOptions.None);
                    m_LoadedIcon = (Resources.Load(des[1]) as Texture2D);
                    OnTextureLoaded(m_LoadedIcon);
                }
                else if (m_Group.ImageURL.Contains("http://") || m_Group.ImageURL.Contains("https://") || m_Group.ImageURL.Contains("cdn://"))
                {
                    m_LoadingGo.SetActive(true);
                    m_WebpImage = new WebPImage(m_Group.ImageURL);
                    m_WebpImage.LoadImage(OnWebpLoaded);
                }
                else
                {
                    LogService.LogError("Invalid format");
                }
            }
            else
            {
                LogService.LogError("Empty Path");
            }

            StartCountdown();

            // Gender comes from the first contest only, so ContestList must not be empty; its enum
            // value indexes m_GenderSprites and its name completes the localisation key.
            m_ImgGender.overrideSprite = m_GenderSprites[(int)m_Group.ContestList[0].Gender];
            m_TxtGender.text = Brivator.Localisation.GetText("Fashion_Contest_Gender" + m_Group.ContestList[0].Gender.ToString());

            m_BronzeIcon.gameObject.SetActive(false);
            m_SilverIcon.gameObject.SetActive(false);
            m_GoldIcon.gameObject.SetActive(false);
            // Each contest turns on the icon for its level with its entry state; levels absent
            // from the group stay hidden, and a level other than the three named gets no icon.
            for (int i= 0; i < m_Group.ContestList.Count; i++)
            {
                FashionLevelEntryIcon icon = null;
                switch(m_Group.ContestList[i].ContestLevel)
                {
                    case eContestLevel.Bronze:
                        icon = m_BronzeIcon;
                        break;
                    case eContestLevel.Silver:
                        icon = m_SilverIcon;
                        break;
                    case eContestLevel.Gold:
                        icon = m_GoldIcon;
                        break;
                }

                if(icon != null)
                {
                    icon.Initialise(m_Group.ContestList[i].ContestLevel, m_Group.ContestList[i].HasEntryData);
                    icon.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// A failed download hides the loading indicator and leaves the banner hidden.
        /// </summary>
        private void OnWebpLoaded(bool success, WebPImage image)
        {
            if (success)
            {
                OnTextureLoaded(image.Texture);
            }
            else
            {
                m_LoadingGo.SetActive(false);
            }
        }

        private void OnTextureLoaded(Texture2D texture)
        {
            m_LoadingGo.SetActive(false);
            m_Image.gameObject.SetActive(true);
            m_Image.texture = texture;
        }

        public void OnButtonClicked()
        {
            m_OnClickedAction.AttemptInvoke(m_Group);
        }

        private void OnEnable()
        {
            if (m_Group != null)
            {
                StartCountdown();
            }
        }

        private void OnDestroy()
        {
            DisposeImage();
        }

        private void DisposeImage()
        {
            if (m_WebpImage != null)
            {
                m_WebpImage.DisposeTexture();
                m_WebpImage = null;
                m_Image.gameObject.SetActive(false);
            }

            if (m_LoadedIcon != null)
            {
                Resources.UnloadAsset(m_LoadedIcon);
                m_LoadedIcon = null;
            }
        }

        /// <summary>
        /// Stopping the earlier countdown first keeps a repeat call from leaving two timers writing
        /// the same text.
        /// </summary>
        private void StartCountdown()
        {
            if(m_RunningCoroutine != null)
            {
                StopCoroutine(m_RunningCoroutine);
            }

            EventDate ed = m_Group.ContestEventDate(ContestGroup.DateType.Submit);
            // A coroutine cannot start on an inactive object, so nothing happens while the cell is
            // hidden; OnEnable calls back in once it is shown.
            if (gameObject.activeInHierarchy)
            {
                // A missing submit date, or one that is not live, shows the ended text instead of
                // a timer.
                if (ed != null && ed.Live())
                {
                    m_RunningCoroutine = StartCoroutine(LiveTimerCoroutine());
                }
                else
                {
                    m_TextTimer.text = Brivator.Localisation.GetText("Fashion_Ended");
                }
            }
        }

        private IEnumerator LiveTimerCoroutine()
        {
            string state = Brivator.Localisation.GetText("Fashion_Time_EndsIn");
            EventDate ed = m_Group.ContestEventDate(ContestGroup.DateType.Submit);
            while (true)
            {
                // The date is read once when the coroutine starts, and the text is written before
                // each one-second wait, so the first value shows at once.
                m_TextTimer.text = Services.FashionManager.GetTime(ed.TimeLeft(), state);
                yield return new WaitForSeconds(1);
                // Once the submit window closes, the text switches to "ended", the stored handle is
                // cleared and the coroutine ends.
                if (!ed.Live())
                {
                    m_TextTimer.text = Brivator.Localisation.GetText("Fashion_Ended");
                    m_RunningCoroutine = null;
                    yield break;
                }
            }
        }

        /// <summary>
        /// Only sets whether the cell's button accepts clicks.
        /// </summary>
        public void ToggleButton(bool state)
        {
            m_Btn.interactable = state;
        }
    }
}

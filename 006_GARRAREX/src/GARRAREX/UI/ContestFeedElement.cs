/*
 * Drives one contest tile in a feed. Initialise reads a ContestGroup and chooses one of four
 * inspector-configured object sets, Live, Soon, Inactive or Ended, by comparing the contest's
 * submit dates with the server time. It then loads the banner from resources or from the web.
 * While m_ShouldUpdate is set, Update calls UpdateTimer once a minute. UpdateTimer recomputes the
 * state, swaps the visible set when it changes, and rewrites the countdown text. The Live set also
 * runs a looping fade on its label. That tween and any loaded texture are released again on
 * re-initialise or destroy.
 */
using DG.Tweening;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.WebService;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.Utils.Extensions.GameObjectExt;

namespace GARRAREX.UI
{
    public class ContestFeedElement : FeedElement
    {
        #region Serialized

        /// <summary>
        /// Inspector list of object sets. Their ids must equal the Live, Soon, Inactive and Ended
        /// constants below, or GetObject finds nothing.
        /// </summary>
        [SerializeField] private EventObjectHolder m_Holder          = null;

        #endregion Serialized

        #region Consts

        private const string Live = "Live";
        private const string Soon = "Soon";
        private const string Inactive = "Inactive";
        private const string Ended = "Ended";

        private const string TimeReplacement = "<TIME>";

        #endregion Consts

        #region Private Vars

        /// <summary>
        /// Cleared once the remaining time is shown in days or as a fixed date range, so the minute
        /// timer stops rewriting the text.
        /// </summary>
        private bool                 m_ShouldUpdate  = true;
        private ContestGroup         m_ContestData   = null;
        private Image                m_ImgBg         = null;
        private Image                m_ImgBorder     = null;
        private RawImage             m_ImgBanner     = null;
        private GameObject           m_Spinner       = null;
        private GARRAREXTextMeshProUGUI  m_TxtTitle      = null;
        private GARRAREXTextMeshProUGUI  m_TxtLive       = null;
        private Texture2D            m_LoadedIcon    = null;
        private WebPImage            m_WebpImage     = null;
        private EventData.State      m_State         = EventData.State.Ended;
        /// <summary>
        /// Seconds accumulated since the last UpdateTimer call from Update.
        /// </summary>
        private float                m_Counter       = 0.0f;
        /// <summary>
        /// A single infinite fade loop on the live label; it is created once and killed in
        /// OnDestroy.
        /// </summary>
        private DG.Tweening.Sequence m_LiveSequence  = null;
        private EventObject          m_CurrentObject = null;

        #endregion Private Vars

        #region Unity Funcs

        private void Awake()
        {
            // The children are located by hierarchy path, so renaming or moving them in the prefab
            // breaks these lookups.
            m_ImgBg     = transform.FindComponent<Image>("ImgBg");
            m_ImgBorder = transform.FindComponent<Image>("ImgBorder");
            m_ImgBanner = transform.FindComponent<RawImage>("ImgBanner");
            m_Spinner   = transform.FindGameObject("ImgSpinner");
            m_TxtTitle  = transform.FindComponent<GARRAREXTextMeshProUGUI>("Title/TxtTitle");
            m_TxtLive   = transform.FindComponent<GARRAREXTextMeshProUGUI>("Info/Live/Txt");
        }

        private void OnDestroy()
        {
            if (m_LiveSequence != null)
            {
                m_LiveSequence.Kill();
                m_LiveSequence = null;
            }

            DisposeImage();
        }

        private void Update()
        {
            if (m_ShouldUpdate)
            {
                // The counter fires at 60 seconds and then restarts from zero, giving one
                // UpdateTimer call per minute.
                m_Counter += Time.deltaTime;
                if (m_Counter >= 60.0f)
                {
                    m_Counter = 0.0f;
                    UpdateTimer();
                }
            }
        }

        #endregion Unity Funcs

        public override void Initialise(BaseFeedData data, int index = 0)
        {
            base.Initialise(data, index);
            m_ContestData = (ContestGroup)data;
            m_ImgBg.color = Color.black;
            m_TxtTitle.text = m_ContestData.Title;
            m_State = m_ContestData.GetState(ContestGroup.DateType.Submit, WebServices.ServerTime);
            // The tile can be re-initialised with new data, so the previous set is hidden before a
            // new one is chosen.
            if (m_CurrentObject != null)
            {
                m_CurrentObject.ToggleObjects(false);
            }
            m_ShouldUpdate = true;

            if (m_State == EventData.State.Active)
            {
                m_CurrentObject = m_Holder.GetObject(Live);
                StartLiveSequence();
                UpdateTimer();
            }
            else
            {
                EventDate date = m_ContestData.ContestEventDate(ContestGroup.DateType.Submit);
                // A start less than one day away selects the Soon set with a live countdown.
                // Anything further away shows a static date range and disables updates.
                TimeSpan dif = date.StartTime - WebServices.ServerTime;
                if (dif.TotalDays < 1.0f)
                {
                    m_CurrentObject = m_Holder.GetObject(Soon);
                    UpdateTimer();
                }
                else
                {
                    m_ShouldUpdate = false;
                    m_CurrentObject = m_Holder.GetObject(Inactive);
                    // The Inactive text is the submit window, formatted by GetDuration.
                    m_CurrentObject.Txt.text = GetDuration(date.StartTime, date.EndTime);
                }
            }
            m_CurrentObject.ToggleObjects(true);
            m_ImgBorder.color = m_CurrentObject.Colour;
            // Any banner from the previous data is released before the new one is loaded.
            DisposeImage();
            m_Spinner.SetActive(false);
            if (!string.IsNullOrEmpty(m_ContestData.ImageURL))
            {
                if (m_ContestData.ImageURL.Contains("res://"))
                {
                    m_Spinner.SetActive(true);
                    string[] split = m_ContestData.ImageURL.Split(new string[] { "res://" }, StringSplitOptions.None);
                    // The loaded asset is kept so DisposeImage can unload it later.
                    m_LoadedIcon = Resources.Load(split[1]) as Texture2D;
                    OnTextureLoaded(m_LoadedIcon);
                }
                else if (m_ContestData.ImageURL.Contains("http://") || m_ContestData.ImageURL.Contains("https://") || m_ContestData.ImageURL.Contains("cdn://"))
                {
                    LoadWebpImage(m_ContestData.ImageURL);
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
        }

        private void StartLiveSequence()
        {
            if (m_LiveSequence == null)
            {
                m_LiveSequence = DG.Tweening.DOTween.Sequence();
                m_LiveSequence.Append(m_TxtLive.DOFade(0.0f, 0.75f));
                m_LiveSequence.Append(m_TxtLive.DOFade(1.0f, 0.75f));
                m_LiveSequence.AppendInterval(2.0f);
                // One cycle is a 0.75 s fade out, a 0.75 s fade in and a 2 s pause, 3.5 s in
                // total; a loop count of -1 repeats it indefinitely.
                m_LiveSequence.SetLoops(-1);
                m_LiveSequence.Play();
            }
        }

        private void UpdateTimer()
        {
            if (m_ContestData == null)
            {
                return;
            }
            // Updates are re-enabled by default; only the days-left branch turns them off again.
            m_ShouldUpdate = true;
            m_State = m_ContestData.GetState(ContestGroup.DateType.Submit, WebServices.ServerTime);
            if (m_State == EventData.State.Active)
            {
                if (m_CurrentObject != null)
                {
                    // A tile shown as Soon switches to the Live set when the contest opens.
                    if (m_CurrentObject.Id != Live)
                    {
                        m_CurrentObject.ToggleObjects(false);
                        m_CurrentObject = m_Holder.GetObject(Live);
                        m_CurrentObject.ToggleObjects(true);
                        m_ImgBorder.color = m_CurrentObject.Colour;
                        StartLiveSequence();
                    }
                    TimeSpan timeRemaining = m_ContestData.ContestEventDate(ContestGroup.DateType.Submit).EndTime - WebServices.ServerTime;
                    // Only the largest non-zero unit is shown. For example, 2 days 5 hours shows a
                    // days-left text and stops updates, 0 days 5 hours shows 5 hours, and 0 days 0
                    // hours 40 minutes shows 40 minutes.
                    if (timeRemaining.Days > 0)
                    {
                        m_ShouldUpdate = false;
                        m_CurrentObject.Txt.text = LocalisationKeys.FeedDaysLeft.LocaliseWithReplacement(TimeReplacement, timeRemaining.Days.ToString());
                    }
                    else if (timeRemaining.Hours > 0)
                    {
                        m_CurrentObject.Txt.text = LocalisationKeys.FeedHoursLeft.LocaliseWithReplacement(TimeReplacement, timeRemaining.Hours.ToString());
                    }
                    else
                    {
                        m_CurrentObject.Txt.text = LocalisationKeys.FeedMinutesLeft.LocaliseWithReplacement(TimeReplacement, timeRemaining.Minutes.ToString());
                    }
                }
            }
            else if (m_State == EventData.State.Upcoming)
            {
                if (m_CurrentObject != null)
                {
                    TimeSpan time = m_ContestData.ContestEventDate(ContestGroup.DateType.Submit).StartTime - WebServices.ServerTime;
                    // Only the hours and minutes components are used. For example, 3 h 7 min to
                    // the start shows "03:07".
                    m_CurrentObject.Txt.text = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00");
                }
            }
            else if (m_State == EventData.State.Ended && m_CurrentObject.Id != Ended)
            {
                m_ShouldUpdate = true;
                m_CurrentObject.ToggleObjects(false);
                m_CurrentObject = m_Holder.GetObject(Ended);
                m_CurrentObject.ToggleObjects(true);
                // The Ended set's text comes from FeedEventEnded, and the border colour is not
                // changed here.
                m_CurrentObject.Txt.text = LocalisationKeys.FeedEventEnded.Localise();
            }
        }

        private void LoadWebpImage(string url)
        {
            m_Spinner.SetActive(true);
            m_ImgBanner.gameObject.SetActive(false);
            // The new instance becomes the only one OnWebpLoaded accepts. Results from a request
            // made before DisposeImage or a re-initialise arrive with a different reference and
            // are dropped.
            m_WebpImage = new WebPImage(url);
            m_WebpImage.LoadImage(OnWebpLoaded);
        }

        private void OnWebpLoaded(bool success, WebPImage image)
        {
            if (image != m_WebpImage)
            {
                return;
            }

            if (success)
            {
                image.Texture.wrapMode = TextureWrapMode.Clamp;
                OnTextureLoaded(image.Texture);
            }
            else
            {
                // On a failed download the spinner is hidden and the banner stays inactive.
                m_Spinner.SetActive(false);
            }
        }

        private void OnTextureLoaded(Texture2D texture)
        {
            m_Spinner.SetActive(false);
            m_ImgBanner.gameObject.SetActive(true);
            m_ImgBanner.texture = texture;
        }

        private void DisposeImage()
        {
            if (m_WebpImage != null)
            {
                m_WebpImage.DisposeTexture();
                m_WebpImage = null;
                // The banner is hidden when its texture is released.
                m_ImgBanner.gameObject.SetActive(false);
            }

            if (m_LoadedIcon != null)
            {
                Resources.UnloadAsset(m_LoadedIcon);
                m_LoadedIcon = null;
                m_ImgBanner.texture = null;
                m_ImgBanner.gameObject.SetActive(false);
            }
        }

        public void OnClicked()
        {
            Panel_Feed panel = Services.UIManager.Get<Panel_Feed>();
            // The feed stays non-interactable until the info panel calls OnInfoClosed.
            panel.Interactable = false;
            PanelRelationships relationships = new PanelRelationships();
            relationships.AddOwners(panel);
            Panel_FeedContestInfo infoPanel = Services.UIManager.Push<Panel_FeedContestInfo>(relationships, eShowType.SHOW, eLetterboxStyle.NONE, string.Empty, false);
            infoPanel.Initialise(m_ContestData, OnInfoClosed);
        }

        private void OnInfoClosed()
        {
            Panel_Feed panel = Services.UIManager.Get<Panel_Feed>();
            panel.Interactable = true;
        }

        #region Duration

        /// <summary>
        /// Builds "day+suffix month – day+suffix month", with the month name passed through
        /// localisation. For example, days 21 and 3 give "21st … - 3rd …".
        /// </summary>
        private string GetDuration(DateTime start, DateTime end)
        {
            string first = start.Day.ToString() + GetDaySuffix(start.Day) + " " + Brivator.Localisation.GetText(start.ToString("MMMM"));
            string second = end.Day.ToString() + GetDaySuffix(end.Day) + " " + Brivator.Localisation.GetText(end.ToString("MMMM"));
            return first + " - " + second;
        }

        private string GetDaySuffix(int day)
        {
            // Days 11, 12 and 13 fall through to "th", as do all days not listed.
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }

        #endregion Duration

        [Serializable]
        private class EventObjectHolder
        {
            [SerializeField] private List<EventObject> m_Objects = new List<EventObject>();

            public EventObject GetObject(string id)
            {
                // Returns the first set whose id matches, or null when none does.
                return m_Objects.Find(o => o.Id == id);
            }
        }

        [Serializable]
        private class EventObject
        {
            [SerializeField] private string m_Id                      = string.Empty;
            [SerializeField] private List<GameObject> m_Objects       = new List<GameObject>();
            [SerializeField] private Color m_Colour                   = Color.white;
            [SerializeField] private GARRAREXTextMeshProUGUI m_Txt        = null;

            public string Id
            {
                get { return m_Id; }
            }

            public List<GameObject> Objects
            {
                get { return m_Objects; }
            }

            public Color Colour
            {
                get { return m_Colour; }
            }

            public GARRAREXTextMeshProUGUI Txt
            {
                get { return m_Txt; }
            }

            /// <summary>
            /// Activates or deactivates every listed object in the set.
            /// </summary>
            public void ToggleObjects(bool state)
            {
                for (int i = 0; i < m_Objects.Count; i++)
                {
                    m_Objects[i].SetActive(state);
                }
            }
        }
    }
}

/*
 * Shows one event in a feed: banner colour, title, a banner image fetched from a URL, and one of
 * several inspector-configured info objects chosen from the event's state against server time.
 * Initialise picks and fills the object; Update then calls UpdateTimer once a minute while
 * m_ShouldUpdate is set, refreshing the countdown and switching to the Live or Ended object as the
 * state changes. The image callback checks it still belongs to the current request, since the
 * element can be rebound while loading. Clicking opens an info panel over the feed and sends a
 * metric.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using GARRAREX.UI.Panels;
using GARRAREX.Metrics;
using GARRAREX.WebService;
using GARRAREX;

public class EventFeedElement : FeedElement
{
    /// <summary>
    /// GetObject uses List.Find, which returns null when no entry has the id, so the list needs
    /// entries with the ids Live, Soon, Inactive and Ended.
    /// </summary>
    [Serializable]
    private class EventObjectHolder
    {
        [SerializeField]
        private List<EventObject> m_Objects = new List<EventObject>();

        public EventObject GetObject(string id)
        {
            return m_Objects.Find(o => o.Id == id);
        }
    }

    [Serializable]
    private class EventObject
    {
        [SerializeField]
        private string m_Id = string.Empty;
        public string Id => m_Id;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_Txt = null;

        [SerializeField]
        private List<GameObject> m_Objects = new List<GameObject>();
        public List<GameObject> Objects => m_Objects;

        [SerializeField]
        private Color m_Colour = Color.white;
        public Color Colour => m_Colour;

        public GARRAREXTextMeshProUGUI Txt => m_Txt;

        public void ToggleObjects(bool state)
        {
            for (int i = 0; i < m_Objects.Count; i++)
            {
                m_Objects[i].SetActive(state);
            }
        }
    }

    private const string Live = "Live";
    private const string Soon = "Soon";
    private const string Inactive = "Inactive";
    private const string Ended = "Ended";

    /// <summary>
    /// Token replaced by the number in the localised time-left strings.
    /// </summary>
    private const string TimeReplacement = "<TIME>";

    private EventData m_EventData = null;

    private Image m_ImgBg = null;
    private Image m_ImgBorder = null;
    private RawImage m_ImgBanner = null;
    private GameObject m_Spinner = null;

    private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    private GARRAREXTextMeshProUGUI m_TxtLive = null;

    private WebPImage m_WebpImage = null;

    private EventData.State m_State;

    /// <summary>
    /// Seconds since the last refresh; Initialise does not reset it, so the first refresh after
    /// rebinding can come before a full minute.
    /// </summary>
    private float m_Counter = 0f;

    /// <summary>
    /// Cleared while more than a day remains on a live event and for the Inactive object, whose
    /// texts need no minute refresh.
    /// </summary>
    private bool m_ShouldUpdate = true;

    private Sequence m_LiveSequence = null;

    [SerializeField]
    private EventObjectHolder m_Holder = default;
    private EventObject m_CurrentObject = null;

    private void Awake()
    {
        m_ImgBg = transform.FindComponent<Image>("ImgBg");
        m_ImgBorder = transform.FindComponent<Image>("ImgBorder");
        m_ImgBanner = transform.FindComponent<RawImage>("ImgBanner");
        m_Spinner = transform.FindGameObject("ImgSpinner");

        m_TxtTitle = transform.FindComponent<GARRAREXTextMeshProUGUI>("Title/TxtTitle");
        m_TxtLive = transform.FindComponent<GARRAREXTextMeshProUGUI>("Info/Live/Txt");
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

    void Update()
    {
        if (m_ShouldUpdate == true)
        {
            //Only updates once a minute, seconds arent important in this context
            m_Counter += Time.deltaTime;
            if (m_Counter >= 60)
            {
                m_Counter = 0f;

                UpdateTimer();
            }
        }
    }

    /// <summary>
    /// Casts data to EventData, so other BaseFeedData types throw. The previous info object is
    /// hidden first because Initialise can run again on the same element.
    /// </summary>
    public override void Initialise(BaseFeedData data, int index = 0)
    {
        base.Initialise(data, index);

        m_EventData = (EventData)data;

        m_ImgBg.color = m_EventData.BannerColour;
        m_TxtTitle.text = m_EventData.Title;

        m_State = m_EventData.GetState(WebServices.ServerTime);

        if (m_CurrentObject != null)
        {
            m_CurrentObject.ToggleObjects(false);
        }

        m_ShouldUpdate = true;

        switch (m_State)
        {
            case EventData.State.InProgress:
                m_CurrentObject = m_Holder.GetObject(Live);

                StartLiveSequence();

                UpdateTimer();
                break;
            default:
                // Every non-live state starting less than a day away takes the Soon branch,
                // including Ended events, whose past start gives a negative TotalDays; UpdateTimer
                // then swaps Soon for the Ended object. An event 3 days away shows only its date
                // range, with refreshes off.
                if ((m_EventData.StartDate - WebServices.ServerTime).TotalDays < 1)
                {
                    m_CurrentObject = m_Holder.GetObject(Soon);

                    UpdateTimer();
                }
                else
                {
                    m_ShouldUpdate = false;

                    m_CurrentObject = m_Holder.GetObject(Inactive);

                    m_CurrentObject.Txt.text = GetDuration(m_EventData.StartDate, m_EventData.EndDate);
                }
                break;
        }

        m_CurrentObject.ToggleObjects(true);

        // Runs after UpdateTimer, so an ended event gets the Ended object's colour.
        m_ImgBorder.color = m_CurrentObject.Colour;

        //If there is a valid URL try load an image
        if (!string.IsNullOrEmpty(m_EventData.BannerUrl))
        {
            // Reloads only when there is no image, the URL changed or the texture is missing;
            // rebinding to the same URL keeps the texture.
            if (m_WebpImage == null || m_EventData.BannerUrl != m_WebpImage.URL || m_ImgBanner.texture == null)
            {
                LoadWebpImage(m_EventData.BannerUrl);
            }
        }
        else
        {
            DisposeImage();
        }
    }

    /// <summary>
    /// Built once per element: fade out 0.75 s, fade in 0.75 s, wait 2 s, looping endlessly at 3.5
    /// s per cycle until OnDestroy kills it.
    /// </summary>
    private void StartLiveSequence()
    {
        if (m_LiveSequence == null)
        {
            m_LiveSequence = DOTween.Sequence();

            m_LiveSequence.Append(m_TxtLive.DOFade(0f, 0.75f));
            m_LiveSequence.Append(m_TxtLive.DOFade(1f, 0.75f));
            m_LiveSequence.AppendInterval(2f);

            m_LiveSequence.SetLoops(-1);
            m_LiveSequence.Play();
        }
    }

    /// <summary>
    /// Live: switches to the Live object if needed, then shows whole days left (stopping
    /// refreshes), else hours, else minutes, so 0 d 3 h 20 min shows 3. Upcoming: hh:mm until
    /// start, 5 h 7 min giving "05:07". Ended: swaps to the Ended object once.
    /// </summary>
    private void UpdateTimer()
    {
        if (m_EventData == null)
        {
            return;
        }

        m_ShouldUpdate = true;

        m_State = m_EventData.GetState(WebServices.ServerTime);
        switch (m_State)
        {
            case EventData.State.InProgress:
                if (m_CurrentObject != null)
                {
                    if (m_CurrentObject.Id != Live)
                    {
                        m_CurrentObject.ToggleObjects(false);

                        m_CurrentObject = m_Holder.GetObject(Live);

                        m_CurrentObject.ToggleObjects(true);

                        m_ImgBorder.color = m_CurrentObject.Colour;

                        StartLiveSequence();
                    }

                    TimeSpan timeLeft = m_EventData.EndDate - WebServices.ServerTime;

                    if (timeLeft.Days > 0)
                    {
                        m_ShouldUpdate = false;

                        m_CurrentObject.Txt.text = LocalisationKeys.FeedDaysLeft.LocaliseWithReplacement(TimeReplacement, timeLeft.Days.ToString());
                    }
                    else if (timeLeft.Hours > 0)
                    {
                        m_CurrentObject.Txt.text = LocalisationKeys.FeedHoursLeft.LocaliseWithReplacement(TimeReplacement, timeLeft.Hours.ToString());
                    }
                    else
                    {
                        m_CurrentObject.Txt.text = LocalisationKeys.FeedMinutesLeft.LocaliseWithReplacement(TimeReplacement, timeLeft.Minutes.ToString());
                    }
                }
                break;
            case EventData.State.Upcoming:
                if (m_CurrentObject != null)
                {
                    TimeSpan timeLeft = m_EventData.StartDate - WebServices.ServerTime;
                    m_CurrentObject.Txt.text = timeLeft.Hours.ToString("00") + ":" + timeLeft.Minutes.ToString("00");
                }                
                break;
            case EventData.State.Ended:
                if (m_CurrentObject.Id != Ended)
                {
                    m_ShouldUpdate = true;

                    m_CurrentObject.ToggleObjects(false);

                    m_CurrentObject = m_Holder.GetObject(Ended);

                    m_CurrentObject.ToggleObjects(true);

                    m_CurrentObject.Txt.text = LocalisationKeys.FeedEventEnded.Localise();
                }
                break;
        }
    }

    /// <summary>
    /// Shows the spinner and hides the banner until OnWebpLoaded runs.
    /// </summary>
    private void LoadWebpImage(string url)
    {
        DisposeImage();

        m_Spinner.SetActive(true);
        m_ImgBanner.gameObject.SetActive(false);

        m_WebpImage = new WebPImage(url, false, 2);
        m_WebpImage.LoadImage(OnWebpLoaded);
    }

    /// <summary>
    /// Drops results from a WebPImage that a later load or DisposeImage has replaced. On failure
    /// the spinner goes and the banner stays hidden.
    /// </summary>
    void OnWebpLoaded(bool success, WebPImage image)
    {
        if (image != m_WebpImage)
        {
            return;
        }

        m_Spinner.SetActive(false);

        if (success == true)
        {
            image.Texture.wrapMode = TextureWrapMode.Clamp;

            m_ImgBanner.gameObject.SetActive(true);
            m_ImgBanner.texture = image.Texture;
        }
    }

    /// <summary>
    /// Hides the banner only when an image existed; the spinner is left as it is.
    /// </summary>
    private void DisposeImage()
    {
        if (m_WebpImage != null)
        {
            m_WebpImage.DisposeTexture();
            m_WebpImage = null;

            m_ImgBanner.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The feed panel stays non-interactable while the info panel, owned by it, is open;
    /// OnInfoClosed restores it. Each click sends a FeedEventExpand metric with the event id.
    /// </summary>
    public void OnClicked()
    {
        Panel_Feed panel = Services.UIManager.Get<Panel_Feed>();

        panel.Interactable = false;

        var relationship = new PanelRelationships();
        relationship.AddOwners(panel);

        Services.UIManager
            .Push<Panel_FeedEventInfo>(relationship, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false)
            .Initialise(m_EventData, OnInfoClosed);

        new FeedEventExpand(m_EventData.Id).Send();
    }

    private void OnInfoClosed()
    {
        Services.UIManager.Get<Panel_Feed>().Interactable = true;
    }

    /// <summary>
    /// The month is DateTime's "MMMM" name in the current culture, passed through
    /// Brivator.Localisation.GetText; 1 March to 23 March gives "1st March - 23rd March" before
    /// localisation.
    /// </summary>
    private string GetDuration(DateTime start, DateTime end)
    {
        string startDay = start.Day.ToString() + GetDaySuffix(start.Day) + " " + Brivator.Localisation.GetText(start.ToString("MMMM"));
        string endDay = end.Day.ToString() + GetDaySuffix(end.Day) + " " + Brivator.Localisation.GetText(end.ToString("MMMM"));

        return startDay + " - " + endDay;

    }

    /// <summary>
    /// English ordinals: 11, 12 and 13 reach the default and get "th", while 22 gets "nd".
    /// </summary>
    private string GetDaySuffix(int day)
    {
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
}

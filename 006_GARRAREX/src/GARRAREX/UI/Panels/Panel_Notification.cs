/*
 * Shows one notification that slides in from the left, stays DELAY_TIME seconds and slides back
 * out. Setup stores the data and calls SetImage, which takes the icon from a URL, from the
 * m_IconData list by type, or shows none. It then calls SetText, which builds the message per type
 * and sizes the text around the icon. Setup also tints the background and builds a DOTween
 * sequence whose end disposes any downloaded texture and raises finishedEvent. The sequence is
 * kept in m_Sequence, so hiding the panel pauses it, showing it resumes it, and OnPress reports
 * its elapsed time through pressedEvent.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using Brivator;
using static GARRAREX.Services;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.LocalisationKeys;
using GARRAREX;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Panel that displays the notification at the top of the screen on top of everything.
    /// </summary>
    public class Panel_Notification : Panel 
    {
        #region Constants
        /// <summary>
        /// Seconds the notification stays fully on screen between the 0.8-second slide in and the
        /// 0.8-second slide out.
        /// </summary>
        private const float DELAY_TIME = 5.0f;
        #endregion

        #region Editor Fields
        [SerializeField] private Color m_DefaultColor = Color.white;
        [SerializeField] private Color m_GeneralColor = Color.white;
        /// <summary>
        /// SetImage searches this list in order and uses the first entry whose type matches. A type
        /// with no entry logs a warning and hides the icon.
        /// </summary>
        [SerializeField] [Tooltip("Should be the same number of entries as the enum")] private List<IconData> m_IconData;
        [SerializeField] private GARRAREXTextMeshProUGUI m_Message;
        [SerializeField] private GARRAREXImage m_Icon;
        [SerializeField] private Image m_Background;
        [SerializeField] private HorizontalLayoutGroup m_HorizontalLayoutGroup;
        #endregion // Editor Fields

        #region Public Fields
        /// <summary>
        /// Event for when the panel is finished - the animation finishes and the queue is cleared
        /// </summary>
        public event Action finishedEvent;
        /// <summary>
        /// Event for when the notification is pressed, passing the elapsed time of the sequence
        /// </summary>
        public event Action<float> pressedEvent;
        #endregion

        #region Private Fields
        // The notification currently displayed
        private NotificationData m_Notification;
        // Stores the rect transform, so that we can move it around
        private RectTransform m_CachedRectTrans;
        // Stores the WebPImage, so that it can un-load at the end of the sequence
        private WebPImage m_CachedWebImage;
        // Stores the sequence, so that we can kill it if needed
        private Sequence m_Sequence;
        // Cache of the width of the notification
        private float m_Width;
        #endregion
        
        #region Private Methods

        /// <summary>
        /// Passed to WebPImage.LoadImage by SetImage; it puts the loaded sprite on the icon.
        /// </summary>
        private void loadImageCallback(bool state, WebPImage image)
        {
            m_Icon.SetSprite(image.Sprite, "");
        }
        
        #endregion Private Methods
        
        #region MonoBehaviour Methods
        
        /// <summary>
        /// Cache the variables we need, and hide the notification
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The width is read once here and reused in Setup as the off-screen offset.
            m_CachedRectTrans = CachedTrans.GetComponent<RectTransform>();

            m_Width = m_CachedRectTrans.sizeDelta.x;

            // Starts the panel one full width left of its anchor, so it is off screen. For
            // example, a width of 600 gives an x of -600.
            m_CachedRectTrans.anchoredPosition = new Vector2(-m_Width, 0);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            // Resumes a sequence paused by OnAfterHide. Before the first Setup there is no
            // sequence, so nothing plays.
            if (m_Sequence != null)
            {
                m_Sequence.Play();
            }
        }

        protected override void OnAfterHide()
        {
            // On hide, pause the sequence.
            if (m_Sequence != null)
            {
                // Paused so the on-screen delay does not run out while the panel is hidden.
                m_Sequence.Pause();
            }
        }

        #endregion // MonoBehaviour Methods

        #region Public Methods
        /// <summary>
        /// Setup the panel based on custom data
        /// </summary>
        /// <param name="data">Custom data to parse into the panel</param>
        public void Setup(NotificationData data)
        {
            // SetImage and SetText both read this. SetImage must run first, because SetText
            // narrows the text only when SetImage left the icon active.
            m_Notification = data;
            
            SetImage();

            SetText();

            // General uses its own colour, and an expiring offer takes the store's notification
            // colour. Every other type uses m_DefaultColor.
            if (m_Notification.Type == NotificationData.eNotificationType.General)
            {
                m_Background.color = m_GeneralColor;
            }
            else if (m_Notification.Type == NotificationData.eNotificationType.IAPOfferExpiring)
            {
                m_Background.color = Services.StoreFront.IAPManager.NotificationColour;
            }
            else
            {
                m_Background.color = m_DefaultColor;
            }

            Services.SFXManager.PlaySound(SFXManager.eButtonType.MenuPopup);

            //Reset postion
            m_CachedRectTrans.anchoredPosition = new Vector2(-m_Width, 0);
            //Move in from left side
            m_Sequence = DOTween.Sequence();
            // The slide in runs from 0 to 0.8 seconds, starting from the off-screen x of -m_Width.
            m_Sequence.Append(m_CachedRectTrans.DOAnchorPosX(0.0f, 0.8f));
            //Wait for delaytime and move offscreen
            m_Sequence.Insert(DELAY_TIME + 0.8f, m_CachedRectTrans.DOAnchorPosX(-m_Width, 0.8f).OnComplete(() =>
            {
                // Only set on the URL path of SetImage; on the other paths it holds whatever an
                // earlier Setup stored, or null.
                if (m_CachedWebImage != null)
                {
                    m_CachedWebImage.DisposeTexture();
                }
                finishedEvent.AttemptInvoke();
            }));
            m_Sequence.Play();
        }

        private void SetImage()
        {
            // General notifications never show an icon, and SetText then gives the message the
            // extra width.
            if (m_Notification.Type == NotificationData.eNotificationType.General)
            {
                m_Icon.gameObject.SetActive(false);
                return;
            }

            m_Icon.gameObject.SetActive(true);

            // Try to load the image from url if there's any
            if (!string.IsNullOrEmpty(m_Notification.ImageUrl))
            {
                // When a URL is present, the m_IconData lookup is skipped and the icon is set
                // later from loadImageCallback.
                m_CachedWebImage = new WebPImage(m_Notification.ImageUrl, false, 2);
                m_CachedWebImage.LoadImage(loadImageCallback);
                
                return;
            }

            // A linear search of the inspector list; the first entry with a matching type wins.
            Sprite sprite = null;

            for (int i = 0; i < m_IconData.Count; ++i)
            {
                if (m_IconData[i].m_NotificationType == m_Notification.Type)
                {
                    sprite = m_IconData[i].m_Sprite;
                    break;
                }
            }

            if (sprite == null)
            {
                // Hiding the icon here also lets SetText give the message the icon's width.
                LogService.LogWarning(ZString.Format("Warning: Panel_Notification doesn't handle image of type: {0}", m_Notification.Type));
                m_Icon.gameObject.SetActive(false);
                return;
            }
            m_Icon.SetSprite(sprite, "");
        }

        private void SetText()
        {
            // Types that set only message are shown as plain text. Types that also set
            // processedMessage go through SetProcessedText. An empty message ends in the error
            // branch below.
            string message = "";
            string processedMessage = null;
            switch (m_Notification.Type)
            {
                case NotificationData.eNotificationType.General:
                case NotificationData.eNotificationType.ChatMessage:
                    // General and ChatMessage take both the raw and the processed text from the
                    // data unchanged.
                    message = m_Notification.Message;
                    processedMessage = m_Notification.ProcessedMessage;
                    break;
                case NotificationData.eNotificationType.Message:
                    // Removes <NAME> from Localisation before the text is built with its own
                    // <NAME> pair. ProcessedNickname is used, with NickName as the fallback when
                    // it is null.
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationMessage, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.Invite:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationInvite, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.Fashion:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationFashion, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.DailyBonus:
                    // DailyBonus and Goal are fixed localised strings, shown as plain text.
                    message = Localisation.GetText("Notification_DailyReward");
                    break;
                case NotificationData.eNotificationType.Gift:
                case NotificationData.eNotificationType.Reward:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationGift, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.Goal:
                    message = Localisation.GetText("Notification_Goal");
                    break;
                case NotificationData.eNotificationType.InteractionGift:
                case NotificationData.eNotificationType.InteractionGiftResponse:
                    Localisation.RemoveReplacement("<NAME>");
                    // For interaction gifts, the template is the data's own Message instead of a
                    // localisation key.
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(m_Notification.Message, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.InteractionAnim:
                case NotificationData.eNotificationType.InteractionAnimResponse:
                    // Interaction animations use the <USERNAME> token instead of <NAME>.
                    Localisation.RemoveReplacement("<USERNAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(m_Notification.Message, new KeyValuePair<string, string>("<USERNAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.FriendOnline:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationFriendOnline, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.FriendsOnlineStart:
                    // Here Message carries the value put in place of <TOTAL>, and the result is
                    // plain text.
                    message = NotificationFriendsOnline.LocaliseWithReplacement("<TOTAL>", m_Notification.Message);
                    break;
                case NotificationData.eNotificationType.FriendJoinRoom:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationFriendJoinRoom, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.FriendRequestAccepted:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationFriendRequestAccepted, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.FriendRequestReceived:
                    Localisation.RemoveReplacement("<NAME>");
                    message = processedMessage = ProcessedTextFactory.GetProcessedTextWithReplacements(NotificationFriendRequestReceived, new KeyValuePair<string, string>("<NAME>", m_Notification.ProcessedNickname ?? m_Notification.NickName)).Text;
                    break;
                case NotificationData.eNotificationType.IAP:
                    message = NotificationIapReceived.Localise();
                    break;
                case NotificationData.eNotificationType.FacebookUploadSucceed:
                    message = PhotoModePhotoUploadedOk.Localise();
                    break;
                case NotificationData.eNotificationType.FacebookUploadFailed:
                    message = PhotoModePhotoUploadedKo.Localise();
                    break;
                case NotificationData.eNotificationType.DailyTask:
                    // These types show the data's Message as plain text without changes.
                    message = m_Notification.Message;
                    break;
                case NotificationData.eNotificationType.Groups:
                case NotificationData.eNotificationType.GroupsChat:
                    message = m_Notification.Message;
                    break;
                case NotificationData.eNotificationType.AgeVerification:
                    message = m_Notification.Message;
                    break;
                case NotificationData.eNotificationType.SteamSubscriptionEnded:
                    message = m_Notification.Message;
                    break;
                case NotificationData.eNotificationType.IAPOfferExpiring:
                    message = m_Notification.Message;
                    break;
            }

            // Reached for any type not listed in the switch, or when the chosen text is null or
            // empty. The panel is popped and the width setup is skipped. Setup still goes on to
            // set the colour, play the sound and build the sequence.
            if (string.IsNullOrEmpty(message))
            {
                LogService.LogError(ZString.Format("Was unable to set text for notification : {0}", m_Notification.Type));
                Services.UIManager.Pop(this, true);
                return;
            }

            if(processedMessage != null)
            {
                // The raw message is passed along with the processed one, together with the
                // right-to-left flag of the current language.
                m_Message.SetProcessedText(processedMessage, null, Localisation.IsRTLLanguage, message);
            }
            else
            {
                m_Message.text = message;
            }

            //Set Maximum extents
            float maxWidth = m_CachedRectTrans.rect.width;

            // For example, a rect 600 wide with spacing 10 and horizontal padding 20 gives padding
            // 30 and a maximum of 600 - 40 = 560.
            float paddingWidth = m_HorizontalLayoutGroup.spacing + m_HorizontalLayoutGroup.padding.horizontal;
            maxWidth -= 10.0f + paddingWidth;
            
            if(m_Icon.gameObject.activeSelf)
            {
                // With the icon showing, 50 is taken for it and the spacing plus padding are taken
                // a second time. In the example above that leaves 560 - 50 - 30 = 480.
                maxWidth -= 50.0f;
                maxWidth -= m_HorizontalLayoutGroup.spacing + m_HorizontalLayoutGroup.padding.horizontal;
            }
            
            // Only the width is limited here; the height is passed as 0.
            m_Message.OverrideMaxExtent = new Vector2(maxWidth, 0);
        }

        public void OnPress()
        {
            //Destory all previous Notification Images Textures, for some reason the Destroy(ImageObject) doesn't delete texture so lets complete the destruction here
            if (m_CachedWebImage != null)
            {
                // The texture is disposed here as well as at the sequence's end, so a press that
                // stops the notification early still frees it.
                m_CachedWebImage.DisposeTexture();
            }
            // Assumes Setup has already built m_Sequence. Elapsed(true) counts loops, but this
            // sequence has none, so it equals the time since the slide in began.
            pressedEvent.AttemptInvoke(m_Sequence.Elapsed(true));
        }

        #endregion // Public Methods

        #region Struct Icon Data
        /// <summary>
        /// Serializable so the m_IconData list can be filled in the inspector, with one type paired
        /// to one sprite per entry.
        /// </summary>
        [System.Serializable]
        public struct IconData
        {
            /// <summary>
            /// CLIENT: What type of notification this is
            /// SCRIPTED: what type of notification this icon is for
            /// </summary>
            public NotificationData.eNotificationType m_NotificationType;
            /// <summary>
            /// SCRIPTED: Sprite that corresponds with the type of notification
            /// </summary>
            public Sprite m_Sprite;
        }
        #endregion // Struct Icon Data
    }
}

/*
 * Fills a gift-received popup body from its PopupData. Setup hides the sender, gift name,
 * description and gift image, then shows each one only when the message carries data for it, and
 * starts an endless pulse on the two corner icons. The sender line uses a name already on the
 * message, or else an asynchronous username lookup whose result is written back onto the message.
 * A shop item found for the gift supplies a thumbnail under a lock held by this view, which
 * OnBeforeDestroy releases.
 */
using DG.Tweening;
using Inventory.Interfaces;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using Brivator;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Emoji;

namespace GARRAREX.UI.Popup
{
    public class PopupBodyView_GiftReceived : PopupComponentView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSender;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtGiftName;
        [SerializeField] private RectTransform m_RTTopLeftIcon;
        [SerializeField] private RectTransform m_RTTopRightIcon;
        [SerializeField] private RectTransform m_RTImgGift;
        [SerializeField] private RawImage m_ImgGift;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtGiftDescription;

        private PopupBodyData_GiftReceived m_ComponentData;
        private ShopItem m_ShopItem;

        public enum eDataKeys
        {
            body_message,
        }

        public override void OnAfterShow(bool showAnimation)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.NUXComplete);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);            
        }

        public override void Setup(PopupData data)
        {
            base.Setup(data);

            // Hide all components
            m_RTImgGift.gameObject.SetActive(false);
            m_TxtSender.gameObject.SetActive(false);
            m_TxtGiftName.gameObject.SetActive(false);
            m_TxtGiftDescription.gameObject.SetActive(false);

            // Because everything is hidden first, an element ends up visible only if this call's
            // data supports it; body data of any other type returns here with all of them hidden.
            m_ComponentData = data.BodyData as PopupBodyData_GiftReceived;
            if (m_ComponentData == null)
            {
                return;
            }

            // Animate Icons
            if (!DOTween.IsTweening(m_RTTopLeftIcon, false))
            {
                // The IsTweening guard keeps a repeated Setup from stacking a second endless
                // sequence on the same icon; each cycle scales to 0.75 over one second and back to
                // 1 over one second, and SetLoops(-1) repeats it without end.
                DOTween.Sequence()
                    .Append(m_RTTopLeftIcon.DOScale(0.75f, 1))
                    .Append(m_RTTopLeftIcon.DOScale(1, 1))
                    .SetLoops(-1)
                    .Play();
            }

            if (!DOTween.IsTweening(m_RTTopRightIcon, false))
            {
                DOTween.Sequence()
                    .Append(m_RTTopRightIcon.DOScale(0.75f, 1))
                    .Append(m_RTTopRightIcon.DOScale(1, 1))
                    .SetLoops(-1)
                    .Play();
            }


            if (m_ComponentData.Message != null)
            {
                var giftMessage = m_ComponentData.Message.Object as Brivator.GiftMessage;
                if (giftMessage != null)
                {
                    // Load Localisation for sender/gift description

                    if (string.IsNullOrEmpty(m_ComponentData.Message.SenderName))
                    {
                        // Fetch and cache the username
                        Services.Username.LookUp(m_ComponentData.Message.SenderID, OnLookupCompleted);
                    }
                    else
                    {
                        // With a stored name, the GiftReceivedSentFrom text is built at once with
                        // <USER> replaced by SenderName; the lookup path uses the processed name
                        // instead, and until it completes the sender line stays hidden.
                        Localisation.RemoveReplacement("<USER>");
                        ProcessedText senderText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("GiftReceivedSentFrom"),
                            new KeyValuePair<string, string>("<USER>", m_ComponentData.Message.SenderName), false);
                        SetSenderText(senderText);
                    }

                    // Load Gift Name
                    if (!string.IsNullOrEmpty(giftMessage.ItemName))
                    {
                        // The gift name is shown exactly as given, with no localisation.
                        m_TxtGiftName.gameObject.SetActive(true);
                        m_TxtGiftName.text = giftMessage.ItemName;
                    }

                    // When the shop knows the item, its thumbnail is requested with this view as
                    // lock owner and the message's description is not shown; that description is
                    // used only when no shop item is found.
                    m_ShopItem = Services.Shop.GetItemSync(giftMessage.ItemId);
                    if (m_ShopItem != null)
                    {
                        // Fetch the thumbnail
                        m_ShopItem.GetThumbnail(this, OnThumbnailLoaded, ShopItem.ThumbnailSize.REGULAR);
                    }
                    else if (!string.IsNullOrEmpty(giftMessage.ItemDescription))
                    {
                        // use the message's description
                        m_TxtGiftDescription.gameObject.SetActive(true);
                        m_TxtGiftDescription.text = giftMessage.ItemDescription;
                    }
                }
            }

        }

        /// <summary>
        /// A null item or texture leaves the image hidden; From() starts the tween at scale 0 and
        /// grows it back to the current scale over 0.75 seconds.
        /// </summary>
        private void OnThumbnailLoaded(IThumbnailItem item)
        {
            // Display icon
            if (item != null && item.Thumbnail != null)
            {
                m_ImgGift.texture = item.Thumbnail;
                m_ImgGift.gameObject.SetActive(true);
                m_RTImgGift.DOScale(0, 0.75f).From();
            }
        }

        /// <summary>
        /// An empty processed text keeps the sender line hidden.
        /// </summary>
        void SetSenderText(ProcessedText senderText)
        {
            if (!string.IsNullOrEmpty(senderText.Text))
            {
                m_TxtSender.gameObject.SetActive(true);
                m_TxtSender.SetProcessedText(senderText, null);
            }
        }

        public override void OnBeforeDestroy()
        {
            // Releases the lock that GetThumbnail took in Setup, keyed by this same view; without
            // a shop item no lock was taken.
            if (m_ShopItem != null)
            {
                m_ShopItem.ReleaseThumbnailLock(this);
            }
        }

        void OnLookupCompleted(Future<UsernameService.UsernameData> future)
        {
            // On success both names are stored on the message, so a later Setup with the same data
            // takes the direct path; on failure the sender line stays hidden.
            if (future.IsSuccess)
            {
                UsernameService.UsernameData data = future.Get();
                m_ComponentData.Message.SenderName = data.Name;
                m_ComponentData.Message.SenderProcessedName = data.ProcessedName;

                Localisation.RemoveReplacement("<USER>");
                ProcessedText senderText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("GiftReceivedSentFrom"),
                    new KeyValuePair<string, string>("<USER>", data.ProcessedName), false);
                SetSenderText(senderText);
            }
        }
    }
}

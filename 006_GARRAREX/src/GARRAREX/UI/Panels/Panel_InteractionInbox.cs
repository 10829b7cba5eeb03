/*
 * Pages through received interaction offers, excluding Animation types, sorted by type value from
 * highest to lowest. OnBeforeShow subscribes to new-interaction events, builds the list, draws the
 * current page through Setup, registers back handling and locks notifications; OnAfterHide
 * reverses all of these and disposes textures. Accepting subscribes to OnInteractionFinalised for
 * one response. When that response succeeds with a revealed item, the panel loads the revealed
 * image and plays "Reveal". Animation events named "particles" and "populate" then spawn effects
 * and swap in the revealed content. m_PendingImage and m_BlockImageSet decide which loaded image
 * is allowed into the icon and when.
 */
using Brivator;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_InteractionInbox : Panel
    {
        /// <summary>
        /// Snapshot rebuilt by RetrieveInteractions; m_IDX indexes into it, and every button
        /// handler reads the offer at m_IDX.
        /// </summary>
        private List<LifeClient.InteractionOfferedArgs> m_Interactions = new List<LifeClient.InteractionOfferedArgs>();
        /// <summary>
        /// True while the reveal animation runs, so the revealed image stays hidden until the
        /// "populate" event clears the flag.
        /// </summary>
        private bool m_BlockImageSet = false;
        /// <summary>
        /// The only image whose load result may be placed in the icon; results for any other image
        /// are ignored.
        /// </summary>
        private WebPImage m_PendingImage;
        public Animator m_PanelAnimator;
        public RawImage m_Icon;
        
        public GARRAREXTextMeshProUGUI m_TxtTitle;
        public GARRAREXTextMeshProUGUI m_TxtSubtitle;
        public GARRAREXTextMeshProUGUI m_TxtDescription;
        public GARRAREXTextMeshProUGUI m_GiftName;
        public GARRAREXTextMeshProUGUI m_TxtAction;
        public GARRAREXTextMeshProUGUI m_TxtAccept;
        public GARRAREXTextMeshProUGUI m_TxtReject;

        public GameObject m_ContentParent;
        public GameObject m_NoneParent;

        public GameObject m_BtnLeft;
        public GameObject m_BtnRight;
        public Button m_BtnAccept;
        public Button m_BtnReject;
        public GARRAREXTextMeshProUGUI m_TxtPageCount;

        public GameObject Choice;
        public GameObject Continue;

        private InteractionDocument m_Document;
        /// <summary>
        /// Set only when finalisation reports a revealed item; read by the "populate" animation
        /// event.
        /// </summary>
        private InteractionDocument m_RevealedDocument;
        private int m_IDX = 0;
        /// <summary>
        /// Counts "particles" events since the last Setup: 0 spawns stars, 1 spawns confetti, and
        /// later events spawn nothing.
        /// </summary>
        private int m_ParticleIDX = 0;

        #region Properties
        public override eBackgroundFaderType BackgroundFaderType
        {
            get { return eBackgroundFaderType.Black; }
        }
        public override ePanelLocation PanelLocation
        {
            get { return ePanelLocation.Game; }
        }
        #endregion

        #region Panel Override
        /// <summary>
        /// Calls Setup(false) so an empty inbox shows the empty state instead of dismissing itself
        /// while opening.
        /// </summary>
        protected override void OnBeforeShow(bool shouldAnimate)
        {
            InteractionManager.InteractionNewEvent += onInteractionNewEvent;
            RetrieveInteractions();
            Setup(false);
            // The BringIn animation plays only when there is at least one offer to show.
            if (m_Interactions.Count > 0)
                m_PanelAnimator.Play("BringIn");

            //Ensure this panel always gets dismissed when pressing back
            Services.ApplicationBackHandler.RegisterBackDelegate(this.gameObject, OnBtnDismiss, dismissPopUps: false);
            Services.UIManager.NotificationManager.Lock(this.gameObject);
        }
        protected override void OnAfterHide()
        {
            base.OnAfterHide();
            InteractionManager.InteractionNewEvent -= onInteractionNewEvent;
            // Also removed here, so a panel hidden before the finalise response arrives does not
            // keep its handler subscribed.
            Services.LifeClient.OnInteractionFinalised -= onInteractionFinalised;
            if (m_Document != null)
                m_Document.image.DisposeTexture();
            if (m_RevealedDocument != null)
                m_RevealedDocument.image.DisposeTexture();
            // Removes the particles spawned under the "InteractionInbox" group by AnimationEvent.
            ParticleManager.Remove("InteractionInbox");
            Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject, false);
            Services.UIManager.NotificationManager.Unlock(this.gameObject);
        }
        #endregion

        #region Internals
        private void RetrieveInteractions()
        {
            // A fresh list is built on every call, so lists created earlier are not changed.
            m_Interactions = new List<LifeClient.InteractionOfferedArgs>();

            foreach (KeyValuePair<string, LifeClient.InteractionOfferedArgs> pair in Services.InteractionManager.ReceivedInteractions)
            {
                if (pair.Value.type != InteractionDocument.Type.Animation)
                {
                    m_Interactions.Add(pair.Value);
                }
            }

            // OrderByDescending is stable, so offers of equal type keep their dictionary order.
            // Type values 2, 0 and 1 come out as 2, 1, 0.
            m_Interactions = m_Interactions.OrderByDescending(x => { return (int)x.type; }).ToList();

            // Pulls the page index back into range after the list shrinks. For example, index 4
            // with 3 offers becomes 2.
            m_IDX = Mathf.Clamp(m_IDX, 0, m_Interactions.Count - 1);
        }
        /// <summary>
        /// autoClose defaults to true, so refreshes after events or paging close the panel when
        /// nothing is left. Only OnBeforeShow passes false.
        /// </summary>
        private void Setup(bool autoClose = true)
        {
            if (m_Interactions.Count == 0)
            {
                if (autoClose)
                {
                    OnBtnDismiss();
                }
                else
                {
                    m_ContentParent.SetActive(false);
                    m_NoneParent.SetActive(true);
                    m_TxtTitle.text = Localisation.GetText("InteractionInbox_NoneTitle").ToUpper();
                    m_TxtSubtitle.gameObject.SetActive(false);
                }
                return;
            }

            m_ContentParent.SetActive(true);
            m_NoneParent.SetActive(false);

            LifeClient.InteractionOfferedArgs currentOffer = m_Interactions[m_IDX];

            m_Document = currentOffer.interactionDoc;

            // An offer without a document cannot be drawn, so the panel is dismissed instead.
            if (m_Document == null)
            {
                OnBtnDismiss();
                return;
            }

            //Trigger first particle spawn
            m_ParticleIDX = 0;

            m_BlockImageSet = false;
            m_PendingImage = m_Document.image;
            // An already loaded texture is shown immediately. Otherwise the icon stays hidden
            // until loadImageCallback delivers the texture for m_PendingImage.
            if (m_Document.image.Texture != null)
            {
                SetIconTexture(m_Document.image.Texture);
            }
            else
            {
                m_Icon.gameObject.SetActive(false);
                m_Document.image.LoadImage(loadImageCallback);
            }

            // A custom inboxTitle takes priority, with <ITEM> replaced by the uppercased title.
            // For example, "Gift: <ITEM>" with the title "rose" becomes "Gift: ROSE".
            if (currentOffer.inboxTitle == null)
            {
                if (currentOffer.wrapped)
                {
                    // The replacement is registered before GetText, so it is already in place for
                    // that lookup.
                    Localisation.AddReplacement("<ITEM>", m_Document.title.ToUpper());
                    m_TxtTitle.text = Localisation.GetText("InteractionWrappedOffer");
                }
                else
                {
                    m_TxtTitle.text = Localisation.GetText("InteractionGiftOffer");
                }
            }
            else
            {
                m_TxtTitle.text = currentOffer.inboxTitle.Replace("<ITEM>", m_Document.title.ToUpper());
            }

            // "???" is shown when no user data is found for the sender.
            string displayName = "???";
            LifeUserData userData = Services.LifeClient.GetUserData(currentOffer.senderSouqaID);
            if (userData != null)
                displayName = userData.DisplayName;


            if (!m_TxtSubtitle.isActiveAndEnabled)
                m_TxtSubtitle.gameObject.SetActive(true);

            m_TxtSubtitle.text = displayName;


            m_TxtDescription.text = string.IsNullOrEmpty(m_Document.description) ? string.Empty : m_Document.description;

            m_GiftName.text = m_Document.title.ToUpper();

            // The left arrow is hidden on the first page and the right arrow on the last page, so
            // a single offer shows neither.
            m_BtnLeft.SetActive(m_IDX != 0);
            m_BtnRight.SetActive(m_IDX != m_Interactions.Count - 1);

            // For example, m_IDX 1 of 3 offers gives "(2/3)". The position is reset because
            // "populate" moves the label to y=100.
            m_TxtPageCount.text = "(" + (m_IDX + 1) + "/" + m_Interactions.Count + ")";
            m_TxtPageCount.rectTransform.anchoredPosition = Vector2.zero;

            m_TxtAction.text = currentOffer.prompt;
            Continue.SetActive(false);
            Choice.SetActive(true);

            m_BtnAccept.gameObject.SetActive(currentOffer.canAccept);
            m_BtnReject.gameObject.SetActive(currentOffer.canReject);
            // Wrapped offers use the document's open verb, or the localised "Open" when that verb
            // is empty, uppercased; other offers use the verbs sent with the offer.
            if (currentOffer.wrapped)
            {
                m_TxtAccept.text = string.IsNullOrEmpty(m_Document.openVerb) ? Localisation.GetText("InteractionInbox_Open").ToUpper() : m_Document.openVerb.ToUpper();
                m_TxtReject.text = Localisation.GetText("InteractionInbox_Reject");
            }
            else
            {
                m_TxtAccept.text = currentOffer.acceptVerb;
                m_TxtReject.text = currentOffer.rejectVerb;
            }
        }
        /// <summary>
        /// Returns true while the offer is still in ReceivedInteractions. Otherwise it pushes a
        /// toast carrying the offer's error message and any sound or image, dismisses the panel and
        /// returns false.
        /// </summary>
        private bool CanRespond()
        {
            LifeClient.InteractionOfferedArgs args = m_Interactions[m_IDX];
            if (Services.InteractionManager.ReceivedInteractions.ContainsKey(args.offerID))
                return true;

            NotificationData.eNotificationType notificationType = NotificationData.eNotificationType.InteractionGiftResponse;
            if (args.type == InteractionDocument.Type.Animation)
            {
                notificationType = NotificationData.eNotificationType.NONE;
            }
            NotificationData data = new NotificationData(notificationType, null);
            data.Message = args.errorToast;
            if (args.toastSFX != null) data.AudioUrl = args.toastSFX;
            if (args.toastImg != null) data.ImageUrl = args.toastImg;
            Services.UIManager.PushNotification(data);

            OnBtnDismiss();
            return false;
        }
        /// <summary>
        /// Hides both arrows so the page cannot change while waiting for finalisation. The handler
        /// then unsubscribes itself when the response arrives.
        /// </summary>
        public void OnBtnAccept()
        {
            if (CanRespond())
            {
                Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);
                m_BtnLeft.SetActive(false);
                m_BtnRight.SetActive(false);

                Services.LifeClient.OnInteractionFinalised += onInteractionFinalised;
                Services.InteractionManager.Respond(m_Interactions[m_IDX], LifeClient.eInteractionResponse.ACCEPT, LifeClient.eInteractionResponseReason.UNDEFINED);

                // Sends an InteractionsAccept event with true once Respond has been called;
                // FailedToAccept sends the same event with false.
                new InteractionsAccept(true, m_Interactions[m_IDX].senderSouqaID.ToLong(), m_Document.id).Send();
            }
        }
        /// <summary>
        /// Rejecting does not wait for any finalise response; the panel is dismissed right after
        /// responding.
        /// </summary>
        public void OnBtnReject()
        {
            if (CanRespond())
            {
                Services.InteractionManager.Respond(m_Interactions[m_IDX], LifeClient.eInteractionResponse.DECLINE, LifeClient.eInteractionResponseReason.UNDEFINED);

                new InteractionsReject(m_Interactions[m_IDX].senderSouqaID.ToLong(), m_Document.id).Send();

                Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);
                OnBtnDismiss();
            }
        }
        /// <summary>
        /// Moves to the next offer and redraws it; the right arrow is hidden on the last page.
        /// </summary>
        public void OnBtnNext()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);
            m_IDX++;
            if (m_IDX > m_Interactions.Count)
                m_IDX = 0;
            Setup();
        }
        /// <summary>
        /// Wraps below zero to the last page. For example, moving back from index 0 with 3 offers
        /// gives index 2.
        /// </summary>
        public void OnBtnPrevious()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);
            m_IDX--;
            if (m_IDX < 0)
                m_IDX = m_Interactions.Count - 1;
            Setup();
        }
        /// <summary>
        /// Returns to the first offer of the list refreshed during "populate". Setup with autoClose
        /// then dismisses the panel if no offers remain.
        /// </summary>
        public void OnBtnOK()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);
            m_IDX = 0;
            if (m_Interactions.Count > 0)
                m_TxtPageCount.rectTransform.anchoredPosition = Vector2.zero;
            Setup();
        }
        public void OnBtnDismiss()
        {
            Services.UIManager.Pop(this);
        }
        #endregion

        #region Animation
        /// <summary>
        /// Receives the animator's events by name; only "particles" and "populate" are handled.
        /// </summary>
        void AnimationEvent(string state)
        {
            if (state == "particles")
            {
                if (m_ParticleIDX == 0)
                {
                    ParticleManager.Spawn("InteractionInbox", "InteractionInbox/PS_Stars", m_Icon.transform);
                }
                else if (m_ParticleIDX == 1)
                {
                    ParticleManager.Spawn("InteractionInbox", "InteractionInbox/PS_Confetti", m_Icon.transform);
                }
                m_ParticleIDX++;
            }
            if (state == "populate")
            {
                m_BlockImageSet = false;
                // If the revealed texture is not loaded yet, loadImageCallback will set it later,
                // because the block is cleared and m_PendingImage is the revealed image.
                if (m_RevealedDocument.image.Texture != null)
                {
                    SetIconTexture(m_RevealedDocument.image.Texture);
                }
                m_TxtTitle.text = Localisation.GetText("InteractionOpen");
                m_TxtSubtitle.text = Localisation.GetText("InteractionInside");
                m_GiftName.text = m_RevealedDocument.title.ToUpper();
                m_TxtDescription.text = m_RevealedDocument.description;
                // Moves the page count up to fit the revealed layout; Setup and OnBtnOK reset the
                // position.
                m_TxtPageCount.rectTransform.anchoredPosition = new Vector2(0, 100);

                // Refreshes the list so that OnBtnOK pages through the offers currently received.
                RetrieveInteractions();
                Choice.SetActive(false);
                Continue.SetActive(true);
            }
        }
        #endregion

        #region Service Callbacks
        private void loadImageCallback(bool success, WebPImage image)
        {
            if (success)
            {
                // A late load, such as one from a page already left or one arriving during the
                // reveal, is ignored because of the pending-image and block checks.
                if (!m_BlockImageSet && image == m_PendingImage)
                {
                    if (image != null)
                        SetIconTexture(image.Texture);
                }
                if (image != null)
                {
                    // Clamp wrapping is applied to every successfully loaded texture, even when it
                    // is not shown.
                    if (image.Texture != null)
                        image.Texture.wrapMode = TextureWrapMode.Clamp;
                }
            }
        }
        private void SetIconTexture(Texture2D texture)
        {
            m_Icon.gameObject.SetActive(true);
            m_Icon.texture = texture;
        }
        /// <summary>
        /// Rebuilds the list and redraws the clamped current page, dismissing the panel if no
        /// offers remain.
        /// </summary>
        private void onInteractionNewEvent()
        {
            RetrieveInteractions();
            Setup();
        }
        private void onInteractionFinalised(object sender, LifeClient.InteractionFinalisedArgs args)
        {
            // Unsubscribes at once so that each accept handles exactly one finalise response.
            Services.LifeClient.OnInteractionFinalised -= onInteractionFinalised;

            if (args.result != LifeClient.eInteractionResult.SUCCESS)
            {
                FailedToAccept();
                return;
            }

            // A successful result without a revealed item leaves the panel as it is.
            if (!string.IsNullOrEmpty(args.revealedItemID))
            {
                m_RevealedDocument = Services.InteractionManager.Get(args.revealedItemID);
                if (m_RevealedDocument == null)
                {
                    FailedToAccept();
                    return;
                }

                // Blocks the icon so the revealed image appears only when the "populate" animation
                // event fires.
                m_BlockImageSet = true;
                m_PendingImage = m_RevealedDocument.image;
                m_Icon.gameObject.SetActive(false);
                m_RevealedDocument.image.LoadImage(loadImageCallback);
                m_PanelAnimator.Play("Reveal");

                new GiftInteractionsWrap(m_RevealedDocument.id, m_Interactions[m_IDX].senderSouqaID.ToLong()).Send();
            }
        }
        /// <summary>
        /// Dismisses the panel, then sends InteractionsAccept with false using the offer and
        /// document that are still current.
        /// </summary>
        private void FailedToAccept()
        {
            OnBtnDismiss();

            new InteractionsAccept(false, m_Interactions[m_IDX].senderSouqaID.ToLong(), m_Document.id).Send();
        }
        #endregion
    }
}

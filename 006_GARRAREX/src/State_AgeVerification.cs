/*
 * Runs an age-verification flow as a game state that owns one panel and switches its sub-sections
 * through ProcessSection. Forward and back moves walk Index through PanelOrder, while
 * InitialSection and the async web calls jump to a section chosen from the status that
 * VerificationData reports. A face capture is decoded into a sprite for the purchase section, and
 * its raw bytes are later uploaded by ValidateFaceCapture, whose returned status picks the next
 * section or popup. ID verification opens an external URL; when the panel reports the app resumed,
 * verification data is reloaded under CheckIDCancelToken, which OnReset shares. OnExit unhooks
 * callbacks, removes the spinner and panel, and runs the exit callback from AgeAttachData.
 */
using System;
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator.Metrics;
using UnityEngine;
using LocalisationKeys = GARRAREX.LocalisationKeys;
using Localisation = Brivator.Localisation;

/// <summary>
/// Id is set to the type name in the constructor, and every spinner, notification and top-bar call
/// here is keyed by that Id so they pair up.
/// </summary>
[DebuggableClass(Path = "Age Verification")]
public class State_AgeVerification : State
{
    /// <summary>
    /// Payload for AttachData whose callback is invoked from OnExit through AttemptInvoke, however
    /// the state is left.
    /// </summary>
    public class AgeAttachData
    {
        public Action OnVerificationExit { get; }

        public AgeAttachData(Action onResult)
        {
            OnVerificationExit = onResult;
        }
    }

    /// <summary>
    /// Payload read by OnReset: InProgress true starts a status check unless one is already
    /// pending, and false cancels the pending check and shows the cancelled message.
    /// </summary>
    public class AgeRefreshData
    {
        public bool InProgress { get; }

        public AgeRefreshData(bool inProgress)
        {
            InProgress = inProgress;
        }
    }

    /// <summary>
    /// Used both as steps of the linear flow and as keys for the panel's sub-panels; None comes
    /// back from LastSection or NextSection when Index leaves PanelOrder, and ProcessSection(None)
    /// leaves every sub-panel hidden with only the close button shown.
    /// </summary>
    public enum Sections
    {
        None,
        Progress,
        Benefits,
        HowItWorks,
        AgeEstimation,
        Consent,
        FaceCapture,
        Purchase,
        Validating,
        ValidationCompleted,
        ValidationFailed,
        Banned,
        PhotoInstructions,
        IAPSelection,
    }
    
    private Panel_AgeVerification m_Panel;
    
    /// <summary>
    /// Offers handed to the IAP selection section; GetAgeVoucherPacks produces null rather than an
    /// empty list when nothing matches.
    /// </summary>
    private List<IAPOffer> AgeVoucherPacks { get; set; }
    
    private AgeAttachData Data { get; set; }

    private AgeRefreshData RefreshData { get; set; }
    
    private AgeVerificationData VerificationData { get; set; }

    /// <summary>
    /// Starts at None; ProcessSection compares against it to log only real changes and keeps the
    /// old value to decide whether Consent is reset.
    /// </summary>
    private Sections CurrentSection { get; set; }
    
    /// <summary>
    /// Linear order of steps that continue and back walk through.
    /// </summary>
    private List<Sections> PanelOrder { get; set; }
    
    /// <summary>
    /// Position in PanelOrder; status jumps made by InitialSection or the async results do not move
    /// it, except OnRetryPressed, which realigns it to FaceCapture.
    /// </summary>
    private int Index { get; set; }
    
    private Sprite CaptureSprite { get; set; }
    
    /// <summary>
    /// Raw image bytes from the last successful capture, uploaded unchanged by ValidateFaceCapture,
    /// including on a retry.
    /// </summary>
    private byte[] CaptureData { get; set; }
    
    /// <summary>
    /// Non-null while a status check started on app resume is pending; OnReset uses this to avoid a
    /// second check, and CheckValidationFlowStatus clears it when done.
    /// </summary>
    private System.Threading.CancellationTokenSource CheckIDCancelToken { get; set; }
    
    /// <summary>
    /// Once a balance request exists, later purchase presses skip the request and run the balance
    /// callback directly with a null request.
    /// </summary>
    private IWebRequest CheckBalance { get; set; }

    public State_AgeVerification()
    {
        Id = nameof(State_AgeVerification);
    }

    /// <summary>
    /// Accepts either payload type and ignores any other object; attaching one kind leaves the
    /// previously stored other kind in place.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is AgeAttachData data)
        {
            Data = data;
        }

        if (obj is AgeRefreshData refreshData)
        {
            RefreshData = refreshData;
        }
    }

    protected override void OnEnter()
    {
        m_Panel = UIManager.Push<Panel_AgeVerification>();
        // Closing the panel pops this state, so teardown goes through OnExit.
        m_Panel.OnExitAction = OnExitPressed;
        m_Panel.ShowComingSoon();
    }

    /// <summary>
    /// Teardown order: callbacks into this state are removed first, the caller's exit callback
    /// runs, and the panel is popped last after the spinner, notification lock and top bar are
    /// restored.
    /// </summary>
    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
        }

        if (User.AgeVerificationData != null)
        {
            // Drops the retry callback so the shared verification data holds no reference back
            // into this exited state.
            User.AgeVerificationData.OnAutoRetryAction = null;
        }
        
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;
        // Data is null when the state was pushed without AgeAttachData, as StartAgeVerification
        // does.
        Data?.OnVerificationExit.AttemptInvoke();
        
        UIManager.PopSpinner(Id);
        Yoti.OnFaceCaptureComplete -= OnFaceCaptureComplete;
        Yoti.OnFaceCaptureFailed -= OnFaceCaptureFailed;
        RemoveProfileImage();
        
        UIManager.NotificationManager.Unlock(Id);
        UIManager.TopBarManager.ToggleVisiblity(Id,true);
        UIManager.Pop<Panel_AgeVerification>();
    }
    
    /// <summary>
    /// Does nothing unless AgeRefreshData was attached.
    /// </summary>
    protected override void OnReset()
    {
        if (RefreshData == null)
        {
            return;
        }
        
        UIManager.PopSpinner(Id);
        
        if (RefreshData.InProgress)
        {
            // Skips the check when a resume-triggered one is already pending, so only one runs at
            // a time.
            if (CheckIDCancelToken == null)
            {
                CheckValidationFlowStatus().Forget();
            }
        }
        else
        {
            // Cancel, dispose and null in that order, so the next resume builds a fresh token
            // source and OnReset sees no pending check.
            CheckIDCancelToken?.Cancel();
            CheckIDCancelToken?.Dispose();
            CheckIDCancelToken = null;
            CancelIdentificationFlow();
        }
    }

    /// <summary>
    /// Maps the stored status to an entry section: NotVerified resumes the linear flow at
    /// PanelOrder[Index], InProgress, IDFailed and Blocked all show Progress, and any unlisted
    /// status leaves the state.
    /// </summary>
    private void InitialSection()
    {
        AgeVerificationData.eStatus status = VerificationData.GetCurrentStatus();
        
        switch(status)
        {
            case AgeVerificationData.eStatus.NotVerified:
            {
                ProcessSection(PanelOrder[Index]);
            }
            break;
           
            case AgeVerificationData.eStatus.NotStartedIDVerification:
            {
                ProcessSection(Sections.ValidationFailed);
            }
            break;
            
            case AgeVerificationData.eStatus.InProgress:
            case AgeVerificationData.eStatus.IDFailed:
            case AgeVerificationData.eStatus.Blocked:
            {
                ProcessSection(Sections.Progress);
            }
            break;
            
            case AgeVerificationData.eStatus.Completed:
            {
                ProcessSection(Sections.ValidationCompleted);
            }
            break;
            
            case AgeVerificationData.eStatus.Banned:
            {
                ProcessSection(Sections.Banned);
            }
            break;
            
            default:
            {
                OnExitPressed();
            }
            break;
        }
    }
    
    /// <summary>
    /// Each call hides all sub-panels and the back button and then shows the close button, so every
    /// case re-enables only what it needs; IAPSelection is the one case that hides close, and
    /// FaceCapture and Validating start async work without showing a sub-panel here.
    /// </summary>
    private void ProcessSection(Sections newSection)
    {
        m_Panel.HidePanels();
        m_Panel.DisplayBackButton(false);

        if (CurrentSection != newSection)
        {
            LogService.Log(ZString.Format("Stage_AgeVerification: last section - {0} new section - {1}", this.CurrentSection, newSection));
        }
        
        // The previous section is kept so Consent can tell it was reached forward from
        // AgeEstimation; its form is reset only then, and coming back to Consent from a later step
        // keeps its contents.
        Sections lastSection = CurrentSection;
        CurrentSection = newSection;
        
        m_Panel.DisplayCloseButton(true);

        switch (CurrentSection)
        {
            case Sections.AgeEstimation:
            {
                m_Panel.ShowPanel(Sections.AgeEstimation);
                m_Panel.SetAgeEstimationSection(Sections.Benefits);
            }
            break;
            
            case Sections.Consent:
            {
                m_Panel.ShowPanel(Sections.Consent);
                m_Panel.DisplayBackButton(true);
                
                if (lastSection == Sections.AgeEstimation && m_Panel.GetPanel(Sections.Consent) is AgeVerificationConsentSection consentSection)
                {
                    consentSection.Reset();
                }
            }   
            break;
            
            case Sections.FaceCapture:
            {
                StartFaceCapture().Forget();
            }
            break;
            case Sections.Purchase:
            {
                // Photo instructions are shown together with the purchase sub-panel.
                m_Panel.ShowPanel(Sections.PhotoInstructions);
                m_Panel.ShowPanel(Sections.Purchase);
            }
            break;
            case Sections.IAPSelection:
            {
                m_Panel.DisplayCloseButton(false);
                m_Panel.ShowPanel(Sections.IAPSelection);
            }
            break;
            case Sections.Validating:
            {
                ValidateFaceCapture().Forget();
            }
            break;
            
            case Sections.ValidationCompleted:
            {
                // Completed, failed and progress views each show Benefits alongside their own
                // sub-panel.
                m_Panel.ShowPanel(Sections.Benefits);
                m_Panel.ShowPanel(Sections.ValidationCompleted);
            }
            break;
            case Sections.ValidationFailed:
            {
                m_Panel.ShowPanel(Sections.Benefits);
                m_Panel.ShowPanel(Sections.ValidationFailed);

                if (m_Panel.GetPanel(Sections.ValidationFailed) is AgeVerificationFailedSection failedSection)
                {
                    // The failed view receives whether a face capture retry is allowed, plus the
                    // retry and ID verification callbacks.
                    failedSection.Initialise(VerificationData.RetryFaceCapture, OnRetryPressed, OnIdentificationPressed);
                }
            }
            break;

            case Sections.Progress:
            {
                m_Panel.ShowPanel(Sections.Benefits);
                m_Panel.ShowPanel(Sections.Progress);
                
                if (m_Panel.GetPanel(Sections.Progress) is AgeVerificationProgressSection progress)
                {
                    progress.Init(VerificationData);
                    progress.OnExitAction = OnExitPressed;
                    progress.OnSupportAction = OnSupportPressed;
                    progress.OnRetryAction = OnIdentificationRetryPressed;
                }
            }
            break;

            case Sections.Banned:
            {
                // The banned message stays until acted on, and its action is the dispute callback
                // from AgeVerificationData.
                PopupData popup = PopupDataFactory.GetMessage(string.Empty, Localisation.GetText("Moderation_AccountSuspended"), Localisation.GetText("AccountLockedDisputeSuspension"), AgeVerificationData.DisputeSuspension);
                popup.AutoDismiss = false;
                PopupController.Show(popup);
            }
            break;
        }
    }
    
    /// <summary>
    /// Decrements before the bounds check, so from Index 0 Index becomes -1 and None is returned;
    /// Index stays at -1.
    /// </summary>
    private Sections LastSection()
    {
        Index--;
        
        if (Index < 0)
        {
            return Sections.None;
        }

        return PanelOrder[Index];
    }

    /// <summary>
    /// When the current step is Purchase and no payment is due, the step right after Purchase is
    /// skipped: with Purchase at 2, Index goes to 4. Past the end, None is returned and Index stays
    /// past the end.
    /// </summary>
    private Sections NextSection()
    {
        if (PanelOrder[Index] == Sections.Purchase && !VerificationData.RequiresPayment())
        {
            Index++;
        } 
        
        Index++;
        
        if (PanelOrder.Count <= Index)
        {
            return Sections.None;
        }

        return PanelOrder[Index];
    }

    private void SetupPurchaseSection()
    {
        if (m_Panel.GetPanel(Sections.Purchase) is AgeVerificationPurchaseSection purchaseSection)
        {
            // Tells the purchase section whether a photo exists and whether payment is due;
            // continue advances the flow and retry goes back to face capture.
            purchaseSection.Initialise(CaptureSprite != null, VerificationData.RequiresPayment(), OnContinuePressed, OnRetryPressed);
        }
    }
    
    private void SetupIAPSelectionSection()
    {
        // The IAP selection section is only set up when payment is due.
        if (VerificationData.RequiresPayment())
        {
            if (m_Panel.GetPanel(Sections.IAPSelection) is AgeVerificationIAPSelectionSection iapSelectionSection)
            {
                iapSelectionSection.Initialise(AgeVoucherPacks, OnPurchasePressed, OnInfoPressed, OnBackPressed);
            }
        }
    }

    private void OnExitPressed()
    {
        m_OwningManager.PopExact<State_AgeVerification>();
    }

    /// <summary>
    /// Mirrors the panel: a visible back button steps back one section, otherwise the state is
    /// left.
    /// </summary>
    private void OnDeviceBackPressed()
    {
        if (m_Panel.IsBackButtonActive)
        {
            OnBackPressed();
        }
        else
        {
            OnExitPressed();
        }
    }
    
    private void OnBackPressed() 
    {
        ProcessSection(LastSection());
    }

    private void OnContinuePressed()
    {
        ProcessSection(NextSection());
    }

    private void OnEstimationInfoPressed()
    {
        Sections infoSection = (m_Panel.IsHowItWorksDisplayed) ? Sections.HowItWorks : Sections.Benefits;
        m_Panel.SetAgeEstimationSection(infoSection);
    }

    private void OnInfoPressed(IAPOffer offer)
    {
        // Opens the store popup for the chosen offer with no extra data.
        Services.GameStateManager.Push<State_Store_Popup>(new State_Store_Popup.AttachStorePopupData(offer, null));
    }

    /// <summary>
    /// The payment check runs inside the callback, after the balance request finishes on the first
    /// press; if no payment is due by then, the flow advances as if continue was pressed.
    /// </summary>
    private void OnPurchasePressed(IAPOffer offer)
    {
        Action<IWebRequest> onBalanceChecked = (IWebRequest request) =>
        {
            if (VerificationData.RequiresPayment())
            {
                // Subscribed just before each purchase; OnIAPCompleted unsubscribes, so one
                // handler is added and removed per purchase.
                Services.StoreFront.PurchaseEventHandler += OnIAPCompleted;
                Services.StoreFront.PurchaseProduct(offer, GARRAREX.IAP.StoreFront.eMetricScope.AgeVerification);
            }
            else
            {
                OnContinuePressed();
            }
        };

        if (CheckBalance == null)
        {
            CheckBalance = WebServices.GetBalance();
            CheckBalance.OnFinished = onBalanceChecked;
        }
        else
        {
            onBalanceChecked(null);
        }
    }

    private void OnCompletedPressed()
    {
        LogService.Log("Age verification completed ***");
        // Sends the completion event to every metrics platform before the state is popped.
        Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("age_verification");
        m_OwningManager.PopExact<State_AgeVerification>();
    }

    private void OnRetryPressed()
    {
        // FindIndex returns -1 if FaceCapture is not in PanelOrder; otherwise later continue and
        // back presses move on from the face capture step.
        Index = PanelOrder.FindIndex(x => x == Sections.FaceCapture);
        ProcessSection(Sections.FaceCapture);
    }
    
    private void OnIdentificationPressed()
    {
        DisplayIdentificationPopup();
    }

    private void OnIdentificationRetryPressed()
    {
        GenerateValidationToken().Forget();
    }
    
    private static void OnSupportPressed()
    {
        Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.AgeVerification);
    }

    /// <summary>
    /// Keeps valid IAP offers whose goody grants AgeVerification above zero; the user checks are
    /// the same for every offer, so an already verified user, or one without an age-appropriate
    /// claim, gets null.
    /// </summary>
    private static List<IAPOffer> GetAgeVoucherPacks()
    {
        List<IAPOffer> offers = new List<IAPOffer>();

        foreach (BaseOffer offer in Services.StoreFront.StoreList)
        {
            IAPOffer iapOffer = offer as IAPOffer;
            
            if (iapOffer != null && iapOffer.IsValid && iapOffer.Goody != null && iapOffer.Goody.AgeVerification > 0 && !User.IsAgeVerified && User.UserClaimedAgeAppropriate)
            {
                offers.Add(iapOffer);
            }
        }

        if (offers.Count == 0)
        {
            return null;
        }
        
        // Ascending by localized price, so the cheapest pack comes first.
        offers.Sort(delegate(IAPOffer iAPOffer, IAPOffer iAPOffer2)
        {
            return iAPOffer.ItemProduct.metadata.localizedPrice.CompareTo(iAPOffer2.ItemProduct.metadata.localizedPrice);
        });
        
        return offers;
    }

    /// <summary>
    /// Whatever the success flag, the purchase section is rebuilt with the current RequiresPayment
    /// value and the flow steps back one section.
    /// </summary>
    private void OnIAPCompleted(bool success, IAPOffer offer)
    {
        Services.StoreFront.PurchaseEventHandler -= OnIAPCompleted;
        SetupPurchaseSection();
        OnBackPressed();
    }

    /// <summary>
    /// The spinner stays up until a face capture callback removes it; if starting throws, the
    /// spinner is removed, the error is logged, and the popup's OK leaves the state.
    /// </summary>
    private async UniTask StartFaceCapture()
    {
        try
        {
            UIManager.PushSpinner(Id);
            Services.Yoti.StartYotiAgeEstimation();
        }
        catch (Exception exception)
        {
            UIManager.PopSpinner(Id);
            LogService.LogError(ZString.Format("Error starting face capture : {0}", exception.Message));
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), LocalisationKeys.ModerationFaceCaptureError.Localise(), OnExitPressed));
        }
    }
    
    /// <summary>
    /// Non-empty bytes replace the previous sprite, feed the purchase section and advance the flow;
    /// null or empty bytes show a popup where one button steps back a section through LastSection
    /// and the other leaves the state.
    /// </summary>
    private void OnFaceCaptureComplete(byte[] imageBytes)
    {
        UIManager.PopSpinner(Id);
        
        LogService.Log(ZString.Format("AgeVerification::OnFaceCaptureComplete has data = {0}", imageBytes != null));

        if (imageBytes != null && imageBytes.Length > 0)
        {
            RemoveProfileImage();
            
            CaptureData = imageBytes;
            // LoadImage resizes this 2x2 texture to the decoded image, so the sprite rect below
            // uses the real dimensions with a centred pivot.
            Texture2D newTexture = new Texture2D(2, 2);
            ImageConversion.LoadImage(newTexture, CaptureData);
            CaptureSprite = Sprite.Create(newTexture, new Rect(0, 0, newTexture.width, newTexture.height), new Vector2(0.5f, 0.5f));
            
            if (m_Panel.GetPanel(Sections.Purchase) is AgeVerificationPurchaseSection purchaseSection)
            {
                purchaseSection.SetCaptureImage(CaptureSprite, newTexture.width, newTexture.height);
            }
        
            OnContinuePressed();
        }
        else
        {
            string failText = Localisation.GetText("Moderation_FaceCaptureFailed");
            PopupData failPopup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelRetry, Localisation.GetText("Error"), failText, () => { ProcessSection(LastSection()); }, OnExitPressed);
            PopupController.Show(failPopup);
        }
    }

    /// <summary>
    /// When a face capture retry is allowed, the flow re-enters from the stored status; otherwise
    /// it steps back one section.
    /// </summary>
    private void OnFaceCaptureFailed()
    {
        UIManager.PopSpinner(Id);
        
        if (VerificationData.RetryFaceCapture)
        {
            InitialSection();
        }
        else
        {
            OnBackPressed();
        }
    }

    /// <summary>
    /// Called before a new capture replaces the sprite and during OnExit.
    /// </summary>
    private void RemoveProfileImage()
    {
        if (CaptureSprite != null)
        {
            UnityEngine.Object.Destroy(CaptureSprite);
        }
    }
    
    /// <summary>
    /// Uploads CaptureData and lets ProcessFaceCaptureRequest turn the response into a status. Rate
    /// limiting shows a message that leaves the state, Retry offers to re-enter Validating and
    /// upload the same bytes again, and any other status logs a warning and exits.
    /// </summary>
    private async UniTask ValidateFaceCapture()
    {
        new AgeVerificationStarted("face_capture").Send();
        UIManager.PushSpinner(Id);
        
        IWebRequest request = WebServices.AgeVerificationFaceCapture(CaptureData);
        await request.ToUniTask();
        
        UIManager.PopSpinner(Id);

        AgeVerificationData.eStatus response = VerificationData.ProcessFaceCaptureRequest(request);

        switch (response)
        {
            case AgeVerificationData.eStatus.NotStartedIDVerification:
            {
                ProcessSection(Sections.ValidationFailed);
            }
            break;
            
            case AgeVerificationData.eStatus.Completed:
            {
                ProcessSection(Sections.ValidationCompleted);
            }
            break;
            
            case AgeVerificationData.eStatus.Banned:
            {
                ProcessSection(Sections.Banned);
            }
            break;
            
            case AgeVerificationData.eStatus.ValidateFaceCaptureRateLimit:
            {
                FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("GenericErrorShort"), OnExitPressed);
            }
            break;
            
            case AgeVerificationData.eStatus.ValidateFaceCaptureRetry:
            {
                string text = Localisation.GetText("Moderation_FaceCaptureRetry");
                PopupData popup = FriendShared.SetupPopup(PopupDataFactory.eButtonType.CancelRetry, text, () => { ProcessSection(Sections.Validating); }, OnExitPressed);
                // The retry popup is given a fixed preferred size.
                popup.PreferedHeight = 815;
                popup.PreferedWidth = 375;
                PopupController.Show(popup);
            }
            break;
                
            default:
            {
                LogService.LogWarning(ZString.Format("State_AgeVerification - ValidateFaceCapture - response:{0}", response));
                OnExitPressed();
            }
            break;
        }
    }

    /// <summary>
    /// A URL already held is opened directly with no request. The retry flag is read before
    /// ProcessGeneratedVerificationURL runs, so the choice uses the earlier value.
    /// </summary>
    private async UniTask GenerateValidationToken()
    {
        if (VerificationData.HasIdentificationURL)
        {
            OpenValidationURL();
            return;
        }

        bool retryAllowed = VerificationData.RetryFaceCapture;

        UIManager.PushSpinner(Id);
        
        IWebRequest request = WebServices.AgeVerificationStartFlow();
        await request.ToUniTask();
        
        UIManager.PopSpinner(Id);
        
        if (VerificationData.ProcessGeneratedVerificationURL(request))
        {
            if (retryAllowed)
            {
                if (m_Panel.GetPanel(Sections.ValidationFailed) is AgeVerificationFailedSection failedSection)
                {
                    // After a URL is generated, the failed view is rebuilt with face retry off and
                    // no retry callback, leaving only the ID option.
                    failedSection.Initialise(false, null, OnIdentificationPressed);
                }
            }

            OpenValidationURL();
        }
        else
        {
            // If no URL could be produced, the error popup's OK leaves the state.
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), LocalisationKeys.ModerationIdFailedUrl.Localise(), OnExitPressed));
        }
    }

    /// <summary>
    /// The 2000 ms delay only happens when a token exists, which is the resume path; cancelling
    /// during the delay makes UniTask.Delay throw, so the reload and re-routing are skipped.
    /// </summary>
    private async UniTask CheckValidationFlowStatus()
    {
        UIManager.PushSpinnerWithCancel(Id, null, string.Empty, 5);
        
        if (CheckIDCancelToken != null)
        {
            await UniTask.Delay(2000, false, PlayerLoopTiming.Update, CheckIDCancelToken.Token);
        }
        
        // Reloads the shared verification data and then re-routes through InitialSection using the
        // new status.
        await User.AgeVerificationData.ProcessData();
        
        UIManager.PopSpinner(Id);
        InitialSection();
        CheckIDCancelToken = null;
    }

    /// <summary>
    /// Confirming the question starts generating or opening the ID verification URL.
    /// </summary>
    private void DisplayIdentificationPopup()
    {
        string questionText = LocalisationKeys.ModerationIdQuestion.Localise();

        PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, null, questionText,
            () => { GenerateValidationToken().Forget(); },
            null, true);

        popup.VisualStyle = PopupData.Style.eTheme.White;
        popup.TopData = null;
        popup.AutoDismiss = true;
        popup.PreferedWidth = 850;
        popup.PreferedHeight = 420;

        PopupController.Show(popup);
    }

    private void OnApplicationPausedIdFlow(bool pauseStatus)
    {
        // User has returned
        if (!pauseStatus)
        {
            // Clearing the pause action means only the first resume triggers a check; the spinner
            // removed here is the one pushed by OpenValidationURL.
            m_Panel.OnPausedAction = null;
            UIManager.PopSpinner(Id);
            
            CheckIDCancelToken = new System.Threading.CancellationTokenSource();
            CheckValidationFlowStatus().AttachExternalCancellation(CheckIDCancelToken.Token).Forget();
        }
    }

    /// <summary>
    /// Only shows the cancelled message; it is used as the spinner's cancel action and by OnReset,
    /// and changes no section or data.
    /// </summary>
    private static void CancelIdentificationFlow()
    {
        string responseText = Localisation.GetText("Moderation_ID_Cancelled");

        PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, null, responseText, null,
            null, true);

        popup.VisualStyle = PopupData.Style.eTheme.White;
        popup.TopData = null;
        popup.AutoDismiss = true;
        popup.PreferedWidth = 750;
        popup.PreferedHeight = 400;

        PopupController.Show(popup);
    }

    public static void StartAgeVerification()
    {
        // Pushed with null data, so no exit callback is attached.
        Services.GameStateManager.Push<State_AgeVerification>(null);
    }

    private void OpenValidationURL()
    {
        new AgeVerificationStarted("id_verification").Send();
        // The pause handler is set before the URL opens so returning to the app starts the status
        // check; the cancellable spinner covers the time spent away.
        m_Panel.OnPausedAction = OnApplicationPausedIdFlow;
        UIManager.PushSpinnerWithCancel(Id, CancelIdentificationFlow, string.Empty, 5);
        Application.OpenURL(VerificationData.IdentificationURL);
        // The stored URL is cleared after opening, so the next GenerateValidationToken call
        // requests a new one.
        VerificationData.ClearIdentificationURL();
    }
}

/*
 * Runs a step-by-step guided overlay that spotlights a UI element with a mask, shows speech-bubble
 * or tooltip text, and advances when the player taps a button sized either to that element or to
 * the full screen. Initialise stores the data, and StartTutorial takes the first step, raises the
 * sort order and fades in the background; the fade's completion calls SetNextTutorial to lay out
 * the step. ButtonAction is the one path forward: it pages remaining text, collects a reward,
 * moves to the next step, or pauses through PauseTutorial and ResumeTutorial while another panel
 * opens. Awake takes several global locks that OnDestroy releases. Layout steps wait a frame
 * because rect sizes read zero before a layout pass.
 */
namespace GARRAREX.UI
{
    using System.Threading;
    using Cysharp.Threading.Tasks;
    using DG.Tweening;
    using GARRAREX.Tutorial;
    using GARRAREX.UI.Panels;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    public class Panel_Tutorial : GARRAREX.UI.Panels.Panel
    {
        /// <summary>
        /// Extra pixels added to the mask's width and height at the small and large ends of the
        /// AnimateMask wobble. For a 100-pixel-wide mask the scale swings between 1.1 and 1.3.
        /// </summary>
        private const float MASK_OFFSET_MIN = 10f;
        private const float MASK_OFFSET_MAX = 30f;
        /// <summary>
        /// Clamp range for the speech bubble's width, applied to the measured text width plus 50 of
        /// padding in SetLocalisation.
        /// </summary>
        private const float DEFAULT_MIN_SPEECH_SIZE = 450f;
        private const float DEFAULT_MAX_SPEECH_SIZE = 900f;
        /// <summary>
        /// Target alpha of the dimming background, reached over 0.5 seconds in FadeScreen.
        /// </summary>
        private const float BackgroundAlpha = 0.6f;
        
        #region Inspector
        
        [Header("Selection Components")]
        [SerializeField]
        private RectTransform m_SelectionMask;
        [SerializeField]
        private Image m_SelectionBorder;
        
        [Space]
        [SerializeField]
        private Image m_FullScreenBg;
        [SerializeField]
        private CanvasGroup m_CanvasGroup;
        
        [Header("Button Components")]
        [SerializeField]
        private Components.GARRAREXButton m_Button;
        [SerializeField]
        private RectTransform m_ButtonRect;
        
        [Space]
        [Header("Nadia Speech Components")]
        [SerializeField]
        private GameObject m_NadiaObject;
        [SerializeField]
        private RectTransform m_NadiaRect;
        [SerializeField]
        private GameObject m_NadiaSpeechBubble;
        [SerializeField]
        private Components.GARRAREXTextMeshProUGUI m_NadiaText;

        [Space]
        [Header("Tooltip Components")] 
        [SerializeField]
        private TutorialTooltip m_Tooltip;

        #endregion
        
        #region Private Variables
        /// <summary>
        /// The step on screen. SetNextTutorial closes the panel when this is null.
        /// </summary>
        private TutorialStep CurrentStep { get; set; }
        private Sequence MaskSequence { get; set; }
        private Sequence NadiaSequence { get; set; }
        private TutorialData Data { get; set; }
        /// <summary>
        /// Reads Data, so it is only valid after Initialise has run.
        /// </summary>
        public string ActiveNUX => Data.NuxID;
        /// <summary>
        /// Token returned by the avatar's SetLockInteractions in Awake and handed back to
        /// UnsetLockInteractions in OnDestroy. It stays 0 if no avatar existed at Awake.
        /// </summary>
        private int InteractionLockId { get; set; }
        #endregion
        
        #region On Awake / Destroy
        
        protected override void Awake()
        {
            base.Awake();
            
            // Add listeners
            m_Button.AddPersistentListener(ButtonAction);

            // Start the tutorial buttons as non interactable
            SetButtonInteraction(false);
            
            // Lock input
            Services.NUXManager.IncrementBlock(NUXManager.eQueue.ALL, false);
            
            // If the config allows it, the back key acts as a tutorial tap. Otherwise, including
            // when the config is null, an empty delegate is registered so back presses do nothing.
            var tutorialConfig = GARRAREX.ConfigurationClasses.TutorialConfig.GetConfig();
            if (tutorialConfig != null && tutorialConfig.AllowBackButton)
            {
                // Register back delegate
                Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, ButtonAction, true);
            }
            else
            {
                // Register back delegate
                Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, () => { }, true);
            }

            // Each global flag and lock set here has a matching reset in OnDestroy.
            Brivator.ChallengeManager.LockChallengePopups = true;
            
            Services.UIManager.NotificationManager.Lock(name);
            
            if (Services.LifeClient.LiveAvatar != null)
            {
                InteractionLockId = Services.LifeClient.LiveAvatar.SetLockInteractions();
                Services.LifeClient.LiveAvatar.UpdateInteractionLock();
            }
        }

        /// <summary>
        /// Releases each lock taken in Awake. It also clears IsTutorialLock, set by
        /// SetButtonInteraction, and DisableInput, set by PauseTutorial, in case the panel is
        /// destroyed mid-step.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            Services.UIManager.NotificationManager.Unlock(name);

            Services.NUXManager.DecrementBlock(NUXManager.eQueue.ALL);
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            Services.ApplicationBackHandler.IsTutorialLock = false;

            Brivator.ChallengeManager.LockChallengePopups = false;
            
            Components.GARRAREXButton.DisableInput = false;
            
            // A level reward still pending at teardown is shown by pushing the level-up state.
            if (Services.XPManager.LevelReward != null)
            {
                Services.GameStateManager.Push<State_Levelup>(null, StateMachine.PushState.Linear);
            }
            
            if (Services.LifeClient.LiveAvatar != null)
            {
                Services.LifeClient.LiveAvatar.UnsetLockInteractions(InteractionLockId);
                Services.LifeClient.LiveAvatar.UpdateInteractionLock();
            }
        }
        
        /// <summary>
        /// Must be called once after the panel is created; every tutorial method reads Data.
        /// </summary>
        public void Initialise(TutorialData data)
        {
            Data = data;
            StartTutorial();
        }
        
        #endregion

        #region Tutorial Functions
        
        /// <summary>
        /// Used both for the first start and after ResumeTutorial. ProcessNextStep advances the
        /// data's position, and a null result means there is nothing to show, so the panel closes.
        /// </summary>
        private void StartTutorial()
        {
            // Should be called when processing starts and resumes
            CurrentStep = Data.ProcessNextStep();

            if (CurrentStep == null)
            {
                Close();
                return;
            }

            HandlePanelSortOrder();

            // Step layout begins only in the fade's completion callback, so nothing is positioned
            // until loading overlays have gone.
            FadeScreen().Forget();
        }

        /// <summary>
        /// Hides everything but keeps the panel alive. The canvas group is set to alpha 0, and the
        /// mask, speech and tooltip are switched off. The shared DisableInput flag stays set until
        /// ResumeTutorial succeeds or Close runs.
        /// </summary>
        private void PauseTutorial()
        {
            // When we do an action which requires displaying another pop up we pause the tutorial

            Components.GARRAREXButton.DisableInput = true;

            SetCanvasGroup(false);

            m_SelectionMask.gameObject.SetActive(false);

            m_NadiaObject.SetActive(false);
            m_Tooltip.SetActive(false, 1f);
            ResumeTutorial().Forget();
        }
        
        /// <summary>
        /// Peeks at the next step with GetNextStep rather than ProcessNextStep; StartTutorial then
        /// processes it once its panel and component are ready. Each failure closes the tutorial.
        /// Sort order is raised after the panel appears so the overlay stays above it.
        /// </summary>
        private async UniTask ResumeTutorial()
        {
            // When we have done an action which shows another pop up - we wait for the pop up to be closed before
            // continuing the tutorial.
            
            TutorialStep nextStep = Data.GetNextStep();

            if (nextStep == null)
            {
                DebugAssert.Message("No next step found for tutorial - closing tutorial");
                Close();
                return;
            }

            Panel panel = await nextStep.WaitUntilPanelReady();

            if (panel == null)
            {
                DebugAssert.Message("No panel found for tutorial - closing tutorial");
                Close();
                return;
            }
            
            HandlePanelSortOrder();

            // A false result means the step's target never became ready, so the tutorial ends
            // rather than spotlighting nothing.
            if (await nextStep.WaitUntilComponentReady(panel))
            {
                Components.GARRAREXButton.DisableInput = false;
                SetCanvasGroup(true);

                StartTutorial();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Lays out CurrentStep in a fixed order. It disables the button, records the step's metric
        /// and stops the mask wobble, then raises the sort order and dispatches by step type.
        /// </summary>
        private void SetNextTutorial()
        {
            if (CurrentStep == null)
            {
                Close();
                return;
            }
            
            // We setup the current step first to show where we are coming from
            // eg return any changed panel sort order and cancel any tweens.

            SetButtonInteraction(false);

            CurrentStep.SendMetricStep(Data.NuxID);
            KillTween(MaskSequence);

            MaskSequence = null;
            // Resets the wobble scale so the new step's mask starts unscaled.
            m_SelectionMask.localScale = Vector3.one;
            
            HandlePanelSortOrder();

            // Button, Image and HitArea steps spotlight their element's RectTransform. Info,
            // Reward and unknown types skip the mask and use a full-screen button.
            switch (CurrentStep.Type)
            {
                case TutorialStep.TutorialType.Button:
                    RectTransform buttonRect = CurrentStep.Button.GetComponent<RectTransform>();
                    SetupRectTransformStep(CurrentStep, buttonRect).Forget();
                    break;
                case TutorialStep.TutorialType.Image:
                    RectTransform imageRect = CurrentStep.Image.GetComponent<RectTransform>();
                    SetupRectTransformStep(CurrentStep, imageRect).Forget();
                    break;
                case TutorialStep.TutorialType.HitArea:
                    RectTransform hitRect = CurrentStep.HitArea.GetComponent<RectTransform>();
                    SetupRectTransformStep(CurrentStep, hitRect).Forget();
                    break;
                case TutorialStep.TutorialType.Info:
                case TutorialStep.TutorialType.Reward:
                    SetupInfoStep(CurrentStep);
                    break;
                default:
                    DebugAssert.Message("Unknown Tutorial Type - defaulting to Info");
                    SetupInfoStep(CurrentStep);
                    break;
            }
        }

        /// <summary>
        /// Positions the mask, then the button, then shows the mask, border and text. The mask
        /// stays hidden while it is moved across frames so it never flashes at a stale position.
        /// </summary>
        private async UniTask SetupRectTransformStep(TutorialStep step, RectTransform rectT)
        {
            if (rectT == null)
            {
                DebugAssert.Message("No RectTransform found for tutorial step - forcing next step");

                // Apply a Button Action to force the next step
                SetButtonInteraction(true);
                // ButtonAction ignores a non-interactable button, so interaction is enabled first;
                // this skips a step whose element has no RectTransform.
                ButtonAction();
                return;
            }

            m_SelectionMask.gameObject.SetActive(false);

            if (step.Type == TutorialStep.TutorialType.Button)
            {
                // Only a non-full-screen Button step uses the highlighted element as the button's
                // tween target; all other cases clear it.
                m_Button.m_TweenTarget = step.FullScreen ? null : rectT;
            }
            else
            {
                m_Button.m_TweenTarget = null;
            }

            await SetSelectionMaskRT(rectT);
            // Awaited after the mask because the non-full-screen branch copies the mask's final
            // anchors and size.
            await SetButtonRT(step.FullScreen);

            m_SelectionMask.gameObject.SetActive(true);

            SetBorderDetails(step);

            SetLocalisation(step).Forget();
        }

        /// <summary>
        /// With the mask hidden and a full-screen button, a tap anywhere advances. The button
        /// becomes interactable only when SetLocalisation finishes.
        /// </summary>
        private void SetupInfoStep(TutorialStep step)
        {
            m_Button.m_TweenTarget = null;
            m_SelectionMask.gameObject.SetActive(false);
            SetLocalisation(step).Forget();
            
            SetButtonRT(true).Forget();
        }
        
        /// <summary>
        /// Border visibility follows the step. The wobble runs only when OutlineAnimate is set, and
        /// SetNextTutorial kills it on the next step.
        /// </summary>
        private void SetBorderDetails(TutorialStep step)
        {
            m_SelectionBorder.gameObject.SetActive(step.OutlineShow);
            
            if (step.OutlineAnimate)
            {
                AnimateMask().Forget();
            }
        }

        /// <summary>
        /// Parenting the mask under the target's parent, with worldPositionStays false, puts both
        /// in one coordinate space. Copying pivot, anchors, local position and sizeDelta then
        /// yields the same rect. Re-parenting with worldPositionStays true keeps that placement,
        /// and SetAsFirstSibling draws the mask before the panel's other children.
        /// </summary>
        private async UniTask SetSelectionMaskRT(RectTransform rectTransform)
        {
            // Return the mask object to zero
            m_SelectionMask.transform.SetParent(rectTransform.parent, false);
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            
            // Set anchors to source RT, then position relative to source RT, then size relative to source RT.
            m_SelectionMask.pivot = rectTransform.pivot;
            m_SelectionMask.anchorMin = rectTransform.anchorMin;
            m_SelectionMask.anchorMax = rectTransform.anchorMax;
            m_SelectionMask.transform.localPosition = rectTransform.transform.localPosition;
            m_SelectionMask.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
            
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            
            m_SelectionMask.transform.SetParent(transform, true);
            m_SelectionMask.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// A full-screen button copies the background's layout directly. Otherwise it copies the
        /// mask's anchors at once and its size and position a frame later.
        /// </summary>
        private async UniTask SetButtonRT(bool fullScreen)
        {
            if (fullScreen)
            {
                m_ButtonRect.pivot = m_FullScreenBg.rectTransform.pivot;
                m_ButtonRect.anchorMin = m_FullScreenBg.rectTransform.anchorMin;
                m_ButtonRect.anchorMax = m_FullScreenBg.rectTransform.anchorMax;
                m_ButtonRect.sizeDelta = m_FullScreenBg.rectTransform.sizeDelta;
                m_ButtonRect.anchoredPosition = m_FullScreenBg.rectTransform.anchoredPosition;
                return;
            }

            m_ButtonRect.pivot = m_SelectionMask.pivot;
            m_ButtonRect.anchorMin = m_SelectionMask.anchorMin;
            m_ButtonRect.anchorMax = m_SelectionMask.anchorMax;

            // Setting size delta before the frame delay doesn't work - without this delay on panels first opening this yields a zero vector2
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);

            m_ButtonRect.sizeDelta = m_SelectionMask.sizeDelta;
            m_ButtonRect.anchoredPosition = m_SelectionMask.anchoredPosition;
        }
        
        /// <summary>
        /// PopLocalisation consumes one text entry. ButtonAction calls this again while
        /// HasLocalisation is true, so a step with several entries pages through them one tap at a
        /// time. An empty entry hides speech and tooltip and enables the button straight away.
        /// Killing with complete set jumps any running speech animation to its end first.
        /// </summary>
        private async UniTask SetLocalisation(TutorialStep step)
        {
            KillTween(NadiaSequence, true);
            NadiaSequence = null;
            string locName = step.PopLocalisation();
            
            if (string.IsNullOrEmpty(locName))
            {
                m_NadiaObject.SetActive(false);
                m_Tooltip.SetActive(false, 1f);
                SetButtonInteraction(true);
                
                return;
            }

            if (step.ShowTooltip)
            {
                m_NadiaObject.SetActive(false);
                m_Tooltip.SetActive(false, 1f);
                m_Tooltip.SetLocalisation(locName);
                
                await m_Tooltip.SetTooltipPosition(this);

                m_Tooltip.PlayShowAnimation(()=> SetButtonInteraction(true));
            }
            else
            {
                // True when the speech object was hidden, meaning Nadia must slide in. When she is
                // already showing, only the bubble re-pops.
                bool spawnNadia = !m_NadiaObject.activeInHierarchy;
            
                m_NadiaObject.SetActive(true);
                m_Tooltip.SetActive(false, 1f);
            
                // Locate the text positions for Nadia - as their font/language/asset size is not consistent
                // Set the localisation - and get the preferred width
                // Then set the bubble size - clamped between a default minimum and maximum size

                m_NadiaText.text = locName;
                // Examples: a preferred width of 300 gives 350, clamped up to 450. A width of 1000
                // gives 1050, clamped down to 900. A width of 600 gives 650, kept. The sizeDelta
                // height is 0.
                float textWidth = m_NadiaText.GetPreferredWidth(locName, true) + 50f;
                
                RectTransform bubbleRt = m_NadiaSpeechBubble.GetComponent<RectTransform>();

                Vector2 bubbleSize = textWidth > DEFAULT_MAX_SPEECH_SIZE
                    ? new Vector2(DEFAULT_MAX_SPEECH_SIZE, 0)
                    : textWidth < DEFAULT_MIN_SPEECH_SIZE
                        ? new Vector2(DEFAULT_MIN_SPEECH_SIZE, 0)
                        : new Vector2(textWidth, 0);
                
                bubbleRt.sizeDelta = bubbleSize;
            
                // Check if Nadia is offscreen - set to zero position in this case, otherwise we will already
                // be onscreen thanks to tweens.
                if (spawnNadia)
                {
                    // Nadia starts 1000 below her rest position. She slides to zero over 0.6s,
                    // then the bubble scales from 0 to 1 over 0.25s, for 0.85s in all. Without the
                    // slide, the bubble scales over 0.5s.
                    m_NadiaRect.anchoredPosition = new Vector3(0, -1000, 0);
                }

                // Set up rect transforms
                m_NadiaSpeechBubble.transform.localScale = Vector3.zero;

                // Animate
                NadiaSequence = DOTween.Sequence();
            
                if (spawnNadia)
                {
                    NadiaSequence
                        .Append(m_NadiaRect.DOAnchorPos(Vector3.zero, 0.6f))
                        .Insert(0.6f, m_NadiaSpeechBubble.transform.DOScale(1, 0.25f));
                }
                else
                {
                    NadiaSequence
                        .Append(m_NadiaSpeechBubble.transform.DOScale(1, 0.5f));

                }
                
                // The button becomes tappable only once the speech animation has finished.
                NadiaSequence.OnComplete(() => SetButtonInteraction(true));
            }
        }
        
        #endregion

        #region Sequences

        /// <summary>
        /// Starts the background at alpha 0 and checks each frame, at LastPostLateUpdate, until
        /// neither loading panel is active. Only then does it fade to BackgroundAlpha.
        /// </summary>
        private async UniTask FadeScreen()
        {
            // Set the background alpha to zero
            Color bgCol = m_FullScreenBg.color;
            bgCol.a = 0;
            m_FullScreenBg.color = bgCol;
            
            // Wait until all app overlays are closed before fading in
            await UniTask.WaitUntil(()=> !Services.UIManager.IsActive<Panel_LoadingTransition>() &&
                                         !Services.UIManager.IsActive<Panel_LoadingScreen>(), 
                PlayerLoopTiming.LastPostLateUpdate);
            
            m_FullScreenBg.DOFade(BackgroundAlpha, 0.5f).OnComplete(SetNextTutorial);
        }

        /// <summary>
        /// The scale factors add a constant number of pixels whatever the mask's size. For a
        /// 200x100 mask, minX = 210/200 = 1.05, minY = 1.1, maxX = 230/200 = 1.15 and maxY = 1.3.
        /// Each loop grows for 0.5s and shrinks for 0.5s, repeating without end.
        /// </summary>
        private async UniTask AnimateMask()
        {
            // Start wobbling the selection mask in and out to highlight the required button etc
            
            // Ensure the RT is set up - HACK - RT returns zero for width/height on first frame, so applying
            // localScale only works after one frames delay.
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            
            Vector2 initialSize = Vector2.zero;
            initialSize.x = Mathf.Abs(m_SelectionMask.rect.width);
            initialSize.y = Mathf.Abs(m_SelectionMask.rect.height);
            
            float minX = (initialSize.x + MASK_OFFSET_MIN) / initialSize.x;
            float minY = (initialSize.y + MASK_OFFSET_MIN) / initialSize.y;
            
            float maxX = (initialSize.x + MASK_OFFSET_MAX) / initialSize.x;
            float maxY = (initialSize.y + MASK_OFFSET_MAX) / initialSize.y;
      
            m_SelectionMask.transform.localScale = new Vector3(minX, minY, 1f);
            MaskSequence = DOTween.Sequence();
            MaskSequence.Append(m_SelectionMask.DOScaleX(maxX, 0.5f))
                .Insert(0f, m_SelectionMask.DOScaleY(maxY, 0.5f))
                .Append(m_SelectionMask.DOScaleX(minX, 0.5f))
                .Insert(0.5f, m_SelectionMask.DOScaleY(minY, 0.5f))
                .SetLoops(-1);
        }
        
        #endregion

        #region Button Actions

        /// <summary>
        /// Works through the cases in priority order: pending text, then a reward, then a step
        /// needing action elsewhere, then further steps, then the end.
        /// </summary>
        private void ButtonAction()
        {
            if (!m_Button.interactable)
                return;

            SetButtonInteraction(false);

            if (CurrentStep.HasLocalisation())
            {
                SetLocalisation(CurrentStep).Forget();
                return;
            }

            // When CollectReward returns true, the overlay hides and RewardAction later re-enters
            // ButtonAction through WaitForRewardScreen.
            if (CurrentStep.CollectReward(RewardAction))
            {
                SetCanvasGroup(false);
                m_NadiaObject.SetActive(false);
                m_Tooltip.SetActive(false, 1f);
                return;
            }

            TutorialStep previousStep = CurrentStep;

            // A step that needs action in another panel is completed now, and the tutorial waits
            // for the next step's panel.
            if (previousStep.ActionRequired)
            {
                // Complete the current step then pause until the next step's panel is ready
                previousStep.CompleteStep(true);
                PauseTutorial();
            }
            else if (Data.TutorialCount > 0)
            {
                // If the tutorial has another selection step - iterate to it
                CurrentStep = Data.ProcessNextStep();
                
                if (CurrentStep != null)
                {
                    SetNextTutorial();
                }
                else
                {
                    previousStep.CompleteStep(false);
                    Close();
                }
            }
            else
            {
                previousStep.CompleteStep(true);
                Close();
            }
        }
        
        private void RewardAction()
        {
            WaitForRewardScreen().Forget();
        }
        
        #endregion

        #region Helpers

        /// <summary>
        /// Polls each frame until the award panel has closed, then restores the overlay and
        /// re-enters ButtonAction as if tapped.
        /// </summary>
        private async UniTask WaitForRewardScreen()
        {
            await UniTask.WaitUntil(
                () => !Services.UIManager.IsActive<Panel_AwardItem>(),
                PlayerLoopTiming.LastPostLateUpdate);
                
            SetCanvasGroup(true);
            SetButtonInteraction(true);
            ButtonAction();
        }
        
        /// <summary>
        /// Clears DisableInput, completes the data, stops both sequences and pops the panel. The
        /// remaining locks are released in OnDestroy.
        /// </summary>
        private void Close()
        {
            Components.GARRAREXButton.DisableInput = false;
            Data.CompleteTutorial();
            KillTween(MaskSequence);
            KillTween(NadiaSequence);
            
            Services.UIManager.Pop<Panel_Tutorial>(true);
        }
        
        /// <summary>
        /// Places the overlay one order above the panel chosen by GetTutorialIndexedPanel; an
        /// OrderIDX of 5 gives this panel 6. With no step or no panel, nothing changes. The canvas
        /// is re-enabled if the panel is not visible.
        /// </summary>
        private void HandlePanelSortOrder()
        {
            if (CurrentStep == null)
                return;

            // This function will enable the tutorial and push it to the UI layer above all Panels.
            Panel fallBackPanel = Services.UIManager.GetTutorialIndexedPanel();

            if (fallBackPanel == null)
                return;
            
            SetOrderIDX(fallBackPanel.OrderIDX + 1);
            
            Services.UIManager.AddPanelToSorting(this);
            Services.ApplicationBackHandler.ReorderTransform();

            if (!IsVisible)
            {
                Canvas.enabled = true;
            }
        }

        /// <summary>
        /// The back handler's tutorial lock is the inverse of interactability, so it is held
        /// whenever the button is disabled.
        /// </summary>
        private void SetButtonInteraction(bool interactable)
        {
            m_Button.interactable = interactable;
            Services.ApplicationBackHandler.IsTutorialLock = !interactable;
        }
        
        /// <summary>
        /// Only alpha changes; PauseTutorial and reward collection use 0, and resumes use 1.
        /// </summary>
        private void SetCanvasGroup(bool active)
        {
            m_CanvasGroup.alpha = active ? 1 : 0;
        }
        
        /// <summary>
        /// A null or inactive sequence is ignored. The complete flag is passed through to Kill.
        /// </summary>
        private static void KillTween(Sequence tween, bool complete = false)
        {
            if (tween != null && tween.IsActive())
            {
                tween.Kill(complete);
            }
        }
        
        #endregion
    }
}

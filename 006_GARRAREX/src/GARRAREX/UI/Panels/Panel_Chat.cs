/*
 * Runs the in-game chat panel. It builds one conversation panel each for public, group and private
 * chat, shows one view at a time, and slides the chat area and the emoji area with tweens.
 * SetupConversation creates the panels, then LoadSettings restores the saved minimised or
 * maximised mode. SwitchToPanel is the central router: it hides the conversation panels and most
 * overlays, records the new view and conversation in m_activatePanel and m_currentConversation,
 * then turns the matching parts back on. SlidePanel and SlideEmojiPanel share m_chatMode and
 * m_ShowingEmojis to compute offsets, and chat-system callbacks such as OnUsersChanged and
 * OnPrivateMessageChanged keep the private conversation's input and notices current.
 */
using DG.Tweening;
using GARRAREX.Chat;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GARRAREX.Utils.Extensions;
using Brivator;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// The panel is pinned to the bottom-right corner in Awake, and its width follows screen width
    /// and DPI.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Panel_Chat : Panel
    {
        /// <summary>
        /// Key for the saved chat settings dictionary. It holds an "open" flag (true when
        /// maximised) plus one bool per eTutorial name.
        /// </summary>
        const string SETTINGS_KEY = "uichat";
        /// <summary>
        /// One-time hints shown as system messages. Each member's ToString() is its settings key,
        /// so renaming a member changes the stored key and shows that hint again.
        /// </summary>
        enum eTutorial
        {
            FirstPublic,
            FirstGroup
        }

        /// <summary>
        /// Fraction of screen width used at BASE_DPI; higher DPI shrinks it. For example, 1920 px
        /// at 96 dpi gives 1920 * 0.25 = 480. At 192 dpi the scalar halves to 0.125, giving 240,
        /// which is then clamped up to MIN_WIDTH.
        /// </summary>
        const float WIDTH_PERCENTAGE = 0.25f;
        const float BASE_DPI = 96;

        /// <summary>
        /// Right offset given to the text entry box in Awake, insetting its right edge 123 units
        /// from its parent's right edge.
        /// </summary>
        private const float EmojiModeTextEntryRight = -123f;
        public enum EmojiMode
        {
            Hidden,
            Displayed,
        }
        /// <summary>
        /// Resources path of the background sprite. CreateChatPanel loads it once, every
        /// conversation panel shares it, and OnDestroy unloads it.
        /// </summary>
        private const string BackgroundResource = "Chat/background";
        #region Enums

        /// <summary>
        /// Which view currently fills the panel. INVALID means nothing has been chosen, and
        /// SwitchToPanel turns a request for INVALID into ChatConversation.
        /// </summary>
        public enum eActivateChatPanel
        {
            INVALID,
            ChatConversation,
            ColourPicker,
            ConversationMembers,
            PrivateMembers,
            ReactionList,
        }

        /// <summary>
        /// Whether the conversation area is slid up to its configured height or down to its
        /// minimum.
        /// </summary>
        public enum eChatMode
        {
            Maximise,
            Minimise,
        }
        #endregion // Enums

        #region Member Variables
        /// <summary>
        /// Defaults to Maximise, the first enum value, until SlidePanel records a mode.
        /// SlidePanel's same-mode guard compares against this value.
        /// </summary>
        eChatMode m_chatMode;
        EmojiMode m_EmojiMode;
        /// <summary>
        /// Set by SlideEmojiPanel before it calls SlidePanel, which reads it to lift both chat
        /// offsets above the emoji area.
        /// </summary>
        bool m_ShowingEmojis;

        [Header("Setup")]
        [SerializeField]
        private int m_FontSize = 32;

        /// <summary>
        /// Defaults to INVALID. RefreshActivePanel and the SwitchToPanel guard depend on it, and
        /// callers reset it to INVALID to force a re-switch.
        /// </summary>
        eActivateChatPanel m_activatePanel;
        /// <summary>
        /// These stay null until SetupConversation runs and become null again after DeleteChat.
        /// SwitchToPanel does nothing while any of the three is null.
        /// </summary>
        UIChatPanel m_privatePanel;
        UIChatPanel m_publicPanel;
        UIChatPanel m_groupPanel;

        LifeChatSystem.eConversation m_currentConversation = LifeChatSystem.eConversation.INVALID;

        public eActivateChatPanel activatePanel { get { return m_activatePanel; } }
        public LifeChatSystem.eConversation currentConversation { get { return m_currentConversation; } }

        RectTransform m_rectTransform;
        public RectTransform rectTransform { get { return m_rectTransform; } }
        /// <summary>
        /// Width last computed by CalculatePanelWidth, in canvas units after the
        /// MIN_WIDTH/MAX_WIDTH clamp.
        /// </summary>
        public float PanelWidth { get; private set; }

        const float MIN_WIDTH = 450;
        const float MAX_WIDTH = 600;

        #endregion // MemberVariables

        #region Actions
        /// <summary>
        /// Invoked at the end of OnUsersChanged with the current conversation, but only when that
        /// conversation is not GROUP.
        /// </summary>
        public Action<LifeChatSystem.eConversation> OnGroupRefresh = null;
        /// <summary>
        /// Raised by SlidePanel with true when the new mode is Minimise. It fires each time
        /// SlidePanel gets past its guards, even when forceMove re-applies the same mode.
        /// </summary>
        public Action<bool> OnMinimizedChangedEvent = null;
        #endregion

        #region Public Properties
        // size property for refreshing the text.
        public int FontSize { get { return m_FontSize; } }
        #endregion
        #region Unity Calls
#region Report Tool Tip
        /// <summary>
        /// Read lazily on first access and cached in m_displayReportToolTip. Later calls do not
        /// consult the configuration again.
        /// </summary>
        public bool DisplayReportToolTip
        {
            get
            {
                if (m_displayReportToolTip.HasValue)
                {
                    return m_displayReportToolTip.Value;
                }
                else
                {
                    // The cache is set to false first, so the result is false when the
                    // DisabledFeatures entry cannot be read.
                    m_displayReportToolTip = false;
                    DisabledFeatures disabledFeatures;
                    if (Services.Configuration.GetValue("DisabledFeatures", out disabledFeatures))
                    {
                        m_displayReportToolTip = disabledFeatures.enable_chat_reporting;
                    }
                }
                return m_displayReportToolTip.Value;
            }
        }
        /// <summary>
        /// Assigned from outside; HasReportToolTip reports whether one has been given.
        /// </summary>
        public Panel_OptionToolTip ReportToolTip { private get; set; }
        public bool HasReportToolTip { get { return null != ReportToolTip; } }
        /// <summary>
        /// null means the configuration has not been read yet.
        /// </summary>
        private bool? m_displayReportToolTip = null;

        #endregion // Report Tool Tip

        public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

        public bool ChatMaximised => m_chatMode == eChatMode.Maximise;

        /// <summary>
        /// Reports the reaction menu's active state in the hierarchy, which HideReactMenu and
        /// SwitchToPanel switch off.
        /// </summary>
        public bool IsReactionOpen => m_reactionMenu.isActiveAndEnabled;

        /// <summary>
        /// Sets up anchoring, height, width and listeners before any conversation exists. Panels
        /// are created later by SetupConversation.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Without the prefab no conversation panel can be built. Debug.Break pauses the editor
            // player, and returning here skips every listener registration below.
            if (m_chatPanelPrefab == null)
            {
                LogService.LogError("ERROR: We are missing one or more of the prefabs required to instanciate the UIChatSystem.");
                Debug.Break();
                return;
            }

            // Pin to bottom right
            m_rectTransform = transform.GetComponent<RectTransform>();
            // Anchors are collapsed onto the bottom-right corner with a bottom-centre pivot.
            // UpdatePanelWidth then shifts anchoredPosition.x by half the width so the right edge
            // meets the corner.
            m_rectTransform.anchorMin = new Vector2(1, 0);
            m_rectTransform.anchorMax = new Vector2(1, 0);
            m_rectTransform.pivot = new Vector2(0.5f, 0f);

            // Setup height
            var offsetMin = m_rectTransform.offsetMin;
            // With collapsed anchors, bottom offset 0 and top offset ReferenceResolution.y make
            // the panel exactly one reference-height tall, starting at the screen bottom.
            offsetMin.y = 0;
            m_rectTransform.offsetMin = offsetMin;

            var offsetMax = m_rectTransform.offsetMax;
            offsetMax.y = Services.UIManager.ReferenceResolution.y;
            m_rectTransform.offsetMax = offsetMax;

            // The width is recomputed whenever the window size changes; OnDestroy removes this
            // listener.
            Main.WindowSizeChangedEventHandler.AddListener(OnWindowSizeChanged);

            m_titlePanel.gameObject.SetActive(true);

            m_chatControls.gameObject.SetActive(true);

            // No conversation panel exists yet and m_activatePanel is still INVALID, so only the
            // width is applied; RefreshActivePanel returns early.
            CalculatePanelWidth();

            // The serialized m_memberButton is replaced by the component found at this child path
            // under the chat controls.
            m_memberButton = m_chatControls.gameObject.GetComponentOfChild<UIChatGroupTabsButton>("LayoutGroup/MembersButton");
            var buttonCtrl = m_memberButton.GetComponent<Button>();
            if (buttonCtrl != null)
            {
                buttonCtrl.onClick.AddListener(MemberConversationButton);
            }

            FriendsManager.OnFriendStateChange += OnFriendStateChange;
            // The forced, animated maximise starts a tween and sets m_slidePanelMoving. The
            // SlidePanel call inside the following SlideEmojiPanel therefore returns at its guard,
            // and that call only sets m_ShowingEmojis to false and snaps the emoji panel to its
            // hidden position.
            SlidePanel(false, false, true);
            SlideEmojiPanel(true, true);

            // After a UI state is popped, the panel height is re-pinned; OnDestroy unregisters
            // this callback.
            Services.Broadcaster.Register(RefreshChatPanelPositionAfterStatePop, GARRAREX.Tech.Utils.BroadcastEvent.OnStatePopEnded);

            // Only the x component of offsetMax changes; the box keeps its serialized vertical
            // offset.
            m_TextEntryBoxTransform.offsetMax = new Vector2(EmojiModeTextEntryRight, m_TextEntryBoxTransform.offsetMax.y);
        }

        /// <summary>
        /// Restores the reference height after every state pop. When the popped state is
        /// State_Settings, it also re-applies the current mode instantly and forcibly, so
        /// GetTopPosition re-reads LifeSettings.ChatPanelSize.
        /// </summary>
        private void RefreshChatPanelPositionAfterStatePop(GARRAREX.Tech.Utils.BroadcastEvent e, Dictionary<string, object> data, bool logTime = false)
        {
            var offsetMax = m_rectTransform.offsetMax;
            offsetMax.y = Services.UIManager.ReferenceResolution.y;
            m_rectTransform.offsetMax = offsetMax;

            if (e == GARRAREX.Tech.Utils.BroadcastEvent.OnStatePopEnded && data["state_name"].Equals(nameof(State_Settings)))
            {
                SlidePanel(m_chatMode == eChatMode.Minimise, instant: true, forceMove: true);
            }
        }

        /// <summary>
        /// The tweens are killed before the object goes away so their setters stop writing to
        /// destroyed RectTransforms.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            //kill all tweens
            m_movingTopTween.Kill();
            m_movingBottomTween.Kill();
            m_movingPanelTween.Kill();

            FriendsManager.OnFriendStateChange -= OnFriendStateChange;

            Services.Broadcaster.Unregister(RefreshChatPanelPositionAfterStatePop);

            Main.WindowSizeChangedEventHandler.RemoveListener(OnWindowSizeChanged);

            // Releases the shared background sprite that CreateChatPanel loaded through Resources.
            Resources.UnloadAsset(m_backgroundSprite);
            m_backgroundSprite = null;
        }
        #endregion // Unity Calls
        #region Public Functions

        /// <summary>
        /// Order matters. The panels must exist before LoadSettings, because the instant maximise
        /// in SlidePanel calls ScaleBackground on the current panel. Each GenerateConversation call
        /// skips a conversation that already has a panel.
        /// </summary>
        public void SetupConversation()
        {
            GenerateConversation(LifeChatSystem.eConversation.PUBLIC);
            GenerateConversation(LifeChatSystem.eConversation.GROUP);
            GenerateConversation(LifeChatSystem.eConversation.PRIVATE);
            RefreshCanvases();
            LoadSettings();
            m_EmojiSelector.Setup();
        }

        public void TriggerChatInput()
        {
            m_chatControls.OnToggleWriteMsg();
        }

        /// <summary>
        /// toolTip carries a localisation key such as "Chat_PlayerLeft", passed straight to the
        /// chat controls along with the interactable flag.
        /// </summary>
        public void ToggleInput(bool interactable, string toolTip = "")
        {
            m_chatControls.ToggleInput(interactable, toolTip);
        }

        /// <summary>
        /// Switches the visible chat only when a conversation, its member list or nothing is
        /// showing. Over the colour picker, private list or reaction list it just records the
        /// conversation, so the open view is not replaced.
        /// </summary>
        public void AutoSwitchToChat(LifeChatSystem.eConversation eConversationPanel)
        {
            if(m_activatePanel == eActivateChatPanel.ConversationMembers || m_activatePanel == eActivateChatPanel.ChatConversation || m_activatePanel == eActivateChatPanel.INVALID)
            {
                SwitchToPanel(eActivateChatPanel.ChatConversation, string.Empty, eConversationPanel);
            }
            else
            {
                m_currentConversation = eConversationPanel;
            }
        }

        /// <summary>
        /// Returns without change while any conversation panel is missing, or when the same view
        /// and conversation are requested again. To re-apply the current view, callers first set
        /// m_activatePanel to INVALID, as ResetChat and SetSelectedUser do.
        /// </summary>
        public void SwitchToPanel(eActivateChatPanel ePanel, string userID, LifeChatSystem.eConversation eConversation, object additionData = null)
        {
            if (null == m_publicPanel ||
                null == m_groupPanel ||
                null == m_privatePanel ||
                (m_activatePanel == ePanel && m_currentConversation == eConversation))
                return;

            //hide all panels..
            m_publicPanel.gameObject.SetActive(false);
            // Every tab highlight is cleared here; only the PrivateMembers case turns one back on.
            m_publicPanel.TabButtonHighlighted = false;

            m_groupPanel.gameObject.SetActive(false);
            m_groupPanel.TabButtonHighlighted = false;

            m_privatePanel.gameObject.SetActive(false);
            m_privatePanel.TabButtonHighlighted = false;

            // The member button is unselected and re-enabled by default. ConversationMembers
            // re-selects it, and PrivateMembers disables it.
            m_memberButton.selectedGroup = false;
            m_memberButton.EnableButton(true);

            // The member panel stays as it is when the colour picker opens, because the picker is
            // pushed as a separate UI panel.
            if (ePanel != eActivateChatPanel.ColourPicker)
            {
                m_memberPanel.gameObject.SetActive(false);
            }
            
            // The reaction menu and reaction list are hidden on every switch; ReactionList shows
            // its list again below.
            m_reactionMenu.gameObject.SetActive(false);
            m_reactionList.gameObject.SetActive(false);

            // When the private member list is requested again it stays up, so the unreadCount
            // reset below runs only when the list was not already showing.
            if (ePanel != eActivateChatPanel.PrivateMembers)
            {
                m_privateList.gameObject.SetActive(false);
            }

            // The old values are captured for the ReactionList case, whose return action restores
            // them.
            var previousPanel = m_activatePanel;
            var previousConversation = m_currentConversation;

            // An INVALID view becomes ChatConversation and an INVALID conversation becomes PUBLIC.
            // For example, SwitchToPanel(INVALID, "", INVALID) shows the public chat.
            m_activatePanel = (ePanel == eActivateChatPanel.INVALID) ? eActivateChatPanel.ChatConversation : ePanel;
            m_currentConversation = (eConversation != LifeChatSystem.eConversation.INVALID) ? eConversation : LifeChatSystem.eConversation.PUBLIC;

            //turn on nicely..
            switch (m_activatePanel)
            {
                case eActivateChatPanel.ChatConversation:
                    // Entering any conversation view clears the private partner first. The PRIVATE
                    // case sets it again from userID.
                    Services.LifeClient.ChatSystem.ResetPrivateUser();
                    switch (m_currentConversation)
                    {
                        case LifeChatSystem.eConversation.PUBLIC:
                        case LifeChatSystem.eConversation.INVALID:
                            ToggleInput(true);
                            SetTitleBar(m_currentConversation);

                            m_publicPanel.gameObject.SetActive(true);

                            // The hint is added as a system message once and marked complete, so
                            // it is not shown again while the saved flag persists.
                            if (!IsNUXComplete(eTutorial.FirstPublic))
                            {
                                m_publicPanel.Conversation.AddMessage(new ChatData(string.Empty, string.Empty, LocalisationKeys.ChatFirstPublic.Localise(), Color.black, eChatType.System));
                                SetNUXComplete(eTutorial.FirstPublic);
                            }

                            break;

                        case LifeChatSystem.eConversation.PRIVATE:

                            // With an empty userID the partner stays cleared, so PrivateUser is
                            // null below.
                            if (false == string.IsNullOrEmpty(userID))
                            {
                                Services.LifeClient.ChatSystem.SetPrivateUser(userID);
                            }

                            SetTitleBar(m_currentConversation);
                            // The partner is read back after SetPrivateUser; a null result is
                            // treated as the other player having left.
                            var privUsr = Services.LifeClient.ChatSystem.PrivateUser;
                            bool canSend = privUsr != null;
                            string reason = string.Empty;

                            // Both privacy checks run, and the second one overwrites reason. When
                            // both fail, the key is "PrivateMessages_UserDisabled".
                            if(canSend)
                            {
                                if (!PrivacySettings.PrivateMessageCanUserReceiveMessage(userID))
                                {
                                    canSend = false;
                                    reason = "PrivateMessages_OtherUserDisabled";
                                }

                                if (!PrivacySettings.PrivateMessageCanWeSendReceiveMessage(userID))
                                {
                                    canSend = false;
                                    reason = "PrivateMessages_UserDisabled";
                                }
                            }
                            else
                            {
                                reason = "Chat_PlayerLeft";
                            }

                            // Without a userID nobody is selected, so control goes to the private
                            // member list instead of an empty conversation.
                            if (false == string.IsNullOrEmpty(userID))
                            {
                                ToggleInput(canSend, reason);

                                m_privatePanel.FilteredUserId = userID;
                                m_privatePanel.gameObject.SetActive(true);

                                if (privUsr != null)
                                {
                                    // Opening the conversation zeroes privUsr.privateMessage. The
                                    // intro message is added only when the conversation holds no
                                    // messages involving this user.
                                    privUsr.privateMessage = 0;
                                    if (m_privatePanel.Conversation.MessageCount(privUsr) == 0)
                                    {
                                        var processedUserName = privUsr.processedUserName;
                                        // With a processed name, the global <USERNAME> replacement
                                        // is removed and the name is put into this one message as
                                        // processed text. Otherwise the plain userName is set as
                                        // the global replacement before localising.
                                        if (processedUserName != null)
                                        {
                                            Brivator.Localisation.RemoveReplacement("<USERNAME>");
                                            var processedText = ProcessedTextFactory.GetProcessedTextWithReplacements(LocalisationKeys.ChatNewPrivate, new KeyValuePair<string, string>("<USERNAME>", processedUserName ?? privUsr.userName));
                                            m_privatePanel.Conversation.AddMessage(new ChatData(privUsr.userID, string.Empty, processedText.Text, Color.black, eChatType.System, "", null, processedText));
                                        }
                                        else
                                        {
                                            Brivator.Localisation.AddReplacement("<USERNAME>", privUsr.userName);
                                            m_privatePanel.Conversation.AddMessage(new ChatData(privUsr.userID, string.Empty, LocalisationKeys.ChatNewPrivate.Localise(), Color.black, eChatType.System));
                                        }
                                    }
                                }
                                else
                                {
                                    // The "leave" info entry is added at most once per user.
                                    // OnUsersChanged deletes it when that user rejoins.
                                    if(!m_privatePanel.Conversation.HasInfoEntry(userID, "leave"))
                                    {
                                        m_privatePanel.Conversation.AddMessage(new ChatData(userID, "leave", LocalisationKeys.ChatPlayerLeft.Localise(), Color.black, eChatType.System));
                                    }
                                }
                            }
                            else
                            {
                                SwitchToPanel(eActivateChatPanel.PrivateMembers, string.Empty, LifeChatSystem.eConversation.PRIVATE);
                            }

                            break;

                        case LifeChatSystem.eConversation.GROUP:
                            ToggleInput(true);
                            SetTitleBar(m_currentConversation);

                            m_groupPanel.gameObject.SetActive(true);

                            if (!IsNUXComplete(eTutorial.FirstGroup))
                            {
                                m_groupPanel.Conversation.AddMessage(new ChatData(string.Empty, string.Empty, LocalisationKeys.ChatFirstGroup.Localise(), Color.black, eChatType.System));
                                SetNUXComplete(eTutorial.FirstGroup);
                            }

                            break;
                    }
                    break;

                // The member list is itself the view, so text input is off and the member button
                // is disabled while it shows.
                case eActivateChatPanel.PrivateMembers:
                    Services.LifeClient.ChatSystem.ResetPrivateUser();
                    SetTitleBar(m_currentConversation);
                    ToggleInput(false);
                    m_memberButton.EnableButton(false);

                    m_privatePanel.TabButtonHighlighted = true;

                    if (!m_privateList.isActiveAndEnabled)
                    {
                        m_privatePanel.TabButton.unreadCount = 0;

                        m_privateList.gameObject.SetActive(true);
                    }
                    break;

                // The picker is pushed on the UI stack. Its result arrives in
                // OnColourReturnAction, where null means no colour was chosen.
                case eActivateChatPanel.ColourPicker:                    
                    var colourPicker = Services.UIManager.Push<Panel_ChatColour>();
                    colourPicker.ReturnPanel = OnColourReturnAction;
                    break;

                // When the previous view was already a member list, this moves to the chat of the
                // requested conversation instead. An identical repeat request never reaches here
                // because of the guard at the top.
                case eActivateChatPanel.ConversationMembers:
                    if (m_currentConversation != LifeChatSystem.eConversation.INVALID)
                    {
                        if (previousPanel != eActivateChatPanel.ConversationMembers)
                        {
                            SetTitleBar(m_currentConversation);

                            m_memberButton.selectedGroup = true;

                            m_memberPanel.gameObject.SetActive(true);
                            // The member panel is bound to the conversation panel that
                            // m_currentConversation now selects.
                            m_memberPanel.ChatPanel = GetCurrentUIChatPanel();
                        }
                        else
                        {
                            SwitchToPanel(eActivateChatPanel.ChatConversation, string.Empty, m_currentConversation);
                        }
                    }
                    break;

                // additionData must be the ChatData whose reactions are listed; anything else
                // restores the previous view at once. The return action captures the previous view
                // and conversation, and reuses the current PrivateUserID so a private chat reopens
                // with the same partner.
                case eActivateChatPanel.ReactionList:
                    {
                        if (additionData is ChatData)
                        {
                            m_titlePanel.imageIcon = m_reactionList.IconSprite;
                            m_titlePanel.textTitle = LocalisationKeys.ChatReactionList.Localise();

                            m_reactionList.gameObject.SetActive(true);
                            m_reactionList.Initialise(additionData as ChatData);
                            m_reactionList.OnReturnPanel = () =>
                            {
                                SwitchToPanel(previousPanel, Services.LifeClient.ChatSystem.PrivateUserID, previousConversation);
                            };
                        }
                        else
                        {
                            SwitchToPanel(previousPanel, Services.LifeClient.ChatSystem.PrivateUserID, previousConversation);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears both state fields so the guard in SwitchToPanel cannot block the final switch to
        /// public chat.
        /// </summary>
        public void ResetChat()
        {
            m_activatePanel = eActivateChatPanel.INVALID;
            m_currentConversation = LifeChatSystem.eConversation.INVALID;

            if (null != m_groupPanel)
            {
                // The group tab is hidden and its messages disabled until GroupChatEnabled(true)
                // is called.
                m_groupPanel.TabButton.gameObject.SetActive(false);
                m_groupPanel.Conversation.DisableMessages = true;
                m_groupPanel.Conversation.UpdateConversation("Group", "group");
            }

            if (null != m_privatePanel)
            {
                m_privatePanel.TabButton.unreadCount = 0;
            }

            if (null != m_chatControls)
            {
                m_chatControls.ResetInput();
            }

            SwitchToPanel(eActivateChatPanel.ChatConversation, string.Empty, LifeChatSystem.eConversation.PUBLIC);
        }

        /// <summary>
        /// Destroys the three panels and nulls the fields by ref. SwitchToPanel then does nothing
        /// until SetupConversation rebuilds them, and HasConversation reports false so
        /// GenerateConversation creates new panels.
        /// </summary>
        public void DeleteChat()
        {
            DeleteConversation(ref m_privatePanel);
            DeleteConversation(ref m_publicPanel);
            DeleteConversation(ref m_groupPanel);

            m_activatePanel = eActivateChatPanel.INVALID;
            m_currentConversation = LifeChatSystem.eConversation.INVALID;
        }

        /// <summary>
        /// INVALID maps to the public panel, matching SwitchToPanel. Any value outside the listed
        /// cases returns null.
        /// </summary>
        public UIChatPanel GetCurrentUIChatPanel()
        {
            switch (m_currentConversation)
            {
                case LifeChatSystem.eConversation.INVALID:
                case LifeChatSystem.eConversation.PUBLIC:
                    return m_publicPanel;

                case LifeChatSystem.eConversation.PRIVATE:
                    return m_privatePanel;

                case LifeChatSystem.eConversation.GROUP:
                    return m_groupPanel;

                default:
                    return null;
            }
        }

        /// <summary>
        /// SaveSettings always runs, but if SlidePanel returned at its moving guard the mode is
        /// unchanged, so the old mode is both saved and returned.
        /// </summary>
        public eChatMode ToggleMinMaxMode()
        {
            if (eChatMode.Minimise == m_chatMode)
            {
                SlidePanel(false);
            }
            else
            {
                SlidePanel(true);
            }

            SaveSettings();
            return m_chatMode;
        }

        /// <summary>
        /// SlidePanel is called without forceMove, so this does nothing when the panel is already
        /// minimised or a slide is under way.
        /// </summary>
        public void ForceMinimizedState()
        {
            SlidePanel(true);
        }

        /// <summary>
        /// Does nothing until the title panel is assigned. Otherwise it sets the min/max button's
        /// interactable state and animates to defaultMode, subject to SlidePanel's guards.
        /// </summary>
        public void SetChatMinMaxEnabled(bool enabled, eChatMode defaultMode)
        {
            if(m_titlePanel != null)
            {
                m_titlePanel.SetMinMaxButtonInteractible(enabled);
                SlidePanel(defaultMode == eChatMode.Minimise);
            }
        }

        /// <summary>
        /// Categories are refreshed on every toggle. The emoji panel then closes when it was
        /// showing and opens when it was not.
        /// </summary>
        public void ToggleEmojiSelector()
        {
            m_EmojiSelector.ValmetixRefreshCategories();
            if (m_ShowingEmojis)
            {
                SlideEmojiPanel(true);
            }
            else
            {
                SlideEmojiPanel(false);
            }
        }

        public void SetSelectedUser(string userID)
        {
            //If we're switching between users at this point, we need to prime the set below.
            if (Services.LifeClient.ChatSystem.PrivateUserID != userID)
            {
                m_activatePanel = eActivateChatPanel.INVALID;
            }

            // The switch resolves the partner; text input opens only if a partner was found, so a
            // departed user does not get a focused input.
            SwitchToPanel(eActivateChatPanel.ChatConversation, userID, LifeChatSystem.eConversation.PRIVATE);

            if (Services.LifeClient.ChatSystem.PrivateUser != null)
            {
                TriggerChatInput();
            }
        }

        private void OnWindowSizeChanged(int windowWidth, int windowHeight)
        {
            CalculatePanelWidth();
        }

        private void CalculatePanelWidth()
        {
            PanelWidth = CalculateWidth();
            UpdatePanelWidth(PanelWidth);
            RefreshActivePanel();
        }

        /// <summary>
        /// Worked example: 2560 px at 144 dpi gives 0.25 / 1.5 ≈ 0.1667, and 2560 * 0.1667 ≈ 427,
        /// clamped to 450. If Screen.dpi is 0, the float division gives infinity and the clamp
        /// yields MAX_WIDTH.
        /// </summary>
        private float CalculateWidth()
        {
            var dpiScalar = WIDTH_PERCENTAGE / (Screen.dpi / BASE_DPI);
            return Mathf.Clamp(Screen.width * dpiScalar, MIN_WIDTH, MAX_WIDTH);
        }

        /// <summary>
        /// Only a conversation view has a chat panel showing, so other views need no element
        /// refresh or background rescale.
        /// </summary>
        private void RefreshActivePanel()
        {
            if (m_activatePanel != eActivateChatPanel.ChatConversation)
                return;

            var activeChatPanel = GetCurrentUIChatPanel();
            if (activeChatPanel != null)
            {
                activeChatPanel.RefreshElements();
                activeChatPanel.ScaleBackground();
            }
        }

        /// <summary>
        /// With collapsed anchors, sizeDelta is the actual size. An x of -width/2 against the
        /// centre pivot puts the right edge on the anchor, so a width of 480 gives x = -240. rect.y
        /// is 0 because of the bottom pivot, which keeps the panel on the bottom edge.
        /// </summary>
        private void UpdatePanelWidth(float width)
        {
            var rect = m_rectTransform.rect;
            rect.width = width;
            rect.x = -width / 2;

            m_rectTransform.sizeDelta = new Vector2(rect.width, rect.height);
            m_rectTransform.anchoredPosition = new Vector2(rect.x, rect.y);
        }

        public UIChatPrivateList GetPrivateMemberPanel()
        {
            return m_privateList;
        }

        /// <summary>
        /// Tolerates a missing panel, conversation or tab. When deactivating, messages are disabled
        /// and the tab hidden; activating reverses both.
        /// </summary>
        public void GroupChatEnabled(bool activate)
        {
            if (m_groupPanel == null) return;

            if (m_groupPanel.Conversation != null)
                m_groupPanel.Conversation.DisableMessages = !activate;

            if (m_groupPanel.TabButton != null)
            {
                m_groupPanel.TabButton.gameObject.SetActive(activate);
            }
        }

        /// <summary>
        /// The visibility of the group tab decides whether the group chat is live enough to
        /// refresh.
        /// </summary>
        public void RefreshGroupChat()
        {
            if (m_groupPanel.TabButton.gameObject.activeSelf)
            {
                m_groupPanel.RefreshAll();
            }
        }

        /// <summary>
        /// Each channel is raised to the power 2.2 before weighting, so darker colours count for
        /// less. Mid grey (0.5, 0.5, 0.5) gives about 0.2176, which is above 0.18, so black is
        /// returned. Pure blue at 0.5 gives about 0.0157, so white is returned.
        /// </summary>
        public static Color FindContrastColour(Color background)
        {
            // https://www.w3.org/TR/2008/REC-WCAG20-20081211/#relativeluminancedef
            float luminance = (0.2126f * Mathf.Pow(background.r, 2.2f)) + (0.7151f * Mathf.Pow(background.g, 2.2f)) + (0.0721f * Mathf.Pow(background.b, 2.2f)); // relative luminance
            return (luminance <= 0.18f) ? Color.white : Color.black; // 0.18 determines where we want the cut off to happen
        }

        /// <summary>
        /// The moderator badge takes precedence over the bot badge; null means no badge.
        /// </summary>
        public Sprite BadgeSprite(bool isMod, bool isBot)
        {
            if (isMod)
                return m_badgeModSprite;
            else if (isBot)
                return m_badgeBotSprite;
            return null;
        }

        /// <summary>
        /// The member panel is always marked dirty. Each conversation is fully refreshed only when
        /// its UpdateUserName reports that a stored name changed.
        /// </summary>
        public void UpdateUserName(string userID, string userName, string processedName = null)
        {
            m_memberPanel.SetDirty();

            if (m_privatePanel.Conversation.UpdateUserName(userID, userName, processedName))
            {
                m_privatePanel.RefreshAll();
            }

            if (m_publicPanel.Conversation.UpdateUserName(userID, userName, processedName))
            {
                m_publicPanel.RefreshAll();
            }

            if (m_groupPanel.Conversation.UpdateUserName(userID, userName, processedName))
            {
                m_groupPanel.RefreshAll();
            }
        }

        public void OpenReactMenu(UIChatMsg chatMsg)
        {
            // Initialise both fills and shows the menu; ReactionMenuData reads back the message
            // data it holds.
            m_reactionMenu.Initialise(chatMsg);
        }

        public void HideReactMenu()    
        {
            m_reactionMenu.gameObject.SetActive(false);
        }

        public ChatData ReactionMenuData()
        {
            return m_reactionMenu.Data;
        }
        #endregion // Public Functions
        #region Private Functions

        /// <summary>
        /// At most one panel exists per conversation type. PUBLIC also triggers
        /// TriggerSFSUserChanged, PRIVATE hands the conversation to the private member list, and
        /// GROUP starts with its tab hidden until GroupChatEnabled(true).
        /// </summary>
        void GenerateConversation(LifeChatSystem.eConversation groupType)
        {
            if (HasConversation(groupType)) return;

            var chatConversation = Services.LifeClient.ChatSystem.GetLifeConversation(groupType);

            var chatPanel = CreateChatPanel(chatConversation);
            switch (groupType)
            {
                case LifeChatSystem.eConversation.PUBLIC:
                    m_publicPanel = chatPanel;
                    Services.LifeClient.TriggerSFSUserChanged();
                    break;

                case LifeChatSystem.eConversation.PRIVATE:
                    m_privatePanel = chatPanel;
                    m_privateList.SetConversation(ref chatConversation);
                    break;

                case LifeChatSystem.eConversation.GROUP:
                    m_groupPanel = chatPanel;
                    m_groupPanel.TabButton.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// The parent defaults to this panel. The instance is renamed, parented without keeping its
        /// world position, moved last among its siblings, and left inactive so SwitchToPanel
        /// controls its visibility.
        /// </summary>
        GameObject CreatePrefabObject(GameObject prefab, Transform parent, string name)
        {
            parent = (null == parent) ? transform : parent;

            GameObject prefabObj = Instantiate(prefab);
            
            if (null != prefabObj)
            {
                prefabObj.gameObject.name = name;
                prefabObj.transform.SetParent(parent, false);
                prefabObj.transform.SetAsLastSibling();
                prefabObj.gameObject.SetActive(false);
            }

            return prefabObj;
        }

        /// <summary>
        /// Returns whatever GetComponent&lt;T&gt; finds on the new instance, which is null if the
        /// prefab lacks T.
        /// </summary>
        T CreatePrefabPanel<T>(GameObject prefab, Transform parent, string name) where T : MonoBehaviour
        {
            parent = (null == parent) ? transform : parent;
            return CreatePrefabObject(prefab, parent, name).GetComponent<T>();
        }

        private UIChatPanel CreateChatPanel(LifeConversation conversation)
        {
             //Fail safe! this should not happen but can happen if you log out and in really fast while there is still traces of the old chat..
            if(conversation == null)
            {
                LogService.LogError("Failed to create new chat panel : conversation was null");
                return null;
            }

            // The sprite is loaded once and passed to every panel; OnDestroy releases it.
            if (m_backgroundSprite == null)
                m_backgroundSprite = Resources.Load<Sprite>(BackgroundResource);

            // Every conversation panel goes under the "GroupsAndMessages" child, the same
            // RectTransform that SlidePanel moves, so one slide moves all conversations together.
            var newPanel = CreatePrefabPanel<UIChatPanel>(m_chatPanelPrefab, transform.Find("GroupsAndMessages"), ZString.Format("group chat #{0}", conversation.GroupID));
            if (newPanel == null) return null;
            var conversationButton = GetConversationButton(conversation);

            newPanel.Init(conversation, conversationButton, m_backgroundSprite);

            return newPanel;
        }

        /// <summary>
        /// The tab button is found by the conversation's GroupID under "LayoutGroup". The listener
        /// stored from an earlier setup is removed first, so rebuilding panels after DeleteChat
        /// does not stack click handlers.
        /// </summary>
        private UIChatGroupTabsButton GetConversationButton(LifeConversation conversation)
        {
            var conversationButton = m_chatControls.gameObject.GetComponentOfChild<UIChatGroupTabsButton>(ZString.Format("LayoutGroup/{0}Button", conversation.GroupID));
            var buttonCtrl = conversationButton.GetComponent<Button>();
            if (m_tabClickActions.TryGetValue(buttonCtrl, out var previousAction))
            {
                buttonCtrl.onClick.RemoveListener(previousAction);
            }

            // The private tab opens the member list, where a partner is chosen; the other tabs
            // open their conversation directly.
            if (conversation.GroupType == LifeChatSystem.eConversation.PRIVATE)
            {
                m_tabClickActions[buttonCtrl] = () =>
                    {
                        SwitchToPanel(eActivateChatPanel.PrivateMembers, string.Empty, conversation.GroupType);
                    };
            }
            else
            {
                m_tabClickActions[buttonCtrl] = () =>
                    {
                        SwitchToPanel(eActivateChatPanel.ChatConversation, string.Empty, conversation.GroupType);
                    };
            }
            buttonCtrl.onClick.AddListener(m_tabClickActions[buttonCtrl]);
            conversationButton.conversation = conversation;

            return conversationButton;
        }        

        /// <summary>
        /// Fraction of the space between the bars that the maximised chat fills. It stays at 1 when
        /// the stored setting is not a defined enum value.
        /// </summary>
        float GetNormalisedHeight()
        {
            float normalisedHeight = 1f;
            if (Enum.IsDefined(typeof(LifeSettings.ChatPanelSizeOptions), LifeSettings.ChatPanelSize))
            {
                normalisedHeight = LifeSettings.ChatPanelSize switch
                {
                    LifeSettings.ChatPanelSizeOptions.Small => 0.4f,
                    LifeSettings.ChatPanelSizeOptions.Medium => 0.5f,
                    LifeSettings.ChatPanelSizeOptions.Large => 0.75f,
                    LifeSettings.ChatPanelSizeOptions.FullScreen => 1f,
                    _ => normalisedHeight
                };
            }

            return normalisedHeight;
        }

        /// <summary>
        /// Blocks SlidePanel while a chat slide tween runs; the top tween's OnComplete clears it.
        /// </summary>
        private bool m_slidePanelMoving = false;
        private bool m_EmojiPanelMoving = false;
        private Tweener m_movingTopTween;
        private Tweener m_movingBottomTween;
        private Tweener m_movingPanelTween;

        /// <summary>
        /// Canvas-unit sizes used by GetTopPosition and GetBottomPosition to reserve space above
        /// and below the chat area.
        /// </summary>
        const float TopBarHeight = 107;
        const float BottomBarHeight = 261;
        const float ChatBoxBottom = 162;
        const float EMOJI_MODE_YPOS = 542;
        /// <summary>
        /// Moves the top and bottom offsets of "GroupsAndMessages". It returns while a slide is
        /// running; forceMove skips only the same-mode check. The mode is recorded immediately,
        /// before any tween finishes.
        /// </summary>
        void SlidePanel(bool makeMinimum, bool instant = false, bool forceMove = false)
        {
            if (m_slidePanelMoving || m_EmojiPanelMoving)
                return;

            if (!forceMove)
            {
                if (m_chatMode == eChatMode.Minimise && makeMinimum)
                    return;

                if (m_chatMode == eChatMode.Maximise && !makeMinimum)
                    return;
            }

            // Both target offsets depend on m_ShowingEmojis, so an open emoji area lifts both
            // edges by the same amount.
            var rectPanelTransform = GetChatPanelRectTransform();

            var endMoveTop = new Vector2(rectPanelTransform.offsetMax.x, GetTopPosition(makeMinimum, m_ShowingEmojis));
            var endMoveBottom = new Vector2(rectPanelTransform.offsetMin.x, GetBottomPosition(m_ShowingEmojis));

            if (instant)
            {
                // An instant move sets both offsets directly, without a sound or the moving flag.
                rectPanelTransform.offsetMax = endMoveTop;
                rectPanelTransform.offsetMin = endMoveBottom;

                if (!makeMinimum)
                {
                    GetCurrentUIChatPanel()?.ScaleBackground();
                }
            }
            else
            {
                m_slidePanelMoving = true;
                Services.SFXManager.PlaySound(makeMinimum ? SFXManager.eButtonType.Minimise : SFXManager.eButtonType.Maximise);

                // Both tweens last 0.5 s with the same ease, so clearing the flag only in the top
                // tween's completion covers both. The background is rescaled after a maximise
                // completes, once the final size is reached.
                m_movingTopTween = DOTween
                    .To(() => rectPanelTransform.offsetMax, x => rectPanelTransform.offsetMax = x, endMoveTop, 0.5f)
                    .OnComplete(() =>
                        {
                            m_slidePanelMoving = false;

                            if (!makeMinimum)
                            {
                                GetCurrentUIChatPanel()?.ScaleBackground();
                            }
                        })
                    .SetEase(Ease.InOutQuint);
                m_movingBottomTween = DOTween.To(() => rectPanelTransform.offsetMin, x => rectPanelTransform.offsetMin = x, endMoveBottom, 0.5f).SetEase(Ease.InOutQuint);
            }

            // Listeners and the title bar see the new mode as soon as a tween starts.
            m_chatMode = makeMinimum ? eChatMode.Minimise : eChatMode.Maximise;
            OnMinimizedChangedEvent.AttemptInvoke(m_chatMode == eChatMode.Minimise);

            m_titlePanel.SetFullscreenToggle(m_chatMode);
        }

        private RectTransform GetChatPanelRectTransform()
        {
            return transform.Find("GroupsAndMessages") as RectTransform;
        }

        /// <summary>
        /// For a reference height of 1080 and Medium (0.5): available height is 1080 - 261 = 819,
        /// the fill is (819 - 107) * 0.5 = 356, and the maximised height is 819 - 356 = 463. The
        /// top offset is therefore -463 maximised, -819 minimised, and 532 higher in each case with
        /// emojis open.
        /// </summary>
        private float GetTopPosition(bool makeMinimum, bool emojiPanelOpen)
        {
            const float EMOJI_PANEL_OFFSET = 532;

            float normalisedHeight = GetNormalisedHeight();

            var maxHeight = Services.UIManager.ReferenceResolution.y;
            var realMaxHeight = maxHeight - BottomBarHeight;

            double percentage = (realMaxHeight - TopBarHeight) * normalisedHeight;

            double actualMaximisedHeight = realMaxHeight - percentage;

            var emojiModeYPOS = EMOJI_PANEL_OFFSET;

            var heightSetting = makeMinimum ? (float)realMaxHeight : (float)actualMaximisedHeight;

            if(!emojiPanelOpen)
            {
                return -heightSetting;
            }

            return -heightSetting + emojiModeYPOS;
        }

        /// <summary>
        /// Returns 162, or 162 + 532 = 694 with the emoji area open.
        /// </summary>
        private float GetBottomPosition(bool emojiPanelOpen)
        {
            const float EMOJI_PANEL_OFFSET = 532;

            var emojiModeYPOS = EMOJI_PANEL_OFFSET;

            if(!emojiPanelOpen)
            {
                return ChatBoxBottom;
            }

            return ChatBoxBottom + emojiModeYPOS;
        }

        #region Emoji Functions

        /// <summary>
        /// Closes the emoji area with the animated path, including the sound.
        /// </summary>
        public void OnEmojiPanelClosePressed()
        {
            SlideEmojiPanel(true, false);
        }

        /// <summary>
        /// Separate lock for the emoji tween, cleared when it completes. It does not block
        /// SlidePanel.
        /// </summary>
        private bool m_emojiPanelMoving = false;
        /// <summary>
        /// Local y positions of the "EmojiPanel" child when hidden and shown.
        /// </summary>
        const float MIN_MODE_EMOJI = -374;
        const float MAX_MODE_EMOJI = 159;

        /// <summary>
        /// m_ShowingEmojis is set first so the forced chat slide computes emoji-aware offsets, and
        /// that slide is always animated. The chat slide is skipped if another slide is running,
        /// while the emoji panel still moves.
        /// </summary>
        void SlideEmojiPanel(bool makeMinimum, bool instant = false)
        {
            if (m_emojiPanelMoving)
                return;

            m_ShowingEmojis = !makeMinimum;
            SlidePanel(m_chatMode == eChatMode.Minimise, false, forceMove: true);

            var abPanel = transform.Find("EmojiPanel");
            var movePanelEmoji = abPanel.localPosition;
            movePanelEmoji.y = (makeMinimum) ? MIN_MODE_EMOJI : MAX_MODE_EMOJI;

            if (instant)
            {
                abPanel.localPosition = movePanelEmoji;
            }
            else
            {
                m_emojiPanelMoving = true;
                Services.SFXManager.PlaySound(makeMinimum ? SFXManager.eButtonType.Minimise : SFXManager.eButtonType.Maximise);
                m_movingPanelTween = abPanel.DOLocalMove(movePanelEmoji, 0.5f).OnComplete(() => m_emojiPanelMoving = false).SetEase(Ease.InOutQuint);
            }
        }

        #endregion // Emoji Functions

        /// <summary>
        /// Any conversation type other than the three listed reports false.
        /// </summary>
        private bool HasConversation(LifeChatSystem.eConversation groupType)
        {
            switch (groupType)
            {
                case LifeChatSystem.eConversation.PUBLIC:
                    return (null != m_publicPanel);

                case LifeChatSystem.eConversation.PRIVATE:
                    return (null != m_privatePanel);

                case LifeChatSystem.eConversation.GROUP:
                    return (null != m_groupPanel);
            }
            return false;
        }

        /// <summary>
        /// chatPanel is passed by ref so the caller's field becomes null, which HasConversation and
        /// SwitchToPanel depend on.
        /// </summary>
        void DeleteConversation( ref UIChatPanel chatPanel)
        {
            if (null != chatPanel)
            {
                chatPanel.ClearMessages( true );
                Destroy(chatPanel.gameObject);
                chatPanel = null;
            }
        }

        /// <summary>
        /// The title icon comes from the matching tab button, so the panel for that conversation
        /// must exist. The private title shows the partner's name when one is set.
        /// </summary>
        void SetTitleBar(LifeChatSystem.eConversation ePanel)
        {
            switch (ePanel)
            {
                case LifeChatSystem.eConversation.INVALID:
                case LifeChatSystem.eConversation.PUBLIC:
                    m_titlePanel.imageIcon = m_publicPanel.TabButton.imageIcon;
                    m_titlePanel.textTitle = LocalisationKeys.ChatPublic.Localise();
                    break;

                case LifeChatSystem.eConversation.GROUP:
                    m_titlePanel.imageIcon = m_groupPanel.TabButton.imageIcon;
                    m_titlePanel.textTitle = LocalisationKeys.ChatGroup.Localise();
                    break;

                case LifeChatSystem.eConversation.PRIVATE:
                    m_titlePanel.imageIcon = m_privatePanel.TabButton.imageIcon;

                    if (Services.LifeClient.ChatSystem.PrivateUser != null)
                    {
                        m_titlePanel.textTitle = Services.LifeClient.ChatSystem.PrivateUser.userName;
                    }
                    else
                    {
                        m_titlePanel.textTitle = LocalisationKeys.ChatPrivate.Localise();
                    }
                    break;
            }
        }

        /// <summary>
        /// null means the picker closed without a selection; the chat colour is left unchanged.
        /// </summary>
        void OnColourReturnAction(Color? selectedColour)
        {
            if (selectedColour.HasValue)
            {
                Services.LifeClient.ChatSystem.SetChatColour(selectedColour.Value);
            }
        }

        /// <summary>
        /// The whole entry is rewritten each time. The tutorial flags are read back through
        /// IsNUXComplete, so saving the mode keeps flags that are already stored.
        /// </summary>
        void SaveSettings()
        {
            var main = Services.Main;
            main.SaveSettingsData(SETTINGS_KEY, new Dictionary<string, object> {
                {
                    "open",
                    m_chatMode == eChatMode.Maximise
                },
                {
                    eTutorial.FirstPublic.ToString(),
                    IsNUXComplete(eTutorial.FirstPublic)
                },
                {
                    eTutorial.FirstGroup.ToString(),
                    IsNUXComplete(eTutorial.FirstGroup)
                }
            });
        }

        /// <summary>
        /// The local named minimized actually receives the "open" flag, which is true when
        /// maximised, so !minimized is passed as makeMinimum. With no stored settings, defaults are
        /// saved first and minimized stays true, so the chat is maximised instantly.
        /// </summary>
        void LoadSettings()
        {
            var main = Services.Main;
            var chatSettings = main.GetSettings(SETTINGS_KEY);

            bool minimized = true;           
            if (chatSettings != null)
            {
                chatSettings.GetValidEntry("open", out minimized);
            }
            else
            {
                SaveSettings();
            }
            SlidePanel(!minimized, true, true);
        }

        /// <summary>
        /// Returns false when the settings or the entry are missing, so the hint shows.
        /// </summary>
        bool IsNUXComplete(eTutorial nuxTutorial)
        {
            var main = Services.Main;
            var chatSettings = main.GetSettings(SETTINGS_KEY);

            bool nuxComplete = false;
            if (chatSettings != null)
            {
                chatSettings.GetValidEntry(nuxTutorial.ToString(), out nuxComplete);
            }

            return nuxComplete;
        }

        /// <summary>
        /// Sets the flag in the dictionary returned by GetSettings, then calls SaveSettings, which
        /// rebuilds the entry through IsNUXComplete. When no settings dictionary exists, the flag
        /// is not stored.
        /// </summary>
        void SetNUXComplete(eTutorial nuxTutorial)
        {
            var main = Services.Main;
            var chatSettings = main.GetSettings(SETTINGS_KEY);

            if (chatSettings != null)
            {
                chatSettings[nuxTutorial.ToString()] = true;
                SaveSettings();
            }
        }

        /// <summary>
        /// Something changed in members list, so update the lists.
        /// </summary>
        public void OnUsersChanged(List<ChatUser> usersList, bool usersLeft)
        {
            // A null list is ignored entirely, including the group refresh at the end.
            if (usersList == null)
                return;

            // When someone leaves while the private list is showing, the list is marked for
            // rebuild.
            if (usersLeft && m_activatePanel == eActivateChatPanel.PrivateMembers)
                m_privateList.SetDirty();

            DebugInformation.LogPlayerMemInfo("OnUsersChanged");
            
            if (m_publicPanel != null)
            {
                // IsFirstTime is passed once and then cleared, so only the first user update the
                // public panel receives sees true.
                m_publicPanel.UpdateUsers(usersList, Services.LifeClient.ChatSystem.IsFirstTime);
                Services.LifeClient.ChatSystem.IsFirstTime = false;
            }
            
            if (m_activatePanel == eActivateChatPanel.ChatConversation &&
                m_currentConversation == LifeChatSystem.eConversation.PRIVATE)
            {
                // The partner's presence is checked on each update. On leaving, the "join" notice
                // is replaced by a "leave" notice, input is re-evaluated and the partner is
                // cleared. Later updates then take the FilteredUserId branch below.
                if (Services.LifeClient.ChatSystem.PrivateUser != null)
                {
                    const string leave = "leave";
                    const string join = "join";
                    var privUser = Services.LifeClient.ChatSystem.PrivateUser;

                    // handle whether or not we are still in "this room"
                    if (!Services.LifeClient.ChatSystem.HasChatUser(privUser.userID))
                    {
                        m_privatePanel.Conversation.DeleteInfo(privUser.userID, join);

                        var processedUserName = privUser.processedUserName;
                        if (processedUserName != null)
                        {
                            // The processed-name path mirrors the intro message in SwitchToPanel:
                            // the global replacement is removed and the name is carried in the
                            // processed text.
                            Brivator.Localisation.RemoveReplacement("<USER>");
                            var processedText = ProcessedTextFactory.GetProcessedTextWithReplacements(LocalisationKeys.LeaveConversation.Localise(), new KeyValuePair<string, string>("<USER>", processedUserName ?? privUser.userName));
                            m_privatePanel.Conversation.AddMessage(new ChatData(privUser.userID, leave, processedText.Text, Color.black, eChatType.System, "", null, processedText));
                        }
                        else
                        {
                            Brivator.Localisation.AddReplacement("<USER>", privUser.userName);
                            m_privatePanel.Conversation.AddMessage(new ChatData(privUser.userID, leave, LocalisationKeys.LeaveConversation.Localise(), Color.black, eChatType.System));
                        }
                        // Input is re-evaluated before ResetPrivateUser, while PrivateUser still
                        // points at the departed user, so input is disabled with
                        // "Chat_PlayerLeft".
                        OnPrivateMessageChanged();
                        Services.LifeClient.ChatSystem.ResetPrivateUser();
                    }
                    else
                    {
                        OnPrivateMessageChanged();
                    }
                }
                else if (Services.LifeClient.ChatSystem.HasChatUser(m_privatePanel.FilteredUserId))
                {
                    const string leave = "leave";
                    const string join = "join";

                    Services.LifeClient.ChatSystem.SetPrivateUser(m_privatePanel.FilteredUserId);
                    OnPrivateMessageChanged();
                    var privUser = Services.LifeClient.ChatSystem.PrivateUser;

                    // remove out conversation..
                    m_privatePanel.Conversation.DeleteInfo(privUser.userID, leave);
                    // This path always uses the global <USER> replacement with the plain user
                    // name.
                    Brivator.Localisation.AddReplacement("<USER>", privUser.userName);
                    m_privatePanel.Conversation.AddMessage(new ChatData(privUser.userID, join, LocalisationKeys.JoinConversation.Localise(), Color.black, eChatType.System));
                }
            }

            if (m_currentConversation != LifeChatSystem.eConversation.GROUP && OnGroupRefresh != null)
            {
                OnGroupRefresh(m_currentConversation);
            }
        }

        /// <summary>
        /// Only moves into or out of the friend state re-run the privacy checks; other state
        /// changes are ignored.
        /// </summary>
        private void OnFriendStateChange(Friend friend, Friend.eState stateFrom, Friend.eState stateTo, bool userTriggered)
        {
            if(stateFrom == Friend.eState.friend || stateTo == Friend.eState.friend)
            {
                OnPrivateMessageChanged();
            }
        }

        /// <summary>
        /// Re-evaluates private-chat input without changing the view. For a conversation, the first
        /// failing check decides the reason key, and with no resolvable user the input is left as
        /// it is. For the private list, the list is rebuilt.
        /// </summary>
        public void OnPrivateMessageChanged()
        {
            switch (m_activatePanel)
            {
                case eActivateChatPanel.ChatConversation:

                    if (m_currentConversation == LifeChatSystem.eConversation.PRIVATE)
                    {
                        string userID = string.Empty;
                        if (Services.LifeClient.ChatSystem.PrivateUser != null)
                        {
                            // A selected partner takes precedence. Otherwise the user the private
                            // panel is filtered on is used, but only while that user is in the
                            // chat.
                            userID = Services.LifeClient.ChatSystem.PrivateUserID;   
                        }
                        else if (Services.LifeClient.ChatSystem.HasChatUser(m_privatePanel.FilteredUserId))
                        {
                            userID = m_privatePanel.FilteredUserId;
                        }

                        if (!string.IsNullOrEmpty(userID))
                        {
                            if (!Services.LifeClient.ChatSystem.HasChatUser(userID))
                            {
                                ToggleInput(false, "Chat_PlayerLeft");
                            }
                            else
                            {
                                if (!PrivacySettings.PrivateMessageCanUserReceiveMessage(userID))
                                {
                                    ToggleInput(false, "PrivateMessages_OtherUserDisabled");
                                }
                                else if (!PrivacySettings.PrivateMessageCanWeSendReceiveMessage(userID))
                                {
                                    ToggleInput(false, "PrivateMessages_UserDisabled");
                                }
                                else
                                {
                                    ToggleInput(true);
                                }
                            }
                        }
                    }

                    break;

                case eActivateChatPanel.PrivateMembers:

                    m_privateList.SetDirty();
                    break;
            }
        }

        /// <summary>
        /// In a private conversation the button opens the private member list; otherwise it opens
        /// the member list of the current conversation.
        /// </summary>
        private void MemberConversationButton()
        {
            if (m_currentConversation == LifeChatSystem.eConversation.PRIVATE)
            {
                SwitchToPanel(eActivateChatPanel.PrivateMembers, string.Empty, LifeChatSystem.eConversation.PRIVATE);
            }
            else
            {
                SwitchToPanel(eActivateChatPanel.ConversationMembers, string.Empty, m_currentConversation);
            }
            // Set after the switch because SwitchToPanel unselects the button on entry. It is also
            // set when the switch returns early at its guard.
            m_memberButton.selectedGroup = true;
        }

        #endregion // Private Functions

        #region Panel Components
        [Header("Components")]
        [SerializeField]
        private UIChatTitlePanel m_titlePanel;

        [SerializeField]
        private UIChatMemberPanel m_memberPanel;

        [SerializeField]
        private UIChatControls m_chatControls;

        [SerializeField]
        private UIChatPrivateList m_privateList;

        /// <summary>
        /// Replaced in Awake by the component found under "LayoutGroup/MembersButton".
        /// </summary>
        [SerializeField]
        private UIChatGroupTabsButton m_memberButton;

        [SerializeField]
        private UIChatReactionMenu m_reactionMenu;

        [SerializeField]
        private UIChatReactionList m_reactionList;

        [SerializeField]
        private global::Chat.UI.Interaction.UIEmojiSelector m_EmojiSelector;

        [SerializeField]
        private GameObject m_EmojiButton;
        #endregion // Panel Components

        #region Panel Prefabs
        [Header("Prefabs")]
        [SerializeField]
        private GameObject m_chatPanelPrefab;

        [SerializeField]
        private Sprite m_badgeModSprite;

        [SerializeField]
        private Sprite m_badgeBotSprite;
        #endregion // Panel Prefabs

        /// <summary>
        /// Given its right inset in Awake from EmojiModeTextEntryRight.
        /// </summary>
        [SerializeField]
        private RectTransform m_TextEntryBoxTransform;
        /// <summary>
        /// Loaded on demand by CreateChatPanel and released in OnDestroy.
        /// </summary>
        private Sprite m_backgroundSprite;
        /// <summary>
        /// The click action currently registered on each tab button, kept so GetConversationButton
        /// can remove it before adding a new one.
        /// </summary>
        private readonly Dictionary<Button, UnityAction> m_tabClickActions = new Dictionary<Button, UnityAction>();
    }
}

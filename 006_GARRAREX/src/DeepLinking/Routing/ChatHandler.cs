/*
 * Deep-link handler for the "chat" route, which opens the chat thread named by the second path
 * segment. LoadParametersofURL stores the thread id. EnterCoroutine then checks the app state and
 * the chat service status. While the service is loading it waits behind a cancellable spinner. It
 * ends by either pushing the conversation state for that thread or falling back to the front end.
 * Reset clears the id and the cancel flag, so the same handler can serve the next link.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.LibChat;
using static GARRAREX.StateMachine;
using UnityEngine;

namespace DeepLinking.Routing
{
    public class ChatHandler : IRouteHandler
    {
        public string Route => "chat";

        private string m_ThreadId;
        /// <summary>
        /// Set only by CancelDeepLink, the spinner's cancel callback, and read by the wait below.
        /// It is cleared only in Reset, so it must be reset before the next chat link.
        /// </summary>
        private bool m_CancelDeeplink;

        public IEnumerator EnterCoroutine()
        {
            yield return null;

            LogService.Log("DeepL", "Chat - Process Deeplink");
            // Only the frontend state pushes the front end here. Edit and live continue unchanged,
            // while init and loading end the link before the chat service is checked.
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Frontend:
                    State_FrontEnd.PushIfNotExisting();
                    break;
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;
            }

            if (!Services.LibChatManager.IsEnabled || Services.LibChatManager.ChatManager == null)
            {
                LogService.Log("DeepL", "Chat - Chat Disabled");
                PushFrontendFlow();
                yield break;
            }

            LogService.Log("DeepL", $"Chat - Chat Service Status: {Services.LibChatManager.ChatManager.ChatStatus}");
            switch (Services.LibChatManager.ChatManager.ChatStatus)
            {
                case ChatThreadManager.eState.Error:
                case ChatThreadManager.eState.NotInitialized:
                    PushFrontendFlow();
                    break;
                case ChatThreadManager.eState.Loading:
                case ChatThreadManager.eState.Uninitialized:
                    LogService.Log("DeepL", "Chat - Waiting For Chat Service");
                    // wait for chat service to initialize
                    Services.UIManager.PushSpinnerWithCancel("chat", CancelDeepLink,
                        Brivator.Localisation.GetText("Loading"), 5f);
                    // The wait ends when the service becomes available, reports a failed deep
                    // link, or the user cancels. The spinner is popped in every case, and both
                    // cancel and failure lead to the frontend flow rather than the conversation.
                    yield return new WaitUntil(() => Services.LibChatManager.ChatManager.IsAvailable
                                                     || Services.LibChatManager.ChatManager.IsDeepLinkFailed ||
                                                     m_CancelDeeplink);
                    Services.UIManager.PopSpinner("chat");
                    if (m_CancelDeeplink || Services.LibChatManager.ChatManager.IsDeepLinkFailed)
                        PushFrontendFlow();
                    else
                        EnterChatConversation();

                    break;
                case ChatThreadManager.eState.Available:
                    EnterChatConversation();
                    break;
                default:
                    PushFrontendFlow();
                    break;
            }
        }

        private void EnterChatConversation()
        {
            LogService.Log("DeepL", $"Chat - EnterChatConversation");
            // m_ThreadId is empty when the URL had no second segment. Whatever FindChatThread
            // returns for it is passed to the conversation state as is.
            var lThread = Services.LibChatManager.ChatManager.FindChatThread(m_ThreadId);
            Services.GameStateManager.Push<State_Conversation>(lThread);
        }

        private void PushFrontendFlow()
        {
            LogService.Log("DeepL", $"Chat - PushFrontendFlow");
            // The front end is pushed, with ForceResurrect set first, only when it is already in
            // the state stack. Otherwise this method only logs.
            if (Services.GameStateManager.HasState<State_FrontEnd>())
            {
                State_FrontEnd.ForceResurrect = true;
                Services.GameStateManager.Push<State_FrontEnd>();
            }
        }

        private void CancelDeepLink()
        {
            m_CancelDeeplink = true;
        }

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            m_ThreadId = string.Empty;

            // For segments ["chat", "abc"] the id becomes "abc". With one segment or null it stays
            // empty, and the link is accepted either way.
            if (lPathSegments != null && lPathSegments.Length > 1)
            {
                m_ThreadId = lPathSegments[1];
            }

            return true;
        }

        public void Reset()
        {
            m_ThreadId = string.Empty;
            m_CancelDeeplink = false;
        }
    }
}

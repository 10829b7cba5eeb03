/*
 * Scroller cell view that shows one admin line of a group chat. Initialise stores the cell data
 * and caps the text width. Admin entries, and joined or leave entries whose Message is already
 * filled, are shown at once. A joined or leave entry with no Message yet starts ProcessMessage in
 * the background: it shows a placeholder, waits for the person's nickname, builds the localised
 * sentence and stores it on the data's Message, so a later Initialise with the same data skips the
 * wait. One cancellation source is shared by these steps, and Cleanup cancels it whenever the view
 * is reinitialised or destroyed.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class GroupChatAdmin : EnhancedScrollerCellView
    {
        #region Cell Management

        private GroupChatAdminCell Cell { get; set; }

        #endregion

        #region Main Content

        [Header("Main Components")] [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtMessage;

        private CancellationTokenSource m_CancelToken;

        private void OnDestroy() { Cleanup(); }

        public void Initialise(GroupChatAdminCell data, float conversationWidth)
        {
            // Cancels any nickname wait still pending from this view's previous cell, so the old
            // task stops at its await instead of writing into the new cell.
            Cleanup();
            Cell = data;
            m_TxtMessage.OverrideMaxExtent = new Vector2(conversationWidth, 0);

            if (Cell.AdminData.Type == GroupChatAdminData.eType.admin) { SetText(); }
            else
            {
                // Is new message
                if (string.IsNullOrWhiteSpace(Cell.AdminData.Message)) { ProcessMessage().Forget(); }
                else { SetText(); } // One of those joined/leave where we already cached the result
            }
        }

        private void SetText() { m_TxtMessage.SetProcessedText(Cell.AdminData.Message); }

        private async UniTask ProcessMessage()
        {
            // A fresh source per run gives this wait its own token; the "..." placeholder stays
            // until the name is loaded.
            Cleanup();
            m_CancelToken = new CancellationTokenSource();
            
            m_TxtMessage.text = "...";
            
            await LoadUserName();

            Brivator.Localisation.RemoveReplacement("<USERNAME>");
            bool isPlayer = Cell.IsPlayer;
            // Only joined and leave build a message here. The leave text always uses the user
            // name, even when the entry is about the local player.
            switch (Cell.AdminData.Type)
            {
                case GroupChatBaseData.eType.joined:
                {
                    if (isPlayer) { Cell.AdminData.Message = Brivator.Localisation.GetText("Chat_YouJoinedGroup"); }
                    else { Cell.AdminData.Message = Brivator.Localisation.GetTextWithReplacements("Chat_UserJoinedGroup", new KeyValuePair<string, string>("<USERNAME>", GetUserName())); }

                    SetText();
                    break;
                }
                case GroupChatBaseData.eType.leave:
                {
                    Cell.AdminData.Message = Brivator.Localisation.GetTextWithReplacements("Chat_UserLeftGroup", new KeyValuePair<string, string>("<USERNAME>", GetUserName()));

                    SetText();
                    break;
                }
            }
        }

        /// <summary>
        /// Waits only when there is a person whose nickname is still empty. The GetNickname
        /// callback sets the flag, and WaitUntil checks it each frame until it is set, or throws on
        /// cancellation so the code after the await in ProcessMessage never runs.
        /// </summary>
        private async UniTask LoadUserName()
        {
            // Get player name
            if (Cell.Person != null && string.IsNullOrEmpty(GetUserName()))
            {
                bool acquiredName = false;
                Cell.Person.GetNickname(() => { acquiredName = true; });

                await UniTask.WaitUntil(() => acquiredName, cancellationToken: m_CancelToken.Token);
            }
        }

        /// <summary>
        /// Prefers ProcessedNickname, then Nickname, and returns empty when neither is set or there
        /// is no person; an empty result is what makes LoadUserName wait.
        /// </summary>
        private string GetUserName()
        {
            if (Cell.Person == null) { return string.Empty; }
            if (!string.IsNullOrEmpty(Cell.Person.ProcessedNickname)) { return Cell.Person.ProcessedNickname; }
            if (!string.IsNullOrEmpty(Cell.Person.Nickname)) { return Cell.Person.Nickname; }

            return string.Empty;
        }

        /// <summary>
        /// Cancel comes before Dispose so a pending wait sees the cancellation; nulling the field
        /// makes repeated calls do nothing.
        /// </summary>
        private void Cleanup()
        {
            m_CancelToken?.Cancel();
            m_CancelToken?.Dispose();
            m_CancelToken = null;
        }

        #endregion
    }
}

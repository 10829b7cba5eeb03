using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using Brivator;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// System notice for a member joining, leaving or being made admin. Text is set after awaiting
	/// user names, so it can arrive after Initialise returns.
	/// </summary>
	public class ChatCell_Roster : ChatCell_Base
	{
		[Header("Main Components")]
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_Text;

		private ChatCellRosterData m_Data;
		private CancellationTokenSource m_CancelToken;

		public override void Initialise(ChatBaseCellData data)
		{
			if (data != null)
			{
				if (data is ChatCellRosterData rcd)
				{
					m_Data = rcd;

					name = rcd.Id;
					m_Text.fontSize = Services.LibChatManager.ChatSettings.SystemFontSize;
					m_Text.OverrideMaxExtent = new Vector2(m_Data.ChatWidth, 0);
					ProcessMessage().Forget();
				}
			}
		}

		private async UniTask ProcessMessage()
		{
			//Cleanup any pending message
			Cleanup();

			m_CancelToken = new CancellationTokenSource();

			switch (m_Data.RosterChangedType)
			{
				case ChatCellRosterData.RosterChangeType.Join:
					await HandleJoinMessage().AttachExternalCancellation(m_CancelToken.Token);
					break;

				case ChatCellRosterData.RosterChangeType.Leave:
					await HandleLeaveMessage().AttachExternalCancellation(m_CancelToken.Token);
					break;

				case ChatCellRosterData.RosterChangeType.AuthChange:
					await HandleAuthChangeMessage().AttachExternalCancellation(m_CancelToken.Token);
					break;
			}
		}

		private async UniTask HandleJoinMessage()
		{
			CancellationToken token = m_CancelToken.Token;
			// A non-null admin means the member was added by someone rather than joining alone.
			if (m_Data.AdminWhoAddedTheUser != null)
			{
				// Checks if the event is about the current user joining the group.
				if (m_Data.Member.IsPlayer)
				{
					// If userId is the same as the added user, show that they joined the group.
					if (m_Data.AdminWhoAddedTheUser.UserId == Services.User.UserID)
					{
						m_Text.text = Localisation.GetText("Chat_YouJoinedGroup");
						return;
					}

					// If the added user was someone else, show the text that says who you were added to the group by.
					Localisation.RemoveReplacement("<USERNAME>");
					string name = await m_Data.AdminWhoAddedTheUser.GetUserName();
					if (token.IsCancellationRequested)
						return;
					m_Text.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_YouAddedToGroup"),
						new KeyValuePair<string, string>("<USERNAME>", name)));
				}
				else
				{
					// User added someone to the group
					string name = await m_Data.Member.GetUserName();
					if (token.IsCancellationRequested)
						return;
					string adminName = await m_Data.AdminWhoAddedTheUser.GetUserName();
					if (token.IsCancellationRequested)
						return;
					Localisation.RemoveReplacement("<USERNAME>");
					Localisation.RemoveReplacement("<USERNAME_ADDED>");

					m_Text.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_UserAddedToGroup"),
						new Dictionary<string, string>
						{
							{ "<USERNAME_ADDED>", name },
							{ "<USERNAME>", adminName }
						}));
				}
			}
			else
			{
				string name = await m_Data.Member.GetUserName();
				if (token.IsCancellationRequested)
					return;
				Localisation.RemoveReplacement("<USERNAME>");

				m_Text.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_UserJoinedGroup"), 
					new KeyValuePair<string, string>("<USERNAME>", name)));
			}
		}

		private async UniTask HandleLeaveMessage()
		{
			CancellationToken token = m_CancelToken.Token;
			// Leave normally uses the user id they have stored in their tuple
			// so there will be no username to use, instead leave them with default text
			if(!m_Data.Member.HasUserName)
				m_Text.SetProcessedText("...");

			string name = await m_Data.Member.GetUserName();
			if (token.IsCancellationRequested)
				return;
			Localisation.RemoveReplacement("<USERNAME>");
			
			m_Text.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_UserLeftGroup"), 
				new KeyValuePair<string, string>("<USERNAME>", name)));
		}

		private async UniTask HandleAuthChangeMessage()
		{
			CancellationToken token = m_CancelToken.Token;
			// When a user gets set to admin.
			if (m_Data.From == global::LibChat.API.AuthLevel.AUTH_USER && m_Data.To == global::LibChat.API.AuthLevel.AUTH_ADMIN)
			{
				// If the change is on the current user.
				if (m_Data.Member.UserId == Services.User.UserID)
				{
					m_Text.SetProcessedText(Localisation.GetText("Chat_AuthChangeYou"));
				}
				else
				{
					string name = await m_Data.Member.GetUserName();
					if (token.IsCancellationRequested)
						return;
					Localisation.RemoveReplacement("<USERNAME>");
					
					m_Text.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_AuthChangeUser"), 
						new KeyValuePair<string, string>("<USERNAME>", name)));
				}
			}
		}

		/// <summary>
		/// This can be called repeatedly, because the source is set to null after disposal.
		/// </summary>
		protected override void Cleanup()
		{
			m_CancelToken?.Cancel();
			m_CancelToken?.Dispose();
			m_CancelToken = null;
		}
	}
}

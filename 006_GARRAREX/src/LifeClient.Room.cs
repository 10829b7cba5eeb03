using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Chat;

public partial class LifeClient
{
	/// <summary>The reactions the room chat offers ("crx" from the server); null until they come.</summary>
	public LifeChatReactions ChatReactions { get; private set; }

	/// <summary>Tells the server the player is leaving the room (before travelling on).</summary>
	public LifeLeaveEvent LeaveEvent { get; } = new LifeLeaveEvent();

	private void OnChatReactions(Dictionary<string, object> lJsonData)
	{
		ChatReactions?.Destroy();
		ChatReactions = new LifeChatReactions(lJsonData);
	}

	/// <summary>
	/// The player's leaving of the room, sent to the server ("me"/"le") so the others see him go
	/// at once; offline there is nobody to tell.
	/// </summary>
	public class LifeLeaveEvent
	{
		public async UniTask TriggerSendAsync()
		{
			LifeClient client = Services.LifeClient;
			if (client == null || !client.IsOnline || client.SmartFoxWrapper.CurrentRoom == null)
			{
				return;
			}
			client.SmartFoxWrapper.SendXt("me", "le", new Hashtable());
			// The message goes out with the connection's next send; the caller leaves after it.
			await UniTask.Yield();
		}
	}
}

using System.Collections;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;

namespace Smartfox.Networking.Components
{
	public partial class ClientProxyComponent : NetActorComponent
	{
		/// <summary>
		/// Sends an event for this component's actor to the server (extension "me", command "pe"):
		/// the request it answers ("r"), the actor ("a") and the message's values ("m").
		/// </summary>
		private void PostEvent(int requestId, ProtocolMessage message)
		{
			var data = new Hashtable
			{
				{ "r", requestId },
				{ "a", ParentActor != null ? ParentActor.ID : null },
				{ "m", message.ToArray() }
			};
			GARRAREX.Services.SmartFoxWrapper.SendXt("me", "pe", data);
		}
	}
}

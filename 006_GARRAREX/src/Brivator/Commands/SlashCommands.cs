using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Brivator.Commands
{
	/// <summary>
	/// Chat lines that are commands: "/name rest" runs the command of that name (from the
	/// configuration's "SlashCommands": name → {"action", "params"}) as an action of the player's
	/// avatar, sent like the avatar's other actions, with "text" set to the rest of the line.
	/// Anything else is a chat line.
	/// </summary>
	public static class SlashCommands
	{
		private static readonly Dictionary<string, (string lAction, Dictionary<string, object> lParams)> s_Commands = new Dictionary<string, (string, Dictionary<string, object>)>();

		public static void LoadCommandList()
		{
			s_Commands.Clear();
			if (!Services.Configuration.GetValue("SlashCommands", out Dictionary<string, object> commands) || commands == null)
				return;

			foreach (var command in commands)
			{
				if (command.Value is Dictionary<string, object> definition && definition.GetValidEntry("action", out string action))
				{
					definition.GetValidEntry("params", out Dictionary<string, object> parameters);
					s_Commands[command.Key.ToLowerInvariant()] = (action, parameters);
				}
			}
		}

		/// <summary>True when the line was a known command (it is then not sent as chat).</summary>
		public static bool HandleTextBasedActions(ref string lMessage)
		{
			if (string.IsNullOrEmpty(lMessage) || lMessage[0] != '/')
				return false;

			string line = lMessage.Substring(1).Trim();
			int space = line.IndexOf(' ');
			string name = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			if (!s_Commands.TryGetValue(name, out var command))
				return false;

			var parameters = command.lParams != null ? new Dictionary<string, object>(command.lParams) : new Dictionary<string, object>();
			parameters["text"] = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
			var action = new LifeAction { m_Action = command.lAction, m_Params = parameters };
			action.ForceUid();
			Services.LifeClient.PostQueueAction(new[] { action });
			return true;
		}
	}
}

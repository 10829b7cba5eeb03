using System.Collections.Generic;
using System.Text.Json.Nodes;
using SmartFoxClientAPI;
using Tests.Travel006;

namespace Tests.Room006
{
	/// <summary>The room's script in the tests of this folder: the actions it sends, the player's answers it hears.</summary>
	static class Script
	{
		/// <summary>One action of a NetActor's component, as the script sends it.</summary>
		public static JsonObject Action(string component, string name, JsonObject parameters = null) =>
			new JsonObject { ["c"] = component, ["a"] = name, ["p"] = parameters ?? new JsonObject() };

		/// <summary>The parameters of the player's notification with that reference, as the room's other user hears it.</summary>
		public static Dictionary<string, object> Notified(SmartFoxClient other, List<Dictionary<string, object>> heard, string reference)
		{
			Dictionary<string, object> found = null;
			Sfs.PumpUntil(other, () =>
			{
				lock (heard)
				{
					foreach (Dictionary<string, object> h in heard)
					{
						if ((string)h["r"] == "pqa" && h["actions"] is IList<object> actions)
						{
							foreach (object a in actions)
							{
								if (a is Dictionary<string, object> action && action.TryGetValue("ref", out object r) && (string)r == reference)
								{
									found = (Dictionary<string, object>)action["p"];
								}
							}
						}
					}
				}
				return found != null;
			});
			return found;
		}

		/// <summary>The id the room gave the script's action (open_ui_panel unless named) that opened this panel, as the room's other user is sent it.</summary>
		public static int PanelActionId(SmartFoxClient other, List<Dictionary<string, object>> heard, string panel, string actionName = "open_ui_panel")
		{
			int id = -1;
			Sfs.PumpUntil(other, () =>
			{
				lock (heard)
				{
					foreach (Dictionary<string, object> h in heard)
					{
						if (h["r"] is "create_actors" or "data_actors" && h["actor_data"] is IList<object> actors)
						{
							foreach (Dictionary<string, object> actor in actors)
							{
								foreach (Dictionary<string, object> action in (IList<object>)actor["actions"])
								{
									if ((string)action["a"] == actionName && action["p"] is Dictionary<string, object> p && p.TryGetValue("panel", out object name) && (string)name == panel)
									{
										id = System.Convert.ToInt32(action["id"]);
									}
								}
							}
						}
					}
				}
				return id >= 0;
			});
			return id;
		}
	}
}

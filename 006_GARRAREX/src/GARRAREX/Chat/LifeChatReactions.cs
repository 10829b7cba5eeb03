using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Chat
{
	/// <summary>
	/// The reactions the room chat offers, as the server sends them:
	/// {"reactions": {id: {"img_path", "type"}}, "groups": {group: [id, …]}}. A chat line names
	/// its reaction group; a group the list lacks (or that is empty) offers no reactions.
	/// </summary>
	public class LifeChatReactions
	{
		private readonly Dictionary<string, ReactionData> m_Reactions = new Dictionary<string, ReactionData>();
		private readonly Dictionary<string, List<string>> m_Groups = new Dictionary<string, List<string>>();

		public LifeChatReactions(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			if (data.GetValidEntry("reactions", out Dictionary<string, object> reactions) && reactions != null)
			{
				foreach (KeyValuePair<string, object> entry in reactions)
				{
					m_Reactions[entry.Key] = new ReactionData(entry.Key, entry.Value as Dictionary<string, object>);
				}
			}
			if (data.GetValidEntry("groups", out Dictionary<string, object> groups) && groups != null)
			{
				foreach (KeyValuePair<string, object> entry in groups)
				{
					List<string> ids = new List<string>();
					if (entry.Value is IEnumerable<object> list)
					{
						foreach (object id in list)
						{
							if (id is string reactionId && m_Reactions.ContainsKey(reactionId))
							{
								ids.Add(reactionId);
							}
						}
					}
					m_Groups[entry.Key] = ids;
				}
			}
		}

		public ReactionData GetReaction(string id)
		{
			return id != null && m_Reactions.TryGetValue(id, out ReactionData reaction) ? reaction : null;
		}

		public bool HasReactions(string group)
		{
			return group != null && m_Groups.TryGetValue(group, out List<string> ids) && ids.Count > 0;
		}

		/// <summary>Frees the reactions' images (a new list replaces this one).</summary>
		public void Destroy()
		{
			foreach (ReactionData reaction in m_Reactions.Values)
			{
				reaction.Destroy();
			}
		}
	}
}

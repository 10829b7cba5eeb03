using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Chat
{
	/// <summary>
	/// The reactions on one chat line ({"reactions": {id: {count, reacted, users}}}), one Reaction
	/// per id.
	/// </summary>
	public class ChatReaction
	{
		private readonly List<Reaction> m_Reactions = new List<Reaction>();

		public IReadOnlyList<Reaction> Reactions => m_Reactions;

		public int Count => m_Reactions.Count;

		/// <summary>True when the player has reacted to the line.</summary>
		public bool UserReacted => m_Reactions.Exists(r => r.UserReacted);

		public ChatReaction(Dictionary<string, object> data)
		{
			if (data == null || !data.GetValidEntry("reactions", out Dictionary<string, object> reactions) || reactions == null)
			{
				return;
			}

			foreach (KeyValuePair<string, object> entry in reactions)
			{
				if (entry.Value is Dictionary<string, object> reactionData)
				{
					Reaction reaction = new Reaction(entry.Key, reactionData);
					if (reaction.UserCount > 0)
					{
						m_Reactions.Add(reaction);
					}
				}
			}
		}

		public Reaction Get(string id)
		{
			return m_Reactions.Find(r => r.ID == id);
		}
	}
}

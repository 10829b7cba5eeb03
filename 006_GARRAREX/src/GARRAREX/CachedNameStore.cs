using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>The names of the people met this session by their Souqa id, so that a name is asked of the server once.</summary>
	[ServiceImplementation]
	public class CachedNameStore
	{
		readonly Dictionary<string, (string Nickname, string Processed)> m_Names = new Dictionary<string, (string, string)>();

		public void Store(string souqaId, string nickname, string processedNickname)
		{
			m_Names[souqaId] = (nickname, processedNickname ?? nickname);
		}

		public bool TryGet(string souqaId, out string nickname, out string processedNickname)
		{
			bool found = souqaId != null && m_Names.TryGetValue(souqaId, out var names);
			nickname = found ? m_Names[souqaId].Nickname : null;
			processedNickname = found ? m_Names[souqaId].Processed : null;
			return found;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The client's own chat filter (used when the server's filter is off or cannot answer): each
	/// word of the list (the text asset "Configs/ProfanityList", one word a line) is masked with
	/// asterisks wherever it stands as a whole word, whatever its case. With addMods the common
	/// letter swaps (4 or @ for a, 3 for e, 1 or ! for i, 0 for o, 5 or $ for s, 7 for t) are
	/// read as the letters they stand for, so "b4d" is masked as "bad" is.
	/// </summary>
	public static class ProfanityFilter
	{
		private const string LIST_PATH = "Configs/ProfanityList";

		private static HashSet<string> s_Words;

		private static HashSet<string> Words
		{
			get
			{
				if (s_Words == null)
				{
					s_Words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					TextAsset asset = Resources.Load<TextAsset>(LIST_PATH);
					if (asset != null && !string.IsNullOrEmpty(asset.text))
					{
						foreach (string line in asset.text.Split('\n'))
						{
							string word = line.Trim();
							if (word.Length > 0)
								s_Words.Add(word);
						}
					}
				}
				return s_Words;
			}
		}

		public static string Censor(string text, bool addMods = true)
		{
			if (string.IsNullOrEmpty(text) || Words.Count == 0)
				return text;

			StringBuilder result = new StringBuilder(text);
			int start = -1;
			for (int i = 0; i <= text.Length; i++)
			{
				bool inWord = i < text.Length && IsWordChar(text[i], addMods);
				if (inWord && start < 0)
				{
					start = i;
				}
				else if (!inWord && start >= 0)
				{
					string word = addMods ? Unmod(text.Substring(start, i - start)) : text.Substring(start, i - start);
					if (Words.Contains(word))
					{
						for (int j = start; j < i; j++)
							result[j] = '*';
					}
					start = -1;
				}
			}
			return result.ToString();
		}

		private static bool IsWordChar(char c, bool addMods)
		{
			return char.IsLetterOrDigit(c) || (addMods && (c == '@' || c == '!' || c == '$'));
		}

		private static string Unmod(string word)
		{
			char[] chars = word.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				switch (chars[i])
				{
					case '4':
					case '@':
						chars[i] = 'a';
						break;
					case '3':
						chars[i] = 'e';
						break;
					case '1':
					case '!':
						chars[i] = 'i';
						break;
					case '0':
						chars[i] = 'o';
						break;
					case '5':
					case '$':
						chars[i] = 's';
						break;
					case '7':
						chars[i] = 't';
						break;
				}
			}
			return new string(chars);
		}
	}
}

using System;

namespace RTLSupport
{
	/// <summary>
	/// Finds rich-text tags ("&lt;b&gt;", "&lt;color=#fff&gt;", "&lt;/b&gt;") in a text, so that text
	/// fixers can step over them and close the ones a cut leaves open.
	/// </summary>
	public static class RichTextFixer
	{
		public enum eTagType
		{
			/// <summary>No tag before the end of the range.</summary>
			NONE,
			/// <summary>A '&lt;' with no '&gt;' after it: plain text to the end of the range.</summary>
			UNTAGGED,
			OPENING,
			CLOSING,
		}

		public struct Tag
		{
			public int Start;
			public int End;
			public eTagType Type;
			/// <summary>The hash of the tag's lower-case name (see GetTagHash).</summary>
			public int HashCode;
			public string Name;

			public string GetClosingTag()
			{
				return "</" + Name + ">";
			}
		}

		private static readonly int[] s_UnityTextSupportedTags =
		{
			GetTagHash("b"),
			GetTagHash("i"),
			GetTagHash("size"),
			GetTagHash("color"),
			GetTagHash("material"),
		};

		/// <summary>
		/// A stable hash of a tag name, ignoring case.
		/// </summary>
		public static int GetTagHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ char.ToLowerInvariant(c)) * 16777619;
				}

				return hash;
			}
		}

		/// <summary>
		/// True for the tags Unity's Text draws as formatting (b, i, size, color, material).
		/// </summary>
		public static bool IsUnityTextSupportedTag(int hashCode)
		{
			return Array.IndexOf(s_UnityTextSupportedTags, hashCode) >= 0;
		}

		/// <summary>
		/// The first tag in text from index from, before index to.
		/// </summary>
		public static void FindTag(string text, int from, out Tag tag, int to)
		{
			FindTag(index => text[index], Math.Min(to, text.Length), from, out tag);
		}

		public static void FindTag(FastStringBuilder text, int from, out int start, out int end, out eTagType type, out int hashCode, int to)
		{
			FindTag(index => text[index], Math.Min(to, text.Length), from, out Tag tag);
			start = tag.Start;
			end = tag.End;
			type = tag.Type;
			hashCode = tag.HashCode;
		}

		private static void FindTag(Func<int, char> charAt, int to, int from, out Tag tag)
		{
			tag = new Tag { Start = -1, End = -1, Type = eTagType.NONE };

			int start = -1;
			for (int i = Math.Max(0, from); i < to; i++)
			{
				if (charAt(i) == '<')
				{
					start = i;
					break;
				}
			}

			if (start < 0)
			{
				return;
			}

			int end = -1;
			for (int i = start + 1; i < to; i++)
			{
				if (charAt(i) == '>')
				{
					end = i;
					break;
				}
			}

			tag.Start = start;
			if (end < 0)
			{
				tag.End = to - 1;
				tag.Type = eTagType.UNTAGGED;
				return;
			}

			tag.End = end;
			int nameStart = start + 1;
			tag.Type = eTagType.OPENING;
			if (nameStart < end && charAt(nameStart) == '/')
			{
				tag.Type = eTagType.CLOSING;
				nameStart++;
			}

			int nameEnd = nameStart;
			while (nameEnd < end && charAt(nameEnd) != '=' && charAt(nameEnd) != ' ')
			{
				nameEnd++;
			}

			char[] name = new char[nameEnd - nameStart];
			for (int i = 0; i < name.Length; i++)
			{
				name[i] = charAt(nameStart + i);
			}

			tag.Name = new string(name);
			tag.HashCode = GetTagHash(tag.Name);
		}
	}
}

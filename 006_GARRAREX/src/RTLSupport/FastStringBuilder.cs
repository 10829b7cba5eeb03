using System.Text;

namespace RTLSupport
{
	/// <summary>
	/// A reusable character buffer that the rich-text and wrap fixers read by index without making
	/// strings.
	/// </summary>
	public class FastStringBuilder
	{
		private char[] m_Chars;
		private int m_Length;

		public FastStringBuilder(int capacity)
		{
			m_Chars = new char[capacity > 0 ? capacity : 16];
		}

		public int Length => m_Length;

		public char this[int index] => m_Chars[index];

		public void Clear()
		{
			m_Length = 0;
		}

		public void SetValue(StringBuilder value)
		{
			m_Length = 0;
			EnsureCapacity(value.Length);
			value.CopyTo(0, m_Chars, 0, value.Length);
			m_Length = value.Length;
		}

		public void SetValue(string value)
		{
			m_Length = 0;
			EnsureCapacity(value.Length);
			value.CopyTo(0, m_Chars, 0, value.Length);
			m_Length = value.Length;
		}

		public void Append(char c)
		{
			EnsureCapacity(m_Length + 1);
			m_Chars[m_Length++] = c;
		}

		/// <summary>
		/// Puts the characters into builder in place of what it held.
		/// </summary>
		public void CopyTo(StringBuilder builder)
		{
			builder.Clear();
			builder.Append(m_Chars, 0, m_Length);
		}

		/// <summary>
		/// Reverses count characters from start, in place.
		/// </summary>
		public void Reverse(int start, int count)
		{
			System.Array.Reverse(m_Chars, start, count);
		}

		public override string ToString()
		{
			return new string(m_Chars, 0, m_Length);
		}

		private void EnsureCapacity(int capacity)
		{
			if (capacity <= m_Chars.Length)
			{
				return;
			}

			char[] chars = new char[System.Math.Max(capacity, m_Chars.Length * 2)];
			System.Array.Copy(m_Chars, chars, m_Length);
			m_Chars = chars;
		}
	}
}

using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Cysharp.Text;
using GARRAREX.Tech.Utils;
using UnityEngine;

namespace GARRAREX.Utils.Unicode
{
	public static class UnicodeUtils
	{
		private static readonly StringBuilder m_StringBuilder = new StringBuilder();			
		private static readonly StringBuilder m_UTF8StringBuilder = new StringBuilder();			
		/// <summary>
		/// Six bytes is the longest form GetByteCount yields; GetUTF8Bytes returns this same array
		/// each call, so the next call overwrites it.
		/// </summary>
		private static readonly byte[] m_UTF8Buffer = new byte[6];

		/// <summary>
		/// Example: D83D and DE00 give 0x3D × 1024 + 0x200 + 0x10000 = 0x1F600; the inputs are not
		/// checked to be a high and a low surrogate.
		/// </summary>
		public static int SurrogatePairToInt(char high, char low)
		{
			return ((high - 0xD800) * (1 << 10)) + (low - 0xDC00) + (1 << 16);
		}
		
		/// <summary>
		/// Inverse for values from 0x10000 up: 0x1F600 - 0x10000 = 0xF600, and 0xF600 / 1024 = 0x3D
		/// gives high 0xD83D while 0xF600 % 1024 = 0x200 gives low 0xDE00.
		/// </summary>
		public static (char, char) IntToSurrogatePair(int value)
		{
			value -= 1 << 16;
			int high = 0xD800 + value / (1 << 10);
			int low = 0xDC00 +  value % (1 << 10);
			
			return ((char)high, (char)low);
		}

		public static string IntToSurrogatePairString(int value)
		{
			var pair = IntToSurrogatePair(value);
			return ZString.Format("{0}{1}", pair.Item1, pair.Item2);
		}
		
		public static string EscapeAllCharToUTF16(string text, bool escapeWhiteSpaces = false)
		{
			m_StringBuilder.Clear();
			
			for(int i = 0; i < text.Length; i++)
			{
				// A character outside the basic plane is written as its two surrogate halves.
				int value = text[i];
				
				if(escapeWhiteSpaces)
				{
					if(value == 32 || value == 10 || value == 13)
					{
						m_StringBuilder.Append(text[i]);
						continue;
					}
				}
				
				m_StringBuilder.Append(ZString.Format("\\u{0:X4}", value));
			}

			return m_StringBuilder.ToString();
		}

		public static string EscapeSurrogatePairToUTF16(string text)
		{
			m_StringBuilder.Length = 0;

			foreach(char ch in text)
			{
				if(char.IsSurrogate(ch))
				{
					m_StringBuilder.Append(ZString.Format("\\u{0:X4}", Convert.ToInt32(ch)));
				}
				else
				{
					m_StringBuilder.Append(ch);
				}
			}

			return m_StringBuilder.ToString();
		}

		public static string UnescapeUTF16(string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				return text;
			}
			
			m_StringBuilder.Length = 0;
			m_StringBuilder.Append(text);

			int totalRemoved = 0;
			var matchCollection = m_RegexEscapedUTF16.Matches(text);

			for(int i = 0, n = matchCollection.Count; i < n; ++i)
			{
				var match = matchCollection[i];

				if(match.Success)
				{
					int code = int.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);
					
					int index = match.Index - totalRemoved;
					char ch = (char)code;

					m_StringBuilder.Remove(index, match.Length);
					m_StringBuilder.Insert(index, ch);

					totalRemoved += (match.Length - 1);
				}
			}

			return m_StringBuilder.ToString();
		}

		/// <summary>
		/// A valid pair becomes the \xHH escapes of its UTF-8 bytes, four for U+1F600, and i skips
		/// the low half; a surrogate that is not part of a pair is dropped.
		/// </summary>
		public static string EscapeSurrogatePairToUTF8(string text)
		{
			m_StringBuilder.Length = 0;

			for(int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				
				if(Char.IsSurrogate(ch))
				{
					if(i < text.Length - 1 && Char.IsSurrogatePair(ch, text[i + 1]))
					{
						string utf8Escaped = GetUTF8EscapedString(ch, text[i + 1]);
						m_StringBuilder.Append(utf8Escaped);
						i++;
					}
				}
				else
				{
					m_StringBuilder.Append(ch);
				}
			}
			
			return m_StringBuilder.ToString();
		}

		/// <summary>
		/// Consecutive four-character \xHH matches feed the validator until it completes or the
		/// last match is reached. The run's escape text is then removed and, if valid, replaced by
		/// one char, or by a surrogate pair above 65535. For "a\xC3\xA9b" the run ends at the match
		/// at 5, toRemoveIndex = 5 + 4 - 8 - 0 = 1, eight characters give way to one, and
		/// totalRemoved becomes 7.
		/// </summary>
		public static string UnescapeUTF8(string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				return text;
			}
			
			m_StringBuilder.Length = 0;
			m_StringBuilder.Append(text);

			UnicodeUtils.UTF8Validator validator = GetUTF8Validator();
			validator.Reset();

			int? startIndex = null;
			int totalRemoved = 0;
			int toRemove = 0;
			
			var matchCollection = m_RegexEscapedUTF8.Matches(text);

			for(int i = 0, n = matchCollection.Count; i < n; ++i)
			{
				var match = matchCollection[i];

				if(match.Success)
				{
					// A gap between matches ends the pending run, whose escapes are removed with
					// nothing inserted.
					if(startIndex.HasValue && startIndex.Value + 4 != match.Index)
					{
						m_StringBuilder.Remove(startIndex.Value + 4 - toRemove - totalRemoved, toRemove);
						
						totalRemoved += toRemove;
						
						validator.Reset();
						startIndex = null;
						toRemove = 0;
					}

					startIndex = match.Index;
					
					int code = int.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);
					validator.Feed(code);

					toRemove += 4;

					if(validator.Completed || i >= n - 1)
					{
						int toRemoveIndex = startIndex.Value + 4 - toRemove - totalRemoved;

						// An invalid run, such as a lone \x80, is removed without replacement.
						m_StringBuilder.Remove(toRemoveIndex, toRemove);

						if(validator.IsValid)
						{
							if(validator.Value > 65535)
							{
								string surrogatePair = IntToSurrogatePairString(validator.Value);
								m_StringBuilder.Insert(toRemoveIndex, surrogatePair);
								
								// Inserted text offsets the removal: -2 for a pair and -1 for a
								// char, before toRemove is added.
								totalRemoved -= 2;
							}
							else
							{
								char ch = (char)validator.Value;
								m_StringBuilder.Insert(toRemoveIndex, ch);
								
								totalRemoved -= 1;
							}
						}
						
						totalRemoved += toRemove;

						validator.Reset();
						startIndex = null;
						toRemove = 0;
					}
				}
			}
			
			return m_StringBuilder.ToString();
		}

		public static string GetUTF8EscapedString(char high, char low)
		{
			return GetUTF8EscapedString(SurrogatePairToInt(high, low));
		}

		/// <summary>
		/// Stops at the first zero byte, which GetUTF8Bytes writes after shorter encodings, so
		/// value 0 yields an empty string.
		/// </summary>
		public static string GetUTF8EscapedString(int value)
		{
			byte[] bytes = GetUTF8Bytes(value);

			m_UTF8StringBuilder.Clear();
			
			for(int i = 0; i < bytes.Length; i++)
			{
				if(bytes[i] == 0)
				{
					break;
				}
				
				m_UTF8StringBuilder.Append(ZString.Format("\\x{0:X2}", bytes[i]));
			}
			
			return m_UTF8StringBuilder.ToString();
		}

		/// <summary>
		/// Continuation positions are filled from the last toward index 1, each starting at 0x80
		/// with the next six bits of value, read upward from bit 0. The leading byte then takes 7 -
		/// n bits after its prefix, or 7 bits for one byte. For 0x1F600, GetByteCount gives 4:
		/// position 4 holds the 0 terminator, 3 to 1 are continuation bytes, and 0 starts from 0xF0
		/// with 3 bits.
		/// </summary>
		public static byte[] GetUTF8Bytes(int value)
		{
			int GetByteCount(int v)
			{
				if(v <= 127)
				{
					return 1; // 0xxxxxxx
				}
				if(v <= 2047)
				{
					return 2; // 110xxxxx  10xxxxxx
				}
				if(v <= 65535)
				{
					return 3; // 1110xxxx  10xxxxxx  10xxxxxx
				}
				if(v <= 2097151)
				{
					return 4; // 11110xxx  10xxxxxx  10xxxxxx  10xxxxxx
				}
				if(v <= 67108863)
				{
					return 5; // 111110xx  10xxxxxx  10xxxxxx  10xxxxxx  10xxxxxx
				}
				
				return 6; // 1111110x  10xxxxxx ... 10xxxxxx
			}
			
			int GetLeadingByte(int bCount)
			{
				switch (bCount)
				{
					case 2:  return 0xC0; // 110xxxxx
					case 3:  return 0xE0; // 1110xxxx
					case 4:  return 0xF0; // 11110xxx
					case 5:  return 0xF8; // 111110xx
					case 6:  return 0xFC; // 1111110x
				}
				
				return 0;
			}

			int totalBits = GetByteCount(value);
			int index = 0;

			int offset = 0;
			int toCopy = 6;
			int tempValue = 0;
			
			for(int i = 5; i > 0; i--)
			{
				if(i > totalBits - 1)
				{
					m_UTF8Buffer[totalBits] = 0;
					continue;
				}
				
				tempValue = 1 << 7;
					
				offset = 0;

				while(offset < toCopy)
				{
					tempValue = tempValue.SetBit(offset, value.IsBit1(index));
					
					offset++;
					index++;
				}
				
				m_UTF8Buffer[i] = (byte)tempValue;
			}
			
			tempValue = GetLeadingByte(totalBits);

			offset = 0;
			toCopy = totalBits == 1 ? 7 : 7 - totalBits;

			while(offset < toCopy)
			{
				tempValue = tempValue.SetBit(offset, value.IsBit1(index));
				offset++;
				index++;
			}
			
			m_UTF8Buffer[0] = (byte)tempValue;
			
			return m_UTF8Buffer;
		}

		private static UnicodeUtils.UTF8Validator GetUTF8Validator()
		{
			if(m_UTF8Validator == null)
			{
				m_UTF8Validator = new UnicodeUtils.UTF8Validator();
			}
			
			return m_UTF8Validator;
		}

		private static UnicodeUtils.UTF8Validator m_UTF8Validator = null;
		
		private static Regex m_RegexEscapedUTF16 = new Regex(@"\\u([0-9a-fA-F]{4})");
		private static Regex m_RegexEscapedUTF8 = new Regex(@"\\x([0-9a-fA-F]{2})");
		
		/// <summary>
		/// Decodes one UTF-8 sequence byte by byte. The first byte fixes the expected length, and
		/// Completed turns true when the sequence ends or a byte is rejected; IsValid is true only
		/// in the first case. State carries over between Feed calls until Reset.
		/// </summary>
		public class UTF8Validator
		{
			private int m_Value = 0;
			private int m_ByteCount = 0;
			private int m_ExpectedByteCount = 0;
			private bool m_IsValid = false;
			private bool m_Completed = false;
			
			public int Value => m_Value;
			public bool IsValid => m_IsValid;
			public bool Completed => m_Completed;
			
			public void Feed(int value)
			{
				m_ByteCount++;
				
				if(m_ByteCount == 1)
				{
					m_ExpectedByteCount = GetExpectedByteCount(value);
					
					if(m_ExpectedByteCount == 0)
					{
						m_Completed = true;
						return;
					}

					// A single byte keeps 7 payload bits, and a leading byte of an n-byte sequence
					// keeps 7 - n, such as 3 for 11110xxx.
					FeedBites(value, m_ExpectedByteCount == 1 ? 7 : 7 - m_ExpectedByteCount);
				}
				else
				{
					// A continuation byte must have bit 7 set and bit 6 clear (0x80–0xBF);
					// anything else ends the sequence as invalid.
					if(!value.IsBit1(7) || value.IsBit1(6))
					{
						m_Completed = true;
						return;
					}
					
					FeedBites(value, 6);
				}

				if(m_ExpectedByteCount == m_ByteCount)
				{
					m_Completed = true;
					m_IsValid = true;
				}

				void FeedBites(int bits, int maxOffset)
				{
					while(maxOffset > 0)
					{
						maxOffset--;
						m_Value <<= 1;
						m_Value = m_Value.SetBit(0, bits.IsBit1(maxOffset));
					}
				}
			}
			
			public void Reset()
			{
				m_Value = 0;
				m_ByteCount = 0;
				m_ExpectedByteCount = 0;
				m_IsValid = false;
				m_Completed = false;
			}
			
			/// <summary>
			/// 0xFE–0xFF and 0x80–0xBF cannot start a sequence and return 0, which Feed treats as
			/// an immediate invalid completion.
			/// </summary>
			private static int GetExpectedByteCount(int value)
			{
				    if(value >= 254)
					    return 0;

				    if (value >= 252)
					    return 6; // 1111110x  10xxxxxx ... 10xxxxxx

				    if(value >= 248)
					    return 5; // 111110xx  10xxxxxx  10xxxxxx  10xxxxxx  10xxxxxx
				    
				    if(value >= 240)
					    return 4; // 11110xxx  10xxxxxx  10xxxxxx  10xxxxxx

				    if(value >= 224)
					    return 3; // 1110xxxx  10xxxxxx  10xxxxxx

				    if(value >= 192)
					    return 2; // 110xxxxx  10xxxxxx

				    if(value >= 128)
					    return 0; // 10xxxxxx - not UTF8 leading byte
				    
				    return 1;
			}
		}
	}
}

/*
 * Filters characters typed into a text input against named character policies and rejects any
 * character that a switched-on policy disallows. Awake hooks the validator to one input component:
 * the code-point callback of an LKWDTMPInputField if one is found, or else the char callback of a
 * Unity InputField. Single UTF-16 units from either path end in ValidateChar, which checks the
 * symbol policy, then the emoji glyph policy, then each custom policy id in list order, and stops
 * at the first rejection. Policies live in one static dictionary that every instance shares, and
 * InitializePolicies can replace it wholesale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Unicode;
using UnityEngine.Serialization;
using Cysharp.Text;

namespace GARRAREX.UI.Components
{
	public class InputValidator : MonoBehaviour
	{
		/// <summary>
		/// Returned in place of a rejected character by both callbacks; on the code-point path it
		/// comes back as 0.
		/// </summary>
		const char Invalid_Char = '\0';
		
		/// <summary>
		/// Keys of the two built-in policies, which ValidateChar looks up when m_DisallowSymbols or
		/// m_DisallowEmojiGlyphs is set.
		/// </summary>
		const string SymbolPolicyId = "symbols";
		const string EmojiGlyphPolicyId = "emoji_glyphs";

		// https://github.com/unicode-org/cldr/blob/release-44/common/validity/localesList-restrictedToSpecificLocales.xml#L1
		static readonly Dictionary<string, Policy> m_Policies = new Dictionary<string, Policy>
		{
			{
				SymbolPolicyId,
				new Policy(
					false, 
					"¬`!\"£$%^&*()_-+={[}]:;@'‘~#<,>.?/€¦|¿×÷¥Πϖπ",
					null
				)
			},
			{
				// https://www.unicode.org/Public/15.1.0/emoji/emoji-test.txt
				EmojiGlyphPolicyId,
				new Policy(
					false, 
					"©®‼⁉™ℹ↔↕↖↗↘↙↩↪⌚⌛⌨⏏⏩⏪⏫⏬⏭⏮⏯⏰⏱⏲⏳⏸⏹⏺Ⓜ▪▫▶◀◻◼◽◾☀☁☂☃☄☎☑☔☕☘☝☠☢☣☦☪☮☯☸☹☺♀♂♈♉♊♋♌♍♎♏♐♑♒♓♟♠♣♥♦♨♻♾♿⚒⚓⚔⚕⚖⚗⚙⚛⚜⚠⚡⚪⚫⚰⚱⚽⚾⛄⛅⛈⛎⛏⛑⛓⛔⛩⛪⛰⛱⛲⛳⛴⛵⛷⛸⛹⛺⛽✂✅✈✉✊✋✌✍✏✒✔✖✝✡✨✳✴❄❇❌❎❓❔❕❗❣❤➕➖➗➡➰➿⤴⤵⬅⬆⬇⬛⬜⭐⭕〰〽㊗㊙\uFE0F",
					null
				)
			}
		};

		/// <summary>
		/// One character rule. Characters and Ranges together form a set, and Allow decides whether
		/// that set lists the only permitted characters (true) or the forbidden ones (false). Both
		/// built-ins use false, so anything in their strings is rejected.
		/// </summary>
		struct Policy
		{
			public bool	Allow {get; private set;}
			public string Characters {get; private set;}
			public List<UnicodeRange> Ranges {get; private set;}

			/// <summary>
			/// A character passes when its membership matches Allow: with Allow false, a character
			/// outside the set gives Contains false == false, so it is allowed.
			/// </summary>
			public bool Allows(char c)
			{
				return Contains(c) == Allow;
			}

			public bool Allows(int value)
			{
				return Contains(value) == Allow;
			}
			
			public bool Allows(char high, char low)
			{
				// Combines the surrogate pair into one code point so the range check sees the
				// whole character.
				return Allows(UnicodeUtils.SurrogatePairToInt(high, low));
			}

			bool Contains(char c)
			{
				if (!string.IsNullOrEmpty(Characters) && Characters.Contains(c))
				{
					return true;
				}

				return Contains((int)c);
			}

			/// <summary>
			/// Values above 0xFFFF cannot be a single char, so they skip the string and are checked
			/// only against Ranges; a null or empty Characters likewise leaves only the ranges.
			/// </summary>
			bool Contains(int value)
			{
				if (value <= 0xFFFF && !string.IsNullOrEmpty(Characters))
				{
					if (Characters.Contains((char)value))
					{
						return true;
					}
				}

				return RangeContains(value);
			}

			bool RangeContains(int value)
			{
				if (Ranges != null)
				{
					for (int i = 0; i < Ranges.Count; i++)
					{
						if (Ranges[i].Contains(value)) return true;
					}
				}

				return false;
			}
			
			public Policy(bool allow, string characters, List<UnicodeRange> ranges)
			{
				Allow = allow;
				Characters = characters;
				Ranges = ranges;
			}

			/// <summary>
			/// Builds a policy from config keys: 'allow' (default false), 'chars', and 'ranges', a
			/// comma-separated list of hex values or start-end pairs. For example "41-5A, 61" gives
			/// ranges 0x41 to 0x5A and 0x61 to 0x61. Any key that GetValidEntry does not report
			/// leaves that member at its default, so a missing 'chars' leaves Characters null.
			/// </summary>
			public static Policy FromDictionary(IDictionary<string, object> policies)
			{
				var r = new Policy();

				if (policies.GetValidEntry("allow", out bool allow, false))
				{
					r.Allow = allow;
				}

				if (policies.GetValidEntry("chars", out string chars))
				{
					r.Characters = chars;
				}

				if (policies.GetValidEntry("ranges", out string range))
				{
					r.Ranges = new List<UnicodeRange>();

					string[] rangeToParse = range.Split(',');

					for (int i = 0; i < rangeToParse.Length; i++)
					{
						try
						{
							string[] parts = rangeToParse[i].Split('-');
							int start = int.Parse(parts[0].Trim(), System.Globalization.NumberStyles.HexNumber | System.Globalization.NumberStyles.AllowLeadingWhite);
							int end = (parts.Length > 1) ? int.Parse(parts[1].Trim(), System.Globalization.NumberStyles.HexNumber | System.Globalization.NumberStyles.AllowLeadingWhite) : start;

							r.Ranges.Add(new UnicodeRange(start, end));
						}
						catch(System.Exception e)
						{
							// A bad item is logged and skipped; the remaining items still load.
							LogService.LogError(ZString.Format("InputValidator: Failed to parse policy range ({0}) - {1}", rangeToParse[i], e.Message));
						}
					}
				}

				return r;
			}
		}

		/// <summary>
		/// One shared instance reused by every popup coroutine instead of allocating a new one per
		/// rejection.
		/// </summary>
		static readonly WaitForEndOfFrame m_WaitForEndOfFrame = new WaitForEndOfFrame();

		[FormerlySerializedAs("m_UseDisallowedList")]
		[SerializeField]
		bool m_DisallowSymbols = false;

		[FormerlySerializedAs("m_UseRestrictedEntriesBlacklist")]
		[SerializeField]
		bool m_DisallowEmojiGlyphs = false;

		[SerializeField]
		[Tooltip("Removes all surrogate chars. Note that this will disallow all emojis as well")]
		bool m_DisallowSurrogateChar = true;

		/// <summary>
		/// Ids looked up in m_Policies, and ids that are not present are skipped. These are the
		/// only policies applied to code points above 0xFFFF.
		/// </summary>
		[SerializeField]
		[Tooltip("Define custom policies defined on restricted entries")]
		List<string> m_CustomPolicyId = new List<string>();

		InputField m_Input;
		Coroutine m_InvalidCharPopupCR;

		[SerializeField]
		LKWDTMPInputField m_InputField;

		/// <summary>
		/// Replaces all policies, built-ins included, with those in the dictionary; a null or empty
		/// dictionary leaves the current set as it is. After a replacement, the symbol and emoji
		/// switches only take effect if the config supplies the keys 'symbols' and 'emoji_glyphs'.
		/// Entries with an empty key, or with a value that is not a string-keyed dictionary, are
		/// skipped.
		/// </summary>
		public static void InitializePolicies(IDictionary<string, object> dictionary)
		{
			if (dictionary == null || dictionary.Count < 1) return;
			
			m_Policies.Clear();
			foreach (var kv in dictionary)
			{
				if (string.IsNullOrEmpty(kv.Key) || !(kv.Value is IDictionary<string, object> d))
				{
					continue;
				}
				
				m_Policies.Add(kv.Key, Policy.FromDictionary(d));
			}
		}
		
		void Awake()
		{
			if (m_InputField == null) {

				m_InputField = GetComponent<LKWDTMPInputField>();
			}

			// The LKWDTMPInputField path returns early, so an InputField on the same object is
			// never hooked.
			if(m_InputField != null) {

				m_InputField.onValidateUnicodeInput += OnValidateUnicodeText;
				return;
			}

			if (m_Input == null)
			{
				m_Input = GetComponent<InputField>();
			}

			if (m_Input != null)
			{
				m_Input.onValidateInput += OnValidateText;
			}
			else
			{
				LogService.LogWarning($"InputValidator in {gameObject.name} cannot find InputField nor EmojiInputField!");
			}
		}

		/// <summary>
		/// One switch drives both the emoji glyph policy and the surrogate block; symbol filtering
		/// is not affected.
		/// </summary>
		public void AllowEmojis(bool allow)
		{
			m_DisallowEmojiGlyphs = !allow;
			m_DisallowSurrogateChar = !allow;
		}

		/// <summary>
		/// Receives whole code points. BMP values go through ValidateChar, and a rejected one comes
		/// back as 0. Values beyond 0x10FFFF are dropped without a popup. Supplementary values such
		/// as 0x1F600 are dropped with a popup while m_DisallowSurrogateChar is set; otherwise only
		/// the custom policies are consulted, not the symbol or emoji glyph ones.
		/// </summary>
		int OnValidateUnicodeText(string input, int charIndex, int addedChar) 
		{
			if (addedChar <= 0xFFFF)
			{
				return ValidateChar((char)addedChar);
			}
			
			if (addedChar > 0x10FFFF)
			{
				return 0;
			}

			if (m_DisallowSurrogateChar)
			{
				ShowInvalidCharacterPopup();
				return 0;
			}

			foreach (var policyId in m_CustomPolicyId)
			{
				if (m_Policies.TryGetValue(policyId, out var policy) && !policy.Allows(addedChar))
				{
					return 0;
				}
			}

			return addedChar;
		}


		/// <summary>
		/// Receives single UTF-16 units, so an emoji arrives as two surrogate halves. While the
		/// flag is set, each half is rejected with a popup; otherwise it goes to ValidateChar like
		/// any other char.
		/// </summary>
		char OnValidateText(string input, int charIndex, char addedChar)
		{
			if (m_DisallowSurrogateChar && char.IsSurrogate(addedChar))
			{
				ShowInvalidCharacterPopup();
				return Invalid_Char;
			}

			return ValidateChar(addedChar);
		}

		char ValidateChar(char addedChar)
		{
			if (m_DisallowSymbols && m_Policies.TryGetValue(SymbolPolicyId, out var policy) && !policy.Allows(addedChar))
			{
				return Invalid_Char;
			}

			if (m_DisallowEmojiGlyphs && m_Policies.TryGetValue(EmojiGlyphPolicyId, out policy) && !policy.Allows(addedChar))
			{
				return Invalid_Char;
			}

			foreach (var policyId in m_CustomPolicyId)
			{
				if (m_Policies.TryGetValue(policyId, out policy) && !policy.Allows(addedChar))
				{
					return Invalid_Char;
				}
			}

			return addedChar;
		}

		/// <summary>
		/// The handle check means several rejections in one frame start only one coroutine.
		/// </summary>
		void ShowInvalidCharacterPopup()
		{
			if (m_InvalidCharPopupCR == null)
			{
				m_InvalidCharPopupCR = StartCoroutine(DisplayCharacterPopup());
			}
		}

		IEnumerator DisplayCharacterPopup()
		{
			// This delay is here to give eveything an update to process removing additional characters in custom functions
			// This will stop the popup appearing when all textboxes are validated at the end of onEndEdit
			yield return m_WaitForEndOfFrame;
			// Clearing the handle lets the next rejection start a new coroutine.
			m_InvalidCharPopupCR = null;
		}
	}
}

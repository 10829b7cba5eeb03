using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Emoji
{
	/// <summary>
	/// An InputField that can refuse emoji: with m_AllowEmojiInput off, characters outside the
	/// basic plane (surrogates) and emoji presentation selectors are dropped as they are typed; with
	/// it on, EmojiLimit (when above 0) caps how many emoji the text may hold.
	/// </summary>
	public class EmojiInputField : InputField
	{
		private const char VariationSelector = '\uFE0F';
		private const char ZeroWidthJoiner = '\u200D';

		[SerializeField] protected bool m_AllowEmojiInput = true;
		[SerializeField] private int m_EmojiLimit = 0;
		[SerializeField] private bool m_SubmitOnlyOnEnter = false;

		/// <summary>
		/// Most emoji the text may hold; 0 or less for no limit.
		/// </summary>
		public int EmojiLimit
		{
			get => m_EmojiLimit;
			set => m_EmojiLimit = value;
		}

		/// <summary>
		/// Editing ends with a submit only when Enter is pressed, not when the field loses focus.
		/// </summary>
		public bool SubmitOnlyOnEnter
		{
			get => m_SubmitOnlyOnEnter;
			set => m_SubmitOnlyOnEnter = value;
		}

		public bool EmojiSupported => m_AllowEmojiInput;

		public bool AllowEmojiInput
		{
			get => m_AllowEmojiInput;
			set => m_AllowEmojiInput = value;
		}

		protected override void Awake()
		{
			base.Awake();

			// A validator set elsewhere (such as InputValidator) keeps its place.
			if (onValidateInput == null)
			{
				onValidateInput = ValidateEmojiInput;
			}
		}

		private char ValidateEmojiInput(string currentText, int charIndex, char addedChar)
		{
			bool isEmojiPart = char.IsSurrogate(addedChar) || addedChar == VariationSelector || addedChar == ZeroWidthJoiner;
			if (!isEmojiPart)
			{
				return addedChar;
			}

			if (!m_AllowEmojiInput)
			{
				return '\0';
			}

			// A high surrogate starts a new emoji; the rest of its sequence follows it freely.
			if (m_EmojiLimit > 0 && char.IsHighSurrogate(addedChar) && CountEmoji(currentText) >= m_EmojiLimit)
			{
				return '\0';
			}

			return addedChar;
		}

		private static int CountEmoji(string text)
		{
			int count = 0;
			if (string.IsNullOrEmpty(text))
			{
				return count;
			}

			for (int i = 0; i < text.Length; i++)
			{
				// A joiner glues the next emoji to this one, so the pair counts once.
				if (char.IsHighSurrogate(text[i]) && (i == 0 || text[i - 1] != ZeroWidthJoiner))
				{
					count++;
				}
			}

			return count;
		}
	}
}

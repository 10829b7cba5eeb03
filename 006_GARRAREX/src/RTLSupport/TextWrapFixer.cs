using System;
using System.Collections.Generic;
using System.Text;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using UnityEngine;

namespace RTLSupport
{
	/// <summary>
	/// Wraps right-to-left text. Such text is held reversed (its reading start at the end of the
	/// string) so that a left-to-right renderer shows it right; wrapping it as it is would put the
	/// end of the sentence on the first line. The fixer breaks each paragraph into lines from the
	/// end of the string, so the first line holds the words read first, and joins the lines with
	/// line breaks. Emoji placeholders move with their characters.
	/// </summary>
	public static class TextWrapFixer
	{
		private const char Ellipsis = '\u2026';

		/// <summary>
		/// For Unity's Text: lines measured with the generation settings. With singleLineEllipsis
		/// only the first line is kept, an ellipsis marking the cut (capped at ellipsisCharLimit
		/// characters when that is above 0). The settings come back as given.
		/// </summary>
		public static string Fix(TextGenerationSettings settings, float width, string text, List<EmojiReplacement> replacements,
			bool singleLineEllipsis, int ellipsisCharLimit, out TextGenerationSettings generationSettings)
		{
			generationSettings = settings;
			TextGenerator generator = new TextGenerator();
			return Fix(text, width, line => generator.GetPreferredWidth(line, settings), replacements, singleLineEllipsis, ellipsisCharLimit);
		}

		/// <summary>
		/// For a text mesh: lines measured with the component's own font settings.
		/// </summary>
		public static string Fix(GARRAREXTextMeshProUGUI textComponent, Vector2 extent, string text, List<EmojiReplacement> replacements, bool richText)
		{
			return Fix(text, extent.x, line => textComponent.GetPreferredValues(line).x, replacements, false, 0);
		}

		private static string Fix(string text, float width, Func<string, float> measure, List<EmojiReplacement> replacements,
			bool singleLineEllipsis, int ellipsisCharLimit)
		{
			if (string.IsNullOrEmpty(text) || width <= 0f)
			{
				return text;
			}

			// Each output character's index in the input, so emoji placeholders can follow.
			List<int> sourceIndex = new List<int>(text.Length + 8);
			StringBuilder output = new StringBuilder(text.Length + 8);

			int paragraphStart = 0;
			bool cut = false;
			while (paragraphStart <= text.Length && !cut)
			{
				int paragraphEnd = text.IndexOf('\n', paragraphStart);
				if (paragraphEnd < 0)
				{
					paragraphEnd = text.Length;
				}

				List<(int start, int end)> lines = BreakParagraph(text, paragraphStart, paragraphEnd, width, measure);
				foreach ((int start, int end) line in lines)
				{
					if (output.Length > 0)
					{
						if (singleLineEllipsis)
						{
							cut = true;
							break;
						}

						output.Append('\n');
						sourceIndex.Add(-1);
					}

					for (int i = line.start; i < line.end; i++)
					{
						output.Append(text[i]);
						sourceIndex.Add(i);
					}
				}

				paragraphStart = paragraphEnd + 1;
			}

			if (singleLineEllipsis)
			{
				if (ellipsisCharLimit > 0 && output.Length > ellipsisCharLimit)
				{
					// The reading start is at the end, so the cut drops the string's start.
					int drop = output.Length - ellipsisCharLimit;
					output.Remove(0, drop);
					sourceIndex.RemoveRange(0, drop);
					cut = true;
				}

				if (cut)
				{
					output.Insert(0, Ellipsis);
					sourceIndex.Insert(0, -1);
				}
			}

			MoveReplacements(replacements, sourceIndex);
			return output.ToString();
		}

		/// <summary>
		/// The lines of one paragraph in reading order, each as a range of the text. Lines are
		/// filled from the end of the range and break at spaces; a word wider than the line is
		/// broken where it no longer fits.
		/// </summary>
		private static List<(int start, int end)> BreakParagraph(string text, int start, int end, float width, Func<string, float> measure)
		{
			List<(int start, int end)> lines = new List<(int start, int end)>();
			int lineEnd = end;
			while (lineEnd > start)
			{
				if (measure(text.Substring(start, lineEnd - start)) <= width)
				{
					lines.Add((start, lineEnd));
					break;
				}

				int lineStart = lineEnd;
				int lastBreak = -1;
				while (lineStart > start && measure(text.Substring(lineStart - 1, lineEnd - lineStart + 1)) <= width)
				{
					lineStart--;
					if (text[lineStart] == ' ')
					{
						lastBreak = lineStart;
					}
				}

				if (lineStart == lineEnd)
				{
					// Not even one character fits: it gets a line of its own.
					lineStart = lineEnd - 1;
				}
				else if (lineStart > start && lastBreak > lineStart && text[lineStart - 1] != ' ')
				{
					// Break at the space nearest the cut rather than inside a word.
					lineStart = lastBreak + 1;
				}

				lines.Add((lineStart, lineEnd));
				lineEnd = lineStart;
				while (lineEnd > start && text[lineEnd - 1] == ' ')
				{
					lineEnd--;
				}
			}

			if (lines.Count == 0)
			{
				lines.Add((start, start));
			}

			return lines;
		}

		private static void MoveReplacements(List<EmojiReplacement> replacements, List<int> sourceIndex)
		{
			if (replacements == null || replacements.Count == 0)
			{
				return;
			}

			Dictionary<int, int> newIndex = new Dictionary<int, int>(sourceIndex.Count);
			for (int i = 0; i < sourceIndex.Count; i++)
			{
				if (sourceIndex[i] >= 0)
				{
					newIndex[sourceIndex[i]] = i;
				}
			}

			for (int i = 0; i < replacements.Count; i++)
			{
				EmojiReplacement replacement = replacements[i];
				// A placeholder cut off by the ellipsis is no longer drawn.
				replacement.Invalid |= !newIndex.TryGetValue(replacement.Position, out int position);
				replacement.Position = position;
				replacements[i] = replacement;
			}
		}
	}
}

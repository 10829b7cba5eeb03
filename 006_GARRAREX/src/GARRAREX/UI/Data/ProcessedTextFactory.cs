using System.Collections.Generic;
using System.Text;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Framework;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Data
{
    /// <summary>
    /// One StringBuilder and one replacement list are shared by all calls, so calls must not
    /// overlap across threads.
    /// </summary>
    public static class ProcessedTextFactory
    {
        private static readonly StringBuilder m_StringBuilder = new StringBuilder();

        private static readonly List<EmojiReplacement> m_EmojiReplacements =
            new List<EmojiReplacement>();

        public static ProcessedText GetProcessedTextWithReplacements(string text,
            KeyValuePair<string, string> replacement, bool richText = false)
        {
            // no RTL checking right now as we need to get the actual processed text after replacements have occurred
            // If we do them before, the replacked text can be out of place in terms of position within the string. e.g. for RTL.
            // If we do them after, the replacements wouldn't have been processed for emojis yet; emojis which could be inside the replacement string. 

            text = text.Replace(replacement.Key, replacement.Value);
            return new ProcessedText { Text = text, IsRTL = false };
        }

        public static ProcessedText GetProcessedTextWithReplacements(LocalisationKey localisationKey,
             KeyValuePair<string, string> replacement, bool richText = false)
        {
            // no RTL checking right now as we need to get the actual processed text after replacements have occurred
            // If we do them before, the replacked text can be out of place in terms of position within the string. e.g. for RTL.
            // If we do them after, the replacements wouldn't have been processed for emojis yet; emojis which could be inside the replacement string. 

            return GetProcessedTextWithReplacements(localisationKey.Localise(), replacement, richText);;
        }

        public static ProcessedText GetProcessedTextWithReplacements(string text,
            Dictionary<string, string> replacements, bool richText = false)
        {
            // no RTL checking right now as we need to get the actual processed text after replacements have occurred
            // If we do them before, the replacked text can be out of place in terms of position within the string. e.g. for RTL.
            // If we do them after, the replacements wouldn't have been processed for emojis yet; emojis which could be inside the replacement string. 

            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                m_StringBuilder.Clear();
                m_StringBuilder.Append(text);
                // Replacements run in dictionary order on the text so far. A value that contains
                // another key can be replaced again, e.g. "{a}"→"{b}" then "{b}"→"x" gives "x".
                m_StringBuilder.Replace(replacement.Key, replacement.Value);
                text = m_StringBuilder.ToString();
            }

            return new ProcessedText { Text = text, IsRTL = false };
        }

        /// <summary>
        /// RTL conversion runs first, and emojis are then found in the converted string, the one
        /// that gets rendered.
        /// </summary>
        public static ProcessedText GetProcessedText(string input, bool checkRTL = true, bool richText = false)
        {
            var text = new ProcessedText() { Text = input, IsRTL = false };

            if (checkRTL)
            {
                text.IsRTL = Brivator.Localisation.IsRTLText(text.Text);
                if (text.IsRTL)
                {
                    // We need to make sure that if this is marked as rtl on the text field, the rtl processing is disabled. 
                    // Because it is being fixed here already. 
                    text.Text = Brivator.Localisation.GetRTLTextForRendering(text.Text, richText);
                }
            }

            var canCheckEmoji = false;

            // Without a UIManager service, emoji handling is skipped and the text is returned
            // without replacements.
            if (ServiceLocator.Instance.HasService<UIManager>())
            {
                canCheckEmoji = Services.UIManager.EmojiHandler.IsEnabled;
            }

            if (canCheckEmoji)
            {
                m_EmojiReplacements.Clear();
                Services.UIManager.EmojiHandler.InterpretEmojis(text.Text, m_EmojiReplacements);

                // With no emojis found, EmojiReplacements keeps its default value.
                if (m_EmojiReplacements.Count > 0)
                {
                    // The shared list is cleared on the next call, so the result must not hold it
                    // directly.
                    text.EmojiReplacements = m_EmojiReplacements.Clone();
                }
            }

            return text;
        }

    }
}

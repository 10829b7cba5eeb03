/*
 * Matches emoji char sequences against a tree of EmojiNode objects one char at a time, keeping the
 * deepest node that carries a key so the longest match wins. Call Reset before the first AddChar,
 * because the current node starts null and no char can match until it points at the root. AddChar
 * moves down the tree or, when enabled, skips joiner and variation-selector chars. After AddChar
 * returns false, GetReplacementKey gives the matched key and ValideNodeCharCount gives how many
 * chars it spans.
 */
using System;

namespace GARRAREX.UI.Emoji
{
    public class EmojiReplacementBuilder
    {
        private const char Joiner = '\u200D';
        private const char Validator = '\uFE0F';

        public bool IgnoreJoiner { get; set; }
        public bool IgnoreValidator { get; set; }

        private EmojiNode m_CurrentNode = null;
        private int m_CurrentCharCount = 0;
        private int m_IgnoredSpecialCharCount = 0;
        private EmojiNode m_ValidNode = null;
        private int m_ValidNodeCharCount = 0;
        private readonly EmojiNode m_RootNode;

        /// <summary>
        /// Counts skipped joiner and validator chars only while they directly follow the match. For
        /// example, a match after 1 char followed by an ignored joiner gives 1 + 1 = 2.
        /// </summary>
        public int ValideNodeCharCount => m_ValidNodeCharCount + m_IgnoredSpecialCharCount;

        public EmojiReplacementBuilder(EmojiNode rootNode)
        {
            m_RootNode = rootNode;
        }

        public bool AddChar(char c)
        {
            m_CurrentCharCount++;

            if (TryGetNextNode(Convert.ToInt32(c)))
            {
                m_IgnoredSpecialCharCount = 0;
                return true;
            }

            // A joiner or validator as the very first char is never skipped, so a sequence can't
            // start with one.
            if (m_CurrentCharCount > 1)
            {
                // Checks that no unmatched char lies between the last match and this char, so only
                // contiguous skipped chars are added to the replacement length.
                bool followsValidNode = ValideNodeCharCount == m_CurrentCharCount - 1;

                if (IgnoreJoiner && c == Joiner)
                {
                    if (followsValidNode)
                        m_IgnoredSpecialCharCount++;
                    return true;
                }

                if (IgnoreValidator && c == Validator)
                {
                    if (followsValidNode)
                        m_IgnoredSpecialCharCount++;
                    return true;
                }
            }

            // Undoes the increment so the rejected char isn't counted, and false tells the caller
            // the sequence has ended.
            m_CurrentCharCount--;
            return false;
        }

        public bool GetReplacementKey(out int key)
        {
            key = -1;

            if (m_ValidNode != null && m_ValidNode.EmojiKey >= 0)
            {
                key = m_ValidNode.EmojiKey;
                return true;
            }

            return false;
        }

        public void Reset()
        {
            m_CurrentNode = m_RootNode;
            m_ValidNode = null;
            m_CurrentCharCount = 0;
            m_ValidNodeCharCount = 0;
            m_IgnoredSpecialCharCount = 0;
        }

        private bool TryGetNextNode(int val)
        {
            if (m_CurrentNode == null)
            {
                return false;
            }
            var nextNode = m_CurrentNode.GetChildNode(val);
            if (nextNode != null)
            {
                m_CurrentNode = nextNode;
                // Nodes with key -1 are only prefixes, so they advance the walk but don't become
                // the match.
                if (m_CurrentNode.EmojiKey >= 0)
                {
                    m_ValidNode = m_CurrentNode;
                    m_ValidNodeCharCount = m_CurrentCharCount;
                }
            }

            return nextNode != null;
        }
    }
}

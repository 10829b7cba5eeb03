using System.Collections.Generic;

namespace GARRAREX.UI.Emoji
{
    /// <summary>
    /// Represents an Emoji node in the tree used to link char sequences to Emoji keys.
    /// </summary>
    public class EmojiNode
    {
        public int EmojiKey => m_EmojiKey;

        private readonly Dictionary<int, EmojiNode> m_ChildrenNodes = new Dictionary<int, EmojiNode>(0);
        /// <summary>
        /// -1 means no emoji ends at this node, so it only serves as a prefix on the way to deeper
        /// nodes.
        /// </summary>
        private int m_EmojiKey = -1;

        public EmojiNode(int emojiKey = -1)
        {
            m_EmojiKey = emojiKey;
        }

        /// <summary>
        /// Add a new EmojiNode to the children lists.
        /// </summary>
        public void AttachChildNode(int key, EmojiNode childNode)
        {
            // If the key is already used, the existing child stays and the new node is dropped, so
            // attached subtrees are never replaced.
            if (GetChildNode(key) == null)
            {
                m_ChildrenNodes.Add(key, childNode);
            }
        }

        public void SetEmojiKey(int key)
        {
            m_EmojiKey = key;
        }

        /// <summary>
        /// Returns a child node for a given key or null.
        /// </summary>
        public EmojiNode GetChildNode(int key)
        {
            if (m_ChildrenNodes.Count == 0)
            {
                return null;
            }

            if (!m_ChildrenNodes.TryGetValue(key, out EmojiNode returnNode))
            {
                return null;
            }

            return returnNode;
        }
    }
}

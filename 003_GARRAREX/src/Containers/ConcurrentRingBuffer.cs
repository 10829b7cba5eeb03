using System;

namespace GARRAREX.Containers
{
    /// <summary>
    /// A fixed-capacity FIFO ring that several threads may fill and drain. When full, Put either
    /// overwrites the oldest item (handing it to the discard callback) or refuses the new one.
    /// </summary>
    public class ConcurrentRingBuffer<T>
    {
        private readonly object m_Lock = new object();
        private readonly T[] m_Items;
        private readonly Action<T> m_OnDiscard;
        private readonly bool m_Overwrite;
        private int m_Head;
        private int m_Length;

        public ConcurrentRingBuffer(int lCapacity, Action<T> lOnDiscard = null, bool lOverwrite = true)
        {
            if (lCapacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(lCapacity));
            }
            m_Items = new T[lCapacity];
            m_OnDiscard = lOnDiscard;
            m_Overwrite = lOverwrite;
        }

        /// <summary>How many items the ring holds now.</summary>
        public int CurrentLength
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Length;
                }
            }
        }

        /// <summary>Adds the item; false when the ring is full and does not overwrite.</summary>
        public bool Put(T lItem)
        {
            T discarded = default;
            bool hasDiscarded = false;
            lock (m_Lock)
            {
                if (m_Length == m_Items.Length)
                {
                    if (!m_Overwrite)
                    {
                        return false;
                    }
                    discarded = m_Items[m_Head];
                    hasDiscarded = true;
                    m_Head = (m_Head + 1) % m_Items.Length;
                    m_Length--;
                }
                m_Items[(m_Head + m_Length) % m_Items.Length] = lItem;
                m_Length++;
            }
            if (hasDiscarded)
            {
                m_OnDiscard?.Invoke(discarded);
            }
            return true;
        }

        /// <summary>Removes and returns up to lCount of the oldest items, oldest first.</summary>
        public T[] Take(int lCount)
        {
            lock (m_Lock)
            {
                int count = Math.Max(0, Math.Min(lCount, m_Length));
                T[] result = new T[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = m_Items[m_Head];
                    m_Items[m_Head] = default;
                    m_Head = (m_Head + 1) % m_Items.Length;
                }
                m_Length -= count;
                return result;
            }
        }

        /// <summary>Empties the ring.</summary>
        public void Reset()
        {
            lock (m_Lock)
            {
                Array.Clear(m_Items, 0, m_Items.Length);
                m_Head = 0;
                m_Length = 0;
            }
        }
    }
}

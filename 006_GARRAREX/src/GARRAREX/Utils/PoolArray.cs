/*
 * Exposes the first Count items of a fixed backing array as a read-only list, so a reused buffer
 * can be handed out without copying. Writers fill Data directly, as PhysicsEx does with its
 * non-allocating physics queries, and then call SetUsedCount with the number of items written.
 * Reads, Contains, IndexOf, CopyTo and enumeration all stop at that count, while Add, Remove,
 * Insert, RemoveAt and the indexer setter throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;

namespace GARRAREX.Utils
{
    public class PoolArray<T> : IList<T>
    {
        private T[] data;
        private int usedCount = 0;

        public T[] Data => data;

        public int Count => usedCount;
        
        public bool IsReadOnly => true;

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= usedCount)
                {
                    throw new IndexOutOfRangeException(ZString.Format("Index {0} is out of range ", index) + ZString.Format("0 - {0}", usedCount - 1));
                }
                return data[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public PoolArray(T[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// For internal use. This method isn't checking indices.
        /// </summary>
        public void SetUsedCount(int count)
        {
            // A count above the backing length is clamped to that length, so a count of 300 on a
            // 256-slot array gives 256.
            if (count > data.Length)
            {
                count = data.Length;
            }

            usedCount = count;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            // Resets every slot of the backing array to its default value, including slots beyond
            // Count.
            Array.Clear(data, 0, data.Length);
            usedCount = 0;
        }

        public bool Contains(T item)
        {
            return Array.IndexOf(data, item, 0, usedCount) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Array.Copy(data, 0, array, arrayIndex, usedCount);
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public int IndexOf(T item)
        {
            return Array.IndexOf(data, item, 0, usedCount);
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public struct Enumerator : IEnumerator<T>
        {
            private readonly PoolArray<T> target;
            private int index;

            /// <summary>
            /// Indexes the backing array directly, so reading Current before the first MoveNext
            /// (index -1) throws IndexOutOfRangeException.
            /// </summary>
            public T Current => target.data[index];

            object IEnumerator.Current => Current;

            public Enumerator(PoolArray<T> target)
            {
                this.target = target;
                index = -1;
            }

            public bool MoveNext()
            {
                index++;
                // Compares against usedCount on each call, so changing the count during
                // enumeration moves the point where iteration ends.
                return index < target.usedCount;
            }

            public void Reset()
            {
                index = -1;
            }

            void IDisposable.Dispose()
            {
            }
        }
    }
}

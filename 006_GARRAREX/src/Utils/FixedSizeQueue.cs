/*
 * Wraps a Queue<T> so that it holds a capped number of items: enqueueing onto a full queue first
 * drops the oldest item. All other members pass straight through to the inner queue.
 */
using System.Collections.Generic;

namespace GARRAREX.Utils
{
    public class FixedSizeQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly int _maxSize;

        public FixedSizeQueue(int maxSize)
        {
            _maxSize = maxSize;
        }

        public void Enqueue(T item)
        {
            // Example: with a max of 3 holding a, b, c, enqueuing d first dequeues a, leaving b,
            // c, d.
            if (_queue.Count == _maxSize)
            {
                _queue.Dequeue();
            }

            _queue.Enqueue(item);
        }

        public T Dequeue()
        {
            return _queue.Dequeue();
        }

        public T Peek()
        {
            return _queue.Peek();
        }

        public bool Contains(T t)
        {
            return _queue.Contains(t);
        }

        public void Clear()
        {
            _queue.Clear();
        }

        public int Count => _queue.Count;
    }
}

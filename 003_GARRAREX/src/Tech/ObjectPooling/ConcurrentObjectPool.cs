/*
 * Backs the base pool with a thread-safe LIFO ConcurrentStack for idle objects and, when
 * trackActive is true, a ConcurrentDictionary of the objects handed out. Without tracking,
 * ActiveCount reads 0.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GARRAREX.Tech.ObjectPooling
{
    public class ConcurrentObjectPool<T> : BaseObjectPool<T>
    {
        private readonly ConcurrentStack<T> m_PooledObjects = new ConcurrentStack<T>();
        /// <summary>
        /// Stays null when trackActive is false; the byte value is only a placeholder, so the keys
        /// are what matter, and adding an object that is already tracked changes nothing.
        /// </summary>
        private readonly ConcurrentDictionary<T, byte> m_ActiveObjects;

        public override int InactiveCount => m_PooledObjects.Count;
        public override int ActiveCount => m_ActiveObjects?.Count ?? 0;

        public ConcurrentObjectPool(IPoolObjectHandler<T> handler, bool trackActive = true)
            : base(handler, trackActive)
        {
            if (trackActive)
            {
                m_ActiveObjects = new ConcurrentDictionary<T, byte>();
            }
        }

        protected override void PushInternal(T obj)
        {
            m_PooledObjects.Push(obj);
        }

        protected override bool TryPopInternal(out T obj)
        {
            return m_PooledObjects.TryPop(out obj);
        }

        protected override void AddActiveObject(T obj)
        {
            m_ActiveObjects?.TryAdd(obj, 0);
        }

        protected override void RemoveActiveObject(T obj)
        {
            m_ActiveObjects?.TryRemove(obj, out var _);
        }

        protected override void DisposeActiveObjects()
        {
            if (m_ActiveObjects == null)
            {
                return;
            }

            foreach (var pair in m_ActiveObjects)
            {
                m_Handler.Destroy(pair.Key);
            }

            // Clearing after the loop keeps a second Dispose, such as the finalizer's, from
            // destroying the same objects again.
            m_ActiveObjects.Clear();
        }
    }
}

/*
 * Backs the base pool with a Stack for idle objects, so the most recently pushed object is popped
 * first. When trackActive is true it also keeps a HashSet of the objects handed out. It uses no
 * locking.
 */
using System.Collections.Generic;

namespace GARRAREX.Tech.ObjectPooling
{
    public class ObjectPool<T> : BaseObjectPool<T>
    {
        private readonly Stack<T> m_PooledObjects = new Stack<T>();
        /// <summary>
        /// Null when trackActive is false, which turns active bookkeeping into no-ops and makes
        /// ActiveCount 0; because it is a set, tracking the same object twice counts it once.
        /// </summary>
        private readonly HashSet<T> m_ActiveObjects;

        public override int InactiveCount => m_PooledObjects.Count;
        public override int ActiveCount => m_ActiveObjects?.Count ?? 0;

        public ObjectPool(IPoolObjectHandler<T> handler, bool trackActive = true)
            : base(handler, trackActive)
        {
            if (trackActive)
            {
                m_ActiveObjects = new HashSet<T>();
            }
        }

        protected override void PushInternal(T obj)
        {
            m_PooledObjects.Push(obj);
        }

        protected override bool TryPopInternal(out T obj)
        {
            obj = default;
            // Checking Count first avoids the InvalidOperationException that Stack.Pop throws when
            // the stack is empty.
            if (m_PooledObjects.Count == 0)
            {
                return false;
            }

            obj = m_PooledObjects.Pop();
            return true;
        }

        protected override void AddActiveObject(T obj)
        {
            m_ActiveObjects?.Add(obj);
        }

        protected override void RemoveActiveObject(T obj)
        {
            m_ActiveObjects?.Remove(obj);
        }

        protected override void DisposeActiveObjects()
        {
            if (m_ActiveObjects == null)
            {
                return;
            }

            foreach (T activeObj in m_ActiveObjects)
            {
                m_Handler.Destroy(activeObj);
            }

            m_ActiveObjects.Clear();
        }
    }
}

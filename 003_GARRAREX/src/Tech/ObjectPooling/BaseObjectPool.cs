/*
 * Runs the shared pooling flow: Push, TryPop and PopOrCreate call the handler's callbacks, then
 * pass storage and active-object bookkeeping to abstract members that a subclass implements. An
 * object enters the active set when it is popped or created, and leaves it when it is pushed.
 * Dispose, which the finalizer also runs, destroys every idle object and then whatever the
 * subclass still tracks as active.
 */
using System;

namespace GARRAREX.Tech.ObjectPooling
{
    public abstract class BaseObjectPool<T> : IDisposable
    {
        public abstract int InactiveCount { get; }
        public abstract int ActiveCount { get; }

        protected abstract void PushInternal(T obj);
        protected abstract bool TryPopInternal(out T obj);
        protected abstract void AddActiveObject(T obj);
        protected abstract void RemoveActiveObject(T obj);
        protected abstract void DisposeActiveObjects();

        protected IPoolObjectHandler<T> m_Handler;

        public IPoolObjectHandler<T> Handler
        {
            get { return m_Handler; }
            set
            {
                // Null is rejected here, and the constructor also goes through this setter, so
                // every callback below can use m_Handler without a null check.
                m_Handler = value ??
                            throw new ArgumentException("PoolObjectHandler must not be null!");
            }
        }

        public BaseObjectPool(IPoolObjectHandler<T> handler, bool trackActive = true)
        {
            Handler = handler;
        }

        public void Push(T obj)
        {
            m_Handler.OnPush(obj);
            PushInternal(obj);
            RemoveActiveObject(obj);
        }

        public bool TryPop(out T obj)
        {
            obj = default;
            if (TryPopInternal(out obj))
            {
                m_Handler.OnPop(obj);
                // OnPop runs even when the stored value is null, but a null is never added to the
                // active set.
                if (obj != null)
                {
                    AddActiveObject(obj);
                }

                return true;
            }
                    
            return false;
        }
        
        public T PopOrCreate()
        {
            if (TryPopInternal(out T obj))
            {
                m_Handler.OnPop(obj);
            }
            else
            {
                // Only a stored object gets OnPop; a freshly created one skips it, and a null
                // result from Create is returned without being tracked.
                obj = m_Handler.Create();
            }

            if (obj != null)
            {
                AddActiveObject(obj);
            }

            return obj;
        }

        public void Dispose()
        {
            while (TryPopInternal(out T obj))
            {
                m_Handler.Destroy(obj);
            }
            
            DisposeActiveObjects();
        }

        public void TrackActiveObject(T obj)
        {
            if (obj != null)
            {
                AddActiveObject(obj);
            }
        }

        public void UntrackActiveObject(T obj)
        {
            if (obj != null)
            {
                RemoveActiveObject(obj);
            }
        }

        ~BaseObjectPool()
        {
            Dispose();
        }
    }
}

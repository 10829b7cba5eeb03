/*
 * Adapts four public delegate fields to the pool handler interface, so a pool can be configured
 * with lambdas; any unset delegate makes its callback a no-op.
 */
using System;

namespace GARRAREX.Tech.ObjectPooling
{
    public class PoolObjectHandler<T> : IPoolObjectHandler<T>
    {
        public Func<T> CreateEvent;
        public Action<T> OnPushEvent;
        public Action<T> OnPopEvent;
        public Action<T> DestroyEvent;

        public T Create()
        {
            if (CreateEvent == null)
            {
                // With no factory this returns default, which PopOrCreate then returns without
                // tracking.
                return default;
            }

            return CreateEvent();
        }

        public void OnPush(T obj)
        {
            OnPushEvent?.Invoke(obj);
        }

        public void OnPop(T obj)
        {
            OnPopEvent?.Invoke(obj);
        }

        public void Destroy(T obj)
        {
            DestroyEvent?.Invoke(obj);
        }
    }
}

/*
 * Keeps one ConcurrentObjectPool per element type in a concurrent dictionary keyed by Type, so
 * callers reach the right pool through generic methods. AddHandler must run for a type before
 * Push, TryPop or PopOrCreate of that type, and those throw InvalidOperationException if it has
 * not. Pools made here skip active tracking unless asked to track. Dispose, which the finalizer
 * also runs, disposes each stored pool.
 */
using System;
using Cysharp.Text;
using System.Collections.Concurrent;

namespace GARRAREX.Tech.ObjectPooling
{
    public class ConcurrentMultipleTypedObjectPool : IDisposable
    {
        /// <summary>
        /// Values are stored as object and cast back to ConcurrentObjectPool&lt;T&gt;, which holds
        /// because only AddHandler inserts them, each keyed by typeof(T).
        /// </summary>
        private ConcurrentDictionary<Type, object> m_ObjectPools = new ConcurrentDictionary<Type, object>();

        public void AddHandler<T>(IPoolObjectHandler<T> handler, bool trackActive = false, bool replaceIfExists = false)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            Type type = typeof(T);
            if (m_ObjectPools.ContainsKey(type))
            {
                // A second registration for the same type is ignored unless replaceIfExists is
                // set, and then only the handler is swapped while the pooled objects stay.
                if (replaceIfExists)
                {
                    ((ConcurrentObjectPool<T>)m_ObjectPools[type]).Handler = handler;
                }
            }
            else
            {
                var objectPool = new ConcurrentObjectPool<T>(handler, trackActive);
                m_ObjectPools.TryAdd(type, objectPool);
            }
        }
        
        public void Push<T>(T obj)
        {
            ConcurrentObjectPool<T> objectPool = GetObjectPool<T>();
            objectPool.Push(obj);
        }
        
        public bool TryPop<T>(out T obj)
        {
            ConcurrentObjectPool<T> objectPool = GetObjectPool<T>();
            return objectPool.TryPop(out obj);
        }

        public T PopOrCreate<T>()
        {
            ConcurrentObjectPool<T> objectPool = GetObjectPool<T>();
            return objectPool.PopOrCreate();
        }

        private ConcurrentObjectPool<T> GetObjectPool<T>()
        {
            var type = typeof(T);
            if (!m_ObjectPools.ContainsKey(type))
            {
                throw new InvalidOperationException(
                    ZString.Format("IPoolObjectHandler<{0}> not found! Please make sure it is added via MultipleTypedObjectPool.AddHandler() before accessing {1} type of object.",
                        type, type));
            }
                
            return (ConcurrentObjectPool<T>)m_ObjectPools[type];
        }

        public void Dispose()
        {
            foreach ((Type _, object objectPool) in m_ObjectPools)
            {
                if (objectPool is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }

        ~ConcurrentMultipleTypedObjectPool()
        {
            Dispose();
        }
    }
}

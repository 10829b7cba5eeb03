/*
 * Keeps one ObjectPool per element type in a plain dictionary keyed by Type, with no locking, so
 * callers reach the right pool through generic methods. AddHandler must run for a type before
 * Push, TryPop or PopOrCreate of that type, and those throw InvalidOperationException naming the
 * type if it has not. Pools made here track active objects by default. Dispose, which the
 * finalizer also runs, disposes each stored pool.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;

namespace GARRAREX.Tech.ObjectPooling
{
    public class MultipleTypedObjectPool : IDisposable
    {
        private Dictionary<Type, object> m_ObjectPools = new Dictionary<Type, object>();

        /// <summary>
        /// Registering a type again swaps the handler only when replaceIfExists is set and is
        /// otherwise ignored; either way, objects already pooled are kept.
        /// </summary>
        public void AddHandler<T>(IPoolObjectHandler<T> handler, bool trackActive = true, bool replaceIfExists = false)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            
            Type type = typeof(T);
            
            if (m_ObjectPools.ContainsKey(type))
            {
                if (replaceIfExists)
                {
                    ((ObjectPool<T>)m_ObjectPools[type]).Handler = handler;
                }
            }
            else
            {
                var objectPool = new ObjectPool<T>(handler, trackActive);
                m_ObjectPools.Add(type, objectPool);
            }
        }

        public void Push<T>(T obj)
        {
            ObjectPool<T> objectPool = GetObjectPool<T>();
            objectPool.Push(obj);
        }

        public bool TryPop<T>(out T obj)
        {
            ObjectPool<T> objectPool = GetObjectPool<T>();
            return objectPool.TryPop(out obj);
        }
        
        public T PopOrCreate<T>()
        {
            ObjectPool<T> objectPool = GetObjectPool<T>();
            return objectPool.PopOrCreate();
        }

        /// <summary>
        /// ContainsKey is checked first so that a missing type produces a descriptive exception
        /// instead of KeyNotFoundException.
        /// </summary>
        private ObjectPool<T> GetObjectPool<T>()
        {
            var type = typeof(T);
            if (!m_ObjectPools.ContainsKey(type))
            {
                throw new InvalidOperationException(
                    ZString.Format("IPoolObjectHandler<{0}> not found! Please make sure it is added via MultipleTypedObjectPool.AddHandler() before accessing {1} type of object.",
                        type, type));
            }
                
            return (ObjectPool<T>)m_ObjectPools[type];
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

        ~MultipleTypedObjectPool()
        {
            Dispose();
        }
    }
}

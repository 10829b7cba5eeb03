// Stand-in for the Unity engine's UnityEngine.Pool (object, list, set and dictionary pools) and UnityEngine.UIElements
// (the base element only; the game draws no UI Toolkit panels).
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        PooledObject<T> Get(out T v);
        void Release(T element);
        void Clear();
    }

    public partial struct PooledObject<T> : IDisposable where T : class
    {
        readonly T m_ToReturn;
        readonly IObjectPool<T> m_Pool;

        internal PooledObject(T value, IObjectPool<T> pool) { m_ToReturn = value; m_Pool = pool; }
        void IDisposable.Dispose() => m_Pool.Release(m_ToReturn);
    }

    public partial class ObjectPool<T> : IObjectPool<T>, IDisposable where T : class
    {
        readonly Stack<T> m_Stack = new Stack<T>();
        readonly Func<T> m_CreateFunc;
        readonly Action<T> m_ActionOnGet;
        readonly Action<T> m_ActionOnRelease;
        readonly Action<T> m_ActionOnDestroy;
        readonly int m_MaxSize;
        readonly bool m_CollectionCheck;

        /// <summary>
        /// maxSize is not checked and defaultCapacity is ignored; Unity throws ArgumentException
        /// for a maxSize of zero or less.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            m_CreateFunc = createFunc ?? throw new ArgumentNullException(nameof(createFunc));
            m_ActionOnGet = actionOnGet;
            m_ActionOnRelease = actionOnRelease;
            m_ActionOnDestroy = actionOnDestroy;
            m_MaxSize = maxSize;
            m_CollectionCheck = collectionCheck;
        }

        public int CountAll { get; private set; }
        public int CountActive => CountAll - CountInactive;
        public int CountInactive => m_Stack.Count;

        public T Get()
        {
            T element;
            if (m_Stack.Count == 0)
            {
                element = m_CreateFunc();
                CountAll++;
            }
            else element = m_Stack.Pop();
            m_ActionOnGet?.Invoke(element);
            return element;
        }

        public PooledObject<T> Get(out T v) => new PooledObject<T>(v = Get(), this);

        public void Release(T element)
        {
            if (m_CollectionCheck && m_Stack.Count > 0 && m_Stack.Contains(element))
            {
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            }
            m_ActionOnRelease?.Invoke(element);
            if (CountInactive < m_MaxSize) m_Stack.Push(element);
            else m_ActionOnDestroy?.Invoke(element);
        }

        public void Clear()
        {
            if (m_ActionOnDestroy != null)
            {
                foreach (T item in m_Stack) m_ActionOnDestroy(item);
            }
            m_Stack.Clear();
            CountAll = 0;
        }

        public void Dispose() => Clear();
    }

    public partial class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        internal static readonly ObjectPool<TCollection> s_Pool = new ObjectPool<TCollection>(() => new TCollection(), null, l => l.Clear());

        public static TCollection Get() => s_Pool.Get();
        public static PooledObject<TCollection> Get(out TCollection value) => s_Pool.Get(out value);
        public static void Release(TCollection toRelease) => s_Pool.Release(toRelease);
    }

    public partial class ListPool<T> : CollectionPool<List<T>, T> { }
    public partial class HashSetPool<T> : CollectionPool<HashSet<T>, T> { }
    public partial class DictionaryPool<TKey, TValue> : CollectionPool<Dictionary<TKey, TValue>, KeyValuePair<TKey, TValue>> { }

    public partial class GenericPool<T> where T : class, new()
    {
        internal static readonly ObjectPool<T> s_Pool = new ObjectPool<T>(() => new T());

        public static T Get() => s_Pool.Get();
        public static PooledObject<T> Get(out T value) => s_Pool.Get(out value);
        public static void Release(T toRelease) => s_Pool.Release(toRelease);
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>The base of UI Toolkit elements: a name, children and a parent.</summary>
    public partial class VisualElement
    {
        readonly List<VisualElement> m_Children = new List<VisualElement>();

        public string name { get; set; } = "";
        public VisualElement parent { get; private set; }
        public int childCount => m_Children.Count;
        public bool visible { get; set; } = true;
        public void Add(VisualElement child)
        {
            child.parent?.m_Children.Remove(child);
            child.parent = this;
            m_Children.Add(child);
        }
        public void Remove(VisualElement child)
        {
            if (m_Children.Remove(child)) child.parent = null;
        }
        /// <summary>
        /// Only empties the list: removed children keep this element as parent, whereas in Unity
        /// Clear detaches them so their parent becomes null.
        /// </summary>
        public void Clear() => m_Children.Clear();
        public IEnumerable<VisualElement> Children() => m_Children.ToArray();
    }
}

// Stand-in for the Unity engine: the set of live objects (those in a scene), kept for Find and the player loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every live object and, separately, the root objects of loaded scenes in two lists
    /// guarded by one lock; adding objects tags each with its scene handle and then tells the
    /// engine loop, outside the lock, that it became live. Roots are re-listed as parents change,
    /// and their order within a scene can be read and set. Queries work on array copies, so callers
    /// may change the world while they iterate.
    /// </summary>
    internal static class World
    {
        internal static readonly object Lock = new object();
        static readonly List<GameObject> s_Live = new List<GameObject>();
        static readonly List<GameObject> s_Roots = new List<GameObject>();

        internal static void AddLive(GameObject go, int sceneHandle)
        {
            lock (Lock)
            {
                go.m_SceneHandle = sceneHandle;
                s_Live.Add(go);
                if (go.transform.m_Parent == null) s_Roots.Add(go);
            }
            EngineLoop.OnGameObjectBecameLive(go);
        }

        /// <summary>Makes an asset hierarchy (a fresh copy) live in a scene.</summary>
        internal static void AddLiveHierarchy(GameObject root, int sceneHandle)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            lock (Lock)
            {
                foreach (GameObject go in all)
                {
                    go.m_SceneHandle = sceneHandle;
                    s_Live.Add(go);
                }
                if (root.transform.m_Parent == null) s_Roots.Add(root);
            }
            foreach (GameObject go in all) EngineLoop.OnGameObjectBecameLive(go);
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transform.m_Children) Collect(c.gameObject, list);
        }

        internal static void Remove(GameObject go)
        {
            lock (Lock)
            {
                s_Live.Remove(go);
                s_Roots.Remove(go);
            }
        }

        internal static void OnParentChanged(GameObject go)
        {
            if (!go.IsLive) return;
            lock (Lock)
            {
                bool isRoot = go.transform.m_Parent == null;
                bool listed = s_Roots.Contains(go);
                if (isRoot && !listed) s_Roots.Add(go);
                else if (!isRoot && listed) s_Roots.Remove(go);
            }
        }

        internal static void MoveToScene(GameObject go, int sceneHandle)
        {
            if (!go.IsLive) return;
            go.m_SceneHandle = sceneHandle;
            foreach (Transform c in go.transform.m_Children) MoveToScene(c.gameObject, sceneHandle);
        }

        internal static GameObject[] LiveObjects()
        {
            lock (Lock) return s_Live.ToArray();
        }

        internal static GameObject[] LiveRoots()
        {
            lock (Lock) return s_Roots.ToArray();
        }

        internal static GameObject[] RootsOf(int sceneHandle)
        {
            lock (Lock) return s_Roots.Where(g => g.m_SceneHandle == sceneHandle).ToArray();
        }

        internal static int RootIndex(GameObject go)
        {
            lock (Lock) return s_Roots.Where(g => g.m_SceneHandle == go.m_SceneHandle).ToList().IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            lock (Lock)
            {
                if (!s_Roots.Remove(go)) return;
                var same = s_Roots.Where(g => g.m_SceneHandle == go.m_SceneHandle).ToList();
                index = Mathf.Clamp(index, 0, same.Count);
                int at = index < same.Count ? s_Roots.IndexOf(same[index]) : (same.Count > 0 ? s_Roots.IndexOf(same[same.Count - 1]) + 1 : s_Roots.Count);
                s_Roots.Insert(at, go);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in LiveObjects())
                {
                    if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy)) yield return go;
                }
                yield break;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    yield return c;
                }
            }
            foreach (ScriptableObject so in ScriptableObject.Live())
            {
                if (type.IsInstanceOfType(so)) yield return so;
            }
        }

        internal static void Clear()
        {
            lock (Lock)
            {
                s_Live.Clear();
                s_Roots.Clear();
            }
        }
    }
}

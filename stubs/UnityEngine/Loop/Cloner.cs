// Stand-in for the Unity engine: Instantiate as the engine does it, a deep copy of the serialized state
// (references inside the copied hierarchy point at the copies; fields the engine does not serialize keep
// what the constructor gave them).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || !original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneHierarchy(srcRoot, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Transform st) CopyTransform(st, (Transform)pair.Value);
                else if (pair.Key is Component sc)
                {
                    CopyFields(sc, pair.Value, map, 0);
                    if (sc is Behaviour sb) ((Behaviour)pair.Value).m_Enabled = sb.m_Enabled;
                }
            }
            root.name = srcRoot.name + "(Clone)";

            Transform rt = root.transform;
            if (parent != null)
            {
                Vector3 lp = rt.m_LocalPosition;
                Quaternion lr = rt.m_LocalRotation;
                Vector3 ls = rt.m_LocalScale;
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (position.HasValue)
                {
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (worldStays)
                {
                    rt.m_Parent = null;
                    parent.m_Children.Remove(rt);
                    rt.SetParent(parent, true);
                }
                else
                {
                    rt.m_LocalPosition = lp;
                    rt.m_LocalRotation = lr;
                    rt.m_LocalScale = ls;
                }
            }
            else if (position.HasValue)
            {
                rt.m_LocalPosition = position.Value;
                rt.m_LocalRotation = rotation.Value;
            }
            if (rt is RectTransform rect) rect.ForceUpdateRectTransforms();

            int scene = parent != null && parent.gameObject.IsLive ? parent.gameObject.m_SceneHandle : SceneManagement.SceneManager.ActiveSceneHandleForNewObjects;
            if (parent != null && !parent.gameObject.IsLive)
            {
                // A copy under an asset stays an asset.
            }
            else
            {
                EngineLoop.BringToLife(root, scene);
            }
            return map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = GameObject.CreateAsset(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform t)
                {
                    if (t is RectTransform) dst.ReplaceTransformWithRect();
                    map[c] = dst.transform;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CloneHierarchy(child.gameObject, map);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyTransform(Transform src, Transform dst)
        {
            dst.m_LocalPosition = src.m_LocalPosition;
            dst.m_LocalRotation = src.m_LocalRotation;
            dst.m_LocalScale = src.m_LocalScale;
            if (src is RectTransform s && dst is RectTransform d)
            {
                d.CopyRect(s);
            }
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, copy } };
            CopyFields(original, copy, map, 0);
            if (copy is ScriptableObject so)
            {
                Messages.Call(so, "Awake");
                Messages.Call(so, "OnEnable");
            }
            return copy;
        }

        /// <summary>The fields the engine serializes: public or [SerializeField], not static, readonly, const or [NonSerialized].</summary>
        static FieldInfo[] SerializedFields(Type type) => s_Fields.GetOrAdd(type, t =>
        {
            var list = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour)
                 && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject); x = x.BaseType)
            {
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true);
                    if (!serialized) continue;
                    list.Add(f);
                }
            }
            return list.ToArray();
        });

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (!Serializable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Nested arrays or lists, such as a List<int[]> or an int[][], count as serializable
            // here and are copied element by element. Unity does not serialize them, so in Unity
            // such a field would keep what the constructor gave it.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return true;
            // Interface and abstract field types are skipped here even under [SerializeReference],
            // where Unity copies the referenced object. A [SerializeReference] field of a concrete
            // class is copied as a separate value each time it occurs, while Unity keeps such
            // references shared within the object.
            if (t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null array, list or [Serializable] class value stays null in the copy. Outside
                // [SerializeReference], Unity's serializer gives such a field an empty array or
                // list, or a new default instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) return value;
            if (depth > 10) return null;
            if (t.IsArray)
            {
                var src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object item in src) dst.Add(CopyValue(item, map, depth + 1));
                return dst;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return value;
            object copy;
            try
            {
                copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
            }
            catch (Exception)
            {
                return value;
            }
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}

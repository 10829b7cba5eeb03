// Stand-in for the Unity engine (UnityEngine.CoreModule): how Resources finds a ScriptableObject asset that the
// program ships as data (a `.asset` file holding JSON: "m_Script", the type's full name, and its serialized
// fields), a prefab shipped as its hierarchy (a `.prefab` file holding JSON: "name", "components" by full type
// name, "children", "active"), and the blank prefab for an untyped load whose name is the name of a component type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Type> s_ComponentsByName = new Dictionary<string, Type>();

        /// <summary>A `.asset` file: the ScriptableObject its "m_Script" names, with the file's fields.</summary>
        static Object LoadAssetFile(string file, string name)
        {
            string json = File.ReadAllText(file);
            string typeName = JsonUtility.FromJson<AssetHeader>(json).m_Script;
            Type type = TypeNamed(typeName);
            if (type == null) throw new InvalidOperationException("Resources: no type " + typeName + " for " + file);
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(json, so);
            so.name = name;
            return so;
        }

        /// <summary>A `.prefab` file: its objects, each with its components (serialized fields blank) and children.</summary>
        static GameObject LoadPrefabFile(string file, string name)
        {
            GameObject root = PrefabNode(System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(file)), null);
            root.name = name;
            return root;
        }

        static GameObject PrefabNode(System.Text.Json.Nodes.JsonNode node, Transform parent)
        {
            GameObject go = GameObject.CreateAsset((string)node["name"] ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (node["active"] is System.Text.Json.Nodes.JsonNode active && !(bool)active) go.SetActive(false);
            var added = new List<Component>();
            var fields = new List<string>();
            foreach (System.Text.Json.Nodes.JsonNode component in node["components"]?.AsArray() ?? new System.Text.Json.Nodes.JsonArray())
            {
                // A component is its type's full name, or {"type": name, "fields": {serialized field values}}.
                string typeName = component is System.Text.Json.Nodes.JsonObject o ? (string)o["type"] : (string)component;
                Type type = TypeNamed(typeName);
                if (type == null) throw new InvalidOperationException("Resources: no type " + typeName + " in a prefab");
                added.Add(go.GetComponent(type) ?? go.AddComponent(type));
                fields.Add(component is System.Text.Json.Nodes.JsonObject f ? f["fields"]?.ToJsonString() : null);
            }
            foreach (System.Text.Json.Nodes.JsonNode child in node["children"]?.AsArray() ?? new System.Text.Json.Nodes.JsonArray())
            {
                PrefabNode(child, go.transform);
            }
            for (int i = 0; i < added.Count; i++)
            {
                JsonUtility.FromJsonOverwrite(fields[i], added[i]);
                if (fields[i] != null) LinkNamed(added[i], System.Text.Json.Nodes.JsonNode.Parse(fields[i]), added[i].transform);
                LinkFields(added[i]);
                Placeholder.Fill(added[i]);
            }
            return go;
        }

        /// <summary>
        /// A serialized field that the file leaves empty takes the object below of the field's name without m_ (as the
        /// placeholder names it; for an engine component, else one of that name and type made before it elsewhere in the file), a list of components those of that object's children; an event's listener set in the file by type and method name takes the nearest such
        /// component at or above.
        /// </summary>
        static void LinkFields(Component component)
        {
            const System.Reflection.BindingFlags Declared = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            for (Type x = component.GetType(); x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component); x = x.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in x.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                    object value = f.GetValue(component);
                    if (value == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        // The engine never leaves a serialized list null.
                        value = Activator.CreateInstance(f.FieldType);
                        f.SetValue(component, value);
                    }
                    if (value is Events.UnityEventBase e)
                    {
                        foreach (Events.PersistentCall call in e.m_PersistentCalls.m_Calls)
                        {
                            if (call.m_Target != null || string.IsNullOrEmpty(call.m_TargetAssemblyTypeName)) continue;
                            Type type = TypeNamed(call.m_TargetAssemblyTypeName);
                            for (Transform t = component.transform; t != null && type != null && call.m_Target == null; t = t.parent)
                            {
                                call.m_Target = t.GetComponent(type);
                            }
                        }
                    }
                    else if ((value == null || value is System.Collections.IList { Count: 0 }) && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)
                        && typeof(Component).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        // A list the file leaves empty (or unset) takes the components of the children of the object named as the field.
                        var list = (System.Collections.IList)(value ?? Activator.CreateInstance(f.FieldType));
                        f.SetValue(component, list);
                        string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                        Transform found = component.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != component.transform && t.name == name);
                        for (int i = 0; found != null && i < found.childCount; i++)
                        {
                            Component item = found.GetChild(i).GetComponent(f.FieldType.GetGenericArguments()[0]);
                            if (item != null) list.Add(item);
                        }
                    }
                    else if ((value == null || value is Array { Length: 0 }) && f.FieldType.IsArray && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        // An array of components, as a list: those of the children of the object named as the field.
                        string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                        Transform found = component.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != component.transform && t.name == name);
                        var items = new List<Component>();
                        for (int i = 0; found != null && i < found.childCount; i++)
                        {
                            Component item = found.GetChild(i).GetComponent(f.FieldType.GetElementType());
                            if (item != null) items.Add(item);
                        }
                        Array array = Array.CreateInstance(f.FieldType.GetElementType(), items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        f.SetValue(component, array);
                    }
                    else if (value is System.Collections.IList entries && entries.Count > 0 && EntryType(f.FieldType) is Type entry && !typeof(Object).IsAssignableFrom(entry) && entry.IsDefined(typeof(SerializableAttribute), false))
                    {
                        // A list of plain entries that the file fills: each entry's objects are those below the child of the
                        // same place in the object named as the field.
                        foreach (object listed in entries)
                        {
                            if (listed != null) LinkEntryCalls(listed, component);
                        }
                        string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                        Transform found = component.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != component.transform && t.name == name);
                        for (int i = 0; found != null && i < entries.Count && i < found.childCount; i++)
                        {
                            if (entries[i] != null) LinkEntry(entries[i], found.GetChild(i));
                        }
                    }
                    else if (f.FieldType.IsClass && !typeof(Object).IsAssignableFrom(f.FieldType) && EntryType(f.FieldType) == null && f.FieldType.IsDefined(typeof(SerializableAttribute), false)
                        && f.FieldType.Assembly != typeof(object).Assembly && f.FieldType.GetConstructor(Type.EmptyTypes) != null
                        && component.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != component.transform && t.name == (f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_'))) is Transform below)
                    {
                        // One plain entry: its objects are those below the object named as the field.
                        if (value == null)
                        {
                            value = Activator.CreateInstance(f.FieldType);
                            f.SetValue(component, value);
                        }
                        LinkEntry(value, below);
                    }
                    else if ((value == null || (value is Object o && o == null)) && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                    {
                        string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                        Transform found = component.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != component.transform && t.name == name)
                            // else, for the engine's own components, one of that name made before it elsewhere in the file (a canvas's camera beside it)
                            ?? (x.Assembly != typeof(Object).Assembly ? null : component.transform.root.GetComponentsInChildren<Transform>(true)
                                .FirstOrDefault(t => t != component.transform && t.name == name && t.GetComponent(f.FieldType == typeof(GameObject) ? typeof(Transform) : f.FieldType) != null));
                        if (found == null) continue;
                        Object linked = f.FieldType == typeof(GameObject) ? found.gameObject : found.GetComponent(f.FieldType);
                        if (linked != null) f.SetValue(component, linked);
                    }
                }
            }
        }

        /// <summary>The element type of a list or array, or null.</summary>
        static Type EntryType(Type type) => type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;

        /// <summary>The listeners set in the file of a plain entry's events (an event trigger's entries) take the nearest such component at or above.</summary>
        static void LinkEntryCalls(object entry, Component component)
        {
            foreach (System.Reflection.FieldInfo f in entry.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (!(f.GetValue(entry) is Events.UnityEventBase e)) continue;
                foreach (Events.PersistentCall call in e.m_PersistentCalls.m_Calls)
                {
                    if (call.m_Target != null || string.IsNullOrEmpty(call.m_TargetAssemblyTypeName)) continue;
                    Type type = TypeNamed(call.m_TargetAssemblyTypeName);
                    for (Transform t = component.transform; t != null && type != null && call.m_Target == null; t = t.parent)
                    {
                        call.m_Target = t.GetComponent(type);
                    }
                }
            }
        }

        /// <summary>Each empty object field of a plain entry takes the object below the entry's own object named as the field.</summary>
        static void LinkEntry(object entry, Transform below)
        {
            for (Type x = entry.GetType(); x != null && x != typeof(object); x = x.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in x.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))) continue;
                    object value = f.GetValue(entry);
                    if (value != null && !(value is Object o && o == null)) continue;
                    string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                    Transform found = below.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != below && t.name == name);
                    if (found == null) continue;
                    Object linked = f.FieldType == typeof(GameObject) ? found.gameObject : found.GetComponent(f.FieldType);
                    if (linked != null) f.SetValue(entry, linked);
                }
            }
        }

        /// <summary>
        /// An engine-object field the file gives as a string takes the object of that name at or below the component
        /// (its component of the field's type); so do such fields of the elements of a list of plain serializable objects
        /// (an array of {"Name": ..., "Go": "BtnX"}) and of a plain serializable object ({"Button": "BtnX"}), which the
        /// file cannot link by the field's own name.
        /// </summary>
        static void LinkNamed(object target, System.Text.Json.Nodes.JsonNode json, Transform root)
        {
            if (!(json is System.Text.Json.Nodes.JsonObject values)) return;
            const System.Reflection.BindingFlags All = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            foreach (KeyValuePair<string, System.Text.Json.Nodes.JsonNode> entry in values)
            {
                System.Reflection.FieldInfo f = null;
                for (Type x = target.GetType(); x != null && f == null; x = x.BaseType) f = x.GetField(entry.Key, All | System.Reflection.BindingFlags.DeclaredOnly);
                if (f == null) continue;
                if ((f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && entry.Value is System.Text.Json.Nodes.JsonValue v && v.TryGetValue(out string name))
                {
                    // A name with a '/' is a path from the file's top object: an object elsewhere in the file, made before it.
                    Transform found = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name) ?? (name.Contains('/') ? root.root.Find(name) : null);
                    if (found != null) f.SetValue(target, f.FieldType == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(f.FieldType));
                }
                else if (EntryType(f.FieldType) is Type asset && typeof(Object).IsAssignableFrom(asset) && asset != typeof(GameObject) && !typeof(Component).IsAssignableFrom(asset)
                    && entry.Value is System.Text.Json.Nodes.JsonArray assetNames)
                {
                    // A list of assets (sprites, textures, …) given as names: a blank asset of each name, in that order.
                    System.Collections.IList assets = f.FieldType.IsArray ? Array.CreateInstance(asset, assetNames.Count) : (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < assetNames.Count; i++)
                    {
                        Object blank = Placeholder.Create(asset, (string)assetNames[i] ?? asset.Name);
                        if (f.FieldType.IsArray) assets[i] = blank; else assets.Add(blank);
                    }
                    f.SetValue(target, assets);
                }
                else if (EntryType(f.FieldType) is Type part && (f.FieldType.IsArray || f.FieldType.IsGenericType) && (typeof(Component).IsAssignableFrom(part) || part == typeof(GameObject))
                    && entry.Value is System.Text.Json.Nodes.JsonArray parts && parts.All(p => p is System.Text.Json.Nodes.JsonValue pv && pv.TryGetValue(out string _)))
                {
                    // An array or list of components (or objects) given as names: each the component of that object at or below (or the object).
                    System.Collections.IList linked = f.FieldType.IsArray ? Array.CreateInstance(part, parts.Count) : (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < parts.Count; i++)
                    {
                        Transform found = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == (string)parts[i]);
                        object item = found == null ? null : part == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(part);
                        if (f.FieldType.IsArray) linked[i] = item; else linked.Add(item);
                    }
                    f.SetValue(target, linked);
                }
                else if (entry.Value is System.Text.Json.Nodes.JsonObject && f.GetValue(target) is object plain && !(plain is Object) && !(plain is System.Collections.IList))
                {
                    // A plain serializable object or struct (not in a list) names its objects the same way.
                    LinkNamed(plain, entry.Value, root);
                    f.SetValue(target, plain);
                }
                else if (f.GetValue(target) is System.Collections.IList list && entry.Value is System.Text.Json.Nodes.JsonArray items)
                {
                    for (int i = 0; i < list.Count && i < items.Count; i++)
                    {
                        if (list[i] != null && !(list[i] is Object)) LinkNamed(list[i], items[i], root);
                    }
                }
            }
        }

        /// <summary>The type of that full name in the program's assemblies, or null.</summary>
        static Type TypeNamed(string fullName) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);

        /// <summary>An untyped load of a missing prefab: the component type of that name, if one (and only one) has it.</summary>
        static Type ComponentNamed(string name)
        {
            lock (s_ComponentsByName)
            {
                if (s_ComponentsByName.TryGetValue(name, out Type known)) return known;
                Type[] hits = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).ToArray();
                Type type = hits.Length == 1 ? hits[0] : null;
                s_ComponentsByName[name] = type;
                return type;
            }
        }

        [Serializable]
        class AssetHeader
        {
            public string m_Script;
        }
    }
}

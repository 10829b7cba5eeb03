/*
 * Keeps a per-type cache, built by reflection, of a component's bindable fields. For each runtime
 * type, the first request scans the fields declared on that type, keeps those whose type
 * implements iDataBinding, and keys them by the lowercased field type name. Later requests read
 * from the cache until RemoveComponent removes that type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    public static class DataBindingMap
    {
        public struct MemberInterface
        {
            public string Name;

            public Type MemberType;
        }

        /// <summary>
        /// Keyed by the component's runtime type, so every instance of the same class shares one
        /// map.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, MemberInterface>> m_DataBindingMapCache = new Dictionary<Type, Dictionary<string, MemberInterface>>();

        static void GenerateMap(MonoBehaviour lType)
        {
            var lDataBindingMap = new Dictionary<string, MemberInterface>();
            
            // DeclaredOnly leaves out fields inherited from base classes, and only fields are
            // inspected; properties and methods are skipped.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public;
            var members = lType.GetType().GetMembers(flags);
            
            foreach (var m in members)
            {
                if (m is FieldInfo)
                {
                    FieldInfo fi = m as FieldInfo;
                    if (fi != null)
                    {
                        LogService.Log("Found Field  " + fi.FieldType);
                        if (typeof(iDataBinding).IsAssignableFrom(fi.FieldType))
                        {
                            // The first generic argument is taken as the bound value type, so
                            // every matching field type must be generic.
                            Type[] type = fi.FieldType.GetGenericArguments();
                            var membInt = new MemberInterface()
                            {
                                Name = fi.FieldType.Name,
                                MemberType = type[0]
                            };
                            
                            LogService.Log("ASSIGNABLE " + type.Length);
                            // The key is the field's type name, not the field's name. Two fields
                            // of the same generic type give the same key, and Add throws for the
                            // second.
                            lDataBindingMap.Add(fi.FieldType.Name.ToLower(), membInt);
                        }
                    }
                }
            }
            
            m_DataBindingMapCache.Add(lType.GetType(), lDataBindingMap);
        }

        public static void RemoveComponent(Type lType)
        {
            if (m_DataBindingMapCache.ContainsKey(lType))
            {
                m_DataBindingMapCache.Remove(lType);
            }
        }

        public static List<MemberInterface> GetMembers(MonoBehaviour mono)
        {
            if (!m_DataBindingMapCache.ContainsKey(mono.GetType()))
            {
                GenerateMap(mono);
            }

            // Returns a new list, so callers can change it without affecting the cache.
            return new List<MemberInterface>(m_DataBindingMapCache[mono.GetType()].Values);
        }

        public static MemberInterface GetMember(MonoBehaviour lType, string lBindID)
        {
            if (!m_DataBindingMapCache.ContainsKey(lType.GetType()))
            {
                GenerateMap(lType);
            }

            // All bind IDs are lower cased
            return m_DataBindingMapCache[lType.GetType()][lBindID.ToLower()];
        }
    }
}

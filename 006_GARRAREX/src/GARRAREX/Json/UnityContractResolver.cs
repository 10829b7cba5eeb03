/*
 * Contract resolver that passes the Unity object base types to its base class and lets a
 * caller-supplied converter array take part in converter lookup. For each type, the first
 * converter in array order whose CanConvert accepts it wins. Otherwise the base resolver's choice
 * is used, and either result is cached per type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Json
{
    public class UnityContractResolver : IgnoreTypesContractResolver
    {
        private static readonly Type[] unity_types =
        {
            typeof(MonoBehaviour),
            typeof(Behaviour),
            typeof(Component),
            typeof(UnityEngine.Object),
        };

        private JsonConverter[] m_converters;

        private Dictionary<Type, JsonConverter> m_convertersDict = new Dictionary<Type, JsonConverter>();

        public UnityContractResolver() : base(unity_types)
        {
        }

        public UnityContractResolver(JsonConverter[] converters) : this()
        {
            m_converters = converters;
        }

        /// <summary>
        /// The result is stored, including a null from the base resolver, so each type is resolved
        /// once. A later change in a converter's CanConvert answer is not seen.
        /// </summary>
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            JsonConverter converter;
            if (!m_convertersDict.TryGetValue(objectType, out converter))
            {
                for (int i = 0; m_converters != null && i < m_converters.Length; i++)
                {
                    var current = m_converters[i];
                    if (current != null && current.CanConvert(objectType))
                    {
                        m_convertersDict.Add(objectType, current);
                        return current;
                    }
                }
                return m_convertersDict[objectType] = base.ResolveContractConverter(objectType);
            }
            else
            {
                return converter;
            }
        }
    }
}

/*
 * Feeds Newtonsoft.Json from in-memory objects and lets converters reach shared state.
 * CSharpJsonReader walks a tree of IDictionary, IList and primitive values and hands out one JSON
 * token per Read call. It keeps a stack of open container enumerators and a queue of pending
 * tokens. ContextContractResolver<T> holds a Context on the serializer's resolver, and
 * ContextJsonConverter<T> fetches it during conversion unless ContextOverride is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GARRAREX.Json
{
    /// <summary>
    /// Subclasses supply ResolveContract; the base only holds Context, which the parameterless
    /// constructor builds with new T() and the other constructor takes as given, null included.
    /// </summary>
    public abstract class ContextContractResolver<T> : IContractResolver
        where T : new()
    {
        public abstract JsonContract ResolveContract(Type type);

        public T Context { get; protected set; }

        public ContextContractResolver()
        {
            Context = new T();
        }

        public ContextContractResolver(T context)
        {
            Context = context;
        }
    }

    public abstract class ContextJsonConverter<T> : JsonConverter
        where T: new()
    {
        public T ContextOverride { get; set; }

        protected T GetContext(JsonSerializer serializer)
        {
            if (ContextOverride != null)
            {
                return ContextOverride;
            }

            // A resolver of any other type makes this cast throw InvalidCastException; only a null
            // resolver reaches the check below.
            var resolver = (ContextContractResolver<T>)serializer.ContractResolver;
            if (resolver == null)
            {
                throw new JsonException("Could not get contract");
            }

            if (resolver.Context == null)
            {
                throw new JsonException("Could not get context");
            }

            return resolver.Context;
        }
    }

    public class CSharpJsonReader : JsonReader
    {
        private delegate KeyValuePair<JsonToken, object> ValueParseDelegate(object token);
        /// <summary>
        /// Enumerators of containers still open, innermost on top; each Read advances only the top
        /// one, by one item.
        /// </summary>
        private Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        /// <summary>
        /// Tokens waiting to be returned; one ParseValue call can queue two, such as a property
        /// name followed by its value or container start.
        /// </summary>
        private Queue<KeyValuePair<JsonToken, object>> m_tokens = new Queue<KeyValuePair<JsonToken, object>>();
        /// <summary>
        /// Keyed by exact runtime type, so other primitives such as short or decimal are not found
        /// and end in the unsupported-type exception.
        /// </summary>
        private static Dictionary<Type, ValueParseDelegate> m_parseFunctions;

        static CSharpJsonReader()
        {
            m_parseFunctions = new Dictionary<Type, ValueParseDelegate>
            {
                { typeof(bool), ParseBool },
                { typeof(int), ParseInt },
                { typeof(long), ParseInt },
                { typeof(float), ParseFloat },
                { typeof(double), ParseFloat },
                { typeof(string), ParseString }
            };
        }

        /// <summary>
        /// Will deserialize anything in the shape of an IDictionary or an IList
        /// </summary>
        /// <param name="source">an IDictionary or IList</param>
        public CSharpJsonReader(IEnumerable source) : base()
        {
            // Only the root is handled here; for a container this queues its start token and
            // pushes its enumerator, so children are visited lazily by Read.
            ParseValue(source);
        }

        private static KeyValuePair<JsonToken, object> ParseBool(object token)
        {
            return new KeyValuePair<JsonToken, object>(JsonToken.Boolean, token);
        }

        private static KeyValuePair<JsonToken, object> ParseInt(object token)
        {
            return new KeyValuePair<JsonToken, object>(JsonToken.Integer, token);
        }

        private static KeyValuePair<JsonToken, object> ParseFloat(object token)
        {
            return new KeyValuePair<JsonToken, object>(JsonToken.Float, token);
        }

        private static KeyValuePair<JsonToken, object> ParseString(object token)
        {
            return new KeyValuePair<JsonToken, object>(JsonToken.String, token);
        }

        public override bool Read()
        {
            // ParseValue always queues at least one token or throws, so after this step the queue
            // is non-empty unless the stack was already empty.
            if(m_tokens.Count == 0 && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                if (top.MoveNext())
                {
                    ParseValue(top.Current);
                } else
                {
                    m_stack.Pop();
                    // Dictionary enumerators come only from IDictionary containers, so exhausting
                    // one closes an object and anything else closes an array.
                    if(top is IDictionaryEnumerator)
                    {
                        m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.EndObject, null));
                    } else
                    {
                        m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.EndArray, null));
                    }
                }
            }
            // Example for a dictionary {a: [1]}: reads return StartObject, PropertyName a,
            // StartArray, Integer 1, EndArray, EndObject, then false once queue and stack are both
            // empty.
            if(m_tokens.Count > 0)
            {
                KeyValuePair<JsonToken, object> res = m_tokens.Dequeue();
                this.SetToken(res.Key, res.Value);
                return true;
            }
            return false;
        }

        private void ParseValue(object token)
        {
            if(token == null)
            {
                m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.Null, null));
                return;
            }
            ValueParseDelegate del;
            if (m_parseFunctions.TryGetValue(token.GetType(), out del))
            {
               m_tokens.Enqueue(del(token));
                return;
            }
            // Items from a dictionary enumerator arrive as DictionaryEntry; a key that is not a
            // string, or is null or empty, throws.
            if (token is System.Collections.DictionaryEntry)
            {
                var entry = (System.Collections.DictionaryEntry)token;
                string key = entry.Key as string;
                if (string.IsNullOrEmpty(key)){
                    throw new JsonException("Invalid json - property name must be a string");
                }
                m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.PropertyName, key));
                ParseValue(entry.Value);
                return;
            }
            // IDictionary is tested before IList, so a type implementing both is emitted as an
            // object.
            var dict = token as System.Collections.IDictionary;
            if(dict != null)
            {
                m_stack.Push(dict.GetEnumerator());
                m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.StartObject, null));
                return;
            }
            var list = token as System.Collections.IList;
            if(list != null)
            {
                m_stack.Push(list.GetEnumerator());
                m_tokens.Enqueue(new KeyValuePair<JsonToken, object>(JsonToken.StartArray, null));
                return;
            }
            throw new JsonException("Invalid json - unsupported value type " + token.GetType());
        }
        
    }

}

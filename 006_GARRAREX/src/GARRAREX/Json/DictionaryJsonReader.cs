using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GARRAREX.Json
{
	/// <summary> Experimental JsonReader class for reading dictionaries. </summary>
	public class DictionaryJsonReader : JsonReader
	{
		/// <summary>
		/// Each handler is keyed by an exact runtime type, so a value whose type is not listed gets
		/// no handler here. For example, a short, a decimal or a subclass of a listed type has no
		/// entry.
		/// </summary>
		private delegate void TokenHandlerDelegate( System.Object token );
		private Dictionary<Type,TokenHandlerDelegate> m_tokenHandlers;						// The available token parsers for each type
		/// <summary>
		/// Holds one enumerator per open object or array. The top entry is the innermost container
		/// still being walked.
		/// </summary>
		private Stack<IEnumerator> m_stack = new Stack<IEnumerator>();						// The stack with the enumerators to each dictionary/array
		/// <summary>
		/// Holds the tokens produced for one source element. Read drains this queue before it
		/// advances any enumerator, so the tokens come out in order.
		/// </summary>
		private Queue<KeyValuePair<JsonToken,System.Object>> m_tokens = 
				new Queue<KeyValuePair<JsonToken,System.Object>>();							// The queue with the resulting json token pairs

		/// <summary> Creates a json reader from a given dictionary. </summary>
		/// <param name="source"> The source dictionary to be serialized. </param>
		public DictionaryJsonReader( Dictionary<string,object> source )
		{
			// init the available parsers
			this.m_tokenHandlers = new Dictionary<Type,TokenHandlerDelegate> ();
			this.m_tokenHandlers.Add( typeof(KeyValuePair<string,object>), ParseStringObjectPair );
			this.m_tokenHandlers.Add( typeof(Dictionary<string,object>), ParseStringObjectDictionary );
			this.m_tokenHandlers.Add( typeof(IList<object>), ParseObjectArray );
			this.m_tokenHandlers.Add( typeof(bool), ParseBool );
			this.m_tokenHandlers.Add( typeof(int), ParseInt );
			this.m_tokenHandlers.Add( typeof(Int64), ParseLong );
			this.m_tokenHandlers.Add( typeof(float), ParseFloat );
			this.m_tokenHandlers.Add( typeof(double), ParseDouble );
			this.m_tokenHandlers.Add( typeof(string), ParseString );

			// start parsing...
			this.m_stack.Push( source.GetEnumerator() );
			// The root enumerator is pushed directly here rather than through
			// ParseStringObjectDictionary, so its StartObject has to be queued by hand.
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.StartObject, null ) );
		}

		/// <summary> Reads the next token from the underlying source. </summary>
		/// <returns> True if the token is valid, false otherwise. </returns>
		public override bool Read()
		{
			// Enumerators advance only once the queue is empty. A single element can queue several
			// tokens, such as a PropertyName followed by StartObject, and these must all be
			// emitted before the next element.
			if ( this.m_tokens.Count == 0 && this.m_stack.Count > 0 )
			{
				var e = this.m_stack.Peek();
				if ( e.MoveNext() )
					ParseToken( e.Current );
				else
				{
					this.m_stack.Pop();
					// The enumerator of a Dictionary<string,object> implements
					// IDictionaryEnumerator, so the kind of enumerator decides whether the closing
					// token is EndObject or EndArray.
					if ( e is IDictionaryEnumerator )
						this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.EndObject, null ) );
					else
						this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.EndArray, null ) );
				}
			}

			// Returns false once the root EndObject has been handed out and both the queue and the
			// stack are empty.
			if ( this.m_tokens.Count > 0 )
			{
				var token = this.m_tokens.Dequeue();
				SetToken( token.Key, token.Value );
				return true;
			}
			else
				return false;
		}

		/// <summary> Parses a token based on its type. </summary>
		private void ParseToken( System.Object token )
		{
			// A null value becomes a JSON null token. For example, {"a": null} yields PropertyName
			// "a" followed by Null.
			if ( token == null )
			{
				ParseNull(token);
				return;
			}

			var type = token.GetType();
			TokenHandlerDelegate del;
			if ( this.m_tokenHandlers.TryGetValue( type, out del ) )
				del(token);
			else if ( token is IList<object> )
				ParseObjectArray(token);
			else if ( type.IsArray || token is IList )
				ParseGenericArray(token);
		}

		/// <summary> Parses a key-value object. </summary>
		/// <param name="token"> The dictionary entry to parse. </param>
		private void ParseStringObjectPair( System.Object token )
		{
			var pair = (KeyValuePair<string,System.Object>)token;
			// The name is queued before the value is parsed, so that a nested dictionary's
			// StartObject lands after its property name.
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.PropertyName, pair.Key ) );
			ParseToken( pair.Value );
		}

		/// <summary> Parses a dictionary of type string,object. </summary>
		/// <param name="token"> The dictionary to parse. </param>
		private void ParseStringObjectDictionary( System.Object token )
		{
			var assocArray = (Dictionary<string,object>)token;
			// The pushed enumerator is advanced by later Read calls, so the children come out
			// after the StartObject queued here.
			this.m_stack.Push( assocArray.GetEnumerator() );
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.StartObject, null ) );
		}

		/// <summary> Parses an array. </summary>
		/// <param name="token"> The array to parse. </param>
		private void ParseObjectArray( System.Object token )
		{
			var objArray = (IList<object>)token;
			this.m_stack.Push( objArray.GetEnumerator() );
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.StartArray, null ) );
		}

		/// <summary> Handles an array of generic type; such arrays are skipped. </summary>
		/// <param name="token"> The array to skip. </param>
		private void ParseGenericArray( System.Object token )
		{
		}

		/// <summary> Enqueues a null token. </summary>
		/// <param name="token"> Parameter not used here. </param>
		private void ParseNull( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Null, null ) );
		}

		/// <summary> Enqueues a bool token. </summary>
		/// <param name="token"> The bool value to enqueue. </param>
		private void ParseBool( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Boolean, (bool)token ) );
		}

		/// <summary> Enqueues an int token. </summary>
		/// <param name="token"> The int value to enqueue. </param>
		private void ParseInt( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Integer, (int)token ) );
		}

		/// <summary> Enqueues a long token. </summary>
		/// <param name="token"> The long value to enqueue. </param>
		private void ParseLong( System.Object token )
		{
			// int and long both map to JsonToken.Integer, and float and double both map to
			// JsonToken.Float.
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Integer, (Int64)token ) );
		}

		/// <summary> Enqueues a float token. </summary>
		/// <param name="token"> The float value to enqueue. </param>
		private void ParseFloat( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Float, (float)token ) );
		}

		/// <summary> Enqueues a double token. </summary>
		/// <param name="token"> The double value to enqueue. </param>
		private void ParseDouble( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.Float, (double)token ) );
		}

		/// <summary> Enqueues a string token. </summary>
		/// <param name="token"> The string value to enqueue. </param>
		private void ParseString( System.Object token )
		{
			this.m_tokens.Enqueue( new KeyValuePair<JsonToken,object>( JsonToken.String, (string)token) );
		}
	}
}

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brivator.World.Json
{
	/// <summary>
	/// Single-type form in which the scratch value passed to the hooks has the same type as the
	/// target.
	/// </summary>
	public abstract class JumpTableJsonConverter<TTarget> : JumpTableJsonConverter<TTarget, TTarget>
	{

	}

	/// <summary>
	/// Reads by property name through a table whose values are either a ReadDelegate or a nested
	/// table for a child object; any other value type is matched but ignored.
	/// </summary>
	public abstract class JumpTableJsonConverter<TTarget, TTemp> : JsonConverter
	{
		protected delegate void ReadDelegate(JsonReader reader, JsonSerializer serializer, string propertyName, ref TTarget data, ref TTemp temp);

		public readonly Type target_type = typeof(TTarget);

		protected abstract Dictionary<string, object> JumpTable { get; }

		public override bool CanConvert(Type objectType)
		{
			return objectType == target_type;
		}

		protected virtual void BeforeReadJson(ref TTarget data, ref TTemp temp) { }

		protected virtual void AfterReadJson(ref TTarget data, ref TTemp temp) { }

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// temp starts at default on every read and is passed through every delegate, so
			// subclasses can gather state across properties and finish it in AfterReadJson.
			var data = (existingValue == null) ? default : (TTarget)existingValue;
			TTemp temp = default;

			BeforeReadJson(ref data, ref temp);
			ReadWithJumptable(reader, serializer, JumpTable, ref data, ref temp);
			AfterReadJson(ref data, ref temp);

			return data;
		}

		protected static void ReadWithJumptable(JsonReader reader, JsonSerializer serializer, Dictionary<string, object> jumpTable, ref TTarget data, ref TTemp temp)
		{
			// This determines whether we are in a top level dictionary
			int depth = 0;

			string propertyName = null;
			while (reader.Read())
			{
				if (reader.TokenType == JsonToken.PropertyName)
				{
					// Track the name so we can later lookup the read function
					propertyName = reader.Value.ToString();
					continue;
				}

				// Look for a read func using the jump table
				object jumpTableValue;
				// Lookup happens only at depth 0, so property names inside unmatched nested
				// objects or arrays never dispatch.
				if (depth == 0 && !string.IsNullOrEmpty(propertyName) && jumpTable.TryGetValue(propertyName, out jumpTableValue))
				{
					// The delegate is called with the reader on the value's first token, because
					// the property name was already consumed.
					var readFunc = jumpTableValue as ReadDelegate;
					if (readFunc != null)
					{
						// We found a function based off our property name, so execute it
						readFunc(reader, serializer, propertyName, ref data, ref temp);
					}
					else
					{
						// If this is the case, we need to go deeper!
						var childJumpTable = jumpTableValue as Dictionary<string, object>;
						if (childJumpTable != null)
						{
							ReadWithJumptable(reader, serializer, childJumpTable, ref data, ref temp);
						}
					}

					// Clear out our property once it was found in the jump table
					propertyName = null;
				}
				else
				{
					switch (reader.TokenType)
					{
						case JsonToken.StartObject:
						case JsonToken.StartArray:
							depth++;
							break;

						case JsonToken.EndObject:
						case JsonToken.EndArray:
							depth--;
							break;
					}

					// A value token ends the current property, so its name no longer applies
					propertyName = null;

					// Just assume that no more objects need to be read in
					if (depth < 0)
					{
						break;
					}
				}
			}
		}
	}
}

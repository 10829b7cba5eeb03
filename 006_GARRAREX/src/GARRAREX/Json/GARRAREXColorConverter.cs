using Cysharp.Text;
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;

namespace GARRAREX.Json
{
	public class GARRAREXColorConverter : JsonConverter
	{
		/// <summary> Default read formats. </summary>
		public const ReadFormat default_read_formats = ReadFormat.Any;

		/// <summary> Default write format. </summary>
		public const WriteFormat default_write_format = WriteFormat.Object;

		/// <summary> Types that this json converter works with. </summary>
		private static readonly Type color_type = typeof(Color);
		/// <summary>
		/// Both Color and Color32 are handled. Values are always read and written as Color32 bytes,
		/// so a Color round trip keeps only 1/255 precision.
		/// </summary>
		private static readonly Type color32_type = typeof(Color32);

		/// <summary> Default color if parsing fails, used as missing value. </summary>
		private static readonly Color32 default_color = Color.white;

		/// <summary> Supported read formats. Using combinations. </summary>
		[Flags]
		public enum ReadFormat
		{
			/// <summary> Read from an object </summary>
			/// <example> { "r": 255, "g": 255, "b": 255, "a": 255 } </example>
			Object = 0b00000001,
			/// <summary> Read from an array </summary>
			/// <example> [ 255, 255, 255, 255 ] </example>
			Array = 0b00000010,
			/// <summary> Read from DebugPanel format </summary>
			/// <example> RGBA(255, 255, 255, 255) </example>
			StringRGBA = 0b00000100,
			/// <summary> Hex format (html) </summary>
			/// <example> #FFFFFFFF </example>
			StringHex = 0b00001000,
			/// <summary> Object, Array, DebugPanel, Hex </summary>
			Any = -1
		};

		/// <summary> Supported write formats. (Not combinable). </summary>
		public enum WriteFormat
		{ 
			/// <summary>
			/// Write formats are plain values, not flags. WriteColor writes nothing for a value
			/// outside these four.
			/// </summary>
			Object, Array, StringRGBA, StringHex
		};

		/// <summary> Get or set the deserialization formats with which to read a color object. </summary>
		public ReadFormat DeserializationFormats { get; set; } = ReadFormat.Any;

		/// <summary> Get or set the serialization format with which to write a color object. </summary>
		public WriteFormat SerializationFormat { get; set; } = WriteFormat.Object;

		/// <summary> Retrieves the formats supported by this converter.  </summary>
		public override bool CanRead
		{ get { return true; } }

		/// <summary> Retrieves the formats supported by this converter.  </summary>
		public override bool CanWrite
		{ get { return true; } }

		/// <summary> Initializes json converter with default supported formats. </summary>
		public GARRAREXColorConverter(){}

		/// <summary> Initializes json converter with the desired configuration. </summary>
		/// <param name="readFormats"> The formats accepted when reading a color. </param>
		/// <param name="writeFormat"> The format used when writing a color. </param>
		public GARRAREXColorConverter( ReadFormat readFormats, WriteFormat writeFormat )
		{
			this.DeserializationFormats = readFormats;
			this.SerializationFormat = writeFormat;
		}

		/// <summary> Checks whether this converter works on a given type. </summary>
		/// <param name="objectType">Object type to check.</param>
		/// <returns>[True] if this converter can work on <paramref name="objectType"/> </returns>
		public override bool CanConvert( Type objectType )
		{
			// The comparison is exact, so Nullable<Color> and Nullable<Color32> are not matched.
			return objectType == GARRAREXColorConverter.color_type ||
				objectType == GARRAREXColorConverter.color32_type;
		}

		/// <summary> Reads a Color/Color32 object from a JsonReader source. </summary>
		/// <param name="reader">The reader to extract the json string from.</param>
		/// <param name="objectType">The type of the target object.</param>
		/// <param name="existingValue">The existing value of the object being read.</param>
		/// <param name="serializer">The calling serializer.</param>
		/// <remarks>
		/// Color objects are serialized as an object. The values are stored in the
		/// "r", "g", "b" and "a" entries.
		/// </remarks>
		/// <returns>The parsed color object of type Color or Color32.</returns>
		public override System.Object ReadJson( JsonReader reader, Type objectType, System.Object existingValue, JsonSerializer serializer )
		{
			// ReadColor yields bytes, and casting to Color divides each channel by 255. For
			// example, 128 becomes about 0.502.
			var color = ReadColor( reader, this.DeserializationFormats );
			if ( objectType == GARRAREXColorConverter.color_type )
				return (Color)color;
			else
				return color;
		}

		/// <summary> Reads a color in color32 representation form a given json serialized object. </summary>
		/// <param name="reader"> The reader to extract the object from. </param>
		/// <param name="readFormats"> The accepted formats to be read. </param>
		/// <returns> Color32 object. </returns>
		/// <exception cref="JsonException"> If the supplied json object can't be interpreted. </exception>
		public static Color32 ReadColor( JsonReader reader, ReadFormat readFormats = ReadFormat.Any )
		{
			// The order of checks matters. Any is -1, which sets every flag bit. A string that
			// starts with "RGBA" is parsed as RGBA when that format is allowed, and otherwise it
			// falls through to hex parsing.
			if ( reader.TokenType == JsonToken.StartObject && (readFormats & ReadFormat.Object) == ReadFormat.Object )
				return ReadColorObject(reader);

			if ( reader.TokenType == JsonToken.StartArray && (readFormats & ReadFormat.Array) == ReadFormat.Array )
				return ReadColorArray(reader);

			if ( reader.TokenType == JsonToken.String &&
				 reader.Value.ToString().StartsWith("RGBA") &&
				 (readFormats & ReadFormat.StringRGBA) == ReadFormat.StringRGBA  )
				 return ReadColorStringRGBA(reader);
				
			if ( reader.TokenType == JsonToken.String &&
				 (readFormats & ReadFormat.StringHex) == ReadFormat.StringHex  )
				 return ReadColorStringHex( reader );

			// Also reached for numbers, null and booleans, and for any format that readFormats
			// excludes.
			throw new JsonException("Unsupported json color format");
		}

		/// <summary> Reads a color object from a given json object source. </summary>
		/// <param name="reader"> The reader used as a source. </param>
		/// <returns> A color32 object. </returns>
		private static Color32 ReadColorObject( JsonReader reader )
		{
			// parse a json color object here
			Color32 color = GARRAREXColorConverter.default_color;
			// Keys are lowercased, so "R" and "r" both match. Unknown keys are ignored, and any
			// missing channel keeps the white default of 255.
			string current = string.Empty;

			// The loop stops on EndObject and leaves the reader on it, which is where a converter
			// must end.
			while ( reader.Read() && reader.TokenType != JsonToken.EndObject )
			{
				if ( reader.TokenType == JsonToken.PropertyName )
					current = reader.Value.ToString().ToLower();
				else
				{
					switch ( current )
					{
					case "r":
						// byte.Parse accepts only integer text from 0 to 255. For example, 256
						// throws OverflowException and "0.5" throws FormatException.
						color.r = byte.Parse(reader.Value.ToString());
						break;
					case "g":
						color.g = byte.Parse(reader.Value.ToString());
						break;
					case "b":
						color.b = byte.Parse(reader.Value.ToString());
						break;
					case "a":
						color.a = byte.Parse(reader.Value.ToString());
						break;
					}
				}
			}
			return color;
		}

		/// <summary> Reads a color object from a given json array source. </summary>
		/// <param name="reader"> The reader used as a source. </param>
		/// <returns> A color32 object. </returns>
		private static Color32 ReadColorArray( JsonReader reader )
		{
			Color32 color = GARRAREXColorConverter.default_color;

			// Values are assigned by position. Elements after the fourth are read and ignored, and
			// a short array keeps 255 for the rest. For example, [255, 0, 0] gives alpha 255.
			int index = 0;
			while ( reader.Read() && reader.TokenType != JsonToken.EndArray )
			{
				switch ( index )
				{
					case 0:
						color.r = byte.Parse(reader.Value.ToString());
						break;
					case 1:
						color.g = byte.Parse(reader.Value.ToString());
						break;
					case 2:
						color.b = byte.Parse(reader.Value.ToString());
						break;
					case 3:
						color.a = byte.Parse(reader.Value.ToString());
						break;
				}
				index ++;
			}
			return color;
		}

		/// <summary> Reads a color object from a DebugPanel style string. </summary>
		/// <param name="reader"> The reader used as a source. </param>
		/// <returns> A color32 object. </returns>
		private static Color32 ReadColorStringRGBA( JsonReader reader )
		{
			Color32 color = GARRAREXColorConverter.default_color;

			// i.e.: "RGBA(r, g, b[, a])"
			string value = reader.Value.ToString();

			// find the parameters
			int beginIdx = value.IndexOf( '(' );
			// Everything between the first '(' and the last ')' is taken. For example, "RGBA(10,
			// 20, 30)" splits into "10", " 20" and " 30"; byte.Parse allows the leading spaces.
			int endIdx = value.LastIndexOf( ')' );

			// split the parameters
			string[] tokens = value.Substring( beginIdx + 1, endIdx - beginIdx - 1 ).Split( ',' );

			// extract and parse the color values.
			color.r = byte.Parse( tokens[0] );
			color.g = byte.Parse( tokens[1] );
			color.b = byte.Parse( tokens[2] );
			// Without a fourth value, alpha stays at the default of 255.
			if ( tokens.Length > 3 ) // optional alpha
				color.a = byte.Parse( tokens[3]);
			return color;
		}

		/// <summary> Reads a color object from a hex style string source. </summary>
		/// <param name="reader"> The reader used as a source. </param>
		/// <returns> A color32 object. </returns>
		private static Color32 ReadColorStringHex( JsonReader reader )
		{
			Color reference = Color.white;
			string value = reader.Value.ToString();
			// assume a valid string
			value = value.StartsWith("#") ?  value : value.PadLeft(value.Length + 1, '#');
			if ( !ColorUtility.TryParseHtmlString(value, out reference) )
				throw new JsonException("Unsupported json color format");
			// Converted from Color to Color32 on return.
			return reference;
		}

		/// <summary> Writes a color as a json serializable object. </summary>
		/// <param name="writer"> The writer to use. </param>
		/// <param name="value"> The Color object to write. </param>
		/// <param name="serializer"> The serializer calling this routine. </param>
		public override void WriteJson( JsonWriter writer, System.Object value, JsonSerializer serializer )
		{
			// A Color is clamped to 0..1 and quantised to bytes before it is written.
			var color = value is Color ? (Color32)((Color)value) : (Color32)value;
			GARRAREXColorConverter.WriteColor( writer, color, this.SerializationFormat );
		}

		/// <summary> Writes a color object to a json writer object. </summary>
		/// <param name="writer"> The writer to use as destination. </param>
		/// <param name="color"> The color to be serialized to json. </param>
		/// <param name="writeFormat"> The format in which to serialize the color. </param>
		public static void WriteColor( JsonWriter writer, Color32 color, WriteFormat writeFormat = WriteFormat.Object )
		{
			switch ( writeFormat )
			{
			case WriteFormat.Object:
				GARRAREXColorConverter.WriteColorObject( writer, color );
				break;
			case WriteFormat.Array:
				GARRAREXColorConverter.WriteColorArray( writer, color );
				break;
			case WriteFormat.StringRGBA:
				GARRAREXColorConverter.WriteColorStringRGBA( writer, color );
				break;
			case WriteFormat.StringHex:
				GARRAREXColorConverter.WriteColorStringHex( writer, color );
				break;
			default:
				break;
			}
		}

		/// <summary> Serializes a color to a json object. </summary>
		/// <param name="writer"> The destination writer. </param>
		/// <param name="color"> The color to serialize. </param>
		public static void WriteColorObject( JsonWriter writer, Color32 color )
		{
			// The keys are lowercase, matching what ReadColorObject compares against after
			// lowercasing.
			writer.WriteStartObject();
			writer.WritePropertyName( "r" );
			writer.WriteValue( color.r );
			writer.WritePropertyName( "g" );
			writer.WriteValue( color.g );
			writer.WritePropertyName( "b" );
			writer.WriteValue( color.b );
			writer.WritePropertyName( "a" );
			writer.WriteValue( color.a );
			writer.WriteEndObject();
		}

		/// <summary> Serializes a color to a json array. </summary>
		/// <param name="writer"> The destination writer. </param>
		/// <param name="color"> The color to serialize. </param>
		public static void WriteColorArray( JsonWriter writer, Color32 color )
		{
			writer.WriteStartArray();
			writer.WriteValue( color.r );
			writer.WriteValue( color.g );
			writer.WriteValue( color.b );
			writer.WriteValue( color.a );
			writer.WriteEndArray();
		}

		/// <summary> Serializes a color to a json string as DebugPanel format. </summary>
		/// <example> "RGBA(255, 255, 255, 255)" </example>
		/// <param name="writer"> The destination writer. </param>
		/// <param name="color"> The color to serialize. </param>
		public static void WriteColorStringRGBA( JsonWriter writer, Color32 color )
		{
			// Alpha is always written, and this is the same form ReadColorStringRGBA parses. For
			// example, white gives "RGBA(255, 255, 255, 255)".
			writer.WriteValue( ZString.Format("RGBA({0}, {1}, {2}, {3})", color.r, color.g, color.b, color.a) );
		}

		/// <summary> Serializes a color to a json string as a hex format. </summary>
		/// <example> "FFFFFFFF" </example>
		/// <param name="writer"> The destination writer. </param>
		/// <param name="color"> The color to serialize. </param>
		public static void WriteColorStringHex( JsonWriter writer, Color32 color )
		{
			// Written without a leading '#'. ReadColorStringHex adds it back when reading.
			writer.WriteValue( ColorUtility.ToHtmlStringRGBA(color) );
		}
	}
}

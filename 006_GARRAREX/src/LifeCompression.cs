using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// The text packing of room chat (compression version "2", told to the server at login): UTF-8,
/// deflated, in base64. EscapeUTF16 writes every character outside printable ASCII as \uXXXX, so
/// stored text survives any transport; UnescapeUTF16 reads that back.
/// </summary>
public static class LifeCompression
{
	public static string EncodeBase64(string lText)
	{
		byte[] raw = Encoding.UTF8.GetBytes(lText ?? string.Empty);
		using (var output = new MemoryStream())
		{
			using (var deflate = new DeflateStream(output, CompressionLevel.Fastest, true))
				deflate.Write(raw, 0, raw.Length);
			return Convert.ToBase64String(output.ToArray());
		}
	}

	/// <summary>The text EncodeBase64 packed; text that is not packed comes back as it is.</summary>
	public static string DecodeBase64(string lPacked)
	{
		if (string.IsNullOrEmpty(lPacked))
			return string.Empty;
		try
		{
			byte[] packed = Convert.FromBase64String(lPacked);
			using (var input = new DeflateStream(new MemoryStream(packed), CompressionMode.Decompress))
			using (var reader = new StreamReader(input, Encoding.UTF8))
				return reader.ReadToEnd();
		}
		catch (Exception e) when (e is FormatException || e is InvalidDataException)
		{
			return lPacked;
		}
	}

	public static string EscapeUTF16(string lText)
	{
		if (string.IsNullOrEmpty(lText))
			return lText;
		var builder = new StringBuilder(lText.Length);
		foreach (char c in lText)
		{
			if (c == '\\')
				builder.Append("\\\\");
			else if (c < 0x20 || c > 0x7e)
				builder.Append("\\u").Append(((int)c).ToString("x4"));
			else
				builder.Append(c);
		}
		return builder.ToString();
	}

	public static string UnescapeUTF16(string lText)
	{
		if (string.IsNullOrEmpty(lText) || lText.IndexOf('\\') < 0)
			return lText;
		var builder = new StringBuilder(lText.Length);
		for (int i = 0; i < lText.Length; ++i)
		{
			char c = lText[i];
			if (c == '\\' && i + 1 < lText.Length)
			{
				if (lText[i + 1] == '\\')
				{
					builder.Append('\\');
					++i;
					continue;
				}
				if (lText[i + 1] == 'u' && i + 5 < lText.Length && int.TryParse(lText.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out int code))
				{
					builder.Append((char)code);
					i += 5;
					continue;
				}
			}
			builder.Append(c);
		}
		return builder.ToString();
	}
}

/// <summary>Writes a room chat message (a dictionary of plain values) as JSON.</summary>
public static class ChatMsgJsonWriter
{
	public static string Serialize(System.Collections.Generic.Dictionary<string, object> lMessage)
	{
		return Newtonsoft.Json.JsonConvert.SerializeObject(lMessage);
	}
}

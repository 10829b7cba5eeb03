using UnityEngine;

/// <summary>
/// Colour and hex helpers: a colour packed as one 0xRRGGBBAA int, hex digits read one at a time,
/// an RGB value written as six upper-case hex digits.
/// </summary>
public static class GARRAREXMath
{
	/// <summary>The value of one hex digit (0-9, a-f, A-F); 15 for any other character.</summary>
	public static int HexToDecimal(char ch)
	{
		if (ch >= '0' && ch <= '9')
		{
			return ch - '0';
		}
		if (ch >= 'a' && ch <= 'f')
		{
			return ch - 'a' + 10;
		}
		if (ch >= 'A' && ch <= 'F')
		{
			return ch - 'A' + 10;
		}
		return 0xF;
	}

	/// <summary>The low 24 bits as six hex digits ("FF8000").</summary>
	public static string DecimalToHex(int num)
	{
		return (num & 0xFFFFFF).ToString("X6");
	}

	/// <summary>The colour as 0xRRGGBBAA, each channel rounded to 0-255.</summary>
	public static int ColorToInt(Color c)
	{
		int retVal = 0;
		retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f) << 24;
		retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f) << 16;
		retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f) << 8;
		retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f);
		return retVal;
	}
}

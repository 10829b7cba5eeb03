using UnityEngine;

/// <summary>
/// The game's side of the colour settings message (ColorSettings.g.cs): colours are packed 0xRRGGBBAA.
/// </summary>
public sealed partial class ColorSettings
{
	public Color32 DefaultColorAsColor32 => ToColor32(DefaultColor);

	public static Color32 ToColor32(int rgba)
	{
		return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
	}
}

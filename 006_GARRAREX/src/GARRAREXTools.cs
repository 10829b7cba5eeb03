using GARRAREX;
using UnityEngine;

// Various Tools methods
public static class GARRAREXTools
{
    private static bool mLoaded = false;
    private static float mGlobalVolume = 1f;
    private static AudioListener mListener;

    /// <summary>
    /// Read lazily from player prefs on first access, defaulting to 1.
    /// </summary>
    public static float soundVolume {
        get {
            if (!mLoaded)
            {
                mLoaded = true;
                mGlobalVolume = PlayerPrefManager.GetFloat( PlayerPrefKeys.Sound, 1.0f );
            }
            return mGlobalVolume;
        }
        set {
            if (!mLoaded || mGlobalVolume != value)
            {
                // A set marks the value as loaded, so a later read does not replace it with the
                // stored one.
                mLoaded = true;
                mGlobalVolume = value;
                PlayerPrefManager.Set( PlayerPrefKeys.Sound, value );
            }
        }
    }

    // Parses the color from the specified string.
    static public Color ParseColor (string text, int offset)
    {
        // Reads six hex digits from offset as RRGGBB; "FF8000" gives (1, 0.502, 0). Alpha is
        // always 1, and offset + 5 must lie inside text.
        int r = (GARRAREXMath.HexToDecimal( text [offset] ) << 4) | GARRAREXMath.HexToDecimal (text [offset + 1]);
        int g = (GARRAREXMath.HexToDecimal( text [offset + 2] ) << 4) | GARRAREXMath.HexToDecimal( text [offset + 3] );
        int b = (GARRAREXMath.HexToDecimal( text [offset + 4] ) << 4) | GARRAREXMath.HexToDecimal( text [offset + 5] );
        float f = 1f / 255f;
        return new Color( f * r, f * g, f * b );
    }

    // Parses an RRGGBB color from the start of the string; a leading '#' is skipped.
    static public Color ParseColor (string text)
    {
        return ParseColor( text, text.Length > 0 && text [0] == '#' ? 1 : 0 );
    }

    // Encodes the RGB part of a color as a hex string.
    static public string EncodeColor(Color c ) { return GARRAREXMath.DecimalToHex( GARRAREXMath.ColorToInt( c ) >> 8 & 0xFFFFFF ); }
}

using System.Globalization;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class ColorExtension
    {
        /// <summary>
        /// An opaque colour from a packed 0xRRGGBB value (as the chat sends a sender's colour).
        /// </summary>
        public static Color IntToColor(this int lValue)
        {
            return new Color32((byte)(lValue >> 16), (byte)(lValue >> 8), (byte)lValue, 255);
        }

        /// <summary>
        /// A colour from hex text, with or without '#': RGB, RGBA, RRGGBB or RRGGBBAA. Text that
        /// is not a colour gives white.
        /// </summary>
        public static Color FromHexString(this string lHex)
        {
            return TryParseHex(lHex, out Color lColor) ? lColor : Color.white;
        }

        /// <summary>
        /// As FromHexString, with the alpha given instead of read.
        /// </summary>
        public static Color FromHexString(this string lHex, float lAlpha)
        {
            Color lColor = lHex.FromHexString();
            lColor.a = lAlpha;
            return lColor;
        }

        /// <summary>
        /// RRGGBBAA, without '#'.
        /// </summary>
        public static string ToHexString(this Color lColor)
        {
            Color32 l32 = lColor;
            return l32.r.ToString("X2") + l32.g.ToString("X2") + l32.b.ToString("X2") + l32.a.ToString("X2");
        }

        public static string ToHexString(this Color32 lColor)
        {
            return ToHexString((Color)lColor);
        }

        internal static bool TryParseHex(string lHex, out Color lColor)
        {
            lColor = Color.white;
            if (string.IsNullOrEmpty(lHex))
            {
                return false;
            }
            string lDigits = lHex.Trim().TrimStart('#');
            if (lDigits.StartsWith("0x") || lDigits.StartsWith("0X"))
            {
                lDigits = lDigits.Substring(2);
            }
            if (lDigits.Length == 3 || lDigits.Length == 4)
            {
                var lLong = new System.Text.StringBuilder();
                foreach (char c in lDigits)
                {
                    lLong.Append(c).Append(c);
                }
                lDigits = lLong.ToString();
            }
            if ((lDigits.Length != 6 && lDigits.Length != 8) || !uint.TryParse(lDigits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint lValue))
            {
                return false;
            }
            if (lDigits.Length == 6)
            {
                lValue = (lValue << 8) | 0xFF;
            }
            lColor = new Color32((byte)(lValue >> 24), (byte)(lValue >> 16), (byte)(lValue >> 8), (byte)lValue);
            return true;
        }
    }
}

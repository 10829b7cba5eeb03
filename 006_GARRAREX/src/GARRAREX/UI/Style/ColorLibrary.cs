/*
 * Holds the shared UI palette: four button presets that pair a background colour with a text
 * colour, plus single colours for labels and states. All of them are static readonly. Button is a
 * struct, so reading a preset gives a copy, and the shared values cannot be changed through
 * fields.
 */
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Style
{
    public static class ColorLibrary
    {
        public static readonly Button ButtonCTA = new Button
        {
            Background = new Color(0, 1f, 0.59f), //00FF94 green
            Text = Color.black
        };

        public static readonly Button ButtonSecondary = new Button
        {
            Background = new Color(0.69f, 0.71f, 0.71f), //b0b4b5 gray
            Text = Color.black
        };

        /// <summary>
        /// Alpha 0.2 makes this a translucent white over whatever lies behind it.
        /// </summary>
        public static readonly Button ButtonTertiary = new Button
        {
            Background = new Color(1f, 1f, 1f, 0.2f), //FFFFFF20 gray
            Text = Color.white
        };

        public static readonly Button ButtonGhost = new Button
        {
            Background = Color.clear,
            Text = Color.white
        };

        public static readonly Color Sale = new Color(1, 0.2f, 0.2f);

        public static readonly Color New = new Color(0f, 0.67f, 1);

        public static readonly Color InactiveText = new Color(0.48f, 0.50f, 0.51f);

        /// <summary>
        /// Same RGB as ButtonCTA.Background, but kept as a plain Color.
        /// </summary>
        public static readonly Color CTA = new Color(0f, 1f, 0.59f);

        /// <summary>
        /// Parsed once from hex through FromHexString when the class first initialises.
        /// </summary>
        public static readonly Color Warning = "F0650F".FromHexString();

        public static readonly Color DailyGem = "5bb1ee".FromHexString();

        public static readonly Color Success = Color.green;

        public struct Button
        {
            public Color Background;
            public Color Text;
        }
    }
}

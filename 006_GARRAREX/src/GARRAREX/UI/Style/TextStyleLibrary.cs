/*
 * Maps each text style to a fixed preset of font size, best-fit bounds and line spacing. GetPreset
 * is the only way in, because the presets are private static readonly values. In every preset,
 * BestFitMin and BestFitMax equal FontSize. Sizes fall from 64 for Headline1 to 24 for Callout.
 * Line spacing is 1 for the headlines, Title and Button, 1.1 for Body1 and Body2, and 1.2 from
 * Body3 down.
 */
namespace GARRAREX.UI.Style
{
    public class TextStyleLibrary
    {
        public enum eTextStyle
        {
            /// <summary>
            /// None is -1, so Headline1 starts at 0. GetPreset has no case for None.
            /// </summary>
            None = -1,
            Headline1,
            Headline2,
            Title,
            Button,
            Body1,
            Body2,
            Body3,
            Caption1,
            Caption2,
            Caption3,
            Callout
        }

        /// <summary>
        /// A struct, so each GetPreset result is a copy, and changing it leaves the stored preset
        /// as it was.
        /// </summary>
        public struct TextPreset
        {
            public int FontSize;
            public int BestFitMin;
            public int BestFitMax;
            public float LineSpacing;
        }

        private static readonly TextPreset Headline1 = new TextPreset
        {
            FontSize = 64,
            BestFitMin = 64,
            BestFitMax = 64,
            LineSpacing = 1,
        };

        private static readonly TextPreset Headline2 = new TextPreset
        {
            FontSize = 56,
            BestFitMin = 56,
            BestFitMax = 56,
            LineSpacing = 1,
        };

        private static readonly TextPreset Title = new TextPreset
        {
            FontSize = 48,
            BestFitMin = 48,
            BestFitMax = 48,
            LineSpacing = 1,
        };

        private static readonly TextPreset Button = new TextPreset
        {
            FontSize = 40,
            BestFitMin = 40,
            BestFitMax = 40,
            LineSpacing = 1,
        };

        /// <summary>
        /// Same size as Button (40); only the line spacing differs, 1.1 against 1.
        /// </summary>
        private static readonly TextPreset Body1 = new TextPreset
        {
            FontSize = 40,
            BestFitMin = 40,
            BestFitMax = 40,
            LineSpacing = 1.1f
        };

        private static readonly TextPreset Body2 = new TextPreset
        {
            FontSize = 36,
            BestFitMin = 36,
            BestFitMax = 36,
            LineSpacing = 1.1f
        };

        private static readonly TextPreset Body3 = new TextPreset
        {
            FontSize = 32,
            BestFitMin = 32,
            BestFitMax = 32,
            LineSpacing = 1.2f
        };

        private static readonly TextPreset Caption1 = new TextPreset
        {
            FontSize = 30,
            BestFitMin = 30,
            BestFitMax = 30,
            LineSpacing = 1.2f
        };

        private static readonly TextPreset Caption2 = new TextPreset
        {
            FontSize = 28,
            BestFitMin = 28,
            BestFitMax = 28,
            LineSpacing = 1.2f
        };

        /// <summary>
        /// Caption3 is 27, one below Caption2, while Caption1 to Caption2 drops by two.
        /// </summary>
        private static readonly TextPreset Caption3 = new TextPreset
        {
            FontSize = 27,
            BestFitMin = 27,
            BestFitMax = 27,
            LineSpacing = 1.2f
        };

        private static readonly TextPreset Callout = new TextPreset
        {
            FontSize = 24,
            BestFitMin = 24,
            BestFitMax = 24,
            LineSpacing = 1.2f
        };

        /// <summary>
        /// For example, Body2 gives size 36, best fit 36 to 36, and spacing 1.1.
        /// </summary>
        public static TextPreset GetPreset(eTextStyle style)
        {
            switch (style)
            {
                case eTextStyle.Headline1: return Headline1;
                case eTextStyle.Headline2: return Headline2;
                case eTextStyle.Title: return Title;
                case eTextStyle.Button: return Button;
                case eTextStyle.Body1: return Body1;
                case eTextStyle.Body2: return Body2;
                case eTextStyle.Body3: return Body3;
                case eTextStyle.Caption1: return Caption1;
                case eTextStyle.Caption2: return Caption2;
                case eTextStyle.Caption3: return Caption3;
                case eTextStyle.Callout: return Callout;
                // None and any value outside the enum get default(TextPreset), where every field
                // is zero, including FontSize and LineSpacing.
                default: return default(TextPreset);
            }
        }
    }
}

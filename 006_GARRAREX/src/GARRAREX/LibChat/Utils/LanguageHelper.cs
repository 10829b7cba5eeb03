/*
 * Turns Unity's SystemLanguage into a two-letter language code through one extension method,
 * called directly on a SystemLanguage value; for example SystemLanguage.German gives de.
 */
using UnityEngine;

namespace GARRAREX.LibChat.Utils
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Pure lookup with no state; the result is always a lowercase two-letter string, because
        /// the initial value and every case assign one.
        /// </summary>
        public static string Get2LetterISOCodeFromSystemLanguage(this SystemLanguage lang)
        {
            // Starting at en makes English the fallback: since the switch has no default branch,
            // any SystemLanguage value without a case below keeps this value.
            var returnStr = "en";

            switch (lang)
            {
                case SystemLanguage.Afrikaans:
                    returnStr = "af";
                    break;

                case SystemLanguage.Arabic:
                    returnStr = "ar";
                    break;

                case SystemLanguage.Basque:
                    returnStr = "eu";
                    break;

                case SystemLanguage.Belarusian:
                    returnStr = "be";
                    break;

                case SystemLanguage.Bulgarian:
                    returnStr = "bg";
                    break;

                case SystemLanguage.Catalan:
                    returnStr = "ca";
                    break;

                // Only the plain Chinese value is matched here, with no script or region suffix;
                // any other Chinese value in the enum has no case and gets en.
                case SystemLanguage.Chinese:
                    returnStr = "zh";
                    break;

                case SystemLanguage.Czech:
                    returnStr = "cs";
                    break;

                case SystemLanguage.Danish:
                    returnStr = "da";
                    break;

                case SystemLanguage.Dutch:
                    returnStr = "nl";
                    break;

                case SystemLanguage.English:
                    returnStr = "en";
                    break;

                case SystemLanguage.Estonian:
                    returnStr = "et";
                    break;

                case SystemLanguage.Faroese:
                    returnStr = "fo";
                    break;

                case SystemLanguage.Finnish:
                    returnStr = "fi";
                    break;

                case SystemLanguage.French:
                    returnStr = "fr";
                    break;

                case SystemLanguage.German:
                    returnStr = "de";
                    break;

                case SystemLanguage.Greek:
                    returnStr = "el";
                    break;

                // Hebrew yields iw, the older ISO 639 code, not he; consumers comparing against
                // this result must expect iw.
                case SystemLanguage.Hebrew:
                    returnStr = "iw";
                    break;

                case SystemLanguage.Hungarian:
                    returnStr = "hu";
                    break;

                case SystemLanguage.Icelandic:
                    returnStr = "is";
                    break;

                // Indonesian likewise yields the older code in rather than id.
                case SystemLanguage.Indonesian:
                    returnStr = "in";
                    break;

                case SystemLanguage.Italian:
                    returnStr = "it";
                    break;

                case SystemLanguage.Japanese:
                    returnStr = "ja";
                    break;

                case SystemLanguage.Korean:
                    returnStr = "ko";
                    break;

                case SystemLanguage.Latvian:
                    returnStr = "lv";
                    break;

                case SystemLanguage.Lithuanian:
                    returnStr = "lt";
                    break;

                // Norwegian gets the generic no, not nb or nn.
                case SystemLanguage.Norwegian:
                    returnStr = "no";
                    break;

                case SystemLanguage.Polish:
                    returnStr = "pl";
                    break;

                case SystemLanguage.Portuguese:
                    returnStr = "pt";
                    break;

                case SystemLanguage.Romanian:
                    returnStr = "ro";
                    break;

                case SystemLanguage.Russian:
                    returnStr = "ru";
                    break;

                // SerboCroatian gets sh, a code for the combined language rather than sr, hr or
                // bs.
                case SystemLanguage.SerboCroatian:
                    returnStr = "sh";
                    break;

                case SystemLanguage.Slovak:
                    returnStr = "sk";
                    break;

                case SystemLanguage.Slovenian:
                    returnStr = "sl";
                    break;

                case SystemLanguage.Spanish:
                    returnStr = "es";
                    break;

                case SystemLanguage.Swedish:
                    returnStr = "sv";
                    break;

                case SystemLanguage.Thai:
                    returnStr = "th";
                    break;

                case SystemLanguage.Turkish:
                    returnStr = "tr";
                    break;

                case SystemLanguage.Ukrainian:
                    returnStr = "uk";
                    break;

                // Unknown is mapped explicitly to en, the same value as the fallback, so callers
                // see it exactly as English.
                case SystemLanguage.Unknown:
                    returnStr = "en";
                    break;

                case SystemLanguage.Vietnamese:
                    returnStr = "vi";
                    break;
            }

            // Example: SystemLanguage.Japanese sets returnStr to ja in its case, break leaves the
            // switch, and ja is returned.
            return returnStr;
        }
    }
}

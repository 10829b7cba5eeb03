/*
 * Holds one localisation key and looks it up through Brivator.Localisation on every call, so the
 * struct never caches any text. Plain lookup, positional formatting of up to five arguments
 * through ZString, and named replacements given in several input shapes all end in GetText or
 * GetTextWithReplacements. ToString returns the localised text, so GetLocalisationKey is the only
 * way to read the raw key.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;

namespace GARRAREX
{
    /// <summary>
    /// As a struct, a default instance holds a null key, and every lookup passes that null on to
    /// Brivator.Localisation.
    /// </summary>
    public struct LocalisationKey
    {
        private readonly string m_localisationKey;

        public LocalisationKey(string targetLocalisationKey)
        {
            m_localisationKey = targetLocalisationKey;
        }

        public string Localise()
        {
            return Brivator.Localisation.GetText(m_localisationKey);
        }

        public string Localise(params object[] format)
        {
            // A null or empty argument array returns the unformatted text, so placeholders such as
            // {0} stay literal.
            if (format == null || format.Length == 0)
            {
                return Localise();
            }

            var output = "";

            // Each count maps to a fixed-arity ZString overload, so two arguments call
            // Format(text, a, b). More than five arguments reach the default branch and throw.
            switch (format.Length)
            {
                case 1:
                    output = ZString.Format(Localise(), format[0]);
                    break;
                case 2:
                    output = ZString.Format(Localise(), format[0], format[1]);
                    break;
                case 3:
                    output = ZString.Format(Localise(), format[0], format[1], format[2]);
                    break;
                case 4:
                    output = ZString.Format(Localise(), format[0], format[1], format[2], format[3]);
                    break;
                case 5:
                    output = ZString.Format(Localise(), format[0], format[1], format[2], format[3], format[4]);
                    break;
                default:
                    throw new Exception("Please add more implementations for bigger params text");
            }

            return output;
        }

        public string LocaliseWithReplacements(KeyValuePair<string, string> replacements)
        {
            return Brivator.Localisation.GetTextWithReplacements(m_localisationKey, replacements);
        }

        public string LocaliseWithReplacements(Dictionary<string, string> replacements)
        {
            return Brivator.Localisation.GetTextWithReplacements(m_localisationKey, replacements);
        }

        public string LocaliseWithReplacements(params (string, string)[] replacements)
        {
            var newReplacements = new Dictionary<string, string>(replacements.Length);
            
            for (var i = 0; i < replacements.Length; i++)
            {
                var (stringToReplace, stringReplacement) = replacements[i];

                // A pair with either side null is logged and dropped, and the remaining pairs
                // still apply.
                if (stringToReplace == null || stringReplacement == null)
                {
                    LogService.Log(ZString.Format("Error replacing localisation value on key {0}",m_localisationKey),null,"C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Brivator\\Core\\LocalisationKey.cs");
                    continue;
                }
                
                // TryAdd keeps the first value for a repeated key. For example, ("{n}","1")
                // followed by ("{n}","2") uses "1" and logs the second pair.
                var success = newReplacements.TryAdd(stringToReplace, stringReplacement);

                if (success == false)
                {
                    LogService.Log(ZString.Format("Error add replacement {0}:{1} localisation value on key {2}",stringToReplace,stringReplacement,m_localisationKey),null,"C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Brivator\\Core\\LocalisationKey.cs");
                }
            }

            return Brivator.Localisation.GetTextWithReplacements(m_localisationKey, newReplacements);
        }
        
        public string LocaliseWithReplacement(string source, string replacement)
            => LocaliseWithReplacements(new KeyValuePair<string, string>(source, replacement));

        /// <summary>
        /// The replacement key is localised first, and its text is then substituted as a plain
        /// string.
        /// </summary>
        public string LocaliseWithReplacement(string source, LocalisationKey replacement)
            => LocaliseWithReplacement(source, replacement.Localise());

        public bool Exist()
        {
            return Brivator.Localisation.IsKeyLocalised(m_localisationKey);
        }

        /// <summary>
        /// Returns the localised text, not the key, so string interpolation of this struct triggers
        /// a lookup.
        /// </summary>
        public override string ToString()
        {
            return Localise();
        }

        public string GetLocalisationKey()
        {
            return m_localisationKey;
        }
    }
}

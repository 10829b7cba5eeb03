/*
 * Holds the username rules for sign-up: minimum and maximum length, with per-locale overrides of
 * the minimum keyed by string.
 */
using System.Collections.Generic;
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    public class SignUp {
        public Username_ Username;
        
        public class Username_ {
            public Dictionary<string, int> LocaleOverrideMinimum;
            public int MinimumLength;
            public int MaximumLength;
        }
    }
}

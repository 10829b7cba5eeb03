/*
 * Holds the shopfront tabs as an array of untyped dictionaries.
 */
using System.Collections.Generic;
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    public class Shopfronts {
        public Dictionary<string, object>[] Tabs;
    }
}

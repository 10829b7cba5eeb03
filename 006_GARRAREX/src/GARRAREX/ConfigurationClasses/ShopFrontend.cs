/*
 * Holds shop frontend data as untyped dictionaries: disabled categories, a general config, and
 * arrays of frontend and category entries.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    public class ShopFrontend {
        public Dictionary<string, object> DisabledCategories;
        public Dictionary<string, object>[] Frontend;
        public Dictionary<string, object> Config;
        public Dictionary<string, object>[] Categories;
    }
}

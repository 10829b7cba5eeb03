/*
 * Maps string keys to image URLs for the shop.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.ConfigurationClasses {
    public class Shop {
        public Dictionary<string, string> ImageUrls;
    }
}

/*
 * Holds a single switch for sharing from the shop.
 */
namespace GARRAREX.ConfigurationClasses {
    public class ShareSettings {
        public Shop_ Shop;

        public class Shop_ {
            public bool shareEnabled;
        }
    }
}

using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// The shop's item database as the CDN stand-in serves it: items, brands and lookup names read into the
    /// Shop service, requests made before the read waiting for it, an item's price on and off sale, and each item for
    /// sale in the web API's catalogue.
    /// </summary>
    [Collection("Shop006")]
    public class ShopDatabaseTests
    {
        private static string DatabaseFile()
        {
            var folder = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs/Server/Game/cdn/content/asset_db/Database1/LifeEnglish.db2");
        }

        [Fact]
        public void ServedDatabaseGivesItemsTheirPriceBrandAndNames()
        {
            var shop = new GameObject("Shop").AddComponent<Shop>();
            var pending = shop.GetItemAsync("dress_gala_01");
            Assert.True(pending.IsPending);

            bool? loaded = null;
            string file = DatabaseFile();
            shop.DatabaseBundleCallback(ok => loaded = ok, File.ReadAllBytes(file), file);

            Assert.True(loaded);
            ShopItem dress = pending.Get();
            Assert.Equal(ShopItem.Types.eCostType.Gems, dress.CostType);
            Assert.Equal(25, dress.SaleCost);
            Assert.Equal("female01", dress.CategoryAsString);
            Assert.Equal(ShopItem.eGender.FEMALE, dress.Gender);
            Assert.Equal("Front Row", shop.GetBrandItem(dress.BrandID).Name);
            Assert.Equal(1, shop.BrandIDToItemCount[dress.BrandID]);
            Assert.Equal(dress.Type, ShopItemIndex.AvakinType.Index());
            Assert.Null(shop.GetItemSync("not_in_database"));
            // Each item it offers for sale (not hidden, no bundle, a price) is in the web API's catalogue, so its purchase finds it (the radio's answered 404).
            var catalogue = StubServer.Game.GameData.Load(file.Replace("cdn/content/asset_db/Database1/LifeEnglish.db2", "Data/seed.json")).Catalogue;
            foreach (ShopItem item in shop.GetAllItemsAsync().Get())
            {
                Assert.True(item.Hidden || item.IsBundle || item.Cost <= 0 || catalogue.ContainsKey(item.ID), item.ID + " is not in the catalogue");
            }

            dress.OnSale = true;
            dress.SalePrice = 20;
            Assert.Equal(20, dress.SaleCost);
        }

        [Fact]
        public void UnreadableDatabaseFailsTheWaitingRequests()
        {
            var shop = new GameObject("Shop").AddComponent<Shop>();
            var pending = shop.GetAllItemsAsync();

            bool? loaded = null;
            shop.DatabaseBundleCallback(ok => loaded = ok, Encoding.UTF8.GetBytes("not a database"), "broken.db2");

            Assert.False(loaded);
            Assert.True(pending.IsFailure);
        }
    }
}

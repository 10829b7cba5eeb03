/*
 * Holds the shop currency names as plain strings.
 */
namespace GARRAREX.ConfigurationClasses {
	public class ShopCurrencies {
		public string[] currencies;
	}
}

using System;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class HardCurrencyConversion : MetricEventContainer
	{
		// mandatory
		private string Scope; // One of 'slots' or 'eliminator'
		private long AmountNeeded; // ONLY use int64
		private long AmountConverted; // ONLY use int64
		private long AmountReceived; // ONLY use int64
		/// <summary>
		/// The currency and action strings are stored unchecked, so values outside the listed ones
		/// are sent as given.
		/// </summary>
		private string StartCurrency; // One of 'coins', 'credits'
		private string EndCurrency; // One of 'coins', 'credits'
		private string Action; // One of 'manual_buy', 'auto_buy', 'manual_sell', 'auto_sell'

		// Optional fields
		private string SecondaryScope; // Full contest name for Slots, or game name for Eliminator

		// fluent setters
		public HardCurrencyConversion SetScope ( string value ) { Scope = value; parameters["scope"] = value; return this;}
		/// <summary>
		/// secondary_scope is optional and present only once this is called.
		/// </summary>
		public HardCurrencyConversion SetSecondaryScope ( string value ) { SecondaryScope = value; parameters["secondary_scope"] = value; return this;}
		public HardCurrencyConversion SetAmountNeeded ( long value ) { AmountNeeded = value; parameters["amount_needed"] = value; return this;}
		public HardCurrencyConversion SetAmountConverted ( long value ) { AmountConverted = value; parameters["amount_converted"] = value; return this;}
		public HardCurrencyConversion SetAmountReceived ( long value ) { AmountReceived = value; parameters["amount_received"] = value; return this;}
		public HardCurrencyConversion SetStartCurrency ( string value ) { StartCurrency = value; parameters["start_currency"] = value; return this;}
		public HardCurrencyConversion SetEndCurrency ( string value ) { EndCurrency = value; parameters["end_currency"] = value; return this;}
		public HardCurrencyConversion SetAction ( string value ) { Action = value; parameters["action"] = value; return this;}

		/// <summary>
		/// Scope is not a constructor argument, so the scope key exists only after SetScope is
		/// chained. The three amounts are stored independently, and nothing here checks how they
		/// relate.
		/// </summary>
		public HardCurrencyConversion ( long AmountNeeded, long AmountConverted, long AmountReceived, string StartCurrency, string EndCurrency, string Action ) : base("hard_currency_conversion")
		{
			SetAmountNeeded(AmountNeeded);
			SetAmountConverted(AmountConverted);
			SetAmountReceived(AmountReceived);
			SetStartCurrency(StartCurrency);
			SetEndCurrency(EndCurrency);
			SetAction(Action);

		}
	}
}

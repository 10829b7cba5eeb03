/*
 * Tracks integer currency balances keyed by currency id on top of ValueTracker, and holds a static
 * catalogue of currency definitions read from config. The static Deserialise must run first. It
 * builds the catalogue that GetDefinition, GetDefinedValue, ShopCurrencyDefinitions and the
 * dictionary Update rely on, and until it has run, Update(data) does nothing. Each
 * CurrencyDefinition parses its own icons, colours and display name, filling missing fields from
 * others. Balances can be replaced wholesale by Set, summed in by Merge, or changed per key from
 * server dictionaries through Update and Increment.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX
{
    public class Wallet : ValueTracker<int>
	{
		/// <summary>
		/// Display data for one currency, filled only through Deserialise. The getters supply
		/// fallbacks, so a large or multi icon path is empty only when the small icon path is empty
		/// too.
		/// </summary>
		public class CurrencyDefinition
		{
			private const string IdKey = "Id";
			private const string SmallIconKey = "Icon";
			private const string LargeIconKey = "LargeIcon";
			private const string MultiIconKey = "MultiIcon";
			private const string LocaKey = "LocaKey";
			private const string PrimaryColourKey = "Colour";
			private const string SecondaryColourKey = "SecondColour";
			private const string IconColourKey = "IconColour";
			private const string DisplayStringKey = "DisplayString";

			private string m_Id = string.Empty;
			private string m_SmallIconPath = string.Empty;
			private string m_LargeIconPath = string.Empty;
			private string m_MultiIconPath = string.Empty;
			private string m_Loca = string.Empty;
			private Color m_PrimaryColour = Color.white;
			private Color? m_SecondaryColour;
			private Color? m_IconColour;
			private string m_DisplayString = string.Empty;

			public string Id => m_Id;

			public string SmallIconPath => m_SmallIconPath;

			public string LargeIconPath => string.IsNullOrEmpty(m_LargeIconPath) ? SmallIconPath : m_LargeIconPath;

			/// <summary>
			/// The icon paths fall back in a chain: multi icon to large icon to small icon. If only
			/// "Icon" is present, all three return the same path.
			/// </summary>
			public string MultiIconPath => string.IsNullOrEmpty(m_MultiIconPath) ? LargeIconPath : m_MultiIconPath;

			public string Localisation => m_Loca;

			public Color PrimaryColour => m_PrimaryColour;

			/// <summary>
			/// The secondary colour falls back to the primary colour, and the icon colour falls
			/// back to white. The primary colour stays white unless "Colour" was present.
			/// </summary>
			public Color SecondaryColour => m_SecondaryColour ?? m_PrimaryColour;

			public Color IconColour => m_IconColour ?? Color.white;

			public string DisplayString => m_DisplayString;

			/// <summary>
			/// This reads the raw large-icon field rather than the property, so a currency with
			/// only a small icon is not shown on the award screen even though LargeIconPath returns
			/// a path for it.
			/// </summary>
			public bool DisplayOnAwardScreen => false == string.IsNullOrEmpty(m_LargeIconPath);

			public void Deserialise(Dictionary<string, object> data)
			{
				// Missing ids and paths become empty strings. An entry without "Id" therefore gets
				// an empty id, which the catalogue then uses as its key.
				data.GetValidEntry(IdKey, out m_Id, string.Empty);
				data.GetValidEntry(SmallIconKey, out m_SmallIconPath, string.Empty);
				data.GetValidEntry(LargeIconKey, out m_LargeIconPath, string.Empty);
				data.GetValidEntry(MultiIconKey, out m_MultiIconPath, string.Empty);
				data.GetValidEntry(DisplayStringKey, out m_DisplayString, string.Empty);

				// Check for the presence of colour values.
				if (data.GetValidEntry(PrimaryColourKey, out string colourString, string.Empty))
				{
					// Each colour overwrites its default only when its key is present; the text is
					// converted by FromHexString.
					m_PrimaryColour = colourString.FromHexString();
				}
				if (data.GetValidEntry(SecondaryColourKey, out colourString, string.Empty))
				{
					m_SecondaryColour = colourString.FromHexString();
				}
				if (data.GetValidEntry(IconColourKey, out colourString, string.Empty))
				{
					m_IconColour = colourString.FromHexString();
				}

				// This runs after the id has been read, so the fallback name and the warning can
				// both use it.
				DeserializeLocalisation(data);
			}

			/// <summary>
			/// The name is resolved in order. A plain string under "LocaKey" is translated if
			/// localisation knows it, and used literally otherwise. Failing that, a per-language
			/// dictionary is read for the current language tag, then for the entry at
			/// m_LanguageType[0]. Failing both, the currency id is used.
			/// </summary>
			private void DeserializeLocalisation(IDictionary<string, object> data)
			{
				if (data.GetValidEntry(LocaKey, out string localey, null))
				{
					m_Loca = Brivator.Localisation.IsKeyLocalised(localey) ? Brivator.Localisation.GetText(localey) : localey;
					return;
				}

				// For example, a "LocaKey" dictionary that has no entry for the current tag but
				// has one for m_LanguageType[0] yields that second entry's text.
				if (data.GetValidEntry(LocaKey, out Dictionary<string, object> localeyDict, null))
				{
					if (localeyDict.GetValidEntry(Brivator.Localisation.LanguageTag, out string currentStringTag, null))
					{
						m_Loca = currentStringTag;
						return;
					}
					if (localeyDict.GetValidEntry(Brivator.Localisation.m_LanguageType[0], out string englishStringTag, null))
					{
						m_Loca = englishStringTag;
						return;
					}
				}

				LogService.LogWarning($"Warning: Currency Definition: {Id} is missing localisation data");
				// The id stands in as the display name, so the currency still has a non-empty
				// label whenever it has an id.
				m_Loca = Id;
			}
		}

		public const string CrownsKey = "crowns";
		public const string CoinsKey = "coins";
		public const string GemsKey = "gems";
		public const string NormalBoostTokensKey = "bmachine_normal";
		public const string SuperBoostTokensKey = "bmachine_super";
		public const string AgeVerificationTokenKey = "AgeVerificationVoucher";
		public const string CraftCoinsKey = "craft_coins";
		public const string CraftCoinsPendingKey = "craft_coins_pending";

		private const string CurrencyDefinitionKey = "CurrencyDef";
		private const string DefinitionKey = "Definitions";

		public int Crowns => GetValue(CrownsKey);
		public int Coins => GetValue(CoinsKey);
		public int Gems => GetValue(GemsKey);
		public int NormalBoostTokens => GetValue(NormalBoostTokensKey);
		public int SuperBoostTokens => GetValue(SuperBoostTokensKey);
		public int AgeVerificationTokens => GetValue(AgeVerificationTokenKey);

		/// <summary>
		/// These fields are static, so all Wallet instances share them. They stay null until
		/// Deserialise finds a "CurrencyDef" section.
		/// </summary>
		private static Dictionary<string, CurrencyDefinition> m_ShopCurrencyDefinitions = null;
		private static Dictionary<string, CurrencyDefinition> m_CurrencyDefinitions = null;

		/// <summary>
		/// Gets the shop currency definitions as defined by the config.
		/// </summary>
		public static Dictionary<string, CurrencyDefinition> ShopCurrencyDefinitions
		{
			get
			{
				// The shop subset is built on first access from the full catalogue, keeping only
				// the ids listed in the "ShopCurrencies" config. The result is cached, so a later
				// Deserialise does not refresh it.
				if (null != m_ShopCurrencyDefinitions)
				{
					return m_ShopCurrencyDefinitions;
				}

				Services.Configuration.GetValue("ShopCurrencies", out ShopCurrencies shopCurrencies);
				m_ShopCurrencyDefinitions = m_CurrencyDefinitions.Where(pair => shopCurrencies.currencies.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
				return m_ShopCurrencyDefinitions;
			}
		}

		/// <summary>
		/// Retrieves the value of a given cost type.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if the cost type is invalid.</exception>
		public int GetShopCostTypeValue(ShopItem.Types.eCostType costType)
		{
			// Free costs nothing, so it reports 0 without reading any balance; an unrecognised
			// enum value throws.
			switch (costType)
			{
				case ShopItem.Types.eCostType.Crowns: return Crowns;
				case ShopItem.Types.eCostType.Coins: return Coins;
				case ShopItem.Types.eCostType.Gems: return Gems;
				case ShopItem.Types.eCostType.Free: return 0;
				default: throw new ArgumentOutOfRangeException(nameof(costType), costType, null);
			}
		}

        /// <summary>
        /// Returns 0 for any id that has no definition, even if a balance is stored under that key.
        /// Otherwise it reads the balance under the definition's Id.
        /// </summary>
        public int GetDefinedValue(string id)
	    {
            CurrencyDefinition definition = GetDefinition(id);
            if (definition == null)
	        {
	            return 0;
            }

            return GetValue(definition.Id);
	    }

        /// <summary>
        /// Adds the amount found under the same key in data to the current balance. A missing or
        /// unreadable entry adds 0. For example, a balance of 50 with data {"coins": 20} becomes
        /// 70.
        /// </summary>
        public void Increment(string key, IDictionary<string, object> data)
        {
            int oldValue = GetValue(key);

            data.GetValidEntry(key, out int incremental, 0);

            Update(key, oldValue + incremental);
        }

        /// <summary>
        /// Every key in data is written, including keys with no currency definition. The catalogue
        /// check only decides whether anything happens at all.
        /// </summary>
        public void Update(IDictionary<string, object> data)
        {
            if (m_CurrencyDefinitions == null) return;

			foreach (KeyValuePair<string, object> kvp in data)
			{
				Update(kvp.Key, GetNewValue(kvp.Key, data));
			}
        }

        private int GetNewValue(string key, IDictionary<string, object> data)
        {
            // The current balance is passed as the default, so an entry that cannot be read as an
            // int leaves that balance unchanged.
            data.GetValidEntry(key, out int value, GetValue(key));

            return value;
		}

        public void Set(Wallet wallet)
        {
            // A fresh dictionary replaces the old one before copying, so a null or empty source
            // leaves this wallet with no balances.
            m_Data = new Dictionary<string, int>();

            if (wallet?.m_Data == null || wallet.m_Data.Count == 0) return;

            foreach (KeyValuePair<string, int> kvp in wallet.m_Data)
            {
                m_Data.Add(kvp.Key, kvp.Value);
            }
        }

        public void Merge(Wallet wallet)
        {
            // Adds balances key by key. For example, this wallet holding {coins: 10} merged with
            // {coins: 5, gems: 2} becomes {coins: 15, gems: 2}. A null or empty source changes
            // nothing.
            if (wallet?.m_Data == null || wallet.m_Data.Count == 0) return;

            foreach (KeyValuePair<string, int> kvp in wallet.m_Data)
            {
                if (m_Data.ContainsKey(kvp.Key)) m_Data[kvp.Key] += kvp.Value;

                else m_Data.Add(kvp.Key, kvp.Value);
            }
        }

        public static CurrencyDefinition GetDefinition(string id)
        {
            // Returns null when the catalogue is missing or empty, or when the id is not in it.
            if (m_CurrencyDefinitions == null || m_CurrencyDefinitions.Count == 0) return null;

            m_CurrencyDefinitions.TryGetValue(id, out var result);

            return result;
        }

		public static CurrencyDefinition GetDefinition(ShopItem.Types.eCostType costType)
		{
			// Maps each cost type to its currency key. Free has no definition and returns null.
			switch (costType)
			{
				case ShopItem.Types.eCostType.Coins: return GetDefinition(CoinsKey);
				case ShopItem.Types.eCostType.Crowns: return GetDefinition(CrownsKey);
				case ShopItem.Types.eCostType.Gems: return GetDefinition(GemsKey);
				case ShopItem.Types.eCostType.Free: return null;
				default: throw new ArgumentOutOfRangeException(nameof(costType), costType, null);
			}

		}


        public static void Deserialise(Dictionary<string, object> data)
        {
            // When "CurrencyDef" is absent, the existing catalogue is left as it is. Otherwise the
            // catalogue is replaced, and it stays empty if "Definitions" is missing.
            if (!data.GetValidEntry(CurrencyDefinitionKey, out Dictionary<string, object> currencyDefinitions, null))
            {
                return;
            }

            m_CurrencyDefinitions = new Dictionary<string, CurrencyDefinition>();

            if (currencyDefinitions.GetValidEntry(DefinitionKey, out Dictionary<string, object>[] definitions, null))
            {
                for (int i = 0; i < definitions.Length; ++i)
                {
                    var currencyDefinition = new CurrencyDefinition();
                    currencyDefinition.Deserialise(definitions[i]);
                    // Dictionary.Add throws on a duplicate key, so two definitions with the same
                    // Id, including two without any Id, stop the load partway through.
                    m_CurrencyDefinitions.Add(currencyDefinition.Id, currencyDefinition);
                }
            }
        }
    }
}

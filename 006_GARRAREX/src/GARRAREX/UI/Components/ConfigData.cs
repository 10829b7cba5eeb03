/*
 * Holds a fixed config type and an optional ID. It is built either directly or from a dictionary,
 * where the "Type" string is parsed case-insensitively into eConfigType and the "ID" entry fills
 * ID.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	[Serializable]
	public class ConfigData
	{
		public enum eConfigType
		{
			None,
			Preset,
			User,
			Self,
			Who,
			// The quick shop's preview of the player, and of the gift's recipient.
			QuickShop,
			QuickShopWho
		}
		
		public readonly eConfigType ConfigType = eConfigType.None;
        public readonly string ID = null;

        public ConfigData(Dictionary<string, object> dict)
        {
            dict.GetValidEntry("Type", out string type);
            
            // A "Type" that names no eConfigType member makes Enum.Parse throw, so the constructor
            // fails. Numeric strings such as "2" parse to the matching value.
            ConfigType = (eConfigType)Enum.Parse(typeof(eConfigType), type, true);
            dict.GetValidEntry("ID", out ID);
        }

        public ConfigData(eConfigType configType, string id = null)
		{
            ConfigType = configType;
            ID = id;
		}
	}
}

/*
 * Reads an offer detail's disabled flag, icon URL, text and icon colour from a string-keyed
 * dictionary. Each property is set only when GetValidEntry reports that its key holds a usable
 * value. Otherwise Disabled stays false, IconURL and Text stay null, and IconColor stays white.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.IAP
{
    public class OfferDetail
    {
        private const string DisabledTag = "disabled";
        private const string IconTag = "icon";
        private const string TextTag = "text";
        private const string ColorTag = "color";

        public bool Disabled { get; }
        public string Text { get; }
        public string IconURL { get; }
        public Color IconColor { get; } = Color.white;

        public OfferDetail(IDictionary<string, object> data)
        {
            if (data.GetValidEntry(DisabledTag, out bool disabled, false))
            {
                Disabled = disabled;
            }

            if (data.GetValidEntry(IconTag, out string iconURL, null))
            {
                IconURL = iconURL;
            }

            if (data.GetValidEntry(TextTag, out string text, null))
            {
                Text = text;
            }

            // The colour arrives as a hex string and is converted with FromHexString. A missing or
            // invalid entry keeps the white default.
            if (data.GetValidEntry(ColorTag, out string color, null))
            {
                IconColor = color.FromHexString();
            }
        }
    }
}

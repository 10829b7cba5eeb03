/*
 * Relabels a store tile only for offers whose UniqueID starts with IdPrefix; a null tile or offer,
 * an empty name or any other ID leaves the tile untouched. The title is the offer name, except
 * that a name without a space is replaced by a fixed pack name when the ID ends in "_max" or
 * "_boss". Both texts are written to child text components found by their object names.
 */
using System;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using UnityEngine;

namespace Valmetix
{
    // The coins store's tile labels for jb_coins_ offers: the title and the buy button text.
    public static class CoinPackTile
    {
        public const string IdPrefix = "jb_coins_";
        public const string BuyText = "Buy on Discord";

        public static void Label(Component tile, IAPOffer offer)
        {
            if (tile == null || offer == null || string.IsNullOrEmpty(offer.Name)
                || offer.UniqueID == null || !offer.UniqueID.StartsWith(IdPrefix, StringComparison.Ordinal))
            {
                return;
            }

            string title = offer.Name;
            // For example, an offer named "Coins" whose ID ends in "_max" is titled "Legend Pack",
            // while "500 Coins" keeps its name.
            if (!title.Contains(" "))
            {
                if (offer.UniqueID.EndsWith("_max"))
                    title = "Legend Pack";
                else if (offer.UniqueID.EndsWith("_boss"))
                    title = "Super Pack";
            }

            // The true argument includes inactive children, and every child with a matching name
            // is set.
            foreach (GARRAREXTextMeshProUGUI text in tile.GetComponentsInChildren<GARRAREXTextMeshProUGUI>(true))
            {
                switch (text.gameObject.name)
                {
                    case "ItemSummaryText":
                        text.text = title;
                        break;
                    case "BuyText":
                        text.text = BuyText;
                        break;
                }
            }
        }
    }
}

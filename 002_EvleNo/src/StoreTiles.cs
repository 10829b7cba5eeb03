using System;
using System.Reflection;
using UnityEngine;

namespace EvleNo;

/// <summary>
/// Gives the link of a coins bundle offered by the server, and a buy label, to the
/// matching parts of its shop tile.
/// </summary>
public static class StoreTiles
{
    private const string IdPrefix = "jb_coins_";

    private const string BuyText = "Buy on Discord";

    /// <summary>
    /// Called when a tile is set up for an offer. Only offers whose id starts with the
    /// coins prefix and that carry a link are touched.
    /// </summary>
    public static void OnSetupFree(object button, object offer)
    {
        try
        {
            if (!(button is Component tile) || tile == null || offer == null) return;
            var type = offer.GetType();

            var id = type.GetProperty("id")?.GetValue(offer) as string;
            var link = type.GetProperty("link")?.GetValue(offer) as string;
            if (string.IsNullOrEmpty(link) || id == null || !id.StartsWith(IdPrefix, StringComparison.Ordinal)) return;

            var tileType = Type.GetType("Avakin_Shop_NEW.Tile, Assembly-CSharp");
            var property = tileType?.GetProperty("OfferLink");
            if (property == null) return;

            foreach (var child in tile.GetComponentsInChildren(tileType, true))
            {
                if (child.gameObject.name == "JbBuyOnDiscord") property.SetValue(child, link);
                else if (child.gameObject.name == "JbManual") property.SetValue(child, BuyText);
            }
        }
        catch (Exception error) { Debug.LogException(error); }
    }
}

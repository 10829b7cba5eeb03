/*
 * Inventory item with a default colour, plus optional colour sets and their settings.
 */
using UnityEngine;

namespace Inventory.Interfaces
{
    public interface IColourItem : IInventoryItem
    {
        Color32 DefaultColor { get; }
        bool HasColorSets { get; }
        ColorSettings ColorParams { get; }

    }
}

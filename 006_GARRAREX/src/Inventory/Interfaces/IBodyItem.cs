/*
 * Equipment item with tattoo data and a body morph check.
 */
using Google.Protobuf.Collections;
using UnityEngine;

namespace Inventory.Interfaces
{
    public interface IBodyItem : IEquipmentItem
    {
        AvatarTattooData TattooData { get; }
        bool AllowBodyMorphItem();
    }
}

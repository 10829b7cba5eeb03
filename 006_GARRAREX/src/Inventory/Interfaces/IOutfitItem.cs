namespace Inventory.Interfaces
{
    /// <summary>
    /// An equipment item that is a piece of an outfit (clothing worn in an outfit slot), as a
    /// player-made (UGC) outfit item is.
    /// </summary>
    public interface IOutfitItem : IEquipmentItem
    {
    }
}

namespace Inventory.Interfaces
{
    /// <summary>
    /// An item placed in a room (furniture, petkins, golems): it carries the colours it can be
    /// tinted with.
    /// </summary>
    public interface IPlacementItem
    {
        ColorSettings ColorParams { get; }
    }
}

/*
 * Placeable item flagged as a golem object or not.
 */
namespace Inventory.Interfaces
{
    public interface IGolemItem : IPlacementItem
    {
        bool GolemObject { get; }

    }
}

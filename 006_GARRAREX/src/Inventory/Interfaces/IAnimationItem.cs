/*
 * Equipment item with animation data, and with rule sets counted and fetched by index per action.
 */
namespace Inventory.Interfaces
{
    public interface IAnimationItem : IEquipmentItem
    {
        AnimationData AnimationParams { get; }

        int GetRuleSetCount(ActionRuleSet.Types.eAction lAction);
        string GetRuleSetID(ActionRuleSet.Types.eAction lAction, int lIdx = 0);
    }
}

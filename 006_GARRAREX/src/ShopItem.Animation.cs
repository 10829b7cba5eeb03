using Inventory.Interfaces;

/// <summary>
/// The item as an animation the avatar plays (a dance, a pose, a paired interaction): its
/// animation data and its action rules by index.
/// </summary>
public sealed partial class ShopItem : IAnimationItem
{
	/// <summary>How many rules the item sets for action.</summary>
	public int GetRuleSetCount(ActionRuleSet.Types.eAction lAction)
	{
		int count = 0;
		foreach (ActionRuleSet ruleSet in Rules)
		{
			if (ruleSet.Action == lAction)
			{
				count += ruleSet.Rules.Count;
			}
		}
		return count;
	}

	/// <summary>The item's rule for action at lIdx (0 to GetRuleSetCount - 1), as text; null past the end.</summary>
	public string GetRuleSetID(ActionRuleSet.Types.eAction lAction, int lIdx)
	{
		foreach (ActionRuleSet ruleSet in Rules)
		{
			if (ruleSet.Action != lAction)
			{
				continue;
			}
			if (lIdx < ruleSet.Rules.Count)
			{
				return ruleSet.Rules[lIdx].ToString();
			}
			lIdx -= ruleSet.Rules.Count;
		}
		return null;
	}
}

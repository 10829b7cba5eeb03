/// <summary>
/// The item's action rules and its body-morph kind.
/// </summary>
public sealed partial class ShopItem
{
	/// <summary>
	/// Whether the item goes in the avatar's body morph slot.
	/// </summary>
	public bool IsBodyMorphItem => SlotName == nameof(AvakinBody.AvakinEnums.eSlots.bodymorphs);

	/// <summary>
	/// The first rule the item sets for action, as text; null when it sets none.
	/// </summary>
	public string GetRuleSetID(ActionRuleSet.Types.eAction action)
	{
		foreach (ActionRuleSet ruleSet in Rules)
		{
			if (ruleSet.Action == action && ruleSet.Rules.Count > 0)
			{
				return ruleSet.Rules[0].ToString();
			}
		}

		return null;
	}
}

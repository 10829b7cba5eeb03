using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// What makes an outfit dressed enough for a contest: items never allowed ("disallowed_ids"),
	/// and rules ("rules"), one of which must hold. A rule holds when all its conditions do; a
	/// condition names a slot ("slot") whose item must carry one of "allowed_tags", and, when
	/// "required", must hold an item other than the default unless the slot named by
	/// "is_excluded_by" holds an item that excludes it.
	/// </summary>
	public class FashionBasicOutfitRules
	{
		public class Condition
		{
			public string Slot;
			public string[] AllowedTags;
			public bool Required;
			public string IsExcludedBy;
		}

		public class Rule
		{
			public List<Condition> Conditions = new List<Condition>();
		}

		public string[] DisallowedIds;
		public List<Rule> Rules = new List<Rule>();

		public void Deserialise(Dictionary<string, object> data)
		{
			data.GetValidEntry("disallowed_ids", out DisallowedIds);
			Rules = new List<Rule>();
			if (!data.GetValidEntry("rules", out Dictionary<string, object>[] rules))
			{
				return;
			}

			foreach (Dictionary<string, object> ruleData in rules)
			{
				Rule rule = new Rule();
				if (ruleData.GetValidEntry("conditions", out Dictionary<string, object>[] conditions))
				{
					foreach (Dictionary<string, object> conditionData in conditions)
					{
						Condition condition = new Condition();
						conditionData.GetValidEntry("slot", out condition.Slot);
						conditionData.GetValidEntry("allowed_tags", out condition.AllowedTags);
						conditionData.GetValidEntry("required", out condition.Required);
						conditionData.GetValidEntry("is_excluded_by", out condition.IsExcludedBy);
						rule.Conditions.Add(condition);
					}
				}
				Rules.Add(rule);
			}
		}
	}
}

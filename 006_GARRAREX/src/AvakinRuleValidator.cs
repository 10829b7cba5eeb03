using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using Inventory.Interfaces;
using JsonFx.Json;
using Newtonsoft.Json;

/// <summary>
/// Checks avatars and interactions against the rules of the configuration entry "AvakinRules"
/// (rule id → query expression). A rule's query runs on the JSON it is given (an avatar's
/// config, or a context such as {isFriend, isBot, item}) and passes when it yields true.
/// </summary>
public static class AvakinRuleValidator
{
	private const string k_RulesKey = "AvakinRules";

	/// <summary>The outcome of one rule: whether it passed and what its query yielded.</summary>
	public class EvaluationResponse
	{
		public bool success;
		public string result;
	}

	public static bool DoesRuleExist(string ruleId)
	{
		return GetExpression(ruleId) != null;
	}

	/// <summary>Runs the rule on the context; a missing rule fails.</summary>
	public static EvaluationResponse EvaluateContext(string ruleId, Dictionary<string, object> context)
	{
		string expression = GetExpression(ruleId);
		if (expression == null)
		{
			return new EvaluationResponse { success = false, result = null };
		}
		string result = JeeQuery.Do(expression, context);
		return new EvaluationResponse { success = result == "true", result = result };
	}

	/// <summary>Runs the rule on an avatar's config, written out as JSON; the future resolves with the outcome.</summary>
	public static Future<EvaluationResponse> EvaluateConfig(string ruleId, AvakinConfig config)
	{
		Future<EvaluationResponse> future = Future<EvaluationResponse>.Create();
		Dictionary<string, object> json = config == null ? new Dictionary<string, object>() : ToJson(config);
		future.Resolve(EvaluateContext(ruleId, json));
		return future;
	}

	/// <summary>The item as a rule reads it: its id, name and tags.</summary>
	public static Dictionary<string, object> ItemToRuleReadyJson(IItemPickerItem item)
	{
		if (item == null)
		{
			return new Dictionary<string, object>();
		}
		return new Dictionary<string, object>
		{
			{ "id", item.ID },
			{ "name", item.Name },
			{ "tags", new List<int>(item.Tags) },
			{ "category", item.Category }
		};
	}

	private static string GetExpression(string ruleId)
	{
		if (string.IsNullOrEmpty(ruleId) || !Services.Configuration.GetValue(k_RulesKey, out Dictionary<string, object> rules) || rules == null)
		{
			return null;
		}
		return rules.TryGetValue(ruleId, out object expression) ? expression as string : null;
	}

	private static Dictionary<string, object> ToJson(object value)
	{
		return JsonFx.Json.JsonReader.Deserialize(JsonConvert.SerializeObject(value)) as Dictionary<string, object> ?? new Dictionary<string, object>();
	}
}

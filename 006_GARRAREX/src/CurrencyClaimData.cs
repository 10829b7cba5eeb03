/*
 * Describes a currency reward to claim, looking up the currency definition from its key when
 * constructed; showing the currency balance is on by default.
 */
using UnityEngine;
using static GARRAREX.Wallet;

public class CurrencyClaimData : BaseClaimData
{
    public string Key { get; }
    public CurrencyDefinition CurrencyDef { get; }
    public override RewardType Type => RewardType.Currency;
    public bool UseMultiIcon { get; set; }
    public bool ShowCurrencyBalance { get; set; } = true;

    public CurrencyClaimData(string key, int amount, RewardUI rewardUI = null)
    {
        Key = key;
        CurrencyDef = GetDefinition(Key);
        Amount = amount;
        RewardDataUI = rewardUI;
    }
}

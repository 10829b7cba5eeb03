/*
 * Describes a custom reward shown through its own UI, with an optional background URL and a white
 * background.
 */
using GARRAREX.UI;
using UnityEngine;

public class CustomClaimData : BaseClaimData
{
    public override RewardType Type => RewardType.Custom;

    public CustomClaimData(RewardUI rewardUI, string backgroundURL = null)
    {
        RewardDataUI = rewardUI;
        BackgroundURL = backgroundURL;
        BackgroundColor = Color.white;
    }
}

/// <summary>
/// An XP reward: the amount earned, shown with the reward UI the award panel builds for it.
/// </summary>
public class XPClaimData : BaseClaimData
{
    public override RewardType Type => RewardType.Xp;

    public XPClaimData(int amount, RewardUI rewardUI = null)
    {
        Amount = amount;
        RewardDataUI = rewardUI;
    }
}

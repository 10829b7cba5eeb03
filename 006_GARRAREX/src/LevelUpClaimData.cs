/// <summary>A level-up shown by the award panel: the level reached (Amount) with its texts and images.</summary>
public class LevelUpClaimData : BaseClaimData
{
    public override RewardType Type => RewardType.LevelUp;

    public LevelUpClaimData(int level, RewardUI rewardUI = null)
    {
        Amount = level;
        RewardDataUI = rewardUI;
    }
}

/// <summary>
/// Reward data for displaying a badge the user has been awarded, or an amount (such as XP) shown
/// in the badge's style.
/// </summary>
public class BadgeClaimData : BaseClaimData
{
    public override RewardType Type => RewardType.Badge;

    /// <summary>The badge's shop item, or null for an amount shown as a badge.</summary>
    public ShopItem BadgeItem { get; }

    public BadgeClaimData(RewardUI rewardUI = null)
    {
        RewardDataUI = rewardUI;
    }

    public BadgeClaimData(int amount, RewardUI rewardUI = null)
    {
        Amount = amount;
        RewardDataUI = rewardUI;
    }

    public BadgeClaimData(ShopItem badge, RewardUI rewardUI = null)
    {
        BadgeItem = badge;
        Amount = 1;
        RewardDataUI = rewardUI;
    }
}

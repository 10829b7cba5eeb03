using GARRAREX;
using GARRAREX.WebService;

/// <summary>
/// A context menu entry that collects a named reward (once): the server awards it, and what it
/// gives is added to the player's inventory and balances. It leaves the menu once collected.
/// </summary>
public class RewardInteractionEvent : BaseInteractionEvent
{
	private readonly string m_RewardID;

	public RewardInteractionEvent(string text, string icon, ItemInteraction parent, string rewardID) : base(text, icon, parent)
	{
		m_RewardID = rewardID;
	}

	public override void Execute()
	{
		SetEnabled(false);
		WebServices.AwardReward(m_RewardID, true, false).OnFinished = request =>
		{
			if (request.ResponseStatus != eResponseStatus.Success)
			{
				LogService.LogError("Reward interaction failed to collect " + m_RewardID + ": " + request.ExtractResponseErrors());
				SetEnabled(true);
				return;
			}

			Services.User.UpdateInventoryItems(request.ResponseData);
			SetActive(false);
		};
	}
}

namespace GARRAREX.Reward.Wheel
{
	/// <summary>Where a reward wheel is offered; None when a setting names no wheel (parsed from text, so the names are the settings' words).</summary>
	public enum eScope
	{
		None,
		Login,
	}
}

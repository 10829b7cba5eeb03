namespace Brivator
{
	/// <summary>How much of the avatar an action's animation drives: all of it, or the upper body over the current base.</summary>
	public enum eAnimationType
	{
		Full,
		UpperBody
	}

	/// <summary>
	/// Where a requested animation is; it only moves forward, so a later state compares greater.
	/// Idle: nothing asked yet.
	/// </summary>
	public enum eAnimationPlayState
	{
		Idle,
		PENDING,
		LOADING,
		PLAYING,
		FINISHED
	}

	/// <summary>Whether the avakin's action animation is running now.</summary>
	public enum eAnimationPlayerState
	{
		Stopped,
		Playing
	}
}

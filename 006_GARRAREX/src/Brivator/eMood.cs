namespace Brivator
{
	/// <summary>
	/// The avakin's mood, the face it shows (AvakinController.ChangeMood). None leaves the face to
	/// the animation.
	/// </summary>
	public enum eMood
	{
		None,
		Neutral,
		Content,
		Happy,
		Sad,
		Ecstatic,
		Bored,
		Angry,
		Seductive,
		Surprised
	}
}

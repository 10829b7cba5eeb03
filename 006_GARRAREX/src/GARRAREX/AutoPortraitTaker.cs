namespace GARRAREX
{
	/// <summary>
	/// Takes the player's round profile portrait. LastPhotoId is the id of the avakin whose
	/// portrait was taken last: while it is the current one, no new portrait is needed.
	/// </summary>
	public partial class AutoPortraitTaker
	{
		public static string LastPhotoId = string.Empty;
	}
}

namespace GARRAREX.UI
{
	/// <summary>What a profile picture is asked for with: its size in pixels.</summary>
	public static class ProfileImgData
	{
		public enum eSize
		{
			x64 = 64,
			x128 = 128,
			x256 = 256,
		}
	}
}

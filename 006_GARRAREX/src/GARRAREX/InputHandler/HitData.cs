namespace GARRAREX.InputHandler
{
	/// <summary>What a press on the scene hit, as the camera modes are told of it.</summary>
	public class HitData
	{
		public enum eHitType
		{
			None,
			Ground,
			Interactable
		}
	}
}

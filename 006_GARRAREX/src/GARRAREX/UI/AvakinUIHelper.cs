using Brivator;

namespace GARRAREX.UI
{
	/// <summary>
	/// Helpers for the avakins shown in panels (not the one walking in the world).
	/// </summary>
	public static class AvakinUIHelper
	{
		/// <summary>
		/// Stops the action playing and plays this one ("bundle/clip") once, as a fresh action
		/// rather than layered on the old one.
		/// </summary>
		public static void PlayAnimation(AvakinController controller, string animation)
		{
			if (controller == null || string.IsNullOrEmpty(animation))
			{
				return;
			}

			controller.StopActionAnimation();
			controller.PlayAction(animation, false, true);
		}
	}
}

using System;

namespace GARRAREX
{
	/// <summary>
	/// Prompts shown when an area is gated away from the player.
	/// </summary>
	public static class AreaGating
	{
		/// <summary>
		/// A No/Yes prompt saying the area is age restricted. Yes calls onVerify (the caller starts
		/// age verification there); No calls onCancel.
		/// </summary>
		public static void DisplayAgeRestrictedPrompt(Action onVerify, Action onCancel)
		{
			PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, string.Empty,
				LocalisationKeys.AgeRestrictedArea, onVerify, onCancel);
		}
	}
}

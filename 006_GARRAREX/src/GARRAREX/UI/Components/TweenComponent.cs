using System;
using DG.Tweening;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Reads tween settings that come as text (from server-driven panels).
	/// </summary>
	public static class TweenComponent
	{
		/// <summary>
		/// The ease its name gives ("OutBack", case ignored); an empty or unknown name gives Linear.
		/// </summary>
		public static Ease GetEaseType(string easeName)
		{
			return !string.IsNullOrEmpty(easeName) && Enum.TryParse(easeName, true, out Ease ease) ? ease : Ease.Linear;
		}
	}
}

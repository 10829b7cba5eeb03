using System;
using Cysharp.Threading.Tasks;

namespace GARRAREX.Utility.Helpers
{
	/// <summary>
	/// Runs work on the player loop's thread: at once when already on it, else at the next update.
	/// </summary>
	public static class MainThreadHelper
	{
		public static void RunOnMainThread(Action lAction)
		{
			if (lAction == null)
			{
				return;
			}
			if (PlayerLoopHelper.IsMainThread)
			{
				lAction();
				return;
			}
			PlayerLoopHelper.Post(PlayerLoopTiming.Update, lAction);
		}
	}
}

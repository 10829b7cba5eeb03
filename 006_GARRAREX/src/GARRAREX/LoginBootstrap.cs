using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The MonoBehaviour of scene LoginNew: on its first frame it starts the game's flow with
	/// State_Bootup. Only the first login flow of a launch tries to log in by itself, unless
	/// ReenableFirstTime asks for it again (leaving sign-up for another way to log in).
	/// </summary>
	public class LoginBootstrap : MonoBehaviour
	{
		private static bool s_FirstTime = true;

		/// <summary>
		/// The next login flow counts as the first again, so it tries to log in by itself.
		/// </summary>
		public static void ReenableFirstTime()
		{
			s_FirstTime = true;
		}

		/// <summary>
		/// Whether this login flow is the first; the next one is not, unless re-enabled.
		/// </summary>
		public static bool TakeFirstTime()
		{
			bool lFirstTime = s_FirstTime;
			s_FirstTime = false;
			return lFirstTime;
		}

		private void Start()
		{
			Services.GameStateManager.Push<State_Bootup>();
		}
	}
}

/*
 * Maps an emoji-filter flag to 1 or 0 and passes it to a routine whose only action is to log an
 * error.
 */
using UnityEngine;

namespace GARRAREX.Tech
{
	public class IOSPlatform
	{		
		public static void SetFilterEmojis(bool lFilterEmojis)
		{
			UnityKeyboard_SetFilterEmojis(lFilterEmojis ? 1 : 0);
		}

		static void UnityKeyboard_SetFilterEmojis(int filterEmojis)
        {
            LogService.LogError("UnityKeyboard_SetFilterEmojis not supported anymore, get rid!");
        }
	}
}

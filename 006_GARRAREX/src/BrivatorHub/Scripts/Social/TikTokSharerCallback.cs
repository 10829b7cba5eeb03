using UnityEngine;

namespace BrivatorHub.Scripts.Social
{
	/// <summary>The scene object that the native TikTok sharer answers to. No caller uses its members.</summary>
	public class TikTokSharerCallback : MonoBehaviour
	{
	}
}

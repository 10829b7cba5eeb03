using UnityEngine;

namespace BrivatorHub.Scripts.Social
{
	/// <summary>The scene object that the native TikTok media picker answers to. No caller uses its members.</summary>
	public class TikTokMediaPickerCallback : MonoBehaviour
	{
	}
}

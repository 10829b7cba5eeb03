using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>
	/// Plays an actor model's legacy animation clips by name; OverrideAnimation replaces the
	/// playing clip (a pet's idle, walk or run, as its navigation state changes).
	/// </summary>
	public class AnimationComponent : MonoBehaviour
	{
		private const float CROSS_FADE_TIME = 0.2f;

		private string m_CurrentClip;

		public string CurrentClip => m_CurrentClip;

		public bool OverrideAnimation(string clipName, bool loop)
		{
			Animation animation = GetComponentInChildren<Animation>(true);
			if (animation == null || string.IsNullOrEmpty(clipName) || animation[clipName] == null)
			{
				return false;
			}

			animation[clipName].wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
			animation.CrossFade(clipName, CROSS_FADE_TIME);
			m_CurrentClip = clipName;
			return true;
		}
	}
}

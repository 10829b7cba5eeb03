using System;
using Cysharp.Threading.Tasks;
using GARRAREX;
using UnityEngine;

namespace Effects
{
	/// <summary>How one show or hide runs: its effect, how long it takes and its easing.</summary>
	public class HideShowEffectParams
	{
		public eHideShowEffectType EffectType;
		public float Duration;
		/// <summary>Null or "Linear" runs evenly; any other name eases in and out.</summary>
		public string EaseType;
	}

	/// <summary>
	/// Shows and hides a model: at once, or by scaling it up from nothing (or down to nothing)
	/// over the duration. A hidden model ends inactive; a shown one active at its scale. The
	/// particle set-up is the caller's to spawn; these only run the model's part.
	/// </summary>
	public class VisualEffects
	{
		/// <summary>The params for an effect by name ("Instant", "Scale"); null for a name that is neither.</summary>
		public HideShowEffectParams CreateHideShowEffectParams(string effect, float duration, string easeType)
		{
			if (!Enum.TryParse(effect, true, out eHideShowEffectType type))
			{
				return null;
			}
			return new HideShowEffectParams { EffectType = type, Duration = Mathf.Max(0f, duration), EaseType = easeType };
		}

		public async UniTask Show(Transform target, HideShowEffectParams effectParams, Vector3 scale, ParticleManager.ParticleSpawnParams particles)
		{
			target.gameObject.SetActive(true);
			if (effectParams.EffectType == eHideShowEffectType.Instant || effectParams.Duration <= 0f)
			{
				target.localScale = scale;
				return;
			}
			await ScaleOver(target, Vector3.zero, scale, effectParams);
		}

		public async UniTask Hide(Transform target, HideShowEffectParams effectParams, ParticleManager.ParticleSpawnParams particles)
		{
			if (effectParams.EffectType == eHideShowEffectType.Scale && effectParams.Duration > 0f)
			{
				Vector3 from = target.localScale;
				await ScaleOver(target, from, Vector3.zero, effectParams);
				target.localScale = from;
			}
			target.gameObject.SetActive(false);
		}

		private static async UniTask ScaleOver(Transform target, Vector3 from, Vector3 to, HideShowEffectParams effectParams)
		{
			bool linear = string.IsNullOrEmpty(effectParams.EaseType) || effectParams.EaseType.Equals("Linear", StringComparison.OrdinalIgnoreCase);
			float elapsed = 0f;
			while (elapsed < effectParams.Duration && target != null)
			{
				float t = elapsed / effectParams.Duration;
				target.localScale = Vector3.LerpUnclamped(from, to, linear ? t : Mathf.SmoothStep(0f, 1f, t));
				await UniTask.Yield();
				elapsed += Time.deltaTime;
			}
			if (target != null)
			{
				target.localScale = to;
			}
		}
	}
}

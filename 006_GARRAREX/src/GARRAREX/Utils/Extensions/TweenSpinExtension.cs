using DG.Tweening;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	public static class TweenSpinExtension
	{
		/// <summary>Turns the transform clockwise about its z axis, one whole turn per secondsPerTurn, for ever (a loading spinner).</summary>
		public static Tweener DOSpin(this Transform target, float secondsPerTurn)
		{
			return target.DOLocalRotate(new Vector3(0f, 0f, -360f), secondsPerTurn, RotateMode.FastBeyond360)
				.SetEase(Ease.Linear)
				.SetLoops(-1);
		}
	}
}

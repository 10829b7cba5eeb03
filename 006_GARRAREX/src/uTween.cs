/*
 * Sine easing curves that map a normalised 0–1 input to an eased 0–1 output.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class uTween
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float SineIn(float normalisedValue) {
		return  1 - Mathf.Cos(normalisedValue * Mathf.PI*0.5f);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float SineOut(float normalisedValue) {
		return Mathf.Sin(normalisedValue * Mathf.PI*0.5f);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float SineInOut(float normalisedValue) {
		// Each half is the matching curve squeezed into half the range. For example, 0.25 gives
		// SineIn(0.5) * 0.5 ≈ 0.146, and both halves give 0.5 at the midpoint.
		if (normalisedValue < 0.5f) {
			return SineIn(normalisedValue * 2) * 0.5f;
		} else {
			return 0.5f + SineOut((normalisedValue - 0.5f) * 2) * 0.5f;
		}
	}
}

/*
 * Supplies camera tuning values from remote configuration under CameraKey, with CameraTuning's
 * field values as the defaults. Camera reloads at most once per second of unscaled time and
 * returns the cached object in between. Load checks every field: any value that is not finite or
 * not positive falls back to its default, yaw_max is raised to at least yaw_min, and
 * edit_pitch_limit is capped at 89. For example, yaw_min 200 with yaw_max 150 gives yaw_max 200.
 */
using System;
using GARRAREX;
using UnityEngine;

namespace Valmetix
{
	public class CameraTuning
	{
		public float touch_scale = 1f, yaw_axis = 5f, yaw_min = 120f, yaw_max = 300f;
		public float photo_pan_speed = 200f, edit_turn_speed = 60f, edit_move_speed = 600f, edit_pitch_limit = 80f;
	}

	public static class ServerTuning
	{
		public const string CameraKey = "jailbroken.camera_tuning";
		static CameraTuning s_Camera = new CameraTuning();
		/// <summary>
		/// Starts at 0, so the first read always loads.
		/// </summary>
		static float s_NextCheck;
		public static CameraTuning Camera
		{
			get
			{
				float now = Time.unscaledTime;
				// Callers that keep the returned object will not see later reloads.
				if (now >= s_NextCheck) { s_NextCheck = now + 1f; s_Camera = Load(); }
				return s_Camera;
			}
		}
		static CameraTuning Load()
		{
			CameraTuning fallback = new CameraTuning();
			try
			{
				GARRAREX.Configuration config = Services.Configuration; CameraTuning tuned;
				if (config == null || !config.GetValue(CameraKey, out tuned) || tuned == null) return fallback;
				tuned.touch_scale = Sanitise(tuned.touch_scale, fallback.touch_scale);
				tuned.yaw_axis = Sanitise(tuned.yaw_axis, fallback.yaw_axis);
				tuned.yaw_min = Sanitise(tuned.yaw_min, fallback.yaw_min);
				tuned.yaw_max = Mathf.Max(tuned.yaw_min, Sanitise(tuned.yaw_max, fallback.yaw_max));
				tuned.photo_pan_speed = Sanitise(tuned.photo_pan_speed, fallback.photo_pan_speed);
				tuned.edit_turn_speed = Sanitise(tuned.edit_turn_speed, fallback.edit_turn_speed);
				tuned.edit_move_speed = Sanitise(tuned.edit_move_speed, fallback.edit_move_speed);
				tuned.edit_pitch_limit = Mathf.Min(89f, Sanitise(tuned.edit_pitch_limit, fallback.edit_pitch_limit));
				return tuned;
			}
			catch (Exception) { return fallback; }
		}
		static float Sanitise(float value, float fallback) { return float.IsNaN(value) || float.IsInfinity(value) || value <= 0f ? fallback : value; }
	}
}

/*
 * Keeps Android UI panels inside an inset rectangle built from the device safe area and a
 * user-chosen edge mode from 0 to 4. Parent puts a stretched child RectTransform under a panel's
 * parent, or reuses one, and returns it so the panel's content is laid out inside it. The two most
 * recent wrappers are remembered, and Track re-applies the current bounds to them after SetMode or
 * a screen change. Mode is read from PlayerPrefs on first use and cached. A remote configuration
 * entry can turn the inset off through s_Allowed, and Register hooks that up once.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Settings;
using UnityEngine;

namespace Valmetix
{
	/// <summary>Android-only Settings -> Screen Edges.</summary>
	public static class ScreenEdges
	{
		public const string Key = "Settings_ScreenEdges";
		const string Preference = "valmetix_screen_edges";
		/// <summary>
		/// Holds at most two wrappers; when a third arrives, the oldest is dropped.
		/// </summary>
		static readonly List<RectTransform> s_Wrappers = new List<RectTransform>(2);
		/// <summary>
		/// -1 means the preference has not been read yet.
		/// </summary>
		static int s_Mode = -1;
		/// <summary>
		/// Stays true until remote configuration says otherwise, including when the configuration
		/// cannot be reached.
		/// </summary>
		static bool s_Allowed = true;
		static GARRAREX.Configuration s_Configuration;

		public static bool Available
		{
			get
			{
				// Registers first so that s_Allowed already reflects the remote setting.
				Register();
				return StreamingFiles.OnAndroid && s_Allowed;
			}
		}
		public static int Mode
		{
			get
			{
				// A stored value outside 0..4 is clamped, and 1 is used when nothing is stored.
				if (s_Mode < 0) s_Mode = Math.Max(0, Math.Min(4, PlayerPrefs.GetInt(Preference, 1)));
				return s_Mode;
			}
		}
		public static void SetMode(int mode)
		{
			// Saves the value and calls Track so that existing wrappers move at once.
			s_Mode = Math.Max(0, Math.Min(4, mode)); PlayerPrefs.SetInt(Preference, s_Mode); PlayerPrefs.Save(); Track();
		}
		public static Rect Bounds(Rect safe, int width, int height, int mode)
		{
			// Returns the whole screen for mode 0 or for a zero or negative screen size.
			Rect screen = new Rect(0f, 0f, Math.Max(0, width), Math.Max(0, height)); mode = Math.Max(0, Math.Min(4, mode));
			if (mode == 0 || width <= 0 || height <= 0) return screen;
			// A safe area with non-finite or non-positive values is replaced by the full screen.
			if (float.IsNaN(safe.x) || float.IsInfinity(safe.x) || float.IsNaN(safe.y) || float.IsInfinity(safe.y) || float.IsNaN(safe.width) || float.IsInfinity(safe.width) || float.IsNaN(safe.height) || float.IsInfinity(safe.height) || safe.width <= 0f || safe.height <= 0f) safe = screen;
			float left = Math.Max(0f, Math.Min(width, safe.x)), bottom = Math.Max(0f, Math.Min(height, safe.y)), right = Math.Max(0f, Math.Min(width, safe.xMax)), top = Math.Max(0f, Math.Min(height, safe.yMax));
			// A safe area narrower or shorter than half the screen is treated as unreliable, and
			// the full screen is used instead.
			if (right - left < width * 0.5f || top - bottom < height * 0.5f) { left = 0f; bottom = 0f; right = width; top = height; }
			// Modes 2 to 4 inset each side by 2%, 4% or 6% of the width, where that is more than
			// the safe-area inset. For example, width 1080 and mode 3 give edge 43.2, so left
			// becomes 43.2 and right becomes 1036.8.
			float edge = mode > 1 ? width * (mode - 1) * 0.02f : 0f; left = Math.Max(left, edge); right = Math.Min(right, width - edge);
			return new Rect(left, bottom, right - left, top - bottom);
		}
		public static Transform Parent(Transform parent, Panel panel = null)
		{
			if (!StreamingFiles.OnAndroid || parent == null) return parent;
			// These panel types, matched by class name, keep the full area.
			if (panel != null) switch (panel.GetType().Name) { case "GameMenuPanel": case "SettingsPanel": case "AdminDashboard": case "AdminFaceEditor": return parent; }
			// Reusing the named child means repeated calls do not nest wrappers.
			Clean(); RectTransform wrapper = parent.Find("JBScreenEdgesSafeArea") as RectTransform;
			if (wrapper == null)
			{
				// Uses the parent's layer so the wrapper renders and receives raycasts like its
				// siblings.
				wrapper = (RectTransform)new GameObject("JBScreenEdgesSafeArea", typeof(RectTransform)) { layer = parent.gameObject.layer }.transform;
				wrapper.SetParent(parent, false); wrapper.localScale = Vector3.one; wrapper.anchorMin = Vector2.zero; wrapper.anchorMax = Vector2.one;
				wrapper.offsetMin = Vector2.zero; wrapper.offsetMax = Vector2.zero;
			}
			if (!s_Wrappers.Contains(wrapper)) { if (s_Wrappers.Count == 2) s_Wrappers.RemoveAt(0); s_Wrappers.Add(wrapper); }
			// When the remote setting disallows the inset, mode 0 is used and the wrapper covers
			// the full screen.
			Register(); Apply(wrapper, Bounds(Screen.safeArea, Screen.width, Screen.height, s_Allowed ? Mode : 0)); return wrapper;
		}
		public static float Width(Transform from)
		{
			float width = Services.UIManager.ScreenSize.x;
			if (!StreamingFiles.OnAndroid) return width;
			// Walks up from the transform to the nearest wrapper and subtracts the width that
			// wrapper loses against its parent, which is the total horizontal inset.
			for (Transform node = from; node != null; node = node.parent) if (node.name == "JBScreenEdgesSafeArea" && node is RectTransform child && child.parent is RectTransform parent) return width - Math.Max(0f, parent.rect.width - child.rect.width);
			return width;
		}
		public static void Track()
		{
			if (!StreamingFiles.OnAndroid) return;
			// Computes the bounds once and applies them to every tracked wrapper.
			Register(); Clean(); Rect bounds = Bounds(Screen.safeArea, Screen.width, Screen.height, s_Allowed ? Mode : 0);
			for (int i = 0; i < s_Wrappers.Count; ++i) Apply(s_Wrappers[i], bounds);
		}
		public static ScrollerCellData Cell() { return new Slider(); }
		static void Apply(RectTransform wrapper, Rect bounds)
		{
			int width = Screen.width, height = Screen.height; if (width <= 0 || height <= 0) return;
			// Turns pixel bounds into normalised anchors. For example, x from 43.2 to 1036.8 on a
			// width of 1080 gives anchors 0.04 to 0.96.
			Vector2 min = new Vector2(bounds.x / width, bounds.y / height), max = new Vector2(bounds.xMax / width, bounds.yMax / height);
			// Writes only when the anchors differ, so an unchanged wrapper is left untouched.
			if (wrapper.anchorMin != min || wrapper.anchorMax != max) { wrapper.anchorMin = min; wrapper.anchorMax = max; wrapper.offsetMin = Vector2.zero; wrapper.offsetMax = Vector2.zero; }
		}
		/// <summary>
		/// Destroyed Unity objects compare equal to null. The loop walks backwards so that RemoveAt
		/// does not skip entries.
		/// </summary>
		static void Clean() { for (int i = s_Wrappers.Count - 1; i >= 0; --i) if (s_Wrappers[i] == null) s_Wrappers.RemoveAt(i); }
		static void Register()
		{
			// Does nothing once a configuration is held. A null configuration is not stored, so a
			// later call tries again.
			if (!StreamingFiles.OnAndroid || s_Configuration != null) return;
			try
			{
				GARRAREX.Configuration config = Services.Configuration; if (config == null) return;
				config.AddListener("ab_client_android_settings", Refresh);
				// Reads the current value straight away instead of waiting for the next change
				// notification.
				s_Configuration = config; Refresh(null, GARRAREX.Configuration.ValueOverrideLevel.PRE_LOAD);
			}
			catch (Exception) { }
		}
		static void Refresh(string key, GARRAREX.Configuration.ValueOverrideLevel level)
		{
			// Resets to true first, so a missing key or a non-bool value turns the feature back
			// on.
			s_Allowed = true; if (s_Configuration.GetValue<Dictionary<string, object>>("ab_client_android_settings", out var settings) && settings != null && settings.TryGetValue("screen_edges_visible", out var value) && value is bool visible) s_Allowed = visible;
		}
		sealed class Slider : ScrollerCellData_Slider
		{
			/// <summary>
			/// The five labels match modes 0 to 4, and the slider starts at the current Mode with a
			/// maximum of 4.
			/// </summary>
			public Slider() : base(Key, "Avoid rounded corners, notches, punch holes and reachability areas.", new List<string> { "Off", "Subtle", "Recommended", "Extra Inset", "Maximum" }, "JBScreenEdges", Mode, 4, 420f, false) { LocaliseTitle = false; }
		}
	}
}

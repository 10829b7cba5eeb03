using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	/// <summary>
	/// Small helpers on engine types and collections that the panels use.
	/// </summary>
	public static class UIExtension
	{
		/// <summary>
		/// The same colour with another alpha.
		/// </summary>
		public static Color SetAlpha(this Color colour, float alpha)
		{
			colour.a = alpha;
			return colour;
		}

		/// <summary>
		/// Invokes an engine event that may be unset: a null event does nothing.
		/// </summary>
		public static void AttemptInvoke(this UnityEngine.Events.UnityEvent unityEvent)
		{
			unityEvent?.Invoke();
		}

		/// <summary>
		/// Runs the action on the next frame, on this behaviour's coroutines (so not at all when
		/// the behaviour is destroyed first).
		/// </summary>
		public static Coroutine ExecuteNextFrame(this MonoBehaviour behaviour, Action action)
		{
			return behaviour.StartCoroutine(ExecuteNextFrameRoutine(action));
		}

		private static System.Collections.IEnumerator ExecuteNextFrameRoutine(Action action)
		{
			yield return null;
			action?.Invoke();
		}

		/// <summary>
		/// Black or white, whichever reads better on this colour (by its perceived brightness).
		/// </summary>
		public static Color GetContrastColourForText(this Color background)
		{
			float luminance = 0.299f * background.r + 0.587f * background.g + 0.114f * background.b;
			return luminance > 0.5f ? Color.black : Color.white;
		}

		/// <summary>
		/// Places the object's rect at (x, y) from its anchor with the given size; an object
		/// without a RectTransform is left as it is.
		/// </summary>
		public static void SetRect(this GameObject gameObject, float x, float y, float width, float height)
		{
			RectTransform rect = gameObject.transform as RectTransform;
			if (rect == null)
			{
				return;
			}

			rect.anchoredPosition = new Vector2(x, y);
			rect.sizeDelta = new Vector2(width, height);
		}

		public static void SetSiblingIndex(this GameObject gameObject, int index)
		{
			gameObject.transform.SetSiblingIndex(index);
		}

		/// <summary>
		/// True when the object is the parent itself or anywhere below it.
		/// </summary>
		public static bool IsChildOf(this GameObject gameObject, GameObject parent)
		{
			if (gameObject == null || parent == null)
			{
				return false;
			}

			return gameObject.transform.IsChildOf(parent.transform);
		}

		/// <summary>
		/// The names from below root down to this transform joined with '/', put before path;
		/// e.g. "Content/Button/Label" for a label two levels under root's Content.
		/// </summary>
		public static string GetPath(this Transform transform, Transform root, string path)
		{
			if (transform == null || transform == root)
			{
				return path;
			}

			return GetPath(transform.parent, root, string.IsNullOrEmpty(path) ? transform.name : transform.name + "/" + path);
		}

		/// <summary>
		/// The direct children in sibling order.
		/// </summary>
		public static Transform[] GetChildren(this Transform transform)
		{
			Transform[] children = new Transform[transform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = transform.GetChild(i);
			}

			return children;
		}

		/// <summary>
		/// The whole texture as a rect, for making a sprite of it.
		/// </summary>
		public static Rect GetBoundingRect(this Texture2D texture)
		{
			return new Rect(0f, 0f, texture.width, texture.height);
		}

		public static bool Approximately(this float value, float other, float tolerance)
		{
			return Math.Abs(value - other) <= tolerance;
		}

		/// <summary>
		/// Puts the list in a random order (Fisher-Yates, with the engine's random).
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		/// <summary>
		/// The first element that matches, or default(T).
		/// </summary>
		public static T Find<T>(this T[] array, Predicate<T> match)
		{
			return array == null ? default(T) : Array.Find(array, match);
		}

		/// <summary>
		/// The first element that matches; false with default(T) when none does.
		/// </summary>
		public static bool TryGetElement<T>(this T[] array, Predicate<T> match, out T element)
		{
			if (array != null)
			{
				foreach (T item in array)
				{
					if (match(item))
					{
						element = item;
						return true;
					}
				}
			}

			element = default(T);
			return false;
		}

		/// <summary>
		/// True when the key holds a value of type T (a number converted to T's number type).
		/// </summary>
		public static bool TryGetValueAs<T>(this IDictionary<string, object> dictionary, string key, out T value)
		{
			value = default(T);
			if (dictionary == null || !dictionary.TryGetValue(key, out object entry) || entry == null)
			{
				return false;
			}

			if (entry is T typed)
			{
				value = typed;
				return true;
			}

			if (entry is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
			{
				try
				{
					value = (T)Convert.ChangeType(entry, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Size and anchor helpers of a RectTransform.
	/// </summary>
	public static class RectTransformExtensions
	{
		public static void SetWidth(this RectTransform rect, float width)
		{
			rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
		}

		public static void SetHeight(this RectTransform rect, float height)
		{
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
		}

		/// <summary>
		/// The preset the anchors match: StretchAll for anchors over the whole parent, the nine
		/// points, the left and top stretches; any other anchors give StretchAll too.
		/// </summary>
		public static AnchorPresets GetAnchor(this RectTransform rect)
		{
			Vector2 min = rect.anchorMin;
			Vector2 max = rect.anchorMax;
			if (min == max)
			{
				int column = min.x <= 0f ? 0 : min.x >= 1f ? 2 : 1;
				int row = min.y >= 1f ? 0 : min.y <= 0f ? 2 : 1;
				return (AnchorPresets)(row * 3 + column);
			}

			if (min == new Vector2(0f, 0f) && max == new Vector2(0f, 1f))
			{
				return AnchorPresets.StretchLeft;
			}

			if (min == new Vector2(0f, 1f) && max == new Vector2(1f, 1f))
			{
				return AnchorPresets.StretchTop;
			}

			return AnchorPresets.StretchAll;
		}
	}
}

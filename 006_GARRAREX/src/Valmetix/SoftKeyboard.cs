/*
 * Detects Enter on mobile, where the on-screen keyboard submits through a TMP input field's
 * onSubmit instead of a key event. Track is polled and hooks each newly selected input field once.
 * Enter then reports true during the frame in which a hooked field submitted.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Valmetix
{
	public static class SoftKeyboard
	{
		static GameObject s_Selected;
		/// <summary>
		/// Instance IDs ensure that each field gets only one listener.
		/// </summary>
		static readonly System.Collections.Generic.HashSet<int> s_Watched = new System.Collections.Generic.HashSet<int>();
		static int s_SubmitFrame = -1;

		public static void Track()
		{
			if (!StreamingFiles.OnMobile) return;
			EventSystem events = EventSystem.current;
			GameObject selected = events != null ? events.currentSelectedGameObject : null;
			if (selected == null || selected == s_Selected) return;
			s_Selected = selected;
			Watch(selected.GetComponent<TMP_InputField>());
		}

		public static void Watch(TMP_InputField field)
		{
			if (field != null && s_Watched.Add(field.GetInstanceID())) field.onSubmit.AddListener(Submitted);
		}

		public static bool Enter()
		{
			return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || s_SubmitFrame == Time.frameCount;
		}

		static void Submitted(string text)
		{
			// Enter compares against this frame, so a submit counts during that frame only.
			s_SubmitFrame = Time.frameCount;
		}
	}
}

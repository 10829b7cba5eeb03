/*
 * Lets the user adjust one avatar slot's placement and transparency with sliders, writing each
 * change straight into the slot's ItemDetails. Initialise stores the avatar and slot, hooks the
 * slider listeners once, then loads the slot's current values into the sliders without raising
 * change events. OnSliderChanged reads the shown sliders back into the details, leaving hidden
 * ones' values untouched, then regenerates the avatar. Because Initialise resets the undo flag,
 * only the first change after each Initialise sends a snapshot.
 */
using System;
using System.Collections.Generic;
using AvakinBody;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// The placement sliders of one slot in the avatar editor: x, y, scale and rotation (the slot's
	/// details) and alpha (its colour's), each limited by the slot's body setting. Only the
	/// controls EAConstants.ModifableSlots gives the slot are shown. The slot as it was before the
	/// first change goes to OnAddToUndo; each change redraws the avatar.
	/// </summary>
	public class Panel_EASliders : MonoBehaviour
	{
		[SerializeField] private Slider m_SliderX;
		[SerializeField] private Slider m_SliderY;
		[SerializeField] private Slider m_SliderScale;
		[SerializeField] private Slider m_SliderRotation;
		[SerializeField] private Slider m_SliderAlpha;

		public Action<ItemDetails> OnAddToUndo;

		private EditableAvakin m_Avakin;
		private AvakinEnums.eSlots m_Slot;
		/// <summary>
		/// Set by the first slider change so only one undo snapshot goes out per Initialise.
		/// </summary>
		private bool m_UndoAdded;
		/// <summary>
		/// Guards Listen so repeated Initialise calls do not add the same listener again, which
		/// would run OnSliderChanged several times per move.
		/// </summary>
		private bool m_Listening;

		public void Initialise(EditableAvakin avakin, AvakinEnums.eSlots slot, AvakinBodySetting setting)
		{
			m_Avakin = avakin;
			m_Slot = slot;
			m_UndoAdded = false;
			Listen();

			ItemDetails details = avakin?.ModifiableConfig.TryGetDetails(slot.ToString());
			// Placement packs x, y, scale and rotation into x, y, z and w; a slot with no details
			// starts every slider at zero, clamped into its range.
			Vector4 placement = details != null ? details.GetDetails() : Vector4.zero;
			float alpha = details != null && details.HasColour ? details.Color.a : 1f;
			// A slot missing from ModifableSlots leaves types null, which hides every slider.
			EAConstants.ModifableSlots.TryGetValue(slot, out List<EditableAvakin.DetailType> types);

			SetupSlider(m_SliderX, types, EditableAvakin.DetailType.X, setting.m_MinX, setting.m_MaxX, placement.x);
			SetupSlider(m_SliderY, types, EditableAvakin.DetailType.Y, setting.m_MinY, setting.m_MaxY, placement.y);
			SetupSlider(m_SliderScale, types, EditableAvakin.DetailType.Scale, setting.m_MinScale, setting.m_MaxScale, placement.z);
			SetupSlider(m_SliderRotation, types, EditableAvakin.DetailType.Rotation, setting.m_MinRotation, setting.m_MaxRotation, placement.w);
			SetupSlider(m_SliderAlpha, types, EditableAvakin.DetailType.Alpha, setting.m_MinAlpha, setting.m_MaxAlpha, alpha);
		}

		private static void SetupSlider(Slider slider, List<EditableAvakin.DetailType> types, EditableAvakin.DetailType type, float min, float max, float value)
		{
			if (slider == null)
			{
				return;
			}
			bool shown = types != null && types.Contains(type);
			slider.gameObject.SetActive(shown);
			slider.minValue = min;
			slider.maxValue = max;
			// Setting without notify keeps setup from writing back or taking an undo snapshot. For
			// example, a stored scale of 2.5 with a range of 0.5 to 2 shows as 2, and the 2.5 is
			// replaced only when a slider next moves, since every shown slider's value is then
			// written back.
			slider.SetValueWithoutNotify(Mathf.Clamp(value, min, max));
		}

		private void Listen()
		{
			if (m_Listening)
			{
				return;
			}
			m_Listening = true;
			foreach (Slider slider in new[] { m_SliderX, m_SliderY, m_SliderScale, m_SliderRotation, m_SliderAlpha })
			{
				if (slider != null)
				{
					slider.onValueChanged.AddListener(OnSliderChanged);
				}
			}
		}

		private void OnSliderChanged(float _)
		{
			ItemDetails details = m_Avakin?.ModifiableConfig.TryGetDetails(m_Slot.ToString());
			// With no details for the slot, nothing is written and no undo snapshot is taken.
			if (details == null)
			{
				return;
			}

			if (!m_UndoAdded)
			{
				m_UndoAdded = true;
				// The clone is taken before any write, so it holds the slot as it was before this
				// editing session.
				OnAddToUndo.AttemptInvoke(details.Clone());
			}

			Vector4 placement = details.GetDetails();
			placement.x = Value(m_SliderX, placement.x);
			placement.y = Value(m_SliderY, placement.y);
			placement.z = Value(m_SliderScale, placement.z);
			placement.w = Value(m_SliderRotation, placement.w);
			details.SetDetails(placement);

			// Alpha is written only when the slot already has a colour; otherwise the slider's
			// value is ignored.
			if (m_SliderAlpha != null && m_SliderAlpha.gameObject.activeSelf && details.HasColour)
			{
				Color colour = details.Color;
				colour.a = m_SliderAlpha.value;
				details.Color = colour;
			}

			m_Avakin.Controller.RegenerateNoWait();
		}

		/// <summary>A shown slider's value; a hidden one leaves the value as it was.</summary>
		private static float Value(Slider slider, float current)
		{
			return slider != null && slider.gameObject.activeSelf ? slider.value : current;
		}
	}
}

/*
 * Describes the buttons of a coloured-button popup footer. PopupBottomData_ColoredButton names
 * PopupBottomView_ColoredButton as its prefab type and holds a list of ColoredButtonData plus a
 * ShowLine flag. Each ColoredButtonData carries a label, a callback, a colour choice and flags.
 * The constructors differ in whether the label comes from plain text or a LocalisationKey and
 * whether the colour is a preset or a custom one.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Popup;
using UnityEngine;

/// <summary>
/// Data class for a <see cref="PopupBottomView_ColoredButton"/> component. Initialises and runs with Popup manager.
/// </summary>
public class PopupBottomData_ColoredButton : PopupComponentData
{

	public class ColoredButtonData
	{
		public enum eColorPreset
		{
			// Ordering is important here.
			None,
			Confirm,
			Decline,
			Warning
		}
		
		public string                   m_ButtonText;
		/// <summary>
		/// No constructor sets this; callers assign it directly.
		/// </summary>
		public bool                     m_Capitalised;
		public Action                   m_Callback;
		public eColorPreset             m_ColorPreset = eColorPreset.None;
		/// <summary>
		/// A null value means no custom colour was given. The colour constructors set the
		/// background colour and leave the preset at None.
		/// </summary>
		public Color?                   m_CustomBackgroundColor;
		public Color?                   m_CustomTextColor;
		public bool m_Interactable = true;
		public bool                     m_IsSubmitButton = false;
		public float m_StartupDelay = 0;

		public ColoredButtonData() { }

		/// <summary>
		/// This is the only constructor that takes a startup delay; the others leave it at 0.
		/// </summary>
		public ColoredButtonData(string text, eColorPreset colorPreset, Action callback = null, bool interactable = true, bool isSubmit = false, float startupDelay = 0)
		{
			m_ButtonText = text;
			m_Callback = callback;
			m_ColorPreset = colorPreset;
			m_Interactable = interactable;
			m_IsSubmitButton = isSubmit;
			m_StartupDelay = startupDelay;
		}
		
		/// <summary>
		/// The key is localised once, when the data is built, and the resulting string is stored.
		/// </summary>
		public ColoredButtonData(LocalisationKey localisationKey, eColorPreset colorPreset, Action callback = null, bool interactable = true, bool isSubmit = false)
		{
			m_ButtonText = localisationKey.Localise();
			m_Callback = callback;
			m_ColorPreset = colorPreset;
			m_Interactable = interactable;
			m_IsSubmitButton = isSubmit;
		}
		
		public ColoredButtonData(string text, Color backgroundColor, Action callback = null, bool interactable = true, bool isSubmit = false)
		{
			m_ButtonText = text;
			m_Callback = callback;
			m_ColorPreset = eColorPreset.None;
			m_CustomBackgroundColor = backgroundColor;
			m_Interactable = interactable;
			m_IsSubmitButton = isSubmit;
		}
		
		public ColoredButtonData(LocalisationKey localisationKey, Color backgroundColor, Action callback = null, bool interactable = true, bool isSubmit = false)
		{
			m_ButtonText = localisationKey.Localise();
			m_Callback = callback;
			m_ColorPreset = eColorPreset.None;
			m_CustomBackgroundColor = backgroundColor;
			m_Interactable = interactable;
			m_IsSubmitButton = isSubmit;
		}

		/// <summary>
		/// Chains to the string-and-background constructor with isSubmit false, then adds the text
		/// colour, so this button is never a submit button.
		/// </summary>
		public ColoredButtonData(string text, Color backgroundColor, Color textColor, Action callback = null, bool interactable = true) :
			this(text, backgroundColor, callback, interactable, false)
		{
			m_CustomTextColor = textColor;
		}
	}

	
	public override Type GetPrefabType => typeof(PopupBottomView_ColoredButton);
	
	/// <summary>
	/// Starts empty; callers add one entry per button.
	/// </summary>
	public List<ColoredButtonData> ButtonDataList = new List<ColoredButtonData>();
	public bool                    ShowLine = true;
}

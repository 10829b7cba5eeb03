/*
 * Holds the settings for a two-button popup footer shown by PopupBottomView_LeftRightButtons. Each
 * side has its own label, icon key, callback, capitalisation, activation delay and interactivity,
 * and a ShowLine flag is shared.
 */
using GARRAREX.UI.Popup;
using System;

/// <summary>
/// Left/Right button bottom popup and data
/// </summary>
public class PopupBottomData_LeftRightButton : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBottomView_LeftRightButtons);
	public String LeftLabel; 
	public String LeftIconKey;
	public Action OnBtnLeftPressedCallback;

	public Boolean LeftCapitalised;
	public float LeftActivationDelay;

	public String RightLabel;
	public String RightIconKey;
	public Action OnBtnRightPressedCallback;

	public Boolean RightCapitalised;

	public float RightActivationDelay;
	
	public Boolean ShowLine = true;
	public Boolean LeftInteractable = true;
	public Boolean RightInteractable = true;

	/// <summary>
	/// Both labels come from PopupDataFactory for the given button type, the right one with the
	/// extra true argument. Only a side whose label is non-empty gets an icon key, stored as the
	/// enum name "cross" or "tick". An empty label leaves its icon key unchanged.
	/// </summary>
	public void SetupLabel(PopupDataFactory.eButtonType buttonType)
	{
		LeftLabel = PopupDataFactory.GetButtonTextFromType(buttonType);
		RightLabel = PopupDataFactory.GetButtonTextFromType(buttonType, true);
		
		if(!String.IsNullOrEmpty(LeftLabel))
		{
			LeftIconKey = eIconKey.cross.ToString();
		}

		if(!String.IsNullOrEmpty(RightLabel))
		{
			RightIconKey = eIconKey.tick.ToString();
		}
	}

	public enum eIconKey
	{
		tick, // (tick/confirm/yes/accept)
		cross, // (cross, cancel, no, decline)
	}
}

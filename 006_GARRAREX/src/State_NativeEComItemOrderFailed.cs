/*
 * Shows a failure panel for a shop order, listing the error codes when any are present, and hides
 * the shop's top bar while the state is active. Pressing OK runs the exit action supplied with the
 * data. AttachData must supply a PushStateData before OnEnter, because Setup reads Data.ErrorCodes
 * without checking Data for null. OnExit pops the panel and shows the top bar again.
 */
using System;
using JetBrains.Annotations;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class State_NativeEComItemOrderFailed : GARRAREX.GameState
{
    private Panel_NativeEComItemOrderFailed Panel;
    private PushStateData Data;
    //==================================================================================================================
    protected override void OnEnter()
    {
        Setup();
    }
    //==================================================================================================================
    public override void AttachData(object obj)
    {
        // The `as` cast leaves Data null for any object that is not a PushStateData.
        Data = obj as PushStateData;
    }
    //==================================================================================================================
    private void Setup()
    {
        Panel = GARRAREX.Services.UIManager.Push<Panel_NativeEComItemOrderFailed>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        Panel.OkButtonAction = OnOkButtonPressed;
        if(Data.ErrorCodes.IsNotNullOrEmpty())
        {
            Panel.DisplayErrorCodes(Data.ErrorCodes);
        }
        
        // Hidden here and shown again in OnExit, so these two toggles always come as a pair.
        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", false);
    }
    //==================================================================================================================
    private void OnOkButtonPressed()
    {
        // OK does not pop this state; leaving depends on the supplied action, and nothing happens
        // when it is null.
        Data.ExitShopAction?.Invoke();
    }
    //==================================================================================================================
    protected override void OnExit()
    {
        GARRAREX.Services.UIManager.Pop<Panel_NativeEComItemOrderFailed>(true);
        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", true);
    }
    //==================================================================================================================
    public class PushStateData
    {
        [CanBeNull] public Action ExitShopAction;
        [CanBeNull] public string ErrorCodes;
    }
}

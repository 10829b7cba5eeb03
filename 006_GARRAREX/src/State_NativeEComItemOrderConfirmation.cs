/*
 * Shows the order-complete screen. On entry it sends completion metrics, hides the top bar and
 * fetches the purchased item by id. It then clears the saved attempted-purchase player prefs and
 * either pushes the confirmation panel or exits the shop when no item comes back. The OK button
 * and the failure path both leave through ExitShopAction, and OnExit pops the panel and restores
 * the top bar.
 */
using GARRAREX;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using Brivator;
using Brivator.Metrics;

using System;
using System.Collections.Generic;

public class State_NativeEComItemOrderConfirmation : GameState
{
    /// <summary>
    /// ItemID selects the item to fetch; the two bool flags decide whether the alternative
    /// thank-you text is set.
    /// </summary>
    public class PushStateData
    {
        public ulong ItemID;
        public string OrderID;
        public Dictionary<string,object> MetricData;
        
        public Action ExitShopAction;
        public bool AvakinItemWasAwarded;
        public bool GuestCheckout;
    }
    
    private Panel_NativeEComItemOrderConfirmation Panel;
    private PushStateData Data;

    public override void AttachData(object obj)
    {
        // A payload of another type leaves Data null, and OnEnter then does nothing.
        Data = obj as PushStateData;
    }

    protected override void OnEnter()
    {
        if (Data != null)
        {
            if (Data.MetricData != null)
            {
                new NativeEComIngameCheckout(Data.MetricData)
                    .SetAction("complete_order")
                    .Send();

                // This app event is sent only when metric data exists, even though the event
                // itself takes none of it.
                Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("complete_order");
            }

            Setup(Data.ItemID);
        }
    }

    /// <summary>
    /// The top bar is hidden here and restored in OnExit. The prefs are cleaned up either way. The
    /// panel is shown only if the item fetch returns a value; otherwise the shop is exited.
    /// </summary>
    private async void Setup(ulong productID)
    {
        UIManager.TopBarManager.ToggleVisiblity("NativeEComItemOrderConfirmation", false);

        NativeEComShopItem? item;
        try
        {
            // A fetch exception is treated the same as a missing item.
            item = await NativeECom.GetSingleShopItem(productID);
        }
        catch (Exception)
        {
            item = null;
        }
        // Runs whether or not the fetch succeeded, so the saved attempted purchase is cleared in
        // both cases.
        CleanupPlayerPrefs();
        if (item != null)
        {
            SetupPanel(item.Value, Data.AvakinItemWasAwarded, Data.GuestCheckout);
        }
        else
        {
            UIManager.TopBarManager.ToggleVisiblity("NativeEComItemOrderConfirmation", true);
            Data.ExitShopAction?.Invoke();
        }
    }
    
    private static void CleanupPlayerPrefs()
    {
        if(PlayerPrefManager.HasKey(PlayerPrefKeys.NativeEComAttemptedPurchaseItemIdKey))
        {
            PlayerPrefManager.Delete(PlayerPrefKeys.NativeEComAttemptedPurchaseItemIdKey);
        }
        
        if(PlayerPrefManager.HasKey(PlayerPrefKeys.NativeEComAttemptedPurchaseMetricsKey))
        {
            PlayerPrefManager.Delete(PlayerPrefKeys.NativeEComAttemptedPurchaseMetricsKey);
        }
    }
    
    private void SetupPanel(NativeEComShopItem nativeecomShopItem, bool hasAwardedAvakinItem, bool isGuestCheckout)
    {
        Panel = UIManager.Push<Panel_NativeEComItemOrderConfirmation>();
        Panel.ItemName = nativeecomShopItem.Name;
        Panel.OkButtonAction = OnOkButtonPressed;

        // An id of ulong.MaxValue skips the image, spinner and thank-you text; any other id pushes
        // a spinner that OnImageLoaded pops under the same key.
        if (nativeecomShopItem.ItemId != ulong.MaxValue)
        {
            UIManager.PushSpinner("NativeEComItemOrderConfirmation", Localisation.GetText("GettingNativeEComItem"));
            Panel.OnImageLoaded = OnImageLoaded;
            Panel.ItemImageURL = nativeecomShopItem.ImageURL;
            
            // The alternative thank-you text is set only when nothing was awarded and this was not
            // a guest checkout; otherwise the panel keeps its own text.
            if(!hasAwardedAvakinItem && !isGuestCheckout)
                Panel.SetThankyouTextTMP(Localisation.GetText("NativeEComNoAvakinItemOrderConfirmationText"));
            
        }
        else
        {
            Panel.HideThankyouTextTMP();
        }
    }

    private void OnImageLoaded(GARRAREXImage obj)
    {
        UIManager.PopSpinner("NativeEComItemOrderConfirmation");
    }

    private void OnOkButtonPressed()
    {
        Data.ExitShopAction?.Invoke();
    }

    protected override void OnExit()
    {
        UIManager.Pop<Panel_NativeEComItemOrderConfirmation>();
        
        UIManager.TopBarManager.ToggleVisiblity("NativeEComItemOrderConfirmation", true);
    }
}

/*
 * Drives the item details screen for an external shop item. On entry it pushes a spinner and a
 * panel, fills the panel with the item and its colour and size variants, and reveals it once the
 * main image loads or a fallback timer fires. The colour and size pickers share SelectedColour,
 * SelectedSize and SelectedItemId. Each press works out the chosen variant from both values, then
 * rebuilds the other picker's cell list from the variants returned for the new choice. Guest
 * checkout saves the chosen id and metrics to player prefs and opens an external page. Signed-in
 * checkout links an account if needed, prepares and verifies an order, and pushes the review-order
 * state, with one metric dictionary updated in place throughout.
 */
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using Brivator.Metrics;
using States.Shop.External;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using static GARRAREX.NativeEComOrder;
using NativeECom = States.Shop.External.NativeECom;
using Task = System.Threading.Tasks.Task;

public class State_NativeEComItemDetails : GameState
{
    /// <summary>
    /// Payload handed in through AttachData, and also reused to pass this screen's item, order and
    /// metrics forward to the review-order state; OnExitExternalShop is invoked after this state
    /// pops itself.
    /// </summary>
    public class PushStateData
    {
        public Action OnExitExternalShop;
        public NativeEComShopItem NativeEComShopItem;
        public NativeEComOrder NativeEComOrder;
        public Dictionary<string, object> MetricData;
        public string AvakinRewardItem;
    }

    /// <summary>
    /// Stays null when AttachData receives another type, in which case OnEnter does nothing.
    /// </summary>
    private PushStateData Data;

    private Panel_NativeEComItemDetails Panel;
    private string SelectedColour;
    private string SelectedSize;
    /// <summary>
    /// Id of the variant matching the current colour and size; the cell handlers compare against it
    /// to mark the selected cell, and checkout and order creation use it.
    /// </summary>
    private ulong SelectedItemId;
    /// <summary>
    /// Cell lists backing the two scrollers; the cell-handling delegates index into them, so each
    /// list must be replaced before its scroller is refreshed.
    /// </summary>
    private List<iEnhancedScrollerCellInformation> ColourCellInformation;
    private List<iEnhancedScrollerCellInformation> SizeCellInformation;
    /// <summary>
    /// Fallback that reveals the panel if no image-loaded callback arrives; whichever path reaches
    /// ShowPanel first stops it.
    /// </summary>
    private Timer ShowPanelTimer;

    public override void AttachData(object obj)
    {
        if (obj is PushStateData data)
        {
            Data = data;
        }
    }

    protected override void OnEnter()
    {
        if (Data != null)
        {
            // ShowPanel pops this spinner under the same key, after the image loads or the
            // fallback timer fires.
            UIManager.PushSpinner("NativeEComShop", Localisation.GetText("GettingNativeEComItem"));

            SelectedColour = Data.NativeEComShopItem.Colour ?? Data.NativeEComShopItem.Attributes.ActualColor;
            SelectedSize = Data.NativeEComShopItem.Size ?? Data.NativeEComShopItem.Attributes.ClothingSize;
            SelectedItemId = Data.NativeEComShopItem.ItemId;

            SetupPanel(Data);

            // While registered on this panel's object, device back behaves like the cancel button;
            // OnExit removes it.
            GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCancelButtonPressed);
        }
    }

    protected override void OnResume()
    {
        // Re-shows the panel that OnSuspend hid, for example when the pushed review-order state is
        // popped.
        Panel.Show(true);
    }

    private void SetupPanel(PushStateData data)
    {
        Panel = UIManager.Push<Panel_NativeEComItemDetails>();

        Panel.CancelButtonAction = OnCancelButtonPressed;
        Panel.GuestCheckoutButtonAction = OnGuestCheckoutButtonPressed;
        Panel.SignInWithNativeEComButtonAction = OnSignInWithNativeEComButtonPressed;

        Panel.ItemName = data.NativeEComShopItem.Name;
        Panel.ItemImageURL = BuildItemImageUrl(data.NativeEComShopItem.ImageURL, 405, 540, "FFFFFF");
        Panel.ItemPrice = data.NativeEComShopItem.SalePrice;

        Panel.SetupCheckoutButtons(Services.User.HasLinkedNativeEComAccount);
        Panel.ShowItemInfoButton(data.NativeEComShopItem);

        Panel.SelectedColour(data.NativeEComShopItem.Attributes.ActualColor ?? data.NativeEComShopItem.Colour,
                             data.NativeEComShopItem.IsAvailable());
        Panel.SelectedSize(data.NativeEComShopItem.Attributes.ClothingSize ?? data.NativeEComShopItem.Size,
                           data.NativeEComShopItem.IsAvailable());

        // When the item has both attributes, each picker is filtered by the other attribute's
        // current value; with only one attribute, the picker lists the variants from AllVariants.
        if (data.NativeEComShopItem.HasSizeAttributes)
        {
            if (data.NativeEComShopItem.HasColourAttributes)
            {
                SizeCellInformation = CreateSizeCellDataForColour(data.NativeEComShopItem.Attributes.ActualColor);
            }
            else
            {
                SizeCellInformation = CreateSizeCellDataForVariantsOf(data.NativeEComShopItem);
            }

            // Set before refreshing so the scroller can fill its cells from SizeCellInformation
            // through OnClothingSizeCellHandling.
            Panel.ClothingSizeCellHandlingDelegate = OnClothingSizeCellHandling;
            Panel.RefreshClothingSizeScroller(SizeCellInformation);
        }
        else
        {
            Panel.HideSizeSection();
        }

        if (data.NativeEComShopItem.HasColourAttributes)
        {
            if (data.NativeEComShopItem.HasSizeAttributes)
            {
                ColourCellInformation = CreateColourCellDataForSize(data.NativeEComShopItem.Attributes.ClothingSize);
            }
            else
            {
                ColourCellInformation = CreateColourCellDataForVariantsOf(data.NativeEComShopItem);
            }

            Panel.ClothingColourCellHandlingDelegate = OnClothingColourCellHandling;
            Panel.RefreshClothingColourScroller(ColourCellInformation);
        }
        else
        {
            Panel.HideColourSection();
        }

        if (!data.NativeEComShopItem.HasColourAttributes || !data.NativeEComShopItem.HasSizeAttributes)
        {
            Panel.ShowItemDescription(false);
        }

        // Writes the initially shown item's id, price, stock and attributes into the shared metric
        // dictionary before any checkout metric is sent.
        UpdateMetricData(data.NativeEComShopItem, Data.MetricData);

        // Only show this if no image can be loaded.
        ShowPanelTimer = new Timer(10f, timer =>
        {
            // The timer stops itself before revealing the panel, so this fallback does not call
            // ShowPanel again.
            timer.Stop();

            ShowPanel();
        });

        // The image callback or the timer, whichever comes first, shows the panel; ShowPanel
        // clears this callback, and the image path stops the timer.
        Panel.OnImageLoaded = ShowPanel;
        // Kept hidden during setup; only ShowPanel makes it visible.
        Panel.Hide(false, false);
    }

    #region Clothing Size Setup

    /// <summary>
    /// Builds size cells from the variants returned for the given colour, skipping null entries;
    /// each cell wraps the variant's value.
    /// </summary>
    private List<iEnhancedScrollerCellInformation> CreateSizeCellDataForColour(string clothingColour)
    {
        var items = new List<iEnhancedScrollerCellInformation>();

        foreach (var shopItem in Data.NativeEComShopItem.GetItemsWithColour(clothingColour))
        {
            if (shopItem != null)
            {
                items.Add(new NativeEComClothingSizeCellInformation(shopItem.Value));
            }
        }

        return items;
    }

    /// <summary>
    /// Same as the colour-filtered builder but over AllVariants(true); it is used when the item has
    /// sizes but no colours.
    /// </summary>
    private List<iEnhancedScrollerCellInformation> CreateSizeCellDataForVariantsOf(NativeEComShopItem shopItem)
    {
        var items = new List<iEnhancedScrollerCellInformation>();

        foreach (var variant in shopItem.AllVariants(true))
        {
            if (variant != null)
            {
                items.Add(new NativeEComClothingSizeCellInformation(variant.Value));
            }
        }

        return items;
    }

    /// <summary>
    /// Scroller callback for one size cell: it reads the matching entry by index and leaves the
    /// view untouched if either the view or the entry is of another type.
    /// </summary>
    private void OnClothingSizeCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        var clothingSizeCellView = cellView as NativeEComClothingSizeCellView;
        var clothingSizeCellInformation = SizeCellInformation[index] as NativeEComClothingSizeCellInformation;

        if (clothingSizeCellView != null && clothingSizeCellInformation != null)
        {
            clothingSizeCellView.Size = clothingSizeCellInformation.ShopItem.Attributes.ClothingSize;
            clothingSizeCellView.OnCellViewPressed = OnClothingSizeCellViewPressed;

            // Selection is matched by variant id, not size text, so only the cell for
            // SelectedItemId is highlighted.
            if (clothingSizeCellInformation.ShopItem.ItemId.Equals(SelectedItemId))
            {
                clothingSizeCellView.SetSelected();
            }
            else
            {
                clothingSizeCellView.SetDeselected();
            }

            if (clothingSizeCellInformation.ShopItem.IsAvailable())
            {
                clothingSizeCellView.SetIsAvailable();
            }
            else
            {
                clothingSizeCellView.SetIsNotAvailable();
            }
        }
    }

    /// <summary>
    /// Pressing the size that is already selected does nothing. Otherwise the variant id is looked
    /// up from the new size plus the current colour when colours exist. For example, colour Red and
    /// then size M gives the id of the Red/M variant, and the colour picker is rebuilt for size M.
    /// </summary>
    private void OnClothingSizeCellViewPressed(NativeEComClothingSizeCellView cellView)
    {
        if (!cellView.Size.Equals(SelectedSize))
        {
            SelectedSize = cellView.Size;

            if (Data.NativeEComShopItem.HasColourAttributes)
            {
                SelectedItemId = Data.NativeEComShopItem.ItemIdOfVariantWithAttributes(SelectedColour, SelectedSize);
            }
            else
            {
                SelectedItemId = Data.NativeEComShopItem.ItemIdOfVariantWithSize(SelectedSize);
            }

            var selectedShopItem = Data.NativeEComShopItem.VariantWithId(SelectedItemId);
            
            Panel.SetSelectedSizeCell(cellView);
            Panel.SelectedSize(selectedShopItem.Attributes.ClothingSize, selectedShopItem.IsAvailable());

            if (Data.NativeEComShopItem.HasColourAttributes)
            {
                Panel.SelectedColour(selectedShopItem.Attributes.ActualColor, selectedShopItem.IsAvailable());
                // The colour list is regenerated for the new size so its cells and selection state
                // line up with the new SelectedItemId.
                ColourCellInformation = CreateColourCellDataForSize(SelectedSize);
                Panel.RefreshClothingColourScroller(ColourCellInformation);
            }

            // Metrics follow the latest selection, so later checkout events report the chosen
            // variant.
            UpdateMetricData(selectedShopItem, Data.MetricData);
            Panel.ShowItemInfoButton(selectedShopItem);
        }
    }

    #endregion

    #region Clothing Colour Setup

    /// <summary>
    /// Builds colour cells from the variants returned for the given size, skipping null entries.
    /// </summary>
    private List<iEnhancedScrollerCellInformation> CreateColourCellDataForSize(string clothingSize)
    {
        var items = new List<iEnhancedScrollerCellInformation>();

        foreach (var shopItem in Data.NativeEComShopItem.GetItemsWithSize(clothingSize))
        {
            if (shopItem != null)
            {
                items.Add(new NativeEComClothingColourCellInformation(shopItem.Value));
            }
        }

        return items;
    }

    private List<iEnhancedScrollerCellInformation> CreateColourCellDataForVariantsOf(NativeEComShopItem shopItem)
    {
        var items = new List<iEnhancedScrollerCellInformation>();

        foreach (var variant in shopItem.AllVariants(true))
        {
            if (variant != null)
            {
                items.Add(new NativeEComClothingColourCellInformation(variant.Value));
            }
        }

        return items;
    }

    /// <summary>
    /// Scroller callback for one colour cell: it fills the name, thumbnail URL and price, then sets
    /// selection by variant id and availability, in the same way as the size handler.
    /// </summary>
    private void OnClothingColourCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        var clothingColourCellView = cellView as NativeEComClothingColourCellView;
        var clothingColourCellInformation = ColourCellInformation[index] as NativeEComClothingColourCellInformation;

        if (clothingColourCellView != null && clothingColourCellInformation != null)
        {
            clothingColourCellView.ColourName = clothingColourCellInformation.ShopItem.Attributes.ActualColor;
            clothingColourCellView.OnCellViewPressed = OnClothingColourCellViewPressed;
            clothingColourCellView.ColourThumbnailUrl =
                BuildItemImageUrl(clothingColourCellInformation.ShopItem.ImageURL, 300, 300, "FFFFFF");
            clothingColourCellView.Price = clothingColourCellInformation.ShopItem.SalePrice;

            if (clothingColourCellInformation.ShopItem.ItemId.Equals(SelectedItemId))
            {
                clothingColourCellView.SetSelected();
            }
            else
            {
                clothingColourCellView.SetDeselected();
            }

            if (clothingColourCellInformation.ShopItem.IsAvailable())
            {
                clothingColourCellView.SetIsAvailable();
            }
            else
            {
                clothingColourCellView.SetIsNotAvailable();
            }
        }
    }

    /// <summary>
    /// Mirror of the size press: it ignores the current colour and resolves the variant from the
    /// colour plus the current size when sizes exist. It also updates the main image and price from
    /// that variant, then rebuilds the size list for the new colour.
    /// </summary>
    private void OnClothingColourCellViewPressed(NativeEComClothingColourCellView cellView)
    {
        if (!cellView.ColourName.Equals(SelectedColour))
        {
            SelectedColour = cellView.ColourName;

            if (Data.NativeEComShopItem.HasSizeAttributes)
            {
                SelectedItemId = Data.NativeEComShopItem.ItemIdOfVariantWithAttributes(SelectedColour, SelectedSize);
            }
            else
            {
                SelectedItemId = Data.NativeEComShopItem.ItemIdOfVariantWithColour(SelectedColour);
            }

            var selectedShopItem = Data.NativeEComShopItem.VariantWithId(SelectedItemId);
            Panel.ItemImageURL = BuildItemImageUrl(selectedShopItem.ImageURL, 405, 540, "FFFFFF");
            Panel.ItemPrice = selectedShopItem.SalePrice;
            Panel.SetSelectedColourCell(cellView);
            Panel.SelectedColour(selectedShopItem.Attributes.ActualColor, selectedShopItem.IsAvailable());

            if (Data.NativeEComShopItem.HasSizeAttributes)
            {
                Panel.SelectedSize(selectedShopItem.Attributes.ClothingSize, selectedShopItem.IsAvailable());
                SizeCellInformation = CreateSizeCellDataForColour(SelectedColour);
                Panel.RefreshClothingSizeScroller(SizeCellInformation);
            }

            UpdateMetricData(selectedShopItem, Data.MetricData);
            Panel.ShowItemInfoButton(selectedShopItem);
        }
    }

    #endregion

    /// <summary>
    /// Image-loaded callback: stops the fallback timer so it cannot run ShowPanel a second time.
    /// </summary>
    private void ShowPanel(GARRAREXImage image)
    {
        ShowPanelTimer.Stop();

        ShowPanel();
    }

    private void ShowPanel()
    {
        // Cleared so that a later image load does not rerun the reveal and pop the spinner again,
        // for example after a colour press swaps ItemImageURL.
        Panel.OnImageLoaded = null;
        UIManager.PopSpinner("NativeEComShop");

        // Re-applies section visibility and refreshes both scrollers from the current cell lists
        // before the panel is made visible.
        if (Data.NativeEComShopItem.HasColourAttributes)
        {
            Panel.ShowColourSection();
            Panel.RefreshClothingColourScroller(ColourCellInformation);
        }
        else
        {
            Panel.HideColourSection();
        }

        if (Data.NativeEComShopItem.HasSizeAttributes)
        {
            Panel.ShowSizeSection();
            Panel.RefreshClothingSizeScroller(SizeCellInformation);
        }
        else
        {
            Panel.HideSizeSection();
        }

        Panel.Show(true);
    }

    /// <summary>
    /// Returns an empty string for null or whitespace URLs, so a missing URL reaches the panel as
    /// empty text.
    /// </summary>
    private string BuildItemImageUrl(string baseImageUrl, int width, int height, string backgroundColour)
    {
        if (baseImageUrl.IsNullOrWhiteSpace()) return "";

        return baseImageUrl;
    }

    /// <summary>
    /// Removes the back handler before popping the panel, matching the registration in OnEnter.
    /// </summary>
    protected override void OnExit()
    {
        GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);

        UIManager.Pop(Panel);
    }

    /// <summary>
    /// Hidden while another state is on top; OnResume shows it again.
    /// </summary>
    protected override void OnSuspend()
    {
        Panel.Hide(false, false);
    }

    /// <summary>
    /// Ignored while the login button is locked, which happens during account linking and order
    /// preparation; otherwise it sends a cancel metric when metrics exist and leaves the shop.
    /// </summary>
    private void OnCancelButtonPressed()
    {
        if (!Panel.IsNativeEComLoginButtonLocked)
        {
            if (Data.MetricData != null)
            {
                new NativeEComIngameCheckout(Data.MetricData)
                    .SetAction("checkout_cancel")
                    .Send();
            }

            ExitShop();
        }
    }

    private void OnGuestCheckoutButtonPressed()
    {
        if (!Panel.IsNativeEComLoginButtonLocked)
        {
            // An item with neither colour nor size is bought as itself; otherwise the variant for
            // SelectedItemId is used.
            NativeEComShopItem buyableItem = !Data.NativeEComShopItem.HasColourAttributes &&
                                         !Data.NativeEComShopItem.HasSizeAttributes
                                             ? Data.NativeEComShopItem
                                             : Data.NativeEComShopItem.VariantWithId(SelectedItemId);

            if (buyableItem.IsAvailable())
            {
                var title = Localisation.GetText("NativeEComAccount_GuestCheckout_Title");
                var body = Localisation.GetText("NativeEComAccount_GuestCheckout_Body");

                // TriggerGuestCheckout is passed as the popup's confirm action.
                NativeECom.ShowNativeEComPopup(
                    PopupDataFactory.eButtonType.BackAgree,
                    title,
                    body,
                    TriggerGuestCheckout,
                    null,
                    false,
                    NativeECom.ePopupSize.Large);
            }
            else
            {
                Panel.ShowTooltip(Localisation.GetText("NativeEComItemDetails_ItemUnavailableTooltip"), false);
            }
        }
    }

    /// <summary>
    /// Saves SelectedItemId and metrics to player prefs before opening the external shop page, then
    /// leaves this state after 500 ms; the order confirmation state deletes these same keys.
    /// </summary>
    private void TriggerGuestCheckout()
    {
        if (Data.MetricData != null)
        {
            new NativeEComIngameCheckout(Data.MetricData)
                .SetAction("guest_checkout")
                .Send();
        }

        SerialiseNativeEComData();
        NativeECom.OpenNativeEComExternalShopURL(SelectedItemId);
        ExitShopWithDelay(500);
    }

    /// <summary>
    /// This handler does not check the login button lock. A linked account goes straight to order
    /// creation; otherwise a popup offers a privacy notice or continuing to account linking.
    /// </summary>
    private void OnSignInWithNativeEComButtonPressed()
    {
        NativeEComShopItem buyableItem = !Data.NativeEComShopItem.HasColourAttributes &&
                                         !Data.NativeEComShopItem.HasSizeAttributes
                                             ? Data.NativeEComShopItem
                                             : Data.NativeEComShopItem.VariantWithId(SelectedItemId);
        
        if (buyableItem.IsAvailable())
        {
            if (Services.User.HasLinkedNativeEComAccount)
            {
                CreateNativeEComOrderForItemWithId(buyableItem.ItemId);
            }
            else
            {
                var text = Localisation.GetText("NativeEComAccount_NativeEComSignIn_Body_V2");
                PopupController.Show(NativeECom.CreateNativeEComPopupData(text,
                    "BACK",
                    new List<(string, Action)>
                    {
                        ("PRIVACY NOTICE", ShowPrivacyPolicyPopup),
                        ("CONTINUE", TriggerNativeEComSignIn)
                    },
                    NativeECom.ePopupSize.Large));
            }
        }
        else
        {
            Panel.ShowTooltip(Localisation.GetText("NativeEComItemDetails_ItemUnavailableTooltip"), true);
        }
    }

    /// <summary>
    /// Dismissing the notice or pressing back on it reruns the sign-in handler, which reopens the
    /// sign-in popup for an unlinked account.
    /// </summary>
    private void ShowPrivacyPolicyPopup()
    {
        var data = NativeECom.CreateNativeEComPopupData(
            Localisation.GetText("NativeEComAccount_NativeEComSignInPrivacyNotice_Body"),
            "OK",
            null,
            NativeECom.ePopupSize.Large,
            new List<(string, Action)>
            {
                ("privacy", ShowAvakinPrivacyPolicy)
            });
        data.OnDismissEvent = OnSignInWithNativeEComButtonPressed;
        data.OnDeviceBackPressedEvent = OnSignInWithNativeEComButtonPressed;
        PopupController.Show(data);
    }

    private void ShowAvakinPrivacyPolicy()
    {
        Application.OpenURL("https://www.game.example/privacy-and-data-policy/");
    }

    /// <summary>
    /// LinkNativeEComAccount is registered as the access code callback before the linking page
    /// opens, so the code returned from that page reaches this state.
    /// </summary>
    private void TriggerNativeEComSignIn()
    {
        if (Data.MetricData != null)
        {
            new NativeEComIngameCheckout(Data.MetricData)
                .SetAction("sign_in_nativeecom")
                .Send();
        }

        GARRAREX.Services.NativeECom.SetAccessCodeDelegate(LinkNativeEComAccount);
        NativeECom.OpenNativeEComAccountLinkingURL();
    }

    /// <summary>
    /// Stores the metrics as JSON when they serialise, and the item id as decimal text. It then
    /// saves the prefs at once rather than waiting for a later save.
    /// </summary>
    private void SerialiseNativeEComData()
    {
        LogService.Log("SerialiseNativeEComData called");

        if (Data.MetricData != null)
        {
            if (Data.MetricData.GetJsonString(out string metricsJSON))
            {
                LogService.Log("SerialiseNativeEComData serialising metric");
                PlayerPrefManager.Set(PlayerPrefKeys.NativeEComAttemptedPurchaseMetricsKey, metricsJSON);
            }
        }

        LogService.Log($"SerialiseNativeEComData BeforeSet SelectedItemId = {SelectedItemId}");
        PlayerPrefManager.Set(PlayerPrefKeys.NativeEComAttemptedPurchaseItemIdKey, SelectedItemId.ToString());
        LogService.Log($"SerialiseNativeEComData AfterSet SelectedItemId = {SelectedItemId}");

        LogService.Log($"SerialiseNativeEComData BeforeSave SelectedItemId = {SelectedItemId}");
        PlayerPrefManager.Save();
        LogService.Log($"SerialiseNativeEComData AfterSave SelectedItemId = {SelectedItemId}");
    }

    /// <summary>
    /// A null access code is ignored. The buttons stay locked through linking and the status
    /// refresh. On failure they are unlocked and a popup is shown; on success the buttons switch to
    /// the linked layout and an order starts for SelectedItemId, which unlocks them itself.
    /// </summary>
    private async void LinkNativeEComAccount(string accessCode)
    {
        if (accessCode != null)
        {
            LogService.Log($"State_NativeEComItemDetails::{nameof(LinkNativeEComAccount)}");

            Panel.SetNativeEComLoginButtonLock(true);

            await GARRAREX.Services.NativeECom.LinkAccount(accessCode);
            await Services.User.RefreshNativeEComAccountLinkStatus();

            if (!Services.User.HasLinkedNativeEComAccount)
            {
                Panel.SetNativeEComLoginButtonLock(false);

                var title = Localisation.GetText("NativeEComAccount_LinkingFailed_Title");
                var body = Localisation.GetText("NativeEComAccount_LinkingFailed_Body");

                NativeECom.ShowNativeEComPopup(
                    PopupDataFactory.eButtonType.OK,
                    title,
                    body,
                    null,
                    null,
                    false,
                    NativeECom.ePopupSize.Small);
            }
            else
            {
                Panel.SetupCheckoutButtons(true);
                CreateNativeEComOrderForItemWithId(SelectedItemId);
            }
        }
    }

    /// <summary>
    /// This is async void, so exceptions are caught here; any exception unlocks the button and
    /// shows a generic error popup.
    /// </summary>
    private async void CreateNativeEComOrderForItemWithId(ulong nativeecomShopItemId)
    {
        try
        {
            // Same rule as checkout: a plain item is ordered as itself, and a variant item uses
            // the id passed in.
            NativeEComShopItem selectedNativeEComShopItem = !Data.NativeEComShopItem.HasColourAttributes &&
                                                        !Data.NativeEComShopItem.HasSizeAttributes
                                                            ? Data.NativeEComShopItem
                                                            : Data.NativeEComShopItem.VariantWithId(
                                                                nativeecomShopItemId);
            Panel.SetNativeEComLoginButtonLock(true);

            // (1) We need an up to date NativeEComAccount in order to provide the ship_to_id.
            // (2) We need an up to date NativeEComOrder so that we can verify that the order details are correct.
            if (await GARRAREX.Services.NativeECom.HandleNativeEComAccountDetails() != NativeEComAccount.VerificationIssues.None)
            {
                // Any account issue ends the flow with the buttons unlocked and no order prepared.
                Panel.SetNativeEComLoginButtonLock(false);
                return;
            }

            // The quantity is fixed at one inside HandleNativeEComOrder; an order with issues is
            // still returned after those issues are handled.
            NativeEComOrder? nativeecomOrder = await HandleNativeEComOrder(selectedNativeEComShopItem.OfferId,
                                                                       selectedNativeEComShopItem.ItemId);

            Panel.SetNativeEComLoginButtonLock(false);

            if (nativeecomOrder != null)
            {
                // Verified again so the review screen opens only for an order with no issues; for
                // a missing address, the popup from HandleNativeEComOrderIssues takes over
                // instead.
                if (nativeecomOrder.Value.VerifyOrderDetails() is VerificationIssues.None)
                {
                    ShowReviewOrderScreen(nativeecomOrder.Value, selectedNativeEComShopItem);
                }
            }
        }
        catch (Exception exception)
        {
            LogService.LogError(exception.ToString());
            Panel.SetNativeEComLoginButtonLock(false);

            var title = Localisation.GetText("NativeEComOrder_SomethingWentWrong_Title");
            var body = Localisation.GetText("NativeEComOrder_SomethingWentWrong_Body");

            NativeECom.ShowNativeEComPopup(
                PopupDataFactory.eButtonType.OK,
                title,
                body,
                null,
                null,
                true,
                NativeECom.ePopupSize.Small);
        }
    }

    /// <summary>
    /// Prepares a one-unit order and, when it has verification issues, hands them to
    /// HandleNativeEComOrderIssues. The order is returned either way, and null comes back only when
    /// preparation returns none.
    /// </summary>
    private async Task<NativeEComOrder?> HandleNativeEComOrder(string offerId, ulong itemId)
    {
        NativeEComOrder? nativeecomOrder = await GARRAREX.Services.NativeECom.PrepareOrder(offerId, itemId, 1);

        if (nativeecomOrder != null)
        {
            VerificationIssues verificationIssues = nativeecomOrder.Value.VerifyOrderDetails();
            if (verificationIssues != VerificationIssues.None)
            {
                HandleNativeEComOrderIssues(verificationIssues, nativeecomOrder.Value);
            }

            return nativeecomOrder.Value;
        }

        return null;
    }

    /// <summary>
    /// Only a missing address is handled: a yes/no popup whose confirm sets the shipping address
    /// for this order's purchase contract. Other issues get no popup here.
    /// </summary>
    private void HandleNativeEComOrderIssues(VerificationIssues issues, NativeEComOrder nativeecomOrder)
    {
        if (issues == VerificationIssues.NoAddressSet)
        {
            var title = Localisation.GetText("NativeEComOrder_NoOrderAddressSet_Title");
            var body = Localisation.GetText("NativeEComOrder_NoOrderAddressSet_Body");

            NativeECom.ShowNativeEComPopup(
                PopupDataFactory.eButtonType.NoYes,
                title,
                body,
                () => UpdateShippingAddressForOrder(nativeecomOrder.PurchaseContractId),
                null,
                false,
                NativeECom.ePopupSize.Small);
        }
    }

    /// <summary>
    /// Does nothing if the linked account is not valid, the update returns no order, or the address
    /// is not confirmed. On success the whole order flow reruns for SelectedItemId, preparing a
    /// fresh order and verifying it again.
    /// </summary>
    private async void UpdateShippingAddressForOrder(string orderContractId)
    {
        if (GARRAREX.Services.NativeECom.LinkedAccountIsValid(out NativeEComAccount linkedAccount))
        {
            // NOTE: We are just using the default address that is returned in the linked account here.
            string shippingAddressId = linkedAccount.DefaultAddress.ID;

            NativeEComOrder? updatedOrder = await GARRAREX.Services.NativeECom.SetShippingAddress(orderContractId, shippingAddressId);
            if (updatedOrder != null)
            {
                if (updatedOrder.Value.ConfirmShippingAddress(shippingAddressId))
                {
                    CreateNativeEComOrderForItemWithId(SelectedItemId);
                }
            }
        }
    }
    
    /// <summary>
    /// Overwrites the five selection keys in the shared dictionary, and null metrics are skipped.
    /// OutOfStock is the inverse of availability, so an unavailable variant records true.
    /// </summary>
    private static void UpdateMetricData(NativeEComShopItem nativeecomItem, IDictionary<string, object> metricsData)
    {
        if (metricsData != null)
        {
            metricsData[ShopUtils.MetricKeys.ExternalItemId] = nativeecomItem.ItemId;
            metricsData[ShopUtils.MetricKeys.CurrentPriceUSD] = nativeecomItem.SalePrice;
            metricsData[ShopUtils.MetricKeys.OutOfStock] = !nativeecomItem.IsAvailable();
            metricsData[ShopUtils.MetricKeys.SelectedColour] = nativeecomItem.Attributes.ActualColor;
            metricsData[ShopUtils.MetricKeys.SelectedSize] = nativeecomItem.Attributes.ClothingSize;
        }
    }

    /// <summary>
    /// Passes ExitShop so the review state can close this screen too, and forwards the same metric
    /// dictionary and reward item.
    /// </summary>
    private void ShowReviewOrderScreen(NativeEComOrder nativeecomOrder, NativeEComShopItem nativeecomShopItem)
    {
        var data = new PushStateData
        {
            OnExitExternalShop = ExitShop,
            NativeEComShopItem = nativeecomShopItem,
            NativeEComOrder = nativeecomOrder,
            MetricData = Data.MetricData,
            AvakinRewardItem = Data.AvakinRewardItem
        };

        m_OwningManager.Push<State_NativeEComReviewOrder>(data);
    }

    /// <summary>
    /// The delay runs without blocking, and ExitShop runs after the given milliseconds, which is
    /// 500 for guest checkout.
    /// </summary>
    private async void ExitShopWithDelay(int millisecondsDelay)
    {
        await Task.Delay(millisecondsDelay);
        ExitShop();
    }

    /// <summary>
    /// Pops the owning manager's top state first, then notifies the caller through
    /// OnExitExternalShop.
    /// </summary>
    private void ExitShop()
    {
        m_OwningManager.Pop();
        Data?.OnExitExternalShop.AttemptInvoke();
    }
}

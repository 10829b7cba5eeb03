/*
 * Runs the review-order screen of the in-game shop checkout. It pushes a panel filled from the
 * attached item and order, then builds four sections from the order and the linked account: the
 * totals, a tax and fee list, the delivery addresses and the saved cards. The scroller cell
 * callbacks read the lists and selected indices held in fields, so each list is rebuilt before its
 * scroller is refreshed. Changing the address locks the cells and Buy Now while the server call
 * runs, and the returned order is kept only if it confirms the new address. Buy Now verifies the
 * account again, checks the ids, places the order, and then pushes either the confirmation state
 * or the failure state.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using JetBrains.Annotations;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json.Linq;
using States.Shop.External;
using UnityEngine;
//======================================================================================================================
public class State_NativeEComReviewOrder : GARRAREX.GameState
{
    /// <summary>
    /// Replaced after a confirmed shipping change, so the later totals and PlaceOrder use the
    /// updated order.
    /// </summary>
    private State_NativeEComItemDetails.PushStateData Data;
    private Panel_NativeEComItemReviewOrder Panel;
    
    /// <summary>
    /// These lists back the scrollers, and the cell handlers index into them by scroller index, so
    /// each list must be rebuilt before its RefreshXScroller call.
    /// </summary>
    private List<iEnhancedScrollerCellInformation> ShippingList;
    private List<iEnhancedScrollerCellInformation> CardList;
    private List<iEnhancedScrollerCellInformation> TaxAndFeesList;
    
    /// <summary>
    /// SelectedShippingIndex is the cell drawn as selected. RequestedShippingIndex holds the tapped
    /// cell while the confirmation popup is open, and it becomes the selection only after the
    /// server confirms it.
    /// </summary>
    private int SelectedShippingIndex;
    private int RequestedShippingIndex;
    /// <summary>
    /// Starts at the field default of 0, so the first card is preselected. With no cards, index 0
    /// is the add-card entry and SelectedCreditCardID returns null.
    /// </summary>
    private int SelectedCardIndex;
    //==================================================================================================================
    public override void AttachData(object obj)
    {
        // The `as` cast gives null for any other type, and OnEnter then skips all setup.
        Data = obj as State_NativeEComItemDetails.PushStateData;
    }
    //==================================================================================================================
    protected override void OnEnter()
    {
        // Without data, no panel is pushed and no back delegate is registered.
        if (Data != null)
        {
            SetupPanel();
            // The panel's gameObject is the key, and OnExit deregisters with that same key.
            GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackButtonPressed);
        }
    }
    //==================================================================================================================
    protected override void OnResume()
    {
        Panel.Show();
    }
    //==================================================================================================================
    protected override void OnSuspend()
    {
        Panel.Hide();
    }
    //==================================================================================================================
    private async void OnApplicationStatusChanged(bool isPaused)
    {
        GARRAREX.LogService.Log(ZString.Format("OnApplicastionStatusChanged called with value {0}", isPaused));
        // The && short-circuits, so pausing makes no account call. Only a return to the foreground
        // with no verification issues rebuilds the panel, which lets addresses or cards added on
        // the external site appear.
        if (!isPaused && await GARRAREX.Services.NativeECom.HandleNativeEComAccountDetails() == GARRAREX.NativeEComAccount.VerificationIssues.None)
        {
            RefreshPanel();
        }
    }
    //==================================================================================================================
    private void SetupPanel()
    {
        Panel = GARRAREX.Services.UIManager.Push<Panel_NativeEComItemReviewOrder>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");

        Panel.ItemImageURL = Data.NativeEComShopItem.ImageURL;
        Panel.ItemName = Data.NativeEComShopItem.Name;
        Panel.BackButtonAction = OnBackButtonPressed;
        Panel.BuyNowButtonAction = OnBuyNowButtonPressed;
        Panel.AddShippingAction = OnAddShippingButtonPressed;
        // The panel reports pause and resume through this action to OnApplicationStatusChanged.
        Panel.OnPauseAction = OnApplicationStatusChanged;

        // Called after all actions are wired, so the first build already has its delegates in
        // place.
        RefreshPanel();
    }
    //==================================================================================================================
    private void RefreshPanel()
    {
        // The shipping section can return early after showing its popup, but the card section
        // still runs afterwards.
        SetupOrderSummarySection();
        SetupTaxesAndFeesSection();
        SetupShippingListSection();
        SetupCardListSection();
    }
    //==================================================================================================================
    private void SetupOrderSummarySection()
    {
        Panel.SubtotalCost = Data.NativeEComOrder.Totals.SubTotal;
        Panel.ShippingCost = Data.NativeEComOrder.Totals.ShippingTotal;
        Panel.TotalCost = Data.NativeEComOrder.Totals.GrandTotal;
        
        // Taxes and fees on the order summary is only displayed if the value is greater than 0
        if (Data.NativeEComOrder.Totals.TaxTotal + Data.NativeEComOrder.Totals.FeesTotal > decimal.Zero)
        {
            Panel.ShowTaxesAndFeesSummary();
            Panel.TaxesAndFeesCost = Data.NativeEComOrder.Totals.TaxTotal + Data.NativeEComOrder.Totals.FeesTotal;
        }
        else
        {
            Panel.HideTaxesAndFeesSummary();
        }
    }
    //==================================================================================================================
    private void SetupTaxesAndFeesSection()
    {
        // The delegate is set before the refresh so that the newly built rows are bound by
        // OnTaxesAndFeesCellHandling.
        Panel.TaxesAndFeesListCellHandlingDelegate = OnTaxesAndFeesCellHandling;
        TaxAndFeesList = CreateTaxesAndFeesList(Data.NativeEComOrder);
        Panel.RefreshTaxesAndFeesListScroller(TaxAndFeesList);
    }
    //==================================================================================================================
    private void OnTaxesAndFeesCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        // Indices outside the list leave the cell untouched.
        if (index >= 0 && index <= TaxAndFeesList.Count - 1)
        {
            var listItem = TaxAndFeesList[index];
            
            // Each item is either a section header or a line item, so at most one of the two
            // branches applies.
            if (listItem is NativeEComOrderSummarySectionCellInformation orderSection && cellView is NativeEComOrderSummarySectionCellView sectionView)
            {
                sectionView.SectionName = orderSection.SectionName;
            }

            if (listItem is NativeEComOrderSummaryCellInformation orderSummary && cellView is NativeEComOrderSummaryCellView detailView)
            {
                detailView.Name = orderSummary.Name;
                detailView.Amount = orderSummary.Amount;
            }
        }
    }
    //==================================================================================================================
    private List<iEnhancedScrollerCellInformation> CreateTaxesAndFeesList(GARRAREX.NativeEComOrder nativeecomOrder)
    {
        // The capacity of 4 is only a starting size; the list grows as needed.
        var taxAndFeesList = new List<iEnhancedScrollerCellInformation>(4);

        // Example: two taxes and one fee give the rows [Taxes header, tax1, tax2, Fees header,
        // fee1]. A null or empty group adds nothing, not even its header.
        if (nativeecomOrder.Taxes != null && nativeecomOrder.Taxes.Count > 0){

            taxAndFeesList.Add(new NativeEComOrderSummarySectionCellInformation(Brivator.Localisation.GetText("NativeEComOrder_Taxes")));
            
            foreach (var tax in nativeecomOrder.Taxes)
            {
                taxAndFeesList.Add(new NativeEComOrderSummaryCellInformation(tax.Label, tax.Value));
            }
        }

        if (nativeecomOrder.Fees != null && nativeecomOrder.Fees.Count > 0){
            
            taxAndFeesList.Add(new NativeEComOrderSummarySectionCellInformation(Brivator.Localisation.GetText("NativeEComOrder_Fees")));
            
            foreach (var fee in nativeecomOrder.Fees)
            {
                taxAndFeesList.Add(new NativeEComOrderSummaryCellInformation(fee.Label, fee.Value));
            }
        }

        return taxAndFeesList;
    }
    //==================================================================================================================
    private void SetupShippingListSection()
    {
        // If the linked account is not valid, the section is left as it was: the delegate is not
        // set and ShippingList is not rebuilt.
        if (GARRAREX.Services.NativeECom.LinkedAccountIsValid(out GARRAREX.NativeEComAccount nativeecomAccount))
        {
            Panel.ShippingListCellHandlingDelegate = OnShippingCellHandling;
            List<GARRAREX.NativeEComDeliveryAddress> deliveryAddresses = nativeecomAccount.Addresses;
            ShippingList = CreateShippingList(deliveryAddresses);
            // Gives -1 when the order's delivery address ID matches none of the account's
            // addresses.
            SelectedShippingIndex = CalculateInitialShippingListIndex(ShippingList);
            
            //This is an edge case that can happen if we are on an outdated native ecom account (i.e. user updates address on external site and returns to panel)
            //In this case we display an error and exit the shop
            if (SelectedShippingIndex == -1)
            {
                string headerText = Brivator.Localisation.GetText("NativeEComOrder_SomethingWentWrong_Title");
                string bodyText = Brivator.Localisation.GetText("NativeEComOrder_SomethingWentWrong_Body");
                // The popup's callback leaves the shop, and the shipping scroller is not refreshed
                // in this case.
                NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, headerText, bodyText, Data.OnExitExternalShop, null, true);
                return;
            }
            
            Panel.RefreshShippingListScroller(ShippingList);
        }
    }
    //==================================================================================================================
    private int CalculateInitialShippingListIndex(List<iEnhancedScrollerCellInformation> shippingList)
    {
        // Linear search that stops at the first address whose ID matches, keeping -1 if none does.
        var selectedIndex = -1;
        for (var i = 0; i < shippingList.Count; i++)
        {
            // A direct cast is used because CreateShippingList only adds
            // NativeEComShippingCellInformation entries.
            var cellInformation = (NativeEComShippingCellInformation)shippingList[i];
            if (Data.NativeEComOrder.DeliveryAddress.ID == cellInformation.OrderDeliveryAddress.ID)
            {
                selectedIndex = i;
                break;
            }
        }
        return selectedIndex;
    }
    //==================================================================================================================
    private void OnShippingCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        if (cellView is NativeEComShippingCellView shippingCellView && 
            ShippingList[index] is NativeEComShippingCellInformation shippingListItem &&
            shippingCellView != null && shippingListItem != null)
        {
            // Every bind sets the lock state and the selection again, so a refresh shows both the
            // locks from an update in progress and the current SelectedShippingIndex.
            shippingCellView.Shipping = shippingListItem.OrderDeliveryAddress.AddressLineOne;
            shippingCellView.SelectButtonAction = OnSelectShippingButtonPressed;
            if (shippingListItem.IsLocked)
            {
                shippingCellView.LockButton();
            }
            else
            {
                shippingCellView.UnlockButton();
            }
            
            if (index == SelectedShippingIndex)
            {
                shippingCellView.SetSelected();
            }
            else
            {
                shippingCellView.SetUnselected();
            }
        }
    }
    //==================================================================================================================
    private List<iEnhancedScrollerCellInformation> CreateShippingList(List<GARRAREX.NativeEComDeliveryAddress> deliveryAddresses)
    {
        // One cell per address, in account order, so a list index is also the address's position.
        // There is no add-address cell; adding an address goes through AddShippingAction.
        var shippingList = new List<iEnhancedScrollerCellInformation>();

        foreach (var deliveryAddress in deliveryAddresses)
        {
            shippingList.Add(new NativeEComShippingCellInformation(deliveryAddress));
        }

        return shippingList;
    }
    //==================================================================================================================
    private void OnAddShippingButtonPressed()
    {
        string headerText = Brivator.Localisation.GetText("NativeEComAccount_AddNewAddress_Title");
        string bodyText = Brivator.Localisation.GetText("NativeEComAccount_AddNewAddress_Body");
        // The lambda is the popup's action. It sends the metric only when MetricData exists, then
        // opens the external address page, and new addresses can appear once the app resumes and
        // the panel is rebuilt.
        NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, headerText, bodyText, (() =>
        {
            if (Data.MetricData != null)
            {
                new NativeEComIngameCheckout(Data.MetricData)
                    .SetAction("add_shipping_address")
                    .Send();
            }
            NativeECom.OpenNativeEComDeliveryAddressesURL();
        }), null);
    }
    //==================================================================================================================
    private void OnSelectShippingButtonPressed(NativeEComShippingCellView cellView)
    {
        // If we have pressed the select button on an actual item in the shipping list and not the 'add new shipping button'
        if (ShippingList[cellView.cellIndex] is NativeEComShippingCellInformation)
        {
            string headerText = Brivator.Localisation.GetText("NativeEComOrder_UpdateShipping_Title");
            string bodyText = Brivator.Localisation.GetText("NativeEComOrder_UpdateShipping_Body");
            NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, headerText, bodyText, UserRequestsShippingAddressUpdate, null);
            // Stored for UserRequestsShippingAddressUpdate to read when the popup is confirmed;
            // SelectedShippingIndex stays unchanged for now.
            RequestedShippingIndex = cellView.cellIndex;
        }
    }
    //==================================================================================================================
    private async void UserRequestsShippingAddressUpdate()
    {
        // If the requested cell is not an address entry, the cast gives null and a failure popup
        // is shown instead of a server call.
        var addressInformation = ShippingList[RequestedShippingIndex] as NativeEComShippingCellInformation;

        if (addressInformation == null)
        {
            GARRAREX.Services.NativeECom.ShowUpdateShippingAddressFailedPopup();
            return;
        }
        
        var requestedShippingAddressId = addressInformation.OrderDeliveryAddress.ID;
        // While the request runs, every address cell is locked and Buy Now is disabled, and the
        // scroller is refreshed to show this. Both are undone after the await, whatever the
        // result.
        foreach (var shippingItem in ShippingList)
        {
            if (shippingItem is NativeEComShippingCellInformation shippingInformation)
            {
                shippingInformation.Lock();
            }
        }
        Panel.SetBuyNowButtonLock(true);
        Panel.RefreshShippingListScroller(ShippingList);
        var nativeecomOrder = await GARRAREX.Services.NativeECom.SetShippingAddress(Data.NativeEComOrder.PurchaseContractId, requestedShippingAddressId);
        foreach (var shippingItem in ShippingList)
        {
            if (shippingItem is NativeEComShippingCellInformation shippingInformation)
            {
                shippingInformation.Unlock();
            }
        }
        Panel.SetBuyNowButtonLock(false);
        
        if (nativeecomOrder.HasValue)
        {
            // The returned order is adopted only if it exists and confirms the requested ID. The
            // totals and the tax list are then rebuilt, since a new address can change shipping
            // and taxes. Otherwise the old order and selection stay.
            if (nativeecomOrder.Value.ConfirmShippingAddress(requestedShippingAddressId))
            {
                Data.NativeEComOrder = nativeecomOrder.Value;
                SelectedShippingIndex = RequestedShippingIndex;
                SetupOrderSummarySection();
                SetupTaxesAndFeesSection();
            }
        }
        
        // Refreshed in every case to clear the locks. It scrolls to the selected cell, which is
        // still the previous one if the change failed.
        Panel.RefreshShippingListScroller(ShippingList);
        Panel.ScrollToShippingCellAtIndex(SelectedShippingIndex);
    }
    //==================================================================================================================
    private void SetupCardListSection()
    {
        if (GARRAREX.Services.NativeECom.LinkedAccountIsValid(out GARRAREX.NativeEComAccount nativeecomAccount))
        {
            Panel.CardListCellHandlingDelegate = OnCardCellHandling;
            // CardList is rebuilt, but SelectedCardIndex is kept, so after a refresh it refers to
            // a position in the new list.
            List<GARRAREX.NativeEComCardInformation> cards = nativeecomAccount.Payments.CreditCards;
            CardList = CreateCardList(cards);
            Panel.RefreshCardListScroller(CardList);
        }
    }
    //==================================================================================================================
    private void OnCardCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        // Card cells get their number suffix, image, select action and selection state. The
        // add-card cell only gets its add action.
        if (cellView is NativeEComCardCellView cardCellView && 
            CardList[index] is NativeEComCardCellInformation cardListItem)
        {
            cardCellView.CardNumberSuffix = cardListItem.NativeEComCardInformation.LastFour;
            cardCellView.SelectButtonAction = OnSelectCardButtonPressed;
            cardCellView.SetCardImage(cardListItem.NativeEComCardInformation.CardType);
            
            if (index == SelectedCardIndex)
            {
                cardCellView.SetSelected();
            }
            else
            {
                cardCellView.SetUnselected();
            }
        }else if (cellView is NativeEComAddCardCellView addCCardCellView)
        {
            addCCardCellView.AddCardAction = OnAddCardButtonPressed;
        }
    }
    //==================================================================================================================
    private List<iEnhancedScrollerCellInformation> CreateCardList(List<GARRAREX.NativeEComCardInformation> cardInformations)
    {
        var cardList = new List<iEnhancedScrollerCellInformation>();

        foreach (var card in cardInformations)
        {
            cardList.Add(new NativeEComCardCellInformation(card));
        }
        
        // Appended last, so n cards give n+1 entries, and index n is the add-card entry.
        cardList.Add(new NativeEComAddCardCellInformation());

        return cardList;
    }
    //==================================================================================================================
    public void OnSelectCardButtonPressed(NativeEComCardCellView cellView)
    {
        // We have pressed the select button on an actual card in the card list and not the 'add new card button'
        //Only update selected index if the card has a CVV
        if (CardList[cellView.cellIndex] is NativeEComCardCellInformation cardInfo && cardInfo.NativeEComCardInformation.ShouldVerifyCVV)
        {
            // A card flagged ShouldVerifyCVV cannot become the selection; the popup offers the
            // wallet page, and the method returns before the index changes.
            string headerText = Brivator.Localisation.GetText("NativeEComAccount_RequiresCVVPopup_Title");
            string bodyText = Brivator.Localisation.GetText("NativeEComAccount_RequiresCVVPopup_Body");
            NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, headerText, bodyText, NativeECom.OpenNativeEComWalletURL, null);
            return;
        }
        
        // The refresh rebinds the card cells, so only the new index is drawn as selected.
        SelectedCardIndex = cellView.cellIndex;
        Panel.RefreshCardListScroller(CardList);
    }
    //==================================================================================================================
    public void OnAddCardButtonPressed()
    {
        string headerText = Brivator.Localisation.GetText("NativeEComAccount_AddNewPaymentMethod_Title");
        string bodyText = Brivator.Localisation.GetText("NativeEComAccount_AddNewPaymentMethod_Body");
        NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, headerText, bodyText, (() =>
        {
            if (Data.MetricData != null)
            {
                new NativeEComIngameCheckout(Data.MetricData)
                    .SetAction("add_card")
                    .Send();
            }
            NativeECom.OpenNativeEComWalletURL();
        }), null);
    }
    //==================================================================================================================
    protected override void OnExit()
    {
        // Deregisters with the same gameObject key used in OnEnter, then pops the panel.
        GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        GARRAREX.Services.UIManager.Pop(Panel, true);
    }
    //==================================================================================================================
    void OnBackButtonPressed()
    {
        if (Data.MetricData != null)
        {
            new NativeEComIngameCheckout(Data.MetricData)
                .SetAction("payment_back_button")
                .Send();
        }
        // Pops this state from its owning manager; OnExit then removes the panel.
        m_OwningManager.Pop();
    }
    //==================================================================================================================
    void OnCloseButtonPressed()
    {
        Data.OnExitExternalShop.AttemptInvoke();
    }

    //==================================================================================================================
    private async void OnBuyNowButtonPressed()
    {
        // Buy Now is locked during verification, so repeated taps cannot start a second check.
        Panel.SetBuyNowButtonLock(true);
        var verificationIssue = await GARRAREX.Services.NativeECom.HandleNativeEComAccountDetails();
        Panel.SetBuyNowButtonLock(false);
        
        // Any verification issue returns here without placing an order.
        if (verificationIssue != GARRAREX.NativeEComAccount.VerificationIssues.None)
        {
            return;
        }
        
        var purchaseContractId = Data.NativeEComOrder.PurchaseContractId;
        var tenderPlanId = Data.NativeEComOrder.TenderPlanId;
        // Null when SelectedCardIndex is out of range or points at the add-card entry.
        var creditCardInfoId = SelectedCreditCardID(SelectedCardIndex);

        // Example: an account with no cards has only the add-card entry, so index 0 gives a null
        // card ID and this popup is shown instead of calling PlaceOrder.
        if (purchaseContractId == null || tenderPlanId == null || creditCardInfoId == null)
        {
            //This is an edge case to protect our server from attempting an order with null values
            string headerText = Brivator.Localisation.GetText("NativeEComOrder_SomethingWentWrong_Title");
            string bodyText = Brivator.Localisation.GetText("NativeEComOrder_SomethingWentWrong_Body");
            // The OK popup has no action, so the user stays on the review screen.
            NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, headerText, bodyText, null, null, true);
            return;
        }
        
        Panel.SetBuyNowButtonLock(true);
        // responseText is the order ID on success and the error codes on failure.
        var (responseCode, responseText)  = await GARRAREX.Services.NativeECom.PlaceOrder(purchaseContractId, tenderPlanId, creditCardInfoId, Data.AvakinRewardItem);
        Panel.SetBuyNowButtonLock(false);

        switch (responseCode)
        {
            // Both 200 and 206 count as a placed order; they differ only in the
            // AvakinItemWasAwarded flag set below.
            case 200:
            case 206:
            {
                if (Data.MetricData != null)
                {
                    new NativeEComIngameCheckout(Data.MetricData)
                        .SetAction("place_order")
                        .Send();
                }
                // Only 200 marks the reward item as awarded; 206 sets the flag to false.
                var avakinItemWasAwarded = responseCode == 200;
                
                var confirmationData = new State_NativeEComItemOrderConfirmation.PushStateData()
                {
                    ItemID = Data.NativeEComShopItem.ItemId,
                    OrderID = responseText,
                    MetricData = Data.MetricData,
                    ExitShopAction = Data.OnExitExternalShop,
                    AvakinItemWasAwarded = avakinItemWasAwarded,
                    GuestCheckout = false
                };

                // OnExitExternalShop is passed on as ExitShopAction so the confirmation screen can
                // leave the shop.
                m_OwningManager.Push<State_NativeEComItemOrderConfirmation>(confirmationData);
                break;
            }
            default:
            {
                // Every other response code pushes the failure state, which shows responseText as
                // its error codes and leaves the shop when OK is pressed.
                var failedData = new State_NativeEComItemOrderFailed.PushStateData()
                {
                    ExitShopAction = Data.OnExitExternalShop,
                    ErrorCodes = responseText
                };
                m_OwningManager.Push<State_NativeEComItemOrderFailed>(failedData);
                break;
            }
        }


    }
    //==================================================================================================================
    [CanBeNull]
    string SelectedCreditCardID(int creditCardListIndex)
    {
        // A negative index or one at or beyond Count returns null, as does the add-card entry
        // through the `as` cast below.
        if (creditCardListIndex >= 0 && creditCardListIndex <= CardList.Count - 1)
        {
            var cardInformation = CardList[creditCardListIndex] as NativeEComCardCellInformation;
            if (cardInformation != null)
                return cardInformation.NativeEComCardInformation.ID;
        }
        return null;
    }
}

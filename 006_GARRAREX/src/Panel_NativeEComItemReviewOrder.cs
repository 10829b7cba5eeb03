/*
 * Presents the order review step: the item, a cost summary, the shipping address, and scrollers
 * for shipping addresses, cards and tax and fee lines. An owner fills all of these through
 * write-only properties and the Refresh methods. Back, buy-now, edit-shipping and add-shipping
 * presses, along with app pause changes, are forwarded to public Action fields. The summary and
 * the tax and fee breakdown share one area, and the panel switches between them. Taps on links in
 * the legal text open the collection or privacy policy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX;
using static GARRAREX.Services;
using States.Shop.External;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using TMPro;
using UnityEngine;
using NativeECom = States.Shop.External.NativeECom;

/*
Panel used to review a purchase order.
*/
public class Panel_NativeEComItemReviewOrder : Panel
{
    [SerializeField] private GARRAREXImage ItemImage;
    [SerializeField] private GARRAREXTextMeshProUGUI ItemNameTMP;

    [SerializeField] private GameObject SummarySectionGO;
    [SerializeField] private GARRAREXTextMeshProUGUI SubtotalTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI ShippingTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI TaxAndFeesTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI TotalTMP;
    [SerializeField] private GameObject TaxesAndFeesSummaryGO;

    [SerializeField] private GameObject TaxesAndFeesSectionGO;
    [SerializeField] private GARRAREXEnhancedScroller TaxesAndFeesListScroller;

    [SerializeField] private GARRAREXTextMeshProUGUI CustomerNameTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI ShippingAddressTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI CityTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI StateTMP;
    [SerializeField] private GARRAREXTextMeshProUGUI ZipTMP;
    [SerializeField] private GARRAREXButton EditShippingButton;
    [SerializeField] private GARRAREXButton AddShippingButton;
    [SerializeField] private GameObject SelectedShippingGO;
    [SerializeField] private GARRAREXEnhancedScroller ShippingListScroller;

    [SerializeField] private GARRAREXButtonLock ButtonLock;

    [SerializeField] private GARRAREXTextMeshProUGUI NativeEComLegalTMP;

    [SerializeField] private GARRAREXEnhancedScroller CardListScroller;

    public Action BackButtonAction;
    public Action BuyNowButtonAction;
    public Action EditShippingAction;
    public Action AddShippingAction;
    public Action<bool> OnPauseAction;
    /// <summary>
    /// Hex colour without the leading '#', used to colour the field labels in the shipping address
    /// lines.
    /// </summary>
    string ShippingTextHighlightColour = "82B7D5";

    public string ItemImageURL
    {
        set => ItemImage.URL = value;
    }

    public string ItemName
    {
        set => ItemNameTMP.text = value;
    }

    public decimal SubtotalCost
    {
        // All four amounts are formatted as US currency with two decimals, whatever the device
        // locale. For example, 1234.5 becomes "$1,234.50" and 0 becomes "$0.00".
        set => SubtotalTMP.text = value.ToString("c2", new CultureInfo("en-US"));
    }

    public decimal ShippingCost
    {
        set => ShippingTMP.text = value.ToString("c2", new CultureInfo("en-US"));
    }

    public decimal TaxesAndFeesCost
    {
        set => TaxAndFeesTMP.text = value.ToString("c2", new CultureInfo("en-US"));
    }

    public decimal TotalCost
    {
        set => TotalTMP.text = value.ToString("c2", new CultureInfo("en-US"));
    }

    public string CustomerName
    {
        // Each shipping line is a coloured fixed label followed by the value as passed, for
        // example "Name:" and then the customer's name.
        set => CustomerNameTMP.text = ZString.Format("<color=#{0}>Name:</color> {1}", ShippingTextHighlightColour, value);
    }

    public string ShippingAddress
    {
        set => ShippingAddressTMP.text = ZString.Format("<color=#{0}>Address:</color> {1}", ShippingTextHighlightColour, value);
    }

    public string City
    {
        set => CityTMP.text = ZString.Format("<color=#{0}>City:</color> {1}", ShippingTextHighlightColour, value);
    }

    public string State
    {
        set => StateTMP.text = ZString.Format("<color=#{0}>State:</color> {1}", ShippingTextHighlightColour, value);
    }

    public string Zip
    {
        set => ZipTMP.text = ZString.Format("<color=#{0}>Zip:</color> {1}", ShippingTextHighlightColour, value);
    }

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> ShippingListCellHandlingDelegate
    {
        set => ShippingListScroller.CellHandling = value;
    }

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> CardListCellHandlingDelegate
    {
        set => CardListScroller.CellHandling = value;
    }

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> TaxesAndFeesListCellHandlingDelegate
    {
        set => TaxesAndFeesListScroller.CellHandling = value;
    }

    public override eBackgroundFaderType BackgroundFaderType
    {
        get => eBackgroundFaderType.Black;
    }

    public void RefreshShippingListScroller(List<iEnhancedScrollerCellInformation> cellInformation)
    {
        // Adds the cells to the scroll data and reloads with the same list's count. The card and
        // tax lists below follow the same pattern.
        ShippingListScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(cellInformation);
        ShippingListScroller.Reload(cellInformation.Count);  
    }

    public void RefreshCardListScroller(List<iEnhancedScrollerCellInformation> cellInformation)
    {    
        CardListScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(cellInformation);
        CardListScroller.Reload(cellInformation.Count);
    }

    public void RefreshTaxesAndFeesListScroller(List<iEnhancedScrollerCellInformation> cellInformations)
    {
        TaxesAndFeesListScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(cellInformations);
        TaxesAndFeesListScroller.Reload(cellInformations.Count);
    }

    public void ShowOrderSummarySection()
    {
        // Within this panel, only these two methods change the summary and breakdown sections, and
        // they always show one and hide the other. The info and close buttons below call them.
        SummarySectionGO.SetActive(true);
        TaxesAndFeesSectionGO.SetActive(false);
    }

    public void ShowTaxesAndFeesSection()
    {
        SummarySectionGO.SetActive(false);
        TaxesAndFeesSectionGO.SetActive(true);
    }

    public void ShowTaxesAndFeesSummary()
    {
        // Toggles only the tax and fee row inside the summary, whichever section is showing.
        TaxesAndFeesSummaryGO.SetActive(true);
    }

    public void HideTaxesAndFeesSummary()
    {
        TaxesAndFeesSummaryGO.SetActive(false);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this with true when the application pauses and false when it resumes. The
        // status is logged and then passed to OnPauseAction unchanged.
        LogService.Log(ZString.Format("OnApplicationPause called with status {0}", pauseStatus));
        ActionExtension.AttemptInvoke(OnPauseAction, pauseStatus);
    }

    public void DidPressBackButton()
    {
        ActionExtension.AttemptInvoke(BackButtonAction);
    }

    public void DidPressBuyNowButton()
    {
        ActionExtension.AttemptInvoke(BuyNowButtonAction);
    }

    public void DidPressEditShippingButton()
    {
        ActionExtension.AttemptInvoke(EditShippingAction);
    }

    public void DidPressAddShippingButton()
    {
        ActionExtension.AttemptInvoke(AddShippingAction);
    }

    public void DidPressTaxesAndFeesInfoButton()
    {
        ShowTaxesAndFeesSection();
    }

    public void DidPressTaxesAndFeesSectionCloseButton()
    {
        ShowOrderSummarySection();
    }

    public void ShowShippingList()
    {
        // Replaces the single-address view with the full shipping list by hiding the edit and add
        // buttons and the selected-address display.
        EditShippingButton.gameObject.SetActive(false);
        AddShippingButton.gameObject.SetActive(false);
        SelectedShippingGO.SetActive(false);
        ShippingListScroller.gameObject.SetActive(true);
    }

    public void ScrollToShippingCellAtIndex(int index)
    {
        // The index is a position in the shipping list's data, handed straight to the scroller's
        // JumpToData.
        ShippingListScroller.JumpToData(index);
    }

    public void SetBuyNowButtonLock(bool lockButton)
    {
        if(lockButton)
        {
            // The panel passes itself to Lock and Unlock on the buy-now button lock.
            ButtonLock.Lock(this);
            return;
        }
        ButtonLock.Unlock(this);
    }

    void Update()
    {
        // Only the first touch, on the frame it begins, is tested against the legal text's links.
        if(0 == Input.touches.Length || Input.touches[0].phase != TouchPhase.Began)
        {
           return;
        }

        var touchPosition = Input.touches[0].position;

        int linkTappedIndex = TMP_TextUtilities.FindIntersectingLink(NativeEComLegalTMP, touchPosition, UIManager.UICamera);

        // -1 means no link lies under the touch, and the upper bound keeps the index inside
        // linkInfo before it is read.
        if(linkTappedIndex < 0 || linkTappedIndex >= NativeEComLegalTMP.textInfo.linkInfo.Length)
        {
            return;
        }

        var linkString = NativeEComLegalTMP.textInfo.linkInfo[linkTappedIndex].GetLinkID();
        // Link IDs other than "collection" and "privacy" do nothing.
        if("collection".Equals(linkString))
        {
            NativeECom.OpenNativeEComCollectionPolicy();
        }
        else if("privacy".Equals((linkString)))
        {
            NativeECom.OpenNativeEComPrivacyPolicy();
        }
    }
}

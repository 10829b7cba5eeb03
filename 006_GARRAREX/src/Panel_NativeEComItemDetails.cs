/*
 * Shows one shop item for purchase and passes the user's choices to whatever owns the panel. The
 * owner supplies item data through write-only properties, fills the colour and size scrollers
 * through the Refresh methods, and subscribes to the public Action fields. The panel keeps no
 * purchase state of its own: button handlers only forward to those actions, and cell selection
 * only toggles views on and off. Showing the description swaps out the colour and size sections,
 * and hiding it turns both back on. ShowItemInfoButton checks which sections are active, so
 * section visibility has to be settled before it is called.
 */
using States.Shop.External;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using TMPro;
using UnityEngine;

/*
Panel used for native eCom item details, with native eCom or guest checkout.
*/
public class Panel_NativeEComItemDetails : Panel
{
    [Header("Item Components")]
    [SerializeField] private GARRAREXTextMeshProUGUI NameTMP;
    [SerializeField] private GARRAREXImage Image;
    [SerializeField] private GARRAREXTextMeshProUGUI PriceTMP;

    [Header("Descriptions Components")]
    [SerializeField] private GameObject InfoGo;
    [SerializeField] private GARRAREXTextMeshProUGUI InfoTMP;
    [SerializeField] private GARRAREXButton InfoBtn;
    [SerializeField] private GARRAREXButton InfoClothBtn;

    [Header("Colour Components")]
    [SerializeField] private GameObject ColourSection;
    [SerializeField] private GARRAREXTextMeshProUGUI SelectedColourTMP;
    [SerializeField] private GameObject ColourOutofStock;
    [SerializeField] private GARRAREXEnhancedScroller ClothingColourScroller;

    [Header("Size Text Components")]
    [SerializeField] private GameObject SizeSection;
    [SerializeField] private GARRAREXTextMeshProUGUI SelectedSizeTMP;
    [SerializeField] private GameObject SizeOutofStock;
    [SerializeField] private GARRAREXEnhancedScroller ClothingSizeScroller;

    [Header("Button Components")]
    [SerializeField] private GameObject BtnGuestCheckout;
    [SerializeField] private RectTransform RectGuestBtn;
    [SerializeField] private RectTransform RectNativeEComBtn;
    [SerializeField] private GARRAREXTextMeshProUGUI TxtNativeEComBtn;
    [SerializeField] GARRAREXButtonLock NativeEComButtonLock;

    public Action CancelButtonAction;
    public Action GuestCheckoutButtonAction;
    public Action SignInWithNativeEComButtonAction;
    public Action InfoButtonAction;

    /// <summary>
    /// Hex colour without the leading '#'. ItemPrice splices it into a TMP rich-text colour tag.
    /// </summary>
    string ShippingTextHighlightColour = "82B7D5";
    
    /// <summary>
    /// This uses plain assignment, so setting it replaces any handler Image.OnLoaded already held
    /// instead of adding another.
    /// </summary>
    public Action<GARRAREXImage> OnImageLoaded { set => Image.OnLoaded = value; }
    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> ClothingSizeCellHandlingDelegate
    {
        set => ClothingSizeScroller.CellHandling = value;
    }

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> ClothingColourCellHandlingDelegate
    {
        set => ClothingColourScroller.CellHandling = value;
    }

    public override eBackgroundFaderType BackgroundFaderType
    {
        get => eBackgroundFaderType.Black;
    }

    public string ItemName
    {
        set => NameTMP.text = value;
    }

    public string ItemImageURL
    {
        set => Image.URL = value;
    }

    public string ItemDescription
    {
        // Decoding happens first so entity-encoded tags become real tags and get stripped too.
        // Only tags starting with a letter or slash are removed, and non-greedily, so "<p>Soft
        // &amp; warm</p>" becomes "Soft & warm" and a lone "<" followed by a space stays.
        set => InfoTMP.text = Regex.Replace(WebUtility.HtmlDecode(value), @"<[a-zA-Z/].*?>", string.Empty);
    }
    public decimal ItemPrice
    {
        // Builds rich text with a coloured fixed "Price" label followed by the amount in US
        // currency format with two decimals. For example, 12.5 shows as "$12.50" after the label.
        // The culture is fixed, so the device locale never changes the symbol or separators.
        set => PriceTMP.text = ZString.Format("<color=#{0}>{1}</color> {2}", ShippingTextHighlightColour, "Price", value.ToString("c2", new CultureInfo("en-US")));
    }

    public bool IsNativeEComLoginButtonLocked
    {
        get => NativeEComButtonLock.IsLocked;
    }

    public void RefreshClothingSizeScroller(List<iEnhancedScrollerCellInformation> cellInformation)
    {
        // Adds the new cells to the grid scroll data and then reloads with the same list's count,
        // which keeps the reload size in step with the data. An empty list reloads with zero
        // cells.
        ClothingSizeScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(cellInformation);
        ClothingSizeScroller.Reload(cellInformation.Count);
    }

    public void RefreshClothingColourScroller(List<iEnhancedScrollerCellInformation> cellInformation)
    {
        // Follows the same pattern as the size scroller, but the colour scroller uses single
        // scroll data instead of grid data.
        ClothingColourScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(cellInformation);
        ClothingColourScroller.Reload(cellInformation.Count);
    }

    public void SelectedColour(string colour, bool inStock)
    {
          // Only the label comes from localisation; the colour name is inserted as given. The
          // out-of-stock marker is shown exactly when inStock is false.
          SelectedColourTMP.text = ZString.Format("<b>{0}:</b> {1}", Brivator.Localisation.GetText("NativeEComItemDetails_SelectedColour"), colour);
          ColourOutofStock.SetActive(!inStock);
    }

    public void SelectedSize(string size, bool inStock)
    {
        // Unlike the colour line, the "Size" label here is fixed text and is not looked up in
        // localisation.
        SelectedSizeTMP.text = ZString.Format("<b>Size:</b> {0}", size);
        SizeOutofStock.SetActive(!inStock);
    }

    public void HideColourSection()
    {
        ColourSection.SetActive(false);
    }

    public void ShowColourSection()
    {
        ColourSection.SetActive(true);
    }

    public void HideSizeSection()
    {
        SizeSection.SetActive(false);
    }

    public void ShowSizeSection()
    {
        SizeSection.SetActive(true);
    }

    public void SetSelectedColourCell(NativeEComClothingColourCellView cellView)
    {
        // Deselects every active view that is a colour cell and skips any that are not. Only then
        // does it select the chosen cell, so the chosen cell ends up selected even if it was among
        // the views just deselected.
        foreach (var activeCell in ClothingColourScroller.ActiveCellViews.data)
        {
            (activeCell as NativeEComClothingColourCellView)?.SetDeselected();
        }

        cellView.SetSelected();
    }

    public void SetSelectedSizeCell(NativeEComClothingSizeCellView cellView)
    {
        foreach (var view in ClothingSizeScroller.ActiveCellViews.data)
        {
            // The size scroller is a grid, so an active view can be a grid cell wrapping several
            // inner views. GetGridCells is asked for those matching the chosen cell's identifier;
            // views that are not grid cells, or that return null, are skipped.
            List<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView> cells = (view as EnhancedGridCell)?.GetGridCells(cellView.cellIdentifier);
            if (cells == null) continue;
            foreach (var innerView in cells)
            {
                (innerView as NativeEComClothingSizeCellView)?.SetDeselected();
            }
        }

        // Selection happens after every deselection so it cannot be undone by the loop above.
        cellView.SetSelected();
    }

    public void OnCancelButtonPressed()
    {
        // The button handlers only forward to the owner-set actions; the panel itself takes no
        // checkout or navigation step.
        ActionExtension.AttemptInvoke(CancelButtonAction);
    }

    public void OnGuestCheckoutButtonPressed()
    {
        ActionExtension.AttemptInvoke(GuestCheckoutButtonAction);
    }

    public void OnSignInWithNativeEComButtonPressed()
    {
        ActionExtension.AttemptInvoke(SignInWithNativeEComButtonAction);
    }
    
    public void OnShowDescriptionPressed()
    {
        ShowItemDescription();
    }

    public void ShowItemDescription(bool showCloseButton = true)
    {
        // Switches the panel into description mode: the info button is hidden, the description box
        // is shown, and the colour and size sections are hidden. Passing false keeps the close
        // button hidden.
        InfoBtn.gameObject.SetActive(false);
        InfoGo.SetActive(true);
        InfoClothBtn.gameObject.SetActive(showCloseButton);
        ColourSection.SetActive(false);
        SizeSection.SetActive(false);
    }

    public void OnHideDescriptionPressed()
    {
        // Reverses ShowItemDescription, turning the info button and both sections back on.
        InfoBtn.gameObject.SetActive(true);
        InfoGo.SetActive(false);
        ColourSection.SetActive(true);
        SizeSection.SetActive(true);
    }

    public void ShowItemInfoButton(NativeEComShopItem item)
    {
        // The ItemDescription setter strips tags before writing InfoTMP.text, so a description
        // made only of markup leaves the text empty.
        ItemDescription = item.ShortDescription;
        // If the colour and size section are being used, then only show the info box, if the description has info
        if(SizeSection.activeSelf && ColourSection.activeSelf)
        {
            // When both sections are active, the info button appears only if the stripped text is
            // non-empty. If either section is already hidden, the button keeps whatever state it
            // had.
            InfoBtn.gameObject.SetActive(!string.IsNullOrEmpty(InfoTMP.text));
        }
    }

    public void SetupCheckoutButtons(bool isSignedIn)
    {
        // A signed-in user gets no guest option, and the main button's label switches from the
        // sign-in text to the check-out text.
        BtnGuestCheckout.SetActive(!isSignedIn);
        TxtNativeEComBtn.text = isSignedIn ? Brivator.Localisation.GetText("NativeEComItemDetails_CheckOutWith") : Brivator.Localisation.GetText("NativeEComItemDetails_SignInWith");
    }

    public void ShowTooltip(string message, bool btnNativeECom)
    {
        // Anchors the tooltip to the native eCom button when btnNativeECom is true and to the
        // guest button otherwise.
        Panel_TextTooltip.Spawn(btnNativeECom? RectNativeEComBtn: RectGuestBtn, this, null, message);
    }

    public void SetNativeEComLoginButtonLock(bool lockButton)
    {
        // The panel passes itself to both Lock and Unlock; IsNativeEComLoginButtonLocked reads the
        // resulting state back.
        if (lockButton)
        {
            NativeEComButtonLock.Lock(this);
            return;
        }
        NativeEComButtonLock.Unlock(this);
    }
}

/*
 * Displays the details of one marketplace item: its text fields, owner, cost, gender and category
 * icons, thumbnail, and buy and report buttons chosen by whether the user owns the item.
 * UpdateDetails is the entry point. It stores the item in _currentItem before requesting the
 * thumbnail, so that OnThumbnailLoaded can drop results that arrive for an item no longer shown.
 * While the panel is enabled, back input is registered with ApplicationBackHandler and raises
 * OnBackPressed. The registration is removed on disable. Buy, report and back clicks are forwarded
 * to public Actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Inventory.Interfaces;
using GARRAREX.Downloading;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Overhaul.Panel.Marketplace
{
    public class Panel_MarketplaceDetails : GARRAREX.UI.Panels.Panel
    {
        #region fields -- view --

#pragma warning disable
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDate;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTags;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtColours;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStyleTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStyle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtOwner;
        [SerializeField] private GARRAREXCost m_Cost;
        [SerializeField] private GARRAREXImage m_GenderIcon;
        [SerializeField] private GARRAREXImage m_SubCategoryIcon;
        [SerializeField] private RawImage m_ItemThumbnail;

        #region Callback Events
        public Action OnBackPressed;
        public Action OnBuyPressed;
        public Action OnReportPressed;
        #endregion

        [SerializeField] private GARRAREXButton m_BuyButton;
        [SerializeField] private GARRAREXTextMeshProUGUI m_BuyButtonText;
        [SerializeField] private GARRAREXImage m_BuyButtonImage;
        [SerializeField] private GARRAREXImage m_BuyButtonImageFade;
        [SerializeField] private GARRAREXButton m_ReportButton;
#pragma warning restore
        /// <summary>
        /// This is the current item to avoid the problem of thumbnail appearing on other questionable entries.
        /// There could be a better way to do this since this is just for display an item can never be downloaded and it's always the last displayed item.
        /// </summary>
        private IItemPickerItem _currentItem;
        #endregion

        /// <summary>
        /// Will provide the necessary callbacks for the backbutton input
        /// </summary>
        private void OnEnable()
        {
            // The delegate is registered against this gameObject, and OnDisable removes it using
            // the same object, so back input reaches the panel only while it is enabled.
            ApplicationBackHandler.RegisterBackDelegate(gameObject, a => { OnBackPressed.AttemptInvoke(); });
        }

        /// <summary>
        /// Will remove the callback for backbutton input
        /// </summary>
        private void OnDisable()
        {
            ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
        }

        #region Methods
        public void OnBtnBuy()
        {
            OnBuyPressed.AttemptInvoke();
        }

        public void OnBtnReport()
        {
            OnReportPressed.AttemptInvoke();
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
        #endregion

        #region Helper

        public void SetPurchaseArea(bool owned)
        {
            // Ownership decides everything in the purchase area: an owned item gets a
            // non-interactive button labelled "Owned" and one set of colours; otherwise the button
            // reads "Buy" and uses the other set.
            m_BuyButton.interactable = !owned;
            m_BuyButtonText.text = owned ? Brivator.Localisation.GetText("Owned") : Brivator.Localisation.GetText("Buy");
            m_BuyButtonText.color = owned ? Color.white : (Color)new Color32(34, 34, 43, 255);
            m_BuyButtonImage.Color = owned ? new Color32(111, 111, 111, 255) : new Color32(107, 252, 156, 255);
            m_BuyButtonImageFade.Color = owned ? new Color32(142, 142, 142, 255) : new Color32(109, 252, 199, 255);
        }

        public void SetReportButton(bool active)
        {
            m_ReportButton.gameObject.SetActive(active);
        }

        public void UpdateDetails(Ugc.Marketplace.UgcItemDetails itemDetails, string currencyType, IItemPickerItem item)
        {
            _currentItem = item;
            m_TxtTitle.text = itemDetails.ItemName;
            m_TxtDescription.text = itemDetails.Description;
            // The listing date is formatted with the localisation service's DateFormat.
            m_TxtDate.text = itemDetails.ListingDate.ToString(Brivator.Localisation.DateFormat);
            //Removed this for now as we might want to have a new field for this, the tags field is too many options and each one way too specific to be useful for a display here
            if (itemDetails.Colours != null && itemDetails.Colours.Count > 0)
            {
                List<string> items = new List<string>();
                foreach (var s in itemDetails.Colours)
                {
                    // Each colour is treated as a localisation key when one exists and shown as
                    // raw text otherwise. The results are joined with ", ", so two entries where
                    // only the first is a key give "<localised first>, second".
                    items.Add(Brivator.Localisation.IsKeyLocalised(s) ? Brivator.Localisation.GetText(s) : s);
                }
                m_TxtColours.text =  string.Join(", ", items);
            }
            else
            {
                // A null or empty colour list shows the localised "none" text instead.
                m_TxtColours.text =  Brivator.Localisation.GetText("ItemPicker_Tag_SUBSUBTYPE_none");
            }
            // Style
            if (UgcMarketplaceController.EnableStyleTag)
            {
                if (itemDetails.Style != null && itemDetails.Style.Count > 0)
                {
                    List<string> styles = new List<string>();
                    foreach (var s in itemDetails.Style)
                    {
                        styles.Add(Brivator.Localisation.IsKeyLocalised(s) ? Brivator.Localisation.GetText(s) : s);
                    }
                    m_TxtStyle.text =  string.Join(", ", styles);
                }
                else
                {
                    m_TxtStyle.text =  Brivator.Localisation.GetText("ItemPicker_Tag_SUBSUBTYPE_none");
                }
            }
            else
            {
                // When the style tag is disabled, both the style heading and its value are hidden.
                m_TxtStyleTitle.gameObject.SetActive(false);
                m_TxtStyle.gameObject.SetActive(false);
            }
            // Owner
            bool isOwned = UgcItemController.HasItem(item.ID);
            // An owned item shows the current user's nickname. Otherwise the seller's display name
            // is looked up from UserId, and a null result is shown as an empty string.
            var owner = isOwned ? User.Nickname : Ugc.Marketplace.UgcMarketplaceController.GetDisplayName(itemDetails.UserId);
            // Cost
            m_Cost.InitialiseDefinition(currencyType, itemDetails.Cost, false, false);
            m_TxtOwner.text = owner ?? "";
            SetPurchaseArea(isOwned);
            // The report button is shown only for items the user does not own.
            SetReportButton(!isOwned);

            // A null Gender gives the empty sprite and no folder prefix. Any value containing
            // "GENDER_female" gives the female symbol and "f_". Anything else gives the male
            // symbol and "m_".
            string iconFolder = "";
            if (itemDetails.Gender == null)
            {
                m_GenderIcon.sprite = UIManager.GetSprite("Common/empty");
            }
            else if (itemDetails.Gender.Contains("GENDER_female"))
            {
                m_GenderIcon.sprite = UIManager.GetSprite("Common/FemaleSymbol");
                iconFolder = "f_";
            }
            else
            {
                m_GenderIcon.sprite = UIManager.GetSprite("Common/MaleSymbol");
                iconFolder = "m_";
            }

            // Load Category Image
            string cacheKey = "";
            // Without a ShopSubType, the key is the gender prefix plus the first ShopType, so "f_"
            // and "tops" give "f_tops". With a ShopSubType, its first entry is used with no
            // prefix.
            cacheKey =
                itemDetails.ShopSubType == null
                    ? $"{iconFolder}{itemDetails.ShopType.First()}"
                    : itemDetails.ShopSubType.First();

            // The path cache is the static one on ItemPickerCategoryCell, shared with the category
            // cells. On a miss the path becomes m_IconFolderPath combined with "<key>.webp" and is
            // stored, so later lookups for the same key reuse it.
            if (!ItemPickerCategoryCell.m_PathCache.TryGetValue(cacheKey, out string drawableIcon))
            {
                drawableIcon =  Path.Combine(ItemPickerCategoryCell.m_IconFolderPath, $"{cacheKey}.webp");
                ItemPickerCategoryCell.m_PathCache.Add(cacheKey, drawableIcon);
            }

            m_SubCategoryIcon.LoadImage(drawableIcon);

            // We need to seek out the persisted texture for this based on passed in item
            if (_currentItem != null)
            {
                // The thumbnail is requested for the item just stored, with this gameObject passed
                // along, and comes back through OnThumbnailLoaded.
                _currentItem.GetThumbnail(gameObject,  OnThumbnailLoaded, ShopItem.ThumbnailSize.REGULAR);
            }
        }

        private void OnThumbnailLoaded(IThumbnailItem item)
        {
            // A result is applied only if it has a texture and is still the displayed item. A late
            // callback for an earlier item, or a null thumbnail, leaves the current texture
            // unchanged.
            if (item.Thumbnail != null && item == _currentItem)
            {
                m_ItemThumbnail.texture = item.Thumbnail;
            }
        }

        #endregion
    }
}

/*
 * Adds status flags to the base shop cell: owned, wishlist, buildable, subscription, interactive,
 * custom and time-limited. It also handles thumbnail loading, a tutorial tag and long presses.
 * Initialise loads a thumbnail only when the bound ID changes, but refreshes flags on every call.
 * InitialiseForBundleItem is a reduced variant: it sets only the owned flags, forces a black price
 * and always reloads the thumbnail. Long presses use a latch, so each hold fires once until
 * OnBtnLongPressedEnd clears it.
 */
using System;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Tutorial;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
    public class ShopItemCell : ShopBaseCell
    {
        private static readonly Color LimitTimeColor = new Color(0, 0.53f, 1);

        private static readonly Color LimitTimeLastDayColor = new Color(1, 0, 0);

        [Header("Flags")]
        [SerializeField] private GameObject OwnedFlag;
        [SerializeField] private GameObject WishlistFlag;
        [SerializeField] private GameObject BuildableFlag;
        [SerializeField] private GARRAREXImage LimitedFlag;
        [SerializeField] private GARRAREXImage InteractiveFlag;
        [SerializeField] private GARRAREXImage CustomFlag;

        [Header("Flags - Subscription")]
        [SerializeField] private GameObject m_SubscriptionIcon;
        [SerializeField] private GameObject m_SubscriptionEarlyAccessIcon;

        /// <summary>
        /// Null until SetLongPressCallback; without it a long press behaves as a normal press.
        /// </summary>
        private Action<ShopBaseCell> OnItemLongPressed;
        private bool LongPress { get; set; }

        private TutorialTag m_TutorialTag;

        public override void Initialise(ShopItem item, Action<ShopBaseCell> callback) {
            // Captured before the base call, because the base call overwrites m_Data.
            ShopItem oldData = m_Data;

            base.Initialise(item, callback);

            // Rebinding item "A" to a cell already showing "A" skips the thumbnail reload.
            // UpdateFlags still runs, so ownership or wishlist changes still appear.
            if (m_Data != null) {
                if (oldData == null || m_Data.ID != oldData.ID) {
                    LoadThumbnail();
                }
            }

            UpdateFlags(item);
        }

        /// <summary>
        /// The base call may return early for the same ID, but CleanupImages and LoadThumbnail
        /// below still run, so the thumbnail always reloads.
        /// </summary>
        public void InitialiseForBundleItem(ShopItem item, Action<ShopBaseCell> callback) {
            base.Initialise(item, callback);

            UpdateBundleFlags(item);
            // Overrides the sale colour the base call may have set, matching the sale banner
            // hidden by UpdateBundleFlags.
            m_PELDENEXCost.Text.color = Color.black;

            CleanupImages();
            LoadThumbnail();
        }

        public void SetLongPressCallback(Action<ShopBaseCell> callback)
        {
            OnItemLongPressed = callback;
        }

        /// <summary>
        /// A null item is ignored, leaving all flags as they were.
        /// </summary>
        public void UpdateFlags(ShopItem item)
        {
            if (item != null)
            {
                SetOwnedFlags(item);
                SetSubscriptionFlags(item);
                SetInteractiveFlag(item);
                SetCustomFlag(item.ShopCellFlag);
                SetTimeLimitedFlag(item);
            }
        }

        /// <summary>
        /// Only the sale banner and ownership flags are touched; subscription, interactive, custom
        /// and limited flags keep their previous state.
        /// </summary>
        private void UpdateBundleFlags(ShopItem item)
        {
            m_SaleBanner.SetActive(false);
            
            SetOwnedFlags(item);
        }

        /// <summary>
        /// Owned items show only the owned flag; otherwise buildable and wishlist are set
        /// independently.
        /// </summary>
        private void SetOwnedFlags(ShopItem item)
        {
            bool owned = Services.User.IsItemOwned(item);

            if (owned)
            {
                OwnedFlag.SetActive(true);
                BuildableFlag.SetActive(false);
                WishlistFlag.SetActive(false);
            }
            else
            {
                BuildableFlag.SetActive(item.IsBuildable());
                OwnedFlag.SetActive(false);
                WishlistFlag.SetActive(item.IsWishListed);
            }
        }

        private void SetSubscriptionFlags(ShopItem item)
        {
            if (item.Subscription)
            {
                // Exactly one of the two icons is shown; early access picks the second.
                m_SubscriptionIcon.SetActive(!item.VIPEarlyAccess);
                m_SubscriptionEarlyAccessIcon.SetActive(item.VIPEarlyAccess);
            }
            else
            {
                m_SubscriptionIcon.SetActive(false);
                m_SubscriptionEarlyAccessIcon.SetActive(false);
            }
        }

        private void SetInteractiveFlag(ShopItem item)
        {
            if (item.ContainsTag(ShopItemIndex.InteractiveTag.Index()))
            {
                InteractiveFlag.LoadImage("Common/Interactive");
                InteractiveFlag.gameObject.SetActive(true);
            }
            else
            {
                InteractiveFlag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The flag is tinted red on the item's last available day and blue otherwise.
        /// </summary>
        private void SetTimeLimitedFlag(ShopItem item)
        {
            if (item.IsTimeLimited()) {
                LimitedFlag.gameObject.SetActive(true);
                LimitedFlag.color = item.AvailabilityLastDay() ? LimitTimeLastDayColor : LimitTimeColor;
            }
            else {
                LimitedFlag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When enabled, loads the configured icon and tints it with its colour.
        /// </summary>
        private void SetCustomFlag(ShopItemCellConfig.FlagEntry item)
        {
            if (item.Enabled) {
                CustomFlag.LoadImage(item.Icon);
                CustomFlag.gameObject.SetActive(true);
                CustomFlag.Color = item.IconColor;
            }
            else {
                CustomFlag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds the TutorialTag component on first use and reuses it afterwards.
        /// </summary>
        public void SetTutorialTag(string tagName) {
            if (m_TutorialTag == null) {
                m_TutorialTag = gameObject.AddComponent<TutorialTag>();
            }
            m_TutorialTag.SetTag(tagName);
        }

        /// <summary>
        /// Clears the tag to an empty string rather than removing the component; does nothing if no
        /// tag was ever set.
        /// </summary>
        public void ClearTutorialTag() {
            if (m_TutorialTag != null) { 
                m_TutorialTag.SetTag(string.Empty);
            }
        }
        
        /// <summary>
        /// Repeated calls during one hold are ignored until OnBtnLongPressedEnd resets the latch.
        /// </summary>
        public void OnBtnLongPressed()
        {
            if (!LongPress)
            {
                LongPress = true;

                if (OnItemLongPressed != null)
                {
                    OnItemLongPressed.AttemptInvoke(this);
                }
                else
                {
                    OnBtnPressed();
                }
            }
        }

        public void OnBtnLongPressedEnd()
        {
            LongPress = false;
        }
    }
}

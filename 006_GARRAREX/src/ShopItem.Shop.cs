using System;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Panels;
using UnityEngine;

/// <summary>
/// What the shop's screens ask of a shop item beyond its data: its extra images, the bundle service's
/// signature and end time, whether it may be gifted (and why not), the subscriber's discount, its
/// link to a native e-commerce product, and the banner and flag its cell shows.
/// </summary>
public sealed partial class ShopItem
{
	/// <summary>The item categories an outfit can have, by their place in the database's category list.</summary>
	public enum eItemCategory
	{
		OUTFIT_FEMALE,
		OUTFIT_MALE
	}

	public const string LocaKeySale = "Shop_Sale";

	public const string LocaKeyNew = "Shop_New";

	public static readonly Color ColorSale = new Color(1f, 0.27f, 0.27f);

	private const string NativeEComScheme = "nativeecom";

	private AdditionalImageData m_AdditionalImageParams;

	/// <summary>The item's extra images (its Images), or null when it has none.</summary>
	public AdditionalImageData AdditionalImageParams
	{
		get
		{
			if (m_AdditionalImageParams == null && Images.Count > 0)
			{
				m_AdditionalImageParams = new AdditionalImageData(Images);
			}

			return m_AdditionalImageParams;
		}
	}

	/// <summary>The bundle service's signature of the offer, sent with its purchase.</summary>
	public string Signature { get; set; } = string.Empty;

	/// <summary>When the bundle service's offer ends (seconds since 1970); null when it has no end.</summary>
	public long? m_ExpiryTime;

	/// <summary>The cell's banner: the first enabled one of ShopItemCell's that matches the item, or null.</summary>
	public ShopItemCellConfig.BannerEntry ShopCellBanner()
	{
		return ShopItemCellConfig.GetBannerTag(this, false);
	}

	/// <summary>The cell's flag: the first enabled one that matches the item, else a disabled one.</summary>
	public ShopItemCellConfig.FlagEntry ShopCellFlag => ShopItemCellConfig.GetFlagTag(this) ?? ShopItemCellConfig.DefaultFlag;

	/// <summary>
	/// YES when the player may buy the item for a friend: gifting is not barred, the item is for sale
	/// and the player's level reaches the item's.
	/// </summary>
	public PurchaseManager.eGiftable CanGiftItem()
	{
		if (DisallowGifting)
		{
			return PurchaseManager.eGiftable.DISALLOWED;
		}

		if (IsExclusive || CostType == Types.eCostType.None || CostType == Types.eCostType.Free)
		{
			return PurchaseManager.eGiftable.NOT_PURCHASABLE;
		}

		if (Level > Services.XPManager.Level)
		{
			return PurchaseManager.eGiftable.LEVEL_LOCKED;
		}

		return PurchaseManager.eGiftable.YES;
	}

	/// <summary>Shows why the item can't be gifted, beside the gift button.</summary>
	public void DisplayGiftTooltip(Panel panel, RectTransform toolTipRect)
	{
		string reason;
		switch (CanGiftItem())
		{
			case PurchaseManager.eGiftable.YES:
				return;
			case PurchaseManager.eGiftable.LEVEL_LOCKED:
				reason = Brivator.Localisation.GetText("Gift_LevelLocked");
				break;
			case PurchaseManager.eGiftable.NOT_PURCHASABLE:
				reason = Brivator.Localisation.GetText("Gift_NotPurchasable");
				break;
			default:
				reason = Brivator.Localisation.GetText("Gift_Disallowed");
				break;
		}

		Panel_TextTooltip.Spawn(toolTipRect, panel, LocalisationKeys.Gift.Localise(), reason);
	}

	/// <summary>
	/// True when the player's subscription tier takes a store discount off this coin item.
	/// </summary>
	public bool HaveSubscriptionDiscount()
	{
		return CostType == Types.eCostType.Coins && TryGetSubscriptionDiscount(out _);
	}

	/// <summary>The sale cost less the subscriber's discount (rounded down), when there is one.</summary>
	public bool TryApplySubscriptionDiscount(out int price)
	{
		price = SaleCost;
		if (CostType != Types.eCostType.Coins || !TryGetSubscriptionDiscount(out int discount))
		{
			return false;
		}

		price = SaleCost * (100 - Math.Min(discount, 100)) / 100;
		return true;
	}

	private static bool TryGetSubscriptionDiscount(out int discount)
	{
		discount = 0;
		return Services.Ref.User.Exists
		       && Services.Configuration.GetValue("SubscriptionSettings", out SubscriptionSettings settings)
		       && settings != null
		       && settings.TryGetTierDisplayDiscount(Services.User.SubscriptionTier, out discount);
	}

	/// <summary>
	/// True when the item's product address names a native e-commerce product
	/// ("nativeecom://ITEMID"); the id is that product's.
	/// </summary>
	public bool HasNativeEComProductUri(out ulong itemId)
	{
		itemId = ulong.MaxValue;
		return !string.IsNullOrEmpty(ProductURL)
		       && Uri.TryCreate(ProductURL, UriKind.Absolute, out Uri uri)
		       && string.Equals(uri.Scheme, NativeEComScheme, StringComparison.OrdinalIgnoreCase)
		       && ulong.TryParse(uri.Host, out itemId);
	}

	public bool IsNativeEComProduct()
	{
		return HasNativeEComProductUri(out _);
	}

	/// <summary>The bundle's file: its name with the database's extension for it (none when it has none).</summary>
	public string FileName => string.IsNullOrEmpty(BundleExtensionAsString) ? BundleName : BundleName + BundleExtensionAsString;

	/// <summary>Whether the item carries the tag of this name.</summary>
	public bool ContainsTag(string tagName)
	{
		return ContainsTagName(tagName);
	}

	/// <summary>An apartment or other space.</summary>
	public bool IsAreaItem()
	{
		return Type == ShopItemIndex.AreaType.Index();
	}

	/// <summary>A beauty item (make-up and the like): one exported under the beauty category tag.</summary>
	public bool IsBeautyItem => ContainsTagName("FEATURE_Export_Category_beauty");

	/// <summary>True while the thumbnail is asked for and not yet there (nor failed).</summary>
	public bool IsThumbnailLoading => m_ThumbnailFuture != null && m_ThumbnailFuture.IsPending;
}

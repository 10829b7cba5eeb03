/*
 * Parses one bundle entry of the service's JSON into a struct whose properties are set only here.
 * Each key is read with GetValidEntry and has its own fallback: the image paths become null, the
 * text fields become empty strings and the numbers become 0. BundlesService builds one of these
 * per entry, then copies Signature, MainImage and EndDate onto the matching shop item.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.BundlesService
{
	/// <summary>
	/// Store bundle data per entry in the service.
	/// </summary>
	public struct BundleServiceData
	{
		public string ItemID    { get; private set; }
		public long   EndDate   { get; private set; }
		public int    Order     { get; private set; }
		public string BundleType{ get; private set; }
		public string Thumbnail { get; private set; }
		public string MainImage { get; private set; }
		public string Signature { get; private set; }

		/// <summary>
		/// Setup data from JSON dictionary
		/// </summary>
		/// <param name="json"> JSON dictionary from service </param>
		public BundleServiceData(Dictionary<string, object> json) : this()
		{
			// The `: this()` chain zero-initialises the struct first, which lets the auto-property
			// setters be called inside the constructor.
			if (json.GetValidEntry("bundleImagePath", out string image))
				MainImage = image;

			else
				MainImage = null;


			if (json.GetValidEntry("bundleThumbnailPath", out string thumbImage))
				Thumbnail = thumbImage;

			else
				Thumbnail = null;


			if (json.GetValidEntry("bundleType", out string bundleType))
				BundleType = bundleType;

			else
				BundleType = string.Empty;


			// A fallback of 0 means "no end date"; LinkShopItemToData only copies EndDate onto the
			// shop item when it is above 0.
			if (json.GetValidEntry("end", out long endTime))
				EndDate = endTime;

			else
				EndDate = 0;


			if (json.GetValidEntry("order", out int order))
				Order = order;

			else
				Order = 0;


			if (json.GetValidEntry("itemID", out string thisItemID))
				ItemID = thisItemID;

			else
				ItemID = string.Empty;

            // An empty Signature makes LinkShopItemToData log an error instead of setting the shop
            // item's signature.
            if (json.GetValidEntry("signature", out string thisSignature))
                Signature = thisSignature;
            else
                Signature = string.Empty;
        }
	}
}

using GARRAREX.UI.Travel;
using static GARRAREX.WebService.WebServices;

namespace Assets.Scripts.UI.Data
{
	/// <summary>
	/// One space a travel list shows: the area the zone described, with its header. Most values
	/// are read from the header, so a space without one (an open space built from a shop item)
	/// answers with defaults, its title being the shop item's name.
	/// </summary>
	public class SpaceInfoDataObject : TravelInfoDataObject
	{
		public SpaceInfoDataObject()
		{
		}

		public SpaceInfoDataObject(Area area)
		{
			Area = area;
			HeaderData = area?.header;
			AreaId = area != null ? area.areaId : -1;
			UserCount = area != null ? area.userCount : 0;
			AreaShopItem = HeaderData?.shopItem;
		}

		public Area Area { get; private set; }
		public HeaderData HeaderData { get; private set; }
		public int AreaId { get; private set; } = -1;
		public ShopItem AreaShopItem { get; protected set; }
		/// <summary>Players in the space when it was listed.</summary>
		public int UserCount { get; set; }
		/// <summary>Set by the lists that show featured spaces first.</summary>
		public bool IsFeatured { get; set; }

		/// <summary>The owner's user id; 0 when the space has no owner (a public scene).</summary>
		public int OwnerId => int.TryParse(HeaderData?.ownerId ?? Area?.ownerId, out int id) ? id : 0;
		public string ScenePath => HeaderData?.scenePath;
		public string IconUrl => HeaderData?.miniGameTypeIconUrl;
		public string[] AdditionalIconUrls => HeaderData?.additionalIconUrls;
		public int MaxUsers => HeaderData != null ? HeaderData.maxUsers : 0;
		public int NumberOfVisits => HeaderData != null ? HeaderData.visits : 0;
		public int SortingIndex => HeaderData != null ? HeaderData.SortingIndex : int.MaxValue;
		public eAreaAccessLevel SpaceStatus => HeaderData != null ? HeaderData.accessLevel : default(eAreaAccessLevel);
		public string Title => HeaderData != null ? HeaderData.Title : Area?.title ?? AreaShopItem?.Name;
		public string Description => HeaderData?.Description;
		public string SocialTitle => HeaderData != null ? HeaderData.SocialSpotName : Area?.title;
		public string SocialDescription => HeaderData?.SocialSpotDescription;

		/// <summary>A space is public when its area's shop item says so; an apartment is a user space.</summary>
		public global::AreaData.Types.eSpaceType SpaceType
		{
			get
			{
				ShopItem item = AreaShopItem;
				return item != null && item.AreaParams != null ? item.AreaParams.SpaceType : global::AreaData.Types.eSpaceType.User;
			}
		}
	}
}

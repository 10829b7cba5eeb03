/*
 * Builds the area requests. AreaJson turns a HeaderData into the short-keyed dictionary the server
 * stores, and each of the three calls puts that dictionary under "area" before Submit sends it.
 */
using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>
		/// An area as HeaderData.CreateHeaderData reads it back: id, status, name, owner, item and the header fields
		/// (its scene, item, rooms, texts, guests and the header version this writer writes).
		/// </summary>
		static Dictionary<string, object> AreaJson(HeaderData header)
		{
			// "n" is the shop item's Title when there is one, otherwise nameOverride, or an empty
			// string when both are null. "item_id" and "shop_item_id" stay null without a shop
			// item. "t" is the access level's enum name in lower case.
			return new Dictionary<string, object>
			{
				{ "id", header.areaInstanceId },
				{ "t", header.accessLevel.ToString().ToLowerInvariant() },
				{ "n", header.shopItem != null ? header.Title : header.nameOverride ?? string.Empty },
				{ "o", header.ownerId },
				{ "item_id", header.shopItem?.ID },
				{ "reset_to_private", header.resetToPrivate },
				{ "h", new Dictionary<string, object>
					{
						{ "name_override", header.nameOverride },
						{ "description_override", header.descriptionOverride },
						{ "image_override", header.imageOverrideName },
						{ "version", HeaderData.current_header_data_version },
						{ "scene", header.scenePath },
						{ "shop_item_id", header.shopItem?.ID },
						{ "active_rooms", header.activeRooms },
						{ "MaxUsers", header.maxUsers },
						{ "Description", header.Description },
						{ "WelcomeMessage", header.welcomeMessage },
						{ "owner_name", header.ownerName },
						{ "LanguagePref", header.languagePref },
						{ "SpaceCategory", header.category },
						{ "SpaceSubCategory", header.subCategory },
						{ "StatusPrompted", header.accessLevelPrompt },
					}
				},
			};
		}

		public static IWebRequest AreaCreate(HeaderData header)
		{
			// Create and save send the same payload. Only the route tells the server whether the
			// area is new.
			return Submit("area/1/area/1/create", new Dictionary<string, object> { { "area", AreaJson(header) } });
		}

		public static IWebRequest AreaSave(HeaderData header)
		{
			return Submit("area/1/area/1/save", new Dictionary<string, object> { { "area", AreaJson(header) } });
		}

		public static IWebRequest AreaLayoutSave(HeaderData header, Dictionary<string, object> layout)
		{
			// The header goes along with the layout, so a single request stores both.
			return Submit("area/1/layout/1/save", new Dictionary<string, object> { { "area", AreaJson(header) }, { "layout", layout } });
		}
	}
}

/*
 * Turns an AreaData into one JSON object, writing pairs straight to the writer in a fixed order:
 * the top-level fields first, then a nested "header" object. The layout and the active rooms are
 * handed back to the serializer, so whatever converters it holds shape those parts. Optional parts
 * drop their key when absent rather than writing null: the layout, the active rooms, the file
 * version, and text through WriteText.
 */
using Newtonsoft.Json;

namespace Brivator.World.Json
{
    using AreaData = Brivator.World.Data.AreaData;

    /// <summary>
    /// Writes an AreaData under the long keys the reader takes ("id", "name", "status", …, and the
    /// header fields under "header"), so what is written reads back the same. Null text fields
    /// are left out.
    /// </summary>
    public partial class AreaDataConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Anything that is not an AreaData, null included, becomes a JSON null before any
            // object is opened.
            if (!(value is AreaData data))
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(data.areaId);
            WriteText(writer, "name", data.title);
            writer.WritePropertyName("status");
            // The access level is written as its name in lower case, so a member named Open gives
            // "open".
            writer.WriteValue(data.accessLevel.ToString().ToLowerInvariant());
            writer.WritePropertyName("visits");
            writer.WriteValue(data.visits);
            WriteText(writer, "user_id", data.ownerId);
            writer.WritePropertyName("ra");
            writer.WriteValue(data.rating);
            writer.WritePropertyName("uc");
            writer.WriteValue(data.userCount);
            // With no layout there is no "data" key at all, rather than "data": null.
            if (data.layoutData != null)
            {
                writer.WritePropertyName("data");
                serializer.Serialize(writer, data.layoutData);
            }

            // The header object is always written, even when every text field is null, because
            // MaxUsers goes in unconditionally.
            writer.WritePropertyName("header");
            writer.WriteStartObject();
            WriteText(writer, "scene", data.scenePath);
            WriteText(writer, "shop_item_id", data.shopItemId);
            WriteText(writer, "owner_name", data.ownerName);
            WriteText(writer, "Description", data.description);
            WriteText(writer, "name_override", data.nameOverride);
            WriteText(writer, "description_override", data.descriptionOverride);
            WriteText(writer, "welcomeMessage", data.welcomeMessage);
            WriteText(writer, "SnapshotUUID", data.snapshotUuid);
            WriteText(writer, "SpaceCategory", data.areaCategory);
            WriteText(writer, "SpaceSubCategory", data.areaSubCategory);
            WriteText(writer, "LanguagePref", data.languagePref);
            writer.WritePropertyName("MaxUsers");
            writer.WriteValue(data.maxUsers);
            if (data.activeRooms != null)
            {
                writer.WritePropertyName("active_rooms");
                serializer.Serialize(writer, data.activeRooms);
            }
            // An unset version leaves the key out, while a set 0 is still written.
            if (data.fileVersionNumber.HasValue)
            {
                writer.WritePropertyName("file_version_number");
                writer.WriteValue(data.fileVersionNumber.Value);
            }
            writer.WriteEndObject();

            writer.WriteEndObject();
        }

        /// <summary>
        /// Only null drops the key; an empty string is written as "".
        /// </summary>
        private static void WriteText(JsonWriter writer, string key, string text)
        {
            if (text != null)
            {
                writer.WritePropertyName(key);
                writer.WriteValue(text);
            }
        }
    }
}

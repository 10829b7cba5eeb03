/*
 * Holds a group thread's display name and a pair of icon colours, and reads them from JSON in any
 * of three layouts. The version field, 3, is serialised with the data while IsValid is excluded by
 * JsonIgnore, so a reader learns the layout from version. An unknown version or a parse error
 * gives a localised error name and sets IsValid to false.
 */
using System;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARRAREX.LibChat
{
    [Serializable]
    public class GroupThreadData
    {
        public string thread_name;

        public string[] icon_colors;

        [JsonIgnore]
        public bool IsValid = true;
        public int version = 3;

        public GroupThreadData(string name, string[] iconColors)
        {
            thread_name = name;
            icon_colors = iconColors;
        }

        public GroupThreadData(JToken jObject)
        {
            IsValid = true;

            try
            {
                if (jObject != null && jObject.HasValues)
                {
                    // This local shadows the version field, which stays 3 whatever layout was
                    // read.
                    int version = jObject.Value<int>("version");

                    switch (version)
                    {
                        // Versions 1 and 2 use PascalCase keys, and version 1 carries no colours;
                        // version 3 uses the same names as the fields.
                        case 1:
                            thread_name = jObject.Value<string>("GroupName");
                            break;
                        case 2:
                            thread_name = jObject.Value<string>("GroupName");
                            icon_colors = jObject.Value<JArray>("IconColors")?.ToObject<string[]>();
                            break;
                        case 3:
                            thread_name = jObject.Value<string>("thread_name");
                            icon_colors = jObject.Value<JArray>("icon_colors")?.ToObject<string[]>();
                            break;
                        default:
                            thread_name = LocalisationKeys.ChatErrorConversationName.Localise();
                            IsValid = false;
                            break;
                    }
                }
                else
                {
                    // A null or empty token is not an error: it yields the default group name with
                    // IsValid still true.
                    thread_name = LocalisationKeys.ChatDefaultGroupName.Localise();
                }
            }
            catch
            {
                thread_name = LocalisationKeys.ChatErrorConversationName.Localise();
                IsValid = false;
            }
        }

        /// <summary>
        /// True only when both arrays hold exactly two non-empty strings that match in order; for
        /// example ["red","blue"] against ["blue","red"] is false.
        /// </summary>
        public bool IconColorMatch(string[] colors)
        {
            if (!IsColorsValid(icon_colors) || !IsColorsValid(colors))
                return false;

            if (icon_colors[0] != colors[0])
                return false;

            if (icon_colors[1] != colors[1])
                return false;

            return true;
        }

        public static bool IsColorsValid(string[] colors)
        {
            return colors != null && colors.Length == 2 && !string.IsNullOrEmpty(colors[0]) && !string.IsNullOrEmpty(colors[1]);
        }
    }
}

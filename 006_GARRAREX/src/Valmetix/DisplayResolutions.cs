using System.Collections.Generic;
using UnityEngine;

namespace Valmetix
{
    // On Android the display modes are turned landscape, with repeats dropped.
    //
    // On desktop the list passes straight through - a monitor's width doesn't turn into
    // its height.
    public static class DisplayResolutions
    {
        // The options list, landscape.
        public static Resolution[] List()
        {
            Resolution[] resolutions = Screen.resolutions;
            if (!StreamingFiles.OnAndroid)
                return resolutions;

            return Landscape(resolutions);
        }

        // The resolution to hand the screen.
        public static Resolution Fit(Resolution resolution)
        {
            if (!StreamingFiles.OnAndroid)
                return resolution;

            return Landscape(resolution);
        }

        // The id to assign and compare.
        public static string SavedId(string id)
        {
            if (!StreamingFiles.OnAndroid)
                return id;

            return LandscapeId(id);
        }

        // The modes with portrait modes turned and repeats dropped, order kept.
        public static Resolution[] Landscape(Resolution[] resolutions)
        {
            List<Resolution> landscape = new List<Resolution>();
            foreach (Resolution resolution in resolutions)
            {
                Resolution turned = Landscape(resolution);
                if (!landscape.Exists(known => known.width == turned.width && known.height == turned.height
                    && known.refreshRate == turned.refreshRate))
                {
                    landscape.Add(turned);
                }
            }

            return landscape.ToArray();
        }

        // A portrait mode with its width and height swapped; a landscape one as it is.
        public static Resolution Landscape(Resolution resolution)
        {
            if (resolution.width >= resolution.height)
                return resolution;

            Resolution turned = resolution;
            turned.width = resolution.height;
            turned.height = resolution.width;
            return turned;
        }

        // Turns a portrait "WxHxR" id landscape; any other id passes through.
        public static string LandscapeId(string id)
        {
            string[] parts = (id ?? string.Empty).Split('x');
            int width, height;
            if (parts.Length == 3 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height) && width < height)
                return parts[1] + "x" + parts[0] + "x" + parts[2];

            return id;
        }
    }
}

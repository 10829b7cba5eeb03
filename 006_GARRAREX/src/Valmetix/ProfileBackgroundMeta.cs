/*
 * Serializable holder for a profile background: upload state, image identifiers and URLs, size,
 * and the sprite-sheet layout of animated images as frames, grid, frame size and delay.
 */
using System;
using Newtonsoft.Json;

namespace Valmetix
{
    [Serializable]
    public class ProfileBackgroundMeta
    {
        public bool uploaded;
        public string image_id;
        public string url;
        public string sheet_url;
        public int width;
        public int height;
        public bool animated;
        public int frames;
        public int columns;
        public int rows;
        public int frame_width;
        public int frame_height;
        public float delay;
    }
}

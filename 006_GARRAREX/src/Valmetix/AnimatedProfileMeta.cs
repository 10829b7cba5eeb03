/*
 * Serializable record of animation flag, image id and URLs, frame count, grid columns and rows,
 * and delay.
 */
using System;

namespace Valmetix {
	[Serializable]
	public class AnimatedProfileMeta {
		public bool animated;
		public string souqa;
		public string image_id;
		public string sheet_url;
		public string gif_url;
		public int frames;
		public int columns;
		public int rows;
		public float delay;
	}
}

/*
 * Emoji feature settings, processed by Utility.EmojiProcessor: an enable switch, a version
 * defaulting to -1, atlas sizes, a matching pattern and auto-repack interval and threshold.
 */
namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(Utility.EmojiProcessor))]
    public class Emoji
    {
        public class Repack
        {
            public bool enabled;
            public float repack_check_interval = 3f;
            public float repack_threshold = 0.50f;
        }

        public bool enabled = false;
        public int version = -1; 
        public bool scene_restriction = false;
        public int[] atlas_sizes;
        public Repack auto_repack;

        // Regex
        public string regex;
    }
}

/*
 * After an Emoji config object is deserialized, fills in defaults for any fields the data left
 * null, so later code can rely on atlas_sizes and auto_repack being set; any other instance type
 * is only logged.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;


    public class EmojiProcessor : ConfigurationItemBase
    {
        public override void PostDeserialize(object instance)
        {
            if (instance is Emoji)
            {
                Emoji emoji = instance as Emoji;
                emoji.atlas_sizes = emoji.atlas_sizes ?? new int[] { 256, 512 }; // Default atlas sizes
                emoji.auto_repack = emoji.auto_repack ?? new Emoji.Repack(); // Initialise Repack
            }
            else
                LogService.LogError("Emoji: PostDeserialize: Instance is not of type Emoji");
        }
    }
}

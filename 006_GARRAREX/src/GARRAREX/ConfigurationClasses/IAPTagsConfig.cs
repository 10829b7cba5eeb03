/*
 * Default tag names for purchases, read from configuration as a string array.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class IAPTagsConfig
    {
        public string[] DefaultTags;
    }
}

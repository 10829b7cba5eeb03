/*
 * Holds the list of CDN locations for music content.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class MusicConfig
    {
        public string[] music_cdn_location;
    }
}

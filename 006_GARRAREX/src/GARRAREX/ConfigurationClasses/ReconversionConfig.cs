/*
 * Reconversion flags, including one for insufficient funds, plus an image URL.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class ReconversionConfig
    {
        public bool enabled;
        public bool enabled_insufficient_funds;
        public string image_url;
    }
}

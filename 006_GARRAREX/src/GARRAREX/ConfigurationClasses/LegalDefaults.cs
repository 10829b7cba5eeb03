/*
 * Terms and privacy entries, each pairing a url with a title_key.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class LegalDefaults
    {
        public LegalDefaults.Source terms;
        public LegalDefaults.Source privacy;

        public class Source
        {
            public string url;
            public string title_key;
        }
    }
}

/*
 * Static entry points for sharing text, links, images and opening settings; IsSharingSupported
 * returns true in every case.
 */
namespace Brivator
{
    public static class Sharing
    {
        public static bool IsSharingSupported()
        {
            return true;
        }

        public static void ShareText(string lTextContent)
        {
        }

        public static void ShareLink(string lTitle, string lURL)
        {
        }

        public static void ShowSettings()
        {
        }

        public static void ShareImage(string lTitle, string lImageURL)
        {
        }
    }
}

/*
 * GetRegion always returns an empty string here.
 */
namespace GARRAREX.IOS
{
    public static class ApplePlatform
    {
        private const string DLL_NAME = "__Internal";

        public static string GetRegion()
        {
            return string.Empty;
        }
    }
}

/*
 * RegisterSearchItems always returns false and registers none of the items.
 */
namespace GARRAREX.IOS
{
    public class SpotlightSearch
    {
        public static bool RegisterSearchItems(params SpotlightSearchItem[] lItemList)
        {
            return false;
        }
    }
}

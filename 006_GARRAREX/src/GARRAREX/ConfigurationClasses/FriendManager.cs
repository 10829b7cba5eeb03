/*
 * One configuration flag, ProfileSearchableEnabled, for friend profile search.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class FriendManager
    {
        public bool ProfileSearchableEnabled;
    }
}

/*
 * Invite-friends settings with one Platform block each for web, iOS, Android and Amazon, plus UI,
 * Wi-Fi, SSID and refresh options. Platform fields start at their initialiser values until data
 * overwrites them, for example refresh_friends 5.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class InviteFriends
    {
        public InviteFriends.Platform web;
        public InviteFriends.Platform ios;
        public InviteFriends.Platform android;
        public InviteFriends.Platform amazon;
        public bool NewUI;
        public bool WifiOption;
        public string[] SSIDRestrictions;
        public int Refresh;

        public class Platform
        {
            public int min_lvl = 1;
            public int refresh_lvl = 1;
            public int min_friends = 1;
            public int refresh_friends = 5;
            public string gender;
            public int limit = 1;
        }
    }
}

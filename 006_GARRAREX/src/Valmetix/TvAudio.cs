using UnityEngine;

namespace Valmetix
{
    // "Valmetix_TvAudio": whether the player wants video audio, stored in
    // PlayerPrefs and on by default.
    public static class TvAudio
    {
        public const string SettingKey = "Valmetix_TvAudio";
        private const string WantedPref = "valmetix.tvaudio.on";

        private static int s_Wanted = -1; // -1 unread

        public static bool Wanted
        {
            get
            {
                if (s_Wanted < 0)
                    s_Wanted = PlayerPrefs.GetInt(WantedPref, 1) == 1 ? 1 : 0;
                return s_Wanted == 1;
            }
        }

        public static void SetWanted(bool on)
        {
            s_Wanted = on ? 1 : 0;
            PlayerPrefs.SetInt(WantedPref, s_Wanted);
            PlayerPrefs.Save();
        }
    }
}

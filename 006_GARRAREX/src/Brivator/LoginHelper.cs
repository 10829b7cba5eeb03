/*
 * Holds a shared profile response, null until set elsewhere, and clears any saved login
 * preference.
 */
using System.Collections.Generic;
using GARRAREX;

namespace Brivator
{
    public static class LoginHelper
    {
        public static Dictionary<string, object> ProfileResponse = null;
        public static void ClearLoginPrefs() {
            // Deletion runs only when a login key is stored.
            if (PlayerPrefManager.HasKey(PlayerPrefKeys.Login)) {
                PlayerPrefManager.Delete(PlayerPrefKeys.Login, true);
            }
        }
    }
}

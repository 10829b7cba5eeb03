// Stand-in for FSG iOSKeychain (FSG.iOSKeychain): the iOS keychain store; this build runs on no iOS device, so it has no keychain.
namespace FSG.iOSKeychain
{
    public static class Keychain
    {
        /// <summary>Whether the keychain (storage kept outside the app) can be used: only on iOS, so never here.</summary>
        public static bool IsExternalStorageAvailable() => UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer;
    }
}

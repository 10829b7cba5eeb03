namespace Valmetix
{
    /// <summary>Names of the Android player the Java bridges reach through.</summary>
    internal static class C
    {
        public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
        public const string CurrentActivity = "currentActivity";
    }
}

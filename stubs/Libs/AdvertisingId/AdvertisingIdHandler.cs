// Stand-in for the native advertising identifier plugin (iOS IDFA behind App Tracking Transparency, Android's advertising ID): this build has no advertising identifier, so none is valid.
public static class AdvertisingIdHandler
{
    /// <summary>False: no advertising identifier can be read here.</summary>
    public static bool HasValidAdvertisingID => false;
}

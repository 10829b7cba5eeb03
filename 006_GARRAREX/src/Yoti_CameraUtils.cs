/*
 * Front camera queries for the partial class. On this platform each one only logs a not-supported
 * message naming the host OS. The level query returns that message, and both resolution queries
 * return -1.
 */
using Cysharp.Text;
using GARRAREX;
using Brivator;
using UnityEngine;
using LogService = GARRAREX.LogService;

public partial class Yoti
{
    public string GetFrontCameraHardwareSupportLevel()
    {
        var str = ZString.Format("GetAndroidFrontCameraHardwareSupportLevel Not Supported On {0}", HostPlatform.GetOS().ToString());
        LogService.Log(str);
        return str;
    }

    public int GetFrontCameraHorizontalResolution()
    {
        LogService.Log(ZString.Format("GetFrontCameraHorizontalResolution Not Supported On {0}", HostPlatform.GetOS().ToString()));
        // -1 means no value, so callers should not use it as a pixel count.
        return -1;
    }

    public int GetFrontCameraVerticalResolution()
    {
        LogService.Log(ZString.Format("GetFrontCameraVerticalResolution Not Supported On {0}", HostPlatform.GetOS().ToString()));
        return -1;
    }
}

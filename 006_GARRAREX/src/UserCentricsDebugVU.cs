/*
 * Adds debug-panel actions that open the Usercentrics consent first and second layers. The
 * constructor registers the instance with DebugPanel, so its DebuggableMethod entries appear under
 * the UserCentrics path. Each action reads the helper's and the SDK's initialised flags, logs both
 * and asserts that they agree. It calls the SDK only when both flags are true.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using GARRAREX;
using States.Login;
using Unity.Usercentrics;
using UnityEngine.Events;

[DebuggableClass(Path = "UserCentrics")]
[ServiceImplementation]
public class UserCentricsDebugVU
{
    public UserCentricsDebugVU()
    {
        DebugPanel.RegisterDebuggable(this);
    }

    [DebuggableMethod(Path = "Show First Layer")]
    public void ShowFirstLayer()
    {
        bool helperReady = UsercentricsHelper.IsInitialized;
        bool sdkReady = Usercentrics.Instance.IsInitialized;
        LogService.Log(ZString.Format(
            "[USERCENTRICS] DebugVU.ShowFirstLayer: helperReady={0}, sdkReady={1}.", helperReady, sdkReady));
        DebugAssert.Assert(helperReady == sdkReady,
            "[USERCENTRICS] DebugVU.ShowFirstLayer: state mismatch — Helper.IsInitialized=" + helperReady +
            ", SDK.IsInitialized=" + sdkReady + ".");
        // If either flag is false the call stops here, so the SDK is never asked to show a layer
        // before both sides report that they are initialised.
        if (!helperReady || !sdkReady)
        {
            LogService.LogError("[USERCENTRICS] DebugVU.ShowFirstLayer: not ready (helper=" + helperReady +
                ", sdk=" + sdkReady + ") — call suppressed.");
            return;
        }

        Usercentrics.Instance.ShowFirstLayer(null);
    }

    [DebuggableMethod(Path = "Show Second Layer")]
    public void ShowSecondLayer()
    {
        bool helperReady = UsercentricsHelper.IsInitialized;
        bool sdkReady = Usercentrics.Instance.IsInitialized;
        LogService.Log(ZString.Format(
            "[USERCENTRICS] DebugVU.ShowSecondLayer: helperReady={0}, sdkReady={1}.", helperReady, sdkReady));
        DebugAssert.Assert(helperReady == sdkReady,
            "[USERCENTRICS] DebugVU.ShowSecondLayer: state mismatch — Helper.IsInitialized=" + helperReady +
            ", SDK.IsInitialized=" + sdkReady + ".");
        if (!helperReady || !sdkReady)
        {
            LogService.LogError("[USERCENTRICS] DebugVU.ShowSecondLayer: not ready (helper=" + helperReady +
                ", sdk=" + sdkReady + ") — call suppressed.");
            return;
        }

        // The second layer gets a BannerSettings built from three nulls and an empty string, and
        // null is passed for the call's other argument.
        BannerSettings bannerSettings = new BannerSettings(null, null, null, "");
        Usercentrics.Instance.ShowSecondLayer(bannerSettings, null);
    }
}

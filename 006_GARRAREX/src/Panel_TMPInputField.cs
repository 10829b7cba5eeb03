/*
 * Full-screen panel that hooks the device back action to close itself once shown, and unloads
 * TextMesh Pro font assets through the font manager before it is destroyed.
 */
using System.Security.Cryptography;
using TMPro;
using TMPro.GARRAREX;
using UnityEngine;
using Object = UnityEngine.Object;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;

public class Panel_TMPInputField : Panel
{
    #region Mono Behaviours

    public override ePanelLocation PanelLocation => ePanelLocation.All;

    public override bool IsFullScreen => true;

    protected override void OnAfterShow(bool showAnimation)
    {
        base.OnAfterShow(showAnimation);

        // Back handling is registered only after the show finishes, keyed on this GameObject.
        Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBack);
    }

    protected override void OnBeforeDestroy()
    {
        base.OnBeforeDestroy();

        TMP_FontAssetManager.Instance.UnloadFonts(false);
    }

    public void OnBack()
    {
        UIManager.Pop(this);
    }

    #endregion
}

/*
 * A panel drawn over a blurred background that hides itself when its close button is pressed; the
 * handler is wired in Awake.
 */
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class Panel_BlurBackground : Panel
{
    public override eBackgroundFaderType BackgroundFaderType
    {
        get => eBackgroundFaderType.Blur;
    }

    [UnityEngine.SerializeField] private CloseButtonController CloseButtonController;
    protected override void Awake()
    {
        base.Awake();
        CloseButtonController.OnClosePressed = OnClosePressed;
    }

    private void OnClosePressed()
    {
        Hide();
    }
}

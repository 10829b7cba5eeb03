/*
 * Single colour swatch cell. It fills the blob with the colour, tints the selection ring with a
 * contrasting colour so the ring stays visible on that swatch, and forwards presses.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

using Cysharp.Text;

using static GARRAREX.LocalisationKeys;
using GARRAREX.Graphics;

using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class ShopColourBlob : EnhancedScrollerCellView
{
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgBlob;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgSelection;
    [SerializeField] private GameObject m_Selected;

    public System.Action OnPressed;

    public void Initialise(Color32 colour)
    {
        m_ImgBlob.color = colour;
        m_ImgSelection.color = Panel_Chat.FindContrastColour(colour);
    }

    public void SetSelected(bool state)
    {
        m_Selected.SetActive(state);
    }

    public void OnBtnPressed()
    {
        OnPressed.AttemptInvoke();
    }
}

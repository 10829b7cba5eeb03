/*
 * A list cell that holds one owned-state value, shows a label, and passes that state to OnPressed
 * when its button handler runs. SetSelected switches the tick and the background shade together.
 */
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

public class OwnershipCell : MonoBehaviour
{
    private static Color LightGrey = new Color(0.24f, 0.24f, 0.24f);
    private static Color DarkGrey = new Color(0.19f, 0.19f, 0.19f);

    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_Txt;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgBg;
    [SerializeField] private GameObject m_Tick;

    public BaseItemPickerData.OwnedState OwnedState { get; private set; }
    public System.Action<BaseItemPickerData.OwnedState> OnPressed;

    public void Initialise(BaseItemPickerData.OwnedState ownedState)
    {
        this.OwnedState = ownedState;
    }

    public void OnBtnPressed()
    {
        OnPressed.AttemptInvoke(this.OwnedState);
    }

    public void SetText(string text)
    {
        m_Txt.text = text;
    }

    public void SetSelected(bool state)
    {
        m_Tick.SetActive(state);
        // A selected cell gets the lighter grey and an unselected one the darker grey; the text is
        // white in both cases.
        m_ImgBg.color = state ? LightGrey : DarkGrey;
        m_Txt.color = Color.white;
    }
}

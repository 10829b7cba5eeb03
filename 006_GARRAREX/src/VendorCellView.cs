/*
 * Drives one vendor row in an EnhancedScroller list. Write-only properties push the name,
 * description, accepted state and toggle visibility into the row's UI, and the UUID field
 * identifies the vendor. Toggle changes come in through DidToggle and go out on
 * DidToggleVendorCellView together with that UUID. Expand and Collapse swap the row's border,
 * divider and chevron.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.Data;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using States.Login;
using TMPro;
using UnityEngine;

public class VendorCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private GARRAREXTextMeshProUGUI NameTMP;
    [SerializeField]
    private GARRAREXTextMeshProUGUI DescriptionTMP;
    [SerializeField]
    private GameObject ExpandedBorder;
    [SerializeField]
    private GameObject CollapsedBorder;
    [SerializeField]
    private GameObject Divider;
    [SerializeField]
    private ToggleSwitchElement ToggleSwitch;
    [SerializeField]
    private RectTransform ChevronRT;

    public bool Accepted { set { ToggleSwitch.SetValue(value); } }

    public bool ShowToggle { set { ToggleSwitch.gameObject.SetActive(value); } }

    public string Name { set { NameTMP.text = value; } }

    public string Description { set { DescriptionTMP.text = value; } }

    public string UUID;

    public System.Action<bool, string> DidToggleVendorCellView;

    public void DidToggle(bool toggleValue)
    {
        DidToggleVendorCellView.AttemptInvoke(toggleValue, UUID);
    }

    public void Expand()
    {
        // A y scale of -1 flips the chevron vertically; Collapse restores it with Vector3.one.
        ChevronRT.localScale = new Vector3(1, -1, 1);
        ExpandedBorder.SetActive(true);
        CollapsedBorder.SetActive(false);
        Divider.SetActive(true);
    }

    public void Collapse()
    {
        ChevronRT.localScale = Vector3.one;
        ExpandedBorder.SetActive(false);
        CollapsedBorder.SetActive(true);
        Divider.SetActive(false);
    }
}

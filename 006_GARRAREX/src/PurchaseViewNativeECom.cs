using Cysharp.Text;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The purchase bar of an item sold in the external shop: its real-life price, with a throbber
/// while the price is fetched and a note when the item can't be had.
/// </summary>
public class PurchaseViewNativeECom : PurchaseView
{
    [SerializeField] private GameObject m_RealLifeThrobber;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRealLifePrice;
    [SerializeField] private GameObject m_ObjUnavailable;

    private decimal m_RealLifePrice;

    public decimal RealLifePrice
    {
        get => m_RealLifePrice;
        set
        {
            m_RealLifePrice = value;
            m_TxtRealLifePrice.text = ZString.Format("${0:0.00}", value);
        }
    }

    /// <summary>A new real-life item was chosen: its old price and note go.</summary>
    public void OnSelectedRealLifeItem()
    {
        m_TxtRealLifePrice.text = string.Empty;
        m_ObjUnavailable.SetActive(false);
    }

    public void ShowRealLifeThrobber()
    {
        m_RealLifeThrobber.SetActive(true);
    }

    /// <summary>The price is in; without one, the item is marked unavailable.</summary>
    public void HideRealLifeThrobber(bool available = true)
    {
        m_RealLifeThrobber.SetActive(false);
        m_ObjUnavailable.SetActive(!available);
        m_TxtRealLifePrice.gameObject.SetActive(available);
    }
}

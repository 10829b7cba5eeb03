/*
 * Shows a price or a label as an icon plus text. Static dictionaries map the coin, gem and crown
 * cost types to small and large icon paths, taken from the wallet's currency definitions and
 * filled on the first lookup. Each Initialise method picks the icon, the text and which parts are
 * active. Numbers go through Localisation.ConvertNumber before they are displayed.
 */
using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;
using Brivator;
using GARRAREX.UI.Components;
using static GARRAREX.Wallet;
using TMPro;

public class GARRAREXCost : MonoBehaviour
{

    /// <summary>
    /// Shared by every instance. Both dictionaries stay null until the first CostIconURL call
    /// builds them through SetupIconURL.
    /// </summary>
    private static Dictionary<ShopItem.Types.eCostType, string> _costStandardIcons;
    private static Dictionary<ShopItem.Types.eCostType, string> _costLargeIcons;

    [SerializeField]
    private GARRAREXImage m_ImgIcon;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtValue;
    private const string LockedIcon = "local://Common/LockedIcon2";

    public static string LockedIconURL
    {
        get { return LockedIcon; }
    }

    public TextMeshProUGUI Text
    {
        get { return m_TxtValue; }
    }

    private static void SetupIconURL()
    {
        // Once built, the dictionaries are never rebuilt. A currency whose definition was
        // unavailable at that moment stays missing for the rest of the run.
        if (_costStandardIcons != null || _costLargeIcons != null) return;
        _costStandardIcons = new Dictionary<ShopItem.Types.eCostType, string>();
        _costLargeIcons = new Dictionary<ShopItem.Types.eCostType, string>();

        AddCostIcon(ShopItem.Types.eCostType.Coins);
        AddCostIcon(ShopItem.Types.eCostType.Gems);
        AddCostIcon(ShopItem.Types.eCostType.Crowns);
    }

    private static void AddCostIcon(ShopItem.Types.eCostType type)
    {
        CurrencyDefinition definition = null;
        switch (type)
        {
            case ShopItem.Types.eCostType.Coins:
                definition = GetDefinition("coins");
                break;
            case ShopItem.Types.eCostType.Crowns:
                definition = GetDefinition("crowns");
                break;
            case ShopItem.Types.eCostType.Gems:
                definition = GetDefinition("gems");
                break;
        }

        // A type without a definition gets no entry, so later lookups for it return an empty
        // string. The ContainsKey check keeps a repeated type from throwing on Add.
        if (definition == null || _costStandardIcons.ContainsKey(type)) return;
        _costStandardIcons.Add(type, definition.SmallIconPath);
        _costLargeIcons.Add(type, definition.LargeIconPath);
    }

    public static string CostIconURL(ShopItem item)
    {
        // This overload always returns the standard-size icon.
        return CostIconURL(item.CostType);
    }

    public static string CostIconURL(ShopItem.Types.eCostType type, bool largeIcon = false)
    {
        if (_costStandardIcons == null || _costLargeIcons == null)
        {
            SetupIconURL();
        }

        // A type with no entry, such as eCostType.None, yields string.Empty instead of throwing.
        if (largeIcon)
        {
            return _costLargeIcons == null || !_costLargeIcons.ContainsKey(type) ? string.Empty : _costLargeIcons[type];
        }
        
        return _costStandardIcons == null || !_costStandardIcons.ContainsKey(type) ? string.Empty : _costStandardIcons[type];
    }

    private void OnDestroy()
    {
        m_ImgIcon.Dispose();
    }

    public void Initialise(string iconPath, int value = 0)
    {
        m_ImgIcon.LoadImage(iconPath, null);
        m_TxtValue.text = Localisation.ConvertNumber(value);
    }

    public void Initialise(ShopItem item, bool allowSubscriptionDiscount = true)
    {
        // There are three cases. None hides the whole object. A base Cost of 0 shows the localised
        // "Free" text with no icon. Anything else shows the icon and a price.
        if (item.CostType == ShopItem.Types.eCostType.None)
        {
            gameObject.SetActive(false);
        }
        else if (item.Cost == 0)
        {
            gameObject.SetActive(true);
            m_ImgIcon.gameObject.SetActive(false);
            m_TxtValue.text = GARRAREX.LocalisationKeys.Free.Localise();
        }
        else
        {
            gameObject.SetActive(true);
            m_ImgIcon.LoadImage(CostIconURL(item.CostType));
            m_ImgIcon.gameObject.SetActive(true);

            // Uses the subscription-adjusted price when the discount applies; otherwise it shows
            // SaleCost. The displayed figure can differ from the Cost value tested above.
            if (allowSubscriptionDiscount)
            {
                int subscriptionAdjustedPrice = 0;
                if (item.TryApplySubscriptionDiscount(out subscriptionAdjustedPrice))
                {
                    m_TxtValue.text = Localisation.ConvertNumber(subscriptionAdjustedPrice);
                }
                else
                {
                    m_TxtValue.text = Localisation.ConvertNumber(item.SaleCost);
                }
            }
            else
            {
                m_TxtValue.text = Localisation.ConvertNumber(item.SaleCost);
            }

            m_TxtValue.gameObject.SetActive(true);
        }
    }


    public void Initialise(ShopItem.Types.eCostType type, int itemPrice, bool largeIcon = false)
    {
        if (type == ShopItem.Types.eCostType.None)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            m_ImgIcon.LoadImage(CostIconURL(type, largeIcon));
            m_ImgIcon.gameObject.SetActive(true);
            m_TxtValue.text = Localisation.ConvertNumber(itemPrice);
            m_TxtValue.gameObject.SetActive(true);
        }
    }

    public void InitialiseDefinition(string currency, int value, bool colourise, bool largeIcon)
    {
        // For an unknown currency nothing changes, and the object's active state is left as it
        // was.
        CurrencyDefinition definition = GARRAREX.Wallet.GetDefinition(currency);

        if (definition != null)
        {
            gameObject.SetActive(true);
            m_ImgIcon.LoadImage(largeIcon ? definition.LargeIconPath : definition.SmallIconPath, null);
            m_ImgIcon.gameObject.SetActive(true);
            m_TxtValue.text = Localisation.ConvertNumber(value);
            m_TxtValue.gameObject.SetActive(true);

            // Colourising tints only the text. The icon keeps its own colour, which SetIconColor
            // can change.
            if (colourise == false) return;
            SetColor(definition.PrimaryColour);
        }
    }

    public void InitialiseLock(ShopItem item, bool shortLoca = false)
    {
        // Unlike the other initialisers, this one does not activate the root object. The text is
        // the level label and the number joined by a space; shortLoca picks the "LevelAbb" key
        // instead of "Level".
        m_ImgIcon.LoadImage(LockedIcon);
        m_ImgIcon.gameObject.SetActive(true);
        m_TxtValue.text = ZString.Format("{0} {1}", shortLoca ? Localisation.GetText("LevelAbb") : Localisation.GetText("Level"), Localisation.ConvertNumber(item.Level));
        m_TxtValue.gameObject.SetActive(true);
    }


    public void InitialiseFree(string locaOverride = null)
    {
        m_ImgIcon.gameObject.SetActive(false);
        // A null or empty override falls back to the localised "Free" text.
        m_TxtValue.text = string.IsNullOrEmpty(locaOverride) ? Localisation.GetText("Free") : locaOverride;
        m_TxtValue.gameObject.SetActive(true);
    }

    public void InitialiseVIP(string locaOverride = null)
    {
        m_ImgIcon.gameObject.SetActive(false);
        m_TxtValue.text = string.IsNullOrEmpty(locaOverride) ? Localisation.GetText("ItemRequiresVIP") : locaOverride;
        m_TxtValue.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike InitialiseFree and InitialiseVIP, this also activates the root object.
    /// </summary>
    public void InitialiseText(string text)
    {
        gameObject.SetActive(true);
        m_ImgIcon.gameObject.SetActive(false);
        m_TxtValue.text = text;
        m_TxtValue.gameObject.SetActive(true);
    }

    public void SetColor(Color color)
    {
        m_TxtValue.color = color;
    }

    public void SetIconColor(Color color)
    {
        m_ImgIcon.color = color;
    }

    public void SetValue(int value)
    {
        m_TxtValue.text = Localisation.ConvertNumber(value);
    }
}

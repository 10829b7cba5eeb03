/*
 * Shows one mystery box odds entry in a scroller cell: a thumbnail, the amount, the odds text, a
 * gender icon and an exclusive tag. Initialise first releases the previous entry through Reset,
 * then stores the new data and fills each part; Reset also runs when the cell is destroyed. Image
 * loading is reported through OnLoadingStateChangedEventHandler with the entry Id, true when a
 * load starts and false when it ends or the cell is reset. A successful load fades the image in,
 * and a failed one hides it.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

public class MysteryBoxItemCell : EnhancedScrollerCellView
{
    [SerializeField] private GARRAREXImage imgItem;
    [SerializeField] private GARRAREXTextMeshProUGUI txtCurrencyAmount;
    [SerializeField] private GARRAREXTextMeshProUGUI txtPercentage;

    [Header("Exclusive")]
    [SerializeField] private GameObject goExclusive;
    [SerializeField] private GARRAREXTextMeshProUGUI txtExclusive;

    [Header("Gender")]
    [SerializeField] private GARRAREXImage imgGenderIcon;
    [SerializeField] private Sprite femaleSprite;

    public System.Action<string, bool> OnLoadingStateChangedEventHandler;
    private State_MysteryBoxOdds.EntryCellData Data { get; set; }

    private void OnDestroy()
    {
        Reset();
    }

    public void Initialise(State_MysteryBoxOdds.EntryCellData data)
    {
        Reset();

        this.Data = data;

        name = this.Data.Id;

        SetGender();
        SetAmount();
        LoadThumbnailImage();

        txtPercentage.text = this.Data.OddsText;
    }

    public void SetExclusive(bool isExclusive, string localisation)
    {
        goExclusive.SetActive(isExclusive);

        if (isExclusive)
        {
            txtExclusive.text = Localisation.GetText(localisation);
        }
    }

    private void Reset()
    {
        // Before the first Initialise there is nothing to release.
        if(Data != null)
        {
            // Clears the loading state of the old entry for listeners that track loads by Id.
            OnLoadingStateChangedEventHandler?.Invoke(Data.Id, false);

            // Stops the image's tweens and restores full opacity, so a fade that was cut short
            // does not carry over to the next entry.
            imgItem.DOKill();
            imgItem.color = Color.white;
            imgItem.Dispose();
        }
    }

    private void LoadThumbnailImage()
    {
        OnLoadingStateChangedEventHandler?.Invoke(Data.Id, true);

        switch (Data.Type)
        {
            case State_MysteryBoxOdds.EntryCellData.eType.Currency:
                imgItem.LoadImage(Data.Currency.MultiIconPath, OnThumbnailLoaded);
                break;
            case State_MysteryBoxOdds.EntryCellData.eType.Item:
                imgItem.LoadImage(Data.Item, OnThumbnailLoaded);
                break;
        }
    }

    private void OnThumbnailLoaded(bool success)
    {
        if (imgItem.gameObject.activeSelf != success)
            imgItem.gameObject.SetActive(success);

        OnLoadingStateChangedEventHandler?.Invoke(Data.Id, false);
        if (success == false) return;

        imgItem.DOComplete();
        // DOComplete finishes any running tween first; From then animates the image from alpha 0
        // up to its current alpha over 0.5 seconds.
        imgItem.DOFade(0, 0.5f).From();
    }

    private void SetGender()
    {
        if (Data.Item == null)
        {
            imgGenderIcon.gameObject.SetActive(false);
            return;
        }

        switch (Data.Item.Gender)
        {
            // Unlisted genders leave the icon in whatever state it already had.
            default: return;

            case ShopItem.eGender .FEMALE:
                imgGenderIcon.gameObject.SetActive(true);
                imgGenderIcon.overrideSprite = femaleSprite;
                break;

            case ShopItem.eGender .MALE:
                imgGenderIcon.gameObject.SetActive(true);
                // A null override sprite shows the image's own base sprite.
                imgGenderIcon.overrideSprite = null;
                break;

            case ShopItem.eGender .NONE:
            case ShopItem.eGender .ANY:
                imgGenderIcon.gameObject.SetActive(false);
                break;
        }
    }

    private void SetAmount()
    {
        // An amount of zero or less hides the label; a positive amount reads Data.Currency, so the
        // currency must be set in that case.
        if (Data.Amount > 0)
        {
            txtCurrencyAmount.gameObject.SetActive(true);
            txtCurrencyAmount.color = Data.Currency.PrimaryColour;
            txtCurrencyAmount.text = Localisation.ConvertNumber(Data.Amount);
        }
        else
        {
            txtCurrencyAmount.gameObject.SetActive(false);
        }
    }
}

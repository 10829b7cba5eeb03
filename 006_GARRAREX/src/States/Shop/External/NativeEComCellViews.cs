/*
 * Cell views for the external shop's scrollers. The list that fills a cell sets its values, and
 * each property setter updates the label or picture at once. Presses go out through a delegate the
 * list assigns. NativeEComSelectableCellView gives the choice cells one highlight object, shown by
 * SetSelected and hidden by SetUnselected or SetDeselected. The size and colour cells turn their
 * button off while unavailable, and the shipping cell does the same while locked. Amounts and
 * prices are written with two decimals in invariant culture.
 */
using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace States.Shop.External
{
    /// <summary>What the external shop's choice cells share: a highlight while chosen.</summary>
    public abstract class NativeEComSelectableCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Assigned in the Unity Inspector; active only while this cell is the chosen one.
        /// </summary>
        [SerializeField] private GameObject m_Selected;

        public void SetSelected()
        {
            m_Selected.SetActive(true);
        }

        public void SetUnselected()
        {
            m_Selected.SetActive(false);
        }

        /// <summary>
        /// Does exactly what SetUnselected does: both names hide the highlight.
        /// </summary>
        public void SetDeselected()
        {
            SetUnselected();
        }
    }

    /// <summary>One size of a clothing item; greyed out while it is out of stock.</summary>
    public class NativeEComClothingSizeCellView : NativeEComSelectableCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSize;
        [SerializeField] private GARRAREXButton m_Btn;

        private string m_Size;

        /// <summary>
        /// Assigned by the list that fills the cell; OnBtnPressed hands this cell to it so the list
        /// can read Size.
        /// </summary>
        public Action<NativeEComClothingSizeCellView> OnCellViewPressed;

        public string Size
        {
            get => m_Size;
            set
            {
                m_Size = value;
                m_TxtSize.text = value;
            }
        }

        /// <summary>
        /// Availability only sets the button's interactable. The highlight is separate, so a cell
        /// can be unavailable and still show as selected if SetSelected was called.
        /// </summary>
        public void SetIsAvailable()
        {
            m_Btn.interactable = true;
        }

        public void SetIsNotAvailable()
        {
            m_Btn.interactable = false;
        }

        public void OnBtnPressed()
        {
            OnCellViewPressed.AttemptInvoke(this);
        }
    }

    /// <summary>One colour of a clothing item: its picture, name and price; greyed out while out of stock.</summary>
    public class NativeEComClothingColourCellView : NativeEComSelectableCellView
    {
        [SerializeField] private GARRAREXImage m_ImgColour;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;
        [SerializeField] private GARRAREXButton m_Btn;

        /// <summary>
        /// Kept so the getter returns the url last set, since the image itself holds no url.
        /// </summary>
        private string m_ColourThumbnailUrl;
        private decimal m_Price;

        public Action<NativeEComClothingColourCellView> OnCellViewPressed;

        public string ColourName { get; set; }

        public string ColourThumbnailUrl
        {
            get => m_ColourThumbnailUrl;
            set
            {
                m_ColourThumbnailUrl = value;
                // Only a non-null, non-empty url loads a picture. Null or empty stores the value
                // but leaves the image as it was.
                if (!string.IsNullOrEmpty(value))
                {
                    m_ImgColour.LoadImage(value);
                }
            }
        }

        public decimal Price
        {
            get => m_Price;
            set
            {
                m_Price = value;
                // Uses two decimals and '.' whatever the device culture: 12.5 shows "12.50" and 3
                // shows "3.00". No currency sign is added here.
                m_TxtPrice.text = value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public void SetIsAvailable()
        {
            m_Btn.interactable = true;
        }

        public void SetIsNotAvailable()
        {
            m_Btn.interactable = false;
        }

        public void OnBtnPressed()
        {
            OnCellViewPressed.AttemptInvoke(this);
        }
    }

    /// <summary>One delivery address; locked while a change of address waits for the server.</summary>
    public class NativeEComShippingCellView : NativeEComSelectableCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtShipping;
        [SerializeField] private GARRAREXButton m_BtnSelect;

        private string m_Shipping;

        public Action<NativeEComShippingCellView> SelectButtonAction;

        public string Shipping
        {
            get => m_Shipping;
            set
            {
                m_Shipping = value;
                m_TxtShipping.text = value;
            }
        }

        /// <summary>
        /// Locking only disables the select button; the highlight and the shown address stay as
        /// they are.
        /// </summary>
        public void LockButton()
        {
            m_BtnSelect.interactable = false;
        }

        public void UnlockButton()
        {
            m_BtnSelect.interactable = true;
        }

        public void OnBtnSelectPressed()
        {
            SelectButtonAction.AttemptInvoke(this);
        }
    }

    /// <summary>One saved card: its kind's picture and its last four digits.</summary>
    public class NativeEComCardCellView : NativeEComSelectableCellView
    {
        /// <summary>
        /// {0} takes the card kind in lower case.
        /// </summary>
        private const string CardImagePath = "local://Shop/card_{0}";

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtCardNumber;
        [SerializeField] private GARRAREXImage m_ImgCard;

        private string m_CardNumberSuffix;

        public Action<NativeEComCardCellView> SelectButtonAction;

        public string CardNumberSuffix
        {
            get => m_CardNumberSuffix;
            set
            {
                m_CardNumberSuffix = value;
                // The suffix is shown as given after four masked digits: "4242" shows "**** 4242".
                m_TxtCardNumber.text = Cysharp.Text.ZString.Format("**** {0}", value);
            }
        }

        /// <summary>The picture of the card's kind ("visa", "mastercard", ...).</summary>
        public void SetCardImage(string cardType)
        {
            m_ImgCard.LoadImage(Cysharp.Text.ZString.Format(CardImagePath, (cardType ?? string.Empty).ToLowerInvariant()));
        }

        public void OnBtnSelectPressed()
        {
            SelectButtonAction.AttemptInvoke(this);
        }
    }

    /// <summary>The last cell of the card list: adds a card on the shop's site.</summary>
    public class NativeEComAddCardCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Set by the list. This cell derives straight from EnhancedScrollerCellView, so it has no
        /// highlight.
        /// </summary>
        public Action AddCardAction;

        public void OnBtnAddCardPressed()
        {
            AddCardAction.AttemptInvoke();
        }
    }

    /// <summary>A heading of the order summary.</summary>
    public class NativeEComOrderSummarySectionCellView : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSection;

        /// <summary>
        /// The label is the only store, so reading SectionName returns the text shown.
        /// </summary>
        public string SectionName
        {
            get => m_TxtSection.text;
            set => m_TxtSection.text = value;
        }
    }

    /// <summary>One line of the order summary: a tax or fee and its amount.</summary>
    public class NativeEComOrderSummaryCellView : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAmount;

        private decimal m_Amount;

        /// <summary>
        /// Reads back the label text. Amount, by contrast, keeps its own decimal so the exact value
        /// survives the rounded text.
        /// </summary>
        public string Name
        {
            get => m_TxtName.text;
            set => m_TxtName.text = value;
        }

        public decimal Amount
        {
            get => m_Amount;
            set
            {
                m_Amount = value;
                // Same format as the colour price: 7 shows "7.00".
                m_TxtAmount.text = value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

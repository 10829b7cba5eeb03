/*
 * Shows one shop item in a quick-purchase panel and raises OnPurchase, OnGift or OnClose when its
 * buttons are pressed. Initialise takes the item, an optional enforced gift recipient and optional
 * sale data. It picks one of three preview areas: an image carousel for area items and bundles, a
 * pet model or one or two animated figures, or a flat icon. It then sets up the cost display, the
 * title and which buttons are visible. Preview content arrives through callbacks:
 * LoadImagesCallback fills image slots in arrival order, and both model-loaded callbacks count
 * into m_AnimationTask, which was created with OnAnimationsLoaded to start the clips. Dragging
 * over the preview spins m_Rotator about its vertical axis.
 */
namespace GARRAREX.UI.Panels
{
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Data;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Serialization;
    using UnityEngine.UI;

    public class Panel_QuickShop : Panel
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTitle = null;

        [SerializeField] GameObject m_IconArea = null;
        [SerializeField] GameObject m_ModelArea = null;
        [FormerlySerializedAs("m_ApartmentArea")]
        [SerializeField] GameObject m_AdditionalImageArea = null;

        [SerializeField] GARRAREXImage m_ImgIcon = null;
        [SerializeField] LKWDUIModel m_Model = null;
        [SerializeField] LKWDUIModel m_Model2 = null;
        [FormerlySerializedAs("m_ApartmentImages")]
        [SerializeField] List<RawImage> m_AdditionalRawImages = null;
        [SerializeField] RectTransform m_Rotator = null;

        [SerializeField] GARRAREXTextMeshProUGUI m_TxtName = null;

        [Header("Cost")]
        [SerializeField] private GARRAREXCost m_GARRAREXCost = null;

        [Space]
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtRecipient = null;

        [SerializeField] GARRAREXButton m_BtnPurchase = null;

        [Header("Gifts")]
        [SerializeField] GARRAREXButton m_BtnGift = null;
        [SerializeField] RectTransform m_RTGift = null;
        [SerializeField] CanvasGroup m_CGGift = null;

        [Header("Gender Icon")]
        [SerializeField] GARRAREXImage m_ImgGender = null;
        [SerializeField] Sprite m_Female = null;

        [SerializeField] RectTransform m_FrontUITrans = null;

        [SerializeField] GameObject m_subscriptionFlagRoot = null;
        [SerializeField] GARRAREXTextMeshProUGUI m_subscriptionLabel = null;

        public Action OnPurchase;
        public Action OnGift;
        public Action OnClose;

        /// <summary>
        /// Pointer position at the previous drag event, so each OnDrag rotates only by the movement
        /// since then.
        /// </summary>
        private Vector2 m_DragPos = Vector2.zero;
        /// <summary>
        /// Next free slot in m_AdditionalRawImages; LoadImagesCallback advances it only after it
        /// has placed an image.
        /// </summary>
        private int m_AdditionalImageIndex = 0;
        /// <summary>
        /// Textures placed into the slots, in slot order; cleared each time a new image load
        /// starts.
        /// </summary>
        private List<Texture2D> m_AdditionalImages = new List<Texture2D>(6);

        /// <summary>
        /// When true, the main figure for animation items loads with the QuickShopWho config
        /// instead of QuickShop.
        /// </summary>
        public bool UseWhoAvakin = false;

        /// <summary>
        /// Item from the latest Initialise; OnAnimationsLoaded reads its clips and subcategory.
        /// </summary>
        private global::ShopItem m_Item = null;
        /// <summary>
        /// Counts finished model loads for animation items; null again once OnAnimationsLoaded has
        /// run.
        /// </summary>
        private Task m_AnimationTask = null;

		public override ePanelLocation PanelLocation => ePanelLocation.All;
		public RectTransform GiftRT => m_RTGift;

        public override void RefreshSizeZ(bool includeInactive = false, bool refreshRenderers = false)
        {
            base.RefreshSizeZ(includeInactive, refreshRenderers);

            if (m_FrontUITrans != null)
            {
                // Places the front UI on the panel's near face in the UI manager's local space,
                // e.g. SizeZ 40, padding 10 and scale z 0.5 give z = -100.
                var localSizeZ = (-(SizeZ + SizeZPadding)) / Services.UIManager.CachedTrans.localScale.z;

                var position = m_FrontUITrans.localPosition;
                position.z = localSizeZ;
                m_FrontUITrans.localPosition = position;
            }
        }

        public void Initialise(global::State_QuickShop.AttachmentData data)
        {
            // With no data or no item, only the two models are hidden and every other widget keeps
            // its previous state.
            if (data?.Item != null)
            {
                m_Item = data.Item;
                var item = data.Item;
                var recipient = data.EnforcedGift;

                m_TxtName.text = item.Name;

                SetGenderIcon(item);

                // Area items and bundles use the image carousel even if they are also pets or
                // animations, because this check comes first.
                if (item.IsAreaItem() || item.IsBundle)
                {
                    m_IconArea.SetActive(false);
                    m_ModelArea.SetActive(false);
                    m_AdditionalImageArea.SetActive(true);

                    // Restarts slot filling at the first image so a new item overwrites the slots
                    // from the front.
                    m_AdditionalImageIndex = 0;

                    if (item.AdditionalImageParams != null)
                    {
                        m_AdditionalImages.Clear();

                        // Slots stay hidden until LoadImagesCallback gives each one a texture.
                        for (var i = 0; i < m_AdditionalRawImages.Count; ++i) m_AdditionalRawImages[i].gameObject.SetActive(false);

                        item.AdditionalImageParams.LoadAllImages(LoadImagesCallback);
                    }
                }
                else
                {
                    m_AdditionalImageArea.SetActive(false);

                    if (item.CategoryAsString == "Petkins")
                    {
                        m_IconArea.SetActive(false);
                        m_ModelArea.SetActive(true);
                        m_Model.gameObject.SetActive(true);

                        m_Model.LoadPetkin(item);
                    }
                    else if (item.CategoryAsString == "animation")
                    {
                        m_IconArea.SetActive(false);
                        m_ModelArea.SetActive(true);
                        m_Model.gameObject.SetActive(true);

                        var subCategory = item.SubcategoryAsString;

                        // Only these three subcategories show a second figure next to the first.
                        bool hasTwoModels = subCategory == "interaction" ||
                                            subCategory == "interpose" ||
                                            subCategory == "interdance";

                        // The count matches the number of models being loaded (2 or 1);
                        // OnModelLoaded and OnModel2Loaded each call Increment on it.
                        m_AnimationTask = new Task(hasTwoModels ? 2 : 1, OnAnimationsLoaded);

                        ConfigData.eConfigType avakinType;

                        if (UseWhoAvakin)
                            avakinType = ConfigData.eConfigType.QuickShopWho;
                        else
                            avakinType = ConfigData.eConfigType.QuickShop;

                        m_Model.LoadAvakin(avakinType, "QuickShop", false, OnModelLoaded);

                        if (hasTwoModels)
                        {
                            m_Model2.gameObject.SetActive(true);
                            // The second figure always uses the Who config, whatever UseWhoAvakin
                            // says.
                            m_Model2.LoadAvakin(ConfigData.eConfigType.Who, "QuickShop", false, OnModel2Loaded);
                        }
                    }
                    else
                    {
                        m_IconArea.gameObject.SetActive(true);
                        m_ModelArea.gameObject.SetActive(false);

                        m_ImgIcon.LoadImage(item);
                    }
                }

                if (!item.IsFree)
                {
                    m_GARRAREXCost.gameObject.SetActive(true);

                    // Locked means the item needs a higher level than the player's current XP
                    // level.
                    bool isLocked = item.Level > Services.XPManager.Level;

                    // Lock wins over sale pricing, and sale data wins over the item's own cost; a
                    // sale keeps the item's cost type but uses the sale price.
                    if (isLocked) m_GARRAREXCost.InitialiseLock(item);
                    else if (data.SaleData != null) m_GARRAREXCost.Initialise(item.CostType, data.SaleData.SalePrice);
                    else m_GARRAREXCost.Initialise(item);

                    if (recipient != null)
                    {
                        //  Activate the recipient text
                        m_TxtRecipient.gameObject.SetActive(true);
                        Brivator.Localisation.RemoveReplacement("<PLAYER>");
                        // The recipient's processed nickname is preferred and the raw nickname is
                        // used when it is null.
                        m_TxtRecipient.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Brivator.Localisation.GetText("QuickShopGiftTarget"), new KeyValuePair<string, string>("<PLAYER>", recipient.ProcessedNickname ?? recipient.Nickname)));
                        Brivator.Localisation.RemoveReplacement("<PLAYER>");
                        m_TxtTitle.SetProcessedText(ProcessedTextFactory.GetProcessedTextWithReplacements(Brivator.Localisation.GetText("QuickShopGiftToTitle"), new KeyValuePair<string, string>("<PLAYER>", recipient.ProcessedNickname ?? recipient.Nickname)));

                        // Moves the purchase button to the front of its sibling order when gifting
                        // to a recipient and to the back otherwise, which changes its place in the
                        // layout.
                        m_BtnPurchase.transform.SetAsFirstSibling();
                    }
                    else
                    {
                        m_TxtRecipient.gameObject.SetActive(false);
                        m_BtnPurchase.transform.SetAsLastSibling();

                        // An item the player already owns can only be gifted, so it gets the gift
                        // title instead of the buy title.
                        m_TxtTitle.text = Services.User.IsItemOwned(item) ? Brivator.Localisation.GetText("QuickShopGiftTitle") : Brivator.Localisation.GetText("QuickShopBuyTitle");
                    }

                    if (item.Hidden == false)
                    {
                        // With a recipient the purchase button is hidden whether or not the item
                        // is owned; without one it shows only for an unowned item. In both cases
                        // it can be pressed only when the item is not locked.
                        if (recipient != null && !Services.User.IsItemOwned(item)) TogglePurchase(false, !isLocked);
                        else TogglePurchase(!Services.User.IsItemOwned(item), !isLocked);

                        // The gift button shows whenever the data allows gifting, and is faded
                        // unless the item reports itself giftable.
                        ToggleGift(data.AllowGifting, item.CanGiftItem() == PurchaseManager.eGiftable.YES);
                    }
                    else
                    {
                        // Hidden items show neither a cost nor any button.
                        m_GARRAREXCost.gameObject.SetActive(false);

                        TogglePurchase(false, true);
                        ToggleGift(false, true);
                    }
                }
                else
                {
                    // Free items show no recipient text, cost or buttons.
                    m_TxtRecipient.gameObject.SetActive(false);

                    m_GARRAREXCost.gameObject.SetActive(false);

                    TogglePurchase(false, true);
                    ToggleGift(false, true);
                }
                SetDisplayFlags(item);
            }
            else
            {
                m_Model.gameObject.SetActive(false);
                m_Model2.gameObject.SetActive(false);
            }
        }

        private void SetDisplayFlags(global::ShopItem item)
        {
            if (m_subscriptionFlagRoot != null)
            {
                // Cleared first so a flag from a previously shown item doesn't stay visible.
                m_subscriptionFlagRoot.SetActive(false);

                // A subscription discount takes precedence over the plain subscription label.
                if (item.HaveSubscriptionDiscount())
                {
                    m_subscriptionLabel.text = Services.User.GetSubscriptionDiscountDisplay();
                    m_subscriptionFlagRoot.SetActive(true);
                }
                else if (item.Subscription)
                {
                    m_subscriptionLabel.text = Brivator.Localisation.GetText("Subscription");
                    m_subscriptionFlagRoot.SetActive(true);
                }
            }
        }
        private void OnModelLoaded(Brivator.AvakinController controller)
        {
            // The idle action plays straight away; the item's clip replaces it once every expected
            // model has loaded.
            controller.PlayAction("set_life/idle_01", true, true);
            m_AnimationTask.Increment();
        }
        private void OnModel2Loaded(Brivator.AvakinController controller)
        {
            // Zero scale keeps the second figure out of sight until OnAnimationsLoaded copies the
            // first model's scale onto m_Model2's model object.
            controller.transform.localScale = Vector3.zero;
            controller.PlayAction("set_life/idle_01", true, true);
            m_AnimationTask.Increment();
        }

        private void OnAnimationsLoaded()
        {
            // Requires at least one animation entry; the first one always goes to the main figure.
            var firstClip = m_Item.AnimationParams.AnimationItems[0].BundleName;
            m_Model.AvakinController.PlayAction(firstClip, true, true);

            // A second model is posed only when its area is active and a model object exists.
            if (m_Model2.gameObject.activeInHierarchy && m_Model2.ModelGameObject != null)
            {
                m_Model2.ModelGameObject.transform.localScale = m_Model.ModelGameObject.transform.localScale;

                if (m_Item.SubcategoryAsString == "interaction")
                {
                    // For interaction items the second figure is turned 180 degrees and placed at
                    // z -160, so the two face each other; other two-figure items share the origin.
                    m_Model2.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    m_Model2.transform.localPosition = new Vector3(0, 0, -160);
                }
                else
                {
                    m_Model2.transform.localRotation = Quaternion.identity;
                    m_Model2.transform.localPosition = Vector3.zero;
                }

                // The second figure gets a clip only when a second animation entry exists,
                // otherwise it keeps idling.
                if (m_Item.AnimationParams.AnimationItems.Count > 1)
                {
                    var secondClip = m_Item.AnimationParams.AnimationItems[1].BundleName;
                    m_Model2.AvakinController.PlayAction(secondClip, true, true);
                }
            }

            m_AnimationTask = null;
        }

        private void LoadImagesCallback(bool success, WebPImage image)
        {
            // Failed loads and images beyond the slot count are dropped without using a slot, e.g.
            // with 3 slots and 4 images where the second fails, the slots hold the first, third
            // and fourth.
            if (success && image != null && image.Texture != null && m_AdditionalImageIndex < m_AdditionalRawImages.Count)
            {
                m_AdditionalImages.Add(image.Texture);
                m_AdditionalRawImages[m_AdditionalImageIndex].texture = image.Texture;
                m_AdditionalRawImages[m_AdditionalImageIndex].gameObject.SetActive(true);
                m_AdditionalImageIndex++;
            }
        }

        /// <summary>
        /// Visibility and interactability are set separately, so a visible but locked purchase
        /// button can be shown.
        /// </summary>
        public void TogglePurchase(bool state, bool interactable = true)
        {
            m_BtnPurchase.gameObject.SetActive(state);
            m_BtnPurchase.SetInteractable(interactable);
        }

        public void ToggleRecipientText(bool state)
        {
            m_TxtRecipient.gameObject.SetActive(state);
        }

        public void ToggleGift(bool state, bool interactable = true)
        {
            m_BtnGift.gameObject.SetActive(state);
            // Here interactable only changes the group's alpha to 0.65; the button itself is not
            // disabled.
            m_CGGift.alpha = interactable ? 1f : 0.65f;
        }

        private void SetGenderIcon(global::ShopItem item)
        {
            if (item != null)
            {
                switch (item.Gender)
                {
                    case global::ShopItem.eGender.FEMALE:
                        m_ImgGender.gameObject.SetActive(true);
                        // Female items swap in m_Female; male items clear the override so the
                        // image's own sprite shows; any other gender hides the icon.
                        m_ImgGender.overrideSprite = m_Female;
                        break;
                    case global::ShopItem.eGender.MALE:
                        m_ImgGender.gameObject.SetActive(true);
                        m_ImgGender.overrideSprite = null;
                        break;
                    default:
                        m_ImgGender.gameObject.SetActive(false);
                        break;
                }
            }
        }

        public void OnBtnClose()
        {
            OnClose.AttemptInvoke();
        }

        public void OnBtnPurchase()
        {
            OnPurchase.AttemptInvoke();
        }

        public void OnBtnGift()
        {
            OnGift.AttemptInvoke();
        }

        public void OnDragStart(BaseEventData data)
        {
            PointerEventData pointer_data = (PointerEventData)data;
            // Records the press point so the first OnDrag measures from there.
            m_DragPos = pointer_data.position;
        }

        public void OnDrag(BaseEventData data)
        {
            PointerEventData pointer_data = (PointerEventData)data;
            // Previous minus current, so dragging right by 10 pixels rotates by -10 degrees about
            // Y.
            Vector2 delta = m_DragPos - pointer_data.position;
            m_DragPos = pointer_data.position;
            m_Rotator.Rotate(new Vector3(0, delta.x, 0));
        }
    }
}

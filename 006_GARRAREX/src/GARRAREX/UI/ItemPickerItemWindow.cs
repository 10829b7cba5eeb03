/*
 * Drives the button row and item name shown above the item picker for the selected item. Button
 * visibility combines the picker type and item passed to UpdateWithItem with a button mask set
 * through SetButtonMask. Each set bit in the mask suppresses that button type wherever CheckMask
 * is consulted. Avakin items get colour and detail buttons by slot, furniture and golem items at
 * most the first colour button, and animation sets the animation window. Animations and petkins
 * get nothing. The On* handlers act on nothing themselves; each raises the matching public action.
 */
using System;
using GARRAREX.ConfigurationClasses;
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Components;
using Inventory;
using Inventory.Interfaces;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static EAConstants;

namespace GARRAREX.UI
{
    public class ItemPickerItemWindow : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Rect;
        [SerializeField] private GameObject m_BtnUndo;
        [SerializeField] private GameObject m_BtnRedo;
        [SerializeField] private GARRAREXButton m_BtnToggleUnderwear;
        [SerializeField] private Image m_ToggleUnderwearImage;
        [SerializeField] private Sprite m_UnderwearOnSprite_Male;
        [SerializeField] private Sprite m_UnderwearOffSprite_Male;
        [SerializeField] private Sprite m_UnderwearOnSprite_Female;
        [SerializeField] private Sprite m_UnderwearOffSprite_Female;
        [SerializeField] private PurchaseButton m_PurchaseButton;
        [SerializeField] private SelectableButton m_BtnDetails;
        [SerializeField] private SelectableButton m_BtnColour1;
        [SerializeField] private SelectableButton m_BtnColour2;
        [SerializeField] private ItemPickerAnimationWindow m_AnimationWindow;
        [SerializeField] private GameObject m_BtnEquip;
        [SerializeField] private GameObject m_BtnZoomIn;
        [SerializeField] private GameObject m_BtnZoomOut;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemName;

        /// <summary>
        /// When set, UpdateWithItem gives the purchase button null instead of the item.
        /// </summary>
        private bool m_HidePurchaseWindow;
        /// <summary>
        /// Bits of suppressed buttons; the default of zero lets every button pass CheckMask.
        /// </summary>
        private ItemPickerData.ButtonTypes m_Mask;

        public Action OnUndoPressed;
        public Action OnRedoPressed;
        public Action OnToggleUnderwearPressed;
        public Action OnDetailsPressed;
        public Action OnColour1Pressed;
        public Action OnColour2Pressed;
        public Action OnEquipPressed;
        public Action<bool> OnZoom;
        public Action OnBuyPressed;
        public Action<int> OnPlayAvakinAnimationSet;

        public RectTransform Rect { get { return m_Rect; } }
        public RectTransform ItemNameRect { get { return m_TxtItemName.GetComponent<RectTransform>(); } }
        public ItemPickerAnimationWindow AnimationWindow { get { return m_AnimationWindow; } }

        public void Initialise(ItemPickerDataHolder data = null)
        {
            // Without data, the animation window keeps whatever avatar it had.
            if (data != null)
                m_AnimationWindow.SetAvakinAnimation(data.EditableAvakin);

            // With no arguments this takes the null-item path, which hides the colour, details and
            // animation controls and clears the name. Zoom is then hidden explicitly and no
            // modifiable button is left selected.
            UpdateWithItem();
            SelectModifiableButtons(State_ItemPickerItemBase.ModifiableDetails.None);
            HideZoom();
        }

        public void UpdateWithItem(BaseItemPickerData.PickerType type = BaseItemPickerData.PickerType.None, IItemPickerItem item = null)
        {
            // Picker types without a case, such as None, leave every button as it was; only the
            // purchase state and name below are refreshed.
            if (item != null)
            {
                switch (type)
                {
                    case BaseItemPickerData.PickerType.Avakin:
                    {
                        UpdateAvakinItem(item as IEquipmentItem);
                        break;
                    }
                    case BaseItemPickerData.PickerType.Animation:
                    case BaseItemPickerData.PickerType.Petkin:
                    {
                        HideAll();
                        break;
                    }
                    case BaseItemPickerData.PickerType.AnimationSet:
                    {
                        UpdateAnimationSet(item);
                        break;
                    }
                    case BaseItemPickerData.PickerType.Furniture:
                    case BaseItemPickerData.PickerType.Golem:
                    {
                        UpdateFurnitureItem(item as IPlacementItem);
                        break;
                    }
                }
            }
            else
            {
                // Undo, redo, zoom and underwear buttons are left untouched when there is no item.
                m_BtnColour1.gameObject.SetActive(false);
                m_BtnColour2.gameObject.SetActive(false);
                m_BtnDetails.gameObject.SetActive(false);
                m_AnimationWindow?.gameObject.SetActive(false);
            }

            UpdatePurchaseState(m_HidePurchaseWindow ? null : item as ShopItem);
            // The name is shown only for equipment items that are not defaults; for any other item
            // it is cleared.
            SetItemName(item is IEquipmentItem && !item.IsDefaultItem ? item.Name : string.Empty);
        }

        private void UpdateAvakinItem(IEquipmentItem item)
        {
            if (item == null)
            {
                this.HideAll();
            }
            else
            {
                AvakinBody.AvakinEnums.eSlots slot;
                // If the subcategory does not parse to a slot name, the buttons keep their
                // previous state.
                if (Enum.TryParse(item.SubcategoryAsString, out slot))
                {
                    // Colour buttons appear only when the item offers more than one colour. The
                    // second also needs its slot listed in ItemsWithTwoColours, and each is still
                    // subject to the mask.
                    if (Shop.GetColourList(item.ColorParams).Count > 1)
                    {
                        m_BtnColour1.gameObject.SetActive(CheckMask(ItemPickerData.ButtonTypes.Colour1));
                        m_BtnColour2.gameObject.SetActive(ItemsWithTwoColours.Contains(slot) && CheckMask(ItemPickerData.ButtonTypes.Colour2));
                    }
                    else
                    {
                        m_BtnColour1.gameObject.SetActive(false);
                        m_BtnColour2.gameObject.SetActive(false);
                    }

                    m_BtnDetails.gameObject.SetActive(ModifableSlots.ContainsKey(slot) && CheckMask(ItemPickerData.ButtonTypes.Detail));
                    m_AnimationWindow?.gameObject.SetActive(false);
                }
            }

            // These run after the visibility set above, whether or not the item is null.
            Valmetix.HandSlots.UpdateHandButton(m_BtnDetails, m_TxtItemName, item);
            Valmetix.SkinColour.UpdateSkinButton(m_BtnColour1, item);
        }

        private void UpdateFurnitureItem(IPlacementItem item)
        {
            if (item == null)
            {
                HideAll();
            }
            else
            {
                // Furniture and golem items show at most the first colour button; every other
                // control and the name are cleared.
                m_BtnColour1.gameObject.SetActive(Shop.GetColourList(item.ColorParams).Count > 1 && CheckMask(ItemPickerData.ButtonTypes.Colour1));
                m_BtnColour2.gameObject.SetActive(false);
                m_BtnDetails.gameObject.SetActive(false);
                m_BtnUndo.SetActive(false);
                m_BtnRedo.SetActive(false);
                m_BtnZoomIn.SetActive(false);
                m_BtnZoomOut.SetActive(false);
                m_BtnToggleUnderwear.gameObject.SetActive(false);
                m_AnimationWindow?.gameObject.SetActive(false);
                SetItemName(string.Empty);
            }
        }

        private void UpdateAnimationSet(IItemPickerItem item)
        {
            // Everything is hidden first. The animation window then gets the set's animation data,
            // with OnPlayAvakinAnimationSet as the play callback.
            HideAll();

            if (item != null)
            {
                var animationData = ItemPickerAnimationWindow.GenerateAnimationSetData(item as ShopItem);
                m_AnimationWindow.SetAnimationData(animationData, OnPlayAvakinAnimationSet, false);
            }
        }

        private void SetItemName(string itemName)
        {
            m_TxtItemName.text = itemName;
        }

        public void HideAll()
        {
            m_BtnColour1.gameObject.SetActive(false);
            m_BtnColour2.gameObject.SetActive(false);
            m_BtnDetails.gameObject.SetActive(false);
            m_BtnUndo.SetActive(false);
            m_BtnRedo.SetActive(false);
            m_BtnZoomIn.SetActive(false);
            m_BtnZoomOut.SetActive(false);
            m_BtnToggleUnderwear.gameObject.SetActive(false);
            m_AnimationWindow?.gameObject.SetActive(false);
            SetItemName(string.Empty);
            Valmetix.HandSlots.HideHandButton(m_BtnDetails);
        }

        public void UpdatePurchaseState(ShopItem item = null)
        {
            // A masked purchase button gets null, the same value used when there is no shop item.
            m_PurchaseButton.Initialise(CheckMask(ItemPickerData.ButtonTypes.Purchase) ? item : null, onPurchase: false);
        }

        public void UpdateZoomState(bool zoomIn = true)
        {
            // When Zoom is not masked, exactly one zoom button shows: zoom-in when zoomIn is true,
            // zoom-out otherwise. Both are hidden when Zoom is masked.
            var state = CheckMask(ItemPickerData.ButtonTypes.Zoom);
            m_BtnZoomIn.SetActive(zoomIn & state);
            m_BtnZoomOut.SetActive(!zoomIn & state);
        }

        public async UniTask UpdateUnderwearToggle(EditableAvakin avakin)
        {
            // The toggle is considered only when the UnderwearExclusion configuration exists and
            // is enabled. The torso item is checked first, and the skin item only if torso yields
            // no toggle. Each needs an active, unhidden item on an avatar that is not naked; the
            // item's tag then decides.
            Services.Configuration.GetValue("UnderwearExclusion", out UnderwearExclusion uxcl);
            AvakinConfig config = avakin.ModifiableConfig;

            bool showToggle = false;
            if (uxcl != null && uxcl.enabled)
            {
                var torsoDetails = config.TryGetDetails("torso");
                if (torsoDetails.HasActiveItem && !torsoDetails.Hidden && config.CurrentState != AvakinConfig.VisibilityState.Naked)
                {
                    // Other code can run during these awaits; the button visibility and sprite are
                    // applied only after the lookups finish.
                    showToggle = Brivator.EquipmentManager.DoesItemHaveUnderwearToggleTag(await ItemManager.GetEquipmentItem(torsoDetails.ItemId));
                }

                if (!showToggle)
                {
                    var skinDetails = config.TryGetDetails("skin");
                    if (skinDetails.HasActiveItem && !skinDetails.Hidden && config.CurrentState != AvakinConfig.VisibilityState.Naked)
                    {
                        showToggle = Brivator.EquipmentManager.DoesItemHaveUnderwearToggleTag(await ItemManager.GetEquipmentItem(skinDetails.ItemId));
                    }
                }
            }

            m_BtnToggleUnderwear.gameObject.SetActive(showToggle && CheckMask(ItemPickerData.ButtonTypes.ToggleUnderwear));
            // The sprite is updated even when the toggle is hidden: visible underwear selects the
            // Off sprite and hidden underwear the On sprite, in the variant for the avatar's
            // gender.
            UpdateUnderwearToggleSprite(avakin.IsGenderFemale, !config.Json.HiddenUnderwear);
        }

        public void HideZoom()
        {
            m_BtnZoomIn.gameObject.SetActive(false);
            m_BtnZoomOut.gameObject.SetActive(false);
        }

        public void SelectModifiableButtons(State_ItemPickerItemBase.ModifiableDetails type)
        {
            // At most one of the three buttons is highlighted; ModifiableDetails.None clears all
            // three.
            m_BtnColour1.ToggleSelected(type == State_ItemPickerItemBase.ModifiableDetails.Colour1);
            m_BtnColour2.ToggleSelected(type == State_ItemPickerItemBase.ModifiableDetails.Colour2);
            m_BtnDetails.ToggleSelected(type == State_ItemPickerItemBase.ModifiableDetails.Details);
        }

        public void RefreshUndo(bool undo, bool redo)
        {
            // Undo and redo share the Undo mask bit; each also needs its own availability flag.
            var state = CheckMask(ItemPickerData.ButtonTypes.Undo);
            m_BtnUndo.SetActive(undo & state);
            m_BtnRedo.SetActive(redo & state);
        }

        public void SetButtonMask(ItemPickerData.ButtonTypes mask)
        {
            m_Mask = mask;

            // Only the colour buttons are hidden right away. Other masked buttons disappear the
            // next time their update method consults CheckMask.
            if ((mask & ItemPickerData.ButtonTypes.Colour1) != 0)
                m_BtnColour1.gameObject.SetActive(false);
            if ((mask & ItemPickerData.ButtonTypes.Colour2) != 0)
                m_BtnColour2.gameObject.SetActive(false);
        }

        public void ToggleEquip(bool state)
        {
            m_BtnEquip.gameObject.SetActive(state);
        }

        private bool CheckMask(ItemPickerData.ButtonTypes type)
        {
            // True when the type's bit is absent. With mask Colour1 | Zoom, CheckMask(Zoom) is
            // false and CheckMask(Undo) is true.
            return ((m_Mask & type) == 0);
        }

        public void OnBtnUndo()
        {
            OnUndoPressed.AttemptInvoke();
        }

        public void OnBtnRedo()
        {
            OnRedoPressed.AttemptInvoke();
        }

        public void OnBtnToggleUnderwear()
        {
            OnToggleUnderwearPressed.AttemptInvoke();
        }

        private void UpdateUnderwearToggleSprite(bool isFemale, bool value)
        {
            m_ToggleUnderwearImage.sprite = isFemale
                ? (value ? m_UnderwearOffSprite_Female : m_UnderwearOnSprite_Female)
                : (value ? m_UnderwearOffSprite_Male : m_UnderwearOnSprite_Male);
        }

        public void OnBtnDetail()
        {
            OnDetailsPressed.AttemptInvoke();
        }

        public void OnBtnColour1()
        {
            OnColour1Pressed.AttemptInvoke();
        }

        public void OnBtnColour2()
        {
            OnColour2Pressed.AttemptInvoke();
        }

        public void OnBtnEquip()
        {
            OnEquipPressed.AttemptInvoke();
        }

        public void OnBtnZoom(bool zoomIn)
        {
            OnZoom.AttemptInvoke(zoomIn);
        }

        public void OnBtnBuy()
        {
            OnBuyPressed.AttemptInvoke();
        }

        /// <summary>
        /// activeSelf reflects each button's own flag, so this can be true while the window itself
        /// is inactive.
        /// </summary>
        public bool IsZoomButtonVisible()
        {
            return m_BtnZoomIn.activeSelf || m_BtnZoomOut.activeSelf;
        }
    }
}

/*
 * Drives the controls of an apartment editing screen: it passes pointer, thumbstick, button and
 * slider input out through public Action fields, and offers Show, Set and Tween methods that other
 * code calls to toggle, fill and animate its widgets. The panel keeps little state of its own: a
 * pool of side buttons reused across PopulateSideButtons calls, and the looping overfill pulse of
 * the fill bar. DOTween drives the slide-ins, fades, pulse and hold spinner. The paint-scale
 * slider converts between the PAINT_SCALE_MIN to PAINT_SCALE_MAX range and a 0 to 100 slider value
 * in both directions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_EditApartment : Panel
    {
        /// <summary>
        /// Paint scale range; its width of 1.7 is hard-coded in ShowPaintScaleSlider and
        /// OnPaintScaleSliderChanged, so changing either bound also means changing those constants.
        /// </summary>
        public const float PAINT_SCALE_MIN = 0.8f, PAINT_SCALE_MAX = 2.5f;

        #region ui asset names
        /// <summary>
        /// Keys looked up in m_SpriteCollection by SetItemPickerIcon for the two picker types.
        /// </summary>
        private const string SpriteShop = "cart";
        private const string SpriteRoom = "Apartment";
        #endregion

        [Header("Anchors")]
        [SerializeField] private CanvasGroup m_CGAnchorBottom;
        [SerializeField] private CanvasGroup m_CGAnchorLeft;
        [SerializeField] private CanvasGroup m_CGAnchorRight;

        [Header("WallHangings")]
        [SerializeField] private RectTransform m_WHParent;
        [SerializeField] private GARRAREXButton m_WHBtnLeft;
        [SerializeField] private GARRAREXButton m_WHBtnRight;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtWallHangingLabel;

        [Header("Thumbsticks")]
        [SerializeField] private GARRAREXThumbstick m_ThumbstickMove;
        [SerializeField] private GARRAREXThumbstick m_ThumbstickLook;

        [Header("Fill Bar")]
        [SerializeField] private RectTransform m_FillBarParent;
        [SerializeField] private RectTransform m_FillBarVariation;
        [SerializeField] private GARRAREXImage m_ImgFillBarVariation;
        [SerializeField] private RectTransform m_FillBarForeground;
        [SerializeField] private GARRAREXImage m_ImgFillBarForeground;

        [Header("Right Side Buttons")]
        [SerializeField] private RectTransform m_SideButtonsSlider;
        [SerializeField] private RectTransform m_SideButtonsContainer;
        [SerializeField] private EditApartmentSideButton m_SideButtonPrefab;

        [Header("Item Scroller")]
        [SerializeField] private RectTransform m_RTShopItemDrawer;
        [SerializeField] private EditApartmentShopItemDrawer m_ShopItemDrawer;

        [Header("Colour Scroller")]
        [SerializeField] private GARRAREXEnhancedScroller m_ColourScroller;
        [SerializeField] private RectTransform m_ColourScrollerParent;

        [Header("Paint Scale Slider")]
        [SerializeField] private RectTransform m_PaintScaleRect;
        [SerializeField] private GARRAREXTextMeshProUGUI m_PaintScaleText;
        [SerializeField] private Slider m_PaintScaleSlider;

        [Header("Control Instruction")]
        [SerializeField] private RectTransform m_RTControlInstruction;
        [SerializeField] private GARRAREXImage m_ImgControlInstructionMove;
        [SerializeField] private GARRAREXImage m_ImgControlInstructionRotate;
        [SerializeField] private GARRAREXImage m_ImgControlInstructionDelete;
        [SerializeField] private SVGCollection m_SVGCollection;
        [SerializeField] private GameObject m_RotateInstructionKeyboard;
        [SerializeField] private GameObject m_RotateInstructionDefault;

        [Header("Left Side Button (Clear/Lock)")]
        [SerializeField] private GameObject m_LeftSideButton;
        [SerializeField] private GameObject m_ImgLock;
        [SerializeField] private GameObject m_ImgPaint;
        [SerializeField] private RectTransform m_LeftSideRedSign;

        [Header("Back Button")]
        [SerializeField] private GameObject m_BackButton;

        [Header("Hold Spinner")]
        [SerializeField] private RectTransform m_HoldSpinner;

        [Header("Item Picker Button")]
        [SerializeField] private GARRAREXButton m_BtnItemPicker;
        [SerializeField] private GARRAREXImage m_ImgPickerIcon;
        [SerializeField] private SpriteCollection m_SpriteCollection;

        /// <summary>
        /// Pool of side buttons; PopulateSideButtons reuses and extends it but never shrinks it,
        /// only hiding the surplus.
        /// </summary>
        private List<EditApartmentSideButton> m_SideButtons = new List<EditApartmentSideButton>(4);
        /// <summary>
        /// Non-null only while the fill bar's overfill pulse is running; UpdateFillBar uses it both
        /// as a flag and to kill the pulse.
        /// </summary>
        private Sequence m_FillBarOverfillTween;

        public EditApartmentShopItemDrawer ShopItemDrawer => m_ShopItemDrawer;

        /// <summary>
        /// Outgoing events raised by the input handlers below, which only forward what they
        /// receive.
        /// </summary>
        public Action<BaseEventData> OnHitAreaPointerDownEvent;
        public Action<BaseEventData> OnHitAreaPointerUpEvent;
        public Action<BaseEventData> OnHitAreaClickedEvent;
        public Action<BaseEventData> OnHitAreaDragEvent;
        public Action<Vector2> OnLookThumbstickValueChangedEvent;
        public Action<Vector2> OnMoveThumbstickValueChangedEvent;
        public Action<EnhancedScrollerCellView, int> ColourScrollerCellHandlingEvent;
        public Action<float> PaintScaleSliderEvent;
        public Action<bool> OnNextWallNodePressedEvent;
        public Action OnLockButtonPressedEvent;
        public Action OnClearButtonPressedEvent;
        public Action OnLeftSideButtonPressedEvent;
        public Action OnBackPressedEvent;
        public Action OnSwitchItemPickerEvent;

        public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

        /// <summary>
        /// The instruction key prefix is fixed to "mouse", so the SVGs looked up are "mouse1" for
        /// move and "mouse2" for rotate. The delete instruction reuses the move SVG, and because
        /// altRotateInstruction is false the default rotate instruction is shown and the keyboard
        /// one hidden.
        /// </summary>
        private void Start()
        {
            string controlInstructionKeys = null;
            controlInstructionKeys = "mouse";

            bool altRotateInstruction = false;
            SVGSO moveInstructionSVG = m_SVGCollection.GetSVG(controlInstructionKeys + "1");
            SVGSO rotateInstructionSVG = m_SVGCollection.GetSVG(controlInstructionKeys + "2");

            m_ImgControlInstructionMove.SetLocalSVG(moveInstructionSVG);
            m_ImgControlInstructionRotate.SetLocalSVG(rotateInstructionSVG);
            m_ImgControlInstructionDelete.SetLocalSVG(moveInstructionSVG);
            m_RotateInstructionDefault.gameObject.SetActive(!altRotateInstruction);
            m_RotateInstructionKeyboard.gameObject.SetActive(altRotateInstruction);

            ShopItemDrawer.ShowSearchOption(SwagSE.IsEnabled);
        }

        public void OnLookThumbstickValueChanged(Vector2 value)
        {
            OnLookThumbstickValueChangedEvent.AttemptInvoke(value);
        }

        /// <summary>
        /// Releasing either thumbstick brings the bottom anchor back to full opacity through
        /// ResetBottomUI.
        /// </summary>
        public void OnLookThumbstickPointerUp(Vector2 value)
        {
            ResetBottomUI();
        }

        public void OnMoveThumbstickValueChanged(Vector2 value)
        {
            OnMoveThumbstickValueChangedEvent.AttemptInvoke(value);
        }

        public void OnMoveThumbstickPointerUp(Vector2 value)
        {
            ResetBottomUI();
        }

        public void OnHitAreaPointerDown(BaseEventData eventData)
        {
            OnHitAreaPointerDownEvent.AttemptInvoke(eventData);
        }

        public void OnHitAreaPointerUp(BaseEventData eventData)
        {
            OnHitAreaPointerUpEvent.AttemptInvoke(eventData);
        }

        public void OnHitAreaClicked(BaseEventData eventData)
        {
            OnHitAreaClickedEvent.AttemptInvoke(eventData);
        }

        public void OnHitAreaDrag(BaseEventData eventData)
        {
            OnHitAreaDragEvent.AttemptInvoke(eventData);
        }

        public void ShowSideButtons(bool state)
        {
            m_SideButtonsContainer.gameObject.SetActive(state);
        }

        /// <summary>
        /// Only entries with m_Enabled get a button, so buttons are packed with no gaps: index
        /// counts the buttons used, while i walks the data. Pooled buttons are reused first, and
        /// new ones are instantiated only when the pool runs out. For example, with 5 entries of
        /// which 2 are disabled and a pool of 4, buttons 0 to 2 are set up and button 3 is hidden.
        /// </summary>
        public void PopulateSideButtons(List<EditApartmentSideButton.CellData> data)
        {
            ushort index = 0;

            for (ushort i = 0, count = (ushort)data.Count; i < count; i++)
            {
                EditApartmentSideButton.CellData cellData = data[i];

                if (cellData.m_Enabled)
                {
                    EditApartmentSideButton button = null;

                    if (index < m_SideButtons.Count)
                    {
                        button = m_SideButtons[index];
                    }
                    else
                    {
                        button = UnityEngine.Object.Instantiate(m_SideButtonPrefab, m_SideButtonsContainer);
                        m_SideButtons.Add(button);
                    }

                    button.Setup(cellData);
                    index++;
                }
            }

            // Hide every pooled button left over from an earlier, longer list.
            for (; index < m_SideButtons.Count; index++)
            {
                m_SideButtons[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Raising the container's bottom edge by 270 shortens it; 0 lets it reach the bottom of
        /// its parent.
        /// </summary>
        public void SetSideButtonSize(bool large)
        {
            Vector2 offsetMin = m_SideButtonsContainer.offsetMin;
            offsetMin.y = large ? 0f : 270f;
            m_SideButtonsContainer.offsetMin = offsetMin;
        }

        /// <summary>
        /// progress above 1 starts an endless pulse that scales the bar to 1.05 and back, 0.5 s
        /// each way. It is created only once while the overfill lasts, and killed with the scale
        /// reset to one as soon as progress is 1 or less. Both values are then clamped to 0 to 1.
        /// The foreground shows fill, shading from green to red; for example 0.5 gives (0.5, 0.5,
        /// 0). The variation image shows progress only when it exceeds fill. For example, fill 0.3
        /// with progress 1.4 pulses and shows variation at 1 over the foreground at 0.3.
        /// </summary>
        public void UpdateFillBar(float fill, float progress)
        {
            if (progress > 1)
            {
                if (m_FillBarOverfillTween == null)
                {
                    m_FillBarOverfillTween = DOTween.Sequence()
                        .Append(m_FillBarParent.DOScaleY(1.05f, 0.5f).SetEase(Ease.Linear))
                        .Append(m_FillBarParent.DOScaleY(1.0f, 0.5f).SetEase(Ease.Linear))
                        .SetLoops(-1)
                        .Play();
                }
            }
            else
            {
                if (m_FillBarOverfillTween != null)
                {
                    m_FillBarOverfillTween.Kill();
                    m_FillBarOverfillTween = null;
                    // Killing the tween mid-pulse leaves the scale part-way, so it is restored
                    // explicitly.
                    m_FillBarParent.localScale = Vector3.one;
                }
            }

            // Clamping happens after the overfill check, because progress above 1 is what triggers
            // the pulse.
            fill = Mathf.Clamp01(fill);
            progress = Mathf.Clamp01(progress);

            if (fill > 0.0f)
            {
                m_FillBarForeground.gameObject.SetActive(true);
                m_ImgFillBarForeground.fillAmount = fill;
                m_ImgFillBarForeground.color = Color.Lerp(Color.green, Color.red, fill);
            }
            else
            {
                m_FillBarForeground.gameObject.SetActive(false);
            }

            // When progress is at or below fill, the variation would be hidden by the foreground
            // anyway, so it is switched off.
            if (progress > fill)
            {
                m_FillBarVariation.gameObject.SetActive(true);
                m_ImgFillBarVariation.fillAmount = progress;
            }
            else
            {
                m_FillBarVariation.gameObject.SetActive(false);
            }
        }

        public void ShowShopItemDrawer(bool state)
        {
            m_ShopItemDrawer.gameObject.SetActive(state);
        }

        public void ShowWallHangingUI(bool state)
        {
            m_WHParent.gameObject.SetActive(state);
        }

        /// <summary>
        /// Produces text such as "3 / 7".
        /// </summary>
        public void SetWallHangingLabel(int index, int total)
        {
            m_TxtWallHangingLabel.text = ZString.Format<int, int>("{0} / {1}", index, total);
        }

        public void SetWallHangingButtons(bool visible)
        {
            m_WHBtnLeft.gameObject.SetActive(visible);
            m_WHBtnRight.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Rotates offset into place around center, projects that world point to the screen with
        /// the scene camera, brings it back into world space with the UI camera, and finally
        /// expresses it in m_WHParent's local space so a UI element can sit over the wall node.
        /// </summary>
        private Vector3 WallNodeWorldPosToLocal(Camera sceneCamera, Camera uiCamera, Vector3 center, Vector3 offset, Quaternion rotation)
        {
            Vector3 newPosition = center + (rotation * offset);
            newPosition = sceneCamera.WorldToScreenPoint(newPosition);

            newPosition = uiCamera.ScreenToWorldPoint(newPosition);

            return m_WHParent.InverseTransformPoint(newPosition);
        }

        public void ShowThumbsticks(bool state)
        {
            m_ThumbstickMove.gameObject.SetActive(state);
            m_ThumbstickLook.gameObject.SetActive(state);
        }

        /// <summary>
        /// Acts only when the visibility changes, so repeated calls with the same state neither
        /// restart the slide-in nor toggle the object.
        /// </summary>
        public void ShowFillBar(bool state)
        {
            if (state != m_FillBarParent.gameObject.activeSelf)
            {
                if (state == true)
                {
                    TweenInFillBar();
                }

                m_FillBarParent.gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Clear and lock share one left-side GameObject; the name, icon and size of the red sign
        /// tell the two modes apart.
        /// </summary>
        public void ShowClearButton(bool state)
        {
            if (state)
            {
                m_LeftSideButton.gameObject.name = "BtnClear";
                m_LeftSideButton.gameObject.SetActive(true);
                m_ImgLock.SetActive(false);
                m_ImgPaint.SetActive(true);
                m_LeftSideRedSign.gameObject.SetActive(true);
                m_LeftSideRedSign.sizeDelta = new Vector2(80f, 80f);
            }
            else
            {
                m_LeftSideButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// With state false only the red sign is hidden; the shared button's own active state is
        /// left as it was.
        /// </summary>
        public void ShowLockButton(bool state, bool showSign)
        {
            if (state)
            {
                m_LeftSideButton.gameObject.name = "BtnLock";
                m_LeftSideButton.gameObject.SetActive(true);
                m_ImgPaint.SetActive(false);
                m_ImgLock.SetActive(true);
                if (showSign)
                {
                    m_LeftSideRedSign.gameObject.SetActive(true);
                    m_LeftSideRedSign.sizeDelta = new Vector2(100f, 100f);
                }
                else
                {
                    m_LeftSideRedSign.gameObject.SetActive(false);
                }
            }
            else
            {
                m_LeftSideRedSign.gameObject.SetActive(false);
            }
        }

        public void ShowControlInstruction(bool state)
        {
            m_RTControlInstruction.gameObject.SetActive(state);
        }

        public void ShowColourScroller(bool state)
        {
            m_ColourScrollerParent.gameObject.SetActive(state);
        }

        /// <summary>
        /// Converts a scale from 0.8 to 2.5 into a 0 to 100 slider value: (value - 0.8) / 1.7 *
        /// 100. The default 1 gives 11.76, shown as "12".
        /// </summary>
        public void ShowPaintScaleSlider(bool state, float value = 1f)
        {
            m_PaintScaleRect.gameObject.SetActive(state);

            if (state)
            {
                value = (value - PAINT_SCALE_MIN) / 1.7f * 100f;
                m_PaintScaleSlider.value = value;
                m_PaintScaleText.text = value.ToString("F0");
            }
        }

        public void ShowBackButton(bool state)
        {
            m_BackButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// Acts only on a change of state, so the spinner is not moved or given a second rotation
        /// while already showing.
        /// </summary>
        public void ShowHoldSpinner(bool state)
        {
            if (m_HoldSpinner.gameObject.activeSelf != state)
            {
                if (state)
                {
                    // The mouse position is brought into this panel's local space through the UI
                    // camera, and z is zeroed so the spinner stays in the panel's plane.
                    Vector3 mousePos = Services.UIManager.UICamera.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 localPos = CachedTrans.InverseTransformPoint(mousePos);
                    localPos.z = 0f;

                    m_HoldSpinner.localPosition = localPos;
                    m_HoldSpinner.eulerAngles = Vector3.zero;
                    m_HoldSpinner.gameObject.SetActive(true);
                    // FastBeyond360 makes the -360 degree target a full turn rather than no
                    // change; one turn takes 0.8 s and loops forever.
                    m_HoldSpinner.DOLocalRotate(new Vector3(0f, 0f, -360f), 0.8f, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear)
                        .SetLoops(-1);
                }
                else
                {
                    m_HoldSpinner.gameObject.SetActive(false);
                    // Stops the looping rotation started above, so it does not keep running while
                    // the spinner is hidden.
                    m_HoldSpinner.DOKill();
                }
            }
        }

        /// <summary>
        /// Each TweenIn method snaps its element to an offset position and slides it back to zero
        /// over 0.33 s.
        /// </summary>
        public void TweenInControlInstruction()
        {
            m_RTControlInstruction.anchoredPosition = new Vector2(0f, -100f);
            m_RTControlInstruction.DOAnchorPosY(0f, 0.33f);
        }

        public void TweenInShopItemDrawer()
        {
            m_RTShopItemDrawer.anchoredPosition = new Vector2(0f, -100f);
            m_RTShopItemDrawer.DOAnchorPosY(0f, 0.33f);
        }

        public void TweenInSideButton()
        {
            m_SideButtonsSlider.anchoredPosition = new Vector2(100f, 0f);
            m_SideButtonsSlider.DOAnchorPosX(0f, 0.33f);
        }

        /// <summary>
        /// From() animates from x = -50 to the current position, so a second call mid-slide would
        /// capture a part-way position as its end point; the IsTweening guard prevents that.
        /// Because the overfill pulse also tweens m_FillBarParent, the slide-in is skipped while
        /// that pulse runs.
        /// </summary>
        public void TweenInFillBar()
        {
            if (DOTween.IsTweening(m_FillBarParent) == false)
            {
                m_FillBarParent.DOAnchorPosX(-50f, 0.33f).SetEase(Ease.Linear).From();
            }
        }

        /// <summary>
        /// A duration of zero or less sets alpha at once instead of starting a fade.
        /// </summary>
        private void FadeUI(CanvasGroup component, float value, float duration)
        {
            if (duration > 0f)
            {
                component.DOFade(value, duration);
            }
            else
            {
                component.alpha = value;
            }
        }

        public void FadeAnchorRight(float value, float duration)
        {
            FadeUI(m_CGAnchorRight, value, duration);
        }

        public void FadeAnchorBottom(float value, float duration)
        {
            FadeUI(m_CGAnchorBottom, value, duration);
        }

        public void FadeAnchorLeft(float value, float duration)
        {
            FadeUI(m_CGAnchorLeft, value, duration);
        }

        private void ResetBottomUI()
        {
            FadeAnchorBottom(1f, 0.15f);
        }

        /// <summary>
        /// Reactivates the scroller's parent and reassigns the cell callback before reloading.
        /// keepPos keeps the scroll position; otherwise the scroll goes back to the start.
        /// </summary>
        public void RefreshColourScroller(int count, bool keepPos)
        {
            m_ColourScroller.transform.parent.gameObject.SetActive(true);
            m_ColourScroller.CellHandling = ColourCellHandling;

            if (keepPos)
            {
                m_ColourScroller.ReloadKeepPosition(count);
            }
            else
            {
                m_ColourScroller.Reload(count, 0f);
            }
        }

        /// <summary>
        /// Cell contents are filled in by whoever listens to ColourScrollerCellHandlingEvent.
        /// </summary>
        private void ColourCellHandling(EnhancedScrollerCellView cellView, int index)
        {
            ColourScrollerCellHandlingEvent.AttemptInvoke(cellView, index);
        }

        /// <summary>
        /// Inverse of the mapping in ShowPaintScaleSlider: value * 0.01 * 1.7 + 0.8, so 0 maps to
        /// 0.8, 100 to 2.5 and 11.76 back to 1.0.
        /// </summary>
        public void OnPaintScaleSliderChanged(float value)
        {
            m_PaintScaleText.text = value.ToString("F0");

            PaintScaleSliderEvent.AttemptInvoke(value * 0.01f * 1.7f + PAINT_SCALE_MIN);
        }

        /// <summary>
        /// An unknown picker type throws. If the sprite lookup returns null, the previous icon is
        /// kept.
        /// </summary>
        public void SetItemPickerIcon(State_EditApartment.eItemPickerType type)
        {
            
            Sprite sprite;

            switch (type)
            {
                case State_EditApartment.eItemPickerType.Shop:
                    sprite = m_SpriteCollection.GetSprite(SpriteShop);
                    break;
                case State_EditApartment.eItemPickerType.Room:
                    sprite = m_SpriteCollection.GetSprite(SpriteRoom);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            if (sprite != null)
            {
                m_ImgPickerIcon.sprite = sprite;
            }
        }

        public void SetItemPickerButtonInteractable(bool interactable)
        {
            m_BtnItemPicker.interactable = interactable;
        }

        public void OnBackPressed()
        {
            OnBackPressedEvent.AttemptInvoke();
        }

        public void OnNextWallNodePressed(bool next)
        {
            OnNextWallNodePressedEvent.AttemptInvoke(next);
        }

        public void OnSwitchItemPickerPressed()
        {
            OnSwitchItemPickerEvent.AttemptInvoke();
        }

        public void OnLeftSideButtonPressed()
        {
            OnLeftSideButtonPressedEvent.AttemptInvoke();
        }
    }
}

/*
 * Shows a modal popup with a title, a message, an optional cost block and up to two buttons,
 * pushed onto the UI manager's stack. The static factories push a new panel, set its text,
 * configure both buttons from ButtonData values and only then call Show. ShowPurchase builds the
 * two buttons itself and reports the choice through a single bool callback. Pressing either button
 * first pops the panel and then fires that button's stored action. The device back action is
 * routed to the left button while the panel exists.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using I2.Loc;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    using static ShopItem.Types;

    public class Panel_GroupPopup : Panel
    {
        [Header("Title"), SerializeField]
        private GARRAREXTextMeshProUGUI TextTitle;

        [Header("Message"), SerializeField]
        private GARRAREXTextMeshProUGUI TextMessage;

        [Header("Cost"), SerializeField]
        private GameObject CostGameObject;
        [SerializeField]
        private GARRAREXCost CostElement;

        [Header("Buttons"), SerializeField]
        private ButtonClass ButtonLeft;
        [SerializeField]
        private ButtonClass ButtonRight;

        [Header("Animation"), SerializeField]
        private Transform AnimateTransform;
        [SerializeField]
        private CanvasGroup AnimateCanvas;

        private const float PANEL_ANIMATE_IN = 0.25f;
        private const float PANEL_ANIMATE_OUT = 0.25f;

        /// <summary>
        /// Asks the UI manager for the black background fader behind this popup.
        /// </summary>
        public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }

        /// <summary>
        /// Reports the panel as not unique to the UI manager.
        /// </summary>
        public override bool IsUnique
        {
            get { return false; }
        }

        /// <summary>
        /// Initialise runs before the buttons are set up and before Show, so the cost block is
        /// already hidden when a plain popup appears. Argument order is right then left, which is
        /// the reverse of on-screen reading order.
        /// </summary>
        public static Panel_GroupPopup ShowPopup(string titleText, string messageText, ButtonData rightButton, ButtonData leftButton)
        {
            var panel = Services.UIManager.Push<Panel_GroupPopup>(null, eShowType.HIDE);

            panel.Initialise(titleText, messageText);
            panel.InitialiseButtons(rightButton, leftButton);
            
            panel.Show();

            return panel;
        }

        public static Panel_GroupPopup ShowPopup(LocalisationKey title, LocalisationKey message, ButtonData rightButton, ButtonData leftButton)
        {
            // Both keys are localised at call time and passed to the string overload, so the text
            // keeps the language that was active when the popup opened.
            return ShowPopup(title.Localise(), message.Localise(), rightButton, leftButton);
        }

        /// <summary>
        /// The purchase button is placed on the right and cancel on the left, so the back action
        /// reports false, the same as pressing cancel. If onPurchaseAction is null, both buttons
        /// still close the popup and report nothing.
        /// </summary>
        public static Panel_GroupPopup ShowPurchase(string titleText, string messageText, ShopItem.Types.eCostType costType, int costAmount, Action<bool> onPurchaseAction)
        {
            var panel = Services.UIManager.Push<Panel_GroupPopup>(null, eShowType.HIDE);

            panel.Initialise(titleText, messageText);
            var cancel = new ButtonData(LocalisationKeys.Cancel.Localise())
            {
                Action = () => { onPurchaseAction?.AttemptInvoke(false); },
            };

            var purchase = new ButtonData(LocalisationKeys.Purchase.Localise())
            {
                Action = () => { onPurchaseAction?.AttemptInvoke(true); },
            };

            panel.InitialiseButtons(purchase, cancel);
            // This must come after Initialise, because Initialise switches the cost object off.
            panel.SetCost(costType, costAmount);
            
            panel.Show();

            return panel;
        }

        /// <summary>
        /// The back handler calls OnButtonLeftPressed, so back behaves exactly like the left
        /// button, including firing its action. OnBeforeDestroy removes this registration.
        /// </summary>
        private void Start()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnButtonLeftPressed, true);
        }
        
        #region Initialise

        private void Initialise(string titleText, string messageText)
        {
            SetTitle(titleText);
            SetMessage(messageText);
            CostGameObject.SetActive(false);
        }

        private void InitialiseButtons(ButtonData rightButton, ButtonData leftButton)
        {
            ButtonRight.Setup(rightButton);
            ButtonLeft.Setup(leftButton);
        }

        private void SetCost(eCostType type, int price)
        {
            CostGameObject.SetActive(true);
            CostElement.Initialise(type, price);
        }

        /// <summary>
        /// A null or empty title deactivates the text object instead of showing a blank line.
        /// SetMessage follows the same rule.
        /// </summary>
        private void SetTitle(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                TextTitle.gameObject.SetActive(false);
            }
            else
            {
                TextTitle.gameObject.SetActive(true);
                TextTitle.text = text;
            }
        }

        private void SetMessage(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                TextMessage.gameObject.SetActive(false);
            }
            else
            {
                TextMessage.gameObject.SetActive(true);
                TextMessage.text = text;
            }
        }

        #endregion Initialise

        #region Base Method Overrides

        /// <summary>
        /// When animated, the content grows from zero scale with an overshooting ease and fades in
        /// from alpha 0 to 1, both over 0.25 s. When not animated, scale and alpha are left as they
        /// are.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            if (!showAnimation)
            {
                return;
            }

            AnimateTransform.localScale = Vector3.zero;
            AnimateTransform.DOScale(Vector3.one, PANEL_ANIMATE_IN).SetEase(Ease.OutBack);
            
            AnimateCanvas.alpha = 0;
            AnimateCanvas.DOFade(1f, PANEL_ANIMATE_IN);
        }

        protected override void OnBeforeDestroy()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            base.OnBeforeDestroy();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Kills any tweens still targeting the transform, the canvas group or the panel, so
            // none of them run against a destroyed object.
            DOTween.Kill(AnimateTransform);
            DOTween.Kill(AnimateCanvas);
            DOTween.Kill(this);
        }

        #endregion Base Method Overrides
        
        #region Event Methods

        public void OnDismiss()
        {
            Services.UIManager.Pop(this);
        }

        /// <summary>
        /// The panel is popped before the action fires, so an action that opens another popup runs
        /// after this one has been removed.
        /// </summary>
        public void OnButtonLeftPressed()
        {
            OnDismiss();

            ButtonLeft.FireButtonPressedAction();
        }

        public void OnButtonRightPressed()
        {
            OnDismiss();

            ButtonRight.FireButtonPressedAction();
        }

        #endregion Event Methods

        /// <summary>
        /// Holds the serialized references for one button and the action it fires.
        /// </summary>
        [Serializable]
        class ButtonClass
        {
            [SerializeField]
            private GameObject Button;
            [SerializeField]
            private GARRAREXTextMeshProUGUI Text;
            [SerializeField]
            private GARRAREXImage Image;

            private Action OnPressed;

            public void Show()
            {
                Button.SetActive(true);
            }

            public void Hide()
            {
                Button.SetActive(false);
            }

            /// <summary>
            /// A disabled ButtonData only hides the button and returns, so OnPressed keeps its
            /// previous value, which is null on a fresh panel. An enabled ButtonData never calls
            /// Show, so the button relies on being active in the prefab. Colours are applied only
            /// when given, otherwise the prefab's colours stay.
            /// </summary>
            public void Setup(ButtonData data)
            {
                if (!data.Enabled)
                {
                    Hide();
                    return;
                }
                
                SetText(data.Text);
                SetPressedAction(data.Action);

                if(data.ColorText != null)
                {
                    SetTextColor(data.ColorText.Value);
                }

                if(data.ColorBackground != null)
                {
                    SetColour(data.ColorBackground.Value);
                }
            }

            public void SetText(string text)
            {
                Text.text = text;
            }

            public void SetTextColor(Color color)
            {
                Text.color = color;
            }

            public void SetColour(Color color)
            {
                Image.color = color;
            }

            public void SetPressedAction(Action onPressed)
            {
                OnPressed = onPressed;
            }

            public void FireButtonPressedAction()
            {
                OnPressed?.AttemptInvoke();
            }
        }

        /// <summary>
        /// Describes one button. The static presets build a fresh, enabled instance with a
        /// localised label on every access.
        /// </summary>
        public struct ButtonData
        {
            public static ButtonData Confirm => new ButtonData(LocalisationKeys.Confirm.Localise());
            public static ButtonData Continue => new ButtonData(LocalisationKeys.Continue.Localise());
            public static ButtonData Cancel => new ButtonData(LocalisationKeys.Cancel.Localise());
            public static ButtonData Ok => new ButtonData(LocalisationKeys.Ok.Localise());
            public static ButtonData Done => new ButtonData(LocalisationKeys.Done.Localise());
            public static ButtonData Retry => new ButtonData(LocalisationKeys.RetryButton.Localise());
            public static ButtonData Yes => new ButtonData(LocalisationKeys.Yes.Localise());
            public static ButtonData No => new ButtonData(LocalisationKeys.No.Localise());
            public static ButtonData Back => new ButtonData(LocalisationKeys.Back.Localise());
            public static ButtonData Agree => new ButtonData(LocalisationKeys.Agree.Localise());
            /// <summary>
            /// Built without the text constructor, so Enabled is false and Text is null. A
            /// default(ButtonData) is disabled in the same way and hides its button.
            /// </summary>
            public static ButtonData Disabled => new ButtonData{ Enabled = false };
            public static Color ColorWarning => ColorExtension.FromHexString("F0650F");

            /// <summary>
            /// The private setter means only the constructors and members of the struct itself can
            /// enable a button.
            /// </summary>
            public bool Enabled { get; private set; }

            public string Text { get; }
            public Color? ColorText { get; set; }
            public Color? ColorBackground { get; set; }

            public Action Action { get; set; }

            /// <summary>
            /// The this() call zeroes every field before the assignments run.
            /// </summary>
            public ButtonData(string text): this()
            {
                Enabled = true;
                Text = text;
                ColorText = null;
                ColorBackground = null;
                Action = null;
            }

            /// <summary>
            /// The key is localised once here, so later language changes do not update the label.
            /// </summary>
            public ButtonData(LocalisationKey text) : this()
            {
                Enabled = true;
                Text = text.Localise();
                ColorText = null;
                ColorBackground = null;
                Action = null;
            }
        }
    }
}

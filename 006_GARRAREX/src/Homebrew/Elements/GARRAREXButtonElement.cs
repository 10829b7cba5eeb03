/*
 * Configures a GARRAREXButton from element data and keeps it in step with later data events.
 * SetupElementData reads settings into fields. PopulateComponent hands the element to the button
 * and chooses a default tween target and disable canvas group. SetComponentsFromIDs then resolves
 * the stored ID lists into objects of the loaded panel, so it expects PopulateComponent to have
 * run. OnDataEvent handles Enabled, Interactable and Action attributes: an action event installs
 * the click handler through ButtonAction, and ResetComponent removes the handler, the added hit
 * area and the interactable changes.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Responses;
using GARRAREX;
using GARRAREX.UI.Components;
using static GARRAREX.Services;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Homebrew.Elements
{
    /// <summary>
    /// Configures an GARRAREXButton from data. A click either runs the panel's responses locally or
    /// sends the action ref to the server.
    /// </summary>
    public class GARRAREXButtonElement : AbstractHomebrewFeedbackElement
    {
        /// <summary>
        /// Holds the reference passed to the most recent ButtonAction call; it is null before any
        /// action event.
        /// </summary>
        protected string ActionRef { get { return _actionRef; } }
        
        private GARRAREXButton _buttonComponent;
        
        public GARRAREXButton.eDisableType DisableType;

        /// <summary>
        /// IsToggle and ToggleActive are set only by SetupElementData.
        /// </summary>
        public bool IsToggle { get; private set; }

        public bool ToggleActive { get; private set; }
        
        public SFXManager.eButtonType OverrideSound;

        public bool EnableDragThreshold;
        
        public Ease PressedTweenEnum = Ease.Linear;
        public Ease ReleasedTweenEnum = Ease.Linear;
        public Ease HoverTweenEnum = Ease.Linear;
        public bool OverrideTween;
        public float OverrideTweenScale;
        public float OverrideHoverTweenScale;
        /// <summary>
        /// Defaults to true. Both the "Enabled" and "Interactable" keys write it.
        /// ButtonInteractable compares against it and skips updates that would not change the
        /// state.
        /// </summary>
        public bool Interactable = true;

        /// <summary>
        /// ID arrays that SetComponentsFromIDs resolves. They stay null when the key is absent,
        /// which makes SetComponentsFromIDs leave the matching button list untouched.
        /// </summary>
        private string[] _toggleGraphicIDs;
        private string[] _disableImageIDs;
        private string[] _disableTextIDs;
        /// <summary>
        /// When these are empty, PopulateComponent falls back to the button's own RectTransform and
        /// CanvasGroup. When they are set, SetComponentsFromIDs looks up the objects they name.
        /// </summary>
        private string _tweenTargetID = "";
        private string _disableCanvasID = "";
        private string _actionRef;
        /// <summary>
        /// Read when the button is clicked. When false, a click with no Responses runs only the
        /// OnButtonSelected listeners.
        /// </summary>
        private bool _allowNotifyAction = true;
        
        /// <summary>
        /// Invoked first on every click, before local responses or the server notification.
        /// </summary>
        protected Action OnButtonSelected;
        
        public GARRAREXButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(GARRAREXButton), parentID, panelRef, elementData)
        {
        }
        
        /// <summary>
        /// Each case reads elementData[key] again, which gives the same value as data.Value.
        /// Unknown keys are ignored. The string[] casts throw on other array types, and Enum.Parse
        /// throws on unknown names.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> data in elementData)
            {
                switch (data.Key)
                {
                    case "DisableType":
                        DisableType = 
                            (GARRAREXButton.eDisableType)Enum.Parse(typeof (GARRAREXButton.eDisableType), elementData["DisableType"].ToString());
                        break;
                    
                    case "DisableImageIDs":
                        _disableImageIDs = (string[])elementData["DisableImageIDs"];
                        break;
                    case "DisableTextIDs":
                        _disableTextIDs = (string[])elementData["DisableTextIDs"];
                        break;
                    case "ButtonSound":
                        OverrideSound = (SFXManager.eButtonType)Enum.Parse(typeof (SFXManager.eButtonType), elementData["ButtonSound"].ToString());
                        break;
                    
                    case "EnableDragThreshold":
                        EnableDragThreshold = Convert.ToBoolean(elementData["EnableDragThreshold"]);
                        break;
                    
                    case "PressedTweenEase":
                        PressedTweenEnum = (Ease)Enum.Parse(typeof (Ease), elementData["PressedTweenEase"].ToString());
                        break;
                    case "ReleasedTweenEase":
                        ReleasedTweenEnum = (Ease)Enum.Parse(typeof (Ease), elementData["ReleasedTweenEase"].ToString());
                        break;
                    case "HoverTweenEase":
                        HoverTweenEnum = (Ease)Enum.Parse(typeof (Ease), elementData["HoverTweenEase"].ToString());
                        break;
                    case "OverrideTween":
                        OverrideTween = Convert.ToBoolean(elementData["OverrideTween"]);
                        break;
                    case "OverrideScale":
                        OverrideTweenScale = Convert.ToSingle(elementData["OverrideScale"]);
                        break;
                    case "OverrideHoverScale":
                        OverrideHoverTweenScale = Convert.ToSingle(elementData["OverrideHoverScale"]);
                        break;
                    
                    case "Enabled":
                        // A string that is a valid data path leaves Interactable unchanged, and
                        // only a later Enabled data event changes it. Any other value goes through
                        // Convert.ToBoolean: the strings "true" and "false" parse, other strings
                        // throw.
                        string enabledDataPath = elementData["Enabled"] as string;
                        if (enabledDataPath != null && Homebrew.Core.Utils.ValidDataPath(enabledDataPath, true, true))
                        {
                            // Interactable state bound to data
                        }
                        else
                        {
                            Interactable = Convert.ToBoolean(elementData["Enabled"]);
                        }
                        break;
                    case "Interactable":
                        string interactableDataPath = elementData["Interactable"] as string;
                        if (interactableDataPath != null && Homebrew.Core.Utils.ValidDataPath(interactableDataPath, true, true))
                        {
                            // Interactable state bound to data
                        }
                        else
                        {
                            Interactable = Convert.ToBoolean(elementData["Interactable"]);
                        }
                        break;
                    
                    case "TweenTargetID":
                        _tweenTargetID = elementData["TweenTargetID"].ToString();
                        break;
                    
                    case "DisableCanvasID":
                        _disableCanvasID = elementData["DisableCanvasID"].ToString();
                        break;

                    case "IsToggle":
                        IsToggle = Convert.ToBoolean(elementData["IsToggle"]);
                        break;
                    
                    case "ToggleActive":
                        ToggleActive = Convert.ToBoolean(elementData["ToggleActive"]);
                        break;
                    
                    case "ToggleGraphicIDs":
                        _toggleGraphicIDs = (string[])elementData["ToggleGraphicIDs"];
                        break;
                }
            }
        }
        
        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            // For Enabled and Interactable, a value that is not a boxed bool counts as false. For
            // example, the string "true" disables the button. For Action, a value that is not a
            // string passes a null action reference.
            bool unknownAttribute = false;
            switch (attribute)
            {
                case "Enabled":
                    bool stateVal = false;
                    if (value is bool b)
                    {
                        stateVal = b;
                    }
                    ButtonInteractable(stateVal);
                    break;
                case "ButtonAction":
                case "Action":
                    string action = value as string;
                    ButtonAction(action);
                    break;
                case "Interactable":
                    bool interactableVal = false;
                    if (value is bool val)
                    {
                        interactableVal = val;
                    }
                    ButtonInteractable(interactableVal);
                    break;
                default:
                    unknownAttribute = true;
                    break;
            }
            
            // Unknown attribute, let the super class potentially handle
            if (unknownAttribute)
            {
                // Only attributes this class does not handle reach the base class.
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }

        /// <summary>
        /// Dereferences the button without a check, so this call needs PopulateComponent to have
        /// run.
        /// </summary>
        public override void SetActive(bool active)
        {
            _buttonComponent.gameObject.SetActive(active);
        }

        public void AddButtonSelectedListener(Action action)
        {
            OnButtonSelected += action;
        }

        /// <summary>
        /// Clearing the listeners first makes each action event replace the previous click handler
        /// instead of stacking handlers. The element ID and action reference are captured at this
        /// call. The button must already be populated.
        /// </summary>
        private void ButtonAction(string actionRef)
        {
            string elementID = ResponseID;
            _actionRef = actionRef;
            _buttonComponent.onClick.RemoveAllListeners();
            GARRAREX.LogService.Log(ZString.Format("Button action '{0}' with element ID '{1}'", actionRef, elementID));
            _buttonComponent.onClick.AddListener(() =>
            {
                // OnButtonSelected, Responses and _allowNotifyAction are all read at click time.
                // Listeners added or flags changed after this method runs still take effect.
                OnButtonSelected?.Invoke();
                
                if (Responses != null)
                {
                    GARRAREX.LogService.Log(ZString.Format("Button response with element ID '{0}'", elementID));
                    PanelResponse.ProcessPanelResponse(Responses, actionRef, elementID, PanelRef, DataPathIndex);
                }
                else
                {
                    if (_allowNotifyAction)
                    {
                        GARRAREX.LogService.Log(ZString.Format("Button action with element ID '{0}'", elementID));
                        Services.LifeClient.NotifyRemote(actionRef, Utils.CreateNotifyServerPayload(elementID, PanelRef));
                    }
                }
            });
        }

        /// <summary>
        /// A call with the current state does nothing. Before PopulateComponent, only the field
        /// changes. Subclasses override this and rely on the field already being updated when the
        /// base call returns.
        /// </summary>
        public virtual void ButtonInteractable(bool active)
        {
            if (Interactable != active)
            {
                Interactable = active;
                if (_buttonComponent != null)
                {
                    _buttonComponent.SetInteractable(active);
                }
            }
        }

        /// <summary>
        /// Enables the component and gives it this element's values. UpdateElement calls this again
        /// on every update, so the default lookups below run again each time.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            _buttonComponent = (GARRAREXButton)componentObject;
            _buttonComponent.enabled = true;
            _buttonComponent.SetHomebrewValues(this);

            // With no DisableCanvasID, a CanvasGroup on the button's own object becomes the
            // disable group. If there is none, the existing reference is left as it is.
            if (string.IsNullOrEmpty(_disableCanvasID))
            {
                var panelCanvasGroup = _buttonComponent.gameObject.GetComponent<CanvasGroup>();
                if (panelCanvasGroup != null)
                {
                    _buttonComponent.m_DisableCanvasGroup = panelCanvasGroup;
                }
            }

            // With no TweenTargetID, the button tweens its own RectTransform. Otherwise the target
            // is set in SetComponentsFromIDs.
            if (string.IsNullOrEmpty(_tweenTargetID))
            {
                _buttonComponent.m_TweenTarget = _buttonComponent.GetComponent<RectTransform>();
            }

            return _buttonComponent;
        }
        
        /// <summary>
        /// Re-populates only once a button has been stored, so settings from the new data reach the
        /// live component.
        /// </summary>
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (_buttonComponent != null)
            {
                PopulateComponent(_buttonComponent);
            }
        }

        /// <summary>
        /// cloneID is prepended to every ID before lookup; for example, cloneID "c1_" and ID "icon"
        /// look up "c1_icon". Empty IDs are skipped. Lookup results are added to the lists even
        /// when null, whereas the tween target and canvas group are replaced only by non-null
        /// results.
        /// </summary>
        public override void SetComponentsFromIDs(string cloneID = "")
        {
            if (_toggleGraphicIDs != null)
            {
                var toggles = new List<GameObject>();
                foreach (string toggleID in _toggleGraphicIDs)
                {
                    if (!string.IsNullOrEmpty(toggleID))
                    {
                        toggles.Add(UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GameObject>(cloneID + toggleID));
                    }
                }
                // Each resolved list replaces the button's list as a whole rather than adding to
                // it.
                _buttonComponent.ToggleGraphics = toggles;
            }
            if (_disableImageIDs != null)
            {
                var disableImages = new List<Image>();
                foreach (string disableImageID in _disableImageIDs)
                {
                    if (!string.IsNullOrEmpty(disableImageID))
                    {
                        disableImages.Add(UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GARRAREXImage>(cloneID + disableImageID));
                    }
                }
                _buttonComponent.m_DisableImages = disableImages;
            }
            if (_disableTextIDs != null)
            {
                var disableTexts = new List<GARRAREXTextMeshProUGUI>();
                foreach (string disableTextID in _disableTextIDs)
                {
                    if (!string.IsNullOrEmpty(disableTextID))
                    {
                        disableTexts.Add(UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GARRAREXTextMeshProUGUI>(cloneID + disableTextID));
                    }
                }
                _buttonComponent.m_DisableText = disableTexts;
            }
            
            if (!string.IsNullOrEmpty(_tweenTargetID))
            {
                RectTransform tweenTarget = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<RectTransform>(cloneID + _tweenTargetID);
                if (tweenTarget != null)
                {
                    _buttonComponent.m_TweenTarget = tweenTarget;
                }
            }
            
            if (!string.IsNullOrEmpty(_disableCanvasID))
            {
                CanvasGroup disableCanvasGroup = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<CanvasGroup>(cloneID + _disableCanvasID);
                if (disableCanvasGroup != null)
                {
                    _buttonComponent.m_DisableCanvasGroup = disableCanvasGroup;
                }
            }

            // Unity UI raycasts hit Graphic components, so a button object without one gets an
            // GARRAREXHitArea to receive clicks.
            if (_buttonComponent != null && _buttonComponent.GetComponent<Graphic>() == null)
            {
                _buttonComponent.gameObject.AddComponent<GARRAREXHitArea>();
            }
        }

        /// <summary>
        /// Works on the stored button and does not use the componentObject argument. Removing the
        /// listeners lets a later ButtonAction start clean. Clearing the disable group lets the
        /// next PopulateComponent choose it again. The Interactable field itself is not reset.
        /// </summary>
        public override void ResetComponent(object componentObject)
        {
            if (_buttonComponent != null)
            {
                var hitArea = _buttonComponent.gameObject.GetComponent<GARRAREXHitArea>();
                if (hitArea != null)
                {
                    // Unity's Object.Destroy removes the hit area at the end of the current frame,
                    // not immediately.
                    Object.Destroy(hitArea);
                }
                
                _buttonComponent.ResetButtonListener();
                _buttonComponent.onClick.RemoveAllListeners();
                _buttonComponent.interactable = true;
                if (_buttonComponent.m_DisableCanvasGroup != null)
                {
                    _buttonComponent.m_DisableCanvasGroup.interactable = true;
                }
                _buttonComponent.m_DisableCanvasGroup = null;
            }
        }
        
        /// <summary>
        /// Because the flag is read at click time, it also applies to click handlers that are
        /// already installed.
        /// </summary>
        public void AllowNotifyAction(bool allowNotifyAction)
        {
            _allowNotifyAction = allowNotifyAction;
        }
    }
}

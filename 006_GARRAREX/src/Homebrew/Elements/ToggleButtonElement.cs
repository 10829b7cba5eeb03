/*
 * Drives a Unity Toggle from element template data and data bucket events, and reports user
 * changes back. Template values that are data paths are skipped in SetupElementData and arrive
 * later through OnDataEvent. ParseElementData records the Value path and the panel's bucket name
 * first, so that later toggles can be written back to that bucket. PopulateComponent configures
 * the Toggle and its tick image. SetComponentsFromIDs then attaches it to a ToggleGroup. An
 * "Action" data event installs the listener that saves the new value, sends the response and calls
 * the SetOnValueChanged subscribers.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Responses;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class ToggleButtonElement : AbstractHomebrewFeedbackElement
    {
        /// <summary>
        /// These defaults apply when the template omits Image or Colour, or gives them as data
        /// paths.
        /// </summary>
        private string _imagePath = "Common/icon_tick";
        private Color _imageColour = Color.white;
        private string _toggleGroupID;
        /// <summary>
        /// The last known on state; the Value event and the listener compare against it to skip
        /// redundant work.
        /// </summary>
        private bool _value;
        private bool _isInitialised;
        private string _valueDataPath;
        private string _bucketName;
        private bool _fadeTransition;
        private Toggle _toggleComponent;
        private GARRAREXImage _image;
        private Action<bool> _onValueChanged;

        public ToggleButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
                : base(elementID, typeof(Toggle), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var (key, data) in elementData)
            {
                switch (key)
                {
                    case "ToggleGroupID":
                    {
                        _toggleGroupID = Convert.ToString(data);
                        break;
                    }

                    case "Value":
                    {
                        // A Value given as a data path is left to the binding and never converted
                        // here.
                        if (!data.ValidDataPath())
                        {
                            _value = Convert.ToBoolean(data);
                        }

                        break;
                    }

                    case "Image":
                    {
                        if (!data.ValidDataPath())
                        {
                            _imagePath = Convert.ToString(data);
                        }

                        break;
                    }

                    case "Colour":
                    {
                        if (!data.ValidDataPath())
                        {
                            _imageColour = data.ParseColorData();
                        }

                        break;
                    }

                    case "FadeTransition":
                        _fadeTransition = Convert.ToBoolean(data);
                        break;
                }
            }
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // We need access to the data path for Value before everything else
            if (elementData.ContainsKey("Value"))
            {
                // We know all element template header fields are strings so can do a cast instead of cast and convert
                if (elementData["Value"] is string valueDataPath && valueDataPath.ValidDataPath())
                {
                    // The cleaned path and bucket name are stored together; the listener writes
                    // back only when both are set.
                    _valueDataPath = valueDataPath.CleanDataPath();
                    _bucketName = PanelRef.FetchPanelBucketName();
                }
            }

            base.ParseElementData(elementData);
        }

        public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
        {
            var attributeBinding = base.ReplaceAttributeBinding(attribute, dataPath);
            if (attributeBinding != null)
            {
                if (attribute == "Value")
                {
                    // Only the raw path is stored here, without cleaning, and only when the base
                    // call returned a binding.
                    _valueDataPath = dataPath;
                }
            }

            return attributeBinding;
        }

        public override object PopulateComponent(object componentObject)
        {
            _toggleComponent = (Toggle) componentObject;
            // The image doubles as the toggle's graphic below, so the tick shows and hides with
            // the on state.
            _image = _toggleComponent.gameObject.AddOrGetComponent<GARRAREXImage>();

            UpdateImage();

            // Stop any transition animation as this should always be the generic variant
            _toggleComponent.transition = Selectable.Transition.None;
            
            var navigation = new Navigation()
            {
                mode = Navigation.Mode.None
            };
            _toggleComponent.navigation = navigation;

            // Because UpdateElement calls this method again, each template update also resets isOn
            // to the stored value.
            _toggleComponent.isOn = _value;
            _toggleComponent.toggleTransition = _fadeTransition ? Toggle.ToggleTransition.Fade : Toggle.ToggleTransition.None;
            _toggleComponent.graphic = _image;

            return _toggleComponent;
        }

        public override void SetActive(bool active)
        {
            _toggleComponent.gameObject.SetActive(active);
        }

        public override void SetComponentsFromIDs(string cloneID = "")
        {
            // The named group is found among ancestors, including inactive ones, by GameObject
            // name. The first match wins. With no match, the group is left unchanged.
            if (!string.IsNullOrEmpty(_toggleGroupID))
            {
                // Try to find the toggle group with the ID and if find set it
                var toggleGroups = _toggleComponent.GetComponentsInParent<ToggleGroup>(true);
                foreach (var toggleGroup in toggleGroups)
                {
                    if (toggleGroup.name == _toggleGroupID)
                    {
                        _toggleComponent.group = toggleGroup;
                        break;
                    }
                }
            }
            else
            {
                // Without an ID, the nearest ToggleGroup on an active ancestor is used, or null if
                // none exists.
                _toggleComponent.group = _toggleComponent.gameObject.GetComponentInParent<ToggleGroup>();
            }
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            if (_toggleComponent != null)
            {
                PopulateComponent(_toggleComponent);
            }
        }

        private void SetValue(bool value)
        {
            _value = value;
            // Setting isOn to a new value raises onValueChanged, so an installed listener runs as
            // if the user had toggled it.
            _toggleComponent.isOn = _value;
        }

        private void UpdateImage()
        {
            _image.color = _imageColour;
            _image.raycastTarget = true; // We have a bubble/ripple so we need to register raycast hits
            _image.LoadImage(_imagePath);
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            bool set = false;
            switch (attribute)
            {
                case "Value":
                {
                    bool isOn = Convert.ToBoolean(value);
                    // Returning early avoids touching isOn and so avoids starting the listener for
                    // a value that is already shown.
                    if (isOn == _value)
                    {
                        return;
                    }
                    SetValue(isOn);
                    break;
                }
                case "Enabled":
                {
                    bool enabled = Convert.ToBoolean(value);
                    if (_toggleComponent.enabled != enabled)
                    {
                        _toggleComponent.enabled = enabled;
                    }

                    break;
                }
                case "Action":
                {
                    string actionRef = value as string;
                    // The action reference comes from data, so each Action event replaces the
                    // listener with one bound to the new reference.
                    SetupValueChangeListener(actionRef);
                    break;
                }
                case "Image":
                {
                    _imagePath = value as string;
                    UpdateImage();
                    break;
                }
                case "Colour":
                {
                    _imageColour = value.ParseColorData();
                    UpdateImage();
                    break;
                }
                // Only attributes not handled above go to the base class; the handled ones never
                // reach it.
                default:
                {
                    set = true;
                    break;
                }
            }

            if (set)
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }

        public void SetOnValueChanged(Action<bool> action)
        {
            // Subscribers are combined and called last in the listener, so they never run until an
            // Action event has installed it.
            _onValueChanged += action;
        }

        private void SetupValueChangeListener(string actionRef)
        {
            // The element ID is captured once, when the listener is built, and not read again on
            // each change.
            var elementID = ResponseID;
            // Runtime listeners added by earlier Action events are removed, so only one instance
            // of this handler is active.
            _toggleComponent.onValueChanged.RemoveAllListeners();
            LogService.Log(ZString.Format("Value Changed listener set '{0}' with element ID '{1}'", actionRef, elementID));
            _toggleComponent.onValueChanged.AddListener((value) =>
            {
                // The flag is never reset, even when the listener is replaced. So only the first
                // change in this element's lifetime can be skipped, and only when it matches the
                // stored value.
                if (!_isInitialised)
                {
                    // Skip the initial value here
                    _isInitialised = true;
                    if (value == _value)
                    {
                        return;
                    }
                }

                // The value is stored before any write-back, so a Value event that echoes it back
                // from the bucket stops at the equality check.
                _value = value;
                if (_bucketName != null)
                {
                    // Value data path is optional for this element but if its provided then change it in the data to reflect server state
                    var bucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                    if (_valueDataPath != null)
                    {
                        // The bucket may be missing by now, and then the write is skipped quietly.
                        bucket?.AddOrReplace(_valueDataPath, value);
                    }
                }
               
                // When the element has responses, they take the place of the remote notification;
                // both are never sent.
                if (Responses != null)
                {
                    // Override base response action for element specific action
                    PanelResponse.ProcessPanelResponse(Responses, actionRef, elementID, PanelRef, DataPathIndex);
                }
                else
                {
                    // Default to server response action
                    var data = new Dictionary<string, object>
                    {
                        {"toggle_value", value},
                        {"group_id", _toggleGroupID}
                    };
                    // The group id is sent as null when no ToggleGroupID was configured.
                    Services.LifeClient.NotifyRemote(actionRef, Utils.CreateNotifyServerPayload(elementID, PanelRef, null, data));
                }

                _onValueChanged?.Invoke(value);
            });
        }
    }
}

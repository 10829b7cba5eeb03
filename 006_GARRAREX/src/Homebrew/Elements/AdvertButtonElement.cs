/*
 * Drives a button that plays a rewarded advert through the shared advert manager and shows the
 * ad's progress in its own look. ParseElementData reads the button's settings and builds a
 * background image, a label-plus-icon row and a spinner. Later data events supply the JWT,
 * placement name and overrides, and each change re-runs ApplyAdState, which picks whether the
 * button is interactable and whether the spinner shows. Pressing the button plays the ad only when
 * a real JWT is present. The manager's state callbacks, added in PopulateComponent and removed in
 * ResetComponent, fire the configured panel responses or a remote notification and send metrics.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using Cysharp.Text;
using Homebrew.Core;
using Adverts;
using Homebrew.Data;
using Homebrew.Responses;

namespace Homebrew.Elements
{
    public class AdvertButtonElement : AbstractMacroButtonElement
    {
        /// <summary>
        /// Holds the JwtUnavailable sentinel, JwtPending, or a token received through the AdJWT
        /// data event; OnButton refuses both sentinels and ApplyAdState treats each one
        /// differently.
        /// </summary>
        private string _adJWT = JwtUnavailable;
        /// <summary>
        /// ButtonInteractable ANDs this in, so while it is false the button stays non-interactable
        /// whatever the ad state is.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Lowercased when parsed; if it is a valid data path the icon starts as "Common/empty" and
        /// the real icon arrives later through the Type data event.
        /// </summary>
        private string _iconType = "coins";
        
        private GARRAREXImageElement _buttonImageBackgroundElement;
        private GARRAREXImageElement _buttonIconElement;
        private SimpleLayoutElement _nonSpinnerLayout;
        private GARRAREXImageElement _spinnerElement;
        
        /// <summary>
        /// Used only while _useOverrideState is true, and then it replaces the manager's
        /// CurrentState in ApplyAdState.
        /// </summary>
        private Advert.eAdState _overrideState = Advert.eAdState.UNLOADED;
        private bool _useOverrideState = false;

        private string _placementName;
        private string _rewardedType;
        /// <summary>
        /// Blocks OnButton from playing and is passed to AllowNotifyAction on every ApplyAdState
        /// run that reaches the end.
        /// </summary>
        private bool _doNotPlay = false;
        /// <summary>
        /// Makes a FINISHED callback start a new LoadAd and makes the FINISHED state show the
        /// spinner while that load runs.
        /// </summary>
        private bool _autoReload = true;
        /// <summary>
        /// Set by OnButton just before Play; it gates the PLAYING, REWARD and FINISHED handling so
        /// that state callbacks for ads this button did not start are ignored. It is cleared on
        /// FINISHED or on a failure state but not on REWARD, so FINISHED is still handled after the
        /// reward.
        /// </summary>
        private bool _adRequested = false;
        /// <summary>
        /// Takes the result of the manager's Load() and is cleared after the first LOADED metric,
        /// so each load request sends that metric at most once.
        /// </summary>
        private bool _adLoadRequested = false; // used to send metrics only for this element

        private string _iconPath;

        /// <summary>
        /// Split from the element data by PanelResponse.ExtractStr; it stays null when the key is
        /// absent, and FireResponse then notifies the server instead. This list is also fired for
        /// failure states.
        /// </summary>
        private string[] _adRewardedResponses;
        private string[] _adFinishedResponses;

        private const string JwtUnavailable = "";
        private const string JwtPending = "PENDING";
        
        public AdvertButtonElement(string elementID
                                  , string parentID
                                  , string panelRef
                                  , Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData)
        {
            // Starts loading as soon as the element exists so the button can become ready; if the
            // manager is not initialised or no advert is available, LoadAd only logs an error.
            LoadAd();
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            MacroObjects = new List<HomebrewObjectData>();
            if(elementData.TryGetValue("Type", out var typeObj))
            {
                if(typeObj is string typeStr) {
                    _iconType = typeStr;
                    _iconType = _iconType?.ToLower();
                }
            }
            // The payload is turned into a string before splitting, so a value given as a
            // non-string object is parsed from its ToString form.
            if(elementData.TryGetValue("AdRewardedResponse", out var rewardedPayloadObj)) {
                _adRewardedResponses = PanelResponse.ExtractStr(rewardedPayloadObj.ToString());
            }
            if(elementData.TryGetValue("AdFinishedResponse", out var finishedPayloadObj)) {
                _adFinishedResponses = PanelResponse.ExtractStr(finishedPayloadObj.ToString());
            }
            if(elementData.TryGetValue("AdPlacementName", out var placementObj)) {
                _placementName = placementObj.ToString();
            }
            // Falls back to the placement name, so with no AdRewardedType and AdPlacementName
            // "shop" both metric fields are "shop"; this fallback reads _placementName as set on
            // the line above.
            _rewardedType = elementData.TryGetValue("AdRewardedType", out var adType) ? adType.ToString() : _placementName;
            if(elementData.TryGetValue("AdNoPlay", out var adnpObj)) {
                // A string that is a valid data path is skipped, leaving the default false until
                // the AdNoPlay data event arrives; any other value goes through Convert.ToBoolean,
                // so "true" or 1 work and a string such as "yes" throws FormatException.
                if(!(adnpObj is string adnpStr) || !Homebrew.Core.Utils.ValidDataPath(adnpStr)) {
                    _doNotPlay = Convert.ToBoolean(adnpObj);
                }
            }

            if(elementData.TryGetValue("Enabled", out var enabledObj))
            {
                // Same rule as AdNoPlay, but the default here is true, so a data-path value leaves
                // the button enabled until the Enabled event arrives.
                if(!(enabledObj as string is { } enabledStr) || !Homebrew.Core.Utils.ValidDataPath(enabledStr)) {
                    _enabled = Convert.ToBoolean(elementData["Enabled"]);
                }
            }

            // A data-path type gets a placeholder image so the icon child exists and can be
            // swapped later; otherwise ConvertIconType maps the name, and an unmapped name is used
            // directly as the image path.
            if(Homebrew.Core.Utils.ValidDataPath(_iconType)) {
                _iconPath = "Common/empty";
            } else {
                _iconPath = (AbstractMacroButtonElement.ConvertIconType(_iconType) ?? _iconType);
            }
            
            // build a UI children accordingly
            BuildElements(elementData, _iconPath);

            // now auto-create...
            base.ParseElementData(elementData);
        }

        /// <summary>
        /// Order matters: AddButtonBackground removes Color and ColorGradient, LabelDef removes
        /// Text and TextIconLayoutDef removes IconText, so later steps and base.ParseElementData do
        /// not see them. The icon lookup needs the layout to exist, and ApplyAdState runs last
        /// because it touches the background, icon, spinner and layout.
        /// </summary>
        private void BuildElements(IDictionary<string, object> elementData, string iconPath)
        {
            // build a background 
            _buttonImageBackgroundElement = AddButtonBackground(elementData);

            // non-spinner layout
            _nonSpinnerLayout = AddNonSpinnerLayoutElement(elementData, iconPath);
            
            // spinner if required
            _spinnerElement = AddSpinnerElement(elementData);
            
            // store known elements
            _buttonIconElement = _nonSpinnerLayout.FindChildByElementId<GARRAREXImageElement>(ElementID + "_icon_img");

            // add button response
            AddButtonSelectedListener(OnButton);
            
            // apply state
            ApplyAdState();
        }
        
        private void OnButton()
        {
            if(_doNotPlay) {
                LogService.Log("Ad button pressed, but no AdNoPlay set, not playing ad");
                return;
            }
            // Both sentinels count as having no token; only a real value from the AdJWT event gets
            // past this check.
            if(_adJWT == JwtUnavailable || _adJWT == JwtPending) {
                LogService.Log("Ad button pressed, but no JWT set, cannot play ad");
                return;
            }
            
            // If the manager is not initialised the press does nothing and _adRequested stays
            // false, so no responses follow.
            if(Services.AdvertManager.IsInitialised) {
                LogService.Log(ZString.Format("Ad button playing ad with placement {0} and supplied JWT", _placementName));
                // Set before Play so that any state callback raised during Play is already treated
                // as this button's ad.
                _adRequested = true;
                Services.AdvertManager.Play(_placementName, _adJWT);
            }
        }

        private GARRAREXImageElement AddSpinnerElement(IDictionary<string, object> elementData)
        {
            string scaleSpinner = "1,1,1";
            if (elementData.TryGetValue("SpinnerScale", out var spinnerScale)) {
                scaleSpinner = Convert.ToString(spinnerScale);
            }
            
            // Only SpinnerScale is configurable here, taken as a string such as "1,1,1"; the
            // spinner's ID is ElementID plus "_spinner".
            return SpinnerObject(scaleSpinner, false, ElementID + "_spinner");
        }

        /// <summary>
        /// Builds one horizontal row holding the label, 60% wide by default, and the icon group,
        /// 40% wide by default. LabelWidth and IconLayoutWidth override the two widths separately,
        /// so nothing makes them add up to 100%. Text colour defaults to black and is shared by the
        /// label and the icon text.
        /// </summary>
        private SimpleLayoutElement AddNonSpinnerLayoutElement(IDictionary<string, object> elementData, string iconPath)
        {
            const string LabelWidthDefault = "60%";
            const string IconLayoutWidthDefault = "40%";
            string labelWidth = LabelWidthDefault;
            if (elementData.TryGetValue("LabelWidth", out var labelWidthValue)) {
                labelWidth = labelWidthValue as string;
            }
            string textColour = "#000000";
            if (elementData.TryGetValue("TextColor", out var textColourValue)) {
                textColour = textColourValue as string;
            }
            
            // add the non-spinner layout
            List<Dictionary<string, object>> sublayoutDefs = new() {
                LabelDef(elementData, labelWidth, textColour),
                TextIconLayoutDef(elementData, iconPath, textColour, IconLayoutWidthDefault)
            };
            // Padding of the whole label and icon row, given as a four-part string and passed
            // through unchanged.
            string labelIconPadding = "0,0,0,0";
            if (elementData.TryGetValue("LabelIconPadding", out var paddingObj)) {
                labelIconPadding = paddingObj as string;
            }
            Dictionary<string, object> sublayoutAttributes = new() {
                ["Padding"] = labelIconPadding,
                ["LayoutType"] = LayoutType.Horizontal.ToString()
            };
            return LayoutObject(sublayoutAttributes, sublayoutDefs);
        }
        
        /// <summary>
        /// The background is always the rounded-corner image; only its colour (default "#00ff97")
        /// and gradient (default "std") come from the data.
        /// </summary>
        private GARRAREXImageElement AddButtonBackground(IDictionary<string, object> elementData)
        {
            // this is always a 'button'
            string imageColour = "#00ff97";
            if (elementData.TryGetValue("Color", out var colorObj)) {
                imageColour = colorObj as string;
                // Removing the key changes the caller's dictionary, so this key is gone for every
                // later reader of elementData, including base.ParseElementData.
                elementData.Remove("Color"); // don't want to pass this down to sub-components
            }
            string imageGradient = "std";
            if (elementData.TryGetValue("ColorGradient", out var gradientObj)) {
                imageGradient = gradientObj as string;
                elementData.Remove("ColorGradient"); // don't want to pass this down to sub-components
            }
            return ImageObject("Common/roundcorner_20pt_full", imageColour, imageGradient);
        }
        
        private Dictionary<string, object> LabelDef(IDictionary<string, object> elementData, string labelWidth, string textColour)
        {
            // add the text label (if it exists)
            Dictionary<string, object> labelAttributes = new() {
                ["Width"] = labelWidth,
            };
            if (elementData.TryGetValue("Text", out var textObj)) {
                labelAttributes["Text"] = textObj;
                elementData.Remove("Text"); // don't want to pass this down to sub-components
            }
            // The label always uses TextColor; the button's Color key has already been removed by
            // AddButtonBackground and only tints the background.
            labelAttributes["Color"] = textColour; // always around the text colour
            if (elementData.TryGetValue("FontSize", out var fontSize)) {
                labelAttributes["FontSize"] = fontSize;
            }
            return GARRAREXTextElement.GetDefinition(ElementID, labelAttributes, "label");
        }
        
        /// <summary>
        /// Builds the icon group: an optional text child from IconText with its own font size and
        /// best-fit range, then an image child that is always present. Because the image always
        /// exists, the row keeps its shape even when the icon path is the placeholder.
        /// </summary>
        private Dictionary<string, object> TextIconLayoutDef(IDictionary<string, object> elementData, string iconPath, string textColour, string iconLayoutWidth)
        {
            // add the optional icon text/layout/image
            List<Dictionary<string, object>> iconChildren = new();
            if (elementData.TryGetValue("IconText", out var iconTextObj)) {
                Dictionary<string, object> iconTextAttributes = new() {
                    ["Text"] = Convert.ToString(iconTextObj),
                    ["Color"] = textColour, // use the text colour
                };
                elementData.Remove("IconText"); // don't want to pass this down to sub-components
                if (elementData.TryGetValue("IconFontSize", out var iconSizeObj)) {
                    iconTextAttributes["FontSize"] = iconSizeObj;
                }
                if(elementData.TryGetValue("IconBestFitRange", out var fittingObj)) {
                    iconTextAttributes["BestFitRange"] = fittingObj;
                }
                iconChildren.Add(GARRAREXTextElement.GetDefinition(ElementID, iconTextAttributes, "icon"));
            }
            // then add the icon support (this always exists, even if the path is "empty" so the layout would stay in place)
            string imageWidth = "75";
            // Width and height default to "75" and go through Convert.ToString, so numbers and
            // strings are both accepted.
            if (elementData.TryGetValue("IconWidth", out var widthObj)) {
                imageWidth = Convert.ToString(widthObj);
            }
            string imageHeight = "75";
            if (elementData.TryGetValue("IconHeight", out var heightObj)) {
                imageHeight = Convert.ToString(heightObj);
            }
            // add the texture 
            Dictionary<string, object> iconAttributes = new() {
                ["ImagePath"] = iconPath,
                ["Width"] = imageWidth,
                ["Height"] = imageHeight
            };
            iconChildren.Add(GARRAREXImageElement.GetDefinition(ElementID, iconAttributes, "icon"));
            
            // add the icon layout
            if(elementData.TryGetValue("IconLayoutWidth", out var iconlayoutWidthObj)) {
                // The override replaces the 40% default for the whole icon group, not only the
                // image.
                iconLayoutWidth = iconlayoutWidthObj as string; // can override the total width if you want
            }
            Dictionary<string, object> iconWdicon_layoutAttributes = new() {
                ["Width"] = iconLayoutWidth,
                ["Layout"] = LayoutType.Horizontal + ",10",
                ["Children"] = iconChildren
            };
            return LayoutElement.GetDefinition(ElementID, iconWdicon_layoutAttributes, "icon");
        }

        /// <summary>
        /// The requested state is ANDed with _enabled before the base call, and the alpha then
        /// follows the base's resulting Interactable. For example, with the ad LOADED but Enabled
        /// false, the button is non-interactable and its background, icon and spinner are dimmed to
        /// 0.3. The three image fields must already have been built.
        /// </summary>
        public override void ButtonInteractable(bool active)
        {
            active = active && _enabled;
            LogService.Log(ZString.Format("ButtonInteractable '{0}'", active));
            base.ButtonInteractable(active);
            
            float alpha = Interactable ? 1.0f : 0.3f;
            _buttonImageBackgroundElement.SetAlpha(alpha);
            _buttonIconElement.SetAlpha(alpha);
            _spinnerElement.SetAlpha(alpha);
        }

        /// <summary>
        /// Matches exact upper-case names only; PLACEMENT_NOT_AVAILABLE, REWARD and PAID are not
        /// accepted. An unknown value logs, returns false and leaves the out value at UNLOADED.
        /// </summary>
        private static bool OverrideStateToAdState(string receivedValue, out Advert.eAdState outAdState)
        {
            outAdState = Advert.eAdState.UNLOADED;
            switch (receivedValue) {
                case "UNLOADED":
                    outAdState = Advert.eAdState.UNLOADED;
                    break;
                case "LOADING":
                    outAdState = Advert.eAdState.LOADING;
                    break;
                case "LOADED":
                    outAdState = Advert.eAdState.LOADED;
                    break;
                case "PLAYING":
                    outAdState = Advert.eAdState.PLAYING;
                    break;
                case "FINISHED":
                    outAdState = Advert.eAdState.FINISHED;
                    break;
                case "FAILED":
                    outAdState = Advert.eAdState.FAILED;
                    break;
                case "EXPIRED":
                    outAdState = Advert.eAdState.EXPIRED;
                    break;
                default:
                    LogService.Log(ZString.Format("AdOverrideState '{0}' not supported", receivedValue));
                    return false;
            }
            return true;
        }

	    public override void ResetComponent(object componentObject)
	    {
		    if (Services.AdvertManager.IsInitialised)
		    {
			    // The callback is removed only when the manager is initialised, mirroring the
			    // condition under which PopulateComponent added it.
			    Services.AdvertManager.RemoveObserver(AdvertAction);
		    }			
		    base.ResetComponent(componentObject);
	    }
	    
	    public override object PopulateComponent(object componentObject)
	    {		
		    if (Services.AdvertManager.IsInitialised)
		    {
			    // Removing first means that running PopulateComponent again does not leave the
			    // callback registered twice, as long as the manager's remove drops an existing
			    // entry.
			    Services.AdvertManager.RemoveObserver(AdvertAction);
			    Services.AdvertManager.AddObserver(AdvertAction);
		    }
		    return base.PopulateComponent(componentObject);
	    }
	    
	    // send response to server or to panel
	    private void FireResponse(string[] responses, Dictionary<string, object> payload = null)
	    {
		    // When configured responses exist they run through the panel with the ad_state
		    // payload; without them the payload goes straight to the server using the element's
		    // action and response IDs.
		    if (responses != null)
		    {
			    PanelResponse.ProcessPanelResponse(responses, ActionRef, ResponseID, PanelRef, DataPathIndex, payload);		    
		    }
		    else
		    {
			    Services.LifeClient.NotifyRemote(ActionRef, Utils.CreateNotifyServerPayload(ResponseID, PanelRef, null, payload));
		    }
	    }
	    
	    /// <summary>
	    /// Every callback ends in ApplyAdState, including states that no case handles, so the
	    /// button always reflects the manager's latest state.
	    /// </summary>
	    private void AdvertAction(Advert.eAdState state)
	    {
		    LogService.Log(ZString.Format("AdvertButtonElement::AdvertAction({0})", state));
		    switch (state)
		    {
			    // This runs whether or not this button requested the ad. It sends the rewarded
			    // responses with ad_state set to the enum name, for example "FAILED", and clears
			    // _adRequested so a later FINISHED does nothing.
			    case Advert.eAdState.FAILED:
			    case Advert.eAdState.EXPIRED:
			    case Advert.eAdState.PLACEMENT_NOT_AVAILABLE:
				    _adRequested = false;
				    LogService.Log("Invoking ad error responses");
				    FireResponse(_adRewardedResponses, new Dictionary<string, object>()
				    {
					    ["ad_state"] = state.ToString()
				    });
				    break;
			    case Advert.eAdState.LOADED:
				    // Sent only once per load that this element requested, since the flag is
				    // cleared right away.
				    if (_adLoadRequested)
				    {
					    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoAvailable.Send(_placementName, _rewardedType);
					    _adLoadRequested = false;
				    }
				    break;
			    case Advert.eAdState.PLAYING:
				    if (_adRequested)
				    {
					    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoStarted.Send(_placementName, _rewardedType);
				    }
				    break;
			    // Clearing the JWT makes the ApplyAdState call below take the no-JWT branch, which
			    // disables the button until a new token arrives. _adRequested stays set so the
			    // following FINISHED is still handled.
			    case Advert.eAdState.REWARD:
				    if(_adRequested) {
					    _adJWT = JwtUnavailable;
					    LogService.Log("Invoking ad watched responses");
					    FireResponse(_adRewardedResponses, new Dictionary<string, object>()
					    {
						    ["ad_state"] = "REWARDED"
					    });
					    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoRewarded.Send(_placementName, _rewardedType, 1);
				    }
				    break;
			    // A typical run is: press, PLAYING sends the started metric, REWARD sends
			    // "REWARDED", then FINISHED sends "FINISHED", clears the request and starts a
			    // reload.
			    case Advert.eAdState.FINISHED:
				    if (_adRequested) {
					    LogService.Log("Invoking ad finished responses");
					    FireResponse(_adFinishedResponses, new Dictionary<string, object>()
					    {
						    ["ad_state"] = "FINISHED"
					    });
					    _adRequested = false;
					    if (_autoReload) {
						    LoadAd();
					    }

					    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoFinished.Send(_placementName, _rewardedType);
				    }
				    break;
		    }
		    ApplyAdState();
	    }
	    
	    /// <summary>
	    /// Load() returns a bool that is stored as _adLoadRequested. The else branch logs the same
	    /// error both when the manager is not initialised and when no advert is available.
	    /// </summary>
	    private void LoadAd()
	    {
		    // we need to activate the system only if we want to play any
		    if (Services.AdvertManager.IsInitialised && AdvertManager.IsAdvertAvailable()) {
			    // this could kick in asynchronously and prevent the use of the ad until finished
			    _adLoadRequested = Services.AdvertManager.Load();
		    }
		    else {
			    LogService.LogError("AdvertButtonElement : AdvertManager is not initialised, cannot load ad");
		    }
	    }
	    
	    /// <summary>
	    /// Checks in priority order: no JWT or no placement name disables the button; a pending JWT
	    /// shows the spinner; otherwise the override state or the manager's state picks the look.
	    /// Enabled is applied later, inside ButtonInteractable.
	    /// </summary>
	    private void ApplyAdState()
	    {
		    bool disableButton = true;
		    bool showSpinner = false;
		    if (_adJWT == JwtUnavailable || string.IsNullOrEmpty(_placementName))
		    {
			    // no JWT or Placement Name - addition of element(s) from MacroLists may have occurred
			    // before current game turn (JWT) and DMZ (Placement Name)
			    disableButton = true;
		    }
		    else if (_adJWT == JwtPending)
		    {
			    // we are waiting for a JWT, show a spinner, but button disabled (doesn't matter)
			    disableButton = true;
			    showSpinner = true;
		    }
		    else
		    {
			    var state = _useOverrideState ? _overrideState : Services.AdvertManager.CurrentState;
			    switch (state)
			    {
				    case Advert.eAdState.UNLOADED:
				    case Advert.eAdState.FAILED:
				    case Advert.eAdState.EXPIRED:
				    case Advert.eAdState.PLACEMENT_NOT_AVAILABLE:
					    disableButton = true;
					    showSpinner = false;
					    break;
				    case Advert.eAdState.LOADING:
				    case Advert.eAdState.PLAYING:
					    disableButton = true;
					    showSpinner = true;
					    break;
				    case Advert.eAdState.LOADED:
					    disableButton = false;
					    showSpinner = false;
					    break;
				    case Advert.eAdState.FINISHED:
					    disableButton = true;
					    // After a finished ad the spinner shows only if a reload is coming, that
					    // is, when _autoReload is true.
					    showSpinner = _autoReload;
					    break;
				    case Advert.eAdState.REWARD:
				    case Advert.eAdState.PAID:
				    default:
					    // Returning here leaves the previous interactable and spinner state as
					    // they were and skips AllowNotifyAction.
					    return; // no visual changes for this state
			    }
		    }
 
		    ButtonInteractable(!disableButton);
		    // The spinner and the label-plus-icon row are always shown opposite to each other, so
		    // exactly one of them is visible.
		    _spinnerElement.SetActive(showSpinner);
		    _spinnerElement.SetLoading(showSpinner);
		    _nonSpinnerLayout.SetActive(!showSpinner);
		    AllowNotifyAction(_doNotPlay);
	    }
	    
	    /// <summary>
	    /// Handles the ad-specific attributes and passes every other attribute to the base. Enabled
	    /// and AdNoPlay refresh the view only when their value actually changes. Type swaps the
	    /// icon image without a refresh, and AdRewardedType is stored without a refresh because
	    /// only the metrics read it.
	    /// </summary>
	    protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
	    {
		    switch (attribute)
		    {
			    case "Enabled":
				    // Only a boxed bool true counts, so a string "true" or the number 1 sets
				    // enabled to false.
				    bool enabled = value is true;
				    if (enabled != _enabled)
				    {
					    _enabled = enabled;
					    ApplyAdState();
				    }
				    break;
			    case "Type":
				    if (value is string newIcon)
				    {
					    var iconResultIf = ConvertIconType(newIcon) ?? newIcon;
					    _iconPath = iconResultIf; // this is just a string value of the type we want
					    _buttonIconElement.SetImage(_iconPath);
				    }
				    break;
			    case "AdOverrideState":
				    if (value is string overrideState)
				    {
					    LogService.Log(ZString.Format("AdOverrideState now '{0}'", overrideState));
					    // An unsupported string turns the override off, so the manager's real
					    // state is used again.
					    _useOverrideState = OverrideStateToAdState(overrideState, out _overrideState);
					    ApplyAdState();
				    }
				    break;
			    case "AdJWT":
				    if (value is string newJwt)
				    {
					    LogService.Log("JWT override/value received");
					    // Any string is accepted, including JwtPending, which makes ApplyAdState
					    // show the spinner.
					    _adJWT = newJwt;
					    ApplyAdState();
				    }
				    break;
			    case "AdPlacementName":
				    if (value is string placementName)
				    {
					    LogService.Log(ZString.Format("Placement name received - now '{0}'", placementName));
					    _placementName = placementName;
					    ApplyAdState();
				    }
				    break;
			    case "AdRewardedType":
				    if (value is string rewardedType)
				    {
					    LogService.Log(ZString.Format("Rewarded type received - now '{0}'", rewardedType));
					    _rewardedType = rewardedType;
				    }
				    break;
			    case "AdNoPlay":
				    bool doNotPlay = value is true;
				    if (doNotPlay != _doNotPlay)
				    {
					    _doNotPlay = doNotPlay;
					    ApplyAdState();
				    }
				    break;
			    default:
				    base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
				    break;
		    }			
	    }	    
    }
}

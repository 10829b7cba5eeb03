/*
 * Builds a sidebar drawer button whose icon is downloaded from a URL and whose enabled state can
 * follow a Homebrew panel datapath. It extends the squared button data: the view reads its colour
 * and sprite through overrides, and the cell calls Refresh to push changes to any subscribed view.
 * The icon loads asynchronously. Only a successful load swaps the pending image into the custom
 * image and applies the hex tint. AddAttributeBinding and RemoveAttributeBinding (reached through
 * Destroy) must build the same temporary id so the panel releases the right binding. The static
 * Create overloads are the public way to construct or clone a cell.
 */
using System;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Data.Resources;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Panels;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerCellData_GfwButton : LiveDrawerCellData_SquaredButton
    {
        /// <summary>
        /// Image still loading; it is replaced and its texture disposed if another icon is
        /// requested before it finishes.
        /// </summary>
        private WebPImage _pendingImage;
        /// <summary>
        /// Image currently shown; it owns its texture until the next successful load or Destroy.
        /// </summary>
        private WebPImage _customImage;

        public bool DisableOnTouch;
        public bool RemoveDotOnTouch;

        private string _hexColour;
        private Color _spriteColour;

        /// <summary>
        /// Count shown on the previous dot update, compared against the next count to decide
        /// whether the icon should shake.
        /// </summary>
        private int _prevDotLabelCount;

        private readonly string _keyBinding;
        private readonly string _keyBindingLabel;

        private readonly HomebrewPanelInfo _enabledDatapathPanelInfo;
        private readonly bool _isAlert;
        
        private const string SidebarButtonAttribute = "sidebar_button";
        private const string SidebarAlertAttribute = "sidebar_alert";
        private const string ButtonTempIdSuffix = "_btn";
        private const string AlertTempIdSuffix = "_alert";

        /// <summary>
        /// Normalises to a leading '#' so "ff8800" and "#ff8800" parse alike, forces full opacity,
        /// and falls back to white when parsing fails.
        /// </summary>
        private static Color ParseHexColour(string hexColour)
        {
            if (!hexColour.StartsWith('#')) {
                hexColour = ZString.Concat('#', hexColour);
            }
            if (ColorUtility.TryParseHtmlString(hexColour, out var c)) {
                c.a = 1;
                return c;
            }
            
            return Color.white;
        }

        /// <summary>
        /// The base receives a null sprite ID because this cell draws from the downloaded image,
        /// not the sprite switcher. The tint starts as new Color(), which is transparent black, so
        /// the icon stays invisible until OnIconRequestComplete sets the real colour.
        /// </summary>
        private LiveDrawerCellData_GfwButton(
            string cellID, 
            bool visible, 
            int priority,
            string iconURL, 
            string hexColour,
            bool disableOnTouch, 
            bool removeDotOnTouch,
            string keyBinding, 
            string keyBindingLabel,
            HomebrewPanelInfo enabledDatapathPanelInfo,
            bool isAlert,
            Action<string> onPressedEvent) 
            : base(cellID, null, priority, onPressedEvent)
        {
            m_Visible = visible;
            
            RequestIcon(iconURL);
            _spriteColour = new Color();
            _hexColour = hexColour;

            _prevDotLabelCount = 0;
            DisableOnTouch = disableOnTouch;
            RemoveDotOnTouch = removeDotOnTouch;

            _keyBinding = keyBinding;
            _keyBindingLabel = keyBindingLabel;
            _enabledDatapathPanelInfo = enabledDatapathPanelInfo;
            _isAlert = isAlert;
        }

        /// <summary>
        /// Releases both possible textures and the datapath binding; call this when the cell is
        /// discarded.
        /// </summary>
        public void Destroy()
        {
            _customImage?.DisposeTexture();
            _pendingImage?.DisposeTexture();
            RemoveAttributeBinding();
        }

        /// <summary>
        /// Shows the downloaded sprite; until a load succeeds nothing is set and the miss is only
        /// logged.
        /// </summary>
        public override void UpdateSprite(LiveDrawerCellView_SquaredButton cellView)
        {
            if (_customImage != null) {
                cellView.SetCustomSprite(_customImage.Sprite);
                return;
            }
            
            LogService.Log("LiveDrawer", ZString.Format("CustomImage is null for ButtonID: '{0}'", m_CellID));
        }

        public override Color GetColour() {
            return _spriteColour;
        }

        /// <summary>
        /// A null or empty URL is ignored, so the current icon stays in place.
        /// </summary>
        private void RequestIcon(string iconURL) {
            if (!string.IsNullOrEmpty(iconURL)) {
                _pendingImage?.DisposeTexture();
                _pendingImage = new WebPImage(iconURL);
                _pendingImage.Options.SetColorRangeHint(ImageOptions.ColorRange.REDUCED);
                _pendingImage.LoadImage(OnIconRequestComplete);
            }
        }

        /// <summary>
        /// A failed or textureless result leaves the pending image and the current icon untouched.
        /// On success the hex colour is resolved here, with white when none was given, and Refresh
        /// makes subscribed views redraw with the new sprite and tint.
        /// </summary>
        private void OnIconRequestComplete(bool requestResult, WebPImage image) {
            if (requestResult && image.Texture != null) {
                _customImage?.DisposeTexture();
                _customImage = image;
                _pendingImage = null;

                m_SpriteID = null;
                // Clamp stops the icon's edge pixels from wrapping around to the opposite side.
                image.Texture.wrapMode = TextureWrapMode.Clamp;

                if (_hexColour != null) {
                    _spriteColour = ParseHexColour(_hexColour);
                } else {
                    _spriteColour = Color.white;
                }
                
                Refresh();
            }
        }

        /// <summary>
        /// The base invokes the press callbacks first. DisableOnTouch makes the button single-use
        /// until something re-enables it, for example OnEnabledChange. The dot is cleared only when
        /// both m_DotOn and RemoveDotOnTouch hold, and Refresh runs only when something changed.
        /// </summary>
        public override void OnPressed()
        {
            base.OnPressed();
            
            if (DisableOnTouch) {
                SetInteractable(false);
                if (m_DotOn && RemoveDotOnTouch) {
                    RemoveDot();
                }
                Refresh();
            } else if (m_DotOn && RemoveDotOnTouch) {
                RemoveDot();
                Refresh(); 
            }
        }

        public void SetVisible(bool visible = true) {
            m_Visible = visible;
        }

        public void SetIconImage(string iconURL) {
            RequestIcon(iconURL);
        }

        /// <summary>
        /// Updates the stored tint at once but does not call Refresh, so views pick it up on the
        /// next refresh.
        /// </summary>
        public void SetIconColour(string hexColour) {
            _hexColour = hexColour;
            _spriteColour = ParseHexColour(hexColour);
        }
        
        public void RemoveCallback() {
            OnPressedEvent = null;
        }
        
        public void SetInteractable(bool interactable = true) {
            m_Interactable = interactable;
        }

        public void SetAnimate(bool animate = true) {
            m_Animate = animate;
        }

        /// <summary>
        /// Replaces the count. For example, previous 2 and count 5 gives label "5" with a shake; a
        /// later count of 3 gives label "3" with no shake. The caller must call Refresh to show the
        /// change.
        /// </summary>
        public void SetDotLabel(short count) {
            m_Visible = true;
            m_DotOn = count > 0;
            m_Animate = count > _prevDotLabelCount;
            m_DotLabel = count.ToString();
            m_DotIconOn = false;
            _prevDotLabelCount = count;
        }

        /// <summary>
        /// Adds to the running count and always shakes. For example, previous 2 plus 3 gives label
        /// "5".
        /// </summary>
        public void IncreaseDotLabel(short count) {
            _prevDotLabelCount += count;

            m_Visible = true;
            m_DotOn = true;
            m_Animate = true;
            m_DotLabel = _prevDotLabelCount.ToString();
            m_DotIconOn = false;
        }
        
        /// <summary>
        /// Same rules as SetDotLabel, but shows the dot icon instead of a number.
        /// </summary>
        public void SetDotIcon(short count) {
            m_Visible = true;
            m_DotOn = count > 0;
            m_Animate = count > _prevDotLabelCount;
            m_DotIconOn = true;
            m_DotLabel = null;
            _prevDotLabelCount = count;
        }

        /// <summary>
        /// Resetting the stored count means any later positive count animates again.
        /// </summary>
        public void RemoveDot() {
            m_DotOn = false;
            m_DotIconOn = false;
            m_DotLabel = null;
            _prevDotLabelCount = 0;
        }

        /// <summary>
        /// Does nothing unless the panel info is a valid datapath. A panel that is not loaded is
        /// reported both to the log and remotely, tagged with touchRef. The alert flag selects both
        /// the watched attribute name and the id suffix, so a button and an alert sharing a cell ID
        /// register separately.
        /// </summary>
        public void AddAttributeBinding(string touchRef) {
            // Create attribute binding to listen for enabled datapath changes
            if (_enabledDatapathPanelInfo.IsValid && _enabledDatapathPanelInfo.IsDatapath) {
                var targetPanel = Services.UIManager.HomebrewManager.GetLoadedPanel(_enabledDatapathPanelInfo.PanelRef);
                if (targetPanel == null) {
                    var errorMsg = "Sidebar button failed to find Homebrew panel for attribute binding watch using 'panelRef': " + _enabledDatapathPanelInfo.PanelRef;
                    LogService.LogError(errorMsg);
                    Services.LifeClient.NotifyRemoteNoPos(touchRef, new()
                    {
                        { "error", errorMsg }
                    });
                    return;
                }

                var attributeName = _isAlert ? SidebarAlertAttribute : SidebarButtonAttribute;

                var cleanDataPath = Homebrew.Core.Utils.CleanDataPath(_enabledDatapathPanelInfo.Datapath, null, _enabledDatapathPanelInfo.PanelId);
                var attributeBinding = new AttributeBinding(
                    cleanDataPath, 
                    attributeName,
                    OnEnabledChange,
                    m_CellID);

                // Must match the id built in RemoveAttributeBinding, or the binding is never
                // released.
                var tempId = m_CellID + (_isAlert ? AlertTempIdSuffix : ButtonTempIdSuffix);
                targetPanel.AddTemporaryAttributeBinding(tempId, attributeBinding);
            }
        }

        /// <summary>
        /// Accepts either attribute name, so one handler serves buttons and alerts. Only bool
        /// values that differ from the current interactable state trigger a change and a Refresh.
        /// </summary>
        private void OnEnabledChange(
            DataEvent eventType, 
            string avakinId, 
            string bucketName,
            string attribute,
            string dataPath,
            string contextId, 
            object value) {
            if (attribute == SidebarButtonAttribute || attribute == SidebarAlertAttribute) {
                if (value is bool newValue && m_Interactable != newValue) {
                    SetInteractable(newValue);
                    Refresh();
                }
            }
        }

        private void RemoveAttributeBinding() {
            var pInfo = _enabledDatapathPanelInfo;
            if (pInfo is { IsValid: true, IsDatapath: true }) {
                var targetPanel = Services.UIManager.HomebrewManager.GetLoadedPanel(_enabledDatapathPanelInfo.PanelRef);
                if (targetPanel != null) {
                    var tempId = m_CellID + (_isAlert ? AlertTempIdSuffix : ButtonTempIdSuffix);
                    targetPanel.ReleaseTemporaryAttributeBinding(tempId);
                }
            }
        }

        #region Static Methods

        /// <summary>
        /// Clones an existing cell as a button or an alert. The loaded icon's URL is reused, which
        /// starts a fresh download. When no icon has loaded yet the URL is empty and no request is
        /// made. Selection, lock, visibility and dot state are copied over, then Refresh runs.
        /// </summary>
        public static LiveDrawerCellData_GfwButton Create(LiveDrawerCellData_GfwButton cell, bool isAlert) {
            var imageUrl = cell._customImage != null ? cell._customImage.URL : "";
            
            var buttonCell = Create(cell.m_CellID, cell.m_Visible, cell.Priority, imageUrl, cell.GetColour().ToHexString(), cell.DisableOnTouch, cell.RemoveDotOnTouch, cell._keyBinding, cell._keyBindingLabel, cell._enabledDatapathPanelInfo, isAlert, cell.OnPressedEvent);
            if (buttonCell != null) {
                buttonCell.m_Selected = cell.m_Selected;
                buttonCell.m_Interactable = cell.m_Interactable;
                buttonCell.m_Locked = cell.m_Locked;
                buttonCell.m_Visible = cell.m_Visible;
                buttonCell.m_DotOn = cell.m_DotOn;
                buttonCell.m_DotLabel = cell.m_DotLabel;
                buttonCell.m_DotIconOn = cell.m_DotIconOn;
                buttonCell.Refresh();
            } else {
                LogService.LogError("Failed to create sidebar button cell");
            }

            return buttonCell;
        }

        public static LiveDrawerCellData_GfwButton Create(
            string id, 
            bool visible, 
            int priority,
            string iconUrl, 
            string hexColour,
            bool disableOnTouch, 
            bool removeDotOnTouch,
            string keyBinding, 
            string keyBindingLabel,
            HomebrewPanelInfo homebrewPanelInfo,
            bool isAlert,
            Action<string> onPressedEvent) 
        {
            return new LiveDrawerCellData_GfwButton(
                id,
                visible,
                priority,
                iconUrl, hexColour,
                disableOnTouch,
                removeDotOnTouch,
                keyBinding, keyBindingLabel,
                homebrewPanelInfo,
                isAlert,
                onPressedEvent);
        }

        #endregion
    }
}

/*
 * Runs one data-driven panel. Setup stores its reference, derived IDs, responses and control
 * locks, and Initialize starts a DataMonitor over its elements and fires the on_load listener.
 * ShowPanel and HidePanel toggle the canvas, apply or release the locks, and fire on_open or
 * on_close. Until the panel is initialized, OnEnable keeps its canvas and first child hidden;
 * WaitForImageLoading marks it initialized once pending images finish or a timeout passes.
 * Destruction releases locks, spinners and the back delegate.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Elements;
using Homebrew.Responses;
using GARRAREX;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Homebrew.Components;

namespace Homebrew.Panels
{
    // The global Utils namespace would otherwise be found before Homebrew.Core.Utils.
    using Utils = Homebrew.Core.Utils;

    public class Panel_HomebrewMiniGame : Panel_GameFramework, IHomebrewPanel
    {
        /// <summary>
        /// Action used by OnBack; when empty, the back button closes the panel instead of notifying
        /// the server.
        /// </summary>
        private string _backActionRef = "";        
        /// <summary>
        /// Last non-empty back action, restored when SetBackButtonReference is called with an empty
        /// action.
        /// </summary>
        private string _previousBackActionRef = "";
        
        /// <summary>
        /// When non-empty, OnBack runs this response instead of closing the panel or notifying the
        /// server.
        /// </summary>
        private string _backResponseKey = "";
        
        /// <summary>
        /// First child of the panel, picked up in OnEnable and reactivated by ShowPanel.
        /// </summary>
        private GameObject _panelRoot;

        public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

        public override bool IsUnique
        {
            get
            {
                return false;
            }
        }
        
        public string PanelRef { get; private set; }
        public string PanelID { get; private set; }
        public string BucketName { get; private set; }

        private string PanelDataPath { get; set; }

        public Dictionary<string, List<IPanelResponse>> Responses { get; private set; }

        /// <summary>
        /// Locks set while the panel is shown and released on hide and on destroy, keyed by
        /// PanelID.
        /// </summary>
        private ICollection<string> _controlLocks;
        /// <summary>
        /// Spinner keys this panel pushed, so PopSpinner only pops its own keys and OnDestroy can
        /// pop any that remain.
        /// </summary>
        private HashSet<string> _spinnerKeys;
        /// <summary>
        /// Images still loading; each one removes itself through its OnLoaded callback.
        /// </summary>
        private readonly List<GARRAREXImage> _imageLoadingList = new List<GARRAREXImage>();

        private const string OnBackResponseListenerKey = "on_back";
        private const string OnCloseResponseListenerKey = "on_close";
        private const string OnLoadResponseListenerKey = "on_load";
        private const string OnOpenResponseListenerKey = "on_open"; 
        
        /// <summary>
        /// Set only when a live scene hid a visible panel, so only that panel is shown again
        /// afterwards.
        /// </summary>
        private bool _hiddenForLiveScene = false;
        private Canvas _canvas;
        /// <summary>
        /// Finish callback stored by OnTweenShow and invoked when the animation started by
        /// PlayShowAnimation ends.
        /// </summary>
        private Action _showCallback;
        /// <summary>
        /// Once true, OnEnable no longer hides the canvas and the panel root.
        /// </summary>
        private bool _initialized;
        private DataMonitor _dataMonitor;
        /// <summary>
        /// An AnimationComponent or a GARRAREXKeyframeAnimation selects a custom show animation;
        /// any other value falls back to the base tween.
        /// </summary>
        private object _showHideAnimation;
        public object ShowHideAnimation { set => _showHideAnimation = value; }
        
        public PanelReferences References { get; private set; }
      
        protected override void Awake()
        {
            base.Awake();
            // Subscribes only when Main exists, matching the guarded unsubscribe in OnDestroy.
            if (Services.Ref.Main.Exists)
            {
                Services.Main.OnLiveSceneEnabled += OnLiveSceneEnabled;
            }
            
            GetComponent<RectTransform>().SetAnchor(AnchorPresets.StretchAll);
            _canvas = this.GetComponent<Canvas>();
            // Override sorting lets this canvas use its own sort order instead of the parent
            // canvas's.
            _canvas.overrideSorting = true;
        }

        protected override void OnDestroy()
        {
            if (Services.Ref.Main.Exists)
            {
                Services.Main.OnLiveSceneEnabled -= OnLiveSceneEnabled;
            }
            
            // These calls are null-conditional because teardown can run before Setup or
            // Initialize.
            _dataMonitor?.Destroy();
            
            if (_controlLocks != null)
            {
                Services.UIManager?.ControlLockManager?.UnsetLocks(_controlLocks, PanelID);
            }

            if (_spinnerKeys != null)
            {
                // Pops every spinner this panel still holds so none stays on screen after the
                // panel is gone.
                foreach (var key in _spinnerKeys)
                {
                    Services.UIManager?.PopSpinner(key);
                }

                _spinnerKeys.Clear();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// When the event reports false, a visible panel is hidden and flagged. When it later
        /// reports true, only a flagged panel is shown again, and the flag is cleared.
        /// </summary>
        private void OnLiveSceneEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                if (_hiddenForLiveScene)
                {
                    ShowPanel();
                    _hiddenForLiveScene = false;
                }
            }
            else
            {
                if (IsVisible)
                {
                    HidePanel();
                    _hiddenForLiveScene = true;
                }
            }
        }
        
        public void HidePanel(bool applyLocks = true)
        {
            // Hiding disables only the canvas and leaves the panel root as it is.
            _canvas.enabled = false;

            // Passing applyLocks as false leaves the control locks set.
            if (applyLocks && _controlLocks != null)
            {
                Services.UIManager.ControlLockManager.UnsetLocks(_controlLocks, PanelID);
            }

            // Responses must already be set by Setup or SetResponses; the listener runs only when
            // an on_close entry exists.
            if (Responses.ContainsKey(OnCloseResponseListenerKey))
            {
                PanelResponse.ProcessPanelResponseListener(OnCloseResponseListenerKey, PanelRef);
            }
        }
        
        public void ShowPanel(bool applyLocks = true)
        {
            _canvas.enabled = true;
            
            _canvas.overrideSorting = true;
            
            if (_panelRoot != null)
            {
                _panelRoot.SetActive(true);
            }

            if (applyLocks && _controlLocks != null)
            {
                Services.UIManager.ControlLockManager.SetLocks(_controlLocks, PanelID);
            }
            
            if (Responses.ContainsKey(OnOpenResponseListenerKey))
            {
                PanelResponse.ProcessPanelResponseListener(OnOpenResponseListenerKey, PanelRef);
            }
            
            // Runs after the locks and the on_open listener, so the stored show callback fires
            // only when the animation ends.
            PlayShowAnimation();
        }

        /// <summary>
        /// Returns false only when actionRef is empty and no earlier action exists. Example: after
        /// SetBackButtonReference("a"), a later call with "" restores "a" and re-registers, while
        /// on a fresh panel the same call returns false. A non-empty responseKey is kept, and an
        /// empty one leaves the previous key in place.
        /// </summary>
        public bool SetBackButtonReference(string actionRef, string responseKey = "")
        {
            if (responseKey != "")
            {
                _backResponseKey = responseKey;
            }

            if (!string.IsNullOrEmpty(actionRef))
            {
                _backActionRef = actionRef;
                _previousBackActionRef = _backActionRef;
            }
            else
            {
                if (string.IsNullOrEmpty(_previousBackActionRef))
                {
                    return false;
                }

                _backActionRef = _previousBackActionRef;
            }

            // Deregistering first keeps a single OnBack delegate for this game object.
            if (Services.ApplicationBackHandler.AlreadyRegistered(gameObject))
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            }

            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBack);
            return true;
        }

        public void UpdateBackButtonReference()
        {
            // Registers only when an action is set and no delegate exists yet, so repeated calls
            // do not stack delegates.
            if ((!String.IsNullOrEmpty(_backActionRef)) && (!Services.ApplicationBackHandler.AlreadyRegistered(this.gameObject)))
            {
                Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBack);
            }
        }

        public void DeregisterBackButton()
        {
            // With the action cleared, UpdateBackButtonReference no longer re-registers.
            _backActionRef = "";
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
        }
        
        public void Setup(
            string panelRef, 
            Dictionary<string, List<IPanelResponse>> responses = null,
            ICollection<string> controlLocks = null)
        {
            PanelRef = panelRef;
            // ID, data path and bucket name all come from panelRef. References is created here, so
            // Setup must run before Initialize and before the binding methods.
            PanelID = Utils.FetchPanelID(panelRef);
            PanelDataPath = Utils.PreparePanelDataPath(PanelID);
            name = PanelRef;
            BucketName = Utils.FetchPanelBucketName(panelRef);
            // May be null here; SetResponses can fill it in later.
            Responses = responses;
            _controlLocks = controlLocks;
            References = new PanelReferences(PanelID);
        }

        public void SetResponses(Dictionary<string, List<IPanelResponse>> responses)
        {
            // A null argument leaves the current responses untouched. Otherwise the entries are
            // merged, replacing the lists under keys that already exist.
            if (responses == null)
            {
                return;
            }
            
            Responses ??= new Dictionary<string, List<IPanelResponse>>();
            foreach (var kvp in responses)
            {
                Responses[kvp.Key] = kvp.Value;
            }
        }
        
        public void Initialize()
        {
            // The monitor watches every element in References under this panel's ID and bucket.
            _dataMonitor = new DataMonitor(PanelID, BucketName, References.PanelElements());
            _dataMonitor.Initialise();

            if (Responses.ContainsKey(OnLoadResponseListenerKey))
            {
                PanelResponse.ProcessPanelResponseListener(OnLoadResponseListenerKey, PanelRef);
            }
        }

        public async UniTask WaitForImageLoading(float timeOut = 1f)
        {
            // Cleared during the wait, so the panel counts as uninitialized until loading finishes
            // or times out.
            _initialized = false;
            var currentTimer = 0f;
            // Polls once per frame and adds the frame time each pass. It stops when the list
            // empties or the timer reaches the timeout; with the default of 1, images still
            // pending after about a second are left waiting.
            while (currentTimer < timeOut)
            {
                if (_imageLoadingList.Count <= 0)
                {
                    break;
                }
                await UniTask.Yield();
                currentTimer += Time.deltaTime;
            }

            // Warnings are logged only when the timer ran past the timeout, not when the list
            // emptied first.
            if (currentTimer > timeOut)
            {
                foreach (var img in _imageLoadingList)
                {
                    LogService.LogWarning(ZString.Format("Homebrew failed to load image '{0}' before {1} seconds timeout", img.Uri, timeOut));
                }
            }
            _initialized = true;
        }

        public void AddLoadingImage(GARRAREXImage img)
        {
            // This assignment replaces any OnLoaded handler the image already had.
            img.OnLoaded = FinishLoadingImage;
            _imageLoadingList.Add(img);
        }
        
        private void FinishLoadingImage(GARRAREXImage img)
        {
            _imageLoadingList.Remove(img);
        }
        
        private void OnEnable()
        {
            if (_initialized)
            {
                return;
            }

            // Before initialization, the canvas and the first child are hidden, so the panel stays
            // invisible until ShowPanel runs.
            _canvas.enabled = false;
            if (transform.childCount > 0)
            {
                if (_panelRoot == null)
                {
                    _panelRoot = transform.GetChild(0).gameObject;
                }

                _panelRoot.SetActive(false);
            }
        }

        public void TriggerBackButton()
        {
            OnBack();
        }

        private void OnBack()
        {
            // A response key runs that response; otherwise an empty action closes the panel;
            // otherwise the action is sent to the server. Afterwards the on_back listener runs in
            // every case, if an entry for it exists.
            if (_backResponseKey != "")
            {
                LogService.Log(ZString.Format("Back button response for panel '{0}'", PanelID));
                PanelResponse.ProcessPanelResponse(new []{_backResponseKey}, _backActionRef, "back_btn", PanelRef);
            }
            else if (string.IsNullOrEmpty(_backActionRef))
            {
                UIManager.HomebrewManager.ClosePanel(PanelRef);
            }
            else
            {
                Services.LifeClient.NotifyRemote(_backActionRef, Utils.CreateNotifyServerPayload("back_btn", PanelRef));
            }
            
            if (Responses.ContainsKey(OnBackResponseListenerKey))
            {
                PanelResponse.ProcessPanelResponseListener(OnBackResponseListenerKey, PanelRef);
            }
        }

        /// <summary>
        /// Only stores the callback; PlayShowAnimation plays the animation and invokes it.
        /// </summary>
        protected override void OnTweenShow(Action finishedCallback)
        {
            //Don't inherit from base
            
            _showCallback = finishedCallback;
        }

        private void PlayShowAnimation()
        {
            // Captured locally so the lambdas use the callback that was current when the animation
            // started.
            var cb = _showCallback;
            
            LogService.Log("Homebrew panel show animation playing: " + PanelID);

            switch (_showHideAnimation)
            {
                case AnimationComponent animationComponent:
                    animationComponent.PlayAnimation(() =>
                    {
                        cb.AttemptInvoke();
                        LogService.Log("Homebrew panel show component animation finished: " + PanelID);
                    }, "Show");
                    break;
                case GARRAREXKeyframeAnimation garrarexKeyframeAnimation:
                    garrarexKeyframeAnimation.Play("Show", () =>
                    {
                        LogService.Log("Homebrew panel show keyframe animation finished: " + PanelID);
                        cb.AttemptInvoke();
                    });
                    break;
                default:
                    // Without a recognised animation, the base tween receives the stored callback.
                    base.OnTweenShow(cb);
                    LogService.Log("Homebrew panel show default animation finish: " + PanelID);
                    break;
            }
        }
        
        protected override void OnBeforeDestroy()
        {
            // Removes the back delegate and clears the element references before destruction.
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            References?.Reset();
        }

        public void SetElementsActive(Dictionary<string, bool> activeStates)
        {
            foreach (var kvp in activeStates)
            {
                var setActive = kvp.Value;
                // Only activation plays the "SetActive" keyframe animation, while deactivation
                // just disables the object. Missing elements are skipped but still logged.
                if (setActive)
                {
                    var animation = References.GetElementOfType<GARRAREXKeyframeAnimation>(kvp.Key);
                    if (animation)
                    {
                        animation.Play("SetActive");
                    }
                }

                var obj = References.GetElementOfType<GameObject>(kvp.Key);
                if (obj)
                {
                    obj.SetActive(setActive);
                }
                
                LogService.Log(ZString.Format("Homebrew data binding setting {0} to {1}.", kvp.Key, setActive));
            }
        }
        
        public void ToggleElementsActive(List<string> elements)
        {
            foreach (var item in elements)
            {
                var obj = References.GetElementOfType<GameObject>(item);
                // Flips the current state. A missing object yields false, so it is logged as false
                // and nothing changes.
                var setActive = obj && !obj.activeSelf;

                if (setActive)
                {
                    var animation = References.GetElementOfType<GARRAREXKeyframeAnimation>(item);
                    if (animation)
                    {
                        animation.Play("SetActive");
                    }
                }
                
                if (obj)
                {
                    obj.SetActive(setActive);
                }
                
                LogService.Log(ZString.Format("Homebrew data binding setting {0} to {1}.", item, setActive));
            }
        }

        public void Bind(string elementID, string dataPath)
        {
            // The data path is cleaned with this PanelID before the monitor rebinds the element.
            var processedDataPath = Homebrew.Core.Utils.CleanDataPath(dataPath, null, PanelID);
            _dataMonitor.Rebind(elementID, processedDataPath);
        }
        
        public void BindResponses(string elementID, string[] responses)
        {
            if (responses == null)
            {
                return;
            }

            // Only the first feedback element with a matching ResponseID is rebound; if none
            // matches, an error is logged.
            foreach (var element in References.PanelFeedbackElements())
            {
                if (element.ResponseID == elementID)
                {
                    var cleanResponses = PanelResponse.CleanResponses(responses, PanelDataPath);
                    element.RebindResponses(cleanResponses);
                    return;
                }
            }

            LogService.LogError(ZString.Format("Homebrew unable to bind response for element '{0}' in panel '{1}'", elementID, PanelID));
        }

        public void AddTemporaryAttributeBinding(string tempID, AttributeBinding attributeBinding)
        {
            if (_dataMonitor == null)
            {
                LogService.LogError("Homebrew panel data monitor is not setup for adding temporary attribute binding");
                return;
            }

            // Local bindings are rejected; other data paths go through ReplacePanelDataPath with
            // this PanelID.
            if (attributeBinding.Type == AttributeType.Local)
            {
                LogService.LogError("Homebrew panel cannot add local attribute bindings, requires rebinding.");
                return;
            }

            _dataMonitor.AddTemporaryAttributeBinding(tempID, Utils.ReplacePanelDataPath(attributeBinding.DataPath, PanelID, "add temporary attribute binding"), attributeBinding);
        }
        
        public void AddTemporaryAttributeBindings(string tempID, string dataPathPrefix, List<AttributeBinding> attributeBindings)
        {
            if (_dataMonitor == null)
            {
                LogService.LogError("Homebrew panel data monitor is not setup for adding temporary attribute bindings");
                return;
            }
            
            // The prefix goes through ReplacePanelDataPath, and the whole group is stored under
            // tempID so it can be released later.
            _dataMonitor.AddTemporaryAttributeBindings(tempID, Utils.ReplacePanelDataPath(dataPathPrefix, PanelID, "add temporary attribute bindings"), attributeBindings);
        }

        public void ReleaseTemporaryAttributeBinding(string tempID)
        {
            _dataMonitor.ReleaseTemporaryAttributeBinding(tempID);
        }

        public void ReleaseTemporaryAttributeBindings(List<string> tempIDs)
        {
            foreach (var tempID in tempIDs)
            {
                _dataMonitor.ReleaseTemporaryAttributeBinding(tempID);
            }
        }
        
        public bool ReplaceAttributeBinding(string elementID, string attribute, string dataPath)
        {
            var replaced = false;
            // The first element with a matching ID gets its attribute replaced, and the new
            // binding is handed to the monitor. Returns false when no element matches.
            foreach (var element in References.PanelElements())
            {
                if (element.ElementID == elementID)
                {
                    var newBinding = element.ReplaceAttributeBinding(attribute, dataPath);
                    _dataMonitor.ReplaceAttributeBinding(elementID, newBinding);
                    replaced = true;
                    break;
                }
            }
            
            return replaced;
        }
        
        public void PushSpinner(string key, string text = "")
        {
            _spinnerKeys ??= new HashSet<string>();
            // HashSet.Add returns false for a key already held, so each key pushes at most one
            // spinner however often it is pushed.
            if (_spinnerKeys.Add(key))
            {
                UIManager.PushSpinner(key, text);
            }
        }

        public void PopSpinner(string key)
        {
            // Keys this panel did not push are ignored, which leaves other owners' spinners alone.
            if (_spinnerKeys == null || !_spinnerKeys.Contains(key))
            {
                return;
            }
            
            _spinnerKeys.Remove(key);
            UIManager.PopSpinner(key);
        }
    }
}

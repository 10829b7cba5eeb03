/*
 * Binds one keyboard shortcut from the prompt manager to a UI button. Start fetches the
 * LibraryPrompt for m_PromptType, shows its key text and subscribes to the manager's update,
 * enable and display events. Update then fires the serialized click and trigger events on that
 * key's press. The press must first pass a visibility raycast against the main UI canvas, unless
 * m_WorkWhenHidden is set. It must then win the manager's shared shortcut cooldown. Enable changes
 * toggle the whole GameObject; display changes toggle only m_ButtonObject, so a hidden prompt
 * keeps listening for its key.
 */
using Brivator;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GARRAREX.Utils.Extensions;

namespace UI.Overhaul.Components.ButtonPrompts
{
    public class ButtonPrompt : MonoBehaviour
    {
        /// <summary>
        /// Used both to fetch the LibraryPrompt in Start and to filter OnPromptUpdated, so it must
        /// match an entry the manager knows.
        /// </summary>
        [SerializeField] private PromptManager.PromptType   m_PromptType;

        [SerializeField] private UnityEngine.UI.Button.ButtonClickedEvent m_OnPressed;

        [SerializeField] private EventTrigger.TriggerEvent m_OnTriggered;
        
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text;
        
        /// <summary>
        /// Child toggled by display changes; the component's own GameObject stays active, so Update
        /// keeps running while only the visual is hidden.
        /// </summary>
        [SerializeField] private GameObject m_ButtonObject;
        [SerializeField] private Canvas m_Canvas;

        /// <summary>
        /// When true, a key press fires even if CanBeSeen reports the prompt covered or off-screen.
        /// </summary>
        [SerializeField] private bool m_WorkWhenHidden;

        private LibraryPrompt         m_Prompt;
        private GARRAREX.UI.Panels.Panel                 m_OwningPanel;
        private GraphicRaycaster      m_Raycaster;
        private EventSystem           m_EventSystem;
        private RectTransform         m_ParentRectTransform;
        private const  int            SortOrderOffsetFromParent = 1; 

        private void Start()
        {
            if (!Services.PromptManager.CanUsePrompts())
            {
                gameObject.SetActive(false);
                return;
            }

            // CanBeSeen raycasts against this raycaster, which belongs to the UI manager's canvas
            // rather than m_Canvas.
            m_Raycaster = Services.UIManager.Canvas.GetComponent<GraphicRaycaster>();
            m_EventSystem = EventSystem.current;
            // Requires the prompt to have a parent; CanBeSeen probes the parent's position first.
            m_ParentRectTransform = transform.parent.GetComponent<RectTransform>();
            
            m_OwningPanel = GetMyParentPanel();

            m_Prompt = Services.PromptManager.GetPrompt(m_PromptType);
            DebugAssert.Assert(m_Prompt != null, $"Prompt not found for type: {m_PromptType}");

            // Disabling the object here also stops Update, which would otherwise read the missing
            // prompt's key every frame.
            if (m_Prompt == null)
            {
                gameObject.SetActive(false);
                return;
            }
            
            m_Text.text = Services.PromptManager.GetKeyDisplayText( m_Prompt.Key );
            
            // These three subscriptions are undone in OnDestroy.
            Services.PromptManager.OnPromptUpdated += OnPromptUpdated;
            Services.PromptManager.OnPromptsEnableChanged += OnPromptEnableChanged;
            Services.PromptManager.OnDisplayPromptsChanged += OnDisplayPromptsChanged;
            
            // The events only report later changes, so the current enable and display states are
            // applied once by hand.
            OnPromptEnableChanged( Services.PromptManager.Enabled );
            OnDisplayPromptsChanged( Services.PromptManager.Showing );
        }

        private void OnDestroy()
        {
            // Skips unsubscribing when the manager no longer exists.
            if( Services.Ref.PromptManager.Exists && Services.PromptManager.CanUsePrompts() )
            {
                Services.PromptManager.OnDisplayPromptsChanged -= OnDisplayPromptsChanged;
                Services.PromptManager.OnPromptsEnableChanged -= OnPromptEnableChanged;
                Services.PromptManager.OnPromptUpdated -= OnPromptUpdated;    
            }
        }

        private void Update()
        {
            // Input.GetKeyDown is true only on the frame the key goes down, so holding the key
            // fires once.
            if (Services.PromptManager.CanUsePrompts() && Input.GetKeyDown(m_Prompt.Key))
            {
                if (m_WorkWhenHidden || CanBeSeen())
                {
                    // ShortcutCanBeUsed starts the shared cooldown when it returns true. It is
                    // checked after visibility, so hidden prompts do not consume the cooldown, but
                    // before ProcessingActions.
                    if (Services.PromptManager.ShortcutCanBeUsed() && !Services.GameStateManager.ProcessingActions)
                    {
                        m_OnPressed.AttemptInvoke();
                        // The trigger event receives a fresh BaseEventData built on the current
                        // EventSystem.
                        m_OnTriggered?.Invoke(new BaseEventData(EventSystem.current));
                    }
                }
            }
        }

        private void OnPromptUpdated(PromptManager.PromptType promptType)
        {
            if (promptType == m_PromptType)
            {
                m_Text.text = Services.PromptManager.GetKeyDisplayText( m_Prompt.Key );    
            }
        }

        private void OnPromptEnableChanged(bool enabled)
        {
            if (Services.PromptManager.CanUsePrompts())
            {
                // Deactivating the GameObject also stops Update, so a disabled prompt ignores its
                // key.
                gameObject.SetActive(enabled);
            }
        }
        
        private void OnDisplayPromptsChanged(bool display)
        {
            if (Services.PromptManager.CanUsePrompts())
            {
                // Both flags are required: for example, Show(true) while
                // LifeSettings.ButtonPromptsOn is false still hides the button.
                m_ButtonObject.SetActive(display && LifeSettings.ButtonPromptsOn);
            }
        }

        public void Show(bool show)
        {
            OnDisplayPromptsChanged(show);
        }

        /// <summary>
        /// Walks from this transform up to the root and returns the first Panel found, including
        /// one on this object; returns null when no ancestor has one.
        /// </summary>
        private GARRAREX.UI.Panels.Panel GetMyParentPanel()
        {
            for (var tranXForm = this.transform ; tranXForm != null; tranXForm = tranXForm.parent)
            {
                var result = tranXForm.gameObject.GetComponent<GARRAREX.UI.Panels.Panel>();
                if( result != null )
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Samples two screen points, the parent's position and then this object's position. The
        /// prompt counts as visible when the first raycast hit at either point is the expected
        /// object.
        /// </summary>
        private bool CanBeSeen()
        {
            if (!Services.PromptManager.CanUsePrompts())
            {
                return false;
            }
            
            PointerEventData pointerEventData = new PointerEventData(m_EventSystem);
            // Converts the parent's world position to screen space through the UI camera so it can
            // be fed to the raycaster as a pointer position.
            pointerEventData.position = RectTransformUtility.WorldToScreenPoint(Services.UIManager.UICamera, (m_ParentRectTransform.position));
            
            var result = new System.Collections.Generic.List<RaycastResult>();
            m_Raycaster.Raycast(pointerEventData, result);
            if (result.Count > 0)
            {
                // Only the first hit is checked; any other graphic reported ahead of the parent
                // makes this probe fail.
                if (result[0].gameObject == m_ParentRectTransform.gameObject)
                {
                    return true;
                }
            }
            
            
            // The second probe also accepts a hit on this object itself, which covers prompts
            // whose parent centre is obscured.
            pointerEventData.position = RectTransformUtility.WorldToScreenPoint(Services.UIManager.UICamera, transform.position);

            result.Clear();
            m_Raycaster.Raycast(pointerEventData, result);
            if (result.Count > 0)
            {
                if (result[0].gameObject == gameObject || 
                    result[0].gameObject == m_ParentRectTransform.gameObject)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

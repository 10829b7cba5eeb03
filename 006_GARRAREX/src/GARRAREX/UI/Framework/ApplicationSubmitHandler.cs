using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GARRAREX.UI.Panels;

namespace GARRAREX.UI.Framework
{
    /// <summary>
    /// Central handler for the keyboard "Confirm" (Enter) key.
    /// Dispatches Submit presses to the foremost interactable panel via <see cref="Panel.HandleSubmitPress"/>.
    /// </summary>
    public sealed class ApplicationSubmitHandler : IOnUpdateListener
    {
        #region Properties

        Panels.Panel SubmitPanel { get; set; } = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the handler against the per-frame update loop.
        /// </summary>
        public ApplicationSubmitHandler() => Services.MonoBehaviourEvents.SubscribeToUpdateLoop(this);

        /// <summary>
        /// Unsubscribes the handler from the per-frame update loop.
        /// </summary>
        ~ApplicationSubmitHandler()
        {
            // A finalizer runs at an unspecified time, possibly after the events service is gone,
            // so it checks that the service still exists before unsubscribing.
            if(Services.Ref.MonoBehaviourEvents.Exists)
                Services.MonoBehaviourEvents.UnsubscribeFromUpdateLoop(this);
        }

        #endregion

        #region Methods

        void IOnUpdateListener.OnUpdate()
        {
            // Enter Down records the foreground interactable panel; Enter Up
            // re-resolves and fires only if the same panel is still foreground.
            if(Input.GetKeyDown(UnityEngine.KeyCode.Return))
                HandleSubmitPressed();

            if(Input.GetKeyUp(UnityEngine.KeyCode.Return))
                HandleSubmitReleased();
        }

        void HandleSubmitPressed() => SubmitPanel = FindSubmitPanel();

        void HandleSubmitReleased()
        {
            // Down-then-up symmetry: ignore Up if there was no matching Down (e.g. focus stolen between frames).
            if(SubmitPanel == null)
                return;

            Panels.Panel panel = FindSubmitPanel();

            if(panel == null)
            {
                // Cleared so that a later key up with no new key down is ignored.
                SubmitPanel = null;
                return;
            }

            // The panel recorded on key down must still be the one found on key up. If another
            // panel came to the front in between, the release is dropped and nothing is submitted.
            if(SubmitPanel == panel)
                panel.HandleSubmitPress();

            SubmitPanel = null;
        }

        static Panels.Panel FindSubmitPanel()
        {
            // Sort visible panels by OrderIDX; the walk below goes from the topmost down.
            List<Panels.Panel> panels = Services.UIManager.Panels.FindAll(p => p.isActiveAndEnabled && p.IsVisible)
                                                                 .OrderBy(p => p.OrderIDX)
                                                                 .ToList();

            // Topmost-with-button: walk front→back, submit at the first panel that
            // is interactable AND has a submit button.
            // Descending walk with IsFullScreen early-stop: never hand Submit to a background panel.
            for (int i = panels.Count; i > 0; i--)
            {
                Panels.Panel panel = panels[i - 1];
                if (panel.Interactable && panel.HasSubmitButton())
                    return panel;

                // A full-screen panel hides everything below it, so the search stops here rather
                // than reaching a lower panel that has a submit button.
                if (panel.IsFullScreen)
                    break;
            }

            return null;
        }

        #endregion
    }
}

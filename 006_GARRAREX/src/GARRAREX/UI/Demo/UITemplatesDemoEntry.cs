/*
 * Pushes the UI templates demo game state when this object starts.
 */
using UnityEngine;

namespace GARRAREX.UI.Demo
{
    public class UITemplatesDemoEntry : MonoBehaviour
    {
        void Start()
        {
            Services.GameStateManager.Push<State_UITemplatesDemo>();
        }
        
    }
}

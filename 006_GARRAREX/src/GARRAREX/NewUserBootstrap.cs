/*
 * On its first frame, pushes the new-user state onto the game state manager, passing it the
 * serialized frontend scene and highlight system.
 */
using UnityEngine;

namespace GARRAREX
{
    public class NewUserBootstrap : MonoBehaviour
    {
        [SerializeField] private FrontendScene m_FrontEndScene;
        [SerializeField] private InteractionHighlightSystem m_HighlightSystem;

        // Start is called before the first frame update
        private void Start()
        {
            Services.GameStateManager.Push<State_NewUser>(new State_NewUser.Data(m_FrontEndScene, m_HighlightSystem));
        }
    }
}

/*
 * A demo panel that pops itself when closed, shown by a game state that pushes it on entry and
 * does nothing on exit.
 */
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Demo
{
    public class Panel_UITemplatesDemo : Panel
    {
        public void OnCloseButtonPress()
        {
            Services.UIManager.Pop<Panel_UITemplatesDemo>();
        }
    }

    public class State_UITemplatesDemo : GameState
    {
        protected override void OnEnter()
        {
            Services.UIManager.Push<Panel_UITemplatesDemo>();
        }

        protected override void OnExit()
        {
        }
    }
}

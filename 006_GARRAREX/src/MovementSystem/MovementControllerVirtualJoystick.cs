/*
 * Feeds the mover from an on-screen joystick. Init asks the UI manager for a joystick handler and
 * subscribes to Movement's bypass event. The sticks are read from handler slots 0 and 1. OnDestroy
 * unsubscribes, and removes the joystick only while the UI manager still exists.
 */
using UnityEngine;
using GARRAREX;


namespace MovementSystem
{
    public class MovementControllerVirtualJoystick : MovementController
    {
        private VirtualJoystickHandler m_VirtualJoystickHandler;


        public override void Init()
        {
            m_VirtualJoystickHandler = Services.UIManager.AddVirtualJoystick();
            DebugAssert.Assert( m_VirtualJoystickHandler != null, "VirtualJoystickHandler setup failed" );

            // The handler stays subscribed until OnDestroy removes it. Each bypass notification
            // then shows or hides the joystick.
            Movement.MovementBypassedCallback += ShowVStickCallback;
        }


        private void OnDestroy()
        {
            Movement.MovementBypassedCallback -= ShowVStickCallback;

            // The removal is skipped when the UI manager is already gone.
            if( Services.Ref.UIManager.Exists )
            {
                Services.UIManager.RemoveVirtualJoystick();
            }
        }


        public override Vector3 GetStickLeft()
        {
            return m_VirtualJoystickHandler.GetStick( 0 );
        }


        public override Vector3 GetStickRight()
        {
            return m_VirtualJoystickHandler.GetStick( 1 );
        }


        protected override void SendUsage( )
        {
            Services.LifeClient.AddSceneNavigationMethod( "joystick" );
        }


        // Make virtual joystick visible or not, it will still work even if hidden
        private void ShowVStickCallback( bool bypassed )
        {
            if( Services.Ref.UIManager.Exists )
            {
                // A bypassed movement hides the joystick, and any other value shows it.
                Services.UIManager.UseVirtualJoystick( !bypassed );
            }
        }
    }
}

/*
 * Reads a gamepad. The sticks come from Devices.DeviceController with 0.2 passed as the second
 * argument. Walking is the default unless Run is held, and Strafe is held to strafe.
 */
using UnityEngine;
using GARRAREX;


namespace MovementSystem
{
    public sealed class MovementControllerXBox : MovementController
    {
        public override Vector3 GetStickLeft() => Devices.DeviceController.GetStick( 0, 0.2f );


        public override Vector3 GetStickRight() => Devices.DeviceController.GetStick( 1, 0.2f );


        public override bool GetWalk() => !( Input.GetButton( "Run" ) );


        public override bool GetStrafe() => Input.GetButton( "Strafe" );


        protected override void SendUsage( )
        {
            Services.LifeClient.AddSceneNavigationMethod( "gamepad" );
        }
    }
}

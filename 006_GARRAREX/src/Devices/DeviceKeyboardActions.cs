/*
 * Keyboard actions for moving and turning the player, and for rotating, pitching and zooming the
 * camera.
 */
using UnityEngine;

namespace Devices
{
    public enum DeviceKeyboardActions
    {
        PlayerRotateLeft,PlayerRotateRight,PlayerForwards,PlayerBackwards,PlayerStrafeLeft,PlayerStrafeRight,PlayerRun,CameraRotateLeft
        ,CameraRotateRight,CameraPitchUp,CameraPitchDown,CameraZoomIn,CameraZoomOut
    }
}

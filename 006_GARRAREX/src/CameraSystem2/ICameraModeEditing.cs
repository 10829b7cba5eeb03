/*
 * Contract for an editing camera: rooms are entered and left by index, with object focus, touch
 * panning, enable and toggle, reset and teardown.
 */
using UnityEngine;

namespace CameraSystem2
{
    public interface ICameraModeEditing
    {
        void EnterRoom(int roomIndex);
        void LeaveRoom(int roomIndex);
        void LookAtObject(GameObject go);
        void Pan(Vector2 touchPos);
        void Destroy();
        bool IsEnabled();
        void SetEnabled(bool enabled);
        void OnToggled();
        void ResetMode();
    }
}

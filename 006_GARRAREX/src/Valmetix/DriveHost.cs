using UnityEngine;

namespace Valmetix
{
    // Drives Drive's animation and its OnGUI drawing.
    public sealed class DriveHost : MonoBehaviour
    {
        private void LateUpdate()
        {
            Drive.Animate(Time.deltaTime);
        }

        private void OnGUI()
        {
            Drive.Draw();
        }
    }
}

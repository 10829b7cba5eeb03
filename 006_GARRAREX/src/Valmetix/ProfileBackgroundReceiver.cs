using UnityEngine;
using UnityEngine.Scripting;

namespace Valmetix
{
    // Hands the picked path to the profile background.
    public class ProfileBackgroundReceiver : MonoBehaviour
    {
        [Preserve]
        public void OnPicked(string path)
        {
            ProfileBackground.OnAndroidPicked(path);
        }
    }
}

using UnityEngine;
using UnityEngine.Scripting;

namespace EvleNo
{
    // Receives the Android picker's result and hands it to ProfilePicture.
    public sealed class ProfilePictureReceiver : MonoBehaviour
    {
        [Preserve]
        public void OnPicked(string path) => ProfilePicture.OnAndroidPicked(path);
    }
}

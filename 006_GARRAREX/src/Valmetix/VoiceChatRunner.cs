using UnityEngine;

namespace Valmetix
{
    /// <summary>
    /// Drives the voice chat every frame and releases talking when the app pauses or loses focus.
    /// </summary>
    public sealed class VoiceChatRunner : MonoBehaviour
    {
        private void Update()
        {
            VoiceChat.Tick();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                VoiceChat.ReleaseTalk();
            }
        }

        private void OnApplicationFocus(bool focused)
        {
            if (!focused)
            {
                VoiceChat.ReleaseTalk();
            }
        }
    }
}

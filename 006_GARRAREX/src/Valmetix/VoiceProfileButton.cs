/*
 * Per-user mute toggle. Toggle flips the mute state of UserId through VoiceChat, then ShowLabel
 * reads that state back so the label names the opposite action.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace Valmetix
{
    /// <summary>
    /// Per-user mute toggle on another player's profile.
    /// </summary>
    public sealed class VoiceProfileButton : MonoBehaviour
    {
        public string UserId;
        public GARRAREXTextMeshProUGUI Label;

        public void Toggle()
        {
            VoiceChat.ToggleMute(UserId);
            ShowLabel();
        }

        public void ShowLabel()
        {
            if (Label == null) return;
            // Nothing is shown when Label is unassigned.
            Label.LocalisationKey = VoiceChat.IsMuted(UserId) ? "voice_unmute" : "voice_mute";
        }
    }
}

/*
 * Audio settings page that maps each toggle cell to a LifeSettings flag, echoes the new value back
 * into its cell and keeps linked toggles consistent. CellCallback routes by cell key, and the
 * On...Change handlers write the setting, call the AudioManager for SFX and ambient sound, and
 * then cascade. Music and streamed music switch each other on and off, and SFX and the new-message
 * alert do the same. Each cascade stops after one step, because the follow-up call only recurses
 * on the opposite value.
 */
using EvleNo;
using GARRAREX.UI.Settings;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageState_Audio : PageState_Scroller
    {
        protected override bool CheckCellVisibility(string cellKey)
        {
            // Every audio cell is shown, whatever its key.
            return true;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // Opens the NUX for the Audio_Settings progression step every time the page is
            // entered, after the base setup has run.
            Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Audio_Settings);
        }

        /// <summary>
        /// Keys not listed here are ignored. The Valmetix toggles only record the wanted state and have
        /// no linked settings.
        /// </summary>
        protected override void CellCallback(string cellKey, bool value)
        {
            switch (cellKey)
            {
                case "Settings_Music":
                    OnMusicChange(value);
                    break;
                case "Settings_SFX":
                    OnSFXChange(value);
                    break;
                case "Settings_Ambient":
                    OnAmbientChange(value);
                    break;
                case "Settings_NewChatMessage":
                    OnMuteNewMessageChange(value);
                    break;
                case "Valmetix_VoiceChat":
                // These toggles echo the value into their own cell here, since no handler method
                // exists for them.
                Valmetix.VoiceChat.SetWanted(value);
                    UpdateScrollerCellValue("Valmetix_VoiceChat", value);
                    break;
                case "Settings_StreamingMusic":
                    OnStreamingMusicChange(value);
                    break;
                case "Valmetix_Radio":
                    Valmetix.Radio.SetWanted(value);
                    UpdateScrollerCellValue("Valmetix_Radio", value);
                    break;
                case "Valmetix_TvAudio":
                    Valmetix.TvAudio.SetWanted(value);
                    UpdateScrollerCellValue("Valmetix_TvAudio", value);
                    break;
            }
        }

        void OnMusicChange(bool val)
        {
            // Music only stores the flag and updates its cell; unlike SFX and ambient it makes no
            // AudioManager call here.
            LifeSettings.Music = val;
            UpdateScrollerCellValue("Settings_Music", val);

            // Turning off music is the equivalent of turning off streamed music.
            if (LifeSettings.Music == false)
            {
                // Trace: music off with streaming on calls this with false, which clears
                // StreamingContent; that value is false, so it does not call back into
                // OnMusicChange, and both end off.
                OnStreamingMusicChange(false);
            }
        }

        void OnSFXChange(bool val)
        {
            LifeSettings.SFX = val;
            // The AudioManager applies the change at once, not only in the stored setting.
            Services.AudioManager.SetSFX(val);
            UpdateScrollerCellValue("Settings_SFX", val);

            // Turning off SFX also turns off the new message alert.
            if (val == false && LifeSettings.NewChat)
            {
                // NewChat is cleared directly rather than through OnMuteNewMessageChange, so there
                // is no round trip back into this method; the cell gets val, which is false here.
                LifeSettings.NewChat = false;
                UpdateScrollerCellValue("Settings_NewChatMessage", val);
            }
        }

        void OnAmbientChange(bool val)
        {
            LifeSettings.Ambient = val;
            Services.AudioManager.SetAmbient(val);
            UpdateScrollerCellValue("Settings_Ambient", val);
        }

        void OnMuteNewMessageChange(bool val)
        {
            LifeSettings.NewChat = val;
            UpdateScrollerCellValue("Settings_NewChatMessage", val);

            // Turning on New Message alert is the equivalent of turning on SFX.
            if (val && !LifeSettings.SFX)
            {
                // OnSFXChange(true) skips its own NewChat branch because val is true, so the
                // cascade stops there.
                OnSFXChange(true);
            }
            
        }

        void OnStreamingMusicChange(bool val)
        {
            LifeSettings.StreamingContent = val;
            UpdateScrollerCellValue("Settings_StreamingMusic", val);

            // Turning on streaming music is the equivalent of turning on music.
            if (LifeSettings.StreamingContent)
            {
                // Trace: streaming on with music off calls OnMusicChange(true), which sets Music
                // and returns without calling back, since its cascade only runs on false.
                OnMusicChange(true);
            }
        }
    }
}

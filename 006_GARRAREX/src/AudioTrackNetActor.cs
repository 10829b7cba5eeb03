/*
 * Connects network actions named "start", "stop" and "change_track" to the shared music player,
 * which is fetched from the audio manager during initialisation. If an "audio_loaded" reference is
 * supplied, it also posts back whether a player was found and how many tracks that player holds.
 * Start and change-track requests crossfade to the requested track when music is already playing,
 * and otherwise start that track. Stop requests only act while music is playing. Destroying the
 * component silences the player at once.
 */
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using GARRAREX.Utils.Extensions;

#nullable enable
[NetActorComponent("audio_track", 1)]
public class AudioTrackNetActor : NetActorComponent
{
    private const string ACTION_START = "start";
    private const string ACTION_STOP = "stop";
    private const string ACTION_CHANGE_TRACK = "change_track";

    private const string ENTRY_TRACK_ID = "track";
    private const string ENTRY_LOOP = "loop";
    private const string ENTRY_FADE_IN = "fadeIn";
    private const string ENTRY_STOP_INSTANT = "instant";
    private const string MSG_NO_MUSIC_PLAYER = "cannot call action, no music player found";

    private IAudioTrackListMusicPlayer m_MusicPlayer;
    private string m_AudioLoadedEventRef;

    protected override System.Collections.IEnumerator Initialize(
        Dictionary<string, object> lJsonData,
        ExecutionContext context)
    {
        m_MusicPlayer = GARRAREX.Services.AudioManager.GetAudioTrackListMusicPlayer();

        // When "audio_loaded" is absent, the reference falls back to null, and no report is
        // queued.
        lJsonData.GetValidEntry<string>("audio_loaded", out m_AudioLoadedEventRef, null);
        if (!m_AudioLoadedEventRef.IsNullOrWhiteSpace())
        {
            yield return null;

            var lifeAction = new LifeAction
            {
                m_Action = "nop", //LifeAction did not allow null values for the action
                m_Ref = m_AudioLoadedEventRef,
                m_Params = new Dictionary<string, object>
                {
                    { "loaded", m_MusicPlayer != null },
                    { "tracks_count", m_MusicPlayer != null ? m_MusicPlayer.GetTotalTracks() : 0 }
                }
            };

            GARRAREX.Services.LifeClient.PostQueueAction(new LifeAction[] { lifeAction });
        }
    }

    private void OnDestroy()
    {
        m_MusicPlayer?.StopMusicInstant();
    }

    /// <summary>
    /// Every action processor checks this first, because the player lookup in Initialize can yield
    /// null.
    /// </summary>
    private bool CheckMusicPlayer()
    {
        if (m_MusicPlayer == null)
        {
            GARRAREX.LogService.LogError(MSG_NO_MUSIC_PLAYER);
            return false;
        }

        return true;
    }

    private void StartMusic(LifeAction action)
    {
        // Absent entries default to track 0, no looping and fading in.
        action.m_Params.GetValidEntry<int>(ENTRY_TRACK_ID, out int trackId, 0);
        action.m_Params.GetValidEntry<bool>(ENTRY_LOOP, out bool loop, false);
        action.m_Params.GetValidEntry<bool>(ENTRY_FADE_IN, out bool fadeIn, true);

        // While music is playing, loop and fadeIn are ignored. FadeToTrack crossfades over half a
        // second and does nothing if the requested track is already the current one.
        if (m_MusicPlayer.IsPlaying())
        {
            m_MusicPlayer.FadeToTrack((uint)trackId);
        }
        else
        {
            m_MusicPlayer.StartMusic((uint)trackId, loop, fadeIn);
        }
    }

    [NetActionProcessor(ACTION_START)]
    private System.Collections.IEnumerator StartMusicAction(ExecutionContext context, LifeAction action)
    {
        if (CheckMusicPlayer())
        {
            StartMusic(action);
        }

        yield break;
    }

    [NetActionProcessor(ACTION_STOP)]
    private System.Collections.IEnumerator StopMusic(ExecutionContext context, LifeAction action)
    {
        if (CheckMusicPlayer() && m_MusicPlayer.IsPlaying())
        {
            action.m_Params.GetValidEntry<bool>(ENTRY_STOP_INSTANT, out bool refuse, false);

            // True snaps the master volume to its minimum and stops the source straight away.
            // False fades the master volume down over two seconds, and the state machine stops the
            // source once the volume drops below -80 dB.
            if (refuse)
            {
                m_MusicPlayer.StopMusicInstant();
            }
            else
            {
                m_MusicPlayer.StopMusic();
            }
        }

        yield break;
    }

    [NetActionProcessor(ACTION_CHANGE_TRACK)]
    private System.Collections.IEnumerator ChangeTrack(ExecutionContext context, LifeAction action)
    {
        if (CheckMusicPlayer())
        {
            // Changing track while stopped behaves exactly like a start action, so the loop and
            // fadeIn entries are honoured here as well.
            if (!m_MusicPlayer.IsPlaying())
            {
                StartMusic(action);
                yield break;
            }

            action.m_Params.GetValidEntry<int>(ENTRY_TRACK_ID, out int trackId, 0);
            m_MusicPlayer.FadeToTrack((uint)trackId);
        }

        yield break;
    }
}

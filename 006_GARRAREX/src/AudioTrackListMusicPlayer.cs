using System;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using static CameraSystem2.CameraMaths;

/// <summary>
/// Plays tracks on two AudioSources, each routed to its own mixer bus, so one can fade out while
/// the other fades in. A separate master fader on the Music_Multitrack bus sits on top of both for
/// the overall fade-in and fade-out.
/// </summary>
public class AudioTrackListMusicPlayer : MonoBehaviour, IAudioTrackListMusicPlayer
{
    private const float FADE_IN_TIME = 0.5f;
    private const float FADE_OUT_TIME = 2f;
    private const float CROSS_FADE_TIME = 0.5f;

    #region Variables
    public enum eMusicState
    {
        Unintialised,
        SetUp,
        Starting,
        Playing,
        Stopping,
        Stopped,
        ReadyToPurge
    }

    private static AudioManager.AudioType[] m_busMapping = {
        AudioManager.AudioType.Music_Track_01,
        AudioManager.AudioType.Music_Track_02
    };
    /// <summary>
    /// Index i here, in m_busMapping and in m_fadersArray belongs to the same track slot, so all
    /// three must keep the same length. The XOR-based swap assumes exactly two slots.
    /// </summary>
    private AudioSource[] m_audioSourcesArray = new AudioSource[2];

    //by having a fader for each track to crossfade with, We leave the option open for
    //separate fade out and in tracks; during a cross fade
    //(see UpdateAndForwardTrackVolumes), we use an equal power equation to properly tween.
    private SmoothFloat[] m_fadersArray = 
    {
        new SmoothFloat(AudioManager.MIN_DB, AudioManager.MIN_DB, FADE_IN_TIME),
        new SmoothFloat(AudioManager.MIN_DB, AudioManager.MIN_DB, FADE_IN_TIME)
    };
    //this is unfortunate but the audio volume is the only totally safe way to tween music
    //any whole game volume changes and all the while volumes can change outside of our control (code, built in unity fades etc)
    //so, this fader is used as a universal volume control for each track be it in play or out over all the effects of all other DB changes
    private SmoothFloat m_masterVolumedBFader = new SmoothFloat(AudioManager.MIN_DB, AudioManager.MIN_DB, 1f);

    private List<AudioClip> m_trackList = new List<AudioClip>();
    private uint m_numberOfTracks;
    private eMusicState m_state;
    private bool m_finalised = false;

    private bool m_loop;

    private bool m_doingCrossFade;
    private uint m_playingAudioSourceIndex;
    private uint m_currentTrack;
    private uint m_trackQueued = INVALID_TRACK;
    private float m_currentTransitionTime;
    private float m_transitionTime;

    private bool m_purgeWhenFinished;

    public event Action<uint> OnMusicTrackPlayed;
    public event Action<uint> OnMusicTrackStopped;
    public event Action<uint> OnMusicTrackFadeFinished;
    public event Action OnMusicAllTracksStopped;

    /// <summary>
    /// Marks that no track is queued, so track number 0xffffffff can never be queued.
    /// </summary>
    private const uint INVALID_TRACK = 0xffffffff;
    #endregion//Variables

    #region Initialisation and MonoBehaviours
    /// <summary>
    /// InitialiseMusicPlayer runs before the sources exist. It only touches the faders and mixer
    /// buses, leaving every bus at MIN_DB and the state at SetUp.
    /// </summary>
    private void Start()
    {
        OnMusicTrackPlayed += OnMusicTrackPlayedCallback;
        OnMusicTrackStopped += OnMusicTrackStoppedCallback;
        OnMusicTrackFadeFinished += OnMusicTrackFadeFinishedCallback;
        OnMusicAllTracksStopped += OnMusicAllTracksStoppedCallback;

        m_finalised = false;

        InitialiseMusicPlayer();

        AudioManager audioManager = GARRAREX.Services.AudioManager;

        //set up audio source
        for (uint i = 0; i < m_audioSourcesArray.Length; ++i)
        {
            m_audioSourcesArray[i] = this.gameObject.AddComponent<AudioSource>();
            AudioSource audioSource = m_audioSourcesArray[i];
            // The source itself stays at 0 dB. All fading is done on the mixer buses instead.
            audioSource.volume = AudioManager.dBToGain(0f);
            audioSource.loop = false;
            audioSource.clip = null;
            audioSource.playOnAwake = false;

            audioManager.SetAudioMixerOnAudioSource(audioSource, m_busMapping[i]);
        }
    }

    /// <summary>
    /// FlushAllTracks repeats StopMusicInstant, which then does nothing because the state is no
    /// longer Playing or Stopping.
    /// </summary>
    private void OnDestroy()
    {
        StopMusicInstant();
        FlushAllTracks();

        OnMusicTrackPlayed -= OnMusicTrackPlayedCallback;
        OnMusicTrackStopped -= OnMusicTrackStoppedCallback;
        OnMusicTrackFadeFinished -= OnMusicTrackFadeFinishedCallback;
        OnMusicAllTracksStopped -= OnMusicAllTracksStoppedCallback;
    }

    /// <summary>
    /// Nothing is driven in Unintialised or SetUp, so the player stays idle until StartMusic puts
    /// it in Playing.
    /// </summary>
    private void LateUpdate()
    {
        if (m_state != eMusicState.Unintialised && m_state != eMusicState.SetUp)
        {
            UpdateState();
            UpdateAndForwardTrackVolumes(Time.deltaTime);
        }
    }

    /// <summary>
    /// Duplicates are skipped, so a track number is the clip's position in insertion order.
    /// </summary>
    public void AddTrack(AudioClip track)
    {
        if (!m_trackList.Contains(track))
        {
            m_trackList.Add(track);
            m_numberOfTracks = (uint)m_trackList.Count;
        }
    }

    public void Finalise()
    {
        m_finalised = true;
    }

    public bool IsFinalised()
    {
        return m_finalised;
    }

    /// <summary>
    /// Leaves the state Unintialised. Tracks must be added again before StartMusic, which indexes
    /// m_trackList.
    /// </summary>
    public void FlushAllTracks()
    {
        //make absolutely sure there are no clips in use
        StopMusicInstant();

        //now flush and reinitialise the player to defaults
        m_trackList.Clear();
        m_numberOfTracks = 0;
        m_finalised = false;
        m_state = eMusicState.Unintialised;
    }

    public uint GetTotalTracks()
    {
        return m_numberOfTracks;
    }

    public bool IsPlaying()
    {
        return m_state == eMusicState.Playing;
    }

    public bool IsStopped()
    {
        // SetUp counts as stopped because Stopped moves to SetUp on the next update.
        return m_state == eMusicState.Stopped || m_state == eMusicState.SetUp;
    }

    public bool IsStopping()
    {
        return m_state == eMusicState.Stopping;
    }

    /// <summary>
    /// trackNumber must index the track list. With fadeIn the master fader rises from MIN_DB to 0
    /// dB over 0.5 s; otherwise it jumps straight to 0 dB.
    /// </summary>
    public void StartMusic(uint trackNumber, bool loop, bool fadeIn)
    {
        if (fadeIn)
        {
            m_masterVolumedBFader.SetTime(FADE_IN_TIME);
            m_masterVolumedBFader.SetCurrent(AudioManager.MIN_DB);
            m_masterVolumedBFader.SetTarget(0f);
        }
        else
        {
            m_masterVolumedBFader.Snap(0f);
        }

        m_loop = loop;
        SetStartingTrack(trackNumber);
    }

    /// <summary>
    /// Only a playing player fades. The master goes to MIN_DB over 2 s, and the Stopping state
    /// stops the source once the master is below -80 dB.
    /// </summary>
    public void StopMusic()
    {
        if (m_state == eMusicState.Playing)
        {
            m_masterVolumedBFader.SetTime(FADE_OUT_TIME);
            m_masterVolumedBFader.SetTarget(AudioManager.MIN_DB);
            m_state = eMusicState.Stopping;
        }
    }

    public void StopMusicInstant()
    {
        if (m_state == eMusicState.Playing || m_state == eMusicState.Stopping)
        {
            //kill any cross fade
            m_doingCrossFade = false;
            m_trackQueued = INVALID_TRACK;

            //set mixer and faders to minimum volumes
            m_masterVolumedBFader.Snap(AudioManager.MIN_DB);

            //move to the 'stopping' state and run the state machine again
            //the state machine will notice that all volumes are at min, and call Stop on the relevant audio source
            m_state = eMusicState.Stopping;

            // The first pass takes Stopping to Stopped once the snapped master is below -80 dB.
            // The second takes Stopped to SetUp or ReadyToPurge and raises
            // OnMusicAllTracksStopped. The single 60 Hz step then pushes the reset volumes to the
            // mixer.
            UpdateState();
            UpdateState();
            UpdateAndForwardTrackVolumes(1.0f / 60.0f);
        }
    }

    /// <summary>
    /// StopMusic only acts while Playing. The flag makes Stopped go to ReadyToPurge instead of
    /// reinitialising.
    /// </summary>
    public void SignalStopAndPurge()
    {
        StopMusic();

        m_purgeWhenFinished = true;
    }

    /// <summary>
    /// Puts the player back to SetUp with silent buses. It does not resume playback.
    /// </summary>
    public void CancelPurge()
    {
        m_purgeWhenFinished = false;
        InitialiseMusicPlayer();
    }

    /// <summary>
    /// Resets the faders, mixer buses and flags, but neither stops the sources nor clears the track
    /// list.
    /// </summary>
    private AudioTrackListMusicPlayer InitialiseMusicPlayer()
    {
        AudioManager audioManager = GARRAREX.Services.AudioManager;

        uint fadeIndex = 0;
        foreach (SmoothFloat fader in m_fadersArray)
        {
            fader.Snap(AudioManager.MIN_DB);

            // Fader i drives bus i.
            audioManager.SetVolumedB(m_busMapping[fadeIndex++], fader.GetCurrent(), true);
        }

        m_masterVolumedBFader.Snap(AudioManager.MIN_DB);
        m_trackQueued = INVALID_TRACK;

        m_state = eMusicState.SetUp;

        m_loop = false;

        m_doingCrossFade = false;
        m_playingAudioSourceIndex = 0;
        m_currentTrack = 0;
        m_currentTransitionTime = 0f;
        m_transitionTime = 0f;

        m_purgeWhenFinished = false;

        return this;
    }
    #endregion//Initialisation

    #region Music Control Methods

    /// <summary>
    /// Only acts while playing and for a track other than m_currentTrack, which already names the
    /// incoming track during a cross-fade. A request during a cross-fade only replaces the single
    /// queued track, so the latest request wins.
    /// </summary>
    public void FadeToTrack(uint trackNumber)
    {
        if (m_state == eMusicState.Playing && trackNumber != m_currentTrack)
        {
            if (m_doingCrossFade)
            {
                m_trackQueued = trackNumber;
            }
            else
            {
                SetFadeUpTrack(trackNumber);
                m_doingCrossFade = true;
                m_currentTransitionTime = m_transitionTime = CROSS_FADE_TIME;
            }
        }
    }

    /// <summary>
    /// Always uses source 0 at 0 dB, so any audible fade-in comes from the master fader. The other
    /// source is left as it is.
    /// </summary>
    private void SetStartingTrack(uint trackNumber)
    {
        uint playSourceIndex = 0;
        AudioSource audioSource = m_audioSourcesArray[playSourceIndex];

        audioSource.clip = m_trackList[(int)trackNumber];

        m_fadersArray[playSourceIndex].Snap(0);
        audioSource.loop = m_loop;
        audioSource.Play();

        m_currentTrack = trackNumber;
        m_playingAudioSourceIndex = playSourceIndex;

        //now we've started, begin fading to normal (0db)
        m_state = eMusicState.Playing;
        OnMusicTrackPlayed.AttemptInvoke<uint>(m_currentTrack);
    }

    private void SetFadeUpTrack(uint trackNumber)
    {
        // XOR with 1 picks the idle source: 0 gives 1, and 1 gives 0.
        uint fadeSourceIndex = m_playingAudioSourceIndex ^ 0x1;
        AudioSource audioSource = m_audioSourcesArray[fadeSourceIndex];

        audioSource.clip = m_trackList[(int)trackNumber];

        // Starts silent; the cross-fade curve raises it.
        m_fadersArray[fadeSourceIndex].Snap(AudioManager.MIN_DB);
        audioSource.loop = m_loop;
        audioSource.Play();

        // m_currentTrack moves to the incoming track now, while m_playingAudioSourceIndex changes
        // only when the fade ends.
        m_currentTrack = trackNumber;
        OnMusicTrackPlayed.AttemptInvoke<uint>(m_currentTrack);
    }
    #endregion //Music Control Method

    #region State Machines
    private void UpdateAndForwardTrackVolumes(float dt)
    {
        AudioManager audioManager = GARRAREX.Services.AudioManager;

        if (m_doingCrossFade)
        {
            // Runs from 0 to 1 as the countdown falls from 0.5 s to 0. With 0.125 s left it is 1 -
            // 0.125/0.5 = 0.75, so the outgoing bus takes the equal-power level for 0.25 and the
            // incoming bus the level for 0.75.
            float transitionAmp = 1f - m_currentTransitionTime/m_transitionTime;
            float dbPlayGain = AudioManager.dBEqualPowerInterpolate(1f - transitionAmp);
            float dbFadeGain = AudioManager.dBEqualPowerInterpolate(transitionAmp);

            //by doing this through db, no hols are needed to clamp to the min - it will be very cheap
            uint playIndex = m_playingAudioSourceIndex;
            SmoothFloat playFader = m_fadersArray[playIndex];
            // Snap comes before Update, so the fader's own smoothing time plays no part and the
            // curve alone sets the level.
            playFader.Snap(dbPlayGain);
            playFader.Update(dt);
            
            audioManager.SetVolumedB(m_busMapping[playIndex], playFader.GetCurrent(), true);

            uint fadeIndex = m_playingAudioSourceIndex ^ 0x1;
            SmoothFloat fadeFader = m_fadersArray[fadeIndex];
            fadeFader.Snap(dbFadeGain);
            fadeFader.Update(dt);

            audioManager.SetVolumedB(m_busMapping[fadeIndex], fadeFader.GetCurrent(), true);

            //We also need to know when the fade has ended
            if (Mathf.Approximately(playFader.GetCurrent(), AudioManager.MIN_DB))
            {
                //make sure the playing index is set, handle any track queued etc
                m_playingAudioSourceIndex = fadeIndex;
                if (m_trackQueued != INVALID_TRACK)
                {
                    // The queued track fades in straight away against the new playing source, with
                    // a full 0.5 s countdown.
                    SetFadeUpTrack(m_trackQueued);
                    m_trackQueued = INVALID_TRACK;
                    m_currentTransitionTime = m_transitionTime = CROSS_FADE_TIME;
                }
                else
                {
                    m_doingCrossFade = false;
                }

                OnMusicTrackFadeFinished.AttemptInvoke<uint>(m_currentTrack);
            }

            //this just needs to reach zero, and then clamp at zero
            m_currentTransitionTime = Mathf.Max(0 ,m_currentTransitionTime - dt);
        }
        else //regular One Shot, may be fading in, may be fading out
        {
            //update any fading volumes in our queued audio sources
            int mappingIndex = 0;
            // Outside a cross-fade the faders hold the levels they were snapped to, and the mixer
            // buses are rewritten every frame.
            foreach (SmoothFloat fader in m_fadersArray)
            {
                fader.Update(dt);

                //the fader returns the dB value for where it should be, but we still use that as the control
                //for the mixer value, as this can be overridden, we shouldn't think of it as read only
                audioManager.SetVolumedB(m_busMapping[mappingIndex++], fader.GetCurrent(), true);
            }
        }

        //regardless of cross fading or normal playback, there is a master volume which is always applied
        m_masterVolumedBFader.Update(dt);

        // Applied every frame after the track buses, on top of them.
        audioManager.SetVolumedB(AudioManager.AudioType.Music_Multitrack, m_masterVolumedBFader.GetCurrent(), true);
    }

    private void UpdateState()
    {
        switch (m_state)
        {
            case eMusicState.Unintialised:
            case eMusicState.SetUp:
                //sit in suspended idle
                if (m_purgeWhenFinished)
                {
                    m_state = eMusicState.ReadyToPurge;
                }
                break;
            case eMusicState.Playing:
                //playing fine, nothing to do until we are told by either the fade or loop component
                //to start fading, or a played one-shot it will play until stopped by some external command
                //or the track ends and it moves into Stopped and then INIT
                if (!m_audioSourcesArray[m_playingAudioSourceIndex].isPlaying)
                {
                    m_state = eMusicState.Stopped;
                    OnMusicTrackStopped.AttemptInvoke<uint>(m_currentTrack);
                }
                break;
            case eMusicState.Stopping:
                //we can stop either by changes in volume over time or not, either way we must wait till the volume reaches the bottom
                if (Mathf.Approximately(m_masterVolumedBFader.GetTarget(), AudioManager.MIN_DB) && m_masterVolumedBFader.GetCurrent() < -80.0f)
                {
                    m_audioSourcesArray[m_playingAudioSourceIndex].Stop();

                    m_state = eMusicState.Stopped;
                    OnMusicTrackStopped.AttemptInvoke<uint>(m_currentTrack);
                }
                break;
            // This state is transient: the next pass always leaves it, so OnMusicAllTracksStopped
            // fires once per stop.
            case eMusicState.Stopped:
                if (m_purgeWhenFinished)
                {
                    m_state = eMusicState.ReadyToPurge;
                }
                else
                {
                    InitialiseMusicPlayer();
                }

                OnMusicAllTracksStopped.AttemptInvoke();
                break;
            case eMusicState.Starting:
            // ReadyToPurge stays until CancelPurge or FlushAllTracks resets the state.
            case eMusicState.ReadyToPurge:
                break;
        }
    }
    #endregion // State Machines

    #region Callbacks
    private void OnMusicTrackPlayedCallback(uint trackNumber)
    {
        GARRAREX.LogService.Log(ZString.Format("[AudioTrackListMusicPlayer] - OnMusicTrackPlayedCallback track: {0}", trackNumber));
    }

    private void OnMusicTrackStoppedCallback(uint trackNumber)
    {
        GARRAREX.LogService.Log(ZString.Format("[AudioTrackListMusicPlayer] - OnMusicTrackStoppedCallback track: {0}", trackNumber));
    }

    private void OnMusicTrackFadeFinishedCallback(uint trackNumber)
    {
        GARRAREX.LogService.Log(ZString.Format("[AudioTrackListMusicPlayer] - OnMusicTrackFadeFinishedCallback track: {0}", trackNumber));
    }

    private void OnMusicAllTracksStoppedCallback()
    {
        GARRAREX.LogService.Log("[AudioTrackListMusicPlayer] - OnMusicAllTracksStoppedCallback");
    }
    #endregion
}

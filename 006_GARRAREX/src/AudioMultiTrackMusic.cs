using System.Collections.Generic;
using CameraSystem2;
using GARRAREX.Utils.Extensions;
using UnityEngine;

// Wraps up the concept of a piece of music split over multiple tracks that play simultaneously.
// The tracks can be mixed independently and can be faded between exclusive banks of tracks.
public class AudioMultiTrackMusic : MonoBehaviour
{
    /// <summary>
    /// Loop track i is routed to bus m_busMapping[i]. Setup and the per-frame volume update both
    /// index this array by track number, so at most four loop clips can be set up.
    /// </summary>
    private static AudioManager.AudioType[] m_busMapping = { AudioManager.AudioType.Music_Track_01,
                                                             AudioManager.AudioType.Music_Track_02, 
                                                             AudioManager.AudioType.Music_Track_03, 
                                                             AudioManager.AudioType.Music_Track_04 };

    /// <summary>
    /// Advanced once per frame by UpdatePlayingState. With an intro the path is SetUp, Starting,
    /// PlayingStart, PlayingLoops; without one it is SetUp, PlayingLoops. Stopping leads to
    /// PlayingStop only when there is an end clip, then to Stopped. From Stopped it returns to
    /// SetUp, or goes to ReadyToPurge once a purge has been signalled.
    /// </summary>
    public enum eMultiTrackMusicState
    {
        UnInitialised,
        SetUp,
        Starting,
        PlayingStart,
        PlayingLoops,
        RestartingLoops,
        Stopping,
        PlayingStop,
        Stopped,
        ReadyToPurge,
        endEnum
    }

    private eMultiTrackMusicState m_state;
    private string m_id;               // the dictionary id in the audio manager

    private uint m_bpm;                    // beats per minute, set up to zero if don't know
    private uint m_timeSignatureNumerator;  // beats per bar, 4 for 4/4 time
    private uint m_timeSignitureDenominator; // note value per beat, 4 for 4/4 time

    private List<AudioClip> m_setupStartClips;
    private List<AudioClip> m_setUpLoopClips;
    private List<AudioClip> m_setupEndClips;

    /// <summary>
    /// Lead time in seconds added to dspTime when scheduling, so a source has time to load before
    /// it has to sound.
    /// </summary>
    private const double PRE_LOAD_SAFE_TIME = 0.1f;
    /// <summary>
    /// Seconds the loops keep running while the master fades out, when bars are known and there is
    /// no end clip.
    /// </summary>
    private const float FADE_OUT_IF_NO_ENDING = 4f; // seconds
    private const float CROSSFADE_DURATION = 1f;

    private uint m_setupLoopTrackLockedOn; // from setup
    private int m_setupStartingTrack;

    // the start clip
    private double m_startDuration;
    private AudioSource m_startSource;

    // the end clip
    private double m_endDuration;
    private AudioSource m_endSource;

    // the loop tracks
    private int m_numberOfTracks;
    private double m_loopTrackDuration;
    private List<AudioSource> m_loopTrackClipsSources;  // gameobjects' audio sources, 1 track per source
    /// <summary>
    /// Bit n set means loop track n is held at 0 dB through crossfades instead of being faded out.
    /// For example, tracks 0 and 2 locked gives 0b101, which is 5.
    /// </summary>
    private uint m_loopTrackLockedOn;                   // do they fade or mute

    private bool m_supportsBars;
    private double m_barDuration;

    // track playing state
    private CameraMaths.SmoothFloat m_masterVolumedBFader;
    private List<CameraMaths.SmoothFloat> m_loopVolumedBFaders;
    /// <summary>
    /// Master level that ResetMultiMusic restores. Every StartMultiMusic call overwrites it.
    /// </summary>
    private float m_setupMasterVolumedB = AudioManager.dBToGain(0);
    private bool m_doingCrossFade;
    private int m_currentPlayingTrack;
    private int m_lastPlayingTrack; // may need to adjust volume of this track on last transition update depending on time elapsed and transition type
    /// <summary>
    /// Counts down from m_transitionTime to 0 while a crossfade runs.
    /// </summary>
    private float m_currentTransitionTime;
    private float m_transitionTime;

    private bool m_purgeWhenFinished;

    /// <summary>
    /// Set when a stop arrives while the loops wait to restart on a bar line. The stop is replayed
    /// once they restart.
    /// </summary>
    private bool m_stopAfterTracksRestart;
    private int m_stopAfterTracksRestartTrackNumber;

    private void Awake()
    {
        // -96 dB is treated as silence throughout, so the master starts silent.
        m_masterVolumedBFader = new CameraMaths.SmoothFloat(-96f, -96f, 0.5f);
    }

    private void Start()
    {}

    /// <summary>
    /// Nothing runs until a SetUpMultiMusic overload has created the sources and faders that these
    /// calls use.
    /// </summary>
    private void Update()
    {
        if(m_state != eMultiTrackMusicState.UnInitialised)
        {
            UpdatePlayingState();
            if(GetIsPlaying())
            {
                float dt = Time.deltaTime;
                UpdateAndForwardTrackVolumes(dt);
            }
        }
    }

    public eMultiTrackMusicState GetState()
    {
        return m_state;
    }

    // AudioMultiTrackSetup component setup
    public void SetUpMultiMusic(AudioMultiTrackSetup setup)
    {
        SetUpMultiMusic(setup.m_id, 
                        setup.m_bpm, 
                        setup.m_timeSignatureNumerator,
                        setup.m_timeSignitureDenominator,
                        setup.m_startClips,
                        setup.m_loopClips,
                        setup.m_endClips,
                        setup.m_lockedTracks);
    }

    // if you happen to know the bpm of the start clips, supply them now so that the looping tracks can start in tats
    public void SetUpMultiMusic(string id, uint bpm, uint timeSignatureNumerator, uint timeSignatureDenominator, List<AudioClip> startClips,
                                List<AudioClip> loopTrackClips, List<AudioClip> endClips, List<int> lockedOnLoopTracks)
    {
        // Each entry in lockedOnLoopTracks sets that track's bit. The result is copied to
        // m_setupLoopTrackLockedOn so that ResetMultiMusic restores it.
        m_setupStartClips = startClips;
        m_setUpLoopClips = loopTrackClips;
        m_setupEndClips = endClips;
        // This must run before the locks are applied, because it zeroes both lock masks.
        SetUpMultiMusic(id, bpm, timeSignatureNumerator, timeSignatureDenominator);
        m_loopTrackLockedOn = 0;
        if(lockedOnLoopTracks != null)
        {
            foreach(int track in lockedOnLoopTracks)
            {
                SetTrackLockedOn(track, true);
            }
        }
        m_setupLoopTrackLockedOn = m_loopTrackLockedOn;
    }

    /// <summary>
    /// Same as the overload above, but with no tracks locked on.
    /// </summary>
    public void SetUpMultiMusic(string id, uint bpm, uint timeSignatureNumerator, uint timeSignatureDenominator, List<AudioClip> startClips, 
                                List<AudioClip> loopTrackClips, List<AudioClip> endClips)
    {
        m_setupStartClips = startClips;
        m_setUpLoopClips = loopTrackClips;
        m_setupEndClips = endClips;
        SetUpMultiMusic(id, bpm, timeSignatureNumerator, timeSignatureDenominator);
    }

    /// <summary>
    /// Adds new AudioSources to this GameObject on every call: one for the first intro clip, one
    /// for the first end clip, and one per loop clip.
    /// </summary>
    private void SetUpMultiMusic(string id, uint bpm, uint timeSignatureNumerator, uint timeSignatureDenominator)
    {
        AudioManager audioManager = GARRAREX.Services.AudioManager;

        m_id = id;

        // has the data and sample location to set out the song correctly
        if(bpm != 0)
        {
            m_bpm = bpm;
            m_timeSignatureNumerator = timeSignatureNumerator;
            m_timeSignitureDenominator = timeSignatureDenominator;

            m_barDuration = AudioManager.GetBarLength(bpm, m_timeSignatureNumerator, m_timeSignitureDenominator);
            m_supportsBars = true;
        }
        else 
        { 
            m_supportsBars = false;
        }

        if(!m_setupStartClips.IsNullOrEmpty())
        {
            m_startSource = gameObject.AddComponent<AudioSource>();
            m_startSource.volume = AudioManager.dBToGain(0);
            m_startSource.loop = false;
            m_startSource.clip = m_setupStartClips[0];
            m_startSource.playOnAwake = false;
            audioManager.SetAudioMixerOnAudioSource(m_startSource, AudioManager.AudioType.Music_Multitrack);

            m_startDuration = AudioManager.GetClipDuration(m_setupStartClips[0]);
        }

        // m_setUpLoopClips must not be null. An empty list gives no loop tracks.
        m_numberOfTracks = m_setUpLoopClips.Count;
        m_loopVolumedBFaders = new List<CameraMaths.SmoothFloat>(m_numberOfTracks);
        for(int i = 0; i < m_numberOfTracks; ++i)
        {
            m_loopVolumedBFaders.Add(new CameraMaths.SmoothFloat(-96, -96, 0.5f));
        }
        m_loopTrackClipsSources = new List<AudioSource>(m_numberOfTracks);

        int track = 0;
        foreach(AudioClip trackClip in m_setUpLoopClips)
        {
            AudioSource loopTrack = gameObject.AddComponent<AudioSource>();
            loopTrack.volume = AudioManager.dBToGain(0);
            loopTrack.loop = true;
            loopTrack.clip = m_setUpLoopClips[track];
            loopTrack.playOnAwake = false;
            audioManager.SetAudioMixerOnAudioSource(loopTrack, m_busMapping[track]);
            m_loopTrackClipsSources.Add(loopTrack);

            // only if needed, just in the case that one of the loop tracks has artifacts that are out of sync or length is off reasonably, but shouldnt be
            // as the loops are edited
            if(track == 0)
            {
                m_loopTrackDuration = AudioManager.GetClipDuration(trackClip);
            }

            ++track;
        }

        if(!m_setupEndClips.IsNullOrEmpty())
        {
            m_endSource = gameObject.AddComponent<AudioSource>();
            m_endSource.volume = AudioManager.dBToGain(0);
            m_endSource.loop = false;
            m_endSource.clip = m_setupEndClips[0];
            m_endSource.playOnAwake = false;
            audioManager.SetAudioMixerOnAudioSource(m_endSource, AudioManager.AudioType.Music_Multitrack);

            m_endDuration = AudioManager.GetClipDuration(m_setupEndClips[0]);
        }

        // Both lock masks are cleared here. The overload that takes locked tracks sets them again
        // afterwards.
        m_setupLoopTrackLockedOn = m_loopTrackLockedOn = 0;

        m_state = eMultiTrackMusicState.SetUp;
    }

    /// <summary>
    /// States move on from what the sources report, so each change is seen no earlier than the
    /// frame after it happens.
    /// </summary>
    private void UpdatePlayingState()
    {
        switch (m_state)
        {
            case eMultiTrackMusicState.UnInitialised:
            case eMultiTrackMusicState.SetUp:
            {
                if(m_purgeWhenFinished)
                {
                    m_state = eMultiTrackMusicState.ReadyToPurge;
                }
                break;
            }
            case eMultiTrackMusicState.Starting:
            {
                // Waiting for the scheduled intro to report playing keeps PlayingStart from
                // reading the not-yet-started intro as already finished.
                if(m_startSource.isPlaying)
                {
                    m_state = eMultiTrackMusicState.PlayingStart;
                }
                break;
            }
            case eMultiTrackMusicState.PlayingStart:
            {
                if(!m_startSource.isPlaying)
                {
                    m_state = eMultiTrackMusicState.PlayingLoops;
                }
                break;
            }
            case eMultiTrackMusicState.RestartingLoops:
            {
                // Stays true until any loop source is still playing. The loops restart only once
                // every one has reached its scheduled end, which keeps them in step.
                bool allTracksFinished = true;
                foreach(AudioSource track in m_loopTrackClipsSources)
                {
                    if(!allTracksFinished)
                    {
                        break; // this is a bit weird but should be ok provided the initial state is true, I prefer this over setting up a break label
                    }
                    if(track.isPlaying)
                    {
                        allTracksFinished = false;
                    }
                }

                if(allTracksFinished)
                {
                    foreach(AudioSource track in m_loopTrackClipsSources)
                    {
                        track.Play();
                    }
                    m_state = eMultiTrackMusicState.PlayingLoops;
                    // A stop requested during the restart is applied now that the loops run again,
                    // using the track that was given with it.
                    if(m_stopAfterTracksRestart)
                    {
                        StopMultiMusic(m_stopAfterTracksRestartTrackNumber);
                        m_stopAfterTracksRestart = false;
                        m_stopAfterTracksRestartTrackNumber = 0;
                    }
                }
                break;
            }
            case eMultiTrackMusicState.Stopping:
            {
                if(m_endSource != null)
                {
                    if(m_endSource.isPlaying)
                    {
                        m_state = eMultiTrackMusicState.PlayingStop;
                    }
                }
                else
                {
                    if(Mathf.Approximately(m_masterVolumedBFader.GetTarget(), -96f)) // we do now have a track to play with a target of 0 dB so -96 must only be the target for fading to dB silence
                    {
                        // -80 dB is used as the threshold so the state change does not depend on
                        // the fader landing exactly on -96.
                        if(m_masterVolumedBFader.GetCurrent() < -80f) // silence has been reached
                        {
                            m_state = eMultiTrackMusicState.Stopped;
                        }
                    }
                }
                break;
            }
            case eMultiTrackMusicState.PlayingStop:
            {
                if(!m_endSource.isPlaying)
                {
                    m_state = eMultiTrackMusicState.Stopped;
                }
                break;
            }
            case eMultiTrackMusicState.Stopped:
            {
                if(m_purgeWhenFinished)
                {
                    m_state = eMultiTrackMusicState.ReadyToPurge;
                }
                else
                {
                    // With no purge pending, the object rewinds to SetUp and can be started again.
                    ResetMultiMusic();
                }
                break;
            }
            default:
            {
                break; 
            }
        }
    }

    /// <summary>
    /// Restores the first intro and end clips, the setup lock mask and the master level. Loop
    /// faders are left as they are; StartMultiMusic sets them again.
    /// </summary>
    private void ResetMultiMusic()
    {
        if(m_startSource)
        {
            m_startSource.clip = m_setupStartClips[0];
        }
        if(m_endSource)
        {
            m_endSource.clip = m_setupEndClips[0];
        }

        m_stopAfterTracksRestart = false;
        m_stopAfterTracksRestartTrackNumber = 0;
        
        m_masterVolumedBFader.Snap(m_setupMasterVolumedB);
        m_loopTrackLockedOn = m_setupLoopTrackLockedOn;

        m_state = eMultiTrackMusicState.SetUp;
    }

    /// <summary>
    /// Starts on track 0.
    /// </summary>
    public void StartMultiMusic(float masterVolumedB)
    {
        StartMultiMusic(masterVolumedB, 0);
    }

    /// <summary>
    /// Loop tracks are scheduled to begin where the intro ends. With no intro they begin after the
    /// preload lead time and fade in from -96 dB.
    /// </summary>
    public void StartMultiMusic(float masterVolumedB, int track)
    {
        // this audio can not be started again
        if(m_state == eMultiTrackMusicState.ReadyToPurge)
        {
            return;
        }

        double audioNow = AudioSettings.dspTime;
        double loopNow = audioNow + PRE_LOAD_SAFE_TIME;
        // For example, with a 3 s intro the loops are scheduled 3 s after the intro's start at loopNow.
        double loopStartEnd = (m_startSource != null) ? loopNow + m_startDuration : loopNow;

        bool noStartClip = false;
        if(m_startSource)
        {
            // use this to set up any intro clips for further tracks, currently using setup, requires extra setup though
            if(track != 0 && track < m_setupStartClips.Count)
            {
                m_startSource.clip = m_setupStartClips[track];
            }

            m_startSource.volume = AudioManager.dBToGain(0);
            m_startSource.PlayScheduled(loopNow); // give it time to finish loading because there is a slight delay otherwise
            m_state = eMultiTrackMusicState.Starting;
        }
        else
        {
            noStartClip = true;
            m_state = eMultiTrackMusicState.PlayingLoops;
        }

        // if we are locked on then we can add a delay for some tighter cross fading
        int trackNumber = 0;
        foreach(AudioSource track_ in m_loopTrackClipsSources)
        {
            track_.volume = AudioManager.dBToGain(0);
            track_.PlayScheduled(loopStartEnd);
            float initialTrackVolume = 0f;
            // Locked tracks always start at 0 dB. Of the rest, only the chosen track is audible.
            if(GetTrackLockedOn(trackNumber))
            {
                initialTrackVolume = 0f;
            }
            else
            {
                initialTrackVolume = (trackNumber == track) ? 0f : -96f;
            }

            // With no intro, snapping to -96 first makes the loops fade in to their target rather
            // than cut in.
            if(noStartClip)
            {
                SetTrackVolume(trackNumber, -96f, true);
                SetTrackVolume(trackNumber, initialTrackVolume, false);
            }
            else
            {
                SetTrackVolume(trackNumber, initialTrackVolume, true);
            }

            ++trackNumber;
        }

        m_masterVolumedBFader.Snap(masterVolumedB);
        // Remembered so that a later reset returns to this level.
        m_setupMasterVolumedB = masterVolumedB;
        m_currentPlayingTrack = m_lastPlayingTrack = m_setupStartingTrack = track;
        m_doingCrossFade = false;
    }

    /// <summary>
    /// Stops every source at once and sets the state straight to SetUp. No end clip or fade plays.
    /// </summary>
    public void StopMultiMusicInstant()
    {
        if(m_startSource)
        {
            m_startSource.Stop();
        }
        foreach(AudioSource track in m_loopTrackClipsSources)
        {
            track.Stop();
        }
        if(m_endSource)
        {
            m_endSource.Stop();
        }
        ResetMultiMusic();
    }

    public void StopMultiMusic()
    {
        StopMultiMusic(m_currentPlayingTrack);
    }

    /// <summary>
    /// track picks the end clip when one exists at that index, and it becomes the current track.
    /// Before the loops play, the music simply stops. During the intro, the end clip or a fade
    /// follows the intro. During the loops, the end aligns to the next bar when the bpm is known.
    /// During a restart, the stop is deferred.
    /// </summary>
    public void StopMultiMusic(int track)
    {
        double audioNow = AudioSettings.dspTime;
        bool fadeToSibilence = m_endSource == null;

        switch(m_state)
        {
            case eMultiTrackMusicState.SetUp:
            {
                m_state = eMultiTrackMusicState.Stopped; // this will reset the track
                break;
            }
            case eMultiTrackMusicState.Starting:
            {
                m_startSource.Stop();
                foreach(AudioSource track_ in m_loopTrackClipsSources)
                {
                    track_.Stop();
                }
                m_state = eMultiTrackMusicState.Stopped;
                break;
            }
            case eMultiTrackMusicState.PlayingStart:
            {
                 // stop the loop tracks
                foreach(AudioSource track_ in m_loopTrackClipsSources)
                {
                    // The loops were scheduled to follow the intro; stopping them keeps them from
                    // starting under the end clip or the fade.
                    track_.Stop();
                }

                // we need the time remaining in the start source so we can either schedule the end time to hit the next bar or the 4s fade out, we want to start the end source at the same time
                double timeRemaining = AudioManager.GetClipTimeLeft(m_startSource);

                // we want to either start fading out the master volume or play the end clip
                if(fadeToSibilence)
                {
                    SetMasterVolume(-96f, 0.75f);
                }
                else
                {
                    // use this to set up any intro clips for further tracks, currently using setup, requires extra setup though
                    if(track != 0 && track < m_setupEndClips.Count)
                    {
                        m_endSource.clip = m_setupEndClips[track];
                    }

                    m_endSource.volume = AudioManager.dBToGain(0);
                    // The end clip starts exactly when the intro runs out.
                    m_endSource.PlayScheduled(AudioSettings.dspTime + timeRemaining);
                }

                m_state = eMultiTrackMusicState.Stopping;
                break;
            }
            case eMultiTrackMusicState.PlayingLoops:
            {
                // setup end times for all tracks
                if(m_supportsBars)
                {
                    // calculate time to next bar
                    double timeElapsedInTrack = AudioManager.GetClipTimeElapsed(m_loopTrackClipsSources[0]); // any track will do
                    // For example, with a 2 s bar and 5.5 s elapsed, timeIntoBar is 1.5 and the
                    // loops end 0.5 s from now.
                    double timeIntoBar = timeElapsedInTrack % m_barDuration;
                    // With an end clip, the loops end on the next bar line, where the end clip
                    // starts.
                    audioNow = fadeToSibilence ? AudioSettings.dspTime + FADE_OUT_IF_NO_ENDING : AudioSettings.dspTime + (m_barDuration - timeIntoBar);
                }
                else
                {
                    // Without a known bpm there is no bar to wait for, so the loops end after the
                    // preload lead time.
                    audioNow = AudioSettings.dspTime + PRE_LOAD_SAFE_TIME;
                }

                foreach(AudioSource loopTrack in m_loopTrackClipsSources)
                {
                    loopTrack.SetScheduledEndTime(audioNow);
                }

                // we want to either start fading out the master volume or play the end clip
                if(m_endSource)
                {
                    // use this to set up any intro clips for further tracks, currently using setup, requires extra setup though
                    if(track != 0 && track < m_setupEndClips.Count)
                    {
                        m_endSource.clip = m_setupEndClips[track];
                    }
                    
                    m_endSource.volume = AudioManager.dBToGain(0);
                    m_endSource.PlayScheduled(audioNow);
                }
                else
                {
                    SetMasterVolume(-96f, 4);
                }
                m_state = eMultiTrackMusicState.Stopping;
                break;
            }
            case eMultiTrackMusicState.RestartingLoops:
            {
                m_stopAfterTracksRestart = true;
                m_stopAfterTracksRestartTrackNumber = track;
                break;
            }
            default: break;
        }
        if(m_doingCrossFade)
        {
            // During a crossfade, the louder of the two tracks' current levels is written to the
            // master bus, and track volume updates then stop.
            float audibleTrackVolume = Mathf.Max(m_loopVolumedBFaders[track].GetCurrent(), m_loopVolumedBFaders[m_lastPlayingTrack].GetCurrent());
            GARRAREX.Services.AudioManager.SetVolumedB(AudioManager.AudioType.Music_Multitrack, audibleTrackVolume, true);
            m_doingCrossFade = false; // prevent further track volume updates, we're stopping
        }
        m_currentPlayingTrack = track;
    }

    /// <summary>
    /// Acts only while the loops play. With bars and instant false, every loop ends on the next bar
    /// and UpdatePlayingState restarts them together. Otherwise each loop restarts immediately.
    /// </summary>
    public void RestartLoops(bool instant)
    {
        if(m_state != eMultiTrackMusicState.PlayingLoops)
        {
            return;
        }

        double audioNow = AudioSettings.dspTime;

        bool tracksRequireSync = m_supportsBars && !instant;

        if(tracksRequireSync)
        {
            // calculate time to next bar
            double timeElapsedInTrack = AudioManager.GetClipTimeElapsed(m_loopTrackClipsSources[0]); // any track will do
            double timeIntoBar = timeElapsedInTrack % m_barDuration;
            audioNow = AudioSettings.dspTime + (m_barDuration - timeIntoBar);
        }

         // setup end times for all tracks
        foreach(AudioSource loopTrack in m_loopTrackClipsSources)
        {
            if(tracksRequireSync)
            {
                loopTrack.SetScheduledEndTime(audioNow);
                m_state = eMultiTrackMusicState.RestartingLoops;
            }
            else
            {
                loopTrack.Stop();
                loopTrack.Play();
            }
        }
    }

    public void SetMasterVolume(float dB)
    {
        m_masterVolumedBFader.SetTarget(dB);
    }

    public void SetMasterVolume(float targetdB, float time)
    {
        m_masterVolumedBFader.SetTarget(targetdB);
        m_masterVolumedBFader.SetTime(time);
    }

    private void SetTrackVolume(int trackNumber, float dB, bool snap)
    {
        if(snap)
        {
            m_loopVolumedBFaders[trackNumber].Snap(dB);
        }
        else
        {
            m_loopVolumedBFaders[trackNumber].SetTarget(dB);
        }
    }

    /// <summary>
    /// Ignored while starting or stopping, for the track that is already current, and for indices
    /// at or past the track count. A call during a crossfade restarts the timer, fading out from
    /// the current track.
    /// </summary>
    public void FadeToExclusiveTrack(int trackNumber, float time)
    {
        if(!GetIsStarting() && !GetIsStopping())
        {
            if(trackNumber != m_currentPlayingTrack && trackNumber < m_numberOfTracks)
            {
                m_lastPlayingTrack = m_currentPlayingTrack;
                m_currentPlayingTrack = trackNumber;
                m_currentTransitionTime = m_transitionTime = time;
                m_doingCrossFade = true;
            }
        }
    }

    private void UpdateAndForwardTrackVolumes(float dt)
    {
        // send our audio volumes via the audio manager
        AudioManager audioManager = GARRAREX.Services.AudioManager;

        if(m_doingCrossFade)
        {
            // Crossfade progress from 0 to 1. For example, with a 2 s transition and 0.5 s left it
            // is 0.75, so the incoming track uses 0.75 and the outgoing track uses 0.25.
            float inverseCrossFadeLerpT = 1f - (m_currentTransitionTime / m_transitionTime);
            float lastTrackTargetVolume = AudioManager.dBEqualPowerInterpolate(1f - inverseCrossFadeLerpT); // fade down, linear in the log domain, instantaneous perceived sounds contribution scales as 10^dB
            float currentTrackTargetVolume = AudioManager.dBEqualPowerInterpolate(inverseCrossFadeLerpT);    // fade up, linear in the log domain, instantaneous perceived sounds contribution scales as 10^dB
            
            int trackNumber = 0;
            foreach(CameraMaths.SmoothFloat fader in m_loopVolumedBFaders)
            {
                // Locked tracks are driven to 0 dB even in the middle of a crossfade.
                if(GetTrackLockedOn(trackNumber))
                {
                    fader.SetTarget(0);
                }
                else
                {
                    if(trackNumber == m_currentPlayingTrack) // we dont lerp as the scaling is equal power
                    {
                        fader.Snap(currentTrackTargetVolume);
                    }
                    else if(trackNumber == m_lastPlayingTrack)
                    {
                        fader.Snap(lastTrackTargetVolume);
                        // The crossfade ends when the outgoing track reaches -96 dB, not when the
                        // timer reaches zero.
                        if(Mathf.Approximately(fader.GetCurrent(), -96f))
                        {
                            m_doingCrossFade = false;
                        }
                    }
                    else
                    {
                        fader.SetTarget(-96f); // go to silence except the user has locked on the track to this master volume, note we would want to weigh the contribution in tyis case if we have several locked on tracks
                    }
                }
                fader.Update(dt);

                // Every frame, each fader's level goes to its own bus; the master bus is set
                // separately below.
                audioManager.SetVolumedB(m_busMapping[trackNumber], fader.GetCurrent(), true);
                ++trackNumber;
            }

            // Clamped so progress stays at 1 while waiting for the outgoing track to reach
            // silence.
            m_currentTransitionTime = Mathf.Max(0, m_currentTransitionTime - dt);
        }
        else // update track volume to target, to transition to locked, and set up audio manager volumes of each track
        {
            // save for not doing track updates
            m_lastPlayingTrack = m_currentPlayingTrack;

            int trackNumber = 0;
            foreach(CameraMaths.SmoothFloat fader in m_loopVolumedBFaders)
            {
                fader.Update(dt);

                audioManager.SetVolumedB(m_busMapping[trackNumber++], fader.GetCurrent(), true);// no element check required, all buses are present, even if a track has no volume, we still have a mixer group bus for it
            }
        }

        // finally lower for fade in or out (use it send it to the audio mixer, by this point each track should be at-target)
        m_masterVolumedBFader.Update(dt);
        audioManager.SetVolumedB(AudioManager.AudioType.Music_Multitrack, m_masterVolumedBFader.GetCurrent(), true);
    }

    // getters for state
    public bool GetIsStopped()
    {
        // GetIsPlaying is the exact complement of this check, so ReadyToPurge counts as playing.
        // Stopped counts as both stopped and stopping.
        return m_state == eMultiTrackMusicState.UnInitialised || 
               m_state == eMultiTrackMusicState.SetUp ||
               m_state == eMultiTrackMusicState.Stopped;
    }

    public bool GetIsPlaying()
    {
        return m_state != eMultiTrackMusicState.UnInitialised && 
               m_state != eMultiTrackMusicState.SetUp &&
               m_state != eMultiTrackMusicState.Stopped;
    }

    public bool GetIsStopping()
    {
        return m_state == eMultiTrackMusicState.Stopping ||
               m_state == eMultiTrackMusicState.PlayingStop ||
               m_state == eMultiTrackMusicState.Stopped;
    }

    public bool GetIsStarting()
    {
        return m_state == eMultiTrackMusicState.Starting ||
               m_state == eMultiTrackMusicState.PlayingStart;
    }

    /// <summary>
    /// The mask is read only when a crossfade updates or StartMultiMusic runs, so a change waits
    /// for one of those.
    /// </summary>
    public void SetTrackLockedOn(int trackNumber, bool yes)
    {
        if(yes)
        {
            m_loopTrackLockedOn |= (uint)(1 << trackNumber);
        }
        else
        {
            m_loopTrackLockedOn &= ~(uint)(1 << trackNumber);
        }
    }

    public bool GetTrackLockedOn(int trackNumber)
    {
        return (m_loopTrackLockedOn & (uint)(1 << trackNumber)) != 0;
    }

    /// <summary>
    /// Stops first so the normal stop path runs. Once the state is Stopped or SetUp, the flag sends
    /// it to ReadyToPurge instead of a reset.
    /// </summary>
    public void SignalStopAndPurge()
    {
        StopMultiMusic();
        m_purgeWhenFinished = true;
    }

    /// <summary>
    /// Returns the object to SetUp so it can be started again. Sources that are still playing are
    /// not stopped here.
    /// </summary>
    public void CancelPurge()
    {
        m_state = eMultiTrackMusicState.SetUp;
        m_purgeWhenFinished = false;
        ResetMultiMusic();
    }

    public bool GetIsReadyToPurge()
    {
        return m_state == eMultiTrackMusicState.ReadyToPurge;
    }

    public string GetID()
    {
        return m_id;
    }
}

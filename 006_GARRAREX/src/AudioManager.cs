/*
 * Routes a Unity game's audio through a serialized list of mixer groups, one GARRAREXAudioMix per
 * AudioType. Each mix eases a volume parameter and an optional low-pass parameter toward targets
 * set by enable, menu, mute and duck requests, and AudioManager.Update writes the results to the
 * AudioMixer every frame. SetSceneAudio walks the AudioSources under a loaded scene and sorts each
 * by its lowercased GameObject name: it either assigns the source a mixer group or pulls its clip
 * into legacy multitrack or track-list storage. SetupPendingMultitrackMusic and
 * SetupPendingTrackListMusic then turn that storage into AudioMultiTrackMusic objects and a
 * persistent AudioTrackListMusicPlayer under the manager. Awake must run before any mute or duck
 * call, since it creates each mix's locks and the child AudioListener that Update moves to the
 * camera's listener pose.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using GARRAREX;
using CameraSystem2;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils;


[ServiceImplementation]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// IsSettingEnabled has no case for None or the deprecated values, so a mix with one of those
    /// types reports disabled: SetAudioMix(true) still targets -80 dB for it, and SetMenuMode
    /// leaves its targets alone. GetMixer indexes m_AudioMixList by this enum's integer value.
    /// </summary>
    public enum AudioType
    {
        None, // This needs to be 0
        //
        Ambient, // Controls ALL ambient
        Ambient_Scene, // Sources directly from the scene, not the item database!
        Ambient_Items, // Sources from the System AudioManager Prefab and directly from the scene when scene audio present
        //
        Music, // Controls ALL music AND music from the audio database in SystemAudioManager Prefab!
        Music_Scene, // Sources directly from the scene, not the item database!
        Music_AvaBeats, // Controls MultiTrack music / track list music

        //
        SFX, // Sources SFX from both scene and SFX item database from SystemAudioManager Prefab

        // Depreciated types
        Music_Multitrack,
        Music_Track_01,
        Music_Track_02,
        Music_Track_03,
        Music_Track_04,
    }

    /// <summary>
    /// Owns one mixer group and layers two eased pairs on it. m_volumeSmoothFloat and
    /// m_lpfSmoothFloat follow enable, menu and mute state, while the duck pair follows duck
    /// holders. Update writes the lower value of each pair, so the quieter or more muffled request
    /// wins: a mix muted to -80 dB stays at -80 even if its duck pair sits at 0. Init must be
    /// called before Mute, UnMute, the duck methods, SetAudioMix or SetMenuMode, since they all
    /// read the locks.
    /// </summary>
    [System.Serializable]
    public class GARRAREXAudioMix
    {
        // User defined types and values
        //
        public const float MIX_LOW_PASS_OFF = 22000.0f;

        [SerializeField]
        private AudioType m_AudioType;

        [SerializeField]
        private AudioMixerGroup m_MixerGroup;

        /// <summary>
        /// Name of the exposed mixer parameter that Update writes the eased volume into each frame.
        /// </summary>
        [SerializeField]
        private string m_VolumeParameter = string.Empty;

        /// <summary>
        /// When left empty the mix has no filter: Update skips the cutoff write, and the menu and
        /// duck methods set no LPF targets.
        /// </summary>
        [SerializeField]
        private string m_LowPassParameter = string.Empty;

        // Internal types and values
        //
        private const float MIX_VOLUME_ON = 0.0f;
        /// <summary>
        /// -80 dB is the lowest volume a Unity AudioMixer group accepts, the same value as
        /// UNITY_SILENCE.
        /// </summary>
        private const float MIX_VOLUME_OFF = -80.0f;
        /// <summary>
        /// Shared by menu mode and ducking. Because Update takes the minimum of the two smoothers
        /// rather than adding them, a mix that is in menu mode and ducked at once still lands at -3
        /// dB.
        /// </summary>
        private const float MIX_VOLUME_LOW = -3.0f;

        private const float MIX_LOW_PASS_ON = 2100.0f;

        /// <summary>
        /// A SmoothFloat only advances when Update(dt) calls it, so SetTarget alone leaves the
        /// mixer unchanged until the next frame's Update.
        /// </summary>
        private CameraMaths.SmoothFloat m_volumeSmoothFloat = new CameraMaths.SmoothFloat(0.0f, 0.0f, 0.5f);
        private CameraMaths.SmoothFloat m_lpfSmoothFloat = new CameraMaths.SmoothFloat(MIX_LOW_PASS_OFF, MIX_LOW_PASS_OFF, 0.5f);

        /// <summary>
        /// Ceiling on every LPF target. Each target set below goes through Mathf.Min with this
        /// value, so the override can lower the cutoff but never raise it above the menu or normal
        /// value.
        /// </summary>
        private float m_lpfOverride = MIX_LOW_PASS_OFF;

        private CameraMaths.SmoothFloat m_duckVolumSmoothFloat = new CameraMaths.SmoothFloat(0.0f, 0.0f, 0.5f);
        private CameraMaths.SmoothFloat m_duckLPFSmoothFloat = new CameraMaths.SmoothFloat(MIX_LOW_PASS_OFF, MIX_LOW_PASS_OFF, 0.5f);

        /// <summary>
        /// Holders of mute and duck requests. Init creates them with the lock and unlock callbacks
        /// below, and the code reads their Count to tell whether any request is still outstanding.
        /// </summary>
        private ObjectLock m_MuteLock;
        private ObjectLock m_duckLock;

        /// <summary>
        /// Stored even while the mix is muted or disabled, so SetAudioMix(true) can later restore
        /// the menu or normal targets through SetMenuMode.
        /// </summary>
        private bool m_MenuAudio;

        // Accessors
        //
        public AudioType Type
        {
            get { return m_AudioType; }
        }

        public AudioMixerGroup MixerGroup
        {
            get { return m_MixerGroup; }
        }

        // Public methods
        //
        public void SetLPFOverride(float value)
        {
            m_lpfOverride = value;
            // The target is the menu or normal cutoff, clamped by the override. With a base of
            // 22000 and an override of 200, the target becomes 200. Later menu and duck targets
            // are also clamped by m_lpfOverride.
            m_lpfSmoothFloat.SetTarget(Mathf.Min(m_MenuAudio ? MIX_LOW_PASS_ON : MIX_LOW_PASS_OFF, m_lpfOverride));
        }

        public float GetLPFOverride()
        {
            return m_lpfOverride;
        }

        /// <summary>
        /// Puts the cap back to 22000 and retargets the cutoff straight away. Without the SetTarget
        /// call, the smoother would keep easing toward the old capped cutoff until something else
        /// retargets it.
        /// </summary>
        public void ResetLPFOverride()
        {
            m_lpfOverride = MIX_LOW_PASS_OFF;
            m_lpfSmoothFloat.SetTarget(Mathf.Min(m_MenuAudio ? MIX_LOW_PASS_ON : MIX_LOW_PASS_OFF, m_lpfOverride));
        }

        /// <summary>
        /// Called from AudioManager.Awake for each non-null mix. Calling it again replaces both
        /// locks with new ones.
        /// </summary>
        public void Init()
        {
            m_MuteLock = new ObjectLock(OnLockMuteState, OnUnlockMuteState);
            m_duckLock = new ObjectLock(OnLockDuckState, OnUnlockDuckState);
        }

        /// <summary>
        /// A null holder is ignored. Pass the same object to UnMute to release it; AudioManager
        /// passes itself when the window loses focus.
        /// </summary>
        public void Mute(object obj)
        {
            if (obj != null)
            {
                m_MuteLock.AddObject(obj);
            }
        }

        public void UnMute(object obj)
        {
            if (obj != null)
            {
                m_MuteLock.RemoveObject(obj);
            }
        }

        /// <summary>
        /// The holder is recorded even while the mix is muted, but the duck targets only move once
        /// the mute lifts, through OnUnlockMuteState.
        /// </summary>
        public void RegisterDuck(object obj)
        {
            if (obj != null)
            {
                m_duckLock.AddObject(obj);
            }
        }

        public void DeregisterDuck(object obj)
        {
            if (obj != null)
            {
                m_duckLock.RemoveObject(obj);
            }
        }

        /// <summary>
        /// Lock callback handed to m_MuteLock in Init. SetAudioMix(false) targets -80 dB and leaves
        /// the duck smoothers as they were.
        /// </summary>
        public void OnLockMuteState()
        {
            SetAudioMix(false);
        }

        /// <summary>
        /// Unlock callback handed to m_MuteLock in Init. SetAudioMix(true) only restores volume if
        /// the mute count is zero and the type's setting is enabled.
        /// </summary>
        public void OnUnlockMuteState()
        {
            SetAudioMix(true);

            // Duck requests are ignored while muted, so the duck is reapplied here if any holders
            // remain when the mute lifts, and released otherwise.
            if (m_duckLock.Count > 0)
            {
                OnLockDuckState();
            }
            else
            {
                OnUnlockDuckState();
            }
        }

        /// <summary>
        /// Does nothing while any mute holder remains; OnUnlockMuteState calls it again later.
        /// Example: Music ducked with no override gets a volume target of -3 dB and a cutoff target
        /// of min(2100, 22000) = 2100 Hz.
        /// </summary>
        public void OnLockDuckState()
        {
            if (m_MuteLock.Count == 0)
            {
                m_duckVolumSmoothFloat.SetTarget(MIX_VOLUME_LOW);
                if (!string.IsNullOrEmpty(m_LowPassParameter))
                {
                    m_duckLPFSmoothFloat.SetTarget(Mathf.Min(MIX_LOW_PASS_ON, m_lpfOverride));
                }
            }
        }

        /// <summary>
        /// Returns the duck pair to 0 dB and to 22000 Hz, or to the override if it is lower, such
        /// as 200 Hz while music is muffled.
        /// </summary>
        public void OnUnlockDuckState()
        {
            if (m_MuteLock.Count == 0)
            {
                m_duckVolumSmoothFloat.SetTarget(MIX_VOLUME_ON);
                if (!string.IsNullOrEmpty(m_LowPassParameter))
                {
                    m_duckLPFSmoothFloat.SetTarget(Mathf.Min(MIX_LOW_PASS_OFF, m_lpfOverride));
                }
            }
        }

        /// <summary>
        /// enable=true restores sound only when no mute holder remains and the type's setting is
        /// on. In every other case, including enable=false, the volume target becomes -80 dB and
        /// the LPF target is left alone.
        /// </summary>
        public void SetAudioMix(bool enable)
        {
            if (enable &&
                (m_MuteLock.Count == 0) &&
                IsSettingEnabled())
            {
                // Only stop muting if we haven't been ducked!
                SetMenuMode(m_MenuAudio);
            }
            else
            {
                m_volumeSmoothFloat.SetTarget(MIX_VOLUME_OFF);
            }
        }

        /// <summary>
        /// The flag is stored before the checks, so a menu change made while muted or disabled
        /// takes effect when SetAudioMix(true) later replays it. Example with a low-pass parameter:
        /// enable=true gives -3 dB and min(2100, override) Hz, and enable=false gives 0 dB and
        /// min(22000, override) Hz.
        /// </summary>
        public void SetMenuMode(bool enable)
        {
            m_MenuAudio = enable;

            if (m_MuteLock.Count == 0 &&
                IsSettingEnabled())
            { 
                m_volumeSmoothFloat.SetTarget(enable ? MIX_VOLUME_LOW : MIX_VOLUME_ON);
                if (!string.IsNullOrEmpty(m_LowPassParameter))
                {
                    m_lpfSmoothFloat.SetTarget(Mathf.Min(enable ? MIX_LOW_PASS_ON : MIX_LOW_PASS_OFF, m_lpfOverride));
                }
            }
        }

        /// <summary>
        /// The master types follow the user's LifeSettings toggles, the scene and item sub-types
        /// are always on, and any other value returns false.
        /// </summary>
        private bool IsSettingEnabled()
        {
            switch (m_AudioType)
            {
                case AudioType.Ambient:
                    return LifeSettings.Ambient;

                case AudioType.Ambient_Scene:
                case AudioType.Ambient_Items:
                    return true;

                case AudioType.Music:
                    return LifeSettings.Music;

                case AudioType.Music_Scene:
                case AudioType.Music_AvaBeats:
                    return true;

                case AudioType.SFX:
                    return LifeSettings.SFX;
            }

            return false;
        }

        // This goes against all the static class rules by exposing the raw audio mixer functionality.
        // Only used by the Easter Egg for quite a niche effect.
        public void SetVolumedB(float dB, bool snap)
        {
            // snap jumps the smoother straight to dB, while SetTarget lets Update ease toward it.
            // Either way the value lasts only until SetAudioMix or SetMenuMode next retargets the
            // volume, and the duck pair still applies on top through the minimum in Update.
            if(snap)
            {
                m_volumeSmoothFloat.Snap(dB);
            }
            else
            {
                m_volumeSmoothFloat.SetTarget(dB);
            }
        }

        /// <summary>
        /// Must run every frame for targets to reach the mixer; AudioManager.UpdateMixers calls it
        /// with Time.deltaTime. Both smoothers of a pair advance before they are read, and the
        /// lower value is written: a volume of 0 dB with a duck of -3 dB writes -3 dB.
        /// </summary>
        public void Update(float dt)
        {
            // A mix without a low-pass parameter never advances its LPF smoothers, so they hold
            // whatever target was last set.
            if (!string.IsNullOrEmpty(m_LowPassParameter))
            {
                m_duckLPFSmoothFloat.Update(dt);
                m_lpfSmoothFloat.Update(dt);

                float newCutoff = Mathf.Min(m_duckLPFSmoothFloat.GetCurrent(), m_lpfSmoothFloat.GetCurrent());
                m_MixerGroup.audioMixer.SetFloat(m_LowPassParameter, newCutoff);
            }

            m_duckVolumSmoothFloat.Update(dt);
            m_volumeSmoothFloat.Update(dt);

            float newValue = Mathf.Min(m_duckVolumSmoothFloat.GetCurrent(), m_volumeSmoothFloat.GetCurrent());
            m_MixerGroup.audioMixer.SetFloat(m_VolumeParameter, newValue);
        }
    }

    /// <summary>
    /// The same -80 dB floor the mixes use for MIX_VOLUME_OFF.
    /// </summary>
    public const float UNITY_SILENCE = -80.0f;
    /// <summary>The quietest level the faders use: dBToGain gives silence here.</summary>
    public const float MIN_DB = -DB_TO_LIN_TABLE_OFFSET + 0.7f;

    /// <summary>
    /// Name of the setup GameObject that InjectLegacySceneMultiTrackMusic creates under the manager
    /// and that RemoveLegacySceneMultiTrackMusic looks up and destroys.
    /// </summary>
    private const string SCENE_MULTITRACK_MUSIC_SETUP = "SceneMultiMusicSetup";
    /// <summary>
    /// Id given to the injected setup, and so the dictionary key that GetSceneMultitrackMusic looks
    /// up.
    /// </summary>
    private const string SCENE_MULTITRACK_MUSIC = "SceneMultiMusic";

    /// <summary>
    /// GetAudioMixer returns the first entry whose Type matches. A type with no entry makes the
    /// public mute, duck and enable calls do nothing for it.
    /// </summary>
    [SerializeField]
    private List<GARRAREXAudioMix> m_AudioMixList;

    /// <summary>
    /// Null until the first SetSceneAudio call, which replaces it with a fresh list each time; this
    /// is why RestartSceneMusic checks for null.
    /// </summary>
    private List<MusicRestart> m_musicRestartList;
    /// <summary>
    /// Filled by ExtractTrackListMusicFromScene during a scene scan and emptied once the clips are
    /// handed to the track-list player.
    /// </summary>
    private List<AudioClip> m_trackListMusicList = new List<AudioClip>();

    /// <summary>
    /// Live multitrack music, keyed by setup id. Entries leave the dictionary as soon as
    /// StopAllCurrentMultiTrackMusic runs, but their GameObjects wait in m_multitrackMusicPurgeList
    /// until they report ready to purge.
    /// </summary>
    private Dictionary<string, AudioMultiTrackMusic> m_multitrackMusicDict;
    private List<AudioMultiTrackMusic> m_multitrackMusicPurgeList;

    /// <summary>
    /// Created on demand and kept across scenes while scenes keep supplying track-list music;
    /// destroyed when a scene has none.
    /// </summary>
    private GameObject m_trackListMusicPlayerObject;
    private AudioTrackListMusicPlayer m_trackListMusicPlayer;

    /// <summary>
    /// Set during the SetSceneAudio scan when any source matches a legacy name, and read by the two
    /// SetupPending methods that follow the scan.
    /// </summary>
    private bool m_sceneContainsLegacyMultiTrack;
    private bool m_sceneContainsLegacyTrackListMusic;

    private GameObject m_listenerObj;
    /// <summary>
    /// Set at the end of Awake. Focus events before then are ignored, so Mute never reaches a mix
    /// whose locks Init has not yet created.
    /// </summary>
    bool m_awake = false;

    /// <summary>
    /// Adds or removes only this manager as a holder on the Music, Ambient and SFX mixes; mutes
    /// held by other objects stay in their locks.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if(m_awake)
        {
            if (hasFocus)
            {
                UnMute(this, AudioType.Music);
                UnMute(this, AudioType.Ambient);
                UnMute(this, AudioType.SFX);
            }
            else
            {
                Mute(this, AudioType.Music);
                Mute(this, AudioType.Ambient);
                Mute(this, AudioType.SFX);
            }
        }
    }

    /// <summary>
    /// Pause targets -80 dB on the Music mix directly through SetAudioMix rather than through a
    /// mute holder. Resume passes true if either Music or StreamingContent is on, and SetAudioMix
    /// then still requires no mute holder and the Music setting.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SetMusic(false);
        }
        else
        {
            SetMusic(LifeSettings.Music || LifeSettings.StreamingContent);
        }
    }

    void OnAudioSettingsChanged(bool wasChanged)
    {
    }

    /// <summary>
    /// Creates each mix's locks before anything can mute or duck, builds the multitrack containers,
    /// and creates the single AudioListener that the rest of the class moves and exposes. m_awake
    /// is set last.
    /// </summary>
    void Awake()
    {
        AudioSettings.OnAudioConfigurationChanged += OnAudioSettingsChanged;
        //Loop through our mixes and init them
        for (int i = 0; i < m_AudioMixList.Count; i++)
        {
            if (m_AudioMixList[i] != null)
            {
                m_AudioMixList[i].Init();
            }
        }

        m_multitrackMusicDict = new Dictionary<string, AudioMultiTrackMusic>(2);
        m_multitrackMusicPurgeList = new List<AudioMultiTrackMusic>(2);

        // Create our Audio Listener and child it to the AudioSystem gameobject
        //
        m_listenerObj = new GameObject("AudioListener");
        m_listenerObj.transform.parent = gameObject.transform;

        // Now add the AudioListener component
        //
        m_listenerObj.AddComponent<AudioListener>();

        m_awake = true;
    }

    void Start()
    {
        // Hook up to the Camera listener changed callback to maintain our listener position
        //
        Services.CameraManager.RegisterListenerChangedCallback(CameraAnchorChangedCallback);
    }

    /// <summary>
    /// Each frame it copies the camera manager's listener pose onto the child listener when that
    /// service exists, advances every mix's smoothers so their targets reach the AudioMixer, and
    /// destroys multitrack music that reports ready to purge.
    /// </summary>
    void Update()
    {
        if (Services.Ref.CameraManager.Exists)
        {         
            // Move listener position to the cameras listener position
            //
            Vector3 pos, rot;
            Services.CameraManager.GetListenerPositionAndOrientation(out pos, out rot);
            m_listenerObj.transform.position = pos;
            m_listenerObj.transform.eulerAngles = rot;
        }

        // Update our GARRAREXAudioMix objects that support smoothed out transitions
        //
        UpdateMixers(Time.deltaTime);

        // Update any live multimusic objects
        UpdateMultiTrackMusic();
    }

    /// <summary>
    /// Maps a 0..1 fader position to decibels with 20 * log10(t^1.41). Example: t=1 gives 0 dB and
    /// t=0.5 gives about -8.5 dB. t=0 is special-cased to -96 dB because log10(0) is negative
    /// infinity.
    /// </summary>
    public static float dBEqualPowerInterpolate(float t)
    {
        if (t != 0.0f)
        {
            return 20.0f * Mathf.Log10(Mathf.Pow(t, 1.41f));
        }

        return -96.0f;
    }

    private void UpdateMixers(float dt)
    {
        foreach (GARRAREXAudioMix mix in m_AudioMixList)
        {
            mix.Update(dt);
        }
    }

    /// <summary>
    /// Offset from decibels to a table index (dB + 97), so -97 dB maps to index 0 and 0 dB to index
    /// 97.
    /// </summary>
    private const int DB_TO_LIN_TABLE_OFFSET = 97;

    /// <summary>
    /// Read only by dBToGain, which treats the entries as gains at whole-decibel steps and
    /// interpolates linearly between neighbours.
    /// </summary>
    static float[] m_dBToGainTable = new float[] { 0.0000141253754462275f, 0.0000158489319246111f, 0.0000177827941003892f, 0.0000199526231496888f, 0.0000223872113856834f, 0.0000251188643150958f,
                                                   0.0000281838293126445f, 0.0000316227766016838f, 0.0000354813389233575f, 0.0000398107170553497f, 0.0000446683592150963f, 0.0000501187233627272f,
                                                   0.0000562341325190349f, 0.0000630957344480193f, 0.0000707945784384138f, 0.0000794328234724281f, 0.0000891250938133745f, 0.0001f,
                                                   0.000112201845430196f,  0.000125892541179417f,  0.000141253754462275f,  0.000158489319246111f,  0.000177827941003892f, 0.000199526231496888f,
                                                   0.000223872113856834f,  0.000251188643150958f,  0.000281838293126445f,  0.000316227766016838f,  0.000354813389233575f, 0.000398107170553497f,
                                                   0.000446683592150963f,  0.000501187233627272f,  0.000562341325190349f,  0.000630957344480193f,  0.000707945784384138f, 0.000794328234724281f,
                                                   0.000891250938133745f,  0.001f,  0.00112201845430196f,  0.00125892541179417f,  0.00141253754462275f,  0.00158489319246111f,
                                                   0.00177827941003892f,   0.00199526231496888f,  0.00223872113856834f,  0.00251188643150958f,  0.00281838293126445f,  0.00316227766016838f,
                                                   0.00354813389233575f,   0.00398107170553497f,   0.00446683592150962f,  0.00501187233627272f,   0.00562341325190349f,  0.00630957344480193f,
                                                   0.00707945784384134f,   0.00794328234724281f,   0.00891250938133742f,  0.01f,  0.0112201845430196f,   0.0125892541179417f,
                                                   0.0141253754462275f,    0.0158489319246111f,    0.0177827941003892f,   0.0199526231496888f,  0.0223872113856834f,   0.0251188643150958f,
                                                   0.0281838293126445f,    0.0316227766016838f,    0.0354813389233575f,   0.0398107170553497f,  0.044668359215096f,    0.0501187233627272f,
                                                   0.0562341325190349f,    0.0630957344480195f,    0.0707945784384134f,   0.0794328234724282f,  0.0891250938133745f,   0.1f,
                                                   0.112201845430196f,     0.125892541179417f,     0.141253754462275f,    0.158489319246111f,   0.177827941003892f,   0.199526231496888f,
                                                   0.223872113856834f,     0.251188643150958f,     0.281838293126444f,    0.316227766016838f,   0.354813389233575f,   0.398107170553497f,
                                                   0.446683592150963f,     0.501187233627272f,     0.562341325190349f,    0.630957344480194f,   0.707945784384137f,   0.794328234724281f,
                                                   0.891250938133743f,     1.0f,                   1.0f };

    /// <summary>
    /// Values at or below -96.3 dB (MIN_DB) return 0 and values at or above 0 dB return 1. That
    /// keeps the index between 0.7 and 97, wholePart between 0 and 96, and the highest entry read
    /// at 97. Example: -6.5 dB gives index 90.5, wholePart 90 and threshold 0.5, so the result is
    /// the average of entries 90 and 91.
    /// </summary>
    public static float dBToGain(float decibels)
    {
        if (decibels <= (-DB_TO_LIN_TABLE_OFFSET + 0.7f))
        {
            return 0.0f;
        }
        else if (decibels >= 0)
        {
            return 1.0f;
        }

        float index = decibels + DB_TO_LIN_TABLE_OFFSET;
        // The cast truncates. The index is always positive here, so truncating gives the same
        // result as flooring.
        uint wholePart = (uint)index;
        float low = m_dBToGainTable[wholePart];
        float up = m_dBToGainTable[wholePart + 1];

        float threshold = index - wholePart;
        return low * (1.0f - threshold) + threshold * up;
    }

    // Credit https://forum.unity.com/threads/delay-in-tiny-fractions-of-a-second.528506/
    public static double GetClipDuration(AudioClip clip)
    {
        // Casting to double before dividing keeps the fraction; dividing the two ints directly
        // would truncate to whole seconds. Example: 441000 samples at 44100 Hz gives 10 s.
        return (double)clip.samples / clip.frequency;
    }

    /// <summary>
    /// Uses timeSamples, so the result is in the same sample-based units as GetClipDuration. source
    /// must have a clip assigned.
    /// </summary>
    public static double GetClipTimeElapsed(AudioSource source)
    {
        return (double)source.timeSamples / source.clip.frequency;
    }

    /// <summary>
    /// Requires source.clip to be set, since both helpers read it.
    /// </summary>
    public static double GetClipTimeLeft(AudioSource source)
    {
        return GetClipDuration(source.clip) - GetClipTimeElapsed(source);
    }

    /// <summary>
    /// The division is done in double, so a bpm of 0 gives positive infinity. Example: 120 bpm
    /// gives 0.5 s.
    /// </summary>
    public static double GetBeatLength(uint bpm)
    {
        return (60.0 / bpm);
    }

    /// <summary>
    /// The 4/denominator factor rescales the beat to a quarter note. Example: 120 bpm in 6/8 gives
    /// 0.5 * 6 * 0.5 = 1.5 s.
    /// </summary>
    public static double GetBarLength(uint bpm, uint beatsPerBarNumerator, uint beatsPerBarDenominator)
    {
        /*
         * EXAMPLE: 124 bpm at 5/4 time - 60/124 * 5 * (4/4)
         *                                60/124 * 5 * 1
         *                                60/124 * 5
         */

        return 60.0d / bpm * beatsPerBarNumerator * (4.0d / beatsPerBarDenominator);
    }

    private void CameraAnchorChangedCallback(CameraAnchor anchor)
    {
    }

    /// <summary>
    /// Throws if called before Awake has created the listener object.
    /// </summary>
    public Transform GetListenerTransform()
    {
        return m_listenerObj.transform;
    }

    /// <summary>
    /// These toggles go through SetAudioMix, so turning one on still leaves it silent while any
    /// mute holder remains or the matching LifeSettings flag is off. Ambient_Scene is always
    /// enabled, so for SetAmbientScene only mute holders can block it.
    /// </summary>
    public void SetAmbient(bool enable)
    {
        SetAudioMixer(enable, AudioType.Ambient);
    }

    public void SetAmbientScene(bool enable)
    {
        SetAudioMixer(enable, AudioType.Ambient_Scene);
    }

    public void SetMusic(bool enabled)
    {
        SetAudioMixer(enabled, AudioType.Music);
    }

    public void SetSFX(bool enabled)
    {
        SetAudioMixer(enabled, AudioType.SFX);
    }

    /// <summary>
    /// Ducks the Music and Ambient_Scene mixes, not the Ambient or Music_Scene mixes. Pass the same
    /// object to UnDuckMusicAndAmbient to release both.
    /// </summary>
    public void DuckMusicAndAmbient(object obj)
    {
        GARRAREXAudioMix mixMusic = GetAudioMixer(AudioType.Music);
        mixMusic?.RegisterDuck(obj);

        GARRAREXAudioMix mixAmbient = GetAudioMixer(AudioType.Ambient_Scene);
        mixAmbient?.RegisterDuck(obj);
    }

    public void UnDuckMusicAndAmbient(object obj)
    {
        GARRAREXAudioMix mixMusic = GetAudioMixer(AudioType.Music);
        mixMusic?.DeregisterDuck(obj);

        GARRAREXAudioMix mixAmbient = GetAudioMixer(AudioType.Ambient_Scene);
        mixAmbient?.DeregisterDuck(obj);
    }

    // Public methods to mute/unmute audio groups
    //
    public void Mute(object obj, AudioType type)
    {
        // A type with no mix in the list is ignored through the null-conditional call.
        GARRAREXAudioMix mix = GetAudioMixer(type);
        mix?.Mute(obj);
    }

    public void UnMute(object obj, AudioType type)
    {
        GARRAREXAudioMix mix = GetAudioMixer(type);
        mix?.UnMute(obj);
    }

    public void Duck(object obj, AudioType type)
    {
        GARRAREXAudioMix mix = GetAudioMixer(type);
        mix?.RegisterDuck(obj);
    }

    public void UnDuck(object obj, AudioType type)
    {
        GARRAREXAudioMix mix = GetAudioMixer(type);
        mix?.DeregisterDuck(obj);
    }

    // Protected methods
    //
    private void SetAudioMixer(bool enable, AudioType type)
    {
        GARRAREXAudioMix mixer = GetAudioMixer(type);
        mixer?.SetAudioMix(enable);
    }

    /// <summary>
    /// Linear search that returns the first match, or null when List.Find finds none.
    /// </summary>
    private GARRAREXAudioMix GetAudioMixer(AudioType type)
    {
        return m_AudioMixList.Find(x => x.Type == type);
    }

    /// <summary>
    /// Run after a scene loads: it rebuilds the restart list, sorts every AudioSource under the
    /// scene including inactive ones, then rebuilds multitrack and track-list music. A null scene
    /// returns before anything is reset, leaving the previous scene's restart list and music in
    /// place.
    /// </summary>
    public void SetSceneAudio(GameObject scene)
    {
        if (scene == null)
        {
            return;
        }

        List<AudioSource> sourceList = new List<AudioSource>();
        m_musicRestartList = new List<MusicRestart>();

        scene.transform.GetComponentsInChildren(true, sourceList);

        m_trackListMusicList.Clear();

        m_sceneContainsLegacyMultiTrack = false;
        m_sceneContainsLegacyTrackListMusic = false;

        if (sourceList.Count > 0)
        {
            foreach (AudioSource source in sourceList)
            {
                // Names are lowercased before the substring checks, which run in order with the
                // first match winning. Example: 'Forest_Music' becomes 'forest_music' and goes to
                // Music_Scene. 'MultiTrack_Loop_01_Music' matches the multitrack check first, so
                // its clip goes into legacy storage and its source gets no mixer group.
                string sourceName = source.gameObject.name.ToLower();

                // Is this multitrack music?
                //
                if (ExtractMultiTrackMusicFromScene(sourceName, source))
                {
                    m_sceneContainsLegacyMultiTrack = true;
                    continue;
                }

                // Is this tracklist music?
                //
                if (ExtractTrackListMusicFromScene(sourceName, source))
                {
                    m_sceneContainsLegacyTrackListMusic = true;
                    continue;
                }

                // Is it music?
                //
                if (ExtractEmbeddedMusicFromScene(sourceName, source))
                {
                    continue;
                }

                // Not music, so it must be ambient or sfx
                //
                AssignCorrectMixerForNoMusicSource(sourceName, source);
            }
        }

        // Multitrack setup runs even when the scan found no sources, so music from the previous
        // scene is still stopped and queued for purging.
        SetupPendingMultitrackMusic();
        SetupPendingTrackListMusic();
    }

    /// <summary>
    /// With legacy clips found, it reuses or creates the player, replaces its tracks with this
    /// scene's clips in scan order and finalises it. With none, any existing player is stopped,
    /// flushed and destroyed, and GetAudioTrackListMusicPlayer then returns null.
    /// </summary>
    private void SetupPendingTrackListMusic()
    {
        // Does this scene contain legacy track list music?
        //
        if (m_sceneContainsLegacyTrackListMusic)
        {
            // Does our persistent AudioSource exist yet?
            //
            if (m_trackListMusicPlayerObject == null)
            {
                // Nope, create it!
                //
                CreateTrackListPlayer();
            }

            // Flush all tracks we will be adding back in
            //
            m_trackListMusicPlayer.FlushAllTracks();

            // Load the multiple clips into our tracklist music player as tracks
            //
            // NOTICE - The AvaBeats Music Box provider uses the multi-track version with start/end/loop clips.
            //          The track list interface hasn't been implemented for that service so no need to call it here!
            //
            foreach (AudioClip clip in m_trackListMusicList)
            {
                m_trackListMusicPlayer.AddTrack(clip);
            }

            // Emptied here as well as at the start of SetSceneAudio, so no clip is handed to the
            // player twice.
            m_trackListMusicList.Clear();

            // Signal we are done loading clips
            // 
            m_trackListMusicPlayer.Finalise();
        }
        else if (m_trackListMusicPlayerObject != null)
        {
            m_trackListMusicPlayer.StopMusicInstant();
            m_trackListMusicPlayer.FlushAllTracks();

            DestroyTrackListPlayer();
        }

    }

    /// <summary>
    /// This method handles the old legacy multitrack music system that requires "multitrack" named audio clips in the scene
    /// It removes existing legacy multitrack sources and extracts the clips
    /// It then sets up the pending legacy system and recreates the old style setup object with corresponding multitracks.
    /// </summary>
    private void SetupPendingMultitrackMusic()
    {
        // Moves every live multitrack music to the purge list, where it stays until
        // UpdateMultiTrackMusic destroys it once ready; the new setups register in the meantime.
        StopAllCurrentMultiTrackMusic();

        // Does this scene have legacy multitrack music?
        //
        if (m_sceneContainsLegacyMultiTrack)
        {
            // ParseMultitrackMusicObjects searches the manager's own hierarchy, not the scene, so
            // the legacy setup must be injected under the manager before the parse.
            InjectLegacySceneMultiTrackMusic(gameObject);
        }

        // Do any new styled multi track musics exist?
        //
        ParseMultitrackMusicObjects(gameObject);

        // Does this scene have legacy multitrack music?
        //
        if (m_sceneContainsLegacyMultiTrack)
        {
            // The setup was already passed to SetUpMultiMusic during the parse, so only its
            // GameObject is destroyed here. The flag is then cleared for the next scan.
            RemoveLegacySceneMultiTrackMusic(gameObject);

            m_sceneContainsLegacyMultiTrack = false;
        }
    }

    /// <summary>
    /// Matches 'music' or 'theme' anywhere in the lowercased name, routes the source to
    /// Music_Scene, and records a MusicRestart through GetOrAddComponent so RestartSceneMusic can
    /// replay it.
    /// </summary>
    private bool ExtractEmbeddedMusicFromScene(string sourceName, AudioSource source)
    {
        // Search for direct music clips
        //
        if (sourceName.Contains("music") ||
            sourceName.Contains("theme"))
        {
            SetAudioMixerOnAudioSource(source, AudioType.Music_Scene);

            // We need to record this so we can restart music calls
            //
            m_musicRestartList.Add(source.gameObject.GetOrAddComponent<MusicRestart>());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only 'opensfx' in the name selects SFX; every other remaining source goes to Ambient_Scene.
    /// </summary>
    private void AssignCorrectMixerForNoMusicSource(string sourceName, AudioSource source)
    {
        if (sourceName.Contains("opensfx"))
        {
            SetAudioMixerOnAudioSource(source, AudioType.SFX);
        }
        else
        {
            SetAudioMixerOnAudioSource(source, AudioType.Ambient_Scene);
        }
    }

    /// <summary>
    /// Leaves the source's current output group unchanged when the source is null or no mix matches
    /// the type.
    /// </summary>
    public void SetAudioMixerOnAudioSource(AudioSource source, AudioType type)
    {
        if (source != null)
        {
            GARRAREXAudioMix mixer = GetAudioMixer(type);
            if (mixer != null)
            {
                source.outputAudioMixerGroup = mixer.MixerGroup;
            }
        }
    }

    /// <summary>
    /// Calls PlayAudio on each MusicRestart recorded by the last SetSceneAudio. Before any scan the
    /// list is null and nothing happens.
    /// </summary>
    public void RestartSceneMusic()
    {
        if (m_musicRestartList != null && m_musicRestartList.Count > 0)
        {
            for (int i = 0; i < m_musicRestartList.Count; i++)
            {
                m_musicRestartList[i].PlayAudio();
            }
        }
    }

    /// <summary>
    /// Per-type entry point to GARRAREXAudioMix.SetVolumedB; ignored if the type has no mix.
    /// </summary>
    public void SetVolumedB(AudioType type, float dB, bool snap)
    {
        GARRAREXAudioMix mix = GetAudioMixer(type);

        mix?.SetVolumedB(dB, snap);
    }

    /// <summary>
    /// Indexes the list by the enum's integer value, so it returns whatever mix sits at that
    /// position regardless of its Type; GetAudioMixer matches by Type instead. An index past the
    /// end of the list throws.
    /// </summary>
    public GARRAREXAudioMix GetMixer(AudioType mixer)
    {
        return m_AudioMixList[(int)mixer];
    }

    /// <summary>
    /// The true argument includes inactive children. Setups register in hierarchy order.
    /// </summary>
    private void ParseMultitrackMusicObjects(GameObject scene)
    {
        List<AudioMultiTrackSetup> multitrackSourceList = new List<AudioMultiTrackSetup>();

        scene.transform.GetComponentsInChildren(true, multitrackSourceList);

        foreach(AudioMultiTrackSetup setup in multitrackSourceList)
        {
            RegisterMultitrackMusic(setup);
        }
    }

    /// <summary>
    /// Returns null for unknown ids, including straight after StopAllCurrentMultiTrackMusic has
    /// cleared the dictionary.
    /// </summary>
    public AudioMultiTrackMusic GetMultitrackMusic(string id)
    {
        if (m_multitrackMusicDict.ContainsKey(id))
        {
            return m_multitrackMusicDict[id];
        }

        return null;
    }

    public AudioMultiTrackMusic GetSceneMultitrackMusic()
    {
        return GetMultitrackMusic(SCENE_MULTITRACK_MUSIC);
    }

    /// <summary>
    /// Creates one child GameObject named after the setup id with an AudioMultiTrackMusic on it,
    /// registers it, then hands it the setup. Dictionary.Add throws on a duplicate id, so setup ids
    /// must be unique among the setups registered since the last stop.
    /// </summary>
    private void RegisterMultitrackMusic(AudioMultiTrackSetup setup)
    {
        string id = setup.m_id;

        // Set up our Audio Source object
        GameObject musicObject = new GameObject(id);
        musicObject.transform.parent = gameObject.transform;

        // Create our multi-music MonoBehaviourS
        AudioMultiTrackMusic audioMultiMusic = musicObject.AddComponent<AudioMultiTrackMusic>();
        m_multitrackMusicDict.Add(id, audioMultiMusic);

        GetMultitrackMusic(id).SetUpMultiMusic(setup);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown id. This stops the music at once and
    /// does not queue its GameObject for destruction.
    /// </summary>
    private void UnRegisterMultitrackMusic(string id)
    {
        m_multitrackMusicDict[id].StopMultiMusicInstant();
        m_multitrackMusicDict.Remove(id);
    }

    /// <summary>
    /// Entries are copied into the purge list before the dictionary is cleared, so each object can
    /// still be destroyed later by UpdateMultiTrackMusic once it reports ready.
    /// </summary>
    public void StopAllCurrentMultiTrackMusic()
    {
        foreach (KeyValuePair<string, AudioMultiTrackMusic> entry in m_multitrackMusicDict)
        {
            AudioMultiTrackMusic multimusic = entry.Value;
            m_multitrackMusicPurgeList.Add(multimusic);
            multimusic.SignalStopAndPurge();
        }

        m_multitrackMusicDict.Clear();
    }

    /// <summary>
    /// Ready objects are gathered first and removed in a second loop, because removing items from
    /// m_multitrackMusicPurgeList while enumerating it would throw InvalidOperationException.
    /// Objects that are not ready stay for a later frame.
    /// </summary>
    private void UpdateMultiTrackMusic()
    {
        // Do we have any purge listed objects?
        if (m_multitrackMusicPurgeList.Count > 0)
        {
            List<AudioMultiTrackMusic> purgeMusicList = new List<AudioMultiTrackMusic>();

            int toDestroy = 0;
            foreach (AudioMultiTrackMusic multi in m_multitrackMusicPurgeList)
            {
                if(multi.GetIsReadyToPurge())
                {
                    purgeMusicList.Add(multi);
                }
                toDestroy++;
            }

            foreach(AudioMultiTrackMusic multi in purgeMusicList)
            {
                Destroy(multi.gameObject);
                m_multitrackMusicPurgeList.Remove(multi);
            }
        }
    }

    private void RemoveLegacySceneMultiTrackMusic(GameObject parent)
    {
        // Without this extra check, we will complain about not finding the game object every single time we switch scenes in non ava beats scenes. This is because 
        // they are never going to have these game objects, but we always call this function. Probably fine to remove the warning at a lower level, but also this check
        // would save time not grabbing the game object every frame.
        if (parent.FindGameObject(SCENE_MULTITRACK_MUSIC_SETUP) != null)
        {
            Destroy(parent.FindGameObject(SCENE_MULTITRACK_MUSIC_SETUP));
        }
    }

    /// <summary>
    /// This function is called when a legacy scene has the old style multitrack system in place
    /// This function then duplicates the old style audio clips and also creates the setup object
    /// The setup object is then used by our dct loader to copy the audio clips swaping name location
    /// </summary>
    /// <param name="parent"></param>
    public void InjectLegacySceneMultiTrackMusic(GameObject parent)
    {
        // The local variable hides the component's gameObject property. The setup goes under
        // parent, which SetupPendingMultitrackMusic passes as the manager's own object.
        GameObject gameObject;
        gameObject = new GameObject(SCENE_MULTITRACK_MUSIC_SETUP);
        gameObject.transform.parent = parent.transform;
        AudioMultiTrackSetup audioMuliTrackSetup = gameObject.AddComponent<AudioMultiTrackSetup>();

        // A fixed id, so GetSceneMultitrackMusic finds the resulting music. The tempo is fixed at
        // 128 bpm in 4/4 for every legacy scene.
        audioMuliTrackSetup.m_id = SCENE_MULTITRACK_MUSIC;
        audioMuliTrackSetup.m_bpm = 128;
        audioMuliTrackSetup.m_timeSignatureNumerator = 4;
        audioMuliTrackSetup.m_timeSignitureDenominator = 4;

        audioMuliTrackSetup.m_startClips = new List<AudioClip>();
        // Unity's bool conversion is false for a null or destroyed clip, so missing slots are
        // skipped and later clips shift down: with only start_01 and start_03 found, m_startClips
        // is [start_01, start_03]. Each field is nulled after use so a later scene without that
        // clip can't reuse it.
        if (m_multiTrackStart01)
        {
            audioMuliTrackSetup.m_startClips.Add(m_multiTrackStart01);
            m_multiTrackStart01 = null;
        }
        if (m_multiTrackStart02)
        {
            audioMuliTrackSetup.m_startClips.Add(m_multiTrackStart02);
            m_multiTrackStart02 = null;
        }
        if (m_multiTrackStart03)
        {
            audioMuliTrackSetup.m_startClips.Add(m_multiTrackStart03);
            m_multiTrackStart03 = null;
        }
        if (m_multiTrackStart04)
        {
            audioMuliTrackSetup.m_startClips.Add(m_multiTrackStart04);
            m_multiTrackStart04 = null;
        }

        audioMuliTrackSetup.m_loopClips = new List<AudioClip>();
        if (m_multiTrackLoop01)
        {
            audioMuliTrackSetup.m_loopClips.Add(m_multiTrackLoop01);
            m_multiTrackLoop01 = null;
        }

        if (m_multiTrackLoop02)
        {
            audioMuliTrackSetup.m_loopClips.Add(m_multiTrackLoop02);
            m_multiTrackLoop02 = null;
        }

        if (m_multiTrackLoop03)
        {
            audioMuliTrackSetup.m_loopClips.Add(m_multiTrackLoop03);
            m_multiTrackLoop03 = null;
        }

        if (m_multiTrackLoop04)
        {
            audioMuliTrackSetup.m_loopClips.Add(m_multiTrackLoop04);
            m_multiTrackLoop04 = null;
        }

        audioMuliTrackSetup.m_endClips = new List<AudioClip>();
        if (m_multiTrackEnd01)
        {
            audioMuliTrackSetup.m_endClips.Add(m_multiTrackEnd01);
            m_multiTrackEnd01 = null;
        }

        if (m_multiTrackEnd02)
        {
            audioMuliTrackSetup.m_endClips.Add(m_multiTrackEnd02);
            m_multiTrackEnd02 = null;
        }

        if (m_multiTrackEnd03)
        {
            audioMuliTrackSetup.m_endClips.Add(m_multiTrackEnd03);
            m_multiTrackEnd03 = null;
        }

        if (m_multiTrackEnd04)
        {
            audioMuliTrackSetup.m_endClips.Add(m_multiTrackEnd04);
            m_multiTrackEnd04 = null;
        }

        audioMuliTrackSetup.m_lockedTracks = null;
    }

    //
    // TEMP MULTITRACK MUSIC SETUP DURING BACKWARDS COMPATIBILITY[BEGIN]
    //

    // Audio Clips to pass through to the multimusic objects
    private AudioClip m_multiTrackStart01;
    private AudioClip m_multiTrackStart02;
    private AudioClip m_multiTrackStart03;
    private AudioClip m_multiTrackStart04;
    private AudioClip m_multiTrackLoop01;
    private AudioClip m_multiTrackLoop02;
    private AudioClip m_multiTrackLoop03;
    private AudioClip m_multiTrackLoop04;
    private AudioClip m_multiTrackEnd01;
    private AudioClip m_multiTrackEnd02;
    private AudioClip m_multiTrackEnd03;
    private AudioClip m_multiTrackEnd04;

    /// <summary>
    /// Checks each fixed name in order and stores the source's clip in the matching slot; a later
    /// source with the same name overwrites an earlier one. The source itself is left with no mixer
    /// group assigned.
    /// </summary>
    private bool ExtractMultiTrackMusicFromScene(string sourceName, AudioSource source)
    {

        if (sourceName.Contains("multitrack_start_01"))
        {
            m_multiTrackStart01 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_start_02"))
        {
            m_multiTrackStart02 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_start_03"))
        {
            m_multiTrackStart03 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_start_04"))
        {
            m_multiTrackStart04 = source.clip;
            return true;
        }

        if (sourceName.Contains("multitrack_loop_01"))
        {
            m_multiTrackLoop01 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_loop_02"))
        {
            m_multiTrackLoop02 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_loop_03"))
        {
            m_multiTrackLoop03 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_loop_04"))
        {
            m_multiTrackLoop04 = source.clip;
            return true;
        }

        if (sourceName.Contains("multitrack_end_01"))
        {
            m_multiTrackEnd01 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_end_02"))
        {
            m_multiTrackEnd02 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_end_03"))
        {
            m_multiTrackEnd03 = source.clip;
            return true;
        }
        if (sourceName.Contains("multitrack_end_04"))
        {
            m_multiTrackEnd04 = source.clip;
            return true;
        }

        // Not multitrack music
        return false;
    }

    //
    // TEMP MULTITRACK MUSIC SETUP DURING BACKWARDS COMPATIBILITY[END]
    //

    //
    // TEMP TRACKLIST MUSIC SETUP DURING BACKWARDS COMPATIBILITY[BEGIN]
    //

    private void CreateTrackListPlayer()
    {
        // A child of the manager, so it survives across SetSceneAudio calls for as long as the
        // manager does.
        m_trackListMusicPlayerObject = new GameObject("TrackListMusicPlayer");
        m_trackListMusicPlayerObject.transform.parent = gameObject.transform;

        m_trackListMusicPlayerObject.AddComponent<AudioTrackListMusicPlayer>();

        m_trackListMusicPlayer = m_trackListMusicPlayerObject.GetComponent<AudioTrackListMusicPlayer>();
    }

    /// <summary>
    /// Nulls both references so that SetupPendingTrackListMusic creates a fresh player the next
    /// time a scene has track-list music.
    /// </summary>
    private void DestroyTrackListPlayer()
    {
        m_trackListMusicPlayer.StopMusicInstant();

        Destroy(m_trackListMusicPlayerObject);

        m_trackListMusicPlayer = null;
        m_trackListMusicPlayerObject = null;
    }

    /// <summary>
    /// Any name containing 'tracklistmusic_' adds its clip, and clips stay in scan order.
    /// </summary>
    private bool ExtractTrackListMusicFromScene(string sourceName, AudioSource source)
    {
        if (sourceName.Contains("tracklistmusic_"))
        {
            m_trackListMusicList.Add(source.clip);
            return true;
        }

        // Not tracklist music
        return false;
    }

    /// <summary>
    /// Null when no player exists: before the first scene with track-list music, or after a scene
    /// without it.
    /// </summary>
    public IAudioTrackListMusicPlayer GetAudioTrackListMusicPlayer()
    {
        return m_trackListMusicPlayer;
    }

    /// <summary>
    /// Attached by ExtractMusicMuffleZones. Each trigger event sets the Music mix's LPF override
    /// outright rather than counting, so with overlapping zones the latest enter or exit decides.
    /// Any collider entering the trigger counts.
    /// </summary>
    class AudioMusicMuffle : MonoBehaviour
    {
        void OnEnable()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            Services.AudioManager.MuffleMusic(true);
        }
        private void OnTriggerExit(Collider other)
        {
            Services.AudioManager.MuffleMusic(false);
        }
    }

    /// <summary>
    /// Matches colliders whose lowercased GameObject name is exactly 'musicmuffle', including
    /// inactive ones, and makes them triggers so the muffle component receives OnTriggerEnter and
    /// OnTriggerExit.
    /// </summary>
    private void ExtractMusicMuffleZones(GameObject scene)
    {
        List<Collider> colliderList = new List<Collider>();
        scene.transform.GetComponentsInChildren(true, colliderList);

        if (colliderList.Count <= 0)
            return;

        foreach (Collider c in colliderList)
        {
            if (c.gameObject.name.ToLower() == "musicmuffle")
            {
                c.gameObject.AddComponent<AudioMusicMuffle>();
                c.isTrigger = true;
            }
        }
    }

    /// <summary>
    /// true caps the Music cutoff at 200 Hz. false sets the cap back to 22000, which through
    /// SetLPFOverride restores the menu or normal cutoff. The Music mix must be in the list, since
    /// the lookup result is used directly.
    /// </summary>
    public void MuffleMusic(bool yes)
    {
        GetAudioMixer(AudioType.Music).SetLPFOverride(yes ? 200.0f : GARRAREXAudioMix.MIX_LOW_PASS_OFF);
    }
}

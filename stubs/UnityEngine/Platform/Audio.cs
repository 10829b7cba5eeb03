// Stand-in for the Unity engine (UnityEngine.AudioModule): clips keep their samples, sources their settings and
// whether they play (until the clip's length has passed, unless looping); nothing is heard. The one microphone hears a
// steady tone (a voice's stand-in) while it records: its clip fills as time passes.
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24
    }

    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public enum AudioClipLoadType
    {
        DecompressOnLoad = 0,
        CompressedInMemory = 1,
        Streaming = 2
    }

    public enum FFTWindow
    {
        Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public enum AudioSpeakerMode
    {
        Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7
    }

    public sealed partial class AudioClip : Object
    {
        float[] m_Data = new float[0];
        AudioDataLoadState m_LoadState = AudioDataLoadState.Loaded;

        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        /// <summary>
        /// No checks here: a length or channel count not above zero gives an empty buffer, and
        /// stream is ignored. Unity throws an ArgumentException when the length, channel count or
        /// frequency is not above zero.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[Math.Max(0, lengthSamples * channels)] };
        /// <summary>
        /// The reader callback is dropped, so the clip starts silent. Unity calls it for sample
        /// data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
            => Create(name, lengthSamples, channels, frequency, stream);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => Create(name, lengthSamples, channels, frequency, stream);

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public bool isReadyToPlay => m_LoadState == AudioDataLoadState.Loaded;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;
        public bool ambisonic => false;
        public bool loadInBackground => false;
        public AudioDataLoadState loadState => m_LoadState;

        public bool LoadAudioData()
        {
            m_LoadState = AudioDataLoadState.Loaded;
            return true;
        }
        public bool UnloadAudioData()
        {
            m_LoadState = AudioDataLoadState.Unloaded;
            return true;
        }
        /// <summary>
        /// Reads past the end give zeros here, and the result is always true. Unity wraps around to
        /// the clip's start instead. For example, with 100 mono samples, offset 90 and 20 slots,
        /// here slots 10 to 19 get 0.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++) data[i] = start + i < m_Data.Length ? m_Data[start + i] : 0f;
            return true;
        }
        /// <summary>
        /// Writing past the end grows the buffer here, while samples stays as created. Unity wraps
        /// the overflow to the clip's start. Microphone.Heard splits its writes at the clip's end
        /// itself.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (start + data.Length > m_Data.Length) Array.Resize(ref m_Data, start + data.Length);
            Array.Copy(data, 0, m_Data, start, data.Length);
            return true;
        }
    }

    public partial class AudioSource : Behaviour
    {
        float m_StartedAt = float.NaN;   // NaN: not started (a seek early in the run may start it before time 0)
        bool m_Paused;
        float m_PausedAt;                // a paused source keeps its time, and goes on from it (UnPause, or Play as in the engine)

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time
        {
            get { return isPlaying || m_Paused && !float.IsNaN(m_StartedAt) && clip != null ? ((m_Paused ? m_PausedAt : Time.time) - m_StartedAt) % Mathf.Max(clip != null ? clip.length : 0f, 1e-6f) : 0f; }
            set { m_StartedAt = (m_Paused ? m_PausedAt : Time.time) - value; }
        }
        public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { if (clip != null) time = (float)value / clip.frequency; } }
        public bool isPlaying => !m_Paused && !float.IsNaN(m_StartedAt) && clip != null && (loop || Time.time - m_StartedAt < clip.length);
        public bool isVirtual => false;

        public void Play() { if (m_Paused && !float.IsNaN(m_StartedAt)) { UnPause(); return; } m_StartedAt = Time.time; m_Paused = false; }
        /// <summary>
        /// The delay, counted in samples in Unity, is ignored here: play starts at once.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { m_StartedAt = Time.time + delay; m_Paused = false; }
        /// <summary>
        /// The scheduled time is ignored here and play starts at once. The two setters below do
        /// nothing.
        /// </summary>
        public void PlayScheduled(double time) => Play();
        public void SetScheduledStartTime(double time) { }
        public void SetScheduledEndTime(double time) { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_StartedAt = float.NaN; }
        public void Pause() { if (!m_Paused) { m_PausedAt = Time.time; m_Paused = true; } }
        public void UnPause() { if (m_Paused) { m_StartedAt += Time.time - m_PausedAt; m_Paused = false; } }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public static void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public partial struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed partial class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);

        static AudioConfiguration s_Config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512 };

        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

        public static double dspTime => Time.realtimeSinceStartupAsDouble;
        public static int outputSampleRate => s_Config.sampleRate;
        public static AudioSpeakerMode speakerMode { get { return s_Config.speakerMode; } set { s_Config.speakerMode = value; } }
        public static AudioSpeakerMode driverCapabilities => AudioSpeakerMode.Stereo;
        public static AudioConfiguration GetConfiguration() => s_Config;
        public static bool Reset(AudioConfiguration config)
        {
            s_Config = config;
            OnAudioConfigurationChanged?.Invoke(false);
            return true;
        }
        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = s_Config.dspBufferSize;
            numBuffers = 4;
        }
    }

    public sealed partial class Microphone
    {
        const float Tone = 220f;
        const float Loudness = 0.25f;

        static AudioClip s_Clip;
        static bool s_Loop;
        static float s_StartedAt;
        static int s_Filled;

        /// <summary>Records into a new clip of lengthSec seconds (looping over it when loop is set, else stopping at its end).</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (lengthSec <= 0 || frequency <= 0) return null;
            s_Clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            s_Loop = loop;
            s_StartedAt = Time.realtimeSinceStartup;
            s_Filled = 0;
            return s_Clip;
        }

        public static void End(string deviceName)
        {
            Heard();
            s_Clip = null;
        }

        /// <summary>The sample the recording has reached in its clip.</summary>
        public static int GetPosition(string deviceName)
        {
            if (s_Clip == null) return 0;
            int heard = Heard();
            return s_Loop ? heard % s_Clip.samples : Math.Min(heard, s_Clip.samples);
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        /// <summary>Writes the tone heard since the last call into the clip; the samples heard since the start.</summary>
        static int Heard()
        {
            if (s_Clip == null) return 0;
            int heard = (int)((Time.realtimeSinceStartup - s_StartedAt) * s_Clip.frequency);
            int end = s_Loop ? heard : Math.Min(heard, s_Clip.samples);
            if (end > s_Filled)
            {
                int count = Math.Min(end - s_Filled, s_Clip.samples);
                var samples = new float[count];
                for (int i = 0; i < count; i++) samples[i] = Loudness * Mathf.Sin(2f * Mathf.PI * Tone * (end - count + i) / s_Clip.frequency);
                int at = (end - count) % s_Clip.samples;
                int first = Math.Min(count, s_Clip.samples - at);
                s_Clip.SetData(samples.AsSpan(0, first).ToArray(), at);
                if (first < count) s_Clip.SetData(samples.AsSpan(first).ToArray(), 0);
                s_Filled = end;
            }
            return heard;
        }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> m_Values = new System.Collections.Generic.Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        /// <summary>
        /// Any name is accepted and gives true here. Unity returns false when the mixer exposes no
        /// parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }
        /// <summary>
        /// Only names set through SetFloat are found here. Unity reads any exposed parameter's
        /// current value.
        /// </summary>
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Values.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
        /// <summary>
        /// Makes a new snapshot for any name here. Unity gives null when the mixer has no snapshot
        /// of that name.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name };
    }

    public partial class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }

    public partial class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }

    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1
    }
}

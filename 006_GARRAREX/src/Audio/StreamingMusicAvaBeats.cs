/*
 * Streams a looping music track from a URL into a single AudioSource and reports state changes and
 * track ends through callbacks. PlayStreamFromUrl stops any different current track, stops the
 * StreamingMusic service and builds a UWRAudioStream. Each frame, Update attaches the stream's
 * clip once it is ready, starts playback when the clip has loaded, keeps the source playing unless
 * paused, records TimeCode, then steps fades and checks for the track end. Because the clip loops,
 * the end of the track is detected when playback time jumps backwards. Most public methods do
 * nothing unless IsReady holds.
 */
using System;
using GARRAREX;
using GARRAREX.Audio;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Audio
{

    [GARRAREX.ServiceImplementation]
    public class StreamingMusicAvaBeats : MonoBehaviour
    {

        public enum State
        {
            PAUSED,
            PLAYING,
            ERROR
        }
        private enum eFadeType
        {
            None = 0,
            FadeIn,
            FadeOut
        }

        /// <summary>
        /// Receives the URL that just finished. The URL is captured before StopStreaming empties
        /// MusicURLOnline.
        /// </summary>
        public Action<string> TrackFinishedCallback;
        /// <summary>
        /// Receives the new state and the current MusicURLOnline. Calls made with shouldReport
        /// false skip it.
        /// </summary>
        public Action<State, string> TrackStateChange;

        private eFadeType m_FadeType = eFadeType.None;

        private bool m_Played = false;
        private bool m_Paused = false;

        public float TimeCode { get; set; }

        /// <summary>
        /// Returns 0 when there is no source or no clip yet, so callers never see a missing length.
        /// </summary>
        public float StreamLength
        {
            get
            {
                if (m_AudioSourceCache == null)
                {
                    return 0.0f;
                }

                if (m_AudioSourceCache.clip != null)
                {
                    return m_AudioSourceCache.clip.length;
                }
                return 0.0f;
            }
        }

        public string MusicURLOnline { get; set; }
        public bool IsPlaying { get; set; } = false;
        public bool IsPaused
        {
            get { return m_Paused; }
        }

        private AudioSource m_AudioSourceCache { get; set; } = null;

        private IAudioStream m_AudioStream { get; set; } = null;

        public AudioDataLoadState LoadState
        {
            get { return m_AudioStream.GetAudioClip().loadState;  }
        }

        private AudioType m_AudioType = AudioType.MPEG;

        /// <summary>
        /// m_Volume is the fade level, between 0 and 1. The source volume is m_Volume *
        /// m_MaxVolume, and no shown code changes m_MaxVolume from 1.
        /// </summary>
        private float m_Volume = 1.0f;
        private float m_MaxVolume = 1.0f;

        /// <summary>
        /// Returns NaN rather than 0 when there is no source, so "no source" can be told apart from
        /// "at the start".
        /// </summary>
        public float GetCacheTime()
        {
            if (m_AudioSourceCache != null)
            {
                return m_AudioSourceCache.time;
            }
            return float.NaN;
        }

        private void NotifyState(State eState)
        {
            TrackStateChange.AttemptInvoke(eState, MusicURLOnline);
        }

        private void Awake()
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            m_AudioSourceCache = gameObject.GetOrAddComponent<AudioSource>();
        }

        /// <summary>
        /// Requires a source, a registered StreamingMusicAvaBeats service and a live stream, so it
        /// is false between StopStreaming and the next PlayStream.
        /// </summary>
        private bool IsReady()
        {
            return (null != m_AudioSourceCache) && (Services.Ref.StreamingMusicAvaBeats.Exists) && m_AudioStream != null;
        }

        private void Update()
        {
            if (!IsReady())
                return;

            // IsPlaying is refreshed before the pause check so that it stays accurate while
            // paused.
            IsPlaying = m_AudioSourceCache.isPlaying;
            if (m_Paused)
                return;

            if (null != m_AudioStream && m_AudioStream.IsReady() && !m_AudioStream.HasErrored())
            {
                // On the first ready frame the clip is only assigned. Playback starts on a later
                // frame once its loadState is Loaded.
                if (m_AudioSourceCache.clip == null)
                {
                    m_AudioSourceCache.clip = m_AudioStream.GetAudioClip();
                }
                else if (!m_Played && (m_AudioSourceCache.clip.loadState == AudioDataLoadState.Loaded))
                {
                    // m_Played makes PlayAudioClip and its PLAYING report run once per stream.
                    // PlayStream and StopStreaming reset it.
                    PlayAudioClip();
                }
            }

            // Restarts the source whenever it has a clip but is not playing. A pause is not
            // undone, because paused frames have already returned above.
            if (null != m_AudioSourceCache && null != m_AudioSourceCache.clip && !m_AudioSourceCache.isPlaying)
            {
                m_AudioSourceCache.Play();
            }

            TimeCode = m_AudioSourceCache.time;

            UpdateFade();
        }

        private void PlayAudioClip()
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            if (IsReady() && null != m_AudioSourceCache.clip)
            {
                // Looping is what makes playback time wrap to the start, and CheckAndFadeSongOut
                // relies on that wrap to detect the end of the track.
                m_AudioSourceCache.loop = true;
                m_AudioSourceCache.Play();

                m_Played = true;
                m_Paused = false;
                NotifyState(State.PLAYING);
            }
        }

        protected void OnDestroy()
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");
            StopStreaming();
        }

        public void FadeOut()
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            if (IsReady())
            {
                m_FadeType = eFadeType.FadeOut;
            }
        }

        public void FadeIn()
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            if (IsReady())
            {
                m_FadeType = eFadeType.FadeIn;
            }
        }

        public void PauseStream(bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            // Acts only on a source that is playing. Setting m_Paused makes Update skip playback
            // and fades until UnpauseStream or StopStreaming clears it.
            if (IsReady() && null != m_AudioSourceCache && m_AudioSourceCache.isPlaying)
            {
                m_Paused = true;
                m_AudioSourceCache.Pause();
                if (shouldReport)
                {
                    NotifyState(State.PAUSED);
                }
            }
        }


        /// <summary>
        /// 取消暂停
        /// </summary>
        public void UnpauseStream(bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            // Acts only when the pause flag is set and a stopped source still has a clip, so it
            // cannot start a stream that was fully stopped.
            if (IsReady() && !m_AudioSourceCache.isPlaying && null != m_AudioSourceCache.clip && m_Paused)
            {
                m_Paused = false;
                m_AudioSourceCache.Play();
                if (shouldReport)
                {
                    NotifyState(State.PLAYING);
                }
            }
        }

        public void PlayStreamFromUrl(string url, bool shouldFadeIn, bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            // A current stream is stopped only when the new URL differs. Requesting the same URL
            // makes PlayStream resume it if paused, or replace it otherwise.
            if (url != MusicURLOnline && !string.IsNullOrEmpty(MusicURLOnline))
            {
                FadeOut();
                StopStreaming(shouldReport);
            }

            // Called on every request, so this player and the StreamingMusic service never sound
            // together.
            Services.StreamingMusic.StopStreaming();
            // Resetting the last observed time keeps the new track's starting time from looking
            // like a wrap of the old one.
            _lastObservedTime = -1f;
            MusicURLOnline = url;

            if (shouldFadeIn)
                FadeIn();

            PlayStream(url, shouldReport);
        }

        private void PlayStream(string url, bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            // A paused stream is resumed regardless of the URL passed in, instead of loading a new
            // one.
            if (m_Paused)
            {
                UnpauseStream(shouldReport);
            }
            else if (GetAudioType(url) != AudioType.UNKNOWN)
            {
                LogService.Log("Starts UWRAudioStream " + url);
                m_AudioType = GetAudioType(url);
                // Disposing the old stream and clearing the clip lets Update attach the new clip,
                // and the reset m_Played lets it start.
                if (null != m_AudioStream)
                {
                    m_AudioStream.Dispose();
                    m_AudioSourceCache.clip = null;
                    m_Played = false;
                }
                m_AudioStream = new UWRAudioStream(Globals.EvaluateCDNUrl(url), m_AudioType);

                // Retries once. If the rebuilt stream also reports an error, ERROR is reported;
                // otherwise PLAYING is reported.
                if (m_AudioStream.HasErrored())
                {
                    m_AudioStream.Dispose();
                    m_AudioStream = new UWRAudioStream(Globals.EvaluateCDNUrl(url), m_AudioType);
                    if (m_AudioStream.HasErrored())
                    {
                        if (shouldReport)
                        {
                            NotifyState(State.ERROR);
                        }
                    }
                    else
                    {
                        if (shouldReport)
                        {
                            NotifyState(State.PLAYING);
                        }
                    }
                }
                else
                {
                    if (shouldReport)
                    {
                        NotifyState(State.PLAYING);
                    }
                }
            }
            else
            {
                LogService.Log($"SFX streaming unsupported on this platform");
            }
        }

        /// <summary>
        /// Clearing the last observed time keeps a backward seek from being read as the track
        /// ending. A paused stream resumes after seeking.
        /// </summary>
        public void Seek(float offset, bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            if (IsReady())
            {
                m_AudioSourceCache.time = offset;
                _lastObservedTime = -1f;
                
                if (IsPaused)
                {
                    UnpauseStream(shouldReport);
                }
            }
        }
        
        /// <summary>
        /// Resets the fade, the pause state, the URL and the stream. Because MusicURLOnline is left
        /// empty, the next PlayStreamFromUrl has nothing to stop. Listeners are told PAUSED, as
        /// there is no separate stopped state.
        /// </summary>
        public void StopStreaming(bool shouldReport = true)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");
            if (IsReady())
            {
                m_FadeType = eFadeType.None;
                m_Played = false;
                m_Paused = false;
                m_AudioSourceCache.Stop();
                IsPlaying = false;
                _lastObservedTime = -1f;
                MusicURLOnline = String.Empty;

                if (null != m_AudioStream)
                {
                    m_AudioStream.Dispose();
                    m_AudioStream = null;
                    m_AudioSourceCache.clip = null;
                }

                if (shouldReport)
                {
                    NotifyState(State.PAUSED);
                }

            }
        }

        /// <summary>
        /// Each frame moves the fade level by Time.deltaTime. At 60 fps that is about 0.0167 a
        /// step, so a full fade from 1 to 0 takes about 60 frames, or 1 s. Fade-in clamps at
        /// m_MaxVolume; fade-out clamps at 0 and then stops the stream.
        /// </summary>
        private void UpdateFade()
        {
            if (!IsReady())
                return;

            CheckAndFadeSongOut();

            if (m_AudioSourceCache.clip != null)
            {
                if (m_FadeType != eFadeType.None)
                {
                    if (m_FadeType == eFadeType.FadeIn)
                    {
                        float curVolume = m_Volume + Time.deltaTime >= m_MaxVolume ? m_MaxVolume : m_Volume + Time.deltaTime;
                        SetVolume(curVolume);

                        if (curVolume >= m_MaxVolume)
                        {
                            m_FadeType = eFadeType.None;
                        }
                    }
                    else if (m_FadeType == eFadeType.FadeOut)
                    {
                        float curVolume = m_Volume - Time.deltaTime <= 0 ? 0 : m_Volume - Time.deltaTime;
                        SetVolume(curVolume);

                        if (curVolume <= 0)
                        {
                            m_FadeType = eFadeType.None;
                            StopStreaming();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A value of -1 means no sample yet, and the end check is skipped until a positive time
        /// has been recorded.
        /// </summary>
        private float _lastObservedTime = -1;
        /// <summary>
        /// Real time of the last detected track end, or -1 if none has been detected.
        /// </summary>
        private float _lastTrigger = -1;

        private void CheckAndFadeSongOut()
        {
            if (IsReady() && m_AudioSourceCache && m_AudioSourceCache.clip != null)
            {
                float newTime = m_AudioSourceCache.time;
                if (_lastObservedTime > 0) {
                    bool last = false;
                    if (_lastTrigger < 0) {
                        last = true;
                    }
                    else if (Time.realtimeSinceStartup - _lastTrigger > 3) { // ~ 3 s to dedup bounces
                        last = true;
                    }

                    // A wrap is detected when time moves backwards, for example from 183.9 s to
                    // 0.02 s. It counts only if no end was detected in the last 3 s of real time.
                    if (newTime > 0 && newTime < _lastObservedTime && last) {
                        _lastObservedTime = -1;
                        string finishedUrl = MusicURLOnline;
                        FadeOut();
                        StopStreaming();
                        TrackFinishedCallback.AttemptInvoke(finishedUrl);
                        _lastTrigger = Time.realtimeSinceStartup;
                    }
                }

                _lastObservedTime = newTime;
            }
        }

        /// <summary>
        /// Stores the unscaled level as the fade base, so fades continue from the value set here.
        /// </summary>
        public void SetVolume(float fVolume)
        {
            if (IsReady())
            {
                m_AudioSourceCache.volume = fVolume * m_MaxVolume;
                m_Volume = fVolume;
                LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}" + ",m_AudioSourceCache.volume=" + m_AudioSourceCache.volume + ",fVolume=" + m_MaxVolume);
            }
        }

        private AudioType GetAudioType(string uri)
        {
            LogService.Log($"{System.Reflection.MethodBase.GetCurrentMethod().Name}");

            AudioType audioType = AudioType.UNKNOWN;
            if (!string.IsNullOrEmpty(uri))
            {
                // Uses the last three characters, lowercased. For example, "a.MP3" gives MPEG and
                // "b.wav" gives WAV. "c.ogg", or a URL ending in a query string, asserts and
                // returns UNKNOWN, which PlayStream logs as unsupported. A null or empty URI also
                // returns UNKNOWN.
                string theExt = uri.Substring(uri.Length - 3).ToLower();

                if (theExt.Equals("mp3"))
                {
                    audioType = AudioType.MPEG;
                }
                else if (theExt.Equals("wav"))
                {
                    audioType = AudioType.WAV;
                }
                else
                {
                    DebugAssert.Assert(false, "Unsuported Extension: {0} - URI: {1}", theExt, uri);
                }
            }
            return audioType;
        }
    }
}

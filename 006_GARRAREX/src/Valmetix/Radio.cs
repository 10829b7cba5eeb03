/*
 * Plays a station's current track in sync with shared sync-point messages, while the player stays
 * in the area those messages are for. OnAuxData passes each message to Take, which decides the
 * area, track and position and records them through Apply as a target state with a time anchor.
 * Update runs Tick at most every half second of unscaled time. Tick compares that target with what
 * is loaded, starts a stream, waits for its clip, starts it at the extrapolated position, corrects
 * drift and marks the track finished near its end. Release tears down stream, clip and source
 * together and lifts the mute on scene music that playback applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Audio;

namespace Valmetix
{
    public class Radio : MonoBehaviour
    {
        public const string SettingKey = "Valmetix_Radio";

        public const string Station = "requests";

        /// <summary>
        /// Wanted reads this preference and treats a missing value as on.
        /// </summary>
        const string WantedPref = "valmetix.radio.on";

        const string AreaKey = "avabeats";

        const string FallbackStandby = "req64";

        const float TickSeconds = 0.5f;

        // Past this the playing source is snapped back to the expected position.
        const double DriftSeconds = 3;

        // Ages outside this range are ignored.
        const double MaxAgeSeconds = 60;

        /// <summary>
        /// A track within this many seconds of its clip length counts as played through.
        /// </summary>
        const double EndMargin = 1;

        const float RetrySeconds = 3;
        /// <summary>
        /// Together with RetrySeconds this gives growing retry delays. Once three failures are
        /// reached, nothing loads until the slot changes or playback restarts, because that is what
        /// resets m_Failures.
        /// </summary>
        const int Attempts = 3;

        // Idle ticks to wait for a clip to report Loaded. At TickSeconds this is a
        // 10-second ceiling.
        const int PatientTicks = 20;

        static Radio s_Instance;

        AudioSource m_Source;
        GARRAREX.Audio.UWRAudioStream m_Stream;
        AudioClip m_Clip;
        /// <summary>
        /// Tick compares this with m_Slot, the target from messages, and reloads whenever they
        /// differ.
        /// </summary>
        string m_Loaded;       // slot the current request was made for
        string m_Slot;
        bool m_Playing;
        /// <summary>
        /// Set by Apply and read by Expected, which extrapolates from it.
        /// </summary>
        double m_Anchor;    // where the track is believed to be at m_AnchorAt
        /// <summary>
        /// Seconds of realtime since startup, from Now.
        /// </summary>
        double m_AnchorAt;
        /// <summary>
        /// -1 means no area is known.
        /// </summary>
        int m_Area = -1;
        string m_Finished;     // slot already played through, so the margin check can't restart it
        double m_FinishedLength;
        int m_Failures;
        float m_RetryAt;
        float m_NextTick;
        bool m_Muting;
        int m_Waits;               // idle ticks spent on a clip that hasn't reported Loaded yet
        string m_Mismatch;         // last area mismatch logged, so the reason is said once
        string m_Stomp;            // last empty-station message logged, so it is said once

        bool m_OnAir;

        public static bool Wanted => PlayerPrefs.GetInt(WantedPref, 1) == 1;
        /// <summary>
        /// On air also requires that the player is still in the area the last message was for.
        /// </summary>
        public static bool OnAir => s_Instance != null && s_Instance.m_OnAir
                                    && s_Instance.m_Area >= 0 && s_Instance.m_Area == CurrentArea();

        /// <summary>
        /// Calling this again does nothing. DontDestroyOnLoad keeps the single component alive
        /// across scene loads.
        /// </summary>
        public static void Install()
        {
            if (s_Instance != null)
            {
                return;
            }

            var go = new GameObject("ValmetixRadio");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<Radio>();
        }

        public static void SetWanted(bool on)
        {
            PlayerPrefs.SetInt(WantedPref, on ? 1 : 0);
            PlayerPrefs.Save();
            Log("wanted " + (on ? "on" : "off"));

            if (s_Instance != null)
            {
                // Zeroing the tick time makes the next Update act at once instead of after up to
                // half a second.
                s_Instance.m_NextTick = 0;
            }
        }

        public static void OnAuxData(Dictionary<string, object> message)
        {
            if (s_Instance == null || message == null)
            {
                return;
            }

            try
            {
                // The value under "stationID" is handed to Take as the serialized sync point text.
                // A value that is not a string becomes null and is treated as going off air.
                if (!message.TryGetValue("playlist", out var playlist) ||
                    !(playlist is Dictionary<string, object> station) ||
                    !station.TryGetValue("stationID", out var id))
                {
                    return;
                }

                s_Instance.Take(message, id as string);
            }
            catch (Exception e)
            {
                Log("could not read area data: " + e.Message);
            }
        }

        static void Log(string message)
        {
            // The message goes in as an argument to "{0}", so braces inside it are not read as
            // format items.
            Debug.unityLogger.logHandler.LogFormat(LogType.Log, null, "{0}", "[Valmetix.Radio] " + message);
        }

        static string Text(string format, params object[] values)
        {
            // Invariant culture keeps decimal points as periods in logs, whatever the device
            // locale.
            return string.Format(CultureInfo.InvariantCulture, format, values);
        }

        static double Now => Time.realtimeSinceStartupAsDouble;

        static int CurrentArea()
        {
            if (!GARRAREX.Services.Ref.LifeClient.Exists)
            {
                return -1;
            }

            var area = GARRAREX.Services.LifeClient.m_CurrentArea;
            return area == null ? -1 : area.areaId;
        }

        static double Age(long timestamp)
        {
            // Server ticks are converted to seconds. For example, a timestamp 2.5 s before server
            // time gives 2.5, while a negative age or one over 60 s gives 0.
            double age = (WebServices.ServerTime.Ticks - timestamp) / (double)TimeSpan.TicksPerSecond;

            return age >= 0 && age <= MaxAgeSeconds ? age : 0;
        }

        static IEnumerable Entries(string key)
        {
            // A string is excluded because it is itself IEnumerable. Any missing or malformed
            // piece yields an empty array, so callers just loop zero times.
            if (GARRAREX.Services.Configuration.GetValue<Dictionary<string, object>>("avabeats_channels", out var channels) &&
                channels != null && channels.TryGetValue(key, out var entries) &&
                entries is IEnumerable list && !(entries is string))
            {
                return list;
            }

            return new object[0];
        }

        static string StationSong()
        {
            // Returns the first song listed for the entry whose id equals Station, which Take
            // treats as the standby song. It returns empty when there is none.
            foreach (object entry in Entries(AreaKey))
            {
                if (!(entry is Dictionary<string, object> map) || !map.TryGetValue("id", out var id) ||
                    !Radio.Station.Equals(id as string) || !map.TryGetValue("songs", out var songs) ||
                    !(songs is IEnumerable songList) || songs is string)
                {
                    continue;
                }

                foreach (object song in songList)
                {
                    return song as string ?? string.Empty;
                }
            }

            return string.Empty;
        }

        static string ValidAddress(string id)
        {
            foreach (object entry in Entries("audio_urls"))
            {
                if (!(entry is Dictionary<string, object> map) || !map.TryGetValue("id", out var key) ||
                    !id.Equals(key as string) || !map.TryGetValue("value", out var url) ||
                    !(url is string address) || string.IsNullOrEmpty(address))
                {
                    continue;
                }

                return Globals.EvaluateCDNUrl(address);
            }

            // A null result makes Load stop retrying for this slot.
            return null;
        }

        void Awake()
        {
            // The source is fully 2D and does not loop. Tick decides when a track has finished
            // rather than letting the clip wrap.
            m_Source = gameObject.AddComponent<AudioSource>();
            m_Source.playOnAwake = false;
            m_Source.loop = false;
            m_Source.spatialBlend = 0;

            // Deliberately outside the mixer.
            m_Source.priority = 0;
            m_Source.volume = 1;
            m_Source.bypassReverbZones = true;
            m_Source.outputAudioMixerGroup = null;
        }

        // Every message lands here, including the ones that belong to another area.
        void Take(Dictionary<string, object> message, string text)
        {
            // The area starts as the player's own and may be overridden by "c" or by the sync
            // point.
            int current = CurrentArea();
            int area = current;
            if (message.TryGetValue("c", out var channel) && channel != null)
            {
                // A non-numeric channel throws here, and OnAuxData catches and logs it.
                area = Convert.ToInt32(channel, CultureInfo.InvariantCulture);
            }

            // Empty text means the station is off. That is applied only when it concerns the
            // current area.
            if (string.IsNullOrEmpty(text))
            {
                if (area == current)
                {
                    m_OnAir = false;
                    Apply(area, null, false, 0, "off");
                }

                return;
            }

            // A wrong type or a null result throws on the next lines, and OnAuxData catches it.
            var point = (AvaBeatsDataModel.AvaBeatsSyncPoint)Music.AvaBeats.ObjectSerialization.StringToObject(text);

            // A message with no channel reference takes its area from the sync point.
            if (!message.ContainsKey("c") && point.areaID > 0)
            {
                area = point.areaID;
            }

            // A message for another area is ignored.
            if (area != current)
            {
                // The dedupe key is such as "5>3", so a repeated mismatch is logged once until the
                // pair changes.
                string mismatch = area + ">" + current;
                if (mismatch != m_Mismatch)
                {
                    m_Mismatch = mismatch;
                    Log(Text("ignored area {0}, here is {1}", area, current));
                }

                return;
            }

            // A message with an empty station is ignored rather than treated as off air.
            if (string.IsNullOrEmpty(point.stationID))
            {
                string stomp = area + ">" + point.sender;
                if (stomp != m_Stomp)
                {
                    m_Stomp = stomp;
                    Log(Text("ignored a stomp on area {0} from {1}", point.sender, area));
                }

                return;
            }

            if (point.stationID != Station)
            {
                return;
            }

            m_OnAir = true;

            // A message naming no song, or the station's own standby song, has no track to play.
            bool playable = !string.IsNullOrEmpty(point.songId) && point.songId != StationSong();
            // A track plays only in the Open stream state. Other states keep the slot empty and
            // stop playback.
            bool playing = playable && point.streamState == AvaBeatsDataModel.AvaBeatsSyncPoint.StreamState.Open;
            double age = Age(point.timestamp);

            string label = playable ? point.streamState.ToString() : "Standby";
            // The stream position is advanced by the message's age. For example, streamPos 42.0
            // and age 1.5 anchor the track at 43.5.
            Apply(area, playing ? point.songId : null, playing, point.streamPos + age,
                Text("{0} {1} {2:0.000}s +{3:0.0}s area {4}", label, point.songId, point.streamPos, age, area));
        }

        void Apply(int area, string slot, bool playing, double position, string reason)
        {
            // changed only controls whether the reason is logged.
            bool changed = area != m_Area || slot != m_Slot || playing != m_Playing;

            // A new slot, or a switch into playing, gives loading a fresh set of attempts.
            if (slot != m_Slot || (playing && !m_Playing))
            {
                m_Failures = 0;
                m_RetryAt = 0;
            }

            // A different track coming round clears the finished mark.
            if (slot != m_Finished)
            {
                m_Finished = null;
            }

            m_Area = area;
            m_Slot = slot;
            m_Playing = playing;
            m_Anchor = position;
            m_AnchorAt = Now;

            // A track already played through is not started again near its end.
            if (playing && slot == m_Finished && position >= m_FinishedLength - EndMargin)
            {
                m_Playing = false;
            }

            if (!m_Playing && m_Loaded != null)
            {
                Release();
            }

            if (changed)
            {
                Log(reason);
            }

            m_NextTick = 0;
        }

        void Update()
        {
            // Unscaled time keeps ticking while timeScale is zero.
            float now = Time.unscaledTime;
            if (now < m_NextTick)
            {
                return;
            }

            m_NextTick = now + TickSeconds;

            try
            {
                Tick(now);
            }
            catch (System.Exception e)
            {
                Log("tick failed: " + e.Message);
                // After an exception everything loaded is dropped, and the next tick starts over
                // from the target state.
                Release();
            }
        }

        bool Here()
        {
            // Here requires a known area, a client in the InScene state and a matching current
            // area.
            if (m_Area < 0 || !GARRAREX.Services.Ref.LifeClient.Exists ||
                GARRAREX.Services.LifeClient.ClientState != LifeClient.eClientState.InScene)
            {
                return false;
            }

            return CurrentArea() == m_Area;
        }

        double Expected()
        {
            // For example, an anchor of 43.5 set at Now 100 gives 53.5 at Now 110.
            return m_Anchor + (Now - m_AnchorAt);
        }

        void Tick(float now)
        {
            if (!Here())
            {
                if (m_Loaded != null)
                {
                    Release();
                }

                // Merely leaving the InScene state keeps the target. Only an actual area change
                // clears it.
                if (m_Area >= 0 && CurrentArea() != m_Area)
                {
                    m_Area = -1;
                    m_Slot = null;
                    m_Playing = false;
                    m_Finished = null;
                    m_OnAir = false;
                    m_Stomp = null;
                    Log("left the area");
                }

                return;
            }

            if (!Wanted || !m_Playing || m_Slot == null)
            {
                if (m_Loaded != null)
                {
                    Release();
                }

                return;
            }

            if (m_Loaded != m_Slot)
            {
                if (m_Loaded != null)
                {
                    Release();
                }

                // After Attempts failures the slot stays silent. Before that, loading waits for
                // the backoff time.
                if (m_Failures < Attempts && now >= m_RetryAt)
                {
                    Load(m_Slot);
                }

                return;
            }

            // m_Clip stays null until WaitForClip accepts a clip.
            if (m_Clip == null)
            {
                WaitForClip(now);
                return;
            }

            double expected = Expected();
            if (m_Clip.length > 0 && expected >= m_Clip.length - EndMargin)
            {
                Log("finished " + m_Slot);
                m_Finished = m_Slot;
                m_FinishedLength = m_Clip.length;
                m_Playing = false;
                Release();
                return;
            }

            if (expected < 0)
            {
                expected = 0;
            }

            // A source that has stopped, for example after an audio interruption, is restarted at
            // the expected position, and scene music is muted again.
            if (!m_Source.isPlaying)
            {
                m_Source.time = (float)expected;
                m_Source.Play();
                Mute(true);
                return;
            }

            // For example, a source at 50 s with 54 s expected drifts by -4 and is snapped.
            double drift = m_Source.time - expected;
            if (drift > DriftSeconds || drift < -DriftSeconds)
            {
                Log(Text("drifted, expected {0} at {1:0.00}s, snapped to {2:0.00}s", m_Slot, m_Source.time, expected));
                m_Source.time = (float)expected;
            }
        }

        void Load(string slot)
        {
            string url = ValidAddress(slot);
            if (string.IsNullOrEmpty(url))
            {
                Log("no cached address for " + slot);
                // Setting failures to the maximum stops further load attempts for this slot.
                m_Failures = Attempts;
                return;
            }

            Log("loading " + slot + " from " + url);
            m_Loaded = slot;
            m_Stream = new GARRAREX.Audio.UWRAudioStream(url, AudioType.MPEG);
        }

        void WaitForClip(float now)
        {
            // A stream that is not ready yet is checked again on the next tick.
            if (m_Stream == null || !m_Stream.IsReady())
            {
                return;
            }

            AudioClip clip = null;
            if (!m_Stream.HasErrored())
            {
                clip = m_Stream.GetAudioClip();
            }

            // An errored stream, a missing clip or a failed load counts as one failure.
            if (clip == null || clip.loadState == AudioDataLoadState.Failed)
            {
                Fail(now, m_Stream.error);
                return;
            }

            // A stream can report ready with the clip still unloaded, so the load is
            // kicked and ticks are spent waiting for it.
            if (clip.loadState != AudioDataLoadState.Loaded)
            {
                if (clip.loadState == AudioDataLoadState.Unloaded)
                {
                    clip.LoadAudioData();
                }

                m_Waits++;
                if (m_Waits < PatientTicks)
                {
                    return;
                }

                // After giving up, the code falls through and uses the clip as it is.
                Log(Text("gave up on {0}, loadState {1} after {2:0.0}s", m_Slot, clip.loadState, PatientTicks * TickSeconds));
            }

            m_Waits = 0;
            m_Clip = clip;

            double expected = Expected();

            // A clip whose expected position is already at its end is not started.
            if (clip.length > 0 && expected >= clip.length - EndMargin)
            {
                Log(Text("stale {0} at {1:0.00}s of {2:0.00}, not starting", m_Slot, expected, clip.length));
                m_Finished = m_Slot;
                m_FinishedLength = clip.length;
                m_Playing = false;
                Release();
                return;
            }

            if (expected < 0)
            {
                expected = 0;
            }

            m_Source.clip = clip;
            m_Source.time = (float)expected;
            m_Source.Play();
            Mute(true);
            Log(Text("playing {0} at {1:0.00}s of {2:0.00}", m_Slot, expected, clip.length));
        }

        void Fail(float now, string error)
        {
            m_Failures++;
            Log(Text("could not use {0}: {1}, attempt {2} of {3}",
                m_Loaded, string.IsNullOrEmpty(error) ? "silent" : error, m_Failures, Attempts));

            // The backoff grows with each failure, for example retries 3 s later, then 6 s later.
            m_RetryAt = now + RetrySeconds * m_Failures;
            // Release clears m_Loaded, so a later tick goes through the reload path for the same
            // slot.
            Release();
        }

        void Release()
        {
            if (m_Source != null)
            {
                m_Source.Stop();
                m_Source.clip = null;
            }

            if (m_Stream != null)
            {
                m_Stream.Dispose();
                m_Stream = null;
            }

            if (m_Clip != null)
            {
                // Destroy frees the clip that the stream produced.
                UnityEngine.Object.Destroy(m_Clip);
            }

            m_Clip = null;
            m_Loaded = null;
            m_Waits = 0;
            // Unmuting here pairs with every Mute(true) at a start of playback.
            Mute(false);
        }

        void Mute(bool on)
        {
            // m_Muting keeps Mute and UnMute calls paired. When there is no AudioManager, the flag
            // stays unchanged.
            if (on == m_Muting || !GARRAREX.Services.Ref.AudioManager.Exists)
            {
                return;
            }

            m_Muting = on;
            if (on)
            {
                GARRAREX.Services.AudioManager.Mute(this, AudioManager.AudioType.Music_Scene);
            }
            else
            {
                GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Music_Scene);
            }
        }

        void OnDestroy()
        {
            // Destruction releases the stream and clip and unmutes scene music.
            Release();
        }
    }
}

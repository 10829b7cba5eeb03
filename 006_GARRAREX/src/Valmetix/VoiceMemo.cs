/*
 * Records a voice memo from the default microphone, encodes it as 16-bit PCM WAV, posts it to the
 * server's upload endpoint, and on success submits a chat message whose payload carries the
 * returned id and duration as an attachment. Received memos are read from message data, fetched as
 * Ogg with a WAV fallback, decoded into clips and played through one persistent audio source. All
 * state is static and shared: Begin sets the recording clip and target and Finish consumes them,
 * Send holds the attachment only while SubmitMessage runs, and the playing, loading and failed ids
 * drive what StateOf reports. Loaded clips are kept in a small cache that evicts the oldest, and
 * memo rows under chat messages are created once and then reused.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.Chat;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Valmetix
{
    /// <summary>
    /// Chat voice memos: the microphone clip is encoded to WAV, uploaded to the server's
    /// /voice/v1/upload, and the chat message is submitted with the returned id as a small attachment.
    /// Received memos are downloaded, decoded and played on demand.
    /// </summary>
    public static class VoiceMemo
    {
        /// <summary>The attachment key of a voice memo message.</summary>
        public const string Key = "vm";

        /// <summary>
        /// Both paths are appended to PrivateServer.ApiBase; MemoPath ends in a slash because the
        /// escaped memo id is appended directly after it.
        /// </summary>
        private const string UploadPath = "/voice/v1/upload";
        private const string MemoPath = "/voice/v1/memos/";

        /// <summary>
        /// This is the preferred capture rate, which Begin clamps to what the device reports;
        /// FromWav also uses it as the default when a data chunk comes before any fmt chunk.
        /// </summary>
        private const int SampleRate = 16000;
        /// <summary>
        /// Measured by wall-clock time in Finish, so a quick tap under 0.6 s is discarded with a
        /// hint instead of being uploaded.
        /// </summary>
        private const float ShortestSeconds = 0.6f;
        // Recordings whose samples all stay below this amplitude count as silent and are not uploaded.
        private const float SilentLevel = 0.002f;
        /// <summary>
        /// Loaded evicts the oldest cached clips once more than this many are held.
        /// </summary>
        private const int KeptClips = 6;
        /// <summary>
        /// Both names are looked up with Transform.Find, which is how AttachRecorder and ApplyRow
        /// detect an existing button or row instead of adding a second one.
        /// </summary>
        private const string ButtonName = "ValmetixVoiceMemoButton";
        private const string RowName = "ValmetixVoiceMemoRow";
        /// <summary>
        /// RowHeight 34 plus RowSpacing 3 equals the 37 units that RowSpace reserves per memo row.
        /// </summary>
        private const float RowHeight = 34f;
        private const float RowSpacing = 3f;

        /// <summary>Sprites by their atlas path.</summary>
        public const string RecordSprite = "VideoRecording/button_video_record";
        public const string StopSprite = "VideoRecording/button_video_stop";
        public const string PlaySprite = "VideoRecording/button_video_play";

        /// <summary>Whether the feature is switched on in the configuration.</summary>
        public static bool Enabled
        {
            // ConfigFlag yields false when the configuration is missing, lacks the key or throws,
            // so the feature stays off unless the key is explicitly true.
            get { return ConfigFlag("__MlU7D3Id__p3DuHsheVZ"); }
        }

        /// <summary>The configured recording limit, clamped to a sensible range.</summary>
        public static int MaxSeconds
        {
            get
            {
                // ConfigNumber gives 0 when the key is missing or unreadable.
                int seconds = ConfigNumber("__MlU7D3Id__e5TsN4WvRQHB");
                // Out-of-range values fall back to 30 rather than being clamped: 0 gives 30, 90
                // gives 90, and 200 gives 30.
                return seconds > 0 && seconds <= 120 ? seconds : 30;
            }
        }

        /// <summary>Loaded clips kept for playing again, newest last.</summary>
        private static readonly Dictionary<string, AudioClip> s_Clips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Ids in load order, oldest at index 0; Loaded keeps it in step with the keys of s_Clips.
        /// </summary>
        private static readonly List<string> s_ClipOrder = new List<string>();
        /// <summary>
        /// A cached null or destroyed sprite is looked up again on the next call to Sprite.
        /// </summary>
        private static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();

        private static Dictionary<string, object> s_Attachment; // survives exactly one send
        private static AudioSource s_Player;
        private static AudioClip s_Recording;
        /// <summary>
        /// Uses realtimeSinceStartup, so the measured length is unaffected by time scale or pauses.
        /// </summary>
        private static float s_RecordStart;
        /// <summary>
        /// The chat that was in focus when recording began; Send only submits when the same chat is
        /// still in focus.
        /// </summary>
        private static string s_RecordTarget;
        private static bool s_Uploading;
        /// <summary>
        /// Each holds at most one memo id, and StateOf matches them by plain string equality.
        /// </summary>
        private static string s_PlayingId, s_LoadingId, s_FailedId;

        public static bool Recording { get { return s_Recording != null; } }
        public static bool Uploading { get { return s_Uploading; } }

        /// <summary>Elapsed recording time.</summary>
        public static float RecordedSeconds
        {
            // Example: started at 10.0 s and read at 12.5 s gives 2.5; when not recording it is 0.
            get { return Recording ? Time.realtimeSinceStartup - s_RecordStart : 0f; }
        }

        // ------------------------------------------------------------------
        // Protocol surface.

        /// <summary>Duration as "m:ss".</summary>
        public static string Clock(int durationMs)
        {
            // Rounds to the nearest second with a minimum of one: 1499 ms gives (1999)/1000 = 1,
            // so "0:01"; 65500 ms gives 66, so "1:06"; 0 ms or a negative value also shows "0:01".
            int seconds = Math.Max(1, (durationMs + 500) / 1000);
            return (seconds / 60) + ":" + (seconds % 60).ToString("00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The message text sent for a memo.</summary>
        public static string Label(int durationMs) { return "_x5045_" + Clock(durationMs); }

        /// <summary>The attachment of a received message, or null when it carries none.</summary>
        public static VoiceMemoState Read(Dictionary<string, object> data)
        {
            object value;
            // The attachment has to be a string-keyed dictionary, which is how a JSON object
            // deserializes; any other value under the key counts as no memo.
            Dictionary<string, object> attachment = data != null && data.TryGetValue(Key, out value)
                ? value as Dictionary<string, object> : null;
            if (attachment == null) return null;

            string id = attachment.TryGetValue("id", out value) ? value as string : null;
            // Memo ids are 32 characters long; anything else is no memo.
            if (id == null || id.Length != 32) return null;

            int ms = 0;
            if (attachment.TryGetValue("ms", out value) && value != null)
            {
                // Convert accepts any numeric type or numeric string; an unparsable or
                // out-of-range value leaves the duration at 0 instead of dropping the memo.
                try { ms = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); }
                catch (Exception) { ms = 0; }
            }
            return new VoiceMemoState { Id = id, DurationMs = ms };
        }

        /// <summary>Hangs the pending attachment on an outgoing chat message payload.</summary>
        public static void AddTo(Dictionary<string, object> message)
        {
            // This only has an effect while Send holds the attachment during SubmitMessage; at any
            // other time the payload is left untouched. An existing entry under the key is
            // replaced.
            if (s_Attachment != null && message != null) message[Key] = s_Attachment;
        }

        // ------------------------------------------------------------------
        // Recording side.

        /// <summary>The chat in focus: an empty string for the world chat, "user_" plus the id for a
        /// private chat, null otherwise.</summary>
        public static string CurrentTarget()
        {
            // A missing client or chat system yields null, which makes Begin refuse to record and
            // Send refuse to submit.
            LifeChatSystem chat = Services.LifeClient?.ChatSystem;
            if (chat == null || !chat.HasUI) return null;
            // A private chat takes precedence over whichever conversation tab is selected.
            if (!string.IsNullOrEmpty(chat.PrivateUserID)) return "user_" + chat.PrivateUserID;
            // The empty string and null differ: the empty string is the world chat and is a valid
            // target, while null blocks both recording and sending.
            return chat.UI.currentConversation == LifeChatSystem.eConversation.PUBLIC ? "" : null;
        }

        /// <summary>A sprite by its atlas path, cached.</summary>
        public static Sprite Sprite(string path)
        {
            Sprite sprite;
            // Unity's overloaded null check also catches a cached sprite that has since been
            // destroyed, so it gets fetched again.
            if (!s_Sprites.TryGetValue(path, out sprite) || sprite == null)
            {
                sprite = SpriteAtlasService.GetSpriteByPath(path, false);
                s_Sprites[path] = sprite;
            }
            return sprite;
        }

        /// <summary>Puts a microphone button at the chat field's right edge, once per field.</summary>
        public static void AttachRecorder(TMP_InputField input, Graphic background, TMP_Text placeholder)
        {
            Transform parent = input != null ? input.transform.parent : null;
            // Returns early when the field has no parent or already has the button, so repeated
            // calls add at most one button per field.
            if (parent == null || parent.Find(ButtonName) != null) return;

            GameObject button = new GameObject(ButtonName, typeof(RectTransform))
            {
                layer = parent.gameObject.layer
            };
            button.transform.SetParent(parent, false);
            RectTransform rect = (RectTransform)button.transform;
            // The anchors and pivot sit at the middle of the parent's right edge, and the 54-unit
            // square is placed 105 units to the left of that edge.
            rect.anchorMin = new Vector2(1f, 0.5f);
            rect.anchorMax = new Vector2(1f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = new Vector2(54f, 54f);
            rect.anchoredPosition = new Vector2(-105f, 0f);

            Image icon = button.AddComponent<Image>();
            icon.preserveAspect = true;
            icon.sprite = Sprite(RecordSprite);
            // The icon starts disabled and is passed to VoiceMemoButton.Setup together with the
            // field, placeholder, background and text viewport.
            icon.enabled = false;
            button.AddComponent<VoiceMemoButton>().Setup(input, icon, placeholder,
                background != null ? background.rectTransform : null, input.textViewport);
            // Making it the last sibling draws it above the elements that were added to the
            // field's parent earlier.
            button.transform.SetAsLastSibling();
        }

        /// <summary>On iOS, asks for microphone access when it has not been granted yet.</summary>
        public static bool MicrophoneAllowed(string need = "Voice messages need the microphone. You can allow it in the phone's settings.")
        {
            // Only iOS is checked; every other platform returns true straight away. The
            // authorization request is not awaited, so the call returns false and the user has to
            // press again once access is granted.
            if (StreamingFiles.OnIOS && !Application.HasUserAuthorization(UserAuthorization.Microphone))
            {
                Application.RequestUserAuthorization(UserAuthorization.Microphone);
                Feedback("Give Avakin access to your microphone in the iOS settings, then try again.");
                return false;
            }
            return true;
        }

        /// <summary>Starts recording with one extra second of headroom over the limit.</summary>
        public static void Begin()
        {
            // Refuses when already recording, while an upload is in flight, when no chat is in
            // focus, or when microphone access is missing.
            if (Recording || s_Uploading || CurrentTarget() == null
                || !MicrophoneAllowed("Voice messages need the microphone. You can allow it in the phone's settings.")) return;

            int rate = SampleRate;
            int min, max;
            // For the default device, a reported maximum of 0 means no limit is given, so 16000 is
            // used; otherwise the rate is clamped, for example a device with a 44100 to 48000
            // range records at 44100.
            Microphone.GetDeviceCaps(null, out min, out max);
            if (max > 0) rate = Mathf.Clamp(SampleRate, min, max);

            // Stops any memo that is playing and abandons a pending load before the microphone
            // opens.
            Stop();
            // Opens a non-looping buffer one second longer than the limit, so with the default of
            // 30 the clip holds 31 seconds and stops filling after that.
            s_Recording = Microphone.Start(null, false, MaxSeconds + 1, rate);
            if (s_Recording == null)
            {
                Feedback("Could not start the microphone.");
                return;
            }

            s_RecordStart = Time.realtimeSinceStartup;
            // The target is captured only after the microphone has started, so a failed start
            // leaves the previous target unused.
            s_RecordTarget = CurrentTarget();
        }

        /// <summary>Releasing sends what was said; cancelling throws it away.</summary>
        public static void Finish(bool send)
        {
            AudioClip clip = s_Recording;
            if (clip == null) return;

            // Elapsed time and write position are read before End stops the device.
            float seconds = RecordedSeconds;
            int position = Microphone.GetPosition(null);
            Microphone.End(null);
            // Cleared before any early return, so Recording is false after every path through
            // Finish.
            s_Recording = null;

            if (!send) { UnityEngine.Object.Destroy(clip); return; }
            if (seconds < ShortestSeconds)
            {
                UnityEngine.Object.Destroy(clip);
                Feedback("Hold the button while you talk.");
                return;
            }

            // The position counts sample frames written so far and falls back to elapsed time
            // times frequency when it is 0. The result is clamped to 1..clip.samples and
            // multiplied by channels: 2.5 s of mono audio at 16000 Hz gives 40000 floats.
            float[] samples = new float[Mathf.Clamp(position > 0 ? position : (int)(seconds * clip.frequency), 1, clip.samples) * clip.channels];
            clip.GetData(samples, 0);
            int channels = clip.channels;
            int rate = clip.frequency;
            // The samples, channel count and rate are copied out first, because the clip is
            // destroyed here.
            UnityEngine.Object.Destroy(clip);
            if (IsSilent(samples))
            {
                Feedback(SilentMessage());
                return;
            }
            // The target captured in Begin travels with the upload, so the send is checked against
            // the chat in which the recording started.
            Upload(ToWav(samples, channels, rate), s_RecordTarget);
        }

        /// <summary>True when no sample leaves the silence band.</summary>
        private static bool IsSilent(float[] samples) {
            // With the 0.002 level, a sample of 0.001 stays inside the band, while 0.003 or -0.003
            // ends the scan and the recording counts as sound.
            foreach (float sample in samples) {
                if (sample > SilentLevel || sample < -SilentLevel) return false;
            }
            return true;
        }

        /// <summary>The message shown for a silent recording, naming the platform's access setting.</summary>
        private static string SilentMessage() {
            if (Application.platform == RuntimePlatform.OSXPlayer) return "The microphone did not record anything. Check macOS microphone access.";
            if (Application.platform == RuntimePlatform.WindowsPlayer) return "The microphone did not record anything. Check Windows microphone access.";
            return "The microphone did not record anything.";
        }

        private static void Upload(byte[] wav, string target)
        {
            // Set before the request and cleared first thing in the callback, so Begin refuses to
            // start a new recording during the upload.
            s_Uploading = true;
            HTTPRequest request = new HTTPRequest(new Uri(PrivateServer.ApiBase + UploadPath), HTTPMethods.Post,
                delegate(HTTPRequest original, HTTPResponse response)
                {
                    s_Uploading = false;
                    Dictionary<string, object> info = Parse(response);
                    object value;
                    string id = info != null && info.TryGetValue("id", out value) ? value as string : null;
                    // Any one of these counts as failure: no response at all, a status other than
                    // 200, or a body without a string id. A server-supplied error text is shown in
                    // brackets when present.
                    if (response == null || response.StatusCode != 200 || id == null)
                    {
                        string reason = info != null && info.TryGetValue("error", out value) ? value as string : null;
                        Feedback(string.IsNullOrEmpty(reason)
                            ? "Your voice message could not be uploaded."
                            : "Your voice message could not be uploaded (" + reason + ").");
                        return;
                    }
                    int durationMs = 0;
                    // The duration comes from the server's reply; if it is missing or unreadable,
                    // 0 is used, and Clock shows that as 0:01.
                    if (info.TryGetValue("ms", out value) && value != null)
                    {
                        try { durationMs = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); }
                        catch (Exception) { durationMs = 0; }
                    }
                    Send(id, durationMs, target);
                })
            { DisableCache = true, MaxRedirects = 0 };
            AssetSession.Attach(request);
            request.SetHeader("Content-Type", "audio/wav");
            request.RawData = wav;
            request.Timeout = TimeSpan.FromSeconds(60);
            request.Send();
        }

        /// <summary>The attachment rides out with exactly one message and is then cleared, so it cannot
        /// stick to the next plain message.</summary>
        private static void Send(string id, int durationMs, string target)
        {
            LifeChatSystem chat = Services.LifeClient?.ChatSystem;
            // If the user switched chats during the upload, the memo is not sent: for example, a
            // recording started in world chat ("") is refused once "user_" plus an id is in focus.
            if (chat == null || target == null || target != CurrentTarget())
            {
                Feedback("The voice message could not be sent.");
                return;
            }

            Dictionary<string, object> attachment = new Dictionary<string, object>();
            attachment.Add("id", id);
            attachment.Add("ms", durationMs);
            s_Attachment = attachment;
            // The finally block clears the attachment even if SubmitMessage throws, so the next
            // plain message carries no memo.
            try { chat.SubmitMessage(Label(durationMs)); }
            finally { s_Attachment = null; }
        }

        /// <summary>16-bit PCM WAV.</summary>
        public static byte[] ToWav(float[] samples, int channels, int rate)
        {
            // Two bytes per sample after a 44-byte header: 16000 mono samples give 32000 data
            // bytes, a 32044-byte file and a RIFF size of 32036.
            int data = samples.Length * 2;
            byte[] wav = new byte[44 + data];
            WriteText(wav, 0, "RIFF");
            // The RIFF size excludes the 8 bytes of the RIFF tag and the size field itself.
            WriteNumber(wav, 4, 36 + data, 4);
            WriteText(wav, 8, "WAVE");
            WriteText(wav, 12, "fmt ");
            // The fmt chunk is 16 bytes long, format 1 is PCM, the byte rate is rate times
            // channels times 2, and the block align is channels times 2.
            WriteNumber(wav, 16, 16, 4);
            WriteNumber(wav, 20, 1, 2);
            WriteNumber(wav, 22, channels, 2);
            WriteNumber(wav, 24, rate, 4);
            WriteNumber(wav, 28, rate * channels * 2, 4);
            WriteNumber(wav, 32, channels * 2, 2);
            WriteNumber(wav, 34, 16, 2);
            WriteText(wav, 36, "data");
            WriteNumber(wav, 40, data, 4);
            for (int i = 0; i < samples.Length; i++)
                WriteNumber(wav, 44 + i * 2, (short)(Mathf.Clamp(samples[i], -1f, 1f) * 32767f), 2);
            return wav;
        }

        private static void WriteText(byte[] buffer, int offset, string text) {
            for (int i = 0; i < text.Length; i++)
                buffer[offset + i] = (byte)text[i];
        }

        private static void WriteNumber(byte[] buffer, int offset, int value, int size) {
            for (int i = 0; i < size; i++)
                buffer[offset + i] = (byte)(value >> 8 * i);
        }

        /// <summary>Reads a RIFF/WAVE file, ignoring every chunk but fmt and data. Only 16-bit PCM is
        /// playable; anything else maps to null.</summary>
        public static AudioClip FromWav(string id, byte[] data)
        {
            // Only the RIFF magic and a 44-byte minimum are checked; the WAVE tag at offset 8 is
            // not checked.
            if (data == null || data.Length < 44 || data[0] != 'R' || data[1] != 'I' || data[2] != 'F' || data[3] != 'F') return null;
            // These defaults apply when a data chunk appears before any fmt chunk.
            int channels = 1, rate = SampleRate, bits = 16;
            long offset = 12;
            // The walk over chunks starts at byte 12, past the RIFF header and WAVE tag, and stops
            // when fewer than 8 header bytes remain.
            while (offset + 8 <= data.Length)
            {
                string name = System.Text.Encoding.ASCII.GetString(data, (int)offset, 4);
                long size = BitConverter.ToUInt32(data, (int)offset + 4);
                long body = offset + 8;
                // The fmt fields are read only when the 16-byte body fits inside the buffer;
                // otherwise the earlier values stay.
                if (name == "fmt " && body + 16 <= data.Length)
                {
                    channels = BitConverter.ToInt16(data, (int)body + 2);
                    rate = BitConverter.ToInt32(data, (int)body + 4);
                    bits = BitConverter.ToInt16(data, (int)body + 14);
                }
                else if (name == "data")
                {
                    // Anything but 16-bit, no channels, or a rate under 1000 is unplayable.
                    if (bits != 16 || channels < 1 || rate < 1000) return null;
                    // The sample count is bounded by the bytes that actually remain, so a
                    // truncated file still loads: a declared size of 32000 with 20000 bytes left
                    // gives 10000 samples.
                    int count = (int)(size < data.Length - body ? size : data.Length - body) / 2;
                    // Trimmed to whole frames: 10001 stereo samples become 10000, which is 5000
                    // frames.
                    count -= count % channels;
                    if (count <= 0) return null;
                    float[] samples = new float[count];
                    // Dividing by 32768 maps -32768 to exactly -1.
                    for (int i = 0; i < count; i++) samples[i] = BitConverter.ToInt16(data, (int)body + i * 2) / 32768f;
                    AudioClip clip = AudioClip.Create("ValmetixVoiceMemo " + id, count / channels, channels, rate, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                // Chunks are padded to an even length, so a chunk of size 5 is followed by the
                // next header at body + 6.
                offset = body + size + (size & 1);
            }
            return null;
        }

        public static string StateOf(VoiceMemoState memo)
        {
            // Playing is checked before loading, and loading before failed, so a memo shows at
            // most one of these states.
            if (memo == null) return VoiceMemoButton.Idle;
            if (memo.Id == s_PlayingId) return VoiceMemoButton.Playing;
            if (memo.Id == s_LoadingId) return VoiceMemoButton.Loading;
            return memo.Id == s_FailedId ? VoiceMemoButton.Failed : VoiceMemoButton.Idle;
        }

        /// <summary>Play/stop; only one memo ever plays at a time, switching restarts the player.</summary>
        public static void Toggle(VoiceMemoState memo)
        {
            if (memo == null) return;
            // Tapping the memo that is playing or loading stops it without starting anything.
            if (memo.Id == s_PlayingId || memo.Id == s_LoadingId) { Stop(); return; }
            // Any other memo is stopped first, and while recording nothing is played.
            Stop();
            if (Recording) return;
            // A new attempt clears the failure mark, whichever memo carried it.
            s_FailedId = null;
            AudioClip cached;
            if (s_Clips.TryGetValue(memo.Id, out cached) && cached != null) { Play(memo.Id, cached); return; }

            string id = memo.Id;
            // s_LoadingId acts as the token for this load: every callback checks that it still
            // equals this id, so a Stop or a tap on another memo makes callbacks that are still in
            // flight drop their result.
            s_LoadingId = id;
            Fetch(id, "ogg", delegate(byte[] ogg)
            {
                if (s_LoadingId != id) return;
                DecodeOgg(id, ogg, delegate(AudioClip clip)
                {
                    if (s_LoadingId != id) return;
                    if (clip != null) { Loaded(id, clip); return; }
                    // Falls back to the WAV copy when the Ogg could not be decoded.
                    Fetch(id, "wav", delegate(byte[] wav) { if (s_LoadingId == id) Loaded(id, FromWav(id, wav)); });
                });
            });
        }

        public static void Stop()
        {
            s_LoadingId = null;
            s_PlayingId = null;
            // The clip stays assigned to the player; only playback and the ids are reset.
            if (s_Player != null) s_Player.Stop();
        }

        private static void Loaded(string id, AudioClip clip)
        {
            s_LoadingId = null;
            // A failed load marks the id, and StateOf reports it as failed until the next Toggle.
            if (clip == null) { s_FailedId = id; return; }
            s_Clips[id] = clip;
            // Removing and adding again moves the id to the newest end of the order.
            s_ClipOrder.Remove(id);
            s_ClipOrder.Add(id);
            // When a seventh clip is loaded, the oldest id is dropped; its clip is destroyed
            // unless that id is the one playing, and its entry is removed either way.
            while (s_ClipOrder.Count > KeptClips)
            {
                string dropped = s_ClipOrder[0];
                s_ClipOrder.RemoveAt(0);
                AudioClip old;
                if (s_Clips.TryGetValue(dropped, out old) && old != null && dropped != s_PlayingId) UnityEngine.Object.Destroy(old);
                s_Clips.Remove(dropped);
            }
            Play(id, clip);
        }

        private static void Play(string id, AudioClip clip)
        {
            // The player is created once on first use and marked DontDestroyOnLoad so it survives
            // scene changes.
            if (s_Player == null)
            {
                GameObject host = new GameObject("ValmetixVoiceMemoPlayer");
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_Player = host.AddComponent<AudioSource>();
                s_Player.playOnAwake = false;
                s_Player.spatialBlend = 0f; // a message, not a 3D game sound
                // Playback continues even while the AudioListener is paused.
                s_Player.ignoreListenerPause = true;
                host.AddComponent<VoiceMemoPlayer>();
            }
            s_Player.clip = clip;
            s_Player.volume = 1f;
            s_Player.Play();
            s_PlayingId = id;
        }

        /// <summary>Clears the playing state once the player has stopped on its own.</summary>
        public static void Finished(AudioSource source)
        {
            // Only the shared player counts, and only once it has actually stopped, so a stale
            // call cannot clear a memo that is still playing.
            if (source == s_Player && s_PlayingId != null && !source.isPlaying) s_PlayingId = null;
        }

        private static void Fetch(string id, string kind, Action<byte[]> done)
        {
            HTTPRequest request = new HTTPRequest(
                new Uri(PrivateServer.ApiBase + MemoPath + Uri.EscapeDataString(id) + "?kind=" + kind), HTTPMethods.Get,
                delegate(HTTPRequest original, HTTPResponse response)
                {
                    // Every failure, including an empty body, reaches done as null, so callers
                    // handle just the null case.
                    done(response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length > 0
                        ? response.Data : null);
                }) { MaxRedirects = 0 };
            AssetSession.Attach(request);
            request.Timeout = TimeSpan.FromSeconds(60);
            request.Send();
        }

        /// <summary>Decodes Ogg bytes through a scratch file, which is removed as soon as the decoder
        /// answers.</summary>
        private static void DecodeOgg(string id, byte[] ogg, Action<AudioClip> done) {
            string file;
            // Null bytes from a failed Fetch pass straight through as a null clip, which makes
            // Toggle fall back to the WAV copy.
            if (ogg == null) { done(null); return; }
            try
            {
                string directory = System.IO.Path.Combine(Application.temporaryCachePath, "ValmetixVoiceMemo");
                System.IO.Directory.CreateDirectory(directory);
                // The root ends in a separator so that the prefix test cannot match a sibling
                // directory whose name merely begins with the same text.
                string root = System.IO.Path.GetFullPath(directory)
                    .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                    + System.IO.Path.DirectorySeparatorChar;
                file = System.IO.Path.GetFullPath(System.IO.Path.Combine(directory, id + ".ogg"));
                // Rejects ids that resolve outside the scratch directory or into a subdirectory of
                // it; the exception is caught below and reported as a failed decode.
                if (!file.StartsWith(root, StringComparison.Ordinal)
                    || file.IndexOfAny(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }, root.Length) >= 0)
                    throw new ArgumentException("Invalid memo id.", "id");
                System.IO.File.WriteAllBytes(file, ogg);
            }
            catch (Exception) { done(null); return; }
            // The decoder reads the scratch file through a file URI as Ogg Vorbis.
            UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(new Uri(file).AbsoluteUri, UnityEngine.AudioType.OGGVORBIS);
            ((DownloadHandlerAudioClip)request.downloadHandler).compressed = false;
            // The completion runs later; it disposes the request and deletes the scratch file
            // whatever the outcome.
            request.SendWebRequest().completed += delegate(AsyncOperation _)
            {
                AudioClip clip = null;
                if (request.result == UnityWebRequest.Result.Success)
                {
                    try { clip = DownloadHandlerAudioClip.GetContent(request); }
                    catch (Exception) { clip = null; }
                }
                request.Dispose();
                try { System.IO.File.Delete(file); } catch (Exception) { }
                // A decode this short is treated as failed.
                if (clip != null && clip.length < 0.05f) { UnityEngine.Object.Destroy(clip); clip = null; }
                done(clip);
            };
        }

        private static Dictionary<string, object> Parse(HTTPResponse response)
        {
            // An empty body parses to null, which Upload treats as failure.
            if (response == null || string.IsNullOrEmpty(response.DataAsText)) return null;
            try { return JsonReader.Deserialize<Dictionary<string, object>>(response.DataAsText); }
            catch (Exception) { return null; }
        }

        /// <summary>The extra height a memo row takes below a chat message; system messages never get one.</summary>
        public static float RowSpace(ChatData data)
        {
            // 37 equals RowHeight plus RowSpacing; a null ChatData, no memo or a system message
            // reserves nothing.
            return data?.ValmetixVoiceMemo == null || data.ChatType == eChatType.System ? 0f : 37f;
        }

        /// <summary>Shows the memo row right below the message text, creating it on first use, or hides
        /// it when the message carries no memo.</summary>
        public static void ApplyRow(Transform root, TMP_Text message, TMP_Text name, ChatData data)
        {
            if (root == null || message == null) return;
            Transform existing = root.Find(RowName);
            // Rows are hidden instead of destroyed, so a reused message view can show its row
            // again later.
            if (RowSpace(data) <= 0f)
            {
                if (existing != null) existing.gameObject.SetActive(false);
                return;
            }
            VoiceMemoRow row = existing != null ? existing.GetComponent<VoiceMemoRow>() : CreateRow(root, message);
            Transform line = message.transform;
            while (line.parent != null && line.parent != root) line = line.parent;
            // The row goes right after that ancestor; if the text does not sit under root, the row
            // goes last.
            row.transform.SetSiblingIndex(line.parent == root ? line.GetSiblingIndex() + 1 : root.childCount - 1);
            row.gameObject.SetActive(true);
            Color tint = name != null ? name.color : Color.white;
            // The row takes the sender name's colour at 85% opacity, or white when there is no
            // name.
            tint.a = 0.85f;
            row.Show(data.ValmetixVoiceMemo, tint, data.IsOwner);
        }

        private static VoiceMemoRow CreateRow(Transform root, TMP_Text message) {
            GameObject row = new GameObject(RowName, typeof(RectTransform));
            row.layer = root.gameObject.layer;
            row.transform.SetParent(root, false);
            LayoutElement rowSize = row.AddComponent<LayoutElement>();
            // The fixed 34-unit height matches what RowSpace reserves, apart from the spacing.
            rowSize.minHeight = RowHeight;
            rowSize.preferredHeight = RowHeight;
            HorizontalLayoutGroup ownLine = row.AddComponent<HorizontalLayoutGroup>();
            ownLine.spacing = 8f;
            ownLine.childControlWidth = true;
            ownLine.childControlHeight = true;
            ownLine.childForceExpandWidth = false;
            ownLine.childForceExpandHeight = false;
            ownLine.childAlignment = TextAnchor.MiddleLeft;
            Image background = row.AddComponent<Image>(); // hit-target only: invisible
            background.color = new Color(0f, 0f, 0f, 0f);

            GameObject avatar = new GameObject("StockAvatar", typeof(RectTransform))
            {
                layer = row.layer
            };
            avatar.transform.SetParent(row.transform, false);
            Image sender = avatar.AddComponent<Image>();
            sender.preserveAspect = true;
            sender.raycastTarget = false;
            LayoutElement avatarSize = avatar.AddComponent<LayoutElement>();
            avatarSize.minWidth = 30f;
            avatarSize.preferredWidth = 30f;
            avatarSize.minHeight = 30f;
            avatarSize.preferredHeight = 30f;

            GameObject label = new GameObject("Clock", typeof(RectTransform))
            {
                layer = row.layer
            };
            label.transform.SetParent(row.transform, false);
            TextMeshProUGUI clock = label.AddComponent<TextMeshProUGUI>();
            clock.font = message.font;
            clock.fontSharedMaterial = message.fontSharedMaterial;
            clock.fontSize = 22f;
            clock.richText = false;
            clock.enableWordWrapping = false;
            clock.overflowMode = TextOverflowModes.Ellipsis;
            clock.alignment = TextAlignmentOptions.MidlineLeft;
            clock.raycastTarget = false;
            // The invisible background serves as the button's target graphic, so the whole row
            // responds to a tap.
            Button button = row.AddComponent<Button>();
            button.targetGraphic = background;
            VoiceMemoRow memo = row.AddComponent<VoiceMemoRow>();
            memo.Setup(sender, clock, button, ownLine);
            return memo;
        }

        public static void Feedback(string text)
        {
            // The text is passed through Brivator.Localisation.GetText before it is shown; nothing
            // is shown when there is no UI manager.
            Services.UIManager?.ShowFeedback(Brivator.Localisation.GetText(text));
        }

        /// <summary>
        /// Exceptions, a missing configuration and a missing key all give false.
        /// </summary>
        private static bool ConfigFlag(string key) {
            try
            {
                Configuration configuration = Services.Configuration;
                bool value;
                if (configuration != null && configuration.GetValue<bool>(key, out value)) return value;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Exceptions, a missing configuration and a missing key all give 0, which MaxSeconds turns
        /// into 30.
        /// </summary>
        private static int ConfigNumber(string key) {
            try
            {
                Configuration configuration = Services.Configuration;
                int value;
                if (configuration != null && configuration.GetValue<int>(key, out value)) return value;
            }
            catch (Exception) { }
            return 0;
        }
    }
}

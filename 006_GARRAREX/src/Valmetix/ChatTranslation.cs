/*
 * Translates chat messages on demand and draws a clickable translate link under each bubble.
 * ChatTranslationState holds one message's translation progress, and ChatTranslation owns the
 * settings (configuration values plus cached PlayerPrefs), the language list, the server payload
 * parsing in Read/Apply and the link UI. Requests go through a FIFO queue with at most one request
 * in flight: Request enqueues, and Pump sends the next entry only after the current one stops
 * pending or passes RequestTimeout. Pump runs only from ApplyLink, Request and Refresh, so the
 * queue moves forward only when one of these is called.
 */
namespace Valmetix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GARRAREX.Chat;
    using GARRAREX.UI.Data;
    using GARRAREX.UI.Emoji;
    using Brivator;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Pending means a result is awaited, and Sent means Pump has actually sent the request.
    /// Requested stops ApplyLink from auto-requesting on every redraw until Apply sees a
    /// non-pending reply. Processed caches the formatted translation and is cleared whenever Text
    /// changes.
    /// </summary>
    public sealed class ChatTranslationState
    {
        public bool HasText { get { return !string.IsNullOrEmpty(Text); } }
        public bool Showing { get { return ShowTranslation && HasText; } }
        /// <summary>
        /// Only sent requests can time out, so queued ones never do. Example: sent at 100 s real
        /// time, it counts as timed out from just after 125 s. The clock ignores Time.timeScale.
        /// </summary>
        public bool TimedOut { get { return Pending && Sent && Time.realtimeSinceStartup - RequestedAt > ChatTranslation.RequestTimeout; } }

        public string Source;
        public string Target;
        public string Text;
        /// <summary>
        /// Defaults to true so a translation that arrives is shown in place of the original.
        /// </summary>
        public bool ShowTranslation = true;
        public bool Pending;
        public bool Error;
        public bool CanRetry;
        public bool Requested;
        public bool Sent;
        public float RequestedAt;
        public ProcessedText? Processed;
    }

    public static class ChatTranslation
    {
        public const string FeatureKey = "chat-trns";
        public const float RequestTimeout = 25f;

        private const string AutoTranslateKey = "valmetix_chat_auto_translate";
        private const string KnownLanguagesKey = "valmetix_chat_known_languages";
        private const string LinkName = "ValmetixTranslationLink";
        private const float LinkHeight = 30f;
        private const float LinkSpacing = 3f;
        /// <summary>
        /// Pairs a language code with a display name; Languages adds these only for codes the
        /// client list did not supply.
        /// </summary>
        private static readonly string[,] FallbackLanguages = new string[,]
        {
            { __jb_protection._d("", 6051, 142), __jb_protection._d("", 162, 143) },
            { __jb_protection._d("", 56247, 144), __jb_protection._d("", 32637, 145) },
            { __jb_protection._d("", 168, 146), __jb_protection._d("", 21947, 147) },
            { __jb_protection._d("", 5643, 148), __jb_protection._d("", 42324, 149) },
            { __jb_protection._d("", 2309, 150), __jb_protection._d("", 59347, 151) },
            { __jb_protection._d("", 23867, 152), __jb_protection._d("", 25750, 153) },
            { __jb_protection._d("", 60151, 154), __jb_protection._d("", 39234, 155) },
            { __jb_protection._d("", 30965, 156), __jb_protection._d("", 22847, 157) },
            { __jb_protection._d("", 57200, 158), __jb_protection._d("", 18711, 159) },
            { __jb_protection._d("", 10752, 160), __jb_protection._d("", 9682, 161) },
            { __jb_protection._d("", 49030, 162), __jb_protection._d("", 53242, 163) },
            { __jb_protection._d("", 21660, 164), __jb_protection._d("", 53941, 165) },
            { __jb_protection._d("", 36250, 166), __jb_protection._d("", 56566, 167) },
            { __jb_protection._d("", 35783, 168), __jb_protection._d("", 39451, 169) },
            { __jb_protection._d("", 49308, 170), __jb_protection._d("", 61230, 171) }
        };

        /// <summary>
        /// The message whose request was last sent; Pump holds back further sends while it is still
        /// pending, sent and not timed out.
        /// </summary>
        private static ChatData s_InFlight;
        private static readonly List<ChatData> s_Queue = new List<ChatData>();
        /// <summary>
        /// Both settings caches stay null until first read and are never reloaded afterwards.
        /// </summary>
        private static bool? s_AutoTranslate;
        private static HashSet<string> s_KnownLanguages;

        public static bool Enabled { get { return CfgBool(__jb_protection._d("", 44849, 109), true); } }
        public static bool ShowTranslateButton { get { return CfgBool(__jb_protection._d("", 7652, 110), true); } }
        public static bool AutoTranslate
        {
            get
            {
                // The first read takes the saved preference, defaulting to the configuration value
                // when nothing is saved. The cached result then ignores later configuration
                // changes.
                if (!s_AutoTranslate.HasValue) s_AutoTranslate = PlayerPrefs.GetInt(__jb_protection._d("", 5633, 111), CfgBool(__jb_protection._d("", 37361, 112), false) ? 1 : 0) == 1;
                return s_AutoTranslate.Value;
            }
            set { s_AutoTranslate = value; PlayerPrefs.SetInt(__jb_protection._d("", 5633, 111), value ? 1 : 0); PlayerPrefs.Save(); }
        }
        public static HashSet<string> KnownLanguages
        {
            get
            {
                if (s_KnownLanguages == null)
                {
                    s_KnownLanguages = new HashSet<string>();
                    // Loads once from a comma-split preference, dropping empty entries. The set is
                    // returned live, and changes reach PlayerPrefs only through SetKnown.
                    foreach (string item in PlayerPrefs.GetString(__jb_protection._d("", 63033, 113), string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) s_KnownLanguages.Add(item);
                }
                return s_KnownLanguages;
            }
        }

        public static string AppLanguage
        {
            get
            {
                // Keeps the locale part before the first '-' or '_', lowercased: "pt-BR" gives
                // "pt". A leading separator (cut at 0) keeps the whole string, and no user gives
                // "".
                string locale = GARRAREX.Services.User?.Locale ?? string.Empty;
                int cut = locale.IndexOfAny(new[] { '-', '_' });
                return (cut > 0 ? locale.Substring(0, cut) : locale).ToLowerInvariant();
            }
        }

        public static void SetKnown(string code, bool known)
        {
            // After the change the whole set is rewritten to PlayerPrefs, not just the one code.
            if (known) KnownLanguages.Add(code); else KnownLanguages.Remove(code);
            PlayerPrefs.SetString(__jb_protection._d("", 63033, 113), string.Join(__jb_protection._d("", 38797, 114), KnownLanguages));
            PlayerPrefs.Save();
        }

        public static string SettingsSignature()
        {
            // Ordinal sorting makes equal settings give an identical string whatever the hash
            // set's order, so signatures can be compared to detect changes.
            string[] ordered = System.Linq.Enumerable.ToArray(KnownLanguages);
            Array.Sort(ordered, StringComparer.Ordinal);
            return (AutoTranslate ? __jb_protection._d("", 30951, 116) : __jb_protection._d("", 34595, 115)) + string.Join(__jb_protection._d("", 38797, 114), ordered);
        }

        public static List<KeyValuePair<string, string>> Languages()
        {
            List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
            // Seeding the app language into the seen set leaves it out of the result. The client
            // list comes first in its own order, then unseen fallback entries. Codes are
            // lowercased, and empty or repeated codes are skipped.
            HashSet<string> seen = new HashSet<string> { AppLanguage };
            LifeLanguages languages = GARRAREX.Services.LifeClient?.LanguageSelection;
            if (languages != null && languages.IsLoaded)
                foreach (var item in languages.List)
                {
                    string code = (item.isoCode ?? string.Empty).ToLowerInvariant();
                    string localized;
                    // When localisation returns empty, the item's reference name is used instead.
                    if (code.Length > 0 && seen.Add(code)) found.Add(new KeyValuePair<string, string>(code, string.IsNullOrEmpty(localized = Localisation.GetText(item.locaName)) ? item.refName : localized));
                }
            for (int i = 0; i < FallbackLanguages.GetLength(0); i++) if (seen.Add(FallbackLanguages[i, 0])) found.Add(new KeyValuePair<string, string>(FallbackLanguages[i, 0], FallbackLanguages[i, 1]));
            return found;
        }

        public static string KnownLanguagesText()
        {
            List<string> names = new List<string>();
            foreach (var item in Languages()) if (KnownLanguages.Contains(item.Key)) names.Add(item.Value);
            // Names follow Languages order, so known codes absent from it (such as the app
            // language) are left out. Example with five names: the first three joined, then the
            // suffix string and "2".
            return names.Count > 3 ? string.Join(__jb_protection._d("", 31363, 16), names.GetRange(0, 3)) + __jb_protection._d("", 39665, 117) + (names.Count - 3) : string.Join(__jb_protection._d("", 31363, 16), names);
        }

        /// <summary>
        /// The enabled flag goes into the nested client data only when that entry is a Hashtable.
        /// The auto-translate flag and known-language array are added only while the feature is
        /// enabled.
        /// </summary>
        public static void AddClientParams(Hashtable lParams)
        {
            bool enabled = Enabled;
            Hashtable clientData = lParams[__jb_protection._d("", 64765, 118)] as Hashtable;
            if (clientData != null) clientData[__jb_protection._d("", 65358, 119)] = enabled ? 1 : 0;
            if (enabled)
            {
                lParams[__jb_protection._d("", 15907, 120)] = AutoTranslate;
                lParams[__jb_protection._d("", 1037, 121)] = System.Linq.Enumerable.ToArray(KnownLanguages);
            }
        }

        public static void SendSettings()
        {
            LifeClient lifeClient = GARRAREX.Services.LifeClient;
            // Offline calls send nothing and are not retried later.
            if (lifeClient != null && lifeClient.IsOnline)
                GARRAREX.Services.SmartFoxWrapper.SendXt(__jb_protection._d("", 8573, 122), __jb_protection._d("", 54576, 123), lifeClient.GetPlatformData(), __jb_protection._d("", 45105, 124), -1);
        }

        public static ChatTranslationState Read(Dictionary<string, object> data, ChatTranslationState current)
        {
            object raw;
            // Without a dictionary under the details key, the current state is returned unchanged,
            // which may be null.
            return data != null && data.TryGetValue(__jb_protection._d("", 6767, 125), out raw) && raw is Dictionary<string, object> details ? Apply(current, details) : current;
        }

        public static ChatTranslationState Apply(ChatTranslationState current, Dictionary<string, object> details)
        {
            // Mutates current in place and creates a new state only when current is null. Missing
            // source or target keeps the old value. Error, CanRetry and Pending are reset from
            // every reply, so an absent flag means false, and an error forces Pending off.
            if (details == null) return current;
            ChatTranslationState state = current ?? new ChatTranslationState();
            state.Source = Text(details, __jb_protection._d("", 42129, 126)) ?? state.Source;
            state.Target = Text(details, __jb_protection._d("", 23996, 127)) ?? state.Target;
            state.Error = Flag(details, __jb_protection._d("", 26699, 128));
            state.CanRetry = Flag(details, __jb_protection._d("", 59709, 129));
            state.Pending = !state.Error && Flag(details, __jb_protection._d("", 10229, 99));
            string translation = Text(details, __jb_protection._d("", 47513, 130));
            // A new, different, non-empty translation replaces the text, drops the cached
            // formatting and switches display back to the translation. An empty or identical value
            // leaves all three alone.
            if (!string.IsNullOrEmpty(translation) && translation != state.Text) { state.Text = translation; state.Processed = null; state.ShowTranslation = true; }
            // Clearing Requested lets ApplyLink auto-request again later, but only while there is
            // still no text and no error.
            if (!state.Pending) { state.Requested = false; state.Sent = false; }
            return state;
        }

        public static string DisplayText(ChatData data)
        {
            ChatTranslationState state = data?.ValmetixTranslation;
            return state != null && state.Showing ? state.Text : data?.Message;
        }

        public static ProcessedText DisplayProcessed(ChatData data)
        {
            // data must be non-null here. The translation is formatted once and reused until Apply
            // changes the text.
            ChatTranslationState state = data.ValmetixTranslation;
            if (state == null || !state.Showing) return data.PreprocessedMessage;
            if (!state.Processed.HasValue) state.Processed = ProcessedTextFactory.GetProcessedText(state.Text, true, false);
            return state.Processed.Value;
        }

        public static string LinkLabel(ChatData data)
        {
            ChatTranslationState t = data?.ValmetixTranslation;
            // Checks run in priority order: no link for system or own messages, then a show/hide
            // toggle once text exists, then the retry label on error or timeout, then the pending
            // label with a suffix. The plain translate label appears only when the button or
            // auto-translate is enabled.
            if (t == null || data.ChatType == eChatType.System || data.IsOwner) return null;
            if (t.HasText) return Localisation.GetText(t.ShowTranslation ? __jb_protection._d("", 12790, 132) : __jb_protection._d("", 47670, 131));
            if (t.Error || t.TimedOut) return Localisation.GetText(__jb_protection._d("", 60064, 133));
            if (t.Pending) return Localisation.GetText(__jb_protection._d("", 13538, 134)) + __jb_protection._d("", 40428, 135);
            return ShowTranslateButton || AutoTranslate ? Localisation.GetText(__jb_protection._d("", 13538, 134)) : null;
        }

        public static float LinkSpace(ChatData data)
        {
            // Returns 33 (30 height plus 3 spacing) exactly when ApplyLink shows a link, because
            // both use LinkLabel.
            return LinkLabel(data) == null ? 0 : LinkHeight + LinkSpacing;
        }

        public static void ApplyLink(Transform root, TMP_Text message, TMP_Text name, ChatData data)
        {
            if (root == null || message == null) return;
            // Reuses the link found by name under root, creating it only when a label is needed;
            // with no label an existing link is just hidden.
            Transform existing = root.Find(__jb_protection._d("", 40679, 136));
            string label = LinkLabel(data);
            if (label == null)
            {
                if (existing != null) existing.gameObject.SetActive(false);
                return;
            }
            GameObject link = existing != null ? existing.gameObject : Create(root, message);
            Transform child = message.transform;
            while (child.parent != null && child.parent != root) child = child.parent;
            link.transform.SetSiblingIndex(child.parent == root ? child.GetSiblingIndex() + 1 : root.childCount - 1);
            link.SetActive(true);
            TextMeshProUGUI text = link.GetComponent<TextMeshProUGUI>();
            text.text = label;
            Color color = name != null ? name.color : Color.white; color.a = 0.8f;
            text.color = color;
            text.alignment = TextAlignmentOptions.MidlineLeft;
            Button button = link.GetComponent<Button>();
            // Reused links would otherwise still fire for the message they showed before.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnLinkClicked(data));
            ChatTranslationState state = data.ValmetixTranslation;
            // state is non-null here because LinkLabel returns null without it. The Requested
            // guard keeps redraws from queueing the same message again.
            if (AutoTranslate && !state.HasText && !state.Pending && !state.Error && !state.Requested) Request(data);
            Pump();
        }

        public static void Request(ChatData data)
        {
            ChatTranslationState state = data?.ValmetixTranslation;
            LifeClient lifeClient = GARRAREX.Services.LifeClient;
            // Offline calls or a missing UID return without marking anything. Otherwise Sent is
            // cleared, so the timeout clock starts only when Pump sends.
            if (state == null || string.IsNullOrEmpty(data.UID) || lifeClient == null || !lifeClient.IsOnline) return;
            state.Requested = true; state.Sent = false; state.Pending = true; state.Error = false;
            if (!s_Queue.Contains(data)) s_Queue.Add(data);
            Pump();
        }

        private static void Pump()
        {
            // While the in-flight request is pending, sent and within the timeout, nothing else is
            // sent; a finished or timed-out one is released.
            if (s_InFlight != null)
            {
                ChatTranslationState active = s_InFlight.ValmetixTranslation;
                if (active != null && active.Pending && active.Sent && !active.TimedOut) return;
                s_InFlight = null;
            }
            LifeClient lifeClient = GARRAREX.Services.LifeClient;
            // Queued entries that lost their state, already have text, stopped pending or lack a
            // UID are dropped. The first valid one is sent and Pump stops, and offline leaves the
            // queue untouched.
            while (lifeClient != null && lifeClient.IsOnline && s_Queue.Count > 0)
            {
                ChatData data = s_Queue[0];
                s_Queue.RemoveAt(0);
                ChatTranslationState state = data.ValmetixTranslation;
                if (state == null || state.HasText || !state.Pending || string.IsNullOrEmpty(data.UID)) continue;
                state.Sent = true; state.RequestedAt = Time.realtimeSinceStartup;
                s_InFlight = data;
                // The request carries the message UID plus one fixed value.
                GARRAREX.Services.SmartFoxWrapper.SendXt(__jb_protection._d("", 19769, 137), __jb_protection._d("", 25512, 138), new Hashtable { { __jb_protection._d("", 4554, 139), data.UID }, { __jb_protection._d("", 36156, 140), __jb_protection._d("", 44578, 141) } }, __jb_protection._d("", 45105, 124), -1);
                return;
            }
        }

        public static void Refresh(ChatData data)
        {
            // Marks the data modified and rebuilds every bubble showing it, searching all
            // ChatBubble objects on each call, then refreshes the open chat panel.
            Pump(); data.Modified = true;
            foreach (ChatBubble bubble in UnityEngine.Object.FindObjectsByType<ChatBubble>(FindObjectsSortMode.None)) if (bubble.ChatData == data) bubble.Setup(data);
            LifeChatSystem chat = GARRAREX.Services.LifeClient?.ChatSystem;
            if (chat != null && chat.HasUI) chat.UI.GetCurrentUIChatPanel()?.RefreshElements();
        }

        private static void OnLinkClicked(ChatData data)
        {
            ChatTranslationState state = data.ValmetixTranslation;
            if (state == null) return;
            // With text the click only toggles the view. Otherwise it re-requests after a timeout,
            // after an error only if CanRetry, or when nothing is pending. A click on a pending
            // request just refreshes.
            if (state.HasText) state.ShowTranslation = !state.ShowTranslation;
            else if (state.TimedOut || (state.Error ? state.CanRetry : !state.Pending)) Request(data);
            Refresh(data);
        }

        private static GameObject Create(Transform parent, TMP_Text source)
        {
            // Uses the same name ApplyLink searches for, so later calls reuse this object. The
            // layer and font come from the parent and the message text.
            GameObject go = new GameObject(__jb_protection._d("", 40679, 136), typeof(RectTransform)) { layer = parent.gameObject.layer };
            go.transform.SetParent(parent, false);
            LayoutElement element = go.AddComponent<LayoutElement>();
            element.minHeight = LinkHeight; element.preferredHeight = LinkHeight;
            TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
            text.font = source.font; text.fontSharedMaterial = source.fontSharedMaterial; text.fontSize = 22f;
            // Rich text is off so the label is shown literally, and overflow is cut with an
            // ellipsis on one line.
            text.richText = false; text.enableWordWrapping = false; text.overflowMode = TextOverflowModes.Ellipsis; text.raycastTarget = true;
            Button button = go.AddComponent<Button>(); button.targetGraphic = text;
            return go;
        }

        private static bool CfgBool(string key, bool fallback)
        {
            // A missing configuration, a missing key or any exception gives the fallback.
            try { GARRAREX.Configuration config = GARRAREX.Services.Configuration; bool value; if (config != null && config.GetValue(key, out value)) return value; }
            catch (Exception) { }
            return fallback;
        }
        private static string Text(Dictionary<string, object> details, string key)
        {
            object raw;
            return details.TryGetValue(key, out raw) ? raw as string : null;
        }
        private static bool Flag(Dictionary<string, object> details, string key)
        {
            object raw;
            // Only a real boolean true counts; "true" strings or the number 1 give false.
            return details.TryGetValue(key, out raw) && raw is bool value && value;
        }
    }
}

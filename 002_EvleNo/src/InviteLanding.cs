/*
 * Turns the game's sign-up path into an invite link, but only when the remote config holds an
 * InviteLanding entry with a non-blank Url and the game's native config reports
 * blockNativeModifications as false. Every hook calls Current first, and Current reads the config
 * through reflection each time, so removing the entry switches the behaviour off at the next panel
 * opening. The welcome hook hides the new-user buttons and hands the login-choice button to
 * WelcomeScreen. The platform picker gets one cloned button whose clicks open the invite Url. Each
 * hook catches and logs its own exceptions, so they are not thrown back into the calling panel
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace EvleNo
{
    public static class InviteLanding
    {
        private const string ConfigKey = "InviteLanding";
        /// <summary>
        /// Persistent listener method names that Calls looks for to recognise the welcome panel's
        /// buttons.
        /// </summary>
        private const string NewUserPress = "OnBtnNewUserPressed";
        private const string LoginPress = "OnBtnLoginChoicePressed";
        /// <summary>
        /// The name is also how OnLoginChoice finds a copy made on an earlier opening.
        /// </summary>
        private const string InviteButtonName = "ValmetixInviteButton";
        private const string DefaultLabel = "Get an invite";
        private const string DefaultTitle = "";
        private const float Gap = 24f;
        private const string IconName = "ImgIcon";
        private const string DiscordSpriteName = "discord";
        private const string DiscordSpriteOwner = "ui/overhaul/panels/profile/panel_texttooltip";
        private static readonly Color DiscordBlurple = new Color32(0x58, 0x65, 0xF2, 0xFF);
        private const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // The welcome panel: hide the new-user buttons and build the invite screen around the
        // login-choice button.
        public static void OnWelcome(object panel)
        {
            try
            {
                var i = Current();
                // A null panel, or one that is not a Component, ends the hook silently.
                if (i == null || !(panel as Component is Component p)) return;
                var buttons = p.GetComponentsInChildren<Button>(true);
                // Inactive children are included, so a new-user button that is hidden now stays
                // hidden if the panel later enables it.
                foreach (var b in buttons.Where(b => Calls(b, NewUserPress)))
                    b.gameObject.SetActive(false);
                var anon = buttons.FirstOrDefault(b => Calls(b, LoginPress));
                if (anon == null) { Report("welcome: no anonymous login button"); return; }
                // The Build result only decides whether the hierarchy dump is logged.
                if (WelcomeScreen.Build(p.transform, anon, i))
                    Report("welcome: shadows panel raised" + Tree(p.transform));
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The new-user button: open the invite instead when one is configured.
        public static bool OnNewUser()
        {
            try
            {
                var i = Current();
                // Returns false when no invite is configured or an exception is caught, and true
                // only after the Url has been opened.
                if (i == null) return false;
                Open(i.Url);
                return true;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
        }

        // The platform picker: add an invite button beside the first shown platform.
        public static void OnLoginChoice(object panel)
        {
            try
            {
                var i = Current();
                if (i == null || !(panel as Component is Component p)) return;
                WelcomeScreen.Plain(p.transform);
                // ToList runs the iterator to the end, so a Guest button is hidden even when it
                // comes after the first shown platform. FirstOrDefault alone would stop early.
                var subject = ShownPlatforms(panel).ToList().FirstOrDefault();
                if (subject == null) { Report("login choice: no platform buttons"); return; }
                var parent = subject.transform.parent;
                // One copy per list, so reapplying the config on every panel opening can't stack them.
                var copy = parent.Find(InviteButtonName)?.gameObject ?? Copy(subject, i);
                copy.SetActive(true);
                Report("login choice: invite button beside " + subject.name + Tree(parent));
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The e-mail login panel: put a changed welcome panel back to its plain state.
        public static void OnLoginViaEmail(object panel)
        {
            try
            {
                if (Current() == null || !(panel as Component is Component p)) return;
                if (WelcomeScreen.Plain(p.transform))
                    Report("account field: back to the main screen");
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The shown platform buttons; the guest one is hidden and skipped.
        private static IEnumerable<GameObject> ShownPlatforms(object panel)
        {
            // If the panel has no m_buttons field, or its value is not enumerable, nothing is
            // yielded and the caller reports that there are no platform buttons.
            if (!(panel.GetType().GetField("m_buttons", Members)?.GetValue(panel) is System.Collections.IEnumerable buttons)) yield break;
            foreach (var b in buttons)
            {
                var go = b.GetType().GetField("go")?.GetValue(b) as GameObject;
                if (go == null) continue;
                // Hiding Guest is a side effect of enumeration, so it only happens for the
                // elements actually enumerated.
                if (b.GetType().GetField("platform")?.GetValue(b) as string == "Guest")
                { go.SetActive(false); continue; }
                // activeSelf is checked rather than activeInHierarchy, so a button under an
                // inactive parent still counts as shown.
                if (go.activeSelf) yield return go;
            }
        }

        // A sibling of the chosen button: the same prefab, labelled with the invite and opening its link.
        private static GameObject Copy(GameObject template, Invite invite)
        {
            var copy = UnityEngine.Object.Instantiate(template, template.transform.parent);
            copy.name = InviteButtonName;
            // Index plus one puts the copy right after the template, which is its next slot when a
            // layout group orders the children.
            copy.transform.SetSiblingIndex(template.transform.GetSiblingIndex() + 1);
            foreach (var button in copy.GetComponentsInChildren<Button>(true))
            {
                // A fresh event has no persistent calls, so the copy no longer runs the template's
                // platform login, only the listener added next.
                button.onClick = new Button.ButtonClickedEvent();
                button.onClick.AddListener(() => Open(invite.Url));
            }
            SetLabel(copy, invite.Label);
            StyleIcon(copy);
            // Without a layout group the copy would sit on top of the template, so move it one row down.
            if (template.transform.parent.GetComponent<LayoutGroup>() == null)
            {
                var rect = (RectTransform)copy.transform;
                // Example: a row 80 units tall moves the copy down by 80 + 24 = 104.
                rect.anchoredPosition += new Vector2(0f, -(rect.rect.height + Gap));
            }
            return copy;
        }

        // The copy still shows the template platform's mark, so it gets the Discord icon instead.
        private static void StyleIcon(GameObject copy)
        {
            var image = copy.GetComponentsInChildren<Image>(true).FirstOrDefault(i => i.name == IconName);
            var discord = DiscordSprite();
            // When both the image and the sprite are missing, the log names only ImgIcon, because
            // the image is checked first.
            if (image == null || discord == null) { Report($"discord style: no {(image == null ? "ImgIcon" : "discord sprite")}"); return; }
            image.sprite = discord;
            image.color = DiscordBlurple;
            image.preserveAspect = true;
        }

        internal static Sprite DiscordSprite()
        {
            // Load the owning prefab so the sprite is in memory, then find it by name among the loaded sprites.
            Resources.Load<GameObject>(DiscordSpriteOwner);
            // FindObjectsOfTypeAll also sees loaded assets that are not in the scene. If several
            // sprites share the name, the first one returned wins.
            return Resources.FindObjectsOfTypeAll<Sprite>().FirstOrDefault(s => s.name == DiscordSpriteName);
        }

        internal static Component Label(Transform root)
        {
            // If the type cannot be resolved, this returns null and SetLabel leaves the template's
            // text unchanged.
            var type = Type.GetType("LocalizedText, Assembly-CSharp");
            if (type == null) return null;
            var text = type.GetProperty("text");
            // Example: among "Apple" and "Sign in with Apple", the longer text wins. Equal lengths
            // keep hierarchy order because the sort is stable.
            return root.GetComponentsInChildren(type, true)
                .OrderByDescending(c => (text.GetValue(c) as string ?? "").Trim().Length)
                .FirstOrDefault(c => (text.GetValue(c) as string ?? "").Trim().Length > 0);
        }

        // The longest non-empty text on the button is taken as its label.
        private static void SetLabel(GameObject copy, string label)
        {
            var component = Label(copy.transform);
            component?.GetType().GetProperty("text")?.SetValue(component, label);
        }

        private static Invite Current()
        {
            // A missing type, field or property yields null rather than false, which also disables
            // the invite.
            if (!NotNativelyBlocked()) return null;
            var settings = Settings();
            if (settings == null) return null;
            var link = Text(settings, "Url");
            if (link == null) return null;
            // Label falls back to a default; Link falls back to Label and then to that default;
            // Title becomes empty; Subtitle and Background stay null when absent.
            return new Invite { Url = link, Label = Text(settings, "Label") ?? DefaultLabel,
                Link = Text(settings, "Link") ?? Text(settings, "Label") ?? DefaultLabel,
                Title = Text(settings, "Title") ?? DefaultTitle,
                Subtitle = Text(settings, "Subtitle"), Background = Text(settings, "Background") };
        }

        private static string Text(Dictionary<string, object> settings, string name)
        {
            // Non-string values and blank strings count as absent; other values are returned
            // trimmed.
            return settings.TryGetValue(name, out var v) && v is string s && !string.IsNullOrWhiteSpace(s) ? s.Trim() : null;
        }

        private static bool NotNativelyBlocked()
        {
            var nativeConfig = Type.GetType("GameConfig, Assembly-CSharp")?.GetField("nativeInstance", Static)?.GetValue(null);
            return nativeConfig?.GetType().GetProperty("blockNativeModifications")?.GetValue(nativeConfig) as bool? == false;
        }

        // The game's remote config is reached by reflection.
        private static Dictionary<string, object> Settings()
        {
            var remote = Type.GetType("RemoteConfigModule, Assembly-CSharp")?.GetProperty("Instance", Static)?.GetValue(null);
            // The first public generic TryGetJson with two parameters is taken as the config
            // reader.
            var get = remote?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == "TryGetJson" && m.IsGenericMethodDefinition && m.GetParameters().Length == 2);
            if (get == null) return null;
            // Invoke writes the out parameter back into args[1], which is why the array is kept
            // and read afterwards.
            var args = new object[] { ConfigKey, null };
            return (bool)get.MakeGenericMethod(typeof(Dictionary<string, object>)).Invoke(remote, args)
                ? args[1] as Dictionary<string, object> : null;
        }

        // Whether the button's persistent click listeners call the given method.
        private static bool Calls(Button button, string method)
        {
            var onClick = button.onClick;
            // Only inspector-set persistent listeners are seen; listeners added with AddListener
            // at runtime are invisible here.
            for (var i = 0; i < onClick.GetPersistentEventCount(); i++)
                if (onClick.GetPersistentMethodName(i) == method) return true;
            return false;
        }

        internal static void Open(string url)
        {
            // The Url is passed through as configured, so whatever scheme it has is handled by the
            // platform.
            Application.OpenURL(url);
            Report("opened " + url);
        }

        // A few levels of the hierarchy, for the log.
        private static string Tree(Transform root)
        {
            var sb = new StringBuilder();
            Describe(root, 0, sb);
            return sb.ToString();
        }

        private static void Describe(Transform t, int depth, StringBuilder sb)
        {
            // Depths 0 to 4 are written, so the dump covers the root and four levels below it.
            if (depth > 4) return;
            sb.Append('\n').Append(' ', depth * 2).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)");
            if (t is RectTransform r) sb.Append(" anchor=").Append(r.anchorMin).Append('-').Append(r.anchorMax)
                .Append(" pos=").Append(r.anchoredPosition).Append(" size=").Append(r.rect.size);
            foreach (var c in t.GetComponents<Component>())
            {
                // Missing scripts show up as null components and are skipped.
                if (c == null || c is Transform) continue;
                sb.Append(" [").Append(c.GetType().Name);
                string text = null;
                // A text getter that throws is ignored, so logging never breaks a hook.
                try { text = c.GetType().GetProperty("text")?.GetValue(c) as string; } catch (Exception) { }
                // Newlines become "|" so that each node stays on one log line.
                if (!string.IsNullOrEmpty(text)) sb.Append(" '").Append(text.Replace("\n", "|")).Append('\'');
                sb.Append(']');
            }
            foreach (Transform child in t) Describe(child, depth + 1, sb);
        }

        /// <summary>
        /// Every message from these hooks carries a fixed prefix, so they can be filtered in the
        /// log.
        /// </summary>
        internal static void Report(string text) { Debug.Log("[AvakinInviteLanding] " + text); }

        internal sealed class Invite
        {
            /// <summary>
            /// Url is always set by Current; the other fields carry the fallbacks described there.
            /// </summary>
            public string Label, Link, Url, Title, Subtitle, Background;
        }
    }
}

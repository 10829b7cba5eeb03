// Stand-in for the Unity engine's screen and input devices: what the player prints as "the screen" (the active
// panels with their texts, buttons and inputs, the IMGUI controls, the game-state stack) and where its commands
// (click, type, drag, press, hold) reach the objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class PlayerScreen
    {
        /// <summary>The game's state stack, bottom first, for the screen to list (the game sets it).</summary>
        public static Func<IEnumerable<string>> GameStateStack { get; set; }

        /// <summary>Per element type, how it shows on the screen (null: not shown). UI stand-ins add theirs.</summary>
        static readonly List<Func<Component, string>> s_Describers = new List<Func<Component, string>>();

        /// <summary>Per element type, what a click on it does (true: handled). UI stand-ins add theirs.</summary>
        static readonly List<Func<Component, bool>> s_Clickers = new List<Func<Component, bool>>();

        /// <summary>Per element type, what typing into it does, over its text or after it (true: handled).</summary>
        static readonly List<Func<Component, string, bool, bool>> s_Typers = new List<Func<Component, string, bool, bool>>();

        public static void AddDescriber(Func<Component, string> describe) => s_Describers.Add(describe);
        public static void AddClicker(Func<Component, bool> click) => s_Clickers.Add(click);
        public static void AddTyper(Func<Component, string, bool, bool> type) => s_Typers.Add(type);

        static bool s_Registered;

        static void EnsureRegistered()
        {
            if (s_Registered) return;
            s_Registered = true;
            UI.UIScreen.Register();
        }

        /// <summary>The path of an object from its scene root, "Root/Child/Leaf".</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) parts.Add(t.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        static string Describe(Component c)
        {
            foreach (Func<Component, string> d in s_Describers)
            {
                string s = d(c);
                if (s != null) return s;
            }
            return null;
        }

        /// <summary>The screen as text.</summary>
        public static string Print()
        {
            EnsureRegistered();
            var sb = new StringBuilder();
            string scene = SceneManagement.SceneManager.GetActiveScene().name;
            sb.Append("=== screen: scene '").Append(scene).Append("', frame ").Append(Time.frameCount).Append(" ===\n");
            foreach (GameObject root in World.LiveRoots())
            {
                if (!root.activeInHierarchy) continue;
                // A canvas at the root holds panels: each active child is listed as a panel of its own.
                bool canvas = root.GetComponent<Canvas>() != null;
                var panels = new List<GameObject>();
                if (canvas)
                {
                    foreach (Transform child in root.transform.m_Children.ToArray())
                    {
                        if (child.gameObject.activeInHierarchy) panels.Add(child.gameObject);
                    }
                }
                PrintPanel(sb, root, canvas ? panels : null);
                foreach (GameObject panel in panels) PrintPanel(sb, panel, null);
            }
            foreach (IGrouping<string, GUI.DrawnControl> g in GUI.LastDrawn.GroupBy(c => c.Owner))
            {
                sb.Append('[').Append(g.Key).Append("] (IMGUI)\n");
                foreach (GUI.DrawnControl c in g)
                {
                    sb.Append("  ").Append(c.Kind);
                    if (c.Kind == "toggle") sb.Append(c.On ? " [x]" : " [ ]");
                    sb.Append(" \"").Append(c.Text).Append("\"\n");
                }
            }
            IEnumerable<string> states = null;
            try { states = GameStateStack?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            if (states != null) sb.Append("game states: ").Append(string.Join(" > ", states)).Append('\n');
            return sb.ToString();
        }

        /// <summary>The panel's controls and texts, one a line with its path; the parts listed as panels of their own are skipped.</summary>
        static void PrintPanel(StringBuilder sb, GameObject panel, List<GameObject> skip)
        {
            var lines = new List<string>();
            Collect(panel, skip, lines);
            if (lines.Count == 0) return;
            sb.Append('[').Append(PathOf(panel)).Append("]\n");
            foreach (string l in lines) sb.Append(l).Append('\n');
        }

        static void Collect(GameObject go, List<GameObject> skip, List<string> lines)
        {
            if (!go.activeInHierarchy || (skip != null && skip.Contains(go))) return;
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed || (c is Behaviour b && !b.enabled)) continue;
                string d = Describe(c);
                if (d != null) lines.Add("  " + d + "  @" + PathOf(go));
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, skip, lines);
        }

        /// <summary>The objects a target names; "TARGET#N" is the Nth of them (as the screen lists them), for controls of one name.</summary>
        static IEnumerable<GameObject> Candidates(string target)
        {
            int hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int nth) && nth > 0)
            {
                return Named(target.Substring(0, hash)).Distinct().OrderBy(ScreenOrder, Comparer<int[]>.Create(CompareOrder)).Skip(nth - 1).Take(1);
            }
            return Named(target);
        }

        /// <summary>Where an object comes in the screen's listing: the sibling indices from its root down.</summary>
        static int[] ScreenOrder(GameObject go)
        {
            var order = new List<int>();
            for (Transform t = go.transform; t != null; t = t.parent) order.Insert(0, t.GetSiblingIndex());
            return order.ToArray();
        }

        static int CompareOrder(int[] a, int[] b)
        {
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return a.Length.CompareTo(b.Length);
        }

        static IEnumerable<GameObject> Named(string target)
        {
            var active = World.LiveObjects().Where(g => g.activeInHierarchy).ToList();
            if (target.Contains("/"))
            {
                string t = target.Trim('/');
                foreach (GameObject g in active)
                {
                    string p = PathOf(g);
                    if (p == t || p.EndsWith("/" + t)) yield return g;
                }
                yield break;
            }
            foreach (GameObject g in active)
            {
                if (g.name == target) yield return g;
            }
            // A button or toggle by the text it shows.
            foreach (GameObject g in active)
            {
                foreach (Component c in g.m_Components)
                {
                    string d = Describe(c);
                    if (d != null && d.Contains("\"" + target + "\"") && !d.StartsWith("text")) yield return g;
                }
            }
        }

        /// <summary>Clicks the object with that name, path (ending) or label; else an IMGUI button or toggle with that label. Says what happened.</summary>
        public static string Click(string target)
        {
            EnsureRegistered();
            foreach (GameObject go in Candidates(target))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    foreach (Func<Component, bool> click in s_Clickers)
                    {
                        if (click(c)) return "clicked " + PathOf(go);
                    }
                }
            }
            if (GUI.Click(target)) return "clicked IMGUI \"" + target + "\" (on the next frame)";
            return "nothing to click: " + target;
        }

        /// <summary>
        /// Types the text into the input field with that name or path (it ends the edit as Enter does); over the
        /// field's text when replace is set, as a person who selects it all and types.
        /// </summary>
        public static string Type(string target, string text, bool replace = false)
        {
            EnsureRegistered();
            foreach (GameObject go in Candidates(target))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    foreach (Func<Component, string, bool, bool> type in s_Typers)
                    {
                        if (type(c, text, replace)) return "typed into " + PathOf(go);
                    }
                }
            }
            return "no input field: " + target;
        }

        /// <summary>Drags the handle of the slider with that name or path to the value, as a person does: the slider's value-changed event fires.</summary>
        public static string Drag(string target, float value)
        {
            EnsureRegistered();
            foreach (GameObject go in Candidates(target))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is UI.Slider slider && !c.m_Destroyed && slider.IsInteractable())
                    {
                        // A person presses the slider, moves it and lets go: the press lands on the topmost child that takes
                        // presses (a layer over the track), else on the slider.
                        GameObject press = go;
                        foreach (Transform child in go.transform)
                        {
                            if (child.gameObject.activeInHierarchy && child.gameObject.m_Components.Any(h => h is EventSystems.IPointerDownHandler && !h.m_Destroyed)) press = child.gameObject;
                        }
                        var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { button = EventSystems.PointerEventData.InputButton.Left, pointerPress = press };
                        EventSystems.ExecuteEvents.Execute(press, data, EventSystems.ExecuteEvents.pointerDownHandler);
                        slider.value = value;
                        EventSystems.ExecuteEvents.Execute(press, data, EventSystems.ExecuteEvents.pointerUpHandler);
                        return "dragged " + PathOf(go) + " to " + slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            foreach (GameObject go in Candidates(target))
            {
                // Not a slider: an object with drag handlers is dragged from its place up the screen's middle to the height VALUE (pixels).
                if (go.m_Components.Any(c => c is EventSystems.IDragHandler && !c.m_Destroyed))
                {
                    var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { button = EventSystems.PointerEventData.InputButton.Left, pointerDrag = go };
                    EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.beginDragHandler);
                    data.position = new Vector2(Screen.width / 2f, value);
                    // The pointer goes with the drag, as a mouse does: the scene's rays under it (Input.mousePosition) start there.
                    Input.mousePosition = data.position;
                    EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.dragHandler);
                    EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.endDragHandler);
                    return "dragged " + PathOf(go) + " up to " + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return "no slider: " + target;
        }

        /// <summary>
        /// Puts the pointer down on the object with that name, path or label that takes a press (as a finger that stays on it) and
        /// hands back its release (the pointer up, and the click a release over the object makes); null when nothing takes it.
        /// </summary>
        public static string Hold(string target, out Action release)
        {
            EnsureRegistered();
            release = null;
            foreach (GameObject go in Candidates(target))
            {
                if (!go.m_Components.Any(c => c is EventSystems.IPointerDownHandler && !c.m_Destroyed)) continue;
                var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { button = EventSystems.PointerEventData.InputButton.Left, clickCount = 1,
                    pointerPress = go, eligibleForClick = true, pointerCurrentRaycast = new EventSystems.RaycastResult { gameObject = go } };
                EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.pointerEnterHandler);
                EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.pointerDownHandler);
                string path = PathOf(go);
                release = () =>
                {
                    EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.pointerUpHandler);
                    EventSystems.ExecuteEvents.Execute(go, data, EventSystems.ExecuteEvents.pointerClickHandler);
                };
                return "holding " + path;
            }
            return "nothing to hold: " + target;
        }

        /// <summary>Presses a key by KeyCode name (also "esc", "enter"): it is down during the next frame.</summary>
        public static string Press(string key)
        {
            string k = key.Trim();
            if (k.Equals("esc", StringComparison.OrdinalIgnoreCase)) k = "Escape";
            if (k.Equals("enter", StringComparison.OrdinalIgnoreCase)) k = "Return";
            if (!Enum.TryParse(k, true, out KeyCode code)) return "no such key: " + key;
            Input.PressKey(code);
            return "pressed " + code;
        }
    }
}

// The player: does the engine's part of starting the game. It registers the roots of each scene the code loads by
// name, starts the add-ons (002, 004) as their loader would, loads the first scene and runs the player loop, reading
// commands on standard input until told to quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        const string Usage = "usage: dotnet run --project player [-- [--root DIR] [--scene NAME] [--deeplink URL] [--automation PORT] [--quiet]]";

        public static int Main(string[] args)
        {
            // The default start scene, which "--scene NAME" replaces; it is checked against the
            // registered names only after every argument has been read.
            string scene = Scenes.First;
            // Zero means no automation server; only a positive port parsed from "--automation"
            // starts one.
            int automationPort = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // Each "when" guard needs a following argument, so an option given last
                    // without its value drops to the default case and prints the usage. For
                    // example, "--scene" alone ends with exit code 2.
                    case "--root" when i + 1 < args.Length:
                        Application.root = args[++i];
                        break;
                    case "--scene" when i + 1 < args.Length:
                        scene = args[++i];
                        break;
                    case "--deeplink" when i + 1 < args.Length:
                        Application.absoluteURL = args[++i];
                        break;
                    // The guard parses the port itself. A value that is not a number, as in
                    // "--automation abc", fails the guard and reaches the default case, so the
                    // usage is printed rather than the server being skipped quietly.
                    case "--automation" when i + 1 < args.Length && int.TryParse(args[i + 1], out automationPort):
                        // Steps over the port value that the guard already read.
                        i++;
                        break;
                    case "--quiet":
                        UnityEngine.Debug.PrintExceptionStackTraces = false;
                        break;
                    // Any other word, including a stray value, ends the program with the usage and
                    // code 2 before anything is registered or started.
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }

            // Registration has to come before the check below, because RegisteredScenes lists only
            // the names registered so far.
            Scenes.RegisterAll();
            if (!SceneManager.RegisteredScenes.Contains(scene))
            {
                Console.Error.WriteLine("no scene '" + scene + "'; scenes: " + string.Join(", ", SceneManager.RegisteredScenes));
                return 2;
            }
            // The thread running Main is the one that later runs every frame in Commands.Run, so
            // it is marked before any engine work starts.
            EngineLoop.MakeCurrentThreadMain();
            // The automation transport: a driver's queries over the UI tree, on 127.0.0.1:PORT, one line each.
            if (automationPort > 0) GARRAREX.Automation.Runtime.QueryResponder.Serve(new GARRAREX.Automation.Runtime.TcpLineTransport(automationPort));
            // The start follows the engine's order: before-scene-load initializers, the add-on
            // entry points, the scene load, one frame with zero elapsed time, the after-scene-load
            // initializers, and then one 60 Hz step before the screen is first printed.
            RunInitializeOnLoadMethods(true);
            // The add-on loader's part: as the engine starts, before the first scene, it starts 002's and 004's entry points.
            EvleNo.EvtelixShadowHooks.Install();
            DorroDor.ItemPhysics.Initialize();
            SceneManager.LoadScene(scene);
            EngineLoop.Frame(0f);
            RunInitializeOnLoadMethods(false);
            EngineLoop.Frame(1f / 60f);
            Console.WriteLine("player: scene '" + scene + "' loaded; type 'help' for the commands.");
            Console.Write(PlayerScreen.Print());
            // Blocks until a quit command, the end of standard input, or a quit requested through
            // the engine loop.
            new Commands().Run();
            // Runs only after Run has returned, which includes its wait for web requests still in
            // flight.
            EngineLoop.Shutdown();
            return 0;
        }

        /// <summary>Calls the static methods marked [RuntimeInitializeOnLoadMethod] in the program's assemblies, as the engine does.</summary>
        static void RunInitializeOnLoadMethods(bool beforeSceneLoad)
        {
            // Each assembly is scanned once per call, even when several assemblies reference it or
            // references form a cycle.
            var seen = new HashSet<Assembly>();
            // A breadth-first walk that starts at the player's own assembly and follows referenced
            // assemblies.
            var queue = new Queue<Assembly>(new[] { typeof(Program).Assembly });
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                if (!seen.Add(a)) continue;
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    // Framework assemblies are skipped by name, for example "System.Linq",
                    // "Microsoft.CSharp" and "netstandard", so their types are never scanned.
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard") continue;
                    // A reference that cannot be loaded is skipped without a message, and any
                    // marked methods in it never run.
                    try { queue.Enqueue(Assembly.Load(r)); }
                    catch (Exception) { }
                }
                Type[] types;
                // When some types fail to load, the exception still carries the ones that did
                // load, with nulls for the rest. The nulls are dropped and the remaining types are
                // scanned.
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        // Only parameterless methods are invoked; a marked method that takes
                        // parameters is skipped silently.
                        if (attr == null || m.GetParameters().Length != 0) continue;
                        // Every load type other than AfterSceneLoad counts as "before".
                        // BeforeSceneLoad and the other values run in the first call (true), and
                        // AfterSceneLoad runs in the second call (false).
                        bool before = attr.loadType != RuntimeInitializeLoadType.AfterSceneLoad;
                        if (before != beforeSceneLoad) continue;
                        // A throwing initializer is logged with its inner exception, and the scan
                        // goes on with the remaining methods.
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
                    }
                }
            }
        }
    }

    /// <summary>Reads the commands on standard input (a thread) and runs them between frames on the loop's thread.</summary>
    internal sealed class Commands
    {
        const string Help =
            "commands:\n" +
            "  screen                 print the screen (panels with their texts, buttons, inputs; IMGUI controls; game states)\n" +
            "  click TARGET           click a button, toggle or other object by name, path (A/B/C) or label; or an IMGUI button by label\n" +
            "  type TARGET TEXT       type TEXT into the input field TARGET (name or path) and end the edit; at a dropdown, pick the option TEXT\n" +
            "  retype TARGET TEXT     select the field's text and type TEXT over it\n" +
            "  drag TARGET VALUE      drag the handle of the slider TARGET (name or path) to VALUE\n" +
            "  press KEY              press a key (KeyCode name: escape, return, space, a, f1, ...)\n" +
            "  hold TARGET [Ns]       hold the pointer down on TARGET for N seconds (1 unless given; the commands go on meanwhile)\n" +
            "  wait N | wait Ns       run N frames, or N seconds\n" +
            "  until TEXT [Ns]        run until the screen shows TEXT (a text, path or game state; 60 s at most)\n" +
            "  until no TEXT [Ns]     run until the screen no longer shows TEXT\n" +
            "  load SCENE             load a scene by name\n" +
            "  deeplink URL           hand in a deep link while running, as the OS does\n" +
            "  tree                   print every object of the loaded scenes (and those kept across loads), where it stands\n" +
            "  pause | resume         send the application to the background and back\n" +
            "  quit                   end the program";

        /// <summary>
        /// Hands lines from the reader thread to the loop thread. It is marked complete at the end
        /// of input, so the loop can tell "no line yet" apart from "no more lines".
        /// </summary>
        readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
        /// <summary>
        /// Frames still owed to "wait N". While this is above zero no command is taken, and frames
        /// are not slowed to 60 per second.
        /// </summary>
        int m_WaitFrames;
        /// <summary>
        /// The m_Clock time, in seconds, before which no command is taken. It starts at 0, so the
        /// first command is taken at once.
        /// </summary>
        double m_WaitUntil;
        /// <summary>The release of a "hold", made once its time (m_ReleaseAt) has passed; the commands go on meanwhile.</summary>
        Action m_Release;
        double m_ReleaseAt;
        /// <summary>
        /// Non-null while an "until" is pending; during that time commands are not read.
        /// </summary>
        string m_UntilText;
        bool m_UntilGone;
        /// <summary>
        /// The pending until's start, its deadline and its next look, all in m_Clock seconds.
        /// </summary>
        double m_UntilStart, m_UntilEnd, m_UntilNextLook;
        readonly Stopwatch m_Clock = Stopwatch.StartNew();

        public void Run()
        {
            // ReadLine blocks, so input is read on its own background thread, which does not keep
            // the process alive once Main returns.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) m_Lines.Add(line);
                m_Lines.CompleteAdding();
            }) { IsBackground = true, Name = "player stdin" };
            reader.Start();

            double last = m_Clock.Elapsed.TotalSeconds;
            // Each pass does at most one command or one until look, then any release that is due,
            // then exactly one frame.
            while (!EngineLoop.QuitRequested)
            {
                if (m_UntilText != null)
                {
                    LookForUntilText();
                }
                else if (m_WaitFrames <= 0 && m_Clock.Elapsed.TotalSeconds >= m_WaitUntil)
                {
                    // TryTake does not block, so frames keep running while no line has arrived.
                    if (m_Lines.TryTake(out string line))
                    {
                        // A quit command leaves the loop at once, without running a further frame.
                        if (!Execute(line.Trim())) break;
                    }
                    else if (m_Lines.IsCompleted)
                    {
                        // End of input with the queue empty ends the loop just as "quit" does.
                        break;
                    }
                }
                // A hold's release is checked on every pass, whatever the command state, so the
                // pointer goes up on time even while a wait or an until is running.
                if (m_Release != null && m_Clock.Elapsed.TotalSeconds >= m_ReleaseAt)
                {
                    // The field is cleared before the call, so each release runs once.
                    Action release = m_Release;
                    m_Release = null;
                    release();
                    Console.WriteLine("released");
                }
                double now = m_Clock.Elapsed.TotalSeconds;
                EngineLoop.Frame((float)(now - last));
                last = now;
                // Counted down after the frame, so "wait 3" runs three frames before the next
                // command: 3 goes to 2, then 1, then 0, and the fourth pass reads a line.
                if (m_WaitFrames > 0) m_WaitFrames--;
                // The rest of a 60 Hz slot after this frame's own work. For example, a frame that
                // took 0.004 s is followed by about 0.0127 s of sleep. The frames of a wait are
                // not slowed, except the last one, after which the count is already 0.
                double spare = 1.0 / 60.0 - (m_Clock.Elapsed.TotalSeconds - now);
                if (spare > 0 && m_WaitFrames == 0) Thread.Sleep(TimeSpan.FromSeconds(spare));
            }
            // Told to quit, the player lets the web requests sent get their answers first (10 s at most): what the game
            // saved last (at a panel's close) is on its way to the server.
            for (double end = m_Clock.Elapsed.TotalSeconds + 10, calm = 0; !EngineLoop.QuitRequested && calm < 3 && m_Clock.Elapsed.TotalSeconds < end; )
            {
                // Counts consecutive frames with no web request in flight; any request resets the
                // count to 0. The drain stops after 3 quiet frames, after 10 s, or when the engine
                // itself requests a quit.
                calm = EngineLoop.WebRequestsInFlight == 0 ? calm + 1 : 0;
                double now = m_Clock.Elapsed.TotalSeconds;
                EngineLoop.Frame((float)(now - last));
                last = now;
                // A fixed sleep, so the drain runs at most about 600 frames in its 10 s.
                Thread.Sleep(TimeSpan.FromSeconds(1.0 / 60.0));
            }
        }

        /// <summary>Runs one command; false to quit.</summary>
        bool Execute(string line)
        {
            // Blank lines and lines starting with "#" do nothing, so a piped script can hold
            // spacing and notes.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // Only the verb is lowercased; the rest keeps its case. For example, "Click \"Play
            // Now\"" gives the verb "click" and the rest "\"Play Now\"".
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "screen":
                case "print":
                    Console.Write(PlayerScreen.Print());
                    break;
                case "click":
                    // Only a pair of surrounding quotes is removed; a target without quotes is
                    // passed as it is.
                    Console.WriteLine(PlayerScreen.Click(Unquote(rest)));
                    break;
                case "type":
                case "retype":
                    SplitTarget(rest, out string target, out string text);
                    Console.WriteLine(PlayerScreen.Type(target, text, verb == "retype"));
                    break;
                case "drag":
                    SplitTarget(rest, out string slider, out string to);
                    // Parsed with the invariant culture, so "0.5" reads the same on every locale;
                    // anything that is not a number prints the hint.
                    Console.WriteLine(float.TryParse(to, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value)
                        ? PlayerScreen.Drag(slider, value) : "drag TARGET VALUE (a number)");
                    break;
                case "press":
                    Console.WriteLine(PlayerScreen.Press(rest));
                    break;
                case "hold":
                    SplitTarget(rest, out string held, out string time);
                    // A new hold first releases the one still pending, so at most one pointer is
                    // held at a time.
                    m_Release?.Invoke();
                    // Hold returns its release action through m_Release, which Run calls once
                    // m_ReleaseAt has passed.
                    Console.WriteLine(PlayerScreen.Hold(held, out m_Release));
                    // A trailing s or S is stripped, so "hold Start 2.5s" holds for 2.5 s. A
                    // missing or unreadable time gives 1 s.
                    m_ReleaseAt = m_Clock.Elapsed.TotalSeconds + (double.TryParse(time.Trim().TrimEnd('s', 'S'), System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out double seconds) ? seconds : 1);
                    break;
                case "wait":
                    Wait(rest);
                    break;
                case "until":
                    Until(rest);
                    break;
                case "load":
                    // The name is not checked against the registered scenes here, unlike the check
                    // in Main.
                    SceneManager.LoadScene(Unquote(rest));
                    break;
                case "deeplink":
                    // The URL is passed exactly as typed, with no unquoting.
                    Application.RaiseDeepLink(rest);
                    break;
                case "tree":
                    PrintTree();
                    break;
                case "pause":
                    EngineLoop.SetPaused(true);
                    break;
                case "resume":
                    EngineLoop.SetPaused(false);
                    break;
                case "quit":
                case "exit":
                    return false;
                default:
                    Console.WriteLine("unknown command '" + verb + "'; type 'help'");
                    break;
            }
            return true;
        }

        void Wait(string arg)
        {
            // Lowercased so that "2S" counts as seconds too.
            string amount = arg.Trim().ToLowerInvariant();
            // "1.5s" sets a time, and "30" sets a frame count; each form changes only its own
            // field. "wait s" fails both parses and prints the hint.
            if (amount.EndsWith("s") && double.TryParse(amount.TrimEnd('s'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
            {
                m_WaitUntil = m_Clock.Elapsed.TotalSeconds + seconds;
            }
            else if (int.TryParse(amount, out int frames))
            {
                m_WaitFrames = frames;
            }
            else
            {
                Console.WriteLine("wait N (frames) or wait Ns (seconds)");
            }
        }

        /// <summary>"[no] TEXT [Ns]": the screen is looked at until it shows TEXT (no longer shows it), or the time (60 s unless given) runs out.</summary>
        void Until(string arg)
        {
            double seconds = 60;
            // Only the last word is tried as a time. "until Score 10s" waits 10 s for "Score",
            // while in "until Level 2" the last word has no s, so the text is "Level 2".
            int space = arg.LastIndexOf(' ');
            string last = space < 0 ? "" : arg.Substring(space + 1).ToLowerInvariant();
            if (last.EndsWith("s") && double.TryParse(last.TrimEnd('s'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double given))
            {
                seconds = given;
                arg = arg.Substring(0, space);
            }
            arg = arg.Trim();
            // Checked after the trim, so "until no Loading" waits for "Loading" to disappear.
            m_UntilGone = arg.StartsWith("no ");
            // The outer quotes are removed first, then every \" inside becomes a plain quote in
            // the text being looked for.
            m_UntilText = Unquote(m_UntilGone ? arg.Substring(3).Trim() : arg).Replace("\\\"", "\"");
            // The next look is set to now, so the first look happens on the next pass of Run.
            m_UntilStart = m_UntilNextLook = m_Clock.Elapsed.TotalSeconds;
            m_UntilEnd = m_UntilStart + seconds;
        }

        /// <summary>Each frame in an until's first two seconds (a panel that is up for a moment), then every tenth of a second: says when the screen shows its text, or prints the screen when the time runs out.</summary>
        void LookForUntilText()
        {
            double now = m_Clock.Elapsed.TotalSeconds;
            if (now < m_UntilNextLook) return;
            // For example, 1 s in, the next look is on the very next pass; 3 s in, it is 0.1 s
            // later.
            m_UntilNextLook = now - m_UntilStart < 2 ? now : now + 0.1;
            string screen = PlayerScreen.Print();
            // A plain substring match over the whole printed screen. It succeeds when the text is
            // present for "until", and when it is absent for "until no".
            if (screen.Contains(m_UntilText) != m_UntilGone)
            {
                Console.WriteLine("until: " + (m_UntilGone ? "gone" : "saw") + " \"" + m_UntilText + "\" after " + (now - m_UntilStart).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s");
                // Clearing the text ends the until, so Run takes commands again from the next
                // pass.
                m_UntilText = null;
            }
            else if (now >= m_UntilEnd)
            {
                // The deadline is checked only after a look fails to match, so a match found at
                // the last look still counts as seen.
                Console.WriteLine("until: timed out after " + (m_UntilEnd - m_UntilStart).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + " s waiting for \"" + m_UntilText + "\"");
                Console.Write(screen);
                m_UntilText = null;
            }
        }

        /// <summary>
        /// Removes a quote pair only when both the first and the last character are quotes. A lone
        /// "\"" and inner quotes are left as they are.
        /// </summary>
        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        /// <summary>A target is one word, or a quoted run of words; the text is the rest.</summary>
        static void SplitTarget(string rest, out string target, out string text)
        {
            if (rest.StartsWith("\""))
            {
                // For example, "\"Name Field\" hello world" gives the target Name Field and the
                // text "hello world".
                int close = rest.IndexOf('"', 1);
                // Without a closing quote, the word split below runs, and the opening quote stays
                // part of the target.
                if (close > 0)
                {
                    target = rest.Substring(1, close - 1);
                    text = rest.Substring(close + 1).TrimStart();
                    return;
                }
            }
            int space = rest.IndexOf(' ');
            target = space < 0 ? rest : rest.Substring(0, space);
            // With no space the whole rest is the target and the text is empty, for example "drag
            // Volume" with no value.
            text = space < 0 ? "" : rest.Substring(space + 1);
        }

        static void PrintTree()
        {
            // Loaded scenes are printed in index order, each followed by its hierarchy.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene s = SceneManager.GetSceneAt(i);
                Console.WriteLine("scene '" + s.name + "'");
                foreach (GameObject root in s.GetRootGameObjects()) PrintNode(root.transform, "  ");
            }
            // The objects kept across loads, as the editor's hierarchy lists them under DontDestroyOnLoad.
            GameObject kept = UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None)
                .Select(t => t.gameObject).FirstOrDefault(g => g.scene.name == "DontDestroyOnLoad");
            // That scene is reached through any object found in it; when no object is kept, the
            // section is left out.
            if (kept != null)
            {
                Console.WriteLine("scene 'DontDestroyOnLoad'");
                foreach (GameObject root in kept.scene.GetRootGameObjects()) PrintNode(root.transform, "  ");
            }
        }

        static void PrintNode(Transform t, string indent)
        {
            // The first component is skipped: the Transform, which every object has.
            string comps = string.Join(", ", t.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name));
            // Where an object of the world stands (as the scene view shows it), when it stands away from the origin.
            string at = t is RectTransform || t.position == Vector3.zero ? "" : FormattableString.Invariant($"  at ({t.position.x:F1}, {t.position.y:F1}, {t.position.z:F1})");
            // Uses activeSelf, so a child that is active itself but sits under an inactive parent
            // shows no "(inactive)".
            Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (comps.Length > 0 ? "  [" + comps + "]" : "") + at);
            // Recurses two spaces deeper per level, visiting the children in their order.
            foreach (Transform c in t) PrintNode(c, indent + "  ");
        }
    }
}

// Stand-in for the Unity engine's player loop: sends the MonoBehaviour messages by reflection in
// [DefaultExecutionOrder] order, runs coroutines, invokes and delayed destroys, advances Time frame by frame,
// and runs what other threads post to it (its SynchronizationContext; UniTask's stand-in resumes here).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The points of a frame where a runner added with <see cref="EngineLoop.AddRunner"/> is ticked.</summary>
    public enum LoopPhase
    {
        Initialization = 0,
        FixedUpdate = 1,
        Update = 2,
        LateUpdate = 3,
        EndOfFrame = 4
    }

    /// <summary>
    /// The player loop. <see cref="Frame"/> runs one frame; the player calls it in a loop, tests call it directly.
    /// Hooks for the stand-ins of outside libraries: <see cref="Post(Action)"/> and <see cref="SynchronizationContext"/>
    /// (thread-safe; the work runs on the loop in the Update phase), <see cref="AddRunner"/> (ticked every frame in a phase
    /// until it returns false), <see cref="IsMainThread"/>.
    /// </summary>
    public static partial class EngineLoop
    {
        static long s_Sequence;
        internal static long NextSequence() => Interlocked.Increment(ref s_Sequence);

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] s_Sorted = new MonoBehaviour[0];
        static bool s_SortedDirty;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> s_Posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
        static readonly List<Func<bool>>[] s_Runners = { new List<Func<bool>>(), new List<Func<bool>>(), new List<Func<bool>>(), new List<Func<bool>>(), new List<Func<bool>>() };
        static int s_DeferDepth;
        static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
        static readonly ConcurrentDictionary<Type, int> s_Order = new ConcurrentDictionary<Type, int>();
        static readonly LoopContext s_Context = new LoopContext();
        static int s_MainThreadId = -1;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => s_Posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    Post(_ =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    }, null);
                    done.Wait();
                    if (error != null) throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>The loop's context: Post runs the callback on the loop in the next Update phase.</summary>
        public static SynchronizationContext SynchronizationContext => s_Context;

        /// <summary>True on the thread that runs the frames (the first to call Frame or MakeCurrentThreadMain).</summary>
        public static bool IsMainThread => s_MainThreadId == Thread.CurrentThread.ManagedThreadId;

        public static int MainThreadId => s_MainThreadId;

        /// <summary>Makes this thread the loop's and sets the loop's SynchronizationContext on it (the player does this once).</summary>
        public static void MakeCurrentThreadMain()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            System.Threading.SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        public static void Post(Action action) => s_Posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(_ => action(), null));
        public static void Post(SendOrPostCallback callback, object state) => s_Posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(callback, state));

        /// <summary>Ticks the runner once a frame in that phase until it returns false (or throws).</summary>
        public static void AddRunner(LoopPhase phase, Func<bool> runner)
        {
            List<Func<bool>> list = s_Runners[(int)phase];
            lock (list) list.Add(runner);
        }

        static int s_WebRequests;

        /// <summary>Web requests sent and not answered yet (both web stand-ins count theirs); the player's quit waits for them.</summary>
        public static int WebRequestsInFlight => Volatile.Read(ref s_WebRequests);
        public static void WebRequestSent() => Interlocked.Increment(ref s_WebRequests);
        public static void WebRequestAnswered() => Interlocked.Decrement(ref s_WebRequests);

        /// <summary>Set by Application.Quit: the player stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The number of frames run.</summary>
        public static int FrameCount => Time.frameCount;

        // ---- the frame ----

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            if (s_MainThreadId < 0) s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(s_Context);
            try
            {
                Time.Advance(deltaTime);
                SceneManagement.SceneManager.ProcessPendingLoads();
                RunRunners(LoopPhase.Initialization);
                RunPosted();
                CallStarts();
                FixedPhase();
                CallAll("Update");
                RunPosted();
                RunRunners(LoopPhase.Update);
                ResumeCoroutines(false);
                RunInvokes();
                ProcessDelayedDestroys();
                CallAll("LateUpdate");
                RunRunners(LoopPhase.LateUpdate);
                ProcessDestroyQueue();
                Application.RaiseBeforeRender();
                GUI.RunPass(Sorted());
                ResumeCoroutines(true);
                RunRunners(LoopPhase.EndOfFrame);
                ProcessDestroyQueue();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs n frames of deltaTime seconds each.</summary>
        public static void Frames(int n, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < n; i++) Frame(deltaTime);
        }

        /// <summary>Runs frames of deltaTime until the condition holds or maxFrames have run; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame(deltaTime);
            }
            return condition();
        }

        static void RunPosted()
        {
            int n = s_Posted.Count;
            for (int i = 0; i < n && s_Posted.TryDequeue(out KeyValuePair<SendOrPostCallback, object> item); i++)
            {
                try { item.Key(item.Value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunRunners(LoopPhase phase)
        {
            List<Func<bool>> list = s_Runners[(int)phase];
            Func<bool>[] snapshot;
            lock (list) snapshot = list.ToArray();
            foreach (Func<bool> r in snapshot)
            {
                bool keep;
                try { keep = r(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (!keep)
                {
                    lock (list) list.Remove(r);
                }
            }
        }

        static void FixedPhase()
        {
            int steps = 0;
            // At most 8 fixed steps run in a frame, and after that the leftover fixed time is
            // dropped. Unity bounds the catch-up with Time.maximumDeltaTime instead of a step
            // count.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f && steps < 8)
            {
                Time.BeginFixedStep();
                CallAll("FixedUpdate");
                RunRunners(LoopPhase.FixedUpdate);
                ResumeFixedCoroutines();
                Time.EndFixedStep();
                steps++;
            }
            if (steps == 8) Time.SkipFixedTo(Time.time);
        }

        // ---- behaviours ----

        internal static int ExecutionOrder(Type t) => s_Order.GetOrAdd(t, type =>
        {
            var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            return a != null ? a.order : 0;
        });

        internal static MonoBehaviour[] Sorted()
        {
            lock (World.Lock)
            {
                if (s_SortedDirty)
                {
                    s_Sorted = s_Behaviours.OrderBy(b => ExecutionOrder(b.GetType())).ThenBy(b => b.m_Sequence).ToArray();
                    s_SortedDirty = false;
                }
                return s_Sorted;
            }
        }

        static bool Runs(MonoBehaviour b) => !b.m_Destroyed && b.m_Enabled && b.m_OnEnableCalled && b.m_GameObject.activeInHierarchy;

        static void CallStarts()
        {
            foreach (MonoBehaviour b in Sorted())
            {
                if (b.m_Started || !b.m_Awoken || !Runs(b)) continue;
                b.m_Started = true;
                object r = Messages.Call(b, "Start");
                if (r is IEnumerator e && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) StartCoroutine(b, e, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Sorted())
            {
                if (!b.m_Started || !Runs(b) || Messages.Find(b.GetType(), message, 0) == null) continue;
                Messages.Call(b, message);
            }
        }

        /// <summary>Sends a message with one argument to every running behaviour (OnApplicationPause, OnApplicationFocus).</summary>
        public static void Broadcast(string message, object argument)
        {
            foreach (MonoBehaviour b in Sorted())
            {
                if (!Runs(b)) continue;
                if (Messages.Find(b.GetType(), message, 1) != null) Messages.Call(b, message, argument, true);
                else if (argument == null && Messages.Find(b.GetType(), message, 0) != null) Messages.Call(b, message);
            }
        }

        /// <summary>The application goes to the background or comes back: OnApplicationFocus and OnApplicationPause.</summary>
        public static void SetPaused(bool paused)
        {
            Application.SetFocused(!paused);
            Broadcast("OnApplicationFocus", !paused);
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>Ends the application as the engine does: OnApplicationQuit, Application.quitting, then OnDisable and OnDestroy for every object.</summary>
        public static void Shutdown()
        {
            Broadcast("OnApplicationQuit", null);
            Application.RaiseQuitting();
            foreach (GameObject root in World.LiveRoots()) DestroyNow(root);
        }

        /// <summary>Sends a message without arguments to the awoken behaviours of the object and its children.</summary>
        internal static void SendToHierarchy(GameObject go, string message)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToArray()) SendToObject(g, message);
        }

        /// <summary>Sends a message without arguments to the object's awoken behaviours.</summary>
        internal static void SendToObject(GameObject go, string message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && Messages.Find(mb.GetType(), message, 0) != null) Messages.Call(mb, message);
            }
        }

        internal static void OnGameObjectBecameLive(GameObject go)
        {
            lock (World.Lock)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb && !s_Behaviours.Contains(mb))
                    {
                        s_Behaviours.Add(mb);
                        s_SortedDirty = true;
                    }
                }
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            lock (World.Lock)
            {
                s_Behaviours.Add(mb);
                s_SortedDirty = true;
            }
            if (!c.m_GameObject.activeInHierarchy) return;
            if (s_DeferDepth > 0) s_Deferred.Add(mb);
            else AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        static List<MonoBehaviour> BehavioursIn(GameObject go, bool activeOnly)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in go.SelfAndDescendants(!activeOnly))
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                List<MonoBehaviour> list = BehavioursIn(go, true);
                if (s_DeferDepth > 0) s_Deferred.AddRange(list);
                else foreach (MonoBehaviour mb in list) AwakeAndEnable(mb);
            }
            else
            {
                foreach (MonoBehaviour mb in BehavioursIn(go, false))
                {
                    StopCoroutines(mb, c => true);
                    if (mb.m_OnEnableCalled)
                    {
                        mb.m_OnEnableCalled = false;
                        Messages.Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled)
            {
                if (s_DeferDepth > 0) s_Deferred.Add(mb);
                else AwakeAndEnable(mb);
            }
            else if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        /// <summary>Makes a fresh copy live and, if active, sends Awake and OnEnable to its behaviours.</summary>
        internal static void BringToLife(GameObject root, int sceneHandle)
        {
            World.AddLiveHierarchy(root, sceneHandle);
            if (root.activeInHierarchy) OnHierarchyActiveChanged(root, true);
        }

        /// <summary>While deferred, Awake and OnEnable wait until EndDeferredActivation (a scene loads whole, then wakes).</summary>
        internal static void BeginDeferredActivation() => s_DeferDepth++;

        internal static void EndDeferredActivation()
        {
            if (--s_DeferDepth > 0) return;
            MonoBehaviour[] list = s_Deferred.Distinct().OrderBy(b => ExecutionOrder(b.GetType())).ThenBy(b => b.m_Sequence).ToArray();
            s_Deferred.Clear();
            foreach (MonoBehaviour mb in list) AwakeAndEnable(mb);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                lock (s_DelayedDestroy) s_DelayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            if (obj.m_DestroyQueued) return;
            obj.m_DestroyQueued = true;
            lock (s_DestroyQueue) s_DestroyQueue.Add(obj);
        }

        static void ProcessDelayedDestroys()
        {
            KeyValuePair<Object, float>[] due;
            lock (s_DelayedDestroy)
            {
                due = s_DelayedDestroy.Where(p => p.Value <= Time.time).ToArray();
                s_DelayedDestroy.RemoveAll(p => p.Value <= Time.time);
            }
            foreach (KeyValuePair<Object, float> p in due) QueueDestroy(p.Key, 0f);
        }

        static void ProcessDestroyQueue()
        {
            while (true)
            {
                Object[] batch;
                lock (s_DestroyQueue)
                {
                    if (s_DestroyQueue.Count == 0) return;
                    batch = s_DestroyQueue.ToArray();
                    s_DestroyQueue.Clear();
                }
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    Messages.Call(so, "OnDisable");
                    Messages.Call(so, "OnDestroy");
                    so.m_Destroyed = true;
                    ScriptableObject.Forget(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.SelfAndDescendants(true).ToList();
            if (go.IsLive && go.activeInHierarchy) OnHierarchyActiveChanged(go, false);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, x => true);
                        CancelInvoke(mb, null);
                        if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                    }
                }
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) MarkDestroyed(c);
                g.m_Destroyed = true;
                World.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Messages.Call(mb, "OnDisable");
                }
                if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
            }
            c.m_GameObject?.m_Components.Remove(c);
            MarkDestroyed(c);
        }

        static void MarkDestroyed(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.m_DestroyCancellation?.Cancel();
                lock (World.Lock)
                {
                    s_Behaviours.Remove(mb);
                    s_SortedDirty = true;
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            lock (s_Coroutines) s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            Coroutine[] list;
            lock (s_Coroutines) list = s_Coroutines.Where(c => c.m_Owner == (object)owner && which(c)).ToArray();
            foreach (Coroutine c in list) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            lock (s_Coroutines) s_Coroutines.Remove(c);
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (!w.m_Done && w.m_Kind == Coroutine.WaitKind.Coroutine && w.m_WaitOn == c) Step(w);
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                c.m_Kind = Coroutine.WaitKind.Running;
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                c.m_YieldFrame = Time.frameCount;
                c.m_WaitOn = y;
                switch (y)
                {
                    case null:
                        c.m_Kind = Coroutine.WaitKind.NextFrame;
                        return;
                    case WaitForSeconds w:
                        c.m_Kind = Coroutine.WaitKind.Seconds;
                        c.m_ResumeAt = Time.time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Kind = Coroutine.WaitKind.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        c.m_Kind = Coroutine.WaitKind.FixedUpdate;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Kind = Coroutine.WaitKind.Coroutine;
                        (other.m_Waiters ?? (other.m_Waiters = new List<Coroutine>())).Add(c);
                        return;
                    case AsyncOperation _:
                        c.m_Kind = Coroutine.WaitKind.AsyncOperation;
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        c.m_Kind = Coroutine.WaitKind.NextFrame;
                        return;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            Coroutine[] list;
            lock (s_Coroutines) list = s_Coroutines.ToArray();
            foreach (Coroutine c in list)
            {
                if (c.m_Done) continue;
                bool ready;
                switch (c.m_Kind)
                {
                    case Coroutine.WaitKind.EndOfFrame:
                        ready = endOfFrame;
                        break;
                    case Coroutine.WaitKind.NextFrame:
                        ready = !endOfFrame && Time.frameCount > c.m_YieldFrame;
                        break;
                    case Coroutine.WaitKind.Seconds:
                        ready = !endOfFrame && Time.frameCount > c.m_YieldFrame && Time.time >= c.m_ResumeAt;
                        break;
                    case Coroutine.WaitKind.AsyncOperation:
                        ready = !endOfFrame && Time.frameCount > c.m_YieldFrame && ((AsyncOperation)c.m_WaitOn).isDone;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready) Step(c);
            }
        }

        static void ResumeFixedCoroutines()
        {
            Coroutine[] list;
            lock (s_Coroutines) list = s_Coroutines.Where(c => c.m_Kind == Coroutine.WaitKind.FixedUpdate).ToArray();
            foreach (Coroutine c in list)
            {
                if (!c.m_Done && c.m_Kind == Coroutine.WaitKind.FixedUpdate) Step(c);
            }
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            lock (s_Invokes) s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            lock (s_Invokes) s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            lock (s_Invokes) return s_Invokes.Any(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            InvokeEntry[] due;
            lock (s_Invokes) due = s_Invokes.Where(e => e.Time <= Time.time).ToArray();
            foreach (InvokeEntry e in due)
            {
                bool listed;
                lock (s_Invokes) listed = s_Invokes.Contains(e);
                if (!listed) continue;
                if (e.Owner.m_Destroyed)
                {
                    lock (s_Invokes) s_Invokes.Remove(e);
                    continue;
                }
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else
                {
                    lock (s_Invokes) s_Invokes.Remove(e);
                }
                Messages.Call(e.Owner, e.Method);
            }
        }

        // ---- reset ----

        /// <summary>Destroys every object and forgets scenes, coroutines, invokes and posted work (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in World.LiveRoots()) DestroyNow(root);
            World.Clear();
            lock (World.Lock)
            {
                s_Behaviours.Clear();
                s_SortedDirty = true;
            }
            lock (s_Coroutines) s_Coroutines.Clear();
            lock (s_Invokes) s_Invokes.Clear();
            lock (s_DestroyQueue) s_DestroyQueue.Clear();
            lock (s_DelayedDestroy) s_DelayedDestroy.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            foreach (List<Func<bool>> l in s_Runners)
            {
                lock (l) l.Clear();
            }
            s_Deferred.Clear();
            s_DeferDepth = 0;
            QuitRequested = false;
            SceneManagement.SceneManager.ResetScenes();
            Input.Clear();
            GUI.Clear();
        }
    }
}

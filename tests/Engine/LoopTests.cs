/*
 * Checks that EngineLoop sends MonoBehaviour messages in execution order and resumes coroutines on
 * the right frame, and that a destroyed object equals null only after a frame has passed.
 * Components write to one static log that each test clears after resetting the loop, so these
 * tests must not run at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    [Collection("Engine")]
    public class LoopTests
    {
        /// <summary>
        /// Static so the nested components, which hold no reference to the test, can write to it;
        /// the assertions compare entries in order.
        /// </summary>
        static readonly List<string> s_Log = new List<string>();

        /// <summary>
        /// The order of -10 puts Early ahead of Late in every message phase, which is why
        /// early.Start comes before late.Start even though Late is added first.
        /// </summary>
        [DefaultExecutionOrder(-10)]
        class Early : MonoBehaviour
        {
            void Awake() => s_Log.Add("early.Awake");
            void OnEnable() => s_Log.Add("early.OnEnable");
            void Start() => s_Log.Add("early.Start");
            void Update() => s_Log.Add("early.Update");
            void LateUpdate() => s_Log.Add("early.LateUpdate");
            void OnDisable() => s_Log.Add("early.OnDisable");
            void OnDestroy() => s_Log.Add("early.OnDestroy");
        }

        class Late : MonoBehaviour
        {
            public bool Flag;

            void Start() => s_Log.Add("late.Start");
            void Update() => s_Log.Add("late.Update");

            /// <summary>
            /// Each yield tests one kind of wait. With 0.1 s frames: co.frame comes on the next
            /// frame, co.seconds not after four more frames but after a fifth, co.inner and
            /// co.nested together one frame later, and co.until and co.endofframe in the frame
            /// after Flag is set.
            /// </summary>
            public IEnumerator Waits()
            {
                s_Log.Add("co.begin");
                yield return null;
                s_Log.Add("co.frame");
                yield return new WaitForSeconds(0.5f);
                s_Log.Add("co.seconds");
                yield return Nested();
                s_Log.Add("co.nested");
                yield return new WaitUntil(() => Flag);
                s_Log.Add("co.until");
                yield return new WaitForEndOfFrame();
                s_Log.Add("co.endofframe");
            }

            IEnumerator Nested()
            {
                yield return null;
                s_Log.Add("co.inner");
            }
        }

        [Fact]
        public void MessagesRunInExecutionOrderAndCoroutinesWait()
        {
            EngineLoop.Reset();
            s_Log.Clear();
            var go = new GameObject("A");
            Late late = go.AddComponent<Late>();
            go.AddComponent<Early>();
            // AddComponent runs Awake and OnEnable at once, while Start waits for the first frame
            // and comes before every Update.
            Assert.Equal(new[] { "early.Awake", "early.OnEnable" }, s_Log);

            s_Log.Clear();
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { "early.Start", "late.Start", "early.Update", "late.Update", "early.LateUpdate" }, s_Log);

            s_Log.Clear();
            // StartCoroutine runs the body up to its first yield before it returns, so co.begin is
            // already logged.
            late.StartCoroutine(late.Waits());
            Assert.Equal(new[] { "co.begin" }, s_Log);
            EngineLoop.Frame(0.1f);
            Assert.Contains("co.frame", s_Log);
            EngineLoop.Frames(4, 0.1f);
            Assert.DoesNotContain("co.seconds", s_Log);
            EngineLoop.Frame(0.1f);
            Assert.Contains("co.seconds", s_Log);
            Assert.DoesNotContain("co.inner", s_Log);
            EngineLoop.Frame(0.1f);
            Assert.Contains("co.nested", s_Log);
            EngineLoop.Frames(3, 0.1f);
            Assert.DoesNotContain("co.until", s_Log);
            late.Flag = true;
            EngineLoop.Frame(0.1f);
            Assert.Contains("co.endofframe", s_Log);
            int until = s_Log.IndexOf("co.until");
            // The end-of-frame wait resumes after that frame's LateUpdate phase, so
            // early.LateUpdate falls between co.until and co.endofframe.
            Assert.True(s_Log.IndexOf("early.LateUpdate", until) < s_Log.IndexOf("co.endofframe"));

            s_Log.Clear();
            go.SetActive(false);
            Assert.Equal(new[] { "early.OnDisable" }, s_Log);
        }

        [Fact]
        public void DestroyedObjectEqualsNullAfterTheFrame()
        {
            EngineLoop.Reset();
            s_Log.Clear();
            var parent = new GameObject("P");
            var child = new GameObject("C");
            child.transform.SetParent(parent.transform);
            Early e = child.AddComponent<Early>();
            EngineLoop.Frame(0.1f);

            // Destroying the parent also destroys its child and the child's component. Removal
            // waits for the frame, so parent does not equal null yet; after the frame, both
            // compare to null and convert to false.
            Object.Destroy(parent);
            Assert.False(parent == null);
            EngineLoop.Frame(0.1f);
            Assert.True(parent == null);
            Assert.True(e == null);
            Assert.False(e);
            Assert.Contains("early.OnDestroy", s_Log);
            Assert.Null(GameObject.Find("C"));
        }
    }
}

/*
 * Checks the object model: Instantiate deep-copies a hierarchy and redirects references into the
 * copy, a prefab that is not found loads as a cached blank with filled fields, transforms compose
 * the parent's position, rotation and scale, and loading a scene swaps its roots. Each test first
 * resets the shared world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Engine
{
    [Collection("Engine")]
    public class ObjectTests
    {
        /// <summary>
        /// Marked Serializable so that Instantiate copies its instances; the clone gets a new Entry
        /// with the same Value.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public int Value;
        }

        class Holder : MonoBehaviour
        {
            public Transform Target;
            public TextAsset Asset;
            [SerializeField] List<Entry> m_Entries = new List<Entry>();
            /// <summary>
            /// NonSerialized keeps the count out of the copy, so the clone's Awakes is 1, from its
            /// own Awake only; if it were copied, the prefab's 1 plus one more Awake would make 2.
            /// </summary>
            [NonSerialized] public int Awakes;
            public List<Entry> Entries => m_Entries;

            void Awake() => Awakes++;
        }

        [Fact]
        public void InstantiateCopiesDeepAndPointsInsideTheCopy()
        {
            EngineLoop.Reset();
            var prefab = new GameObject("Prefab");
            var child = new GameObject("Child");
            child.transform.SetParent(prefab.transform);
            child.transform.localPosition = new Vector3(1, 2, 3);
            Holder h = prefab.AddComponent<Holder>();
            h.Target = child.transform;
            h.Asset = new TextAsset("x");
            h.Entries.Add(new Entry { Value = 7 });

            Holder copy = UnityEngine.Object.Instantiate(h);
            Assert.Equal("Prefab(Clone)", copy.name);
            Assert.NotSame(h, copy);
            // A Transform reference inside the copied hierarchy is redirected to the copy's own
            // child, while the TextAsset, which lies outside the hierarchy, stays shared.
            Assert.Same(copy.transform.Find("Child"), copy.Target);
            Assert.Same(h.Asset, copy.Asset);
            Assert.NotSame(h.Entries[0], copy.Entries[0]);
            Assert.Equal(7, copy.Entries[0].Value);
            Assert.Equal(new Vector3(1, 2, 3), copy.Target.localPosition);
            Assert.Equal(1, copy.Awakes);
        }

        class Panel : MonoBehaviour
        {
            /// <summary>
            /// For a prefab that is not found, these fields get filled: a Close child holding a
            /// Button, an empty title and an empty list, as the test below asserts.
            /// </summary>
            [SerializeField] UnityEngine.UI.Button m_Close;
            [SerializeField] string m_Title;
            [SerializeField] List<Entry> m_Rows;
            public UnityEngine.UI.Button Close => m_Close;
            public string Title => m_Title;
            public List<Entry> Rows => m_Rows;
        }

        [Fact]
        public void AMissingPrefabIsABlankObjectWithItsFieldsFilled()
        {
            EngineLoop.Reset();
            Panel prefab = Resources.Load<Panel>("UI/Panels/Panel_Missing");
            // A second Load returns the same object, and loading alone places nothing in the
            // scene; only the instance can be found.
            Assert.Same(prefab, Resources.Load<Panel>("UI/Panels/Panel_Missing"));
            Assert.Null(UnityEngine.Object.FindObjectOfType<Panel>());

            Panel panel = UnityEngine.Object.Instantiate(prefab);
            Assert.Same(panel, UnityEngine.Object.FindObjectOfType<Panel>());
            Assert.Same(panel.transform.Find("Close").gameObject, panel.Close.gameObject);
            Assert.Equal("", panel.Title);
            Assert.Empty(panel.Rows);
            int clicks = 0;
            panel.Close.onClick.AddListener(() => clicks++);
            // The clone is reached by the name Instantiate gives it, with (Clone) appended.
            PlayerScreen.Click("Panel_Missing(Clone)/Close");
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TransformsComposeParentRotationAndScale()
        {
            EngineLoop.Reset();
            var parent = new GameObject("P").transform;
            parent.position = new Vector3(10, 0, 0);
            parent.rotation = Quaternion.Euler(0, 90, 0);
            parent.localScale = new Vector3(2, 2, 2);
            var child = new GameObject("C").transform;
            child.SetParent(parent, false);
            child.localPosition = new Vector3(0, 0, 1);
            // Worked case: local (0,0,1) is scaled by 2 to (0,0,2), the 90° turn about y sends +z
            // to +x for (2,0,0), and the parent's position adds 10, giving (12,0,0).
            Assert.True((child.position - new Vector3(12, 0, 0)).magnitude < 1e-4f);
            Assert.True((parent.InverseTransformPoint(child.position) - child.localPosition).magnitude < 1e-4f);

            // Passing true keeps the world position and rotation when the parent is removed.
            child.SetParent(null, true);
            Assert.True((child.position - new Vector3(12, 0, 0)).magnitude < 1e-4f);
            Assert.True(Quaternion.Angle(child.rotation, Quaternion.Euler(0, 90, 0)) < 0.01f);

            Vector3 e = Quaternion.Euler(30, 45, 60).eulerAngles;
            Assert.True((e - new Vector3(30, 45, 60)).magnitude < 0.01f);
            Matrix4x4 m = Matrix4x4.TRS(new Vector3(1, 2, 3), Quaternion.Euler(10, 20, 30), new Vector3(1, 2, 3));
            // A matrix times its inverse is the identity, checked here on the first column.
            Assert.True(((m * m.inverse).GetColumn(0) - new Vector4(1, 0, 0, 0)).magnitude < 1e-4f);
        }

        [Fact]
        public void LoadSceneSwapsRootsAndKeepsDontDestroyOnLoad()
        {
            EngineLoop.Reset();
            SceneManager.RegisterScene("One", () => new GameObject("OneRoot"));
            SceneManager.RegisterScene("Two", () => new GameObject("TwoRoot"));
            SceneManager.LoadScene("One");
            EngineLoop.Frame(0.1f);
            GameObject one = GameObject.Find("OneRoot");
            Assert.NotNull(one);
            var keep = new GameObject("Keep");
            UnityEngine.Object.DontDestroyOnLoad(keep);

            // The async load completes during the next frame: the old scene's roots are destroyed
            // then, while the object marked DontDestroyOnLoad remains.
            AsyncOperation op = SceneManager.LoadSceneAsync("Two");
            Assert.False(op.isDone);
            EngineLoop.Frame(0.1f);
            Assert.True(op.isDone);
            Assert.True(one == null);
            Assert.NotNull(GameObject.Find("TwoRoot"));
            Assert.NotNull(GameObject.Find("Keep"));
            Assert.Equal("Two", SceneManager.GetActiveScene().name);
        }
    }
}

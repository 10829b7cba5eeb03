// The scenes the player can load: for each name, the roots the code expects at the top of that scene, with their
// components (the scenes themselves are not in the program). Missing assets are blank placeholders.
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    internal static class Scenes
    {
        /// <summary>The scene the player loads first: the game's, once its start is in the build (007's JeeQueryTest stays a --scene away).</summary>
        internal static string First => GameScenes.Available ? GameScenes.First : "JeeQueryTest";

        internal static void RegisterAll()
        {
            // The game's scenes come first: their order is the build's, so scene 0 is the game's first (a logout loads it).
            GameScenes.RegisterAll();
            SceneManager.RegisterScene("JeeQueryTest", JeeQueryTestScene);
        }

        /// <summary>007's on-screen runner of JSON query tests, with its input and its tests as the two TextAssets.</summary>
        static void JeeQueryTestScene()
        {
            var go = new GameObject("JeeQueryTest");
            JeeQueryTest screen = go.AddComponent<JeeQueryTest>();
            Assembly part = typeof(JeeQueryTest).Assembly;
            SetField(screen, "m_InputJson", TextAssetFrom(part, "JeeQueryInput.json"));
            SetField(screen, "m_TestCommandFile", TextAssetFrom(part, "JeeQueryTests.json"));
        }

        static TextAsset TextAssetFrom(Assembly assembly, string resource)
        {
            using (Stream s = assembly.GetManifestResourceStream(resource))
            using (var r = new StreamReader(s))
            {
                return new TextAsset(r.ReadToEnd()) { name = Path.GetFileNameWithoutExtension(resource) };
            }
        }

        /// <summary>Sets a serialized field as the scene file would.</summary>
        static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}

// The game's scenes (006): LoginNew, SignupNew, Main and Frontend, with the roots their code expects. The systems
// bootstrap (SystemsBootstrap with its scene objects) is made with the first of them and kept across scene
// loads; each scene adds its own MonoBehaviour (LoginBootstrap, NewUserBootstrap, Main; Main also the game's
// LifeClient, PetkinApi and NUXManager). Serialized fields get blank placeholders, as the engine gives a scene's
// missing assets. A class of the game's start that is not in the build yet leaves its root empty, with a warning.
using System;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Player
{
    internal static class GameScenes
    {
        /// <summary>The game's first scene.</summary>
        internal const string First = "LoginNew";

        static readonly System.Reflection.Assembly s_Game = typeof(GameStateManager).Assembly;
        static GameObject s_Systems;

        /// <summary>True once the game's start (the systems bootstrap and the login scene's bootstrap) is in the build.</summary>
        internal static bool Available => Find("GARRAREX.SystemsBootstrap") != null && Find("GARRAREX.LoginBootstrap") != null;

        internal static void RegisterAll()
        {
            SceneManager.RegisterScene("LoginNew", () => { Systems(); Root("LoginBootstrap", "GARRAREX.LoginBootstrap"); });
            SceneManager.RegisterScene("SignupNew", () => { Systems(); Root("NewUserBootstrap", "GARRAREX.NewUserBootstrap"); });
            SceneManager.RegisterScene("Main", () => { Systems(); Root("LifeClient", "LifeClient"); Root("PetkinApi", "PetkinApi"); Root("NUXManager", "NUXManager"); Root("Main", "GARRAREX.Main"); });
            // The front end's dressing room, loaded beside Main: its root, the player's avatar standing in it and the avakin it dresses and animates.
            // Its camera: an anchor holding the camera of type Frontend with its front-end mode, and the Unity camera that mode
            // takes (CAM_U_FRONTEND).
            SceneManager.RegisterScene("Frontend", () =>
            {
                GameObject scene = Root("Frontend", "FrontendScene");
                GameObject avatar = Root("Avatar", "LiveAvatarContainer");
                GameObject avakin = Root("Avakin", "Brivator.AvakinController");
                Placeholder.Fill(avakin.AddComponent(Find("AnimationController")));
                avakin.transform.SetParent(avatar.transform, false);
                avatar.transform.SetParent(scene.transform, false);
                GameObject anchor = Root("FrontendCameraAnchor", "CameraSystem2.CameraAnchor");
                GameObject camera = Root("FrontendCamera", "CameraSystem2.CameraBase");
                Component cameraBase = camera.GetComponent(Find("CameraSystem2.CameraBase"));
                Set(cameraBase, "m_name", "FrontendCamera");
                Set(cameraBase, "m_cameraType", "Frontend");
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeFrontend")));
                camera.transform.SetParent(anchor.transform, false);
                anchor.transform.SetParent(scene.transform, false);
                GameObject lens = Root("CAM_U_FRONTEND", "CameraSystem2.CameraPhysical");
                Set(lens.GetComponent(Find("CameraSystem2.CameraPhysical")), "m_name", "CAM_U_FRONTEND");
                lens.transform.SetParent(scene.transform, false);
            });
            PlayerScreen.GameStateStack = GameStates;
        }

        /// <summary>The systems bootstrap, made once and kept across scene loads.</summary>
        static void Systems()
        {
            if (s_Systems != null) return;
            s_Systems = Root("Systems", "GARRAREX.SystemsBootstrap");
            Object.DontDestroyOnLoad(s_Systems);
            // The scene's SFXManager names a clip for each sound; the clips are missing, so each loads blank.
            SFXManager sfx = s_Systems.GetComponentInChildren<SFXManager>(true);
            if (sfx != null && sfx.AudioPaths.Count == 0)
            {
                foreach (SFXManager.eButtonType sound in Enum.GetValues(typeof(SFXManager.eButtonType))) sfx.AudioPaths.Add("Audio/SFX/" + sound);
            }
        }

        /// <summary>A root with the component of that type, its serialized fields filled before it wakes.</summary>
        static GameObject Root(string name, string typeName)
        {
            var go = new GameObject(name);
            Type type = Find(typeName);
            if (type == null)
            {
                Debug.LogWarning("player: " + typeName + " is not in the build yet; the root '" + name + "' stays empty");
                return go;
            }
            go.SetActive(false);
            Component c = go.AddComponent(type);
            Placeholder.Fill(c);
            go.SetActive(true);
            return go;
        }

        static Type Find(string typeName) => s_Game.GetType(typeName, false);

        /// <summary>Sets a field as a scene gives it its serialized value (an enum field by its name).</summary>
        static void Set(Component c, string field, object value)
        {
            if (c == null) return;
            System.Reflection.FieldInfo info = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            info?.SetValue(c, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, (string)value) : value);
        }

        /// <summary>The game's state stack as the screen lists it, sub-states in brackets.</summary>
        static IEnumerable<string> GameStates()
        {
            GameStateManager manager = ServiceLocator.Instance.GetInstance<GameStateManager>();
            if (manager == null || manager.StateCount == 0) return null;
            // "A > B [C > D]": split at the top level only, so a state keeps its sub-states.
            string dump = manager.Dump();
            var states = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < dump.Length; i++)
            {
                if (dump[i] == '[') depth++;
                else if (dump[i] == ']') depth--;
                else if (depth == 0 && string.CompareOrdinal(dump, i, " > ", 0, 3) == 0)
                {
                    states.Add(dump.Substring(start, i - start));
                    start = i + 3;
                    i += 2;
                }
            }
            states.Add(dump.Substring(start));
            return states;
        }
    }
}

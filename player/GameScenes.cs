// The game's scenes (006): LoginNew, SignupNew and Main, with the roots their code expects. The systems
// bootstrap (SystemsBootstrap with its scene objects) is made with the first of them and kept across scene
// loads; each scene adds its own MonoBehaviour (LoginBootstrap, NewUserBootstrap, Main; Main also the game's
// SmartFoxWrapper, LifeClient, Apartment, ApartmentFileHandler, PetkinApi and NUXManager). Serialized fields
// get blank placeholders, as the engine gives a scene's missing assets. A class of the game's start that is
// not in the build yet leaves its root empty, with a warning.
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
            SceneManager.RegisterScene("Main", () => { Systems(); Root("SmartFoxWrapper", "SmartFoxWrapper"); Root("LifeClient", "LifeClient"); Root("Apartment", "Apartment"); Root("ApartmentFileHandler", "ApartmentFileHandler"); Root("PetkinApi", "PetkinApi"); Root("NUXManager", "NUXManager"); Root("Main", "GARRAREX.Main"); });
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

// The game's scenes (006): LoginNew, SignupNew, Main and Frontend, with the roots their code expects, and the
// areas' scenes (blank). The systems bootstrap (SystemsBootstrap with its scene objects) is made with the first of
// them and kept across scene loads; each scene adds its own MonoBehaviour (LoginBootstrap, NewUserBootstrap, Main;
// Main also the game's SmartFoxWrapper, TutorialManager, LifeClient, Apartment, ApartmentFileHandler,
// ContextInteractionManager, the live camera rig, PetkinApi and NUXManager; the roots go in this order when the scene
// closes, so the tutorial manager lets go of LifeClient's event before LifeClient unregisters). Serialized fields
// get blank placeholders, as the engine gives a scene's missing assets. A class of the game's start that is not in
// the build yet leaves its root empty, with a warning.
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
            // The sign-up: its bootstrap (its dressing room a blank FrontendScene) and the sign-up camera under its anchor (type SignUp, its
            // modes, the Unity camera CAM_U_SIGNUP and its item viewer's).
            SceneManager.RegisterScene("SignupNew", () =>
            {
                Systems();
                Root("NewUserBootstrap", "GARRAREX.NewUserBootstrap");
                GameObject anchor = Root("SignUpCameraAnchor", "CameraSystem2.CameraAnchor");
                GameObject camera = Root("SignUpCamera", "CameraSystem2.CameraBase");
                camera.transform.SetParent(anchor.transform, false);
                Component cameraBase = camera.GetComponent(Find("CameraSystem2.CameraBase"));
                Set(cameraBase, "m_name", "SignUpCamera");
                Set(cameraBase, "m_cameraType", "SignUp");
                Set(cameraBase, "m_physicalCameraName", "CAM_U_SIGNUP");
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeSignUp")));
                // The mode a camera enters at its Start (CameraBase's starting mode, Nothing).
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeNothing")));
                Set(Root("CAM_U_SIGNUP", "CameraSystem2.CameraPhysical").GetComponent(Find("CameraSystem2.CameraPhysical")), "m_name", "CAM_U_SIGNUP");
                // Customise's item picker: its item viewer mode, which swaps the sign-up camera to its own lens (CAM_U_FRONTEND_SIGNUP).
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeItemViewer")));
                Set(Root("CAM_U_FRONTEND_SIGNUP", "CameraSystem2.CameraPhysical").GetComponent(Find("CameraSystem2.CameraPhysical")), "m_name", "CAM_U_FRONTEND_SIGNUP");
            });
            SceneManager.RegisterScene("Main", () => { Systems(); Root("SmartFoxWrapper", "SmartFoxWrapper"); Root("TutorialManager", "GARRAREX.Tutorial.TutorialManager"); Root("LifeClient", "LifeClient"); Root("Apartment", "Apartment"); Root("ApartmentFileHandler", "ApartmentFileHandler"); Root("ContextInteractionManager", "GARRAREX.ContextInteractionManager"); LiveCamera(); Root("PetkinApi", "PetkinApi"); Root("NUXManager", "NUXManager"); Root("Main", "GARRAREX.Main"); Root("EarnCoinsManager", "Brivator.EarnCoinsManager"); Root("NodeManager", "NodeManager"); Root("InteractionHighlightSystem", "GARRAREX.InteractionHighlightSystem"); });
            // The front end's dressing room, loaded beside Main: its root, the player's avatar standing in it and the avakin it dresses and animates.
            // Its camera: an anchor holding the camera of type Frontend with its front-end mode, and the Unity camera that mode
            // takes (CAM_U_FRONTEND, the main camera).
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
                // The mode a camera enters at its Start (CameraBase's starting mode, Nothing) until the front end sets its own.
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeNothing")));
                // The shop's item viewer modes (clothes and furniture) on the same camera.
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeItemViewer")));
                Placeholder.Fill(camera.AddComponent(Find("CameraSystem2.CameraModeItemViewerFurniture")));
                camera.transform.SetParent(anchor.transform, false);
                anchor.transform.SetParent(scene.transform, false);
                GameObject lens = Root("CAM_U_FRONTEND", "CameraSystem2.CameraPhysical");
                Set(lens.GetComponent(Find("CameraSystem2.CameraPhysical")), "m_name", "CAM_U_FRONTEND");
                lens.tag = "MainCamera";
                lens.transform.SetParent(scene.transform, false);
                // The furniture item viewer's lens (CameraModeItemViewerFurniture swaps the Frontend camera to it).
                GameObject furnitureLens = Root("CAM_U_ITEMVIEWER", "CameraSystem2.CameraPhysical");
                Set(furnitureLens.GetComponent(Find("CameraSystem2.CameraPhysical")), "m_name", "CAM_U_ITEMVIEWER");
                furnitureLens.transform.SetParent(scene.transform, false);
                // Where the front end shows the favourite petkin (beside the avatar); pressing it opens the pet's tab.
                Root("PetkinFEContainer", "PetkinFEContainer").transform.SetParent(scene.transform, false);
            });
            // The public areas the server stand-in offers (public/plaza, public/beach): their art is missing, so each scene is one blank root.
            foreach (string area in new[] { "plaza", "beach" }) SceneManager.RegisterScene(area, () => new GameObject(area));
            // The loft and studio apartment items' scenes (Areas/Apartment/a_loft, a_studio): one room's placement zone, and the placement and wall-hanging systems that edit it.
            foreach (string apartment in new[] { "a_loft", "a_studio" }) SceneManager.RegisterScene(apartment, () =>
            {
                GameObject root = new GameObject(apartment);
                Child(root, "Room0Zone", "ApartmentZone", "m_Capacity", 50);
                foreach (string system in new[] { "PlacementSystem", "WallHangingSystem" })
                {
                    var go = new GameObject(system);
                    go.transform.SetParent(root.transform, false);
                    Placeholder.Fill(go.AddComponent(Find(system)));
                }
                // The placement system's camera is the main camera while the editor shows the room through it (the screen blend grabs the screen through it).
                root.transform.Find("PlacementSystem/Camera").tag = "MainCamera";
                // A second room's zone (shown once the apartment's header gives it two active rooms); the first room's paintable floor and wall,
                // boxes below and ahead of the placement camera (the placement system's, at the scene's origin looking along +z) whose colliders
                // the pointer's rays hit; and the paint system that paints them.
                Child(root, "Room1Zone", "ApartmentZone", "m_RoomIndex", 1);
                Surface(root, "Floor0", new Vector3(0f, -1.5f, 5f), new Vector3(10f, 0.2f, 10f));
                Surface(root, "Wall0", new Vector3(0f, 1f, 10f), new Vector3(10f, 5f, 0.2f));
                Child(root, "PaintSystem", "PaintSystem", "m_Active", false);
                // The first room's zone floor (its highlight's collider), just below the paintable floor: a held piece goes where the pointer's ray hits it.
                // The highlight lies on that floor's top, where a new piece starts.
                var highlight = new GameObject("HighlightZone");
                Transform zone = root.transform.Find("Room0Zone");
                highlight.transform.SetParent(zone, false);
                highlight.transform.localPosition = new Vector3(0f, -1.55f, 5f);
                BoxCollider zoneFloor = highlight.AddComponent<BoxCollider>();
                zoneFloor.center = new Vector3(0f, -0.05f, 0f);
                zoneFloor.size = new Vector3(10f, 0.1f, 10f);
                Set(zone.GetComponent(Find("ApartmentZone")), "m_HighlightZone", highlight);
                // A wall node high on the first room's wall, in front of the paintable wall, where a wall hanging goes; its box is what the pointer's ray hits.
                GameObject node = Child(root, "WallNode0", "WallNode", "m_RoomIndex", 0);
                node.transform.localPosition = new Vector3(0f, 3f, 9.8f);
                node.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
                // The scene's pathfinding (no graphs), which a visitor's refresh after the owner's save scans again.
                new GameObject("AstarPath").AddComponent<AstarPath>().transform.SetParent(root.transform, false);
            });
            // Avacraft's builder scene (avacraft/builder): blank too.
            SceneManager.RegisterScene("builder", () => new GameObject("builder"));
            // The gated VIP Lounge (public/lounge): blank too.
            SceneManager.RegisterScene("lounge", () => new GameObject("lounge"));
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

        /// <summary>
        /// The room's camera rig (Root/CameraSystem2): the live camera's physical camera under CamerasUnity, and its
        /// anchor holding the live camera with the modes the room uses (none while loading, third person in the room,
        /// through a free-look virtual camera).
        /// </summary>
        static void LiveCamera()
        {
            var system = new GameObject("CameraSystem2");
            system.transform.SetParent(new GameObject("Root").transform, false);
            var unity = new GameObject("CamerasUnity");
            unity.transform.SetParent(system.transform, false);
            // The room's own camera is the scene's main one (Camera.main) while it is live; photo mode's legacy camera below is, while it is on.
            Child(unity, "CAM_U_LIVE", "CameraSystem2.CameraPhysical", "m_name", "CAM_U_LIVE").tag = "MainCamera";
            // The legacy orbit camera (Legacy game area) that photo mode takes over: its orbit and photo-mode parts, under its anchor.
            var legacy = new GameObject("CAM_U_LEGACY");
            legacy.SetActive(false);
            legacy.transform.SetParent(unity.transform, false);
            foreach (string part in new[] { "CameraOrbit", "OrbitCameraPhotoMode", "PhotoModeCamera", "CameraAutoCorrect", "CameraCollision", "CameraViewOffset" }) Placeholder.Fill(legacy.AddComponent(Find(part)));
            Component legacyPhysical = legacy.AddComponent(Find("CameraSystem2.CameraPhysical"));
            Placeholder.Fill(legacyPhysical);
            Set(legacyPhysical, "m_name", "CAM_U_LEGACY");
            Set(legacyPhysical, "m_gameArea", "Legacy");
            // The camera photo mode shows the room through is the main one then (the profile headshot's snapshot camera follows it).
            legacy.tag = "MainCamera";
            legacy.SetActive(true);
            var legacyAnchor = new GameObject("CAM_ANCHOR_LEGACY");
            legacyAnchor.SetActive(false);
            legacyAnchor.transform.SetParent(system.transform, false);
            Placeholder.Fill(legacyAnchor.AddComponent(Find("MimicTransform")));
            Component anchorPart = legacyAnchor.AddComponent(Find("CameraSystem2.CameraAnchor"));
            Placeholder.Fill(anchorPart);
            Set(anchorPart, "m_name", "CAM_ANCHOR_LEGACY");
            legacyAnchor.SetActive(true);
            GameObject anchor = Child(system, "CAM_ANCHOR_LIVE", "CameraSystem2.CameraAnchor", "m_name", "CAM_ANCHOR_LIVE");
            GameObject live = Child(anchor, "CAM_LIVE", "CameraSystem2.CameraBase", "m_name", "CAM_LIVE");
            Set(live.GetComponent(Find("CameraSystem2.CameraBase")), "m_physicalCameraName", "CAM_U_LIVE");
            Set(live.GetComponent(Find("CameraSystem2.CameraBase")), "m_cameraType", "Live");
            Placeholder.Fill(live.AddComponent(Find("CameraSystem2.CameraModeNothing")));
            // The apartment editor's modes: placing furniture, painting, hanging wall items.
            foreach (string mode in new[] { "CameraSystem2.CameraModeSpaceEditing", "CameraSystem2.CameraModePaint", "CameraSystem2.CameraModeWallHanging" }) Placeholder.Fill(live.AddComponent(Find(mode)));
            // The third-person mode looks through a free-look virtual camera: its three rigs each aim with a composer.
            var freeLook = new GameObject("CAM_V_LIVE_THIRDPERSON");
            freeLook.transform.SetParent(live.transform, false);
            freeLook.AddComponent<Cinemachine.CinemachineFreeLook>();
            foreach (string rig in new[] { "TopRig", "MiddleRig", "BottomRig" })
            {
                var go = new GameObject(rig);
                go.transform.SetParent(freeLook.transform, false);
                go.AddComponent<Cinemachine.CinemachineVirtualCamera>();
                go.AddComponent<Cinemachine.CinemachineComposer>();
            }
            Component thirdPerson = live.AddComponent(Find("CameraSystem2.CameraModeThirdPerson"));
            Component virtualCamera = freeLook.AddComponent(Find("CameraSystem2.CameraVirtual"));
            Placeholder.Fill(virtualCamera);
            Set(virtualCamera, "m_name", "CAM_V_LIVE_THIRDPERSON");
            Set(thirdPerson, "m_virtualCamera", virtualCamera);
            Placeholder.Fill(thirdPerson);
            // Photo mode (pushed over third person): its virtual cameras, landscape and portrait.
            Component photo = live.AddComponent(Find("CameraSystem2.CameraModePhoto"));
            foreach (string view in new[] { "CAM_V_LIVE_PHOTO", "CAM_V_LIVE_PHOTO_PORTRAIT" })
            {
                var go = new GameObject(view);
                go.transform.SetParent(live.transform, false);
                go.AddComponent<Cinemachine.CinemachineVirtualCamera>();
                Component photoCamera = go.AddComponent(Find("CameraSystem2.CameraVirtual"));
                Placeholder.Fill(photoCamera);
                Set(photoCamera, "m_name", view);
                Set(photo, view.EndsWith("PORTRAIT") ? "m_photoPortraitVirtualCamera" : "m_photoVirtualCamera", photoCamera);
            }
            Placeholder.Fill(photo);
        }

        /// <summary>A child with the component of that type, its serialized fields filled and one of them set.</summary>
        static GameObject Child(GameObject parent, string name, string typeName, string field, object value)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            Component c = go.AddComponent(Find(typeName));
            Placeholder.Fill(c);
            Set(c, field, value);
            return go;
        }

        /// <summary>A paintable surface of an apartment's first room (its name keys it in the layout), a box collider of that size at that place.</summary>
        static void Surface(GameObject scene, string name, Vector3 centre, Vector3 size)
        {
            GameObject surface = Child(scene, name, "PaintableSurface", "m_Name", name);
            surface.transform.localPosition = centre;
            surface.AddComponent<BoxCollider>().size = size;
        }

        static Type Find(string typeName) => s_Game.GetType(typeName, false);

        /// <summary>Sets a field as a scene gives it its serialized value (an enum field by its name).</summary>
        static void Set(Component c, string field, object value)
        {
            if (c == null) return;
            System.Reflection.FieldInfo info = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            info?.SetValue(c, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, (string)value) : value);
        }

        /// <summary>The game's state stack as the screen lists it, sub-states in brackets; with none, the app state.</summary>
        static IEnumerable<string> GameStates()
        {
            GameStateManager manager = ServiceLocator.Instance.GetInstance<GameStateManager>();
            if (manager == null) return null;
            // In a room the game keeps no state on the stack: its app state says where the player is.
            if (manager.StateCount == 0) return ServiceLocator.Instance.GetInstance<Main>() is Main main ? new[] { "none (app state " + main.AppState + ")" } : null;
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

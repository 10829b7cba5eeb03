/*
 * Puts the main camera into free flight by attaching a fly script found through reflection and
 * disabling the camera's matching steering behaviours, then undoes both. OnAuxData sends "on" to
 * Start and "off" to Stop, and OnLeaveScene stops flight too. The static flyer reference and the
 * paused list carry state between calls: Start fills paused before it attaches flyer, and Resume
 * re-enables and clears whatever paused holds. Start and Stop log their message and also return
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

namespace EvleNo
{
    // Free-fly camera mode for capturing clean screenshots of the world.
    //
    // Toggled through the "action" entry of the aux data: "on" or "off"; other
    // values are logged.
    //
    // While flying, the camera's own steering scripts are disabled so they do not
    // fight the flyer, and they are enabled again when it stops.
    public static class FreeCam
    {
        /// <summary>
        /// Written into the fly script's "speed" field if that field exists.
        /// </summary>
        private const float Speed = 5f;
        /// <summary>
        /// Written into the fly script's "fastMul" field if that field exists.
        /// </summary>
        private const float FastSpeed = 20f;

        /// <summary>
        /// Compared with the short runtime type name, without namespace, of each enabled behaviour
        /// on the camera.
        /// </summary>
        private static readonly string[] SteeringScripts = new string[]
        {
            "StockOrbitalCamStrategy",
            "StockBackAbove",
            "StockBackBehind",
            "StockBinder",
            "ProtoCamera",
        };

        /// <summary>
        /// Only Resume empties this list, so every behaviour Start disables is re-enabled exactly
        /// once.
        /// </summary>
        private static readonly List<Behaviour> paused = new List<Behaviour>();
        /// <summary>
        /// Set while flying; Start checks it first so a second flyer is never attached.
        /// </summary>
        private static Behaviour flyer;

        public static void OnAuxData(object data)
        {
            try
            {
                IDictionary<string, object> table = data as IDictionary<string, object>;
                object value;
                // Data that is not a string-keyed dictionary, or has no "action" key, is ignored
                // without logging.
                if (table == null || !table.TryGetValue("action", out value))
                {
                    return;
                }

                // A value that is not a string gives a null action, so it falls through to the
                // logged "ignored" branch.
                string action = value as string;
                if (action == "on") Start();
                else if (action == "off") Stop("off");
                else Report("FreeCam: ignored \"action\" = " + (value != null ? value.ToString() : null));
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void OnLeaveScene()
        {
            FirstPerson.OnLeaveScene();
            SizeSpeed.OnLeaveScene();
            try { Stop("scene"); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        public static string Start()
        {
            if (flyer != null) return "FreeCam already running";

            // If Unity destroyed the flyer elsewhere, flyer reads as null while paused still holds
            // behaviours; this re-enables them before pausing again.
            Resume();

            // No assembly name is given, so this resolves only from the calling assembly or
            // mscorlib.
            System.Type script = System.Type.GetType("EvleNo.RlkCameraFly");
            if (script == null) return Report("FreeCam: RlkCameraFly not found in the asset bundle");

            Camera source = MainCamera();
            if (source == null) return Report("FreeCam: no camera to fly");

            // Only steering that exists on this camera, and is running.
            foreach (Behaviour behaviour in source.GetComponents<Behaviour>())
            {
                if (behaviour == null || !behaviour.enabled) continue;
                if (System.Array.IndexOf(SteeringScripts, behaviour.GetType().Name) >= 0)
                {
                    behaviour.enabled = false;
                    paused.Add(behaviour);
                }
            }

            flyer = source.gameObject.AddComponent(script) as Behaviour;
            if (flyer == null)
            {
                // The steering just paused is re-enabled so the camera is not left with nothing
                // driving it.
                int restored = Resume();
                return Report("FreeCam: could not attach RlkCameraFly (" + restored + " restored)");
            }

            flyer.GetType().GetField("speed")?.SetValue(flyer, Speed);
            flyer.GetType().GetField("fastMul")?.SetValue(flyer, FastSpeed);

            return Report("FreeCam on " + source.name + ", " + paused.Count + " steering script(s) stopped");
        }

        // Hand the camera back to its own scripts. Safe to call twice.
        public static string Stop(string why)
        {
            // ReferenceEquals tests the raw reference, so a flyer Unity already destroyed, which
            // compares equal to null, still gets cleaned up.
            if (ReferenceEquals(flyer, null) && paused.Count == 0) return "FreeCam off";

            if (flyer != null)
            {
                // Disable, don't just Destroy: Destroy happens at end of frame.
                flyer.enabled = false;
                Object.Destroy(flyer);
            }
            flyer = null;

            int restored = Resume();
            return Report("FreeCam off (" + why + ", " + restored + " restored)");
        }

        private static int Resume()
        {
            int restored = 0;
            foreach (Behaviour behaviour in paused)
            {
                // Behaviours destroyed in the meantime compare equal to null, so they are skipped
                // and not counted.
                if (behaviour == null) continue;
                behaviour.enabled = true;
                restored++;
            }
            paused.Clear();
            return restored;
        }

        private static Camera MainCamera()
        {
            // Looks up ShadowOptions.Cameras.GetMainCamera() by reflection; any missing piece
            // gives null, and the code falls back to Camera.main.
            object cameras = System.Type.GetType("EvleNo.ShadowOptions")?.GetProperty("Cameras", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            Camera game = cameras?.GetType().GetMethod("GetMainCamera", System.Type.EmptyTypes)?.Invoke(cameras, null) as Camera;
            return game != null ? game : Camera.main;
        }

        private static string Report(string text)
        {
            Debug.Log("[EvleNo] " + text);
            return text;
        }
    }
}

/*
 * Blends a camera into a first-person view at an avatar's head and hides the avatar's head or
 * whole body while the view is mostly blended in. Commands arrive through OnAuxData and set the
 * wanted flag and eye offsets. The first render callback of each frame runs Step, which moves the
 * shared blend value toward 1 or 0 and writes the posed camera position. All game objects are
 * found by reflection on every use. Reveal undoes every hiding change, and Fail, OnLeaveScene and
 * Step call it whenever the effect must stop at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace EvleNo {
  public static class FirstPerson {
    const BindingFlags Static = BindingFlags.Public | BindingFlags.Static;
    const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public;
    const string NativeRef = "remote:///norravik/firstperson/native";
    const float BlendSeconds = 0.35f;
    const float ScanSeconds = 0.5f;
    const float Collapsed = 0.0001f;
    static readonly Quaternion Upright = Quaternion.Euler(0f, -176.41f, -90f);
    /// <summary>
    /// wanted is the target state, and blend (0 to 1) follows it over BlendSeconds.
    /// </summary>
    static bool wanted;
    static bool hooked;
    static bool hideBody;
    static float blend;
    static float eyeUp = 0.06f;
    static float eyeForward = 0.10f;
    /// <summary>
    /// pose and posedCamera hold this frame's computed position, which stays valid only while posed
    /// is true.
    /// </summary>
    static bool posed;
    static Vector3 pose;
    static Camera posedCamera;
    static Transform root;
    static Transform head;
    /// <summary>
    /// collapsed and headScale let Reveal restore the head scale that HideBody shrank.
    /// </summary>
    static bool collapsed;
    /// <summary>
    /// Holds the Time.frameCount of the last Step, so Step runs once per frame even though two
    /// callbacks call it.
    /// </summary>
    static int stepFrame = -1;
    static Vector3 headScale = Vector3.one;
    static float nextScan;
    /// <summary>
    /// Renderers this code forced off, and the only ones Reveal turns back on.
    /// </summary>
    static readonly List<Renderer> hidden = new List<Renderer>();

    public static void OnAuxData(object data) {
      try {
        IDictionary<string, object> packet = data as IDictionary<string, object>;
        object command;
        if (packet == null || !packet.TryGetValue("text", out command)) return;
        // A non-string value becomes an empty string, which Start rejects.
        string text = command as string ?? "";
        if (text == "status") {
          Status();
        } else if (text == "stop") {
          Stop("server");
        } else if (!Start(text)) {
          Report("first person option rejected: " + command);
        }
      } catch (Exception error) {
        Debug.LogException(error);
      }
    }

    public static void OnLeaveScene() {
      try {
        // Unlike Stop, this clears everything at once with no blend-out.
        if (!wanted && blend <= 0f) return;
        wanted = false;
        blend = 0f;
        posed = false;
        Reveal();
        Report("first person removed");
      } catch (Exception error) {
        Debug.LogException(error);
      }
    }

    /// <summary>
    /// Options are "1[,up[,forward[,true]]]". For example, "1,0.08,0.12,true" sets the eye offsets
    /// to 0.08 and 0.12 and hides the whole body. Parsing goes into locals, so a bad number leaves
    /// the stored offsets unchanged.
    /// </summary>
    public static bool Start(string text) {
      string[] options = (text ?? "").Split(',');
      if (options.Length == 0 || options[0] != "1") return false;
      float up = eyeUp, forward = eyeForward;
      if (options.Length > 1 && !Number(options[1], out up)) return false;
      if (options.Length > 2 && !Number(options[2], out forward)) return false;
      eyeUp = up;
      eyeForward = forward;
      bool showBody = options.Length > 3 && options[3] == "true";
      // Switching between head-only and whole-body hiding first undoes the previous mode's
      // changes.
      if (showBody != hideBody) Reveal();
      hideBody = showBody;
      wanted = true;
      Hook();
      Report("first person on" + Describe());
      return true;
    }

    public static string Stop(string why) {
      if (!wanted) return "first person off already";
      // Only clears the target, so Step blends the view back out over BlendSeconds before
      // revealing.
      wanted = false;
      return Report("first person " + why + " off");
    }

    public static string Describe() {
      Camera camera = CurrentCamera();
      // Calls RefreshAvatar, which also updates the cached root and head used below.
      string text = " wanted=" + wanted + " blend=" + blend.ToString("0.00", CultureInfo.InvariantCulture)
        + " mode=" + GameMode() + " avatar=" + (RefreshAvatar() ? "found" : "missing")
        + " eye=" + eyeUp.ToString("0.000", CultureInfo.InvariantCulture) + " " + eyeForward.ToString("0.000", CultureInfo.InvariantCulture)
        + (hideBody ? " body=hidden" : " body=head");
      if (camera != null && head != null) {
        text = text + " distance=" + Vector3.Distance(camera.transform.position, Eye()).ToString("0.00", CultureInfo.InvariantCulture)
          + " yaw=" + camera.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture)
          + " pitch=" + Mathf.DeltaAngle(0f, camera.transform.eulerAngles.x).ToString("0", CultureInfo.InvariantCulture);
      }
      return text;
    }

    static void Status() {
      object client = LifeClient();
      MethodInfo send = client?.GetType().GetMethod("SendAuxData", new Type[] { typeof(string), typeof(Dictionary<string, object>) });
      if (send == null) {
        Report("first person status unavailable");
        return;
      }
      // Sends the fixed native reference with a null payload through the client's SendAuxData.
      send.Invoke(client, new object[] { NativeRef, null });
      Report("first person status requested");
    }

    static void Hook() {
      // Subscribes to both render events just once, however many times Start runs.
      if (hooked) return;
      hooked = true;
      Application.onBeforeRender += new UnityAction(OnBeforeRender);
      RenderPipelineManager.beginCameraRendering += new Action<ScriptableRenderContext, Camera>(OnCameraRender);
    }

    static void OnBeforeRender() {
      try { Step(); } catch (Exception error) { Fail(error); }
    }

    static void OnCameraRender(ScriptableRenderContext context, Camera camera) {
      try {
        Step();
        // Writes the stored pose again just before the camera that was posed renders.
        if (posed && camera == posedCamera) camera.transform.position = pose;
      } catch (Exception error) { Fail(error); }
    }

    static void Fail(Exception error) {
      wanted = false;
      blend = 0f;
      posed = false;
      Debug.LogException(error);
      try { Reveal(); } catch (Exception extra) { Debug.LogException(extra); }
    }

    static void Step() {
      if (stepFrame == Time.frameCount) return;
      stepFrame = Time.frameCount;
      posed = false;
      // Nothing to do while the effect is off and fully blended out.
      if (!wanted && blend <= 0f) return;
      Camera camera = CurrentCamera();
      // The effect needs a camera, a game-mode string starting with "FirstPerson ", and an avatar
      // with a head. Otherwise it resets to 0 at once instead of blending.
      if (camera == null || !GameMode().StartsWith("FirstPerson ", StringComparison.Ordinal) || !RefreshAvatar()) {
        blend = 0f;
        Reveal();
        return;
      }
      // At 1/0.35 per second, a 0.0175 s frame moves blend by 0.05, so a full blend takes 0.35 s
      // of unscaled time.
      float delta = Time.unscaledDeltaTime / BlendSeconds;
      blend = Mathf.Clamp01(blend + (wanted ? delta : -delta));
      if (blend <= 0f) {
        Reveal();
        return;
      }
      // Smoothstep easing: blend 0.25 gives t = 0.156, and 0.5 gives t = 0.5.
      float t = blend * blend * (3f - 2f * blend);
      pose = Vector3.Lerp(camera.transform.position, Eye(), t);
      posedCamera = camera;
      posed = true;
      camera.transform.position = pose;
      // Hiding starts only past the halfway point, so the body stays visible while the camera is
      // mostly outside it.
      if (blend > 0.5f) HideBody();
      else Reveal();
    }

    static Vector3 Eye() {
      // eyeUp is applied along the head's local y axis and eyeForward along its z axis, after the
      // fixed Upright correction on the head's rotation.
      return head.position + head.rotation * Upright * new Vector3(0f, eyeUp, eyeForward);
    }

    static void HideBody() {
      if (!hideBody) {
        // A collapsed head's squared scale (3e-8) is below the threshold, so repeated calls never
        // overwrite the saved scale with the collapsed one.
        if (head.localScale.sqrMagnitude > Collapsed) headScale = head.localScale;
        head.localScale = new Vector3(Collapsed, Collapsed, Collapsed);
        collapsed = true;
        return;
      }
      // Rescans every ScanSeconds to catch renderers added later.
      if (Time.unscaledTime < nextScan) return;
      nextScan = Time.unscaledTime + ScanSeconds;
      foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true)) {
        // Renderers already forced off are skipped, so none is listed twice and none hidden by
        // anything else is turned on later.
        if (renderer == null || renderer.forceRenderingOff) continue;
        renderer.forceRenderingOff = true;
        hidden.Add(renderer);
      }
    }

    static void Reveal() {
      if (collapsed) {
        if (head != null) head.localScale = headScale;
        collapsed = false;
      }
      foreach (Renderer renderer in hidden) {
        if (renderer != null) renderer.forceRenderingOff = false;
      }
      hidden.Clear();
      // Lets the next HideBody scan right away.
      nextScan = 0f;
    }

    static bool RefreshAvatar() {
      Transform avatar = Avatar();
      if (avatar == null) {
        root = null;
        head = null;
        return false;
      }
      // The head is searched for again only when the avatar changes or the cached head is lost or
      // no longer under it.
      if (avatar != root || head == null || !head.IsChildOf(avatar)) {
        root = avatar;
        head = Deep(avatar, "head_mixamo");
      }
      return head != null;
    }

    static Transform Avatar() {
      object client = LifeClient();
      Component controller = client?.GetType().GetField("CharacterController", Instance)?.GetValue(client) as Component;
      if (controller == null) return null;
      Component body = controller.GetType().GetProperty("ModelRoot", Instance)?.GetValue(controller) as Component;
      return body == null ? controller.transform : body.transform;
    }

    /// <summary>
    /// Breadth-first search from parent itself, returning the match nearest the root, or null.
    /// </summary>
    static Transform Deep(Transform parent, string name) {
      Queue<Transform> queue = new Queue<Transform>();
      queue.Enqueue(parent);
      while (queue.Count > 0) {
        Transform transform = queue.Dequeue();
        if (transform.name == name) return transform;
        foreach (Transform child in transform) queue.Enqueue(child);
      }
      return null;
    }

    static string GameMode() {
      object manager = Manager();
      object helper = manager?.GetType().GetMethod("GetModeHelper", Type.EmptyTypes)?.Invoke(manager, null);
      // The cast comparison also treats a destroyed Unity object as missing.
      if (helper == null || helper is UnityEngine.Object && (UnityEngine.Object)helper == null) return "none";
      object mode = helper.GetType().GetProperty("GameMode", Instance)?.GetValue(helper);
      object stage = helper.GetType().GetMethod("GetStateNameString", Type.EmptyTypes)?.Invoke(helper, null);
      // Gives "mode stage"; a missing part becomes an empty string around the space.
      return (mode == null ? null : mode.ToString()) + " " + (stage == null ? null : stage.ToString());
    }

    static Camera CurrentCamera() {
      object manager = Manager();
      if (manager == null) return null;
      object found = manager.GetType().GetMethod("IsCameraExist", Type.EmptyTypes)?.Invoke(manager, null);
      // Anything other than a true bool means no camera.
      if (!(found is bool) || !(bool)found) return null;
      return manager.GetType().GetMethod("GetCamera", Type.EmptyTypes)?.Invoke(manager, null) as Camera;
    }

    /// <summary>
    /// Manager and LifeClient resolve the same static "instance" property through Reference.
    /// </summary>
    static object Manager() {
      return Reference("instance");
    }

    static object LifeClient() {
      return Reference("instance");
    }

    /// <summary>
    /// If the nested TInstanceRef type has a static field with this name and its Exists is false,
    /// this returns null without reading the property.
    /// </summary>
    static object Reference(string name) {
      Type type = Type.GetType("PPlayerAvakinLifeClient, CG3GunPlus_pack");
      Type slot = type == null ? null : type.GetNestedType("TInstanceRef", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
      object reference = slot == null ? null : slot.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
      if (reference != null) {
        object ready = reference.GetType().GetProperty("Exists", Instance)?.GetValue(reference);
        if (ready is bool && !(bool)ready) return null;
      }
      return type == null ? null : type.GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
    }

    static bool Number(string text, out float value) {
      return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static string Report(string text) {
      Debug.Log("EvleNo: " + text);
      return text;
    }
  }
}

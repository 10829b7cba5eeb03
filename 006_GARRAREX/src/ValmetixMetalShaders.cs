/*
 * Points materials at shaders loaded from a per-graphics-API asset bundle in StreamingAssets.
 * Install runs before the first scene loads, checks that the current device type has a bundle name
 * and that the bundle can be reached, then creates a persistent GameObject carrying this
 * component. Awake loads the bundle, keeps its supported shaders by name, and publishes a
 * name-to-shader lookup through a static field found by reflection. LateUpdate then rescans every
 * loaded Material twice a second and moves any whose shader name matches a bundled shader onto the
 * bundled copy, using Rebind to keep its render queue.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

public sealed class ValmetixMetalShaders : MonoBehaviour
{
    /// <summary>
    /// Kept open for the component's lifetime and unloaded in OnDestroy.
    /// </summary>
    private AssetBundle bundle;
    /// <summary>
    /// Keyed by shader name; only shaders reporting isSupported on this device are stored, and a
    /// later shader with the same name replaces an earlier one.
    /// </summary>
    private readonly Dictionary<string, UnityEngine.Shader> shaders = new Dictionary<string, UnityEngine.Shader>();
    /// <summary>
    /// Unscaled time of the next allowed scan; because it starts at zero, the first LateUpdate
    /// scans at once.
    /// </summary>
    private float next;
    /// <summary>
    /// Running total of materials rebound since startup, used only in the log.
    /// </summary>
    private int rebound;

    /// <summary>
    /// Picks the bundle file name for Direct3D11, OpenGLES3 or Metal; any other device type yields
    /// null, which makes Install do nothing.
    /// </summary>
    private static string GetBundleFileName()
    {
        var t = SystemInfo.graphicsDeviceType;
        switch (t)
        {
            case UnityEngine.Rendering.GraphicsDeviceType.Direct3D11:
                return (new[] {10, 3, 23, 26, 23, 20}).Select(b => (char)(b ^ (1 * 0x32 + 15) ^ (0 * 0x32 + 598)) + "").Aggregate((a, b) => a + b) + (new[] {89, 0, 20, 9, 21, 8, 58, 22}).Select(b => (char)(b ^ (0 * 0x66 + 20) ^ (1 * 0x66 + 402)) + "").Aggregate((a, b) => a + b);
            case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
                return (new[] {10, 3, 19, 18, 23, 20}).Select(b => (char)(b ^ (0 * 0x39 + 19) ^ (0 * 0x39 + 570)) + "").Aggregate((a, b) => a + b) + (new[] {21, 3, 22, 20, 25, 26, 58, 22}).Select(b => (char)(b ^ (1 * 0x41 + 4) ^ (1 * 0x41 + 439)) + "").Aggregate((a, b) => a + b);
            case UnityEngine.Rendering.GraphicsDeviceType.Metal:
                return (new[] {10, 3, 19, 18, 23, 20}).Select(b => (char)(b ^ (1 * 0x32 + 37) ^ (0 * 0x32 + 512)) + "").Aggregate((a, b) => a + b) + (new[] {0, 1, 23, 31, 28, 0, 58, 22}).Select(b => (char)(b ^ (1 * 0x68 + 34) ^ (1 * 0x68 + 428)) + "").Aggregate((a, b) => a + b);
        }
        return null;
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Install()
    {
        if (GetBundleFileName() == null) return;
        // Installation continues when the streaming assets path contains a fixed substring or the
        // bundle file exists there; otherwise no component is created.
        if (!Application.streamingAssetsPath.Contains((new[] {20, 27, 10, 51}).Select(b => (char)(b ^ (0 * 0x67 + 98) ^ (0 * 0x67 + 785)) + "").Aggregate((a, b) => a + b)) && !File.Exists(Path.Combine(Application.streamingAssetsPath, GetBundleFileName())))
        {
            return;
        }

        var go = new GameObject((new[] {10, 0, 21, 23, 0, 23, 18}).Select(b => (char)(b ^ (1 * 0x3d + 1) ^ (0 * 0x3d + 449)) + "").Aggregate((a, b) => a + b));
        UnityEngine.Object.DontDestroyOnLoad(go);
        // AddComponent runs Awake immediately, so the bundle is loaded during this call.
        go.AddComponent<ValmetixMetalShaders>();
    }

    private void Awake()
    {
        var p = Path.Combine(Application.streamingAssetsPath, GetBundleFileName());
        bundle = AssetBundle.LoadFromFile(p);
        // If the bundle fails to load, no lookup is published and the dictionary stays empty, so
        // LateUpdate keeps running but never rebinds anything.
        if (bundle == null) { Debug.LogError((new[] {12, 1, 20, 17, 15, 16, 27, 22, 62, 33, 36, 20}).Select(b => (char)(b ^ (0 * 0x49 + 109) ^ (1 * 0x49 + 582)) + "").Aggregate((a, b) => a + b)  + p); return; }

        foreach (var sh in bundle.LoadAllAssets<UnityEngine.Shader>())
        {
            if (sh.isSupported) shaders[sh.name] = sh;
        }

        // Takes the first loaded assembly that defines the named type and reads a field on it by
        // name; a plain GetField call finds only public fields.
        var field = AppDomain.CurrentDomain.GetAssemblies()
            .Select(assembly => assembly.GetType((new[] {2, 0, 9, 28, 111, 12, 62, 10, 3, 24, 26, 111, 9, 20, 23, 27, 19, 16, 26, 4}).Select(b => (char)(b ^ (1 * 0x39 + 102) ^ (0 * 0x39 + 475)) + "").Aggregate((a, b) => a + b)))
            .FirstOrDefault(type => type != null)?.GetField((new[] {1, 3, 20, 24, 20, 26, 26, 23, 15, 30, 26}).Select(b => (char)(b ^ (0 * 0x77 + 22) ^ (1 * 0x77 + 446)) + "").Aggregate((a, b) => a + b));
        // A missing type or field stops Awake with an exception after the bundle and shaders have
        // already been loaded.
        if (field == null)
        {
            throw new InvalidOperationException((new[] {102, 33, 40, 4, 40, 6, 23, 24, 31, 3, 105, 3, 19, 21, 23, 27, 15, 4, 29, 12, 105, 22, 23, 105, 18, 40, 27, 20, 10, 17, 21, 23, 103, 105, 15, 17, 18, 105, 17, 26, 20, 105, 18, 20, 23, 11, 26, 11, 0, 1, 0, 25, 105, 21, 20, 22, 22, 103, 105, 8, 17, 29, 12, 105, 30, 17, 26, 23, 20, 14, 0, 20, 22, 103, 105, 20, 27, 105, 10, 3, 24, 66, 105, 26, 11, 23, 105, 29, 20, 27, 26, 27, 23}).Select(b => (char)(b ^ (0 * 0x6c + 87) ^ (0 * 0x6c + 281)) + "").Aggregate((a, b) => a + b));
        }

        // The lookup returns null for names not in the bundle rather than throwing.
        Func<string, UnityEngine.Shader> lookup = name =>
        {
            return shaders.TryGetValue(name, out var sd) ? sd : null;
        };
        // Passing null as the target means the field must be static, and its type must accept a
        // Func<string, Shader>, or SetValue throws.
        field.SetValue(null, lookup);

        Debug.Log($"{(new[] {14, 3, 22, 28, 23, 18, 26, 23, 18, 21, 35, 29, 24, 26, 68, 35, 3, 0, 15, 31, 14, 0, 17, 21, 97}).Select(b => (char)(b ^ (1 * 0x76 + 30) ^ (0 * 0x76 + 364)) + "").Aggregate((a, b) => a + b)}{shaders.Count}{(new[] {29, 14, 12, 26, 23, 8, 29, 15, 20, 21, 23, 27, 29, 31, 0, 28, 34, 15}).Select(b => (char)(b ^ (0 * 0x3d + 106) ^ (1 * 0x3d + 365)) + "").Aggregate((a, b) => a + b)}");
    }

    // 只把材质指回包内的同名 shader。已经指对就跳过(幂等)，
    // 不在包内的 shader → TryGetValue 失败 → 原样不动。
    private void LateUpdate()
    {
        // Limits scans to at most one every half second of real time, unaffected by
        // Time.timeScale.
        if (Time.unscaledTime < next) return;
        next = Time.unscaledTime + 0.5f;

        int n = 0;
        // FindObjectsOfTypeAll also returns loaded materials that are not used in the scene, so
        // material assets in memory are rebound too.
        var mats = Resources.FindObjectsOfTypeAll<Material>();
        for (int i = 0; i < mats.Length; i++)
        {
            var m = mats[i];
            var cur = m.shader;
            if (cur == null) continue;
            if (!shaders.TryGetValue(cur.name, out var dst) || cur == dst) continue;
            Rebind(m, dst);
            n++;
        }
        rebound += n;
        // Logs only when this scan changed something, giving the scan's count and the running
        // total.
        if (n > 0) Debug.Log($"{(new[] {76, 35, 31, 12, 38, 30, 24, 16, 18, 34, 30, 21, 28, 46, 33, 14, 11, 34, 28, 44, 36, 20, 20, 37}).Select(b => (char)(b ^ (1 * 0x79 + 99) ^ (0 * 0x79 + 114)) + "").Aggregate((a, b) => a + b)}{n}{(new[] {74, 44, 20, 31, 23, 18, 31, 19, 26, 21, 31, 18, 37, 4}).Select(b => (char)(b ^ (1 * 0x54 + 14) ^ (1 * 0x54 + 432)) + "").Aggregate((a, b) => a + b)}{rebound}");
    }

    // 换 shader 会重置渲染队列，必须保留原来的队列
    public static void Rebind(UnityEngine.Material material, UnityEngine.Shader shader)
    {
        // rawRenderQueue is read instead of renderQueue because it is -1 when the material follows
        // its shader's queue. Writing -1 back keeps the material following the new shader, while a
        // custom value is restored as is.
        int q = material.rawRenderQueue;
        material.shader = shader;
        material.renderQueue = q;
    }

    private void OnDestroy()
    {
        // Unload(false) frees the bundle but keeps the shaders already loaded from it, so rebound
        // materials keep their shaders.
        if (bundle != null) bundle.Unload(false);
    }
}

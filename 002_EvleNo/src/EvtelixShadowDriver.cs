/*
 * Creates a hidden host object that lasts the whole session and carries the shadow driver and
 * several helper components. It then keeps the active URP asset's render scale and renderer
 * feature list in step each frame. EvtelixShadowDriver builds the shadow feature from two shaders
 * found in Start. In LateUpdate it sets the render scale from the quality level, which is read by
 * reflection and cached per frame, and adds the feature to the renderer's private feature list.
 * ScreenParamsPass runs on beginCameraRendering and enqueues two passes that set a global
 * screen-size vector when the scale is not 1. BlobShadowSuppressor polls four times a second,
 * disabling renderers under the game's blob shadow objects while the effect is active and
 * re-enabling them when it is not.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace EvleNo
{
    // ************************************************************** Installation

    public static class EvtelixShadowHooks
    {
        /// <summary>
        /// Each call creates another host object with its own set of all six components. An
        /// exception is logged and swallowed, so any components added before the failure stay on
        /// the object.
        /// </summary>
        public static void Install()
        {
            try
            {
                GameObject go = new GameObject("EvleNo");
                // HideAndDontSave keeps the object out of the hierarchy and out of scene saves,
                // and DontDestroyOnLoad keeps it across scene loads.
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                go.AddComponent<EvtelixShadowDriver>();
                go.AddComponent<DevChannel>();
                go.AddComponent<BlobShadowSuppressor>();
                go.AddComponent<ShaderRebinder>();
                go.AddComponent<SystemFontFilter>();
                go.AddComponent<GlassUI>();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    internal sealed class EvtelixShadowDriver : MonoBehaviour
    {
        /// <summary>
        /// Null until Start finds both shaders, and set back to null if LateUpdate throws, which
        /// stops all later scale and feature work.
        /// </summary>
        private static EvtelixShadowFeature feature;
        private static bool loggedScale;
        private static bool shopOpen;
        private static float nextShopCheck;
        private static PropertyInfo qualityLevel;

        /// <summary>
        /// Any positive value replaces the quality-based scale; zero or a negative value means no
        /// override.
        /// </summary>
        internal static float RenderScaleOverride;

        // Render scale per quality level.
        private static readonly float[] QualityScales = { 0.75f, 1f, 1.5f };
        // Render scale per quality level on Android.
        private static readonly float[] AndroidScales = { 0.7f, 0.85f, 1f };
        /// <summary>
        /// When false, an open shop forces scale 1 in LateUpdate, and Queue enqueues nothing for
        /// any camera.
        /// </summary>
        internal static bool ScaleShop = true;

        // Quality level, cached per frame.
        private static int levelFrame = -1;
        /// <summary>
        /// -1 means the level could not be read.
        /// </summary>
        private static int cachedLevel = -1;

        private void OnEnable()
        {
            RenderPipelineManager.beginCameraRendering += ScreenParamsPass.Queue;
        }

        private void OnDisable()
        {
            RenderPipelineManager.beginCameraRendering -= ScreenParamsPass.Queue;
        }

        /// <summary>
        /// Start sets both materials right after creating the feature, so they are present whenever
        /// feature is not null.
        /// </summary>
        internal static string Status()
        {
            if (feature == null)
                return "no feature";
            return "enabled=" + EvtelixShadowFeature.Enabled + " " + feature.status
                + " depth=" + feature.depthMaterial.shader.isSupported
                + " comp=" + feature.compositeMaterial.shader.isSupported
                + " light=" + EvtelixShadowFeature.LightDirection;
        }

        private void Start()
        {
            // Preferences are read before the shader check, so they load even when the shaders are
            // missing.
            EvtelixShadowFeature.ValmetixReadPreferences();
            Shader depthShader = Shader.Find("Hidden/EvtelixShadowDepth");
            Shader compositeShader = Shader.Find("Hidden/EvtelixShadowComposite");
            // Without both shaders, feature stays null and LateUpdate only runs the quality
            // enforcement.
            if (depthShader == null || compositeShader == null)
            {
                Debug.LogError("EvleNo: shaders not in game data");
                return;
            }

            // y: v flip for top-origin UVs.
            EvtelixShadowFeature.Flags = new Vector4(0f, SystemInfo.graphicsUVStartsAtTop ? 1f : 0f, 0f, 0f);
            feature = ScriptableObject.CreateInstance<EvtelixShadowFeature>();
            feature.hideFlags = HideFlags.HideAndDontSave;
            feature.depthMaterial = new Material(depthShader) { hideFlags = HideFlags.HideAndDontSave };
            feature.compositeMaterial = new Material(compositeShader) { hideFlags = HideFlags.HideAndDontSave };
            // Create is called by hand because the feature belongs to no renderer asset;
            // LateUpdate later adds it to the renderer's list.
            feature.Create();
            Debug.Log("EvleNo active depth=" + depthShader.isSupported + " comp=" + compositeShader.isSupported + " graphicsUVStartsAtTop=");
        }

        // ************************************************************** Resolution

        internal static int QualityLevel()
        {
            // At most one reflection read per frame; further calls in the same frame return the
            // cached value, even when that value is -1.
            if (levelFrame == Time.frameCount)
                return cachedLevel;
            levelFrame = Time.frameCount;
            // The property is looked up only while it is still null, so a failed lookup is retried
            // on each new frame.
            if (qualityLevel == null)
            {
                Type type = Type.GetType("UnityEngine.QualitySettings, UnityEngine.CoreModule");
                qualityLevel = type?.GetProperty("IQuality.IQualityStatic", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            }
            // A missing property or a value that is not an int gives -1.
            cachedLevel = qualityLevel?.GetValue(null) as int? ?? -1;
            return cachedLevel;
        }

        // Android at one of the two lowest quality levels.
        internal static bool LightAndroid =>
            Application.platform == RuntimePlatform.Android && QualityLevel() < 2;

        private static float RenderScale()
        {
            if (RenderScaleOverride > 0f)
                return RenderScaleOverride;
            float[] scales = Application.platform == RuntimePlatform.Android ? AndroidScales : QualityScales;
            int level = QualityLevel();
            // On Android at level 1 this gives 0.85, and elsewhere at level 2 it gives 1.5. Levels
            // outside the table, including -1, give 1.
            return level < 0 || level >= scales.Length ? 1f : scales[level];
        }

        // ************************************************************** shop presentation

        private static bool ShopOpen()
        {
            // GameObject.Find searches the scene, so the check runs at most every 0.2 s of
            // unscaled time; between checks the last result is returned.
            if (Time.unscaledTime < nextShopCheck)
                return shopOpen;
            nextShopCheck = Time.unscaledTime + 0.2f;
            shopOpen = GameObject.Find("setFittingParameters(Clone)") != null
                || GameObject.Find("ReskinMenu(Clone)") != null
                || GameObject.Find("ReskinManager") != null;
            return shopOpen;
        }

        private void LateUpdate()
        {
            // Runs every frame, even when the feature was never created or has been dropped.
            UltraQuality.Enforce();
            if (feature == null)
                return;
            try
            {
                // currentRenderPipeline is the currently ACTIVE asset (versus GraphicsSettings.defaultRenderPipeline).
                UniversalRenderPipelineAsset asset = GraphicsSettings.currentRenderPipeline as UniversalRenderPipelineAsset;

                // With ScaleShop off, the shop renders at native resolution.
                float target = !ScaleShop && ShopOpen() ? 1f : RenderScale();
                // The 0.01 tolerance avoids rewriting the asset for tiny float differences; for
                // example, 0.855 against a target of 0.85 is left unchanged.
                if (asset != null && Math.Abs(asset.renderScale - target) > 0.01f)
                {
                    asset.renderScale = target;
                    // shopOpen holds the last cached result, and the && above refreshes it only
                    // when ScaleShop is off. So this logs the first change and any later change
                    // made while that cached value is false.
                    if (!loggedScale || !shopOpen)
                    {
                        loggedScale = true;
                        Debug.Log("EvleNo: renderScale " + asset.renderScale + " at screen " + Screen.width + "x" + Screen.height);
                    }
                }

                var renderer = asset != null ? asset.scriptableRenderer : null;
                if (renderer == null)
                    return;
                Type rendererType = typeof(ScriptableRenderer);
                // m_RendererFeatures is private, so it is read by reflection and added to
                // directly. The Contains check stops the feature from being added again every
                // frame.
                FieldInfo listField = rendererType.GetField("m_RendererFeatures", BindingFlags.NonPublic | BindingFlags.Instance);
                var list = listField?.GetValue(renderer) as List<ScriptableRendererFeature>;
                if (list != null && !list.Contains(feature))
                    list.Add(feature);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                // After any failure the driver stops its per-frame work for the rest of the
                // session, because feature is dropped; its materials are left in place.
                feature = null;
            }
        }

    }

    // Publishes the screen size to shaders on game cameras while the render scale is not 1:
    // one pass with the camera target size, one with the camera's pixel size.
    internal sealed class ScreenParamsPass : ScriptableRenderPass
    {
        private static ScreenParamsPass targetSizePass;
        private static ScreenParamsPass windowSizePass;

        private static readonly int ScreenParamsId = Shader.PropertyToID("_ValmetixScreenParams");
        /// <summary>
        /// Keyed by camera instance ID, so each camera is described once, with the render type and
        /// clear flags first seen, for Describe.
        /// </summary>
        private static readonly Dictionary<int, string> seen = new Dictionary<int, string>();

        private readonly bool targetSize;

        private ScreenParamsPass(bool targetSize) { this.targetSize = targetSize; }

        internal static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in seen)
                sb.Append(" | ").Append(kv.Value);
            return sb.ToString();
        }

        internal static void Queue(ScriptableRenderContext context, Camera camera)
        {
            // Acts only on game cameras, only while ScaleShop is on, and only when the active
            // scale differs from 1 by at least 0.01.
            if (!EvtelixShadowDriver.ScaleShop || camera.cameraType != CameraType.Game)
                return;
            UniversalRenderPipelineAsset asset = GraphicsSettings.currentRenderPipeline as UniversalRenderPipelineAsset;
            if (asset == null || Mathf.Abs(asset.renderScale - 1f) < 0.01f)
                return;
            UniversalAdditionalCameraData data = camera.GetUniversalAdditionalCameraData();
            ScriptableRenderer renderer = data != null ? data.scriptableRenderer : null;
            if (renderer == null)
                return;

            // Both passes are created once and reused for every camera and frame. The target size
            // is set before transparents and the window size after, so transparent drawing sees
            // the target size and later passes see the window size.
            targetSizePass ??= new ScreenParamsPass(true) { renderPassEvent = RenderPassEvent.BeforeRenderingTransparents };
            windowSizePass ??= new ScreenParamsPass(false) { renderPassEvent = RenderPassEvent.AfterRenderingTransparents };
            renderer.EnqueuePass(targetSizePass);
            renderer.EnqueuePass(windowSizePass);
            if (!seen.ContainsKey(camera.GetInstanceID()))
                seen[camera.GetInstanceID()] = camera.name + " rt=" + data.renderType + " clear=" + camera.clearFlags;
        }

        private class PassData
        {
            public Vector4 screenParams;
        }

        public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
        {
            UniversalResourceData resources = frameData.Get<UniversalResourceData>();
            UniversalCameraData cameraData = frameData.Get<UniversalCameraData>();
            // Nothing is recorded when the camera has no valid color target.
            if (!resources.activeColorTexture.IsValid())
                return;

            // Target size: the camera target descriptor. Window size: the camera's pixel size.
            float width = targetSize ? cameraData.cameraTargetDescriptor.width : cameraData.camera.pixelWidth;
            float height = targetSize ? cameraData.cameraTargetDescriptor.height : cameraData.camera.pixelHeight;

            using var builder = renderGraph.AddRasterRenderPass<PassData>(targetSize ? "ValmetixScreenParamsTarget" : "ValmetixScreenParamsWindow", out PassData data);
            // Uses the same layout as Unity's _ScreenParams: width, height, 1+1/width, 1+1/height.
            // For example, a 1920x1080 target gives (1920, 1080, 1.00052, 1.00093).
            data.screenParams = new Vector4(width, height, 1f + 1f / width, 1f + 1f / height);

            builder.SetRenderAttachment(resources.activeColorTexture, 0, AccessFlags.ReadWrite);
            if (resources.activeDepthTexture.IsValid())
                builder.SetRenderAttachmentDepth(resources.activeDepthTexture, AccessFlags.ReadWrite);
            // The pass draws nothing, so global state changes must be allowed and culling turned
            // off; otherwise the render graph could drop the SetGlobalVector.
            builder.AllowGlobalStateModification(true);
            builder.AllowPassCulling(false);
            builder.SetRenderFunc((PassData data, RasterGraphContext context) =>
            {
                context.cmd.SetGlobalVector(ScreenParamsId, data.screenParams);
            });
        }
    }

    // Hides the renderers under the game's blob shadow objects while the shadow effect is active.
    internal sealed class BlobShadowSuppressor : MonoBehaviour
    {
        private static readonly string[] TypeNames =
        {
            "ShadowCaster, Assembly-CSharp",
            "AB._TShadow, Assembly-CSharp",
            "ShadowManager, Assembly-CSharp",
        };
        /// <summary>
        /// Matches TypeNames by index, and each field is read as a GameObject whose child renderers
        /// get hidden.
        /// </summary>
        private static readonly string[] FieldNames = { "miniShadowDataArray", "miniShadowDataArray", "_shadow" };
        private readonly Type[] types = new Type[3];
        private readonly FieldInfo[] fields = new FieldInfo[3];
        private readonly HashSet<Renderer> hiddenRenderers = new HashSet<Renderer>();
        private float next;
        private int hidden;

        /// <summary>
        /// A type or field that is not found stays null, is warned about once here and is skipped
        /// in LateUpdate.
        /// </summary>
        private void Start()
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = Type.GetType(TypeNames[i]);
                fields[i] = types[i]?.GetField(FieldNames[i], flags);
                if (fields[i] == null)
                    Debug.LogWarning("EvleNo: blob field not found " + TypeNames[i] + "." + FieldNames[i]);
            }
        }

        private void LateUpdate()
        {
            if (Time.unscaledTime < next)
                return;
            // Runs at most every 0.25 s of unscaled time.
            next = Time.unscaledTime + 0.25f;
            // Destroyed renderers compare equal to null in Unity, so they are removed before the
            // restore loop touches them.
            hiddenRenderers.RemoveWhere(r => r == null);
            if (!EvtelixShadowFeature.Active)
            {
                // Restore the hidden renderers whenever the effect is off.
                foreach (Renderer r in hiddenRenderers)
                    r.enabled = true;
                hiddenRenderers.Clear();
                hidden = 0;
                return;
            }
            int count = 0;
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == null || fields[i] == null)
                    continue;
                // This overload of FindObjectsByType returns only active objects.
                foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsByType(types[i], FindObjectsSortMode.None))
                {
                    GameObject go = fields[i].GetValue(obj) as GameObject;
                    // The as cast gives null for an unset field or a value that is not a
                    // GameObject, and those are skipped.
                    if (go is null)
                        continue;
                    foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
                    {
                        // Renderers that are already disabled, including ones hidden on earlier
                        // passes, are not counted again, so count covers only newly hidden ones.
                        if (!r.enabled)
                            continue;
                        r.enabled = false;
                        hiddenRenderers.Add(r);
                        count++;
                    }
                }
            }
            // Logs only when this pass hid something and the number differs from the last logged
            // count.
            if (count > 0 && count != hidden)
            {
                hidden = count;
                Debug.Log("EvleNo: suppressed " + count + " char_blob decal mesh(es)");
            }
        }
    }
}

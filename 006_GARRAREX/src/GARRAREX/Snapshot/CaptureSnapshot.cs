/*
 * Renders snapshots from game and UI cameras into Unity textures through a lazily created
 * singleton component. GenerateSnapshot sends Profile requests to TakeProfilePicture and all other
 * states to TakeScreenshot. Both load a filter camera prefab chosen by the post-process enum,
 * render into a temporary RenderTexture sized by GetCaptureDimension, and read the pixels into
 * reusable texture buffers. Profile pictures then get a circular alpha mask. The static filter
 * list is built once from the "PhotoFilters" configuration, dropping filters disabled for this
 * device's model, GPU or hardware levels. Returned textures are the instance's own buffers, so a
 * later capture may overwrite or destroy a texture a caller still holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using static DeviceIdentifier;
using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace GARRAREX.Snapshot
{
    public class CaptureSnapshot : MonoBehaviour
    {
        /// <summary>
        /// The numeric value of each member builds two lookups: the configuration key "filter" plus
        /// two digits (PPFX_3 gives "filter03") and the prefab path
        /// "SnapshotCameras/SnapshotCamera" plus three digits (PPFX_3 gives "SnapshotCamera003").
        /// </summary>
        public enum eCameraPostProcessFX
        {
            PPFX_0 = 0,
            PPFX_1,
            PPFX_2,
            PPFX_3,
            PPFX_4,
            PPFX_5,
            PPFX_6,
            PPFX_7,
            PPFX_8,
            PPFX_9,
            PPFX_10,
            PPFX_MAX
        }

        /// <summary>
        /// World renders through a filter camera prefab copied from the player camera, UI renders
        /// through the UI manager's camera, and All renders both, ordered by camera depth.
        /// </summary>
        public enum eCameraToUse
        {
            World,
            UI,
            All
        }

        /// <summary>
        /// These apartment limits set both the render size in GetCaptureDimension and the size
        /// TakeScreenshot crops to and compresses to.
        /// </summary>
        readonly int MAX_WIDTH_APARTMENT = 1024;
        readonly int MAX_HEIGHT_APARTMENT = 512;
        readonly int MAX_WIDTH_SCREENSHOT = 1920;

        /// <summary>
        /// Created on the first GenerateSnapshot call by adding this component to a new GameObject;
        /// all captures after that reuse it.
        /// </summary>
        static CaptureSnapshot Instance;
        /// <summary>
        /// Static cache shared by all callers; rebuilt only while null or when GetAvailableFilters
        /// is called with newList true.
        /// </summary>
        static List<eCameraPostProcessFX> m_FilterList;

        /// <summary>
        /// Reused output buffer for alpha screenshots. It is recreated, and the old one destroyed,
        /// only when the requested size changes.
        /// </summary>
        Texture2D m_TextureAlpha;
        /// <summary>
        /// Reused output buffer shared by opaque screenshots and profile pictures, so a capture of
        /// either kind can replace or overwrite a texture returned earlier by the other.
        /// </summary>
        Texture2D m_Texture;

        /// <summary>
        /// PPFX_0 returns a localised "none" label and the other members return fixed display
        /// names; PPFX_MAX and any other value fall to the default text.
        /// </summary>
        public static string GetFilterName(eCameraPostProcessFX processFX)
        {
            string result;
            
            switch (processFX)
            {
                case eCameraPostProcessFX.PPFX_0:
                    result = LocalisationKeys.FilterNone.Localise();
                    break;
                case eCameraPostProcessFX.PPFX_1:
                    result = "1976";
                    break;
                case eCameraPostProcessFX.PPFX_2:
                    result = "Hollywood";
                    break;
                case eCameraPostProcessFX.PPFX_3:
                    result = "Zephyr";
                    break;
                case eCameraPostProcessFX.PPFX_4:
                    result = "Tasmania";
                    break;
                case eCameraPostProcessFX.PPFX_5:
                    result = "Sierra";
                    break;
                case eCameraPostProcessFX.PPFX_6:
                    result = "Antique";
                    break;
                case eCameraPostProcessFX.PPFX_7:
                    result = "Madison";
                    break;
                case eCameraPostProcessFX.PPFX_8:
                    result = "Arabicai";
                    break;
                case eCameraPostProcessFX.PPFX_9:
                    result = "Camellia";
                    break;
                case eCameraPostProcessFX.PPFX_10:
                    result = "Florian";
                    break;
                default:
                    result = "Filter Not Supported";
                    break;
            }

            return result;
        }
        
        /// <summary>
        /// The greenScreenEnabled choice only counts when the list is built. A later call with a
        /// different value but newList false returns the earlier cached list unchanged.
        /// </summary>
        public static List<eCameraPostProcessFX> GetAvailableFilters(bool greenScreenEnabled = false, bool newList = false)
        {
            if (newList)
            {
                m_FilterList = null;
            }

            if (m_FilterList == null)
            {
                if (IsFilterAvailable())
                {
                    if (greenScreenEnabled)
                    {
                        // The green-screen list is a subset that leaves out PPFX_2, PPFX_4, PPFX_5
                        // and PPFX_8.
                        m_FilterList = new List<eCameraPostProcessFX>
                        {
                            eCameraPostProcessFX.PPFX_0, // None
                            eCameraPostProcessFX.PPFX_1,
                            eCameraPostProcessFX.PPFX_3,
                            eCameraPostProcessFX.PPFX_6,
                            eCameraPostProcessFX.PPFX_7,
                            eCameraPostProcessFX.PPFX_9,
                            eCameraPostProcessFX.PPFX_10
                        };
                    }
                    else
                    {
                        m_FilterList = new List<eCameraPostProcessFX>
                        {
                            eCameraPostProcessFX.PPFX_0, // None
                            eCameraPostProcessFX.PPFX_1,
                            eCameraPostProcessFX.PPFX_2,
                            eCameraPostProcessFX.PPFX_3,
                            eCameraPostProcessFX.PPFX_4,
                            eCameraPostProcessFX.PPFX_5,
                            eCameraPostProcessFX.PPFX_6,
                            eCameraPostProcessFX.PPFX_7,
                            eCameraPostProcessFX.PPFX_8,
                            eCameraPostProcessFX.PPFX_9,
                            eCameraPostProcessFX.PPFX_10
                        };
                    }

                    // Run through remove filters from list that are not valid
                    for (int f = 0; f < m_FilterList.Count; f++)
                    {
                        if (!IsValidFilter(m_FilterList[f]))
                        {
                            // Decrementing f after RemoveAt makes the loop re-test the element
                            // that shifted into slot f. For example, removing index 2 moves the
                            // old index 3 to index 2, which is checked next.
                            m_FilterList.RemoveAt(f);
                            f--;
                        }
                    }

                    if (m_FilterList.Count == 0)
                    {
                        m_FilterList.Clear();
                    }
                }
            }

            return m_FilterList;
        }

        /// <summary>
        /// PPFX_0 is always valid. Any other filter is rejected when the configuration or its entry
        /// is missing, when the device model is listed exactly, when a fuzzy device/GPU rule
        /// matches, or when a hardware level is below the filter's minimum.
        /// </summary>
        static bool IsValidFilter(eCameraPostProcessFX processFX)
        {
            if (processFX == eCameraPostProcessFX.PPFX_0)
            {
                // None
                return true;
            }

            if (!Services.Configuration.GetValue("PhotoFilters", out PhotoFilters photoFilters) || photoFilters == null || photoFilters.Filters == null)
            {
                LogService.LogError("CaptureSnapshot: IsValidFilter: 'PhotoFilter' data is invalid");
                return false;
            }

            // Two-digit zero padding gives keys such as "filter01" and "filter10".
            string photoFilterKey = ZString.Format("filter{0}", ((int)processFX).ToString("D2"));
            if (!photoFilters.Filters.TryGetValue(photoFilterKey, out PhotoFilters.Filter filter))
            {
                LogService.LogError(ZString.Format("CaptureSnapshot: IsValidFilter: Could not find filter {0}", processFX));
                return false;
            }

            // A key present with a null value skips every check, so that filter counts as valid.
            if (filter != null)
            {
                if (filter.FilterDisable != null && filter.FilterDisable.Contains(SystemInfo.deviceModel))
                {
                    LogService.Log(ZString.Format("Filter:{0} not available on device: {1} ", processFX, SystemInfo.deviceModel));
                    return false;
                }

                if (filter.FuzzyDisable != null)
                {
                    foreach (var fuzzyDisable in filter.FuzzyDisable)
                    {
                        // Matching is a case-insensitive substring test. For example, Device
                        // "pixel" matches the model "Pixel 4a".
                        bool didMatchDevice = fuzzyDisable.Device != null && SystemInfo.deviceModel.ToLower().Contains(fuzzyDisable.Device.ToLower());
                        bool didMatchGpu = fuzzyDisable.Gpu != null && SystemInfo.graphicsDeviceName.ToLower().Contains(fuzzyDisable.Gpu.ToLower());

                        // A rule with both Device and Gpu set needs both to match; a rule with
                        // only one set needs just that one; a rule with neither never disables
                        // anything.
                        if (!string.IsNullOrEmpty(fuzzyDisable.Device) && !string.IsNullOrEmpty(fuzzyDisable.Gpu))
                        {
                            if (didMatchDevice && didMatchGpu)
                            {
                                return false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(fuzzyDisable.Device))
                        {
                            if (didMatchDevice)
                            {
                                return false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(fuzzyDisable.Gpu))
                        {
                            if (didMatchGpu)
                            {
                                return false;
                            }
                        }
                    }
                }


                try
                {
                    // Each device Info value is cast to int and compared with the filter's
                    // minimum; the first value below its minimum disables the filter, and any
                    // exception while reading the levels also counts as invalid.
                    if ((int)Info.AverageLevel < filter.AverageLevel)
                    {
                        LogService.Log(ZString.Format("Filter:{0} not available due to device average level", processFX));
                        return false;
                    }

                    if ((int)Info.CpuMemory < filter.CpuMemory)
                    {
                        LogService.Log(ZString.Format("Filter:{0} not available due to device cpu memeory", processFX));
                        return false;
                    }

                    if ((int)Info.GpuMemory < filter.GpuMemory)
                    {
                        LogService.Log(ZString.Format("Filter:{0} not available due to device gpu memory", processFX));
                        return false;
                    }

                    if ((int)Info.TotalMemory < filter.TotalMemory)
                    {
                        LogService.Log(ZString.Format("Filter:{0} not available due to device total memory", processFX));
                        return false;
                    }
                }
                catch (Exception e)
                {
                    LogService.LogError(ZString.Format("Exception: in IsValidFilter({0}) - attempting to get filter levels : {1}", processFX, e.Message));
                    return false;
                }
            }

            return true;
        }

        static bool IsFilterAvailable()
        {
            Services.Configuration.GetValue("PhotoFilters", out PhotoFilters photoFilters);

            if (photoFilters == null || photoFilters.GlobalFilterDisable == null)
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Creates the singleton on first use so captures can run Unity object calls such as
        /// Destroy from static callers. sizeMultiplier affects screenshots only, because the
        /// profile path always uses a multiplier of 1.
        /// </summary>
        public static Texture2D GenerateSnapshot(State_PhotoSnapshot.ePhotoState state, eCameraPostProcessFX processFX, eCameraToUse cameraToUse, bool useAlpha = false,
            float sizeMultiplier = 1.0f)
        {
            if (Instance == null)
            {
                GameObject cpsGO = new GameObject("CaptureSnapshot");
                Instance = cpsGO.AddComponent<CaptureSnapshot>();
            }

            if (state == State_PhotoSnapshot.ePhotoState.Profile)
            {
                return Instance.TakeProfilePicture(processFX);
            }

            return Instance.TakeScreenshot(state, processFX, cameraToUse, useAlpha, sizeMultiplier);
        }

        /// <summary>
        /// width and height are the final texture size, and rtWidth and rtHeight are the render
        /// target size. Apartment targets are scaled so they cover at least 1024x512, which leaves
        /// room for the center crop. Traced on a 2400x1080 screen: scale 1024/2400 gives a height
        /// of 460, which is below 512, so it rescales by 512/1080 to 1137x512. A 1600x1200 screen
        /// gives 1024x768. An 800x600 screen takes the first branch and gives 1024x768.
        /// </summary>
        void GetCaptureDimension(State_PhotoSnapshot.ePhotoState state, out int width, out int height, out int rtWidth, out int rtHeight, float sizeMulitplier = 1.0f)
        {
            switch (state)
            {
                case State_PhotoSnapshot.ePhotoState.Profile:
                    width = 512;
                    height = 512;
                    rtWidth = 512;
                    rtHeight = 512;
                    break;
                case State_PhotoSnapshot.ePhotoState.Apartment:
                    width = MAX_WIDTH_APARTMENT;
                    height = MAX_HEIGHT_APARTMENT;
                    rtWidth = Screen.width;
                    rtHeight = Screen.height;
                    float scale;
                    if (rtWidth < MAX_WIDTH_APARTMENT)
                    {
                        scale = (float)rtHeight / rtWidth;
                        rtWidth = MAX_WIDTH_APARTMENT;
                        rtHeight = (int)(rtWidth * scale);
                    }
                    else if (rtHeight < MAX_HEIGHT_APARTMENT)
                    {
                        scale = (float)rtWidth / rtHeight;
                        rtHeight = MAX_HEIGHT_APARTMENT;
                        rtWidth = (int)(rtHeight * scale);
                    }
                    else
                    {
                        scale = (float)MAX_WIDTH_APARTMENT / Screen.width;

                        // Resize the width and the height based on the ratio scale we just created
                        rtWidth = MAX_WIDTH_APARTMENT;
                        rtHeight = (int)(Screen.height * scale);

                        if (rtHeight < MAX_HEIGHT_APARTMENT)
                        {
                            scale = (float)MAX_HEIGHT_APARTMENT / Screen.height;

                            rtHeight = MAX_HEIGHT_APARTMENT;
                            rtWidth = (int)(Screen.width * scale);
                        }
                    }
                    break;
                default:
                    width = Screen.width;
                    height = Screen.height;
                    int targetSize = MAX_WIDTH_SCREENSHOT;

                    // resize if screenshot dimensions are
                    // above max threshold
                    if (width > targetSize)
                    {
                        float hw_ratio = (float)height / width;
                        width = targetSize;
                        height = (int)(width * hw_ratio);
                    }

                    // High-resolution screenshots multiply the already capped size by the
                    // configured highres_mult, so they can exceed 1920.
                    if (state == State_PhotoSnapshot.ePhotoState.ScreenshotHighRes)
                    {
                        Services.Configuration.GetValue("EnhancedPhotoMode", out EnhancedPhotoMode enhancedPhotoMode);
                        float enhancedMultipler = enhancedPhotoMode.highres_mult;
                        width = (int)(width * enhancedMultipler);
                        height = (int)(height * enhancedMultipler);
                    }

                    rtWidth = width;
                    rtHeight = height;
                    break;
            }

            // The multiplier is applied last, after every state's sizing, to both the texture and
            // the render target sizes.
            width = (int)(width * sizeMulitplier);
            height = (int)(height * sizeMulitplier);
            rtWidth = (int)(rtWidth * sizeMulitplier);
            rtHeight = (int)(rtHeight * sizeMulitplier);
        }

        /// <summary>
        /// Renders the chosen cameras into one temporary RenderTexture, reads it into a reused
        /// buffer, and destroys the loaded filter camera. Returns null when no camera is available,
        /// for example when World was requested and the prefab failed to load.
        /// </summary>
        Texture2D TakeScreenshot(State_PhotoSnapshot.ePhotoState state, eCameraPostProcessFX processFX, eCameraToUse cameraToUse, bool useAlpha, float sizeMultiplier = 1.0f)
        {
            if (state == State_PhotoSnapshot.ePhotoState.Profile)
            {
                LogService.LogError("Error : Profile state shouldn't use TakeScreenshot, it should use TakeProfilePicture");
                return null;
            }

            GameObject cameraPrefab;
            List<Camera> snapshotCameras = GetSnapshotCameras(cameraToUse, state, processFX, out cameraPrefab);

            if (snapshotCameras != null && snapshotCameras.Count > 0)
            {
                GetCaptureDimension(state, out int width, out int height, out int screenWidth, out int screenHeight, sizeMultiplier);

                // The 24-bit depth buffer lets each camera depth-test, and clearing to transparent
                // black leaves alpha at zero wherever no camera draws.
                RenderTexture rt = RenderTexture.GetTemporary(screenWidth, screenHeight, 24);
                RenderTexture.active = rt;
                RenderTexture old_rt = rt;
                GL.Clear(false, true, Color.clear);

                // Cameras come sorted by ascending depth, so later ones draw over earlier ones in
                // the same target.
                foreach (Camera camera in snapshotCameras)
                {
                    UniversalAdditionalCameraData cameraData = camera.GetUniversalAdditionalCameraData();

                    CameraRenderType renderType = cameraData.renderType;  // get old renderType
                    cameraData.renderType = CameraRenderType.Base;  // set base type so it renders to texture

                    camera.targetTexture = old_rt;
                    camera.Render();
                    // Clearing the target and restoring the original render type afterwards
                    // returns each camera to its normal on-screen state.
                    camera.targetTexture = null;

                    cameraData.renderType = renderType; // reset back to original type
                }

                Texture2D tex;

                // Alpha captures use ARGB32 and opaque ones RGB24, in separate buffers, so
                // switching between them does not force a reallocation.
                if (useAlpha)
                {
                    if (m_TextureAlpha == null || m_TextureAlpha.width != width || m_TextureAlpha.height != height)
                    {
                        if (m_TextureAlpha != null)
                        {
                            Destroy(m_TextureAlpha);
                        }
                        m_TextureAlpha = new Texture2D(width, height, TextureFormat.ARGB32, false);
                    }
                    tex = m_TextureAlpha;
                }
                else
                {
                    if (m_Texture == null || m_Texture.width != width || m_Texture.height != height)
                    {
                        if (m_Texture != null)
                        {
                            Destroy(m_Texture);
                        }
                        m_Texture = new Texture2D(width, height, TextureFormat.RGB24, false);
                    }
                    tex = m_Texture;
                }

                tex.name = ZString.Format("{0}_{1}", state, processFX);

                if (state == State_PhotoSnapshot.ePhotoState.Apartment)
                {
                    int startx = 0;
                    int starty = 0;
                    // Apartment renders can be larger than the output, so the read rectangle is
                    // centered. For example, a 1137x512 target read to 1024x512 starts at x 56, y
                    // 0.
                    if (old_rt.width > width)
                    {
                        startx = (int)((old_rt.width - width) * 0.5f);
                    }

                    if (old_rt.height > height)
                    {
                        starty = (int)((old_rt.height - height) * 0.5f);
                    }
                    tex.ReadPixels(new Rect(startx, starty, width, height), 0, 0);
                }
                else
                {
                    // For other states the render target and texture sizes are equal, so the whole
                    // target is read from the origin.
                    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                }
                tex.Apply(false, false);
                // The active target is cleared before the temporary texture is released back to
                // the pool.
                RenderTexture.active = null;
                RenderTexture.ReleaseTemporary(old_rt);

                if (cameraPrefab != null)
                {
                    Destroy(cameraPrefab);
                }

                if (state == State_PhotoSnapshot.ePhotoState.Apartment)
                {
                    // The output can only exceed the apartment limits when sizeMultiplier is above
                    // 1, because the crop size is 1024x512 times that multiplier.
                    if (tex.width > MAX_WIDTH_APARTMENT || tex.height > MAX_HEIGHT_APARTMENT)
                    {
                        tex = CaptureHelper.CompressTexture(tex, MAX_WIDTH_APARTMENT, MAX_HEIGHT_APARTMENT);
                    }
                }

                return tex;
            }

            return null;
        }

        /// <summary>
        /// Also hands back the instantiated prefab so the caller can destroy it after rendering. If
        /// loading throws, the error is logged and only the UI camera, if requested, is returned.
        /// </summary>
        List<Camera> GetSnapshotCameras(eCameraToUse cameraToUse, State_PhotoSnapshot.ePhotoState state, eCameraPostProcessFX processFX, out GameObject cameraPrefab)
        {
            List<Camera> cameras = new List<Camera>();
            cameraPrefab = null;

            if (cameraToUse == eCameraToUse.UI || cameraToUse == eCameraToUse.All)
            {
                cameras.Add(Services.UIManager.UICamera);
            }

            if (cameraToUse == eCameraToUse.World || cameraToUse == eCameraToUse.All)
            {
                try
                {
                    // Load camera
                    cameraPrefab = Instantiate(Resources.Load(ZString.Format("SnapshotCameras/SnapshotCamera{0}", ((int)processFX).ToString("D3")))) as GameObject;
                    if (cameraPrefab != null)
                    {
                        Camera snapshotCamera = cameraPrefab.GetComponent<Camera>();
                        Camera playerCamera = Services.CameraManager.GetCurrentActiveUnityCamera();
                        playerCamera = playerCamera != null ? playerCamera : Camera.main;
                        // The prefab camera takes the settings and pose of the active game camera,
                        // or Camera.main if there is none, so the filtered render matches the
                        // player's view.
                        snapshotCamera.CopyFrom(playerCamera);
                        cameras.Add(snapshotCamera);
                    }

                }
                catch (Exception ex)
                {
                    LogService.LogError(ZString.Format("Error: Exception loading camera in TakePicture: state:{0} processFX:{1} - exception:{2}", state, processFX, ex.Message));
                }
            }

            // Sorting by depth lets a camera with a higher depth, such as a UI overlay, draw last.
            return cameras.OrderBy(c => c.depth).ToList();
        }

        /// <summary>
        /// Poses the filter prefab camera at Camera.main with a fixed 30 degree field of view and
        /// the main camera's clip planes. It renders a 512 square into m_Texture, then circle-masks
        /// the alpha.
        /// </summary>
        Texture2D TakeProfilePicture(eCameraPostProcessFX processFX)
        {
            GameObject cameraPrefab = null;
            Camera snapshotCamera = null;

            try
            {
                // Load camera
                cameraPrefab = Instantiate(Resources.Load(ZString.Format("SnapshotCameras/SnapshotCamera{0}", ((int)processFX).ToString("D3")))) as GameObject;
                if (cameraPrefab != null)
                {
                    snapshotCamera = cameraPrefab.GetComponent<Camera>();
                }

            }
            catch (Exception ex)
            {
                LogService.LogError(ZString.Format("Error: Exception loading camera in TakePicture: state:{0} processFX:{1} - exception:{2}", State_PhotoSnapshot.ePhotoState.Profile, processFX, ex.Message));
                snapshotCamera = null;
            }

            if (snapshotCamera != null)
            {
                Camera mainCamera = Camera.main;

                if (mainCamera == null)
                {
                    // Without a main camera there is no pose to copy, so the loaded prefab is
                    // destroyed and no picture is produced.
                    Destroy(cameraPrefab);
                    return null;
                }

                snapshotCamera.transform.position = mainCamera.transform.position;
                snapshotCamera.transform.rotation = mainCamera.transform.rotation;
                snapshotCamera.fieldOfView = 30.0f;
                snapshotCamera.farClipPlane = mainCamera.farClipPlane;
                snapshotCamera.nearClipPlane = mainCamera.nearClipPlane;

                GetCaptureDimension(State_PhotoSnapshot.ePhotoState.Profile, out int width, out int height, out int screenWidth, out int screenHeight, 1.0f);

                // The target must be assigned before Render, and made active afterwards, so that
                // ReadPixels reads this render.
                RenderTexture rt = snapshotCamera.targetTexture = RenderTexture.GetTemporary(screenWidth, screenHeight, 24);

                snapshotCamera.Render();
                RenderTexture.active = rt;

                // This buffer is the same one opaque screenshots use. It is only recreated when
                // its size differs from 512x512, so a same-sized buffer is reused in whatever
                // format it already has.
                if (m_Texture == null || m_Texture.width != width || m_Texture.height != height)
                {
                    if (m_Texture != null)
                    {
                        Destroy(m_Texture);
                    }
                    m_Texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
                }

                m_Texture.name = ZString.Format("Profile_{0}", processFX);

                m_Texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                m_Texture.Apply(false, false);
                RenderTexture.active = null;

                snapshotCamera.targetTexture = null;
                RenderTexture.ReleaseTemporary(rt);

                // Destroy camera Prefab
                Destroy(cameraPrefab);


                // Masking runs on the CPU copy after Apply, and its own SetPixels32 and Apply
                // upload the changed alpha.
                AlphaMaskProfileTexture(ref m_Texture);

                return m_Texture;
            }

            return null;
        }

        /// <summary>
        /// Sets alpha to 255 inside a circle of radius AutoPortraitTaker.CircleMaskRadius around
        /// the texture center and to 0 outside it, leaving RGB unchanged. Non-square or empty
        /// textures are logged and left untouched.
        /// </summary>
        static void AlphaMaskProfileTexture(ref Texture2D texture)
        {
            // Create mask and set pixels
            int width = texture.width;
            int height = texture.height;

            // Don't support non-square textures
            if (width != height)
            {
                LogService.LogError("Error: AlphaMaskProfileTexture : width != height");
                return;
            }

            Color32[] pixelColors = texture.GetPixels32();

            if (pixelColors == null || pixelColors.Length == 0)
            {
                LogService.LogError("Error: AlphaMaskProfileTexture : pixelColors == null");
                return;
            }

            int index = 0;
            // Integer division places the center at (width/2, height/2). For example, a 512
            // texture has its center at (256,256), and a radius of 200 makes pixel (0,0), at
            // squared distance 131072, transparent.
            Vector2 circleCentre = new Vector2(width / 2, height / 2);
            float circleRadiusSqrd = AutoPortraitTaker.CircleMaskRadius * AutoPortraitTaker.CircleMaskRadius;

            try
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // GetPixels32 stores pixels row by row from the bottom row up, so
                        // y*width+x addresses pixel (x,y).
                        index = (y * width) + x;
                        
                        Vector2 centerOffset = circleCentre - new Vector2(x, y);

                        pixelColors[index].a = (byte)((centerOffset.sqrMagnitude > circleRadiusSqrd) ? 0 : 255);
                    }
                }
                texture.SetPixels32(0, 0, width, height, pixelColors);
                texture.Apply(false, false);
            }
            catch (Exception)
            {
                // The logged index shows which pixel the loop reached when it failed; in that case
                // the texture keeps its previous pixels.
                LogService.LogError(ZString.Format("Error : {0},{1},{2},{3}", index, pixelColors.Length, width, height));
            }

            // The local pixel array is shrunk to zero length and a full garbage collection is
            // forced on every call that gets past the early returns.
            Array.Resize(ref pixelColors, 0);
            GC.Collect();
        }
    }
}

/*
 * Renders the attached camera into an offscreen render texture at a chosen resolution, MSAA level
 * and depth, reads the pixels into a CPU texture, and writes them out as a PNG. The parameterless
 * Capture reuses a render texture and output texture held in hidden serialized fields, built by
 * Start or RecreateTextures, and names each file with a new GUID under outputFolder. The overload
 * builds temporary textures for one shot and destroys them in a finally block. All destruction
 * goes through DestroySafe, so the component works in edit mode as well as play mode.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

namespace Brivator
{
    [RequireComponent(typeof(Camera))]
    public class ScreenshotCamera : MonoBehaviour
    {
        private const int DEFAULT_MSAA = 8;
        private const int DEFAULT_DEPTH_BITS = 24;
        private static readonly Vector2Int DEFAULT_RESOLUTION = new Vector2Int(1920, 1080);
        /// <summary>
        /// Defaults to a Screenshots folder on the user's desktop.
        /// </summary>
        private static readonly string DEFAULT_OUTPUT_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Screenshots");
        
        private Camera m_camera = null;
        
        [SerializeField, HideInInspector] private RenderTexture m_highResRt = null;
        [SerializeField, HideInInspector] private Texture2D m_outputTex = null;
        
        [FolderSelectProperty] public string outputFolder = DEFAULT_OUTPUT_PATH;
        public Vector2Int targetResolution = DEFAULT_RESOLUTION;
        /// <summary>
        /// These tooltips list accepted values, but nothing here checks them before creating the
        /// texture.
        /// </summary>
        [Tooltip("Valid values are 1, 2, 4, 8")]
        public int msaaSamples = DEFAULT_MSAA;
        [Tooltip("Valid values are 0, 16, 24/32")]
        public int depthBufferBits = DEFAULT_DEPTH_BITS;
        
        /// <summary>
        /// Looks up the Camera once and caches it; RequireComponent makes sure one is attached.
        /// </summary>
        public Camera camera => m_camera == null ? m_camera = GetComponent<Camera>() : m_camera;

        private static RenderTexture CreateRenderTexture(Vector2Int resolution, int msaa = DEFAULT_MSAA, int depthBufferBits = DEFAULT_DEPTH_BITS)
        {
            // A single 2D ARGB32 slice without mipmaps.
            RenderTextureDescriptor description = new RenderTextureDescriptor
            {
                width = resolution.x,
                height = resolution.y,
                msaaSamples = msaa,
                depthBufferBits = depthBufferBits,
                colorFormat = RenderTextureFormat.ARGB32,
                useMipMap = false,
                autoGenerateMips = false,
                dimension = TextureDimension.Tex2D,
                volumeDepth = 1
            };
            return new RenderTexture(description);
        }

        private static Texture2D CreateTexture2d(Vector2Int resolution, bool useMipMaps = false)
        {
            return new Texture2D(resolution.x, resolution.y, TextureFormat.RGBA32, useMipMaps);
        }
        
        private static void CopyTexture(RenderTexture src, ref Texture2D target)
        {
            // ReadPixels reads from the active render texture, so src is made active and the
            // previous target is restored afterwards.
            RenderTexture beforeRt = RenderTexture.active;
            RenderTexture.active = src;
            // The target is rebuilt when it is missing or its size differs. Because it is passed
            // by ref, the caller's variable then points at the new texture.
            if (target == null || src.width != target.width || src.height != target.height)
            {
                DestroySafe(target);
                target = CreateTexture2d(new Vector2Int(src.width, src.height), src.useMipMap);
            }
            target.ReadPixels(new Rect(0,0,src.width,src.height), 0, 0);
            // Apply uploads the read pixels to the GPU copy of the texture.
            target.Apply();
            RenderTexture.active = beforeRt;
        }
        
        private static void SaveTexturePng(Texture2D src, string outputFilePath)
        {
            // Creates any missing folders in the path; an existing folder is left as is.
            Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
            byte[] bytes = src.EncodeToPNG();
            File.WriteAllBytes(outputFilePath, bytes);
        }
        
        private static void SaveTextureJpg(Texture2D src, string outputFilePath, int quality = 75)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
            // JPG quality runs 1–100, and the default is 75.
            byte[] bytes = src.EncodeToJPG(quality);
            File.WriteAllBytes(outputFilePath, bytes);
        }
        
        private static void DestroySafe(UnityEngine.Object obj)
        {
            // Unity's overloaded null check also skips objects that are already destroyed.
            if (obj == null) return;
            
            // Destroy is only allowed in play mode, where removal happens at the end of the frame.
            // In edit mode the object must be removed with DestroyImmediate.
            if (Application.isPlaying)
            {
                Destroy(obj);
            }
            else
            {
                DestroyImmediate(obj);
            }
        }

        private void Start()
        {
            // Builds textures only when missing, so serialized ones are reused.
            if (m_highResRt == null || m_outputTex == null)
            {
                RecreateTextures();
            }
        }

        public void RecreateTextures()
        {
            // The camera is detached first so it never points at a destroyed texture.
            camera.targetTexture = null;
            DestroySafe(m_highResRt);
            DestroySafe(m_outputTex);

            m_highResRt = CreateRenderTexture(targetResolution, msaaSamples, depthBufferBits);
            m_outputTex = CreateTexture2d(targetResolution);
            m_highResRt.name = nameof(ScreenshotCamera) + "_highResRT";
            m_outputTex.name = nameof(ScreenshotCamera) + "_outputTex";
        }
        
        /// <summary>
        /// Changing the public fields alone does not rebuild the textures; this method stores the
        /// values and then rebuilds.
        /// </summary>
        public void SetTargetResolution(Vector2Int res, int msaa = DEFAULT_MSAA, int depthBufferBits = DEFAULT_DEPTH_BITS)
        {
            targetResolution = res;
            msaaSamples = msaa;
            this.depthBufferBits = depthBufferBits;
            RecreateTextures();
        }

        [ContextMenu("Capture")]
        public void Capture()
        {
            if (m_highResRt == null || m_outputTex == null)
            {
                RecreateTextures();
            }
            
            // The camera targets the texture only during this render, then renders to the screen
            // again.
            camera.targetTexture = m_highResRt;
            camera.Render();
            camera.targetTexture = null;
            CopyTexture(m_highResRt, ref m_outputTex);
            // A fresh GUID gives each capture a unique file name.
            SaveTexturePng(m_outputTex, Path.Combine(outputFolder, Guid.NewGuid() + ".png"));
        }
        
        public void Capture(Vector2Int resolution, int msaaSamples, int depthBufferBits, string outputFilePath)
        {
            // Uses its own textures and leaves the cached ones and the public settings untouched.
            RenderTexture rt = CreateRenderTexture(resolution, msaaSamples, depthBufferBits);
            Texture2D output = CreateTexture2d(resolution);
            
            try
            {
                camera.targetTexture = rt;
                camera.Render();
                camera.targetTexture = null;
                
                // Because output is passed by ref, the finally block destroys whichever texture
                // CopyTexture left in it.
                CopyTexture(rt, ref output);
                SaveTexturePng(output, outputFilePath);
            }
            finally
            {
                DestroySafe(rt);
                DestroySafe(output);
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.CoreModule): cameras, renderers, meshes, materials, shaders, sprites,
// lights and render textures. They keep the values set on them (a mesh its vertex data, a material its properties);
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>
        /// Only six built-in layer names are known, so LayerToName gives an empty string and
        /// NameToLayer gives -1 for every layer a project defines itself, unlike Unity, which reads
        /// the names from the project's tag and layer settings; GetMask therefore sets no bit for
        /// such names.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public enum OpaqueSortMode
    {
        Default = 0,
        FrontToBack = 1,
        NoDistanceSort = 2
    }

    [Flags]
    public enum CameraType
    {
        Game = 1,
        SceneView = 2,
        Preview = 4,
        VR = 8,
        Reflection = 16
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    /// <summary>The scene's lighting settings, kept as set.</summary>
    public sealed partial class RenderSettings : Object
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get { return ambientLight; } set { ambientLight = value; } }
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Rendering.AmbientMode ambientMode { get; set; } = Rendering.AmbientMode.Skybox;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static Color subtractiveShadowColor { get; set; } = new Color(0.42f, 0.478f, 0.627f, 1f);
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static Texture customReflectionTexture { get; set; }
    }

    public partial class Camera : Behaviour
    {
        public CameraType cameraType { get; set; } = CameraType.Game;

        static readonly List<Camera> s_All = new List<Camera>();

        public enum MonoOrStereoscopicEye
        {
            Left = 0,
            Right = 1,
            Mono = 2
        }

        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull;
        public static CameraCallback onPreRender;
        public static CameraCallback onPostRender;

        public Camera() { }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// This stub always returns main, unlike Unity, where current is the camera that is
        /// rendering at that moment and is null outside rendering callbacks.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;
        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = allCameras;
            int n = Math.Min(all.Length, cameras.Length);
            Array.Copy(all, cameras, n);
            return n;
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float aspect { get { return m_Aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); } set { m_Aspect = value; } }
        float? m_Aspect;
        public void ResetAspect() { m_Aspect = null; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public bool layerCullSpherical { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        public OpaqueSortMode opaqueSortMode { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool allowDynamicResolution { get; set; }
        public bool forceIntoRenderTexture { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth => targetTexture != null ? targetTexture.width : (int)(rect.width * Screen.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : (int)(rect.height * Screen.height);
        public int scaledPixelWidth => pixelWidth;
        public int scaledPixelHeight => pixelHeight;
        public float[] layerCullDistances { get; set; } = new float[32];
        public Matrix4x4 worldToCameraMatrix
        {
            get { return m_WorldToCamera ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
            set { m_WorldToCamera = value; }
        }
        Matrix4x4? m_WorldToCamera;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                if (orthographic) return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { m_Projection = value; }
        }
        Matrix4x4? m_Projection;
        public void ResetProjectionMatrix() { m_Projection = null; }
        public void ResetWorldToCameraMatrix() { m_WorldToCamera = null; }
        public Matrix4x4 nonJitteredProjectionMatrix { get { return projectionMatrix; } set { projectionMatrix = value; } }
        /// <summary>
        /// Fixed at zero in this stub, unlike Unity, which reports how fast the camera moved during
        /// the last frame.
        /// </summary>
        public Vector3 velocity => Vector3.zero;
        public bool stereoEnabled => false;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -view.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = position.z;
            Vector3 ndc = new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 0.95f);
            Vector3 far = inv.MultiplyPoint(ndc);
            Vector3 origin = transform.position;
            Vector3 dir = (far - origin).normalized;
            float along = Vector3.Dot(dir, transform.forward);
            return orthographic ? new Vector3(far.x, far.y, origin.z) + transform.forward * z : origin + dir * (along == 0f ? z : z / along);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Math.Max(1, pixelWidth), position.y / Math.Max(1, pixelHeight), position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(transform.position, p - transform.position);
        }
        public Ray ViewportPointToRay(Vector3 pos) => ScreenPointToRay(ViewportToScreenPoint(pos));

        /// <summary>
        /// Render and the replacement-shader calls do nothing here, while in Unity they draw the
        /// camera's view into its target.
        /// </summary>
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        /// <summary>
        /// Only the listed settings are copied, unlike Unity's CopyFrom, which also sets this
        /// camera's transform and layer to match the other camera.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
            cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags;
            rect = other.rect; targetTexture = other.targetTexture;
        }
        /// <summary>
        /// The viewport and eye arguments are ignored, so the corners always span the full view,
        /// unlike Unity, which takes the corners of the given viewport rectangle.
        /// </summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float w = h * aspect;
            outCorners[0] = new Vector3(-w, -h, z);
            outCorners[1] = new Vector3(-w, h, z);
            outCorners[2] = new Vector3(w, h, z);
            outCorners[3] = new Vector3(w, -h, z);
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3,
        Rectangle = 3,
        Disc = 4
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public enum LightRenderMode
    {
        Auto = 0,
        ForcePixel = 1,
        ForceVertex = 2
    }

    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public float innerSpotAngle { get; set; } = 21.8f;
        public float colorTemperature { get; set; } = 6570f;
        public bool useColorTemperature { get; set; }
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public int cullingMask { get; set; } = -1;
        public int renderingLayerMask { get; set; } = 1;
        public LightRenderMode renderMode { get; set; }
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;
        public Flare flare { get; set; }
    }

    public sealed partial class Flare : Object { }


    public partial class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// This stub reports visible whenever the renderer is enabled and its object is active,
        /// unlike Unity, where isVisible is true only while some camera sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public bool forceRenderingOff { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public uint renderingLayerMask { get; set; } = 1;
        public int rendererPriority { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public int realtimeLightmapIndex { get; set; } = -1;
        public Transform probeAnchor { get; set; }
        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;
        public virtual Bounds bounds
        {
            // Without an explicit value this gives a zero-size box at the transform position,
            // unlike Unity, which works out world bounds from the rendered geometry.
            get { return m_Bounds ?? new Bounds(transform.position, Vector3.zero); }
            set { m_Bounds = value; }
        }
        Bounds? m_Bounds;
        public Bounds localBounds { get; set; }
        public void ResetBounds() { m_Bounds = null; }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }
        /// <summary>The engine gives the renderer its own copies on first access of materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_OwnMaterials)
                {
                    m_Materials = m_Materials.Select(m => m != null ? new Material(m) : null).ToArray();
                    m_OwnMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_OwnMaterials = true; }
        }
        bool m_OwnMaterials;
        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { materials = new[] { value }; }
        }
        public void GetSharedMaterials(List<Material> m)
        {
            m.Clear();
            m.AddRange(m_Materials);
        }
        public void GetMaterials(List<Material> m)
        {
            m.Clear();
            m.AddRange(materials);
        }
        public void SetSharedMaterials(List<Material> materials) => sharedMaterials = materials.ToArray();
        public void SetMaterials(List<Material> materials) => this.materials = materials.ToArray();

        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }
        /// <summary>
        /// The material index is ignored and one block replaces the whole renderer's block, unlike
        /// Unity, which keeps a separate block for each material slot.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { m_Block = properties; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(m_Block); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { dest.CopyFrom(m_Block); }
        public bool HasPropertyBlock() => m_Block != null;
    }

    public enum MotionVectorGenerationMode
    {
        Camera = 0,
        Object = 1,
        ForceNoMotion = 2
    }

    public partial class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
        public int subMeshStartIndex => 0;
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; }
        public float GetBlendShapeWeight(int index) => m_BlendShapeWeights.TryGetValue(index, out float w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) { m_BlendShapeWeights[index] = value; }
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
        /// <summary>
        /// The shared mesh is copied unchanged and useScale is ignored, unlike Unity, which bakes
        /// the current bone poses and blend shape weights into the result.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (sharedMesh != null) mesh.CopyFrom(sharedMesh);
        }
    }

    public sealed partial class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Own)
                {
                    var copy = new Mesh();
                    copy.CopyFrom(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Own = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }

    [Serializable]
    public partial struct BoneWeight : IEquatable<BoneWeight>
    {
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }

        public bool Equals(BoneWeight other) => weight0 == other.weight0 && weight1 == other.weight1 && weight2 == other.weight2 && weight3 == other.weight3
            && boneIndex0 == other.boneIndex0 && boneIndex1 == other.boneIndex1 && boneIndex2 == other.boneIndex2 && boneIndex3 == other.boneIndex3;
        public override bool Equals(object other) => other is BoneWeight b && Equals(b);
        public override int GetHashCode() => boneIndex0.GetHashCode() ^ weight0.GetHashCode();
        public static bool operator ==(BoneWeight lhs, BoneWeight rhs) => lhs.Equals(rhs);
        public static bool operator !=(BoneWeight lhs, BoneWeight rhs) => !lhs.Equals(rhs);
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    /// <summary>A mesh keeps its vertex data (positions, normals, tangents, colours, UV sets, bone weights, sub-meshes) as set.</summary>
    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Color[] m_Colors = new Color[0];
        readonly List<Vector4>[] m_UVs = new List<Vector4>[8];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        MeshTopology[] m_Topology = { MeshTopology.Triangles };
        readonly List<string> m_BlendShapes = new List<string>();

        public Mesh() { }

        /// <summary>
        /// Always true in this stub, unlike Unity, where a mesh can be non-readable, for example
        /// after UploadMeshData(true).
        /// </summary>
        public bool isReadable => true;
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
                Array.Resize(ref m_Topology, Math.Max(1, value));
            }
        }
        public Bounds bounds { get; set; }
        public Rendering.IndexFormat indexFormat { get; set; }
        public int blendShapeCount => m_BlendShapes.Count;
        public string GetBlendShapeName(int shapeIndex) => m_BlendShapes[shapeIndex];
        public int GetBlendShapeIndex(string blendShapeName) => m_BlendShapes.IndexOf(blendShapeName);
        public void ClearBlendShapes() => m_BlendShapes.Clear();
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            // Only the shape name is kept; frame weight and deltas are dropped, so a shape added
            // twice still counts once, unlike Unity, which stores each frame's vertex, normal and
            // tangent deltas.
            if (!m_BlendShapes.Contains(shapeName)) m_BlendShapes.Add(shapeName);
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = value != null ? (Vector4[])value.Clone() : new Vector4[0]; } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
        public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = value != null ? value.Select(c => (Color)c).ToArray() : new Color[0]; } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = value != null ? (BoneWeight[])value.Clone() : new BoneWeight[0]; } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; } }
        public int[] triangles
        {
            get { return m_SubMeshes.SelectMany(s => s).ToArray(); }
            set
            {
                // Bounds are left as they were, unlike Unity, where assigning triangles
                // recalculates the bounding volume.
                m_SubMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
                m_Topology = new[] { MeshTopology.Triangles };
            }
        }

        Vector2[] GetUV2(int channel) => m_UVs[channel] == null ? new Vector2[0] : m_UVs[channel].Select(v => (Vector2)v).ToArray();
        void SetUV2(int channel, Vector2[] value) => m_UVs[channel] = value?.Select(v => (Vector4)v).ToList();
        public Vector2[] uv { get { return GetUV2(0); } set { SetUV2(0, value); } }
        public Vector2[] uv2 { get { return GetUV2(1); } set { SetUV2(1, value); } }
        public Vector2[] uv3 { get { return GetUV2(2); } set { SetUV2(2, value); } }
        public Vector2[] uv4 { get { return GetUV2(3); } set { SetUV2(3, value); } }
        public Vector2[] uv5 { get { return GetUV2(4); } set { SetUV2(4, value); } }
        public Vector2[] uv6 { get { return GetUV2(5); } set { SetUV2(5, value); } }
        public Vector2[] uv7 { get { return GetUV2(6); } set { SetUV2(6, value); } }
        public Vector2[] uv8 { get { return GetUV2(7); } set { SetUV2(7, value); } }

        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_Vertices); }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_Normals); }
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();
        public void SetNormals(Vector3[] inNormals) => normals = inNormals;
        public void GetTangents(List<Vector4> tangents) { tangents.Clear(); tangents.AddRange(m_Tangents); }
        public void SetTangents(List<Vector4> inTangents) => tangents = inTangents.ToArray();
        public void SetTangents(Vector4[] inTangents) => tangents = inTangents;
        public void GetColors(List<Color> colors) { colors.Clear(); colors.AddRange(m_Colors); }
        public void GetColors(List<Color32> colors) { colors.Clear(); colors.AddRange(colors32); }
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void SetColors(Color[] inColors) => colors = inColors;
        public void SetColors(Color32[] inColors) => colors32 = inColors;
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); if (m_UVs[channel] != null) uvs.AddRange(m_UVs[channel].Select(v => (Vector2)v)); }
        public void GetUVs(int channel, List<Vector3> uvs) { uvs.Clear(); if (m_UVs[channel] != null) uvs.AddRange(m_UVs[channel].Select(v => (Vector3)v)); }
        public void GetUVs(int channel, List<Vector4> uvs) { uvs.Clear(); if (m_UVs[channel] != null) uvs.AddRange(m_UVs[channel]); }
        public void SetUVs(int channel, List<Vector2> uvs) => m_UVs[channel] = uvs?.Select(v => (Vector4)v).ToList();
        public void SetUVs(int channel, List<Vector3> uvs) => m_UVs[channel] = uvs?.Select(v => (Vector4)v).ToList();
        public void SetUVs(int channel, List<Vector4> uvs) => m_UVs[channel] = uvs?.ToList();
        public void SetUVs(int channel, Vector2[] uvs) => SetUV2(channel, uvs);
        public void GetBoneWeights(List<BoneWeight> boneWeights) { boneWeights.Clear(); boneWeights.AddRange(m_BoneWeights); }
        public void GetBindposes(List<Matrix4x4> bindposes) { bindposes.Clear(); bindposes.AddRange(m_Bindposes); }
        public int[] GetTriangles(int submesh) => (int[])m_SubMeshes[submesh].Clone();
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(m_SubMeshes[submesh]); }
        public int[] GetIndices(int submesh) => GetTriangles(submesh);
        public void GetIndices(List<int> indices, int submesh) => GetTriangles(indices, submesh);
        public uint GetIndexCount(int submesh) => (uint)m_SubMeshes[submesh].Length;
        public uint GetIndexStart(int submesh) => (uint)m_SubMeshes.Take(submesh).Sum(s => s.Length);
        public MeshTopology GetTopology(int submesh) => m_Topology[submesh];
        public void SetTriangles(int[] triangles, int submesh) => SetTriangles(triangles, submesh, true);
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            // An index past the end grows the sub-mesh list, unlike Unity, which reports an
            // out-of-bounds sub-mesh error and leaves the mesh unchanged.
            if (submesh >= subMeshCount) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = (int[])triangles.Clone();
            m_Topology[submesh] = MeshTopology.Triangles;
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles.ToArray(), submesh);
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds) => SetTriangles(triangles.ToArray(), submesh, calculateBounds);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetIndices(indices, topology, submesh, true);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            SetTriangles(indices, submesh, calculateBounds);
            m_Topology[submesh] = topology;
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored here.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0]; m_Colors = new Color[0];
            for (int i = 0; i < m_UVs.Length; i++) m_UVs[i] = null;
            m_BoneWeights = new BoneWeight[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Topology = new[] { MeshTopology.Triangles };
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = m_Vertices[tris[i]], b = m_Vertices[tris[i + 1]], c = m_Vertices[tris[i + 2]];
                    Vector3 f = Vector3.Cross(b - a, c - a);
                    n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        /// <summary>
        /// Every tangent is set to the fixed value (1, 0, 0, 1), unlike Unity, which derives
        /// tangents from the normals and the first UV set.
        /// </summary>
        public void RecalculateTangents() => m_Tangents = m_Vertices.Select(v => new Vector4(1f, 0f, 0f, 1f)).ToArray();
        public void Optimize() { }
        public void MarkDynamic() { }
        /// <summary>
        /// These do nothing here; in Unity, UploadMeshData(true) also frees the mesh's CPU-side
        /// copy so it is no longer readable.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        internal void CopyFrom(Mesh other)
        {
            m_Vertices = (Vector3[])other.m_Vertices.Clone();
            m_Normals = (Vector3[])other.m_Normals.Clone();
            m_Tangents = (Vector4[])other.m_Tangents.Clone();
            m_Colors = (Color[])other.m_Colors.Clone();
            for (int i = 0; i < m_UVs.Length; i++) m_UVs[i] = other.m_UVs[i]?.ToList();
            m_BoneWeights = (BoneWeight[])other.m_BoneWeights.Clone();
            m_Bindposes = (Matrix4x4[])other.m_Bindposes.Clone();
            m_SubMeshes = other.m_SubMeshes.Select(s => (int[])s.Clone()).ToList();
            m_Topology = (MeshTopology[])other.m_Topology.Clone();
            bounds = other.bounds;
        }
    }

    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        /// <summary>
        /// A new shader is made for any name, so this never gives null, unlike Unity, which returns
        /// null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
        internal static string NameOf(int id)
        {
            lock (s_Ids)
            {
                foreach (KeyValuePair<string, int> kv in s_Ids) if (kv.Value == id) return kv.Key;
            }
            return "#" + id;
        }
        public bool isSupported => true;
        public int maximumLOD { get; set; } = -1;
        public static int globalMaximumLOD { get; set; } = -1;
        /// <summary>
        /// Fixed at 2000 in this stub, while in Unity the queue comes from the shader's own tags.
        /// </summary>
        public int renderQueue => 2000;
        public int passCount => 1;
        public static void EnableKeyword(string keyword) { lock (s_Globals) s_Globals["kw:" + keyword] = true; }
        public static void DisableKeyword(string keyword) { lock (s_Globals) s_Globals.Remove("kw:" + keyword); }
        public static bool IsKeywordEnabled(string keyword) { lock (s_Globals) return s_Globals.ContainsKey("kw:" + keyword); }
        static void SetGlobal(string name, object v) { lock (s_Globals) s_Globals[name] = v; }
        static T GetGlobal<T>(string name) { lock (s_Globals) return s_Globals.TryGetValue(name, out object v) && v is T t ? t : default; }
        public static void SetGlobalFloat(string name, float value) => SetGlobal(name, value);
        public static void SetGlobalFloat(int nameID, float value) => SetGlobal(NameOf(nameID), value);
        public static void SetGlobalInt(string name, int value) => SetGlobal(name, (float)value);
        public static void SetGlobalInt(int nameID, int value) => SetGlobal(NameOf(nameID), (float)value);
        public static void SetGlobalColor(string name, Color value) => SetGlobal(name, value);
        public static void SetGlobalColor(int nameID, Color value) => SetGlobal(NameOf(nameID), value);
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobal(name, value);
        public static void SetGlobalVector(int nameID, Vector4 value) => SetGlobal(NameOf(nameID), value);
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => SetGlobal(name, value);
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) => SetGlobal(NameOf(nameID), value);
        public static void SetGlobalTexture(string name, Texture value) => SetGlobal(name, value);
        public static void SetGlobalTexture(int nameID, Texture value) => SetGlobal(NameOf(nameID), value);
        public static float GetGlobalFloat(string name) => GetGlobal<float>(name);
        public static float GetGlobalFloat(int nameID) => GetGlobal<float>(NameOf(nameID));
        public static Color GetGlobalColor(string name) => GetGlobal<Color>(name);
        public static Vector4 GetGlobalVector(string name) => GetGlobal<Vector4>(name);
        public static Texture GetGlobalTexture(string name) => GetGlobal<Texture>(name);
        /// <summary>
        /// These report no properties in this stub, unlike Unity, which lists the properties the
        /// shader declares.
        /// </summary>
        public int FindPropertyIndex(string propertyName) => -1;
        public int GetPropertyCount() => 0;
    }

    /// <summary>A material keeps its shader, keywords, render queue and properties by name.</summary>
    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        int m_RenderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
            foreach (string k in source.m_Keywords) m_Keywords.Add(k);
            m_RenderQueue = source.m_RenderQueue;
        }
        internal Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); } set { m_RenderQueue = value; } }
        public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords.Clear(); foreach (string k in value ?? new string[0]) m_Keywords.Add(k); } }
        public bool enableInstancing { get; set; }
        public bool doubleSidedGI { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public int passCount => 1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T fallback) => m_Properties.TryGetValue(name, out object v) && v is T t ? t : fallback;
        /// <summary>
        /// Only values set on this material count here, unlike Unity, where HasProperty checks the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) => m_Properties.ContainsKey(name);
        public bool HasProperty(int nameID) => HasProperty(Shader.NameOf(nameID));
        public bool HasFloat(string name) => m_Properties.TryGetValue(name, out object v) && v is float;
        public bool HasColor(string name) => m_Properties.TryGetValue(name, out object v) && v is Color;
        public bool HasTexture(string name) => m_Properties.TryGetValue(name, out object v) && (v is Texture || v == null);
        public bool HasVector(string name) => m_Properties.TryGetValue(name, out object v) && v is Vector4;
        public bool HasInt(string name) => HasFloat(name);

        public void SetFloat(string name, float value) => m_Properties[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public void SetInteger(string name, int value) => SetFloat(name, value);
        public void SetInteger(int nameID, int value) => SetFloat(nameID, value);
        public void SetColor(string name, Color value) => m_Properties[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
        public void SetVector(string name, Vector4 value) => m_Properties[name] = value;
        public void SetVector(int nameID, Vector4 value) => SetVector(Shader.NameOf(nameID), value);
        public void SetMatrix(string name, Matrix4x4 value) => m_Properties[name] = value;
        public void SetMatrix(int nameID, Matrix4x4 value) => SetMatrix(Shader.NameOf(nameID), value);
        public void SetTexture(string name, Texture value) => m_Properties[name] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(Shader.NameOf(nameID), value);
        public void SetTextureOffset(string name, Vector2 value) => m_Properties[name + "_ST.offset"] = value;
        public void SetTextureScale(string name, Vector2 value) => m_Properties[name + "_ST.scale"] = value;
        public void SetFloatArray(string name, float[] values) => m_Properties[name] = values;
        public void SetFloatArray(int nameID, float[] values) => SetFloatArray(Shader.NameOf(nameID), values);
        public void SetVectorArray(string name, Vector4[] values) => m_Properties[name] = values;
        public void SetVectorArray(int nameID, Vector4[] values) => SetVectorArray(Shader.NameOf(nameID), values);
        public void SetColorArray(string name, Color[] values) => m_Properties[name] = values;
        public void SetMatrixArray(string name, Matrix4x4[] values) => m_Properties[name] = values;
        public void SetBuffer(string name, object value) => m_Properties[name] = value;

        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);
        public int GetInteger(string name) => (int)GetFloat(name);
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int nameID) => GetColor(Shader.NameOf(nameID));
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public Vector4 GetVector(int nameID) => GetVector(Shader.NameOf(nameID));
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(Shader.NameOf(nameID));
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public string[] GetTexturePropertyNames() => m_Properties.Where(kv => kv.Value is Texture).Select(kv => kv.Key).ToArray();
        public void GetTexturePropertyNames(List<string> outNames) { outNames.Clear(); outNames.AddRange(GetTexturePropertyNames()); }
        public int[] GetTexturePropertyNameIDs() => GetTexturePropertyNames().Select(Shader.PropertyToID).ToArray();

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        public void SetKeyword(string keyword, bool value) { if (value) m_Keywords.Add(keyword); else m_Keywords.Remove(keyword); }
        public void SetOverrideTag(string tag, string val) => m_Properties["tag:" + tag] = val;
        public string GetTag(string tag, bool searchFallbacks) => GetTag(tag, searchFallbacks, "");
        /// <summary>
        /// searchFallbacks is ignored and only tags set through SetOverrideTag are found, unlike
        /// Unity, which also reads the shader's own tags.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) => Get("tag:" + tag, defaultValue);
        public void SetShaderPassEnabled(string passName, bool enabled) => m_Properties["pass:" + passName] = enabled;
        public bool GetShaderPassEnabled(string passName) => Get("pass:" + passName, true);
        public void SetPass(int pass) { }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> kv in mat.m_Properties) m_Properties[kv.Key] = kv.Value;
        }
        /// <summary>
        /// SetPass and Lerp do nothing in this stub, unlike Unity, where Lerp blends the colours
        /// and floats of the two materials into this one.
        /// </summary>
        public void Lerp(Material start, Material end, float t) { }
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags
    {
        None = 0,
        RealtimeEmissive = 1,
        BakedEmissive = 2,
        EmissiveIsBlack = 4,
        AnyEmissive = 3
    }

    public sealed partial class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public bool isEmpty => m_Values.Count == 0;
        public void Clear() => m_Values.Clear();
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            if (other == null) return;
            foreach (KeyValuePair<string, object> kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public void SetFloat(int nameID, float value) => m_Values[Shader.NameOf(nameID)] = value;
        public void SetInt(string name, int value) => m_Values[name] = (float)value;
        public void SetInt(int nameID, int value) => m_Values[Shader.NameOf(nameID)] = (float)value;
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public void SetColor(int nameID, Color value) => m_Values[Shader.NameOf(nameID)] = value;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public void SetVector(int nameID, Vector4 value) => m_Values[Shader.NameOf(nameID)] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_Values[name] = value;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public void SetTexture(int nameID, Texture value) => m_Values[Shader.NameOf(nameID)] = value;
        public void SetFloatArray(string name, float[] values) => m_Values[name] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_Values[name] = values;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
        public Color GetColor(string name) => m_Values.TryGetValue(name, out object v) && v is Color c ? c : Color.clear;
        public Vector4 GetVector(string name) => m_Values.TryGetValue(name, out object v) && v is Vector4 c ? c : Vector4.zero;
        public Texture GetTexture(string name) => m_Values.TryGetValue(name, out object v) ? v as Texture : null;
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7,
        ARGB2101010 = 8, DefaultHDR = 9, ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14,
        RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20, RGB111110Float = 22, RG32 = 23,
        RGBAUShort = 24, RG16 = 25, BGRA10101010_XR = 26, BGR101010_XR = 27, R16 = 28
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        /// <summary>
        /// The readWrite argument is ignored, so sRGB stays fixed at true, unlike Unity, where the
        /// colour conversion follows the requested mode.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }
        public RenderTexture(RenderTextureDescriptor desc) : this(desc.width, desc.height, desc.depthBufferBits, desc.colorFormat) { descriptor = desc; }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        public bool sRGB => true;
        public bool useDynamicScale { get; set; }
        /// <summary>
        /// Only the descriptor constructor sets this, so for textures made any other way it stays
        /// default and does not match width, height or format, unlike Unity, whose descriptor
        /// always describes the texture.
        /// </summary>
        public RenderTextureDescriptor descriptor { get; set; }
        bool m_Created;
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public bool IsCreated() => m_Created;
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
        /// <summary>
        /// Every call makes a new texture and ReleaseTemporary does nothing, unlike Unity, which
        /// reuses textures from a pool of released temporaries.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer, format, readWrite);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) => new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing };
        public static RenderTexture GetTemporary(RenderTextureDescriptor desc) => new RenderTexture(desc);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public partial struct RenderTextureDescriptor
    {
        public RenderTextureDescriptor(int width, int height) : this(width, height, RenderTextureFormat.Default, 0) { }
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat) : this(width, height, colorFormat, 0) { }
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits)
        {
            this = default;
            this.width = width;
            this.height = height;
            this.colorFormat = colorFormat;
            this.depthBufferBits = depthBufferBits;
            msaaSamples = 1;
            volumeDepth = 1;
        }
        public int width { get; set; }
        public int height { get; set; }
        public int msaaSamples { get; set; }
        public int volumeDepth { get; set; }
        public int mipCount { get; set; }
        public RenderTextureFormat colorFormat { get; set; }
        public int depthBufferBits { get; set; }
        public bool sRGB { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool enableRandomWrite { get; set; }
        public bool bindMS { get; set; }
        public bool useDynamicScale { get; set; }
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public enum SpritePackingMode
    {
        Tight = 0,
        Rectangle = 1
    }

    public sealed partial class Sprite : Object
    {
        Rect m_Rect;
        Vector2 m_Pivot;
        Vector4 m_Border;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border, false);
        /// <summary>
        /// extrude, meshType and generateFallbackPhysicsShape are ignored, and the sprite is always
        /// a single four-vertex quad with no physics shape, unlike Unity, which can build a tight
        /// mesh and a fallback outline from the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            if (texture == null) return null;
            return new Sprite
            {
                texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                m_Border = border,
                name = texture.name
            };
        }

        public Texture2D texture { get; private set; }
        public Texture2D associatedAlphaSplitTexture => null;
        public Rect rect => texture == null && m_Rect.width == 0f ? new Rect(0f, 0f, 0f, 0f) : m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot => m_Pivot;
        public Vector4 border => m_Border;
        public float pixelsPerUnit { get; private set; } = 100f;
        public float spriteAtlasTextureScale => 1f;
        public bool packed => false;
        public SpritePackingMode packingMode => SpritePackingMode.Rectangle;
        public Bounds bounds => new Bounds(new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / pixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / pixelsPerUnit, 0f), new Vector3(m_Rect.width / pixelsPerUnit, m_Rect.height / pixelsPerUnit, 0f));
        /// <summary>
        /// Positions here are in pixels from the rectangle's lower-left corner, unlike Unity, whose
        /// sprite vertices are in local units relative to the pivot.
        /// </summary>
        public Vector2[] vertices => new[] { Vector2.zero, new Vector2(m_Rect.width, 0f), new Vector2(0f, m_Rect.height), new Vector2(m_Rect.width, m_Rect.height) };
        public ushort[] triangles => new ushort[] { 0, 2, 1, 2, 3, 1 };
        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1f, h = texture != null && texture.height > 0 ? texture.height : 1f;
                return new[] { new Vector2(m_Rect.xMin / w, m_Rect.yMin / h), new Vector2(m_Rect.xMax / w, m_Rect.yMin / h), new Vector2(m_Rect.xMin / w, m_Rect.yMax / h), new Vector2(m_Rect.xMax / w, m_Rect.yMax / h) };
            }
        }
        public int GetPhysicsShapeCount() => 0;
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }

    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }


    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        UseProxyVolume = 2,
        CustomProvided = 4
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }

    public enum IndexFormat
    {
        UInt16 = 0,
        UInt32 = 1
    }
}

/*
 * Turns selected elements of a Unity game's menu panels into blurred, tinted glass and puts every
 * change back when the effect is switched off. Awake loads the saved settings, and Start looks up
 * the two shaders and hooks MaintainTargets to Canvas.preWillRenderCanvases and Queue to URP's
 * beginCameraRendering. Each frame before canvases render, MaintainTargets lists the open panels
 * and rescans them by the Rules tables when their signature changes or a timer runs out. It then
 * forces the captured look back onto tracked graphics and picks the camera that should blur. Queue
 * then enqueues the blur pass for that camera or republishes the last kept blur texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace EvleNo;

/// <summary>
/// One instance is expected: Awake stores itself in the static instance, which the static setters,
/// Supported, Tune and Describe all read, so a second component would take over that field.
/// </summary>
sealed class GlassUI : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the on/off switch, stored as 1 or 0 by SetEnabled and read with a
    /// default of 1 in Awake.
    /// </summary>
    const string PrefKey = "valmetix_glass_ui";

    // Heights of the top and bottom bar masks, in canvas units.
    const float TopBarUnits = 107f;
    const float BottomBarUnits = 112f;

    /// <summary>
    /// Seconds between routine rescans when no panel has changed.
    /// </summary>
    const float ScanInterval = 0.25f;
    /// <summary>
    /// After the panel signature changes, MaintainTargets rescans on every frame for this many
    /// seconds, so elements that appear while a panel animates in are caught without waiting for
    /// the timer.
    /// </summary>
    const float BurstSeconds = 0.6f;

    // tint.a is the darkening, saturation/brightness the material tuning, rim alpha the highlight.
    // 5 is RainbowTheme, tinted per frame; 6 is CustomTheme, the user's own color and strength.
    internal const int RainbowTheme = 5;
    internal const int CustomTheme = 6;

    /// <summary>
    /// Bare name of the panel that gets a mirrored backdrop, and the child path inside it whose
    /// Graphic is mirrored.
    /// </summary>
    const string BackdropPanel = "Panel_Profile2";
    const string BackdropSource = "EvtelixPanel/ImgBg";

    // The mirrored backdrop sits on a layer no world camera renders.
    internal const int BackdropLayer = 3;

    /// <summary>
    /// Set by RefreshBackdrop when some mirror is visible; Queue uses it to decide between a fresh
    /// blur and a kept one.
    /// </summary>
    internal static bool BackdropActive;
    static GlassUI instance;
    /// <summary>
    /// True when Queue last chose to reuse the kept blur because there was no backdrop and no
    /// camera drawing below.
    /// </summary>
    internal static bool Frozen;

    /// <summary>
    /// Stays null when the shaders are missing or unsupported, and MaintainTargets and Supported
    /// both treat that as "glass off for this run".
    /// </summary>
    Shader uiShader;
    GlassBlurPass pass;
    Sprite topMask;
    Sprite bottomMask;
    /// <summary>
    /// Reflection handles to the menu's manager singleton and its private panel list, looked up
    /// once by ResolvePanels; reflected records that the lookup was tried so a failed search is not
    /// repeated.
    /// </summary>
    PropertyInfo uiManagerProperty;
    FieldInfo panelsField;
    bool reflected;
    /// <summary>
    /// Unscaled-time marks: nextScan is when the next routine scan is due, burstUntil ends the
    /// per-frame scanning that follows a signature change.
    /// </summary>
    float nextScan;
    float burstUntil;
    int lastSignature;
    /// <summary>
    /// Written by RefreshBackdrop every frame and read by Queue: blur is queued only while active
    /// is true and only for activeCamera.
    /// </summary>
    bool active;
    Camera activeCamera;
    /// <summary>
    /// Count of passes enqueued since start, shown by Describe.
    /// </summary>
    int queued;

    /// <summary>
    /// True once Start has found working shaders on the live instance.
    /// </summary>
    internal static bool Supported => instance != null && instance.uiShader != null;
    internal static int Theme { get; private set; }

    /// <summary>
    /// Shared glass materials keyed by "look:RRGGBB", so graphics with the same look and fallback
    /// colour use one material that RepaintMaterials can retune in place.
    /// </summary>
    readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

    // Tracked graphics and their original state, given back by Restore.
    readonly Dictionary<Graphic, Saved> glass = new Dictionary<Graphic, Saved>();
    /// <summary>
    /// Graphics repainted from ink to white, with their colour before the change; filled by
    /// InkColors and undone by Restore.
    /// </summary>
    readonly Dictionary<Graphic, Color> inked = new Dictionary<Graphic, Color>();
    /// <summary>
    /// Behaviours disabled by HideRules, with the enabled state they had the first time they were
    /// seen.
    /// </summary>
    readonly Dictionary<Behaviour, bool> hidden = new Dictionary<Behaviour, bool>();
    /// <summary>
    /// Reused scratch lists, cleared before each use, so scans avoid allocating a new list each
    /// time.
    /// </summary>
    readonly List<Transform> transforms = new List<Transform>();
    readonly List<Graphic> graphics = new List<Graphic>();
    readonly List<Graphic> stale = new List<Graphic>();
    readonly List<Component> panels = new List<Component>();

    // Mirrors of the menu's own images, each a child of its source.
    readonly Dictionary<Transform, RawImage> backdrops = new Dictionary<Transform, RawImage>();
    readonly Dictionary<Transform, Image> sheets = new Dictionary<Transform, Image>();
    /// <summary>
    /// Original wrap mode of each texture whose mode Backdrop changed.
    /// </summary>
    readonly Dictionary<Texture, TextureWrapMode> wraps = new Dictionary<Texture, TextureWrapMode>();
    /// <summary>
    /// Scratch buffer for RectTransform.GetWorldCorners, which fills four entries with index 0
    /// bottom-left and index 2 top-right.
    /// </summary>
    readonly Vector3[] corners = new Vector3[4];

    /// <summary>
    /// Bare names of every panel that has at least one rule, filled in Start; Signature uses it to
    /// decide which panels count.
    /// </summary>
    readonly HashSet<string> glassPanels = new HashSet<string>();
    /// <summary>
    /// Caches keyed by panel instance ID, so each panel's glass membership and Canvas are looked up
    /// only the first time Signature sees it.
    /// </summary>
    readonly Dictionary<int, bool> panelIsGlass = new Dictionary<int, bool>();
    readonly Dictionary<int, Canvas> panelCanvases = new Dictionary<int, Canvas>();
    string cameraName = "none";

    /// <summary>
    /// Indexed by Theme, which is clamped to this array's range and then used to index Presets, so
    /// both arrays must keep the same length and order.
    /// </summary>
    internal static readonly string[] ThemeNames = { "Clear", "Frosted", "Dark", "Purple", "Orange", "Rainbow", "Custom" };

    /// <summary>
    /// One preset per theme, in ThemeNames order; ApplyTheme copies Strength into the tint's alpha
    /// and Saturation and Brightness into the tuning vector.
    /// </summary>
    static readonly Preset[] Presets =
    {
        new Preset { Tint = new Color(0f, 0f, 0f), Strength = 0.18f, Rim = new Color(1, 1, 1, 0.22f), Saturation = 1.35f, Brightness = 0.95f },
        new Preset { Tint = new Color(0f, 0f, 0f), Strength = 0.40f, Rim = new Color(1, 1, 1, 0.14f), Saturation = 1.15f, Brightness = 1.0f },
        new Preset { Tint = new Color32(11, 6, 20, 255), Strength = 0.62f, Rim = new Color(1, 1, 1, 0.00f), Saturation = 1.1f, Brightness = 1.0f },
        new Preset { Tint = new Color32(52, 23, 77, 255), Strength = 0.55f, Rim = new Color32(180, 140, 255, 89), Saturation = 1.2f, Brightness = 1.0f },
        new Preset { Tint = new Color32(0, 0, 0, 255), Strength = 0.50f, Rim = new Color32(217, 119, 87, 242), Saturation = 1.1f, Brightness = 1.0f },
        new Preset { Tint = new Color(0f, 0f, 0f), Strength = 0.35f, Rim = new Color(1, 1, 1, 0.20f), Saturation = 1.2f, Brightness = 1.0f },
        new Preset { Tint = new Color(0f, 0f, 0f), Strength = 0.30f, Rim = new Color(1, 1, 1, 0.22f), Saturation = 1.2f, Brightness = 1.0f },
    };

    /// <summary>
    /// Faint white colour given to Veil graphics in place of a glass material.
    /// </summary>
    static readonly Color VeilColor = new Color(1, 1, 1, 0.1f);

    // Per-element handling, matched in order within each panel.
    static readonly Rule[] Rules =
    {
        new Rule { Panel = "Panel_ClanInvite2", Path = "400Menu", Look = Look.TopBar },
        new Rule { Panel = "Panel_ChatNew2", Named = "ImgBackground", Look = Look.Shape, DarkOnly = true },
        new Rule { Panel = "Panel_ChatNew2", Path = "ContentRoot/DecorBackground", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Background/SecondaryDecorLeft/Image", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Background/SecondaryDecorRight/Image", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Makers/..._winterevent/eventtimes", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Makers/secondaryweekdaytimes1", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Makers/..._winterevent/homerelicwindow", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Makers/..._winterevent/homerelicwindow_1", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Path = "Makers/..._winterevent/relicsetbg", Look = Look.Shape },
        new Rule { Panel = "Panel_Adventure1", Named = "DayNight", Parent = "Animation_Slide_Lobby_Control_and_chat", Look = Look.Fill },
        new Rule { Panel = "Panel_mastery_battle", Path = "Panel_Main/EnemyAvatarFrame", Look = Look.Shape },
        new Rule { Panel = "Panel_mastery_battle", Path = "Panel_Main/PlayerAvatarFrame", Look = Look.Shape },
        new Rule { Panel = "Panel_mastery_battle", Path = "Panel_Main/PlayerAvatarFrame_AIButtle", Look = Look.BottomBar },
        new Rule { Panel = "Panel_mastery_battle_2player_online(Clone)", Path = "Panel_Main/PlayerAvatarFrame_AIButtle", Look = Look.BottomBar },
        new Rule { Panel = "PostClanWinPanel", Named = "SideBackgroundSquare", Look = Look.Shape },
        new Rule { Panel = "Panel_Downloading", Path = "ImageBackground", Look = Look.BottomBar },
        new Rule { Panel = BackdropPanel, Path = "Background/Background_pattern", Look = Look.Shape },
        new Rule { Panel = BackdropPanel, Path = "Background/Material", Look = Look.Shape },
        new Rule { Panel = BackdropPanel, Path = "Background/QuestBackgroundWithout_Pattern", Look = Look.Shape },
        new Rule { Panel = "Panel_ftue", Path = "Panel/ContentSnake/Tips/Tip", Look = Look.Sheet },
        new Rule { Panel = "Panel_ftue", Path = "Panel/ContentSnake/Tips/FingerStroke", Look = Look.Hide },
        new Rule { Panel = "Panel_ftue", Path = "Panel/ContentSnake/Tips/iris", Look = Look.Hide },
        new Rule { Panel = "Panel_ftue", Named = "SpellsBackground_GameOver", Look = Look.Veil },
        new Rule { Panel = "Panel_ftue", Named = "NextTipsBackground", Look = Look.Shape },
        new Rule { Panel = "Panel_ftue", Named = "background_move", Look = Look.Hide },
    };

    /// <summary>
    /// Pairs of bare panel name and child path whose Graphic is disabled rather than glassed.
    /// </summary>
    static readonly string[][] HideRules =
    {
        new[] { "Panel_ClanInvite2", "pinkPointPanel" },
    };

    // Near-ink strokes under these elements are repainted white so they stay legible over the glass.
    static readonly string[][] InkRules =
    {
        new[] { "Panel_mastery_battle", "Panel_Main/Animation_panelsMove/AnimationPanels/Canvas_left_panel/Background_tournament", null },
        new[] { "PostClanWinPanel", null, "SideBackgroundSquare" },
    };

    static readonly Color Ink = new Color32(19, 1, 38, 255); // #130126

    /// <summary>
    /// Shader property IDs resolved once; the first two are global values shared by every glass
    /// material, the rest are set per material by Configure.
    /// </summary>
    static readonly int ValidId = Shader.PropertyToID("_ValmetixGlassValid");
    static readonly int GlassTexId = Shader.PropertyToID("_ValmetixGlassTex");
    /// <summary>
    /// Reused by HasCameraBelow and grown on demand; the entries are nulled after each read.
    /// </summary>
    static Camera[] cameraList = new Camera[8];
    static readonly int TintId = Shader.PropertyToID("_GlassTint");
    static readonly int ParamsId = Shader.PropertyToID("_GlassParams");
    static readonly int RimId = Shader.PropertyToID("_GlassRim");
    static readonly int FallbackId = Shader.PropertyToID("_FallbackColor");
    static readonly int ShapeId = Shader.PropertyToID("_Shape");

    /// <summary>
    /// Persisted master switch; turning it off makes the next MaintainTargets call Restore.
    /// </summary>
    internal static bool Enabled { get; private set; } = true;
    internal static int MinWidth = 300;
    internal static float Spread = 1f;

    /// <summary>
    /// Live material parameters, rebuilt from the current preset by ApplyTheme and changed one at a
    /// time by Tune; tuning holds saturation, brightness, sharpness and gloss in x, y, z and w.
    /// </summary>
    static Color tintColor = new Color(0f, 0f, 0f, 0.18f);
    static Vector4 tuning = new Vector4(1.35f, 0.95f, 0.1f, 0.025f);
    static Color rimColor = new Color(1, 1, 1, 0.22f);

    // The user's own color for custom theme 6 and its fill strength.
    internal static Color CustomColor { get; private set; } = new Color32(106, 44, 158, 255);
    internal static float CustomStrength { get; private set; } = 0.3f;

    /// <summary>
    /// Rule applied to generated backplates, so a Sheet target gets a Fill-look glass plate behind
    /// it.
    /// </summary>
    static readonly Rule SheetGlass = new Rule { Look = Look.Fill };

    /// <summary>
    /// Loads the saved switch, theme and custom colour before anything is drawn; a stored colour
    /// that fails to parse leaves the default CustomColor in place.
    /// </summary>
    void Awake()
    {
        instance = this;
        Enabled = PlayerPrefs.GetInt(PrefKey, 1) == 1;
        // Clamping keeps an out-of-range stored theme from indexing past Presets, so 9 becomes 6
        // and -1 becomes 0.
        Theme = Mathf.Clamp(PlayerPrefs.GetInt("valmetix_glass_theme", 0), 0, ThemeNames.Length - 1);

        Color c;
        // The colour is stored as six hex digits without a leading hash, so one is prepended
        // before parsing; the alpha is then forced to 1.
        if (ColorUtility.TryParseHtmlString("#" + PlayerPrefs.GetString("valmetix_glass_color", "6A2C9E"), out c))
            CustomColor = new Color(c.r, c.g, c.b, 1f);
        CustomStrength = Mathf.Clamp01(PlayerPrefs.GetFloat("valmetix_glass_strength", 0.3f));
        ApplyTheme();
    }

    /// <summary>
    /// Rebuilds tintColor, tuning and rimColor from the current theme; materials only see the
    /// result after RepaintMaterials or MaintainTargets pushes it to them.
    /// </summary>
    static void ApplyTheme()
    {
        Preset t = Presets[Theme];

        // Rainbow overrides the preset's tint; it moves per frame so MaintainTargets recolors the materials.
        Color tint = Theme == CustomTheme ? CustomColor : Theme == RainbowTheme ? RainbowTint() : t.Tint;
        // Custom uses the user's strength as the tint alpha; every other theme uses its preset's
        // Strength.
        float strength = Theme == CustomTheme ? CustomStrength : t.Strength;
        tintColor = new Color(tint.r, tint.g, tint.b, strength);
        // Sharpness and gloss are reset to fixed values here, so values set through Tune are lost
        // on the next theme change.
        tuning = new Vector4(t.Saturation, t.Brightness, 0.1f, 0.025f);
        rimColor = t.Rim;
    }

    /// <summary>
    /// The hue completes one full cycle every 24 seconds of unscaled time, at saturation 0.75 and
    /// value 0.6; at 6 seconds the hue is 0.25.
    /// </summary>
    static Color RainbowTint() => Color.HSVToRGB(Mathf.Repeat(Time.unscaledTime / 24f, 1f), 0.75f, 0.6f);

    /// <summary>
    /// Clamps, persists and applies the theme, then retunes every existing material so open glass
    /// changes at once.
    /// </summary>
    internal static void SetTheme(int theme)
    {
        Theme = Mathf.Clamp(theme, 0, ThemeNames.Length - 1);
        PlayerPrefs.SetInt("valmetix_glass_theme", Theme);
        ApplyTheme();
        RepaintMaterials();
    }

    /// <summary>
    /// The custom colour is stored opaque and the strength clamped to 0..1, so 1.4 is saved as 1;
    /// the method ends by switching to the custom theme.
    /// </summary>
    internal static void SetCustom(Color color, float strength)
    {
        CustomColor = new Color(color.r, color.g, color.b, 1f);
        CustomStrength = Mathf.Clamp01(strength);
        PlayerPrefs.SetString("valmetix_glass_color", ColorUtility.ToHtmlStringRGB(CustomColor));
        PlayerPrefs.SetFloat("valmetix_glass_strength", CustomStrength);
        SetTheme(CustomTheme);
    }

    /// <summary>
    /// Reconfigures each cached material from its own key: the part before the colon is the Look
    /// number and the part after is the fallback colour in hex.
    /// </summary>
    static void RepaintMaterials()
    {
        if (instance == null)
            return;

        foreach (KeyValuePair<string, Material> kv in instance.materials)
        {
            if (kv.Value == null)
                continue;

            // A key such as "3:" followed by six hex digits splits into the look number 3 (Fill)
            // and the colour digits, which get the hash back before parsing.
            string[] key = kv.Key.Split(':');
            ColorUtility.TryParseHtmlString("#" + key[1], out Color fallback);
            Configure(kv.Value, (Look)int.Parse(key[0]), fallback);
        }
    }

    /// <summary>
    /// Without both shaders, and support for them on this device, the method returns before
    /// subscribing, so MaintainTargets and Queue never run and the menu is left untouched.
    /// </summary>
    void Start()
    {
        Shader ui = Shader.Find("Evtelix/UAV Glass UI");
        Shader blur = Shader.Find("Evtelix/UAV Universal Blur");
        if (ui == null || blur == null || !ui.isSupported || !blur.isSupported)
        {
            Debug.Log("EvtelixUI: shader unavailable here");
            return;
        }

        uiShader = ui;
        // The blur material is created here and handed to the pass; hideFlags keep it out of the
        // scene and stop it being saved.
        pass = new GlassBlurPass(new Material(blur) { hideFlags = HideFlags.HideAndDontSave });

        // Builds the two bar mask sprites, the bottom one mirrored vertically.
        topMask = MakeMask("EvtelixMask_Top", TopBarUnits, false);
        bottomMask = MakeMask("EvtelixMask_Bottom", BottomBarUnits, true);
        // Rules repeat panel names, and the set keeps one entry per name.
        foreach (Rule r in Rules)
            glassPanels.Add(r.Panel);

        // MaintainTargets runs before canvases are rebuilt for rendering, and Queue runs as each
        // camera begins; OnDestroy removes both handlers so the static events keep no reference to
        // a destroyed component.
        RenderPipelineManager.beginCameraRendering += Queue;
        Canvas.preWillRenderCanvases += MaintainTargets;
        Debug.Log("EvtelixUI: glass engine on");
    }

    void OnDestroy()
    {
        RenderPipelineManager.beginCameraRendering -= Queue;
        Canvas.preWillRenderCanvases -= MaintainTargets;
    }

    /// <summary>
    /// Builds a 4 by 256 linear texture: red holds the squared vertical position and green a band
    /// that is fully set only at the bar end.
    /// </summary>
    static Sprite MakeMask(string name, float height, bool flip)
    {
        var tex = new Texture2D(4, 256, TextureFormat.RGBA32, false, true)
        {
            name = name,
            wrapMode = TextureWrapMode.Clamp,
            filterMode = FilterMode.Bilinear,
            hideFlags = HideFlags.HideAndDontSave,
        };

        // For the top bar, height 107 gives a scale of about 2.39.
        float scale = 256f / height;
        var row = new Color32[1024];
        for (int y = 0; y < 256; y++)
        {
            float v = (y + 0.5f) / 256f;
            float c = v * v;
            // With that scale, rows 0 and 1 get alpha 1, row 2 gets about 0.39 (byte 100) and
            // higher rows 0; flip measures from row 255 instead, so the bottom mask has the band
            // at rows 255 to 253.
            float a = Mathf.Clamp01(scale - (flip ? 255 - y : y));

            // Row 128 has v of about 0.502, so c is about 0.252 and the red byte is 64.
            Color32 px = new Color32((byte)Mathf.RoundToInt(c * 255f), (byte)Mathf.RoundToInt(a * 255f), 0, 255);
            for (int x = 0; x < 4; x++)
                row[y * 4 + x] = px;
        }

        tex.SetPixels32(row);
        tex.Apply(false, true);

        // Sprite over the whole texture with a centred pivot and a full-rect mesh, so Image
        // stretches it over the graphic's rectangle.
        var mask = Sprite.Create(tex, new Rect(0, 0, 4, 256), new Vector2(0.5f, 0.5f), 100f,
            0, SpriteMeshType.FullRect);
        mask.name = name;
        mask.hideFlags = HideFlags.HideAndDontSave;
        return mask;
    }

    /// <summary>
    /// Returns the cached material for this look and fallback colour, or creates and configures
    /// one; an entry whose material has been destroyed is replaced.
    /// </summary>
    Material MaterialFor(Look look, Color fallback)
    {
        // The colour part uses only RGB, so two fallbacks that differ only in alpha share a
        // material.
        string key = $"{(int)look}:{ColorUtility.ToHtmlStringRGB(fallback)}";
        if (materials.TryGetValue(key, out Material m) && m != null)
            return m;

        m = new Material(uiShader) { name = "EvtelixUIGlass_" + key, hideFlags = HideFlags.HideAndDontSave };
        Configure(m, look, fallback);
        materials[key] = m;
        return m;
    }

    /// <summary>
    /// Writes the current tint, tuning and rim onto one material; the same call serves new
    /// materials and RepaintMaterials.
    /// </summary>
    static void Configure(Material material, Look look, Color fallback)
    {
        // Only the bar looks get the sharpness term and a visible rim; other looks get sharpness 0
        // and a fully transparent rim.
        bool shaped = look == Look.TopBar || look == Look.BottomBar;
        material.SetColor(TintId, tintColor);
        material.SetVector(ParamsId, new Vector4(tuning.x, tuning.y, shaped ? tuning.z : 0f, tuning.w));
        material.SetColor(RimId, shaped ? rimColor : new Color(1, 1, 1, 0f));
        material.SetColor(FallbackId, new Color(fallback.r, fallback.g, fallback.b, 1));
        // _Shape is 0 for Fill and 1 for every other look.
        material.SetFloat(ShapeId, look == Look.Fill ? 0f : 1f);
    }

    /// <summary>
    /// Clears the global valid flag once per frame after updates; within this class only Queue
    /// raises it again, when it republishes a kept blur.
    /// </summary>
    void LateUpdate()
    {
        Shader.SetGlobalFloat(ValidId, 0f);
    }

    /// <summary>
    /// Per-frame driver, run before canvases render; any exception is logged so a broken frame does
    /// not stop later frames.
    /// </summary>
    void MaintainTargets()
    {
        if (uiShader == null)
            return;

        try
        {
            // Off: give back every change so the menu renders untouched.
            if (!Enabled)
            {
                // Restore is skipped when nothing is tracked, so frames with glass switched off
                // cost almost nothing.
                if (glass.Count > 0 || inked.Count > 0 || hidden.Count > 0 || backdrops.Count > 0)
                    Restore();
                active = false;
                return;
            }

            // Unscaled time keeps scanning and the rainbow running while the game's time scale is
            // 0.
            float now = Time.unscaledTime;
            ResolvePanels();

            int signature = Signature();
            if (signature != lastSignature)
            {
                lastSignature = signature;
                burstUntil = now + BurstSeconds; // settle scans while a panel animates in
            }

            // A panel opening at t = 10 keeps scanning every frame until 10.6; after that scans
            // come every 0.25 s.
            if (now < burstUntil || now >= nextScan)
            {
                nextScan = now + ScanInterval;
                Scan();
            }

            ReassertStaleColor();
            RefreshBackdrop();
            // Rainbow colours move every frame, so the tint is pushed into each material here
            // rather than through RepaintMaterials.
            if (Theme == RainbowTheme && active)
            {
                Color drift = RainbowTint();
                tintColor = new Color(drift.r, drift.g, drift.b, tintColor.a);
                foreach (Material m in materials.Values)
                    if (m != null)
                        m.SetColor(TintId, tintColor);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    // Changes whenever a glass panel opens, closes or changes its hierarchy.
    int Signature()
    {
        // Standard multiply-by-31 hash over each glass panel's ID, active state, canvas enabled
        // state and hierarchy size; overflow wraps in C#'s default unchecked context, which is
        // fine for spotting change.
        int signature = 17;
        foreach (Component panel in panels)
        {
            if (panel == null)
                continue;

            int id = panel.GetInstanceID();
            // Whether a panel counts, and its Canvas, are looked up only once per instance ID.
            if (!panelIsGlass.TryGetValue(id, out bool isGlass))
            {
                isGlass = glassPanels.Contains(BarePanelName(panel.name));
                panelIsGlass[id] = isGlass;
                panelCanvases[id] = panel.GetComponent<Canvas>();
            }

            if (!isGlass)
                continue;

            Canvas owner = panelCanvases[id];
            // A hierarchyCount change picks up children that are added or removed; a renamed or
            // moved child is not seen until the next timed scan.
            signature = signature * 31 + id;
            signature = signature * 31 + (panel.gameObject.activeInHierarchy ? 1 : 0);
            signature = signature * 31 + (owner != null && owner.enabled ? 1 : 0);
            signature = signature * 31 + panel.transform.hierarchyCount;
        }
        return signature;
    }

    // Runs every frame, so changes the menu makes between scans are put back at once.
    void ReassertStaleColor()
    {
        // Hide is checked before veil because hidden graphics are stored with both flags set.
        foreach (KeyValuePair<Graphic, Saved> pair in glass)
        {
            Graphic graphic = pair.Key;
            if (graphic == null)
                continue;

            Saved saved = pair.Value;
            if (saved.hide)
            {
                if (graphic.color.a != 0f)
                    graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0f);
            }
            else if (saved.veil)
            {
                if (graphic.color != VeilColor)
                    graphic.color = VeilColor;
            }
            else
            {
                if (graphic.material != saved.applied)
                    graphic.material = saved.applied;

                // The mask is only set for bar looks, and only an Image can take a sprite.
                if (saved.mask != null && pair.Key is Image image)
                {
                    if (image.sprite != saved.mask)
                        image.sprite = saved.mask;
                    if (image.type != Image.Type.Simple)
                        image.type = Image.Type.Simple;
                }

                // The glass shader gets its colour from the material, so the vertex colour is held
                // at white.
                if (graphic.color != Color.white)
                    graphic.color = Color.white;
            }
        }

        // Ink graphics are rewhitened here only while they still match the ink colour, with their
        // alpha kept.
        foreach (KeyValuePair<Graphic, Color> pair in inked)
        {
            Graphic graphic = pair.Key;
            if (graphic == null)
                continue;

            Color c = graphic.color;
            if (InkColor(c))
                graphic.color = new Color(1f, 1f, 1f, c.a);
        }
    }

    /// <summary>
    /// Drops destroyed entries first, then applies every rule that matches each active panel;
    /// repeat visits are cheap because ApplyGlass and InkColors keep the state they first captured.
    /// </summary>
    void Scan()
    {
        ReclaimDestroyed();
        PruneBackdrops();

        foreach (Component component in panels)
        {
            // Inactive panels are skipped, but their tracked graphics stay in the dictionaries
            // until Restore.
            if (component == null || !component.gameObject.activeInHierarchy)
                continue;

            string panelName = BarePanelName(component.name);
            Canvas owner = component.GetComponent<Canvas>();

            // Rules are matched by the bare panel name, so a rule naming "X(Clone)" matches an
            // object named "X(Clone)(Clone)".
            foreach (Rule rule in Rules)
            {
                if (rule.Panel != panelName)
                    continue;

                foreach (Transform found in Targets(component.transform, rule.Path, rule.Named, rule.Parent))
                {
                    // Sheet targets are not glassed themselves: a generated backplate behind them
                    // is.
                    if (rule.Look == Look.Sheet)
                    {
                        ApplyGlass(Sheet(found), SheetGlass, owner);
                    }
                    else
                    {
                        Graphic graphic = found.GetComponent<Graphic>();
                        if (graphic != null)
                            ApplyGlass(graphic, rule, owner);
                    }
                }
            }

            foreach (string[] hide in HideRules)
            {
                if (hide[0] != panelName)
                    continue;

                Transform found = component.transform.Find(hide[1]);
                Graphic graphic = found != null ? found.GetComponent<Graphic>() : null;
                if (graphic == null)
                    continue;

                // Only the first enabled state seen is saved, so Restore returns the element to
                // what it was before any hiding.
                if (!hidden.ContainsKey(graphic))
                    hidden[graphic] = graphic.enabled;

                graphic.enabled = false;
            }

            foreach (string[] ink in InkRules)
            {
                if (ink[0] != panelName)
                    continue;

                foreach (Transform found in Targets(component.transform, ink[1], ink[2], null))
                {
                    InkColors(found);
                }
            }

            // The backdrop panel is remirrored on every scan, so its position and texture follow
            // the source image.
            if (panelName == BackdropPanel)
            {
                Backdrop(component.transform);
            }
        }
    }

    /// <summary>
    /// Returns the backplate for this holder, creating a full-stretch child image on first use.
    /// </summary>
    Image Sheet(Transform holder)
    {
        if (sheets.TryGetValue(holder, out Image existing) && existing != null)
            return existing;

        var host = new GameObject("EvtelixBackplate", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
        var rect = (RectTransform)host.transform;
        rect.SetParent(holder, false);
        // As the first sibling, the plate draws beneath the holder's other children.
        rect.SetAsFirstSibling();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        var image = host.GetComponent<Image>();
        image.raycastTarget = false;
        image.color = new Color(0.125f, 0.12f, 0.13f, 1f);
        sheets[holder] = image;
        return image;
    }

    // Mirrors the panel's background image behind the glass on the backdrop layer.
    void Backdrop(Transform panel)
    {
        // Returns without a mirror when the source child is missing, has no Graphic, or the panel
        // is not a RectTransform.
        Transform sourceTransform = panel.Find(BackdropSource);
        Graphic source = sourceTransform != null ? sourceTransform.GetComponent<Graphic>() : null;
        if (source == null || !(panel is RectTransform panelRect))
            return;

        if (!backdrops.TryGetValue(panel, out RawImage backdrop) || backdrop == null)
        {
            var host = new GameObject("EvtelixImage", typeof(RectTransform), typeof(Canvas), typeof(RawImage))
                { layer = BackdropLayer };
            var fitted = (RectTransform)host.transform;
            fitted.SetParent(panel, false);
            fitted.SetAsFirstSibling();
            fitted.anchorMin = Vector2.zero;
            fitted.anchorMax = Vector2.one;
            fitted.offsetMin = Vector2.zero;
            fitted.offsetMax = Vector2.zero;
            // The child Canvas lets the mirror sit on its own layer; with overrideSorting off it
            // keeps the parent canvas's sort order.
            host.GetComponent<Canvas>().overrideSorting = false;
            backdrop = host.GetComponent<RawImage>();
            backdrop.raycastTarget = false;
            backdrops[panel] = backdrop;
        }

        // Adds the backdrop layer to the culling mask of the source's root canvas camera so that
        // camera draws the mirror.
        Canvas owner = source.canvas != null ? source.canvas.rootCanvas : null;
        if (owner != null && owner.worldCamera != null)
            owner.worldCamera.cullingMask |= 1 << BackdropLayer;

        Color sc = source.color;
        // The mirror takes the source's RGB but is fully opaque.
        backdrop.color = new Color(sc.r, sc.g, sc.b, 1f);

        Texture texture = source.mainTexture;
        // With no real texture the mirror is a flat colour over the whole panel.
        if (texture == null || texture == Texture2D.whiteTexture)
        {
            backdrop.texture = null;
            backdrop.uvRect = new Rect(0f, 0f, 1f, 1f);
            return;
        }

        // The source rectangle is converted into panel space: origin is its bottom-left corner and
        // size its width and height.
        source.rectTransform.GetWorldCorners(corners);
        Vector2 origin = panel.InverseTransformPoint(corners[0]);
        Vector2 size = (Vector2)panel.InverseTransformPoint(corners[2]) - origin;
        Rect rect = panelRect.rect;
        // Degenerate or collapsed sources leave the mirror's previous texture and uvRect in place.
        if (size.x < 1f || size.y < 1f)
            return;

        Image image = source as Image;
        bool tiled = image != null && image.type == Image.Type.Tiled;
        Vector2 tile = size;
        Vector2 offset = Vector2.zero;
        if (tiled)
        {
            Rect texel = TexelRect(source);
            // A texel rect larger than one tile means the graphic reports its own repeat span,
            // which is then divided into the size.
            if (texel.width > 1.01f || texel.height > 1.01f)
            {
                tile = new Vector2(size.x / texel.width, size.y / texel.height);
                offset = texel.min;
            }
            else if (image.sprite != null)
            {
                // Without that, the tile is the sprite's pixel size scaled to canvas units: a
                // 64-pixel sprite at 100 pixels per unit under a reference of 100 gives 64 units.
                float ppu = image.canvas != null ? image.canvas.referencePixelsPerUnit / image.sprite.pixelsPerUnit : 1f;
                tile = image.sprite.rect.size * ppu;
            }
            // Tiled sources repeat, while stretched ones mirror at the edges when the panel is
            // larger than the source.
            SetTextureWrap(texture, TextureWrapMode.Repeat);
        }
        else
        {
            SetTextureWrap(texture, TextureWrapMode.Mirror);
        }

        backdrop.texture = texture;
        // UVs map the panel rect onto the source: a 1200-wide source from -600 and a 1080-wide
        // panel from -540 give u from 0.05 over a width of 0.9.
        backdrop.uvRect = new Rect(offset.x + (rect.xMin - origin.x) / tile.x, offset.y + (rect.yMin - origin.y) / tile.y,
                                   rect.width / tile.x, rect.height / tile.y);
    }

    /// <summary>
    /// Reads a public "TexelRect" property by reflection when the graphic type has one; otherwise
    /// it returns the unit rect.
    /// </summary>
    static Rect TexelRect(Graphic graphic)
    {
        // Looked up on each call, since the graphic's runtime type decides whether the property
        // exists.
        PropertyInfo property = graphic.GetType().GetProperty("TexelRect", BindingFlags.Instance | BindingFlags.Public);
        if (property != null && property.GetValue(graphic) is Rect rect)
            return rect;

        return new Rect(0f, 0f, 1f, 1f);
    }

    // The original wrap mode is saved once and put back by Restore.
    void SetTextureWrap(Texture texture, TextureWrapMode mode)
    {
        if (texture.wrapMode == mode)
            return;

        // A texture already in the dictionary keeps its first stored mode, so later changes do not
        // overwrite the original.
        if (!wraps.ContainsKey(texture))
            wraps[texture] = texture.wrapMode;
        texture.wrapMode = mode;
    }

    /// <summary>
    /// Rebuilds the list of open panels each frame, preferring the menu manager's own list and
    /// otherwise finding the rule panels by name.
    /// </summary>
    void ResolvePanels()
    {
        panels.Clear();

        // The assembly search runs only once per instance; if it finds nothing, every later frame
        // goes straight to the name lookup.
        if (!reflected)
        {
            reflected = true;
            foreach (Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                // Takes the first loaded assembly that has a type "UI.UIManager" with a public
                // static Instance property, then looks up that type's private "panels" field.
                PropertyInfo property = assembly.GetType("UI.UIManager")?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                if (property == null)
                    continue;

                uiManagerProperty = property;
                panelsField = property.PropertyType.GetField("panels", BindingFlags.Instance | BindingFlags.NonPublic);
                break;
            }
        }

        object manager = null;
        try
        {
            manager = uiManagerProperty?.GetValue(null);
        }
        catch (System.Exception)
        {
        }

        // A destroyed Unity object still exists as a C# reference but compares equal to null, so
        // it is treated here as no manager.
        if (manager is Object unityManager && unityManager == null)
            manager = null;

        if (manager != null && panelsField?.GetValue(manager) is IList list)
        {
            foreach (object item in list)
            {
                // Destroyed entries in the manager's list are skipped the same way.
                if (item is Component component && component != null)
                    panels.Add(component);
            }
            return;
        }

        // No manager reachable: look the rule panels up by their instantiated names.
        foreach (Rule rule in Rules)
        {
            // GameObject.Find returns only active objects, and the Contains check stops panels
            // that have several rules from being added more than once.
            GameObject found = GameObject.Find(rule.Panel + "(Clone)");
            if (found != null && !panels.Contains(found.transform))
                panels.Add(found.transform);
        }
    }

    /// <summary>
    /// Removes one trailing "(Clone)" of seven characters, so "Panel_ftue(Clone)" becomes
    /// "Panel_ftue".
    /// </summary>
    static string BarePanelName(string name) =>
        name.EndsWith("(Clone)", System.StringComparison.Ordinal) ? name.Substring(0, name.Length - 7) : name;

    /// <summary>
    /// Collects matches by path, by name prefix, or both; a transform that matches both appears
    /// twice.
    /// </summary>
    IEnumerable<Transform> Targets(Transform root, string path, string named, string parent)
    {
        var found = new List<Transform>();
        // Path segments are split on '/' and walked by Resolve, where "*" matches every child at
        // that level.
        if (path != null)
            Resolve(root, path.Split('/'), 0, found);

        if (named != null)
        {
            transforms.Clear();
            // Includes inactive descendants, so hidden elements are found before they appear.
            root.GetComponentsInChildren(true, transforms);
            foreach (Transform t in transforms)
            {
                if (t == root || !t.name.StartsWith(named, System.StringComparison.Ordinal))
                    continue;

                // Named matches by prefix, so "DayNight" also matches "DayNight_2"; Parent, when
                // set, must equal the parent's name exactly.
                if (parent == null || (t.parent != null && t.parent.name == parent))
                    found.Add(t);
            }
        }
        return found;
    }

    /// <summary>
    /// Depth-first walk: each segment picks one child by name or, for "*", branches into all
    /// children; reaching the last segment adds the node.
    /// </summary>
    static void Resolve(Transform node, string[] segments, int index, List<Transform> results)
    {
        if (index == segments.Length)
        {
            results.Add(node);
            return;
        }

        // A missing child at any segment ends that branch with no result.
        if (segments[index] == "*")
        {
            for (int i = 0; i < node.childCount; i++)
                Resolve(node.GetChild(i), segments, index + 1, results);
            return;
        }

        Transform child = node.Find(segments[index]);
        if (child != null)
            Resolve(child, segments, index + 1, results);
    }

    /// <summary>
    /// Captures the graphic's original state once, then forces the glass material, mask sprite and
    /// white colour; Hide and Veil looks only change the colour.
    /// </summary>
    void ApplyGlass(Graphic graphic, Rule rule, Canvas owner)
    {
        // Hidden graphics are stored with veil set as well, so Restore puts back only their colour
        // and RefreshBackdrop never picks them as a blur target.
        if (rule.Look == Look.Hide)
        {
            if (!glass.TryGetValue(graphic, out Saved h))
            {
                h = new Saved { color = graphic.color, panel = owner, veil = true, hide = true };
                glass[graphic] = h;
            }

            h.panel = owner;
            if (graphic.color.a != 0f)
                graphic.color = new Color(h.color.r, h.color.g, h.color.b, 0f);
            return;
        }

        // Capture once, so later passes never mistake an animated color for the element's own.
        if (!glass.TryGetValue(graphic, out Saved saved))
        {
            // A graphic turned down here is not stored, so it is checked again on later scans and
            // is glassed once its alpha reaches 0.5.
            Color live = graphic.color;
            if (live.a < 0.5f)  // invisible surface: never glassed
                return;

            // DarkOnly skips a surface if any channel is above 0.25, so (0.2, 0.2, 0.3) is left
            // alone.
            if (rule.DarkOnly && (live.r > 0.25f || live.g > 0.25f || live.b > 0.25f))
                return;

            Image captured = graphic as Image;
            saved = new Saved
            {
                material = graphic.material == graphic.defaultMaterial ? null : graphic.material,
                sprite = captured != null ? captured.sprite : null,
                type = captured != null ? captured.type : Image.Type.Simple,
                color = live,
                panel = owner,
            };
            saved.veil = rule.Look == Look.Veil;
            // Veil graphics get no material; other looks get a material keyed by their fallback
            // colour.
            saved.applied = saved.veil ? null : MaterialFor(rule.Look, LiftedFallback(rule.Look, live));

            glass[graphic] = saved;
        }

        // The owning canvas is refreshed on every pass so RefreshBackdrop checks the canvas the
        // graphic is currently under.
        saved.panel = owner;

        if (saved.veil)
        {
            if (graphic.color != VeilColor)
                graphic.color = VeilColor;
            return;
        }

        if (graphic.material != saved.applied)
            graphic.material = saved.applied;

        // Only bar looks swap in a mask sprite; saved.mask is recorded so ReassertStaleColor can
        // put the sprite back every frame.
        Sprite want = rule.Look == Look.TopBar ? topMask : rule.Look == Look.BottomBar ? bottomMask : null;
        saved.mask = want;
        if (want != null && graphic is Image image)
        {
            if (image.sprite != want)
                image.sprite = want;
            if (image.type != Image.Type.Simple)
                image.type = Image.Type.Simple;
        }

        if (graphic.color != Color.white)
            graphic.color = Color.white;
    }

    // Bright surfaces and fills fall back to a flat dark plate; dark ones keep their own color.
    static Color LiftedFallback(Look look, Color sampled)
    {
        // Rec. 709 luminance: white gives 1.0 and gets the plate, while (0.2, 0.1, 0.3) gives
        // about 0.136 and keeps its own colour.
        float luminance = 0.2126f * sampled.r + 0.7152f * sampled.g + 0.0722f * sampled.b;
        if (look == Look.Fill || luminance > 0.3f)
            return new Color(0.125f, 0.12f, 0.13f, 1f);

        return sampled;
    }

    /// <summary>
    /// Whitens every descendant graphic, inactive ones included, whose colour is within the ink
    /// tolerance, except graphics already under glass.
    /// </summary>
    void InkColors(Transform target)
    {
        graphics.Clear();
        target.GetComponentsInChildren(true, graphics);
        foreach (Graphic graphic in graphics)
        {
            if (glass.ContainsKey(graphic))
                continue;

            Color c = graphic.color;
            if (!InkColor(c))
                continue;

            // The colour before the first repaint is kept, so Restore gives back the ink rather
            // than white.
            if (!inked.ContainsKey(graphic))
                inked[graphic] = c;
            graphic.color = new Color(1f, 1f, 1f, c.a);
        }
    }

    // Drops mirrors whose panel is gone or no longer listed.
    void PruneBackdrops()
    {
        // A mirror is dropped when its panel or image is destroyed or the panel is no longer in
        // this frame's list; Destroy takes effect at the end of the frame.
        List<Transform> removed = null;
        foreach (KeyValuePair<Transform, RawImage> pair in backdrops)
        {
            if (pair.Key != null && pair.Value != null
                && panels.Exists(panel => panel != null && panel.transform == pair.Key))
                continue;

            if (pair.Value != null)
                Destroy(pair.Value.gameObject);

            if (removed == null)
                removed = new List<Transform>();
            removed.Add(pair.Key);
        }

        if (removed != null)
        {
            foreach (Transform key in removed)
                backdrops.Remove(key);
        }
    }

    /// <summary>
    /// Each channel may differ from Ink by at most 0.04, about 10 steps of 255.
    /// </summary>
    static bool InkColor(Color c) => Mathf.Abs(c.r - Ink.r) <= 0.04f
                                  && Mathf.Abs(c.g - Ink.g) <= 0.04f
                                  && Mathf.Abs(c.b - Ink.b) <= 0.04f;

    /// <summary>
    /// Removes destroyed graphics and backplates from the tracking maps, gathering keys first
    /// because a Dictionary cannot change while being enumerated.
    /// </summary>
    void ReclaimDestroyed()
    {
        stale.Clear();
        foreach (Graphic graphic in glass.Keys)
        {
            if (graphic == null)
                stale.Add(graphic);
        }
        foreach (Graphic graphic in stale)
            glass.Remove(graphic);

        stale.Clear();
        foreach (Graphic graphic in inked.Keys)
        {
            if (graphic == null)
                stale.Add(graphic);
        }
        foreach (Graphic graphic in stale)
            inked.Remove(graphic);

        List<Transform> removed = null;
        foreach (KeyValuePair<Transform, Image> pair in sheets)
        {
            if (pair.Key == null || pair.Value == null)
            {
                if (removed == null)
                    removed = new List<Transform>();
                removed.Add(pair.Key);
            }
        }

        if (removed != null)
        {
            foreach (Transform key in removed)
                sheets.Remove(key);
        }
    }

    /// <summary>
    /// Works out whether a mirror is visible and which camera should blur; both results are rebuilt
    /// from scratch every frame.
    /// </summary>
    void RefreshBackdrop()
    {
        BackdropActive = false;
        foreach (KeyValuePair<Transform, RawImage> pair in backdrops)
        {
            RawImage backdrop = pair.Value;
            Transform source = pair.Key;
            if (backdrop == null || !backdrop.isActiveAndEnabled)
                continue;

            // A mirror counts only while its own GameObject is active and enabled and its panel's
            // Canvas, if the panel has one, is enabled.
            Canvas own = source != null ? source.GetComponent<Canvas>() : null;
            if (own != null && !own.enabled)
                continue;

            BackdropActive = true;
            break;
        }

        // The blur is queued only for the camera of the first visible glass surface.
        active = false;
        activeCamera = null;
        foreach (KeyValuePair<Graphic, Saved> pair in glass)
        {
            Graphic graphic = pair.Key;
            if (graphic == null || pair.Value.veil || !graphic.isActiveAndEnabled)
                continue;

            if (pair.Value.panel != null && !pair.Value.panel.enabled)
                continue;

            // Surfaces on a root canvas with no world camera cannot be matched to a camera and are
            // skipped.
            Canvas root = graphic.canvas != null ? graphic.canvas.rootCanvas : null;
            if (root == null || root.worldCamera == null)
                continue;

            active = true;
            activeCamera = root.worldCamera;
            break;
        }
    }

    /// <summary>
    /// Puts back every captured material, sprite, colour, enabled state and wrap mode, destroys
    /// generated mirrors and plates, and empties every map so the next enable captures afresh.
    /// </summary>
    void Restore()
    {
        foreach (KeyValuePair<Graphic, Saved> pair in glass)
        {
            Graphic graphic = pair.Key;
            if (graphic == null)
                continue;

            Saved saved = pair.Value;
            if (!saved.veil)
            {
                // A saved null material returns the graphic to its default material.
                graphic.material = saved.material;
                if (graphic is Image image)
                {
                    image.sprite = saved.sprite;
                    image.type = saved.type;
                }
            }
            graphic.color = saved.color;
        }

        foreach (KeyValuePair<Graphic, Color> pair in inked)
        {
            if (pair.Key != null)
                pair.Key.color = pair.Value;
        }

        foreach (KeyValuePair<Behaviour, bool> pair in hidden)
        {
            if (pair.Key != null)
                pair.Key.enabled = pair.Value;
        }

        foreach (RawImage backdrop in backdrops.Values)
        {
            if (backdrop != null)
                Destroy(backdrop.gameObject);
        }

        foreach (Image sheet in sheets.Values)
        {
            if (sheet != null)
                Destroy(sheet.gameObject);
        }
        sheets.Clear();

        // Wrap modes are restored after the mirrors are destroyed, so textures still used
        // elsewhere regain their original behaviour.
        foreach (KeyValuePair<Texture, TextureWrapMode> pair in wraps)
        {
            if (pair.Key != null)
                pair.Key.wrapMode = pair.Value;
        }

        backdrops.Clear();
        wraps.Clear();
        BackdropActive = false;
        glass.Clear();
        inked.Clear();
        hidden.Clear();
    }

    /// <summary>
    /// Runs as each camera starts rendering and acts only for the camera RefreshBackdrop chose in
    /// the same frame.
    /// </summary>
    void Queue(ScriptableRenderContext context, Camera cam)
    {
        if (!active || cam != activeCamera)
            return;

        UniversalAdditionalCameraData data = cam.GetUniversalAdditionalCameraData();
        ScriptableRenderer renderer = data != null ? data.scriptableRenderer : null;
        if (renderer == null)
            return;

        // With nothing drawn below, or on light Android devices between refreshes, the last blur is reused.
        Frozen = !BackdropActive && !HasCameraBelow(cam);
        // Reuses the kept blur when Frozen, or on light Android devices without a backdrop on
        // three frames of every four, so frame 8 renders afresh and frames 9 to 11 reuse it.
        if (Frozen || !BackdropActive && EvtelixShadowDriver.LightAndroid && pass.Kept != null && pass.Kept.rt != null
            && Time.frameCount % 4 != 0)
        {
            RTHandle kept = pass.Kept;
            if (kept != null && kept.rt != null)
            {
                Shader.SetGlobalTexture(GlassTexId, kept.rt);
                Shader.SetGlobalFloat(ValidId, 1f);
            }
            else
            {
                Shader.SetGlobalFloat(ValidId, 0f);
            }
            cameraName = cam.name;
            return;
        }

        renderer.EnqueuePass(pass);
        cameraName = cam.name;
        queued++;
    }

    /// <summary>
    /// Reports whether some other camera that renders to the screen has a lower depth than this one
    /// and so draws before it.
    /// </summary>
    static bool HasCameraBelow(Camera cam)
    {
        int count = Camera.allCamerasCount;
        // The buffer is grown to twice the current count, so a few added cameras do not force
        // another reallocation.
        if (cameraList.Length < count)
            cameraList = new Camera[count * 2];

        count = Camera.GetAllCameras(cameraList);
        for (int i = 0; i < count; i++)
        {
            Camera other = cameraList[i];
            // Clearing each entry after it is read keeps the static array from holding destroyed
            // cameras alive.
            cameraList[i] = null;
            if (other != null && other != cam && other.targetTexture == null && other.depth < cam.depth)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Persists the switch; the visual change follows on the next MaintainTargets call.
    /// </summary>
    internal static void SetEnabled(bool on)
    {
        Enabled = on;
        PlayerPrefs.SetInt(PrefKey, on ? 1 : 0);
    }

    /// <summary>
    /// Sets one live parameter by name, retunes all materials and returns the status line; unknown
    /// names change nothing and return an error message.
    /// </summary>
    internal static string Tune(string name, float value)
    {
        if (!Supported)
            return "glass unsupported";

        switch (name)
        {
            case "tint":
                tintColor.a = value;
                break;
            case "sat":
                tuning.x = value;
                break;
            case "bright":
                tuning.y = value;
                break;
            case "sharp":
                tuning.z = value;
                break;
            case "gloss":
                tuning.w = value;
                break;
            case "rim":
                rimColor.a = value;
                break;
            case "minwidth":
                // Values are truncated to int and floored at 16, so 8.9 becomes 16 and 300.7
                // becomes 300.
                MinWidth = Mathf.Max(16, (int)value);
                break;
            case "spread":
                Spread = value;
                break;
            default:
                return "unknown parameter: " + name;
        }

        // Changes made here last until the next theme change, which rebuilds every parameter from
        // the preset.
        RepaintMaterials();
        return Describe();
    }

    /// <summary>
    /// One-line status text; panel names come from the canvases recorded on tracked graphics, so
    /// each appears once.
    /// </summary>
    internal static string Describe()
    {
        if (instance == null)
            return "glass not running";

        if (!Supported)
            return "glass unsupported";

        var names = new HashSet<string>();
        foreach (Saved saved in instance.glass.Values)
        {
            if (saved.panel != null)
                names.Add(BarePanelName(saved.panel.name));
        }

        return "enabled=" + Enabled
            + " active=" + instance.active
            + " backdrop=" + BackdropActive
            + " glass=" + instance.glass.Count
            + " inked=" + instance.inked.Count
            + " panels=" + string.Join(",", names)
            + " camera=" + instance.cameraName
            + " queued=" + instance.queued
            + " pass=" + instance.pass.status
            + " frozen=" + Frozen
            + " theme=" + ThemeNames[Theme]
            + " tint=#" + ColorUtility.ToHtmlStringRGB(tintColor) + "@" + tintColor.a.ToString("F2")
            + " sat=" + tuning.x.ToString("F2")
            + " bright=" + tuning.y.ToString("F2")
            + " sharp=" + tuning.z.ToString("F2")
            + " gloss=" + tuning.w.ToString("F3")
            + " rim=" + rimColor.a.ToString("F2")
            + " minwidth=" + MinWidth
            + " spread=" + Spread.ToString("F2");
    }

    /// <summary>
    /// Fixed look of one theme, copied into the live parameters by ApplyTheme.
    /// </summary>
    sealed class Preset
    {
        public Color Tint;
        public float Strength;
        public Color Rim;
        public float Saturation;
        public float Brightness;
    }

    /// <summary>
    /// One matching rule: Panel is the bare panel name, Path a slash path that may use "*", Named a
    /// name prefix, Parent an optional exact parent name, DarkOnly limits it to dark surfaces.
    /// </summary>
    sealed class Rule
    {
        public string Panel;
        public string Path;
        public string Named;
        public string Parent;
        public Look Look;
        public bool DarkOnly;
    }

    /// <summary>
    /// Per-graphic record: the original material (null for default), sprite, image type and colour,
    /// plus the owning canvas, the material and mask applied, and the veil and hide flags that pick
    /// the handling.
    /// </summary>
    sealed class Saved
    {
        public Material material;
        public Sprite sprite;
        public Image.Type type;
        public Color color;
        public Canvas panel;
        public Material applied;
        public Sprite mask;
        public bool veil;
        public bool hide;
    }

    /// <summary>
    /// The numeric values form the first part of each material key and are parsed back by
    /// RepaintMaterials.
    /// </summary>
    enum Look
    {
        TopBar = 0,
        BottomBar = 1,
        Shape = 2,
        Fill = 3,
        Veil = 4,
        Hide = 5,
        Sheet = 6,
    }
}

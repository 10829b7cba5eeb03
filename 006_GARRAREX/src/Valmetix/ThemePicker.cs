/*
 * ThemePicker keeps at most one ThemePickerView alive. Open drops any previous one and adds a
 * full-screen overlay under the settings panel, and Build then makes every widget from textures
 * generated at run time. The picker keeps hue, saturation, value and strength, seeded from
 * EvleNo.GlassTheme's custom colour. The square, hue strip, gauge and swatches change those
 * fields, then Apply saves them with SetCustom, redraws through Show and calls the changed
 * callback. The scrim, the Close button and ThemePicker.Close destroy the GameObject, and
 * OnDestroy frees the generated textures and sprite.
 */
using System;
using GARRAREX.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Valmetix
{
    // Colour picker for Settings > UI theme > Custom, laid over Panel_Settings.
    public static class ThemePicker
    {
        private const string Layer = "TransparentFX";

        /// <summary>
        /// The single open view, or null when no picker is open.
        /// </summary>
        private static ThemePickerView s_View;

        public static void Open(Panel_Settings panel, Action changed)
        {
            // Clearing first means a second Open replaces the picker rather than stacking another
            // one, even when the panel is null.
            Close();
            if (panel == null)
                return; // no panel built, nothing to anchor to
            var go = new GameObject("Valmetix_ThemePicker",
                typeof(RectTransform)) { layer = LayerMask.NameToLayer(Layer) };
            s_View = go.AddComponent<ThemePickerView>();
            s_View.Build(panel, changed);
        }

        public static void Close()
        {
            // Destroy is deferred to the end of the frame, but clearing the reference now lets
            // Open build a new view straight away.
            if (s_View != null)
                UnityEngine.Object.Destroy(s_View.gameObject);
            s_View = null;
        }
    }

    // The picker itself, built from generated textures rather than the
    // game's sprites.
    public sealed class ThemePickerView : MonoBehaviour
    {
        // The saturation/value square's size on screen.
        private const float SquareSize = 420f;
        // Highest reachable glass opacity.
        private const float MaxStrength = 0.9f;

        /// <summary>
        /// HSV components from Color.RGBToHSV, kept separately so a hue survives while saturation
        /// or value is zero.
        /// </summary>
        private float m_Hue, m_Saturation, m_Value;
        /// <summary>
        /// Kept within 0 to MaxStrength, and mapped onto the gauge as a fraction of MaxStrength.
        /// </summary>
        private float m_Strength;
        private Action m_Changed;

        // A text of the panel whose font and material the labels copy.
        private TMP_Text m_Template;

        /// <summary>
        /// Generated textures and sprite owned by this view and destroyed in OnDestroy.
        /// </summary>
        private Texture2D m_SquareTexture;
        private Texture2D m_HueTexture;
        private Texture2D m_StrengthTexture;
        private Texture2D m_RingTexture;
        private Texture2D m_RoundedTexture;
        private Sprite m_Rounded;

        /// <summary>
        /// Handles are moved in Show from the current HSV and strength values.
        /// </summary>
        private RectTransform m_SquareHandle;
        private RectTransform m_HueHandle;
        private RectTransform m_StrengthHandle;
        private Image m_Preview;
        private TMP_Text m_HexText;
        private TMP_Text m_StrengthText;

        // Preset colours offered below the gauge.
        private static readonly Color32[] Swatches =
        {
            new Color32(0xE5, 0x39, 0x35, 0xFF), // red
            new Color32(0xFB, 0x8C, 0x00, 0xFF), // orange
            new Color32(0xFD, 0xD8, 0x35, 0xFF), // yellow
            new Color32(0x43, 0xA0, 0x47, 0xFF), // green
            new Color32(0x00, 0x89, 0x7B, 0xFF), // teal
            new Color32(0x00, 0xAC, 0xC1, 0xFF), // cyan
            new Color32(0x1E, 0x88, 0xE5, 0xFF), // blue
            new Color32(0x39, 0x49, 0xAB, 0xFF), // indigo
            new Color32(0x8E, 0x24, 0xAA, 0xFF), // purple
            new Color32(0xD8, 0x1B, 0x60, 0xFF), // pink
            new Color32(0x00, 0x00, 0x00, 0xFF), // black
            new Color32(0xFF, 0xFF, 0xFF, 0xFF), // white
        };

        public void Build(Panel_Settings panel, Action changed)
        {
            m_Changed = changed;
            // Inactive children are included. The result may still be null, and Label then keeps
            // TextMeshPro's default font.
            m_Template = panel.GetComponentInChildren<TMP_Text>(true);
            Color.RGBToHSV(EvleNo.GlassTheme.CustomColor,
                out m_Hue, out m_Saturation, out m_Value);
            // A stored strength of 1.2 becomes 0.9, and a negative one becomes 0.
            m_Strength = Mathf.Clamp(EvleNo.GlassTheme.CustomStrength,
                0f, MaxStrength);
            // Must run before any Plate call, because Plate uses the m_Rounded sprite made here.
            CreateTextures();

            // Full screen, on top of the panel.
            var rect = (RectTransform)transform;
            // Zero offsets with anchors at both corners stretch the overlay over the whole panel.
            rect.SetParent(panel.transform, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.SetAsLastSibling();
            // Sort in front of the panel's own canvas.
            var canvas = panel.GetComponent<Canvas>();
            // A nested canvas with override sorting draws above the panel's canvas regardless of
            // sibling order.
            var own = gameObject.AddComponent<Canvas>();
            own.overrideSorting = true;
            if (canvas != null)
            {
                own.sortingLayerID = canvas.sortingLayerID;
                // Keeps the same sorting layer and sits 20 orders above the panel.
                own.sortingOrder = canvas.sortingOrder + 20;
                own.additionalShaderChannels = canvas.additionalShaderChannels;
            }
            // The overlay keeps the panel's vertex channels and adds these three on top of them.
            own.additionalShaderChannels |=
                AdditionalCanvasShaderChannels.TexCoord1 |
                AdditionalCanvasShaderChannels.Normal |
                AdditionalCanvasShaderChannels.Tangent;
            // A nested override-sorting canvas needs its own raycaster, or its buttons and pick
            // areas get no clicks.
            gameObject.AddComponent<GraphicRaycaster>();

            // A dimmed backdrop; clicking it closes the picker.
            var scrim = gameObject.AddComponent<Image>();
            scrim.color = new Color(0f, 0f, 0f, 0.35f);
            var scrimButton = gameObject.AddComponent<Button>();
            scrimButton.transition = Selectable.Transition.None;
            // A click on the dimmed backdrop outside the plate closes the picker.
            scrimButton.onClick.AddListener(ThemePicker.Close);

            // A 1040×660 plate centred on the screen holds every control.
            var plate = Node("Plate", rect, new Vector2(0f, 0f), new Vector2(1040f, 660f));
            Plate(plate, new Color(0.10f, 0.10f, 0.12f, 1f)).raycastTarget = true;
            // A button here keeps clicks on the plate from reaching the scrim.
            plate.gameObject.AddComponent<Button>().transition = Selectable.Transition.None;

            Label(plate, "Custom", new Vector2(0f, 280f),
                new Vector2(960f, 60f), 42f, TextAlignmentOptions.Left);

            // Saturation and value square, with a ring marking the pick.
            var squareRect = Node("Square", plate, new Vector2(-260f, -20f),
                new Vector2(SquareSize, SquareSize));
            squareRect.gameObject.AddComponent<RawImage>().texture = m_SquareTexture;
            // x and y of the pick are used directly as saturation and value. Hue is unchanged, so
            // the square texture needs no rebuild.
            squareRect.gameObject.AddComponent<ThemePickArea>().Picked = at =>
            {
                m_Saturation = at.x;
                m_Value = at.y;
                Apply();
            };
            // A 36×36 ring anchored at the square's bottom-left, so Show can place it by
            // saturation and value times SquareSize.
            m_SquareHandle = Handle(squareRect, m_RingTexture,
                new Vector2(36f, 36f));

            var hueRect = Node("Hue", plate, new Vector2(-10f, -20f),
                new Vector2(44f, SquareSize));
            hueRect.gameObject.AddComponent<RawImage>().texture = m_HueTexture;
            hueRect.gameObject.AddComponent<ThemePickArea>().Picked = at =>
            {
                // A pick beyond the strip is clamped, so 1.2 gives hue 0.999 and -0.1 gives 0. The
                // square is redrawn because it depends on hue.
                m_Hue = Mathf.Clamp(at.y, 0f, 0.999f);
                RebuildSquare();
                Apply();
            };
            // A 60×10 bar wider than the 44-wide strip, centred on it at x = 22 by Show.
            m_HueHandle = Bar(hueRect, new Vector2(60f, 10f));

            m_Preview = Plate(Node("Preview", plate, new Vector2(180f, 160f),
                new Vector2(160f, 160f)), Color.white);
            m_HexText = Label(plate, "", new Vector2(390f, 160f),
                new Vector2(200f, 50f), 34f, TextAlignmentOptions.Left);
            m_StrengthText = Label(plate, "", new Vector2(280f, 46f),
                new Vector2(400f, 44f), 30f, TextAlignmentOptions.Left);

            var gaugeRect = Node("Gauge", plate, new Vector2(280f, -4f),
                new Vector2(400f, 40f));
            Plate(gaugeRect, new Color(0.2f, 0.2f, 0.22f, 1f)).raycastTarget = true;
            // The opacity ramp behind, the handle on it.
            var fill = Node("Samples", gaugeRect, Vector2.zero,
                new Vector2(400f, 40f)).gameObject.AddComponent<RawImage>();
            fill.texture = m_StrengthTexture;
            // Only the gauge plate beneath takes raycasts, so the ramp image does not block them.
            fill.raycastTarget = false;
            gaugeRect.gameObject.AddComponent<ThemePickArea>().Picked = at =>
            {
                // A pick at half the gauge's width gives 0.5 × 0.9 = 0.45, shown as "Strength
                // 45%".
                m_Strength = at.x * MaxStrength;
                Apply();
            };
            m_StrengthHandle = Bar(gaugeRect, new Vector2(12f, 56f));

            for (var i = 0; i < Swatches.Length; ++i)
            {
                // A per-iteration copy, so each button's delegate captures its own colour.
                var swatch = Swatches[i];
                // Six swatches per row, spaced 66 apart. For i = 7, column 1 and row 1 give the
                // position (181, -162).
                var cell = Node("Swatch", plate,
                    new Vector2(115f + i % 6 * 66f, -96f - i / 6 * 66f),
                    new Vector2(54f, 54f));
                var image = Plate(cell, swatch);
                image.raycastTarget = true;
                var button = cell.gameObject.AddComponent<Button>();
                button.targetGraphic = image;
                button.onClick.AddListener(delegate()
                {
                    // A swatch sets all three HSV values. Black gives hue 0, saturation 0 and
                    // value 0, so the square is rebuilt for hue 0.
                    Color.RGBToHSV(swatch, out m_Hue, out m_Saturation, out m_Value);
                    RebuildSquare();
                    Apply();
                });
            }

            var close = Node("Close", plate, new Vector2(280f, -256f),
                new Vector2(400f, 80f));
            var closeImage = Plate(close, new Color32(0xD9, 0x77, 0x57, 0xFF));
            closeImage.raycastTarget = true;
            var closeButton = close.gameObject.AddComponent<Button>();
            closeButton.targetGraphic = closeImage;
            closeButton.onClick.AddListener(ThemePicker.Close);
            Label(close, "Close", Vector2.zero,
                new Vector2(400f, 80f), 36f, TextAlignmentOptions.Center);

            // Draws the square and sets the handles and texts for the seeded colour, without
            // saving it, before any pick happens.
            RebuildSquare();
            Show();
        }

        /// <summary>
        /// Saves first and redraws second, then calls the callback last, so the settings page reads
        /// the colour that was just stored.
        /// </summary>
        private void Apply()
        {
            EvleNo.GlassTheme.SetCustom(
                Color.HSVToRGB(m_Hue, m_Saturation, m_Value), m_Strength);
            Show();
            m_Changed?.Invoke();
        }

        // Preview, hex, strength text, handles and the opacity ramp follow
        // the current colour.
        private void Show()
        {
            var picked = Color.HSVToRGB(m_Hue, m_Saturation, m_Value);
            m_Preview.color = picked;
            m_HexText.text = "#" + ColorUtility.ToHtmlStringRGB(picked);
            m_StrengthText.text =
                "Strength  " + Mathf.RoundToInt(m_Strength * 100f) + "%";
            // Saturation 0.5 and value 1 place the ring at (210, 420) from the square's
            // bottom-left.
            m_SquareHandle.anchoredPosition =
                new Vector2(m_Saturation * SquareSize, m_Value * SquareSize);
            m_HueHandle.anchoredPosition = new Vector2(22f, m_Hue * SquareSize);
            m_StrengthHandle.anchoredPosition =
                new Vector2(m_Strength / MaxStrength * 400f, 20f);

            // Repaints the 128-pixel ramp in the picked colour, with alpha running from 0 at x = 0
            // to 1 at x = 127.
            var row = m_StrengthTexture.width;
            var pixels = new Color32[row];
            for (var x = 0; x < row; ++x)
            {
                var sample = picked;
                sample.a = x / (float)(row - 1);
                pixels[x] = sample;
            }
            m_StrengthTexture.SetPixels32(pixels);
            m_StrengthTexture.Apply();
        }

        private void RebuildSquare()
        {
            // Texture row 0 is the bottom row, so value rises upward and saturation rises
            // rightward. In the 64-pixel square, pixel (63, 0) has saturation 1 and value 0.
            var size = m_SquareTexture.width;
            var pixels = new Color32[size * size];
            for (var y = 0; y < size; ++y)
                for (var x = 0; x < size; ++x)
                    pixels[y * size + x] = Color.HSVToRGB(
                        m_Hue, x / (float)(size - 1), y / (float)(size - 1));
            m_SquareTexture.SetPixels32(pixels);
            m_SquareTexture.Apply();
        }

        private void CreateTextures()
        {
            m_SquareTexture = Plain(64, 64);
            // A 1×128 strip whose pixel y has hue y/127, so both the bottom and the top are red.
            // This matches the hue handle at m_Hue × SquareSize.
            m_HueTexture = Plain(1, 128);
            var spectrum = new Color32[128];
            for (var y = 0; y < spectrum.Length; ++y)
                spectrum[y] = Color.HSVToRGB(
                    y / (float)(spectrum.Length - 1), 1f, 1f);
            m_HueTexture.SetPixels32(spectrum);
            m_HueTexture.Apply();
            m_StrengthTexture = Plain(128, 1);

            m_RingTexture = Plain(32, 32);
            m_RoundedTexture = Plain(32, 32);
            var ring = new Color32[32 * 32];
            var rounded = new Color32[32 * 32];
            for (var y = 0; y < 32; ++y)
            {
                for (var x = 0; x < 32; ++x)
                {
                    // Distance from the texture's centre, measured at pixel centres.
                    var distance = Vector2.Distance(
                        new Vector2(x + 0.5f, y + 0.5f), new Vector2(16f, 16f));
                    // The ring's alpha peaks at radius 11 and fades to zero at radii 8.5 and 13.5.
                    var alpha = Mathf.Clamp01(1f - Mathf.Abs(distance - 11f) / 2.5f);
                    // A second band peaks at radius 13.5. Where it dominates, dim falls to 0, so
                    // the ring is white inside a dark rim. For example, at distance 13.5, alpha is
                    // 0 and glow is 1, giving opaque black.
                    var glow = Mathf.Clamp01(
                        1f - Mathf.Abs(distance - 13.5f) / 1.5f);
                    var dim = (byte)(255f * alpha /
                        Mathf.Max(0.001f, Mathf.Max(alpha, glow)));
                    ring[y * 32 + x] = new Color32(dim, dim, dim,
                        (byte)(255f * Mathf.Max(alpha, glow)));

                    // The nearest point on the central square from 12 to 20 on each axis gives
                    // each pixel's distance from that square.
                    var nearX = Mathf.Clamp(x + 0.5f, 12f, 20f);
                    var nearY = Mathf.Clamp(y + 0.5f, 12f, 20f);
                    var fromEdge = Vector2.Distance(
                        new Vector2(x + 0.5f, y + 0.5f), new Vector2(nearX, nearY));
                    // Pixels up to 11.5 away are opaque, fading to clear at 12.5. An edge-centre
                    // pixel at (0.5, 16.5) is 11.5 away and opaque, while the corner pixel at
                    // (0.5, 0.5) is about 16.3 away and clear, which rounds the corners.
                    rounded[y * 32 + x] = new Color32(255, 255, 255,
                        (byte)(255f * Mathf.Clamp01(12.5f - fromEdge)));
                }
            }
            m_RingTexture.SetPixels32(ring);
            m_RingTexture.Apply();
            m_RoundedTexture.SetPixels32(rounded);
            m_RoundedTexture.Apply();
            // 13-pixel borders on every side make a 9-slice sprite whose corners keep their shape
            // however the plate is stretched.
            m_Rounded = Sprite.Create(m_RoundedTexture,
                new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f), 100f,
                0, SpriteMeshType.FullRect, new Vector4(13f, 13f, 13f, 13f));
        }

        private static Texture2D Plain(int width, int height)
        {
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            // HideAndDontSave textures are not cleaned up with the scene, which is why OnDestroy
            // destroys each one.
            texture.hideFlags = HideFlags.HideAndDontSave;
            return texture;
        }

        private RectTransform Node(string name, Transform parent,
            Vector2 position, Vector2 size)
        {
            // Children take the overlay's layer.
            var go = new GameObject(name, typeof(RectTransform)) { layer = gameObject.layer };
            var rect = (RectTransform)go.transform;
            rect.SetParent(parent, false);
            // Centre anchors and pivot make each position an offset from the parent's centre.
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition = position;
            rect.sizeDelta = size;
            return rect;
        }

        // Every filled shape here is this one: rounded corners from a 9-slice
        // sprite.
        private Image Plate(RectTransform rect, Color color)
        {
            var image = rect.gameObject.AddComponent<Image>();
            image.sprite = m_Rounded;
            image.type = Image.Type.Sliced;
            image.color = color;
            // Shapes ignore clicks unless a caller turns raycastTarget back on.
            image.raycastTarget = false;
            return image;
        }

        private RectTransform Handle(RectTransform parent, Texture texture,
            Vector2 size)
        {
            var node = Node("Handle", parent, Vector2.zero, size);
            // Bottom-left anchors with a centred pivot put the handle's centre at
            // anchoredPosition, measured from the parent's bottom-left corner.
            node.anchorMin = Vector2.zero;
            node.anchorMax = Vector2.zero;
            var image = node.gameObject.AddComponent<RawImage>();
            image.texture = texture;
            image.raycastTarget = false;
            return node;
        }

        private RectTransform Bar(RectTransform parent, Vector2 size)
        {
            var node = Node("Handle", parent, Vector2.zero, size);
            node.anchorMin = Vector2.zero;
            node.anchorMax = Vector2.zero;
            var image = Plate(node, Color.white);
            // A white bar with a dark outline stays visible on any colour.
            image.pixelsPerUnitMultiplier = 3f;
            node.gameObject.AddComponent<Outline>().effectColor =
                new Color(0f, 0f, 0f, 0.6f);
            return node;
        }

        private TMP_Text Label(RectTransform parent, string text, Vector2 position,
            Vector2 size, float fontSize, TextAlignmentOptions alignment)
        {
            var label = Node("Label", parent, position, size)
                .gameObject.AddComponent<TextMeshProUGUI>();
            // Borrow the panel's font and material.
            if (m_Template != null)
            {
                label.font = m_Template.font;
                label.fontSharedMaterial = m_Template.fontSharedMaterial;
            }
            label.text = text;
            label.fontSize = fontSize;
            label.alignment = alignment;
            label.color = Color.white;
            label.raycastTarget = false;
            // Labels stay on one line within their fixed rectangles.
            label.enableWordWrapping = false;
            return label;
        }

        private void OnDestroy()
        {
            // The generated textures and sprite are not owned by the GameObject, so they are freed
            // here, whichever way the picker closed.
            UnityEngine.Object.Destroy(m_SquareTexture);
            UnityEngine.Object.Destroy(m_HueTexture);
            UnityEngine.Object.Destroy(m_StrengthTexture);
            UnityEngine.Object.Destroy(m_RingTexture);
            UnityEngine.Object.Destroy(m_Rounded);
            UnityEngine.Object.Destroy(m_RoundedTexture);
        }
    }
}

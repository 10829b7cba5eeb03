/*
 * Adds an adjustment card to the apartment edit panel that lets the player raise or lower, turn
 * and resize a floor-standing furniture item, and carries the item's size through apartment save
 * data. Static hooks share state with one lazily built FurnitureAdjust instance. A placement sets
 * the static target, and Update opens the card and loads the sliders whenever that target changes.
 * Height is kept per item in a FurnitureLift component. It is first measured from the surface
 * under the pivot, and each slider change moves the item and its stacked items before Settle
 * refreshes colliders and marks the apartment edited. Scales read while loading are held by UID
 * until the item exists and takes them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GARRAREX;
using GARRAREX.UI.Panels;

namespace Valmetix
{
    /// <summary>
    /// Per-item record of how far the pivot sits above its resting surface, in world units; added
    /// by OnPickedUp or OnHeight and read through Lift.
    /// </summary>
    public class FurnitureLift : MonoBehaviour
    {
        /// <summary>
        /// Measured values are clamped to Lowest..Highest; slider values are rounded to hundredths
        /// before being stored.
        /// </summary>
        public float Value;
    }

    /// <summary>
    /// One card serves every item; the static members let the hooks run and keep data even while
    /// the card is not built or is inactive.
    /// </summary>
    public class FurnitureAdjust : MonoBehaviour
    {
        /// <summary>
        /// Lowest and Highest bound both the measured lift and the height slider.
        /// </summary>
        private const float Lowest = -1f;
        private const float Highest = 3f;
        /// <summary>
        /// Smallest and Largest bound the size slider and any scale read from save data.
        /// </summary>
        private const float Smallest = 0.25f;
        private const float Largest = 3f;

        /// <summary>
        /// Key of an item's data entry; it is written only for scales that differ from 1.
        /// </summary>
        private const string ScaleKey = "scale";

        // Downward probe starts this far above the pivot.
        private const float Probe = 1.05f;

        // Differences below this count as none.
        private const float Flat = 0.01f;

        // Held drags fire changed every step. One line a second is enough.
        private const float LogSeconds = 1f;

        // Longer item names are cut short in the title.
        private const int LongestName = 26;

        /// <summary>
        /// Colours for the card background, the slider track and close button face, and the slider
        /// fill; each tints the white rounded sprite.
        /// </summary>
        private static readonly Color Card = new Color(0.09f, 0.04f, 0.17f, 0.9f);
        private static readonly Color Track = new Color(1f, 1f, 1f, 0.22f);
        private static readonly Color Accent = new Color(0.55f, 0.30f, 0.95f, 1f);

        /// <summary>
        /// Deactivated by Hide but cleared only in OnDestroy, so Show builds the card once per
        /// instance and reuses it after that.
        /// </summary>
        private static FurnitureAdjust s_Instance;
        /// <summary>
        /// Item the card should show: set by OnPlaced and cleared by Show, Hide and Close; Update
        /// compares it with m_Shown.
        /// </summary>
        private static PlacementObject s_Target;

        // Per-item scales read from saved apartment data.
        private static readonly Dictionary<string, float> s_LoadedScales
            = new Dictionary<string, float>();

        /// <summary>
        /// Font source for the labels built here.
        /// </summary>
        private TMP_Text m_Template;
        private Texture2D m_RoundedTexture;
        private Sprite m_Rounded;
        private RectTransform m_Card;
        private TMP_Text m_Title;
        private TMP_Text m_HeightText;
        private TMP_Text m_TurnText;
        private TMP_Text m_SizeText;
        private Slider m_Height;
        private Slider m_Turn;
        private Slider m_Size;

        /// <summary>
        /// Item currently loaded into the sliders; reset to null while hidden, so reopening the
        /// card on the same item loads it again.
        /// </summary>
        private PlacementObject m_Shown;
        /// <summary>
        /// True while Sync writes slider values. Assigning a value fires onValueChanged, and the
        /// handlers ignore those writes instead of moving the item.
        /// </summary>
        private bool m_Syncing;
        /// <summary>
        /// Unscaled time after which Settle may log again.
        /// </summary>
        private float m_NextLog;

        // -----------------------------------------------------
        // Hooks called from stock code
        // -----------------------------------------------------

        public static void Show(Panel_EditApartment panel)
        {
            if (panel == null) return;

            // The first call creates a child that stretches over the whole panel, on the panel's
            // layer, and builds the card inside it.
            if (s_Instance == null)
            {
                GameObject g = new GameObject("FurnitureAdjust", typeof(RectTransform))
                {
                    layer = panel.gameObject.layer
                };
                RectTransform rt = (RectTransform)g.transform;
                rt.SetParent(panel.transform, false);
                rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one;
                rt.offsetMin = Vector2.zero; rt.offsetMax = Vector2.zero;

                s_Instance = g.AddComponent<FurnitureAdjust>();
                s_Instance.Build(panel);
            }

            // The card starts closed until the next placement gives it a target.
            s_Target = null;
            // Last sibling draws above the panel's other children.
            s_Instance.transform.SetAsLastSibling();
            s_Instance.gameObject.SetActive(true);
        }

        public static void Hide()
        {
            s_Target = null; // Update closes the card once this is gone
            if (s_Instance != null) s_Instance.gameObject.SetActive(false);
        }

        public static void OnPlaced(PlacementObject item)
        {
            // Wall-hanging and non-floor items return without touching s_Target, so any earlier
            // target stays.
            if (item == null || item.IsWallHanging() || !item.IsPlaceableOnFloor()) return;
            s_Target = item;
        }

        public static void OnPickedUp(PlacementObject item)
        {
            // Measures only once: an existing FurnitureLift keeps its value, so a height set by
            // the slider is not replaced by a fresh measurement.
            if (item != null && item.GetComponent<FurnitureLift>() == null)
            {
                item.gameObject.AddComponent<FurnitureLift>().Value = Measure(item);
            }
        }

        // 0 when nothing is recorded
        public static float Lift(PlacementObject item)
        {
            FurnitureLift l = item != null ? item.GetComponent<FurnitureLift>() : null;
            return l != null ? l.Value : 0f;
        }

        public static void KeepLift(PlacementObject item)
        {
            // Adds the recorded lift back onto the current position, e.g. a lift of 0.4 moves the
            // item up 0.4; no record gives 0 and nothing moves.
            float delta = Lift(item);
            if (delta != 0f) item.transform.position += Vector3.up * delta;
        }

        // 1 when there is no item
        public static float ScaleOf(PlacementObject item)
        {
            // Only x is read; every scale set in this class is uniform across all three axes.
            return item != null ? item.transform.localScale.x : 1f;
        }

        // -----------------------------------------------------
        // Apartment datastring hooks
        // -----------------------------------------------------

        public static void ReadScale(string uid, Dictionary<string, object> data)
        {
            // Any older entry for this UID is dropped first, so data without a usable scale leaves
            // no stale value behind.
            if (string.IsNullOrEmpty(uid)) return;
            s_LoadedScales.Remove(uid);

            object raw;
            if (data == null || !data.TryGetValue(ScaleKey, out raw) || raw == null) return;

            try
            {
                // Accepts boxed numbers and numeric strings in invariant culture; anything that
                // fails to convert throws, the empty catch swallows it, and no entry is stored.
                float scale = Convert.ToSingle(raw, CultureInfo.InvariantCulture);
                // Values within 0.001 of 1 are not stored; others are clamped, e.g. 5 becomes 3
                // and 0.1 becomes 0.25.
                if (!float.IsNaN(scale) && Mathf.Abs(scale - 1f) > 0.001f)
                    s_LoadedScales[uid] = Mathf.Clamp(scale, Smallest, Largest);
            }
            catch (Exception) { }
        }

        public static void ApplyLoadedScale(PlacementObject item)
        {
            float scale;
            if (item != null && !string.IsNullOrEmpty(item.UID) &&
                s_LoadedScales.TryGetValue(item.UID, out scale))
            {
                // Applied uniformly, matching what ScaleOf reads back.
                item.transform.localScale = Vector3.one * scale;
            }
        }

        public static void WriteScale(PlacementObject item, Dictionary<string, object> entry)
        {
            float scale = ScaleOf(item);
            // Writes nothing for a scale near 1, the same tolerance ReadScale uses; otherwise
            // rounds to three places, e.g. 1.23456 is saved as 1.235.
            if (entry != null && Mathf.Abs(scale - 1f) > 0.001f)
                entry[ScaleKey] = (float)Math.Round(scale, 3);
        }

        // Height of the pivot above the nearest surface hit straight below it:
        // the surfaces of the item it rests on when stacked, else its placement zone.
        private static float Measure(PlacementObject item)
        {
            // A stacked item is tested against the surface colliders of the item under it;
            // otherwise it is tested against its placement zone's highlight collider.
            List<Collider> cols = new List<Collider>();

            if (item.IsOnTop && item.SurfaceObject != null)
            {
                foreach (SurfaceCollider sc in item.SurfaceObject.SurfaceColliders)
                {
                    Collider c = sc != null ? sc.GetComponent<Collider>() : null;
                    if (c != null) cols.Add(c);
                }
            }
            else if (item.m_PlacementZone != null && item.m_PlacementZone.m_HighlightZone != null)
            {
                Collider z = item.m_PlacementZone.m_HighlightZone.GetComponent<Collider>();
                if (z != null) cols.Add(z);
            }

            float pivotY = item.transform.position.y;
            // The ray starts Probe above the pivot, so a surface slightly above a sunken pivot is
            // still hit and gives a negative lift.
            Ray ray = new Ray(item.transform.position + Vector3.up * Probe, Vector3.down);

            float nearest = float.MaxValue;

            foreach (Collider c in cols)
            {
                RaycastHit hit;
                // Collider.Raycast tests only this collider and ignores everything else in the
                // scene.
                if (!c.Raycast(ray, out hit, 1000f)) continue;

                float above = pivotY - hit.point.y;
                // Keeps the hit nearest the pivot by absolute distance, e.g. surfaces 0.3 and 0.8
                // below give 0.3.
                if (Mathf.Abs(above) < Mathf.Abs(nearest)) nearest = above;
            }

            // No hit, or less than Flat away, counts as resting on the surface; anything else is
            // clamped, e.g. 4.2 becomes 3.
            if (nearest == float.MaxValue || Mathf.Abs(nearest) < Flat) return 0f;
            return Mathf.Clamp(nearest, Lowest, Highest);
        }

        private void Update()
        {
            PlacementObject t = s_Target;
            // While the placement system is in Placing mode, the card stays hidden even with a
            // target.
            bool moving = PlacementSystem.Instance != null
                && PlacementSystem.Instance.PlacementMode == PlacementSystem.ePlacementMode.Placing;

            // Hidden while there is no target or an item is being moved.
            bool show = t != null && !moving;

            // SetActive is only called when the state actually changes.
            if (m_Card.gameObject.activeSelf != show) m_Card.gameObject.SetActive(show);
            if (!show) { m_Shown = null; return; }

            // Sliders load only when the target changes, so edits to the same item are not
            // overwritten every frame.
            if (m_Shown != t)
            {
                m_Shown = t;
                Sync();
            }
        }

        private void Sync()
        {
            m_Syncing = true;

            // Makes sure the item has a measured FurnitureLift before its height is read into the
            // slider.
            OnPickedUp(m_Shown);

            string name = m_Shown.GetItemName() ?? "";
            // A 30-character name shows its first 25 characters plus an ellipsis, 26 in all.
            m_Title.text = name.Length > LongestName ? name.Substring(0, LongestName - 1) + "…" : name;
            m_Height.value = Lift(m_Shown);
            // Repeat maps the yaw into the slider's 0..360 range.
            m_Turn.value = Mathf.Repeat(m_Shown.transform.eulerAngles.y, 360f);
            m_Size.value = ScaleOf(m_Shown);

            // A locked item still shows its values, but its sliders are disabled; the handlers
            // also check IsLocked.
            m_Height.interactable = !m_Shown.IsLocked;
            m_Turn.interactable = !m_Shown.IsLocked;
            m_Size.interactable = !m_Shown.IsLocked;

            Readout();
            m_Syncing = false;
        }

        private void OnHeight(float value)
        {
            PlacementObject item = m_Shown;
            if (m_Syncing || item == null || item.IsLocked) return;

            FurnitureLift lift = item.GetComponent<FurnitureLift>();
            if (lift == null) lift = item.gameObject.AddComponent<FurnitureLift>();

            // Rounded to hundredths and moved relative to the stored lift, e.g. stored 0.20 and
            // slider 0.537 give 0.54, a move of 0.34 up.
            value = Mathf.Round(value * 100f) / 100f;
            float delta = value - lift.Value;
            if (Mathf.Abs(delta) < 0.0001f) return;

            Vector3 move = Vector3.up * delta;
            item.transform.position += move;
            // Items stacked on this one move by the same amount.
            item.MoveAllSurfaceObjects(move);
            // Stored after the move, so the next delta starts from the new height.
            lift.Value = value;

            Settle(item);
        }

        private void OnTurn(float value)
        {
            PlacementObject item = m_Shown;
            if (m_Syncing || item == null || item.IsLocked) return;

            // Whole degrees. DeltaAngle gives the shortest signed turn, e.g. yaw 350 to 10 is +20,
            // and stacked items are turned by that delta.
            value = Mathf.Round(value);
            Vector3 e = item.transform.eulerAngles;
            float delta = Mathf.DeltaAngle(e.y, value);
            if (Mathf.Abs(delta) < Flat) return;

            // Only the yaw is replaced; x and z keep their current values.
            item.transform.eulerAngles = new Vector3(e.x, value, e.z);
            item.RotateAllSurfaceObjects(new Vector3(0f, delta, 0f));

            Settle(item);
        }

        private void OnSize(float value)
        {
            PlacementObject item = m_Shown;
            if (m_Syncing || item == null || item.IsLocked) return;

            // Items resting on this one keep their offset from the pivot,
            // scaled along with it.
            value = Mathf.Round(value * 100f) / 100f;
            // The check on was stops a zero scale from being used as the divisor below.
            float was = ScaleOf(item);
            if (Mathf.Abs(value - was) < 0.0001f || was <= 0f) return;

            // Ratio of new to old scale, e.g. 1.0 to 1.5 gives 1.5, so a stacked item 0.4 above
            // the pivot ends 0.6 above it.
            float step = value / was;
            Vector3 pivot = item.transform.position;

            item.transform.localScale = Vector3.one * value;

            foreach (PlacementObject dep in item.ValmetixSurfaceObjects)
            {
                if (dep != null)
                    dep.transform.position = pivot + (dep.transform.position - pivot) * step;
            }

            Settle(item);
        }

        // Refreshes colliders, marks the apartment as edited and updates the readout.
        private void Settle(PlacementObject item)
        {
            // Every slider change ends here, after the transform has changed.
            item.CheckColliders();
            PlacementSystem.MarkAsEdited();
            Readout();

            // Held drags log at most once per LogSeconds of unscaled time.
            if (Time.unscaledTime >= m_NextLog)
            {
                m_NextLog = Time.unscaledTime + LogSeconds;
                // A null shop item logs an empty ID instead of throwing.
                Debug.Log("[FurnitureAdjust] " + item.GetShopItem()?.ID + " '" + item.name
                    + "' up=" + Lift(item).ToString("0.00", CultureInfo.InvariantCulture)
                    + " turn=" + Mathf.RoundToInt(Mathf.Repeat(item.transform.eulerAngles.y, 360f))
                    + " scale=" + ScaleOf(item).ToString("0.00", CultureInfo.InvariantCulture)
                    + " at " + item.transform.position.ToString("F2"));
            }
        }

        private void Readout()
        {
            float up = Lift(m_Shown);
            // Only positive values get a plus sign: 0.5 reads "+0.50 m", -0.25 reads "-0.25 m", 0
            // reads "0.00 m".
            m_HeightText.text = (up > 0f ? "+" : "") + up.ToString("0.00", CultureInfo.InvariantCulture) + " m";
            m_TurnText.text = Mathf.RoundToInt(Mathf.Repeat(m_Shown.transform.eulerAngles.y, 360f)) + "°";
            // A scale of 1.25 reads "125%".
            m_SizeText.text = Mathf.RoundToInt(ScaleOf(m_Shown) * 100f) + "%";
        }

        private void Close()
        {
            // Update closes the card once the target is gone.
            s_Target = null;
        }

        // -----------------------------------------------------
        // Plain UI built in code
        // -----------------------------------------------------

        private void Build(Panel_EditApartment panel)
        {
            // Borrows the font from any TMP text under the panel, inactive ones included; with
            // none found, labels keep TextMeshPro's default font.
            m_Template = panel.GetComponentInChildren<TMP_Text>(true);
            BuildRoundedSprite();

            // Anchored to the top edge.
            m_Card = Node("Card", transform, new Vector2(0f, -20f),
                new Vector2(660f, 312f));
            // Top-centre anchor and pivot, so the card hangs 20 units below the panel's top edge
            // at any screen size.
            m_Card.anchorMin = new Vector2(0.5f, 1f);
            m_Card.anchorMax = new Vector2(0.5f, 1f);
            m_Card.pivot = new Vector2(0.5f, 1f);
            // Of the card's own graphics, only the background and the close button take pointer
            // hits; labels and slider parts are set not to.
            Round(m_Card, Card).raycastTarget = true;

            // Title and close button.
            m_Title = Label(m_Card, "", new Vector2(-40f, 116f), new Vector2(540f, 50f), 32f, TextAlignmentOptions.Left);

            // Close button on the title row at the card's right edge.
            RectTransform head = Node("Close", m_Card, new Vector2(286f, 116f), new Vector2(60f, 60f));
            Image headFace = Round(head, Track);
            headFace.raycastTarget = true;
            Button button = head.gameObject.AddComponent<Button>();
            button.targetGraphic = headFace;
            button.onClick.AddListener(Close);
            Label(head, "✕", Vector2.zero, new Vector2(60f, 60f), 30f, TextAlignmentOptions.Center);

            // One row per value.
            Label(m_Card, "Height", new Vector2(-232f, 40f), new Vector2(150f, 50f), 30f, TextAlignmentOptions.Left);
            // Each slider's range matches the limits its handler and readout expect.
            m_Height = Slider(m_Card, new Vector2(18f, 40f), Lowest, Highest, OnHeight);
            m_HeightText = Label(m_Card, "", new Vector2(254f, 40f), new Vector2(130f, 50f), 28f, TextAlignmentOptions.Right);

            Label(m_Card, "Turn", new Vector2(-232f, -36f), new Vector2(150f, 50f), 30f, TextAlignmentOptions.Left);
            m_Turn = Slider(m_Card, new Vector2(18f, -36f), 0f, 360f, OnTurn);
            m_TurnText = Label(m_Card, "", new Vector2(254f, -36f), new Vector2(130f, 50f), 28f, TextAlignmentOptions.Right);

            Label(m_Card, "Size", new Vector2(-232f, -112f), new Vector2(150f, 50f), 30f, TextAlignmentOptions.Left);
            m_Size = Slider(m_Card, new Vector2(18f, -112f), Smallest, Largest, OnSize);
            m_SizeText = Label(m_Card, "", new Vector2(254f, -112f), new Vector2(130f, 50f), 28f, TextAlignmentOptions.Right);

            // Hidden until Update finds a target.
            m_Card.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity's Slider with a rounded track, accent fill and white knob.
        /// </summary>
        private UnityEngine.UI.Slider Slider(RectTransform parent, Vector2 position, float min, float max, UnityEngine.Events.UnityAction<float> changed)
        {
            RectTransform holder = Node("Slider", parent, position, new Vector2(310f, 56f));
            Image back = holder.gameObject.AddComponent<Image>();
            // Fully transparent, but still an Image, so the whole holder area takes pointer input
            // for the slider.
            back.color = new Color(0f, 0f, 0f, 0f);

            RectTransform track = Node("Track", holder, Vector2.zero, new Vector2(310f, 12f));
            Round(track, Track);

            RectTransform area = Node("Fill Area", holder, Vector2.zero, new Vector2(310f, 12f));
            // Anchored to the left edge; the Slider stretches its right anchor to the current
            // value, so a zero size fills exactly that part.
            RectTransform fillRect = Node("Fill", area, Vector2.zero, Vector2.zero);
            fillRect.anchorMin = Vector2.zero;
            fillRect.anchorMax = new Vector2(0f, 1f);
            Round(fillRect, Accent);

            RectTransform handle = Node("Handle", holder, Vector2.zero, new Vector2(276f, 40f));
            // Zero height here means the knob takes its height from the handle area once the
            // Slider sets its anchors.
            RectTransform knob = Node("Knob", handle, Vector2.zero, new Vector2(40f, 0f));
            Image knobImage = Round(knob, Color.white);

            UnityEngine.UI.Slider slider = holder.gameObject.AddComponent<UnityEngine.UI.Slider>();
            slider.fillRect = fillRect;
            slider.handleRect = knob;
            slider.targetGraphic = knobImage;
            slider.direction = UnityEngine.UI.Slider.Direction.LeftToRight;
            slider.minValue = min;
            slider.maxValue = max;
            slider.onValueChanged.AddListener(changed);

            return slider;
        }

        private void BuildRoundedSprite()
        {
            // Builds a white rounded rectangle. Each pixel centre is clamped into the 12..20
            // square, and alpha is 12.5 minus the distance to that point. Pixel (16,0) has
            // distance 11.5 and is opaque; pixel (0,0) has distance about 16.3 and is transparent.
            const int size = 32;
            m_RoundedTexture = new Texture2D(size, size, TextureFormat.RGBA32, false);
            m_RoundedTexture.wrapMode = TextureWrapMode.Clamp;
            m_RoundedTexture.filterMode = FilterMode.Bilinear;
            // HideAndDontSave keeps the texture out of scene saving and unloading, so OnDestroy
            // has to destroy it.
            m_RoundedTexture.hideFlags = HideFlags.HideAndDontSave;

            Color32[] pixels = new Color32[size * size];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    float cx = Mathf.Clamp(x + 0.5f, 12f, 20f);
                    float cy = Mathf.Clamp(y + 0.5f, 12f, 20f);
                    float dist = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(cx, cy));
                    float alpha = Mathf.Clamp01(12.5f - dist);
                    pixels[y * size + x] = new Color32(255, 255, 255, (byte)(255f * alpha));
                }
            }
            m_RoundedTexture.SetPixels32(pixels);
            m_RoundedTexture.Apply(false);

            // A 13-pixel border on each side lets Sliced images stretch their middle while the
            // corners stay round.
            m_Rounded = Sprite.Create(m_RoundedTexture,
                new Rect(0f, 0f, size, size), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect,
                new Vector4(13f, 13f, 13f, 13f));
        }

        private RectTransform Node(string name, Transform parent, Vector2 position, Vector2 size)
        {
            // Every node is centre-anchored on the card's layer; callers change anchors where they
            // need to.
            GameObject g = new GameObject(name, typeof(RectTransform)) { layer = gameObject.layer };
            RectTransform rt = (RectTransform)g.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.anchoredPosition = position;
            rt.sizeDelta = size;
            return rt;
        }

        private Image Round(RectTransform parent, Color color)
        {
            Image image = parent.gameObject.AddComponent<Image>();
            image.sprite = m_Rounded;
            image.type = Image.Type.Sliced;
            image.color = color;
            // Off by default; callers that need pointer hits turn it back on.
            image.raycastTarget = false;
            return image;
        }

        private TMP_Text Label(RectTransform parent, string text, Vector2 position,
            Vector2 size, float fontSize, TextAlignmentOptions alignment)
        {
            RectTransform holder = Node("Label", parent, position, size);
            TextMeshProUGUI label = holder.gameObject.AddComponent<TextMeshProUGUI>();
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
            // Without wrapping, long text stays on one line; titles are already shortened.
            label.enableWordWrapping = false;
            return label;
        }

        private void OnDestroy()
        {
            // Clears the static only if it still points at this instance, so the next Show builds
            // a new card.
            if (s_Instance == this) s_Instance = null;
            Destroy(m_Rounded);
            Destroy(m_RoundedTexture);
        }
    }

    /// <summary>
    /// Plain data record: an id plus x, y, z and width and height floats.
    /// </summary>
    public class FurnitureScreenShape
    {
        public string id;
        public float x;
        public float y;
        public float z;
        public float width;
        public float height;
    }

    /// <summary>
    /// Holds an array of these shapes.
    /// </summary>
    public class FurnitureScreenList
    {
        public FurnitureScreenShape[] items;
    }
}

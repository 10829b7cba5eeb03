using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace EvleNo
{
    // The welcome screen built over the connect panel: a full-bleed photo with the title, the subtitle and
    // LOGIN centred together, then the invite link under them. It sits over a plain screen when there is no photo.
    internal static class WelcomeScreen
    {
        private const string PhotoName = "ValmetixWelcomePhoto";
        private const string PlainName = "ValmetixPlainBackground";

        private static readonly Color Shade = new Color(0.07f, 0.04f, 0.11f, 0.6f);
        private static readonly Color PlainColour = new Color32(30, 16, 41, 255);
        private static readonly Color Subtle = new Color32(217, 207, 230, 255);
        private static readonly Color InviteColour = new Color32(169, 166, 242, 255);
        private static readonly Color Ink = new Color32(27, 19, 36, 255);

        // TMP_Text, reached by name — it lives in the game's assemblies, not ours.
        private static readonly Type TextType = Type.GetType("TMPro.TextMeshProUGUI, Unity.TextMeshPro");

        private const int CenterAlignment = 514; // Horizontal: center, Vertical: middle
        private const int Bold = 1;
        private const int Regular = 0;

        private static Sprite pill;

        // Builds the photo, the title, the subtitle, the LOGIN and the invite link. Texts that are empty are
        // left out. False if the screen was already built.
        public static bool Build(Transform root, Button login, InviteLanding.Invite invite)
        {
            if (root.Find(PhotoName) != null)
                return false;

            // Hide the game's own connect-panel logo and label. The login button is copied for LOGIN.
            Hide(root.Find("ConnectToServerLogo"));
            Hide(root.Find("Label"));
            Hide(login.transform.parent);

            // The new layers go right above the screen's own background.
            Transform bg = root.Find("BackgroundContainer");
            int at = bg != null ? bg.GetSiblingIndex() + 1 : 0;
            bool hasPhoto = !string.IsNullOrEmpty(invite.Background);

            // The photo, then the shade (or, without a photo, a plain cover) over it.
            RectTransform photo = Layer(root, PhotoName, at);
            if (hasPhoto) Photo(photo, invite.Background);
            Image cover = Layer(root, PlainName, at + 1).gameObject.AddComponent<Image>();
            cover.color = hasPhoto ? Shade : PlainColour;
            cover.raycastTarget = false;

            Component label = InviteLanding.Label(login.transform); // every text is a copy of the game's own label
            Text(root, label, "ValmetixWelcomeTitle", invite.Title, 84, Color.white, Bold, new Vector2(1600, 120), new Vector2(0, 170));
            Text(root, label, "ValmetixWelcomeSubtitle", invite.Subtitle, 36, Subtle, Regular, new Vector2(1600, 60), new Vector2(0, 68));
            LoginButton(root, login);
            InviteButton(root, login, invite);
            return true;
        }

        // Covers the screen's own background with a plain dark layer. True once it has been applied.
        public static bool Plain(Transform root)
        {
            Transform bg = root.Find("BackgroundContainer");
            if (bg == null || bg.Find(PlainName) != null) return false;

            Image plain = Layer(bg, PlainName, bg.childCount).gameObject.AddComponent<Image>();
            plain.color = PlainColour;
            plain.raycastTarget = false;
            return true;
        }

        // The photo loads through the game's own MediaLoadingManager; once it has arrived, its texture is
        // handed to the RawImage.
        private static void Photo(RectTransform target, string url)
        {
            RawImage raw = target.gameObject.AddComponent<RawImage>();
            raw.color = Color.clear; // hidden until the photo arrives
            raw.raycastTarget = false;

            AspectRatioFitter fitter = target.gameObject.AddComponent<AspectRatioFitter>();
            fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
            fitter.aspectRatio = 16f / 9f;

            if (string.IsNullOrEmpty(url)) return;

            const int LoadSize = 2;
            Type media = Type.GetType("MediaLoadingManager, Assembly-CSharp");
            ConstructorInfo read = media?.GetConstructor(new[] { typeof(string), typeof(bool), typeof(int) });
            MethodInfo loaded = media?.GetMethod("LoadImage_ImageBG");
            if (read == null || loaded == null) { InviteLanding.Report("photo reader not found"); return; }

            PhotoTarget holder = new PhotoTarget { Raw = raw, Fitter = fitter, Url = url };
            holder.Image = read.Invoke(new object[] { url, false, LoadSize });
            Delegate callback = Delegate.CreateDelegate(loaded.GetParameters()[0].ParameterType, holder, typeof(PhotoTarget).GetMethod(nameof(PhotoTarget.Loaded)));
            loaded.Invoke(holder.Image, new[] { callback });
        }

        private sealed class PhotoTarget
        {
            public RawImage Raw;
            public AspectRatioFitter Fitter;
            public string Url;
            public object Image;

            public void Loaded(bool ok, object image)
            {
                Texture2D texture = ok ? image?.GetType().GetProperty("Image")?.GetValue(image) as Texture2D : null;
                if (texture == null || Raw == null) { InviteLanding.Report("mission photo was unreadable: " + Url); return; }
                Raw.texture = texture;
                Raw.color = Color.white;
                Fitter.aspectRatio = (float)texture.width / texture.height;
                InviteLanding.Report("mission photo in place: " + texture.width + "x" + texture.height + " (" + Url);
            }
        }

        // LOGIN is a copy of the game's own login button with a halo behind it and only the text restyled.
        private static void LoginButton(Transform root, Button login)
        {
            GameObject copy = UnityEngine.Object.Instantiate(login.gameObject, root, false);
            copy.name = "ValmetixWelcomeLogin";
            Center((RectTransform)copy.transform, new Vector2(655, 120), new Vector2(0, -89));

            Image ring = Layer(copy.transform, "ValmetixWelcomeLoginRing", 0).gameObject.AddComponent<Image>();
            ring.sprite = Pill();
            ring.type = Image.Type.Sliced;
            ring.color = Color.white;
            ring.raycastTarget = false;

            Component label = InviteLanding.Label(copy.transform);
            if (label == null) return;

            Fill((RectTransform)label.transform);
            Style(label, null, 46, Ink, Bold);
        }

        // The invite link is another copy of the login button; a click opens the invitation's URL.
        private static void InviteButton(Transform root, Button login, InviteLanding.Invite invite)
        {
            GameObject copy = UnityEngine.Object.Instantiate(login.gameObject, root, false);
            copy.name = "ValmetixWelcomeInvite";
            Center((RectTransform)copy.transform, new Vector2(900, 80), new Vector2(0, -219));

            Button button = copy.GetComponent<Button>();
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(() => InviteLanding.Open(invite.Url));

            Component label = InviteLanding.Label(copy.transform);
            if (label == null) return;

            Fill((RectTransform)label.transform);
            Style(label, invite.Link, 36, InviteColour, Regular);
        }

        // A copy of the game's label, placed and styled; nothing is made for an empty value.
        private static void Text(Transform root, Component template, string name, string value,
                                 float size, Color colour, int style, Vector2 box, Vector2 position)
        {
            if (template == null || string.IsNullOrEmpty(value)) return;

            GameObject copy = UnityEngine.Object.Instantiate(template.gameObject, root, false);
            copy.name = name;
            Center((RectTransform)copy.transform, box, position);
            Style(copy.GetComponent(template.GetType()), value, size, colour, style);
        }

        // Font size, style, alignment and text written through TMP's properties; raycastTarget off leaves the
        // click to the button behind.
        private static void Style(Component text, string value, float size, Color colour, int style)
        {
            TextType.GetProperty("autoSizeTextContainer")?.SetValue(text, false);
            TextType.GetProperty("fontSize")?.SetValue(text, size);
            PropertyInfo fontStyle = TextType.GetProperty("fontStyle");
            fontStyle?.SetValue(text, Enum.ToObject(fontStyle.PropertyType, style));
            PropertyInfo alignment = TextType.GetProperty("alignment");
            alignment?.SetValue(text, Enum.ToObject(alignment.PropertyType, CenterAlignment));
            if (value != null) TextType.GetProperty("text")?.SetValue(text, value);

            if (text is Graphic graphic)
            {
                graphic.color = colour;
                graphic.raycastTarget = false;
            }
        }

        private static void Hide(Transform part)
        {
            if (part != null) part.localScale = Vector3.zero; // scaled away rather than disabled
        }

        private static RectTransform Layer(Transform parent, string name, int index)
        {
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)) { layer = parent.gameObject.layer }.transform;
            rect.SetParent(parent, false);
            Fill(rect); // stretches to the parent it is inside
            rect.SetSiblingIndex(Mathf.Min(index, parent.childCount - 1));
            return rect;
        }

        private static void Fill(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }

        private static void Center(RectTransform rect, Vector2 size, Vector2 position)
        {
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
        }

        private static Sprite Pill()
        {
            if (pill != null) return pill;

            // A soft white circle with transparent corners, sliced into nine so the rim holds its shape.
            const int side = 128;
            Texture2D texture = new Texture2D(side, side, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            Color32[] pixels = new Color32[side * side];
            for (int y = 0; y < side; y++)
                for (int x = 0; x < side; x++)
                {
                    float distance = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(side / 2f, side / 2f));
                    byte alpha = (byte)(Mathf.Clamp01(side / 2f - distance + 0.5f) * 255);
                    pixels[y * side + x] = new Color32(255, 255, 255, alpha);
                }

            texture.SetPixels32(pixels);
            texture.Apply();
            float border = side / 2f - 1;
            pill = Sprite.Create(texture, new Rect(0, 0, side, side), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect, new Vector4(border, border, border, border));
            return pill;
        }
    }
}

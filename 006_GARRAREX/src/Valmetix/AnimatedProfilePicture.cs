/*
 * Plays an animated picture on a profile RawImage in one of two modes, chosen per player from a
 * JSON description fetched from PrivateServer.ApiBase. In sheet mode a grid texture stays on the
 * image and its uvRect steps from cell to cell. In gif mode every decoded frame is copied into one
 * texture under a round alpha cover. Show asks GetMeta for the description, then opens the gif or
 * falls back to FetchSheetFile, and Update advances whichever mode is active. Descriptions and
 * sheet textures sit in static caches shared by every view, with sheets counted through
 * FetchSheetFile and Release. Upload sends a gif file as the own picture and then restarts every
 * view of the own player.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX;
using GARRAREX.WebService;

namespace Valmetix
{
    // Animated profile pictures on top of a profile RawImage.
    //   sheet - a still texture on the RawImage, its uvRect cycling over the grid
    //   gif   - every decoded frame copied into one RGBA texture with a round alpha
    //           cover, the centred square shown through uvRect
    // Meta answers and sheets are cached and shared between all views.
    public class AnimatedProfilePicture : MonoBehaviour
    {
        /// <summary>
        /// Upper bound in bytes for an uploaded file; Upload reports it in whole megabytes by
        /// dividing by 1024 * 1024.
        /// </summary>
        public const int LargestGif = 8388608;

        /// <summary>
        /// How long, in real seconds, a fetched description counts as fresh in GetMeta before it is
        /// requested again.
        /// </summary>
        private const float MetaSeconds = 300f;
        private const int SpareSheets = 3; // extra cached grids beyond the ones on screen
        /// <summary>
        /// Key for the spinner pushed when an upload starts and popped in Finish; both calls must
        /// use the same key.
        /// </summary>
        private const string SpinnerKey = "valmetix_profile_picture";

        /// <summary>
        /// One entry per player id in s_Meta; waiting is non-null only while a request is in
        /// flight, and callers arriving then are queued on it.
        /// </summary>
        private sealed class CachedMeta
        {
            public AnimatedProfileMeta meta; // null: looked for, not here
            /// <summary>
            /// Time.realtimeSinceStartup when the answer came in, compared against MetaSeconds;
            /// after a network failure it is backdated so the entry expires 30 seconds later.
            /// </summary>
            public float time;
            public List<Action<AnimatedProfileMeta>> waiting;
        }

        /// <summary>
        /// A downloaded grid texture shared by every view whose description names the same url.
        /// </summary>
        private sealed class Sheet
        {
            public string url;
            public Texture2D texture;
            public byte[] data; // downloaded file, kept only when asked for
            /// <summary>
            /// Incremented on every FetchSheetFile call, including calls that only join a pending
            /// download, and decremented by Release; Release evicts only sheets where it is zero
            /// and no download runs.
            /// </summary>
            public int users;
            public float lastUsed;
            public bool loading;
            /// <summary>
            /// Set while loading when any caller asked for the file bytes and cleared once the
            /// answer arrives, so it only decides whether that one download stores data.
            /// </summary>
            public bool keep;
            public List<Action<Sheet>> waiting = new List<Action<Sheet>>();
        }

        private static readonly Dictionary<string, CachedMeta> s_Meta = new Dictionary<string, CachedMeta>();
        private static readonly Dictionary<string, Sheet> s_Sheets = new Dictionary<string, Sheet>();
        /// <summary>
        /// Views currently showing an animation; RefreshOwn walks a copy of it to restart views of
        /// the own player.
        /// </summary>
        private static readonly HashSet<AnimatedProfilePicture> s_Shown = new HashSet<AnimatedProfilePicture>();
        /// <summary>
        /// True from the start of an upload until Finish, so a second Upload call is refused
        /// meanwhile.
        /// </summary>
        private static bool s_Uploading;

        private RawImage m_Image;
        private string m_Souqa;
        /// <summary>
        /// Generation counter: every Show and Stop increments it, and asynchronous callbacks
        /// compare the value they captured so that answers meant for an earlier player are dropped.
        /// </summary>
        private int m_Request;

        // sheet mode
        private Sheet m_Sheet;
        private AnimatedProfileMeta m_Meta;
        private float m_Timer;
        private int m_Frame;

        // gif mode
        private GifAnimation m_Gif;
        private Texture2D m_GifTexture;
        private byte[] m_GifMask; // alpha per pixel, width*height
        /// <summary>
        /// The part of m_GifTexture that is shown, as a uvRect covering only the centred square of
        /// the gif.
        /// </summary>
        private Rect m_GifRect;
        private float m_GifTimer;

        // ---- API ------------------------------------------------------------------

        // starts the animation for a player on a profile image, or stops it for an empty id
        public static void OnLoadProfile(RawImage image, string souqa)
        {
            if (image == null) return;

            var view = image.GetComponent<AnimatedProfilePicture>();
            if (string.IsNullOrEmpty(souqa))
            {
                if (view != null) view.Stop();
                return;
            }

            // The component is added on the image's own GameObject, so GetComponent finds the same
            // view on later calls and Pick can read its state.
            if (view == null) view = image.gameObject.AddComponent<AnimatedProfilePicture>();
            view.Show(image, souqa);
        }

        public static void OnRemoveProfile(RawImage image)
        {
            var view = image != null ? image.GetComponent<AnimatedProfilePicture>() : null;
            if (view != null) view.Stop();
        }

        // the texture to draw on an image: the animated one, with its uvRect set on the
        // image, when this image plays one - otherwise the still
        public static Texture Pick(RawImage image, Texture still)
        {
            var view = image != null ? image.GetComponent<AnimatedProfilePicture>() : null;
            // Gif mode wins over sheet mode; uvRect is written as a side effect, so callers that
            // assign the returned texture also get the right crop.
            if (view != null && view.m_GifTexture != null)
            {
                image.uvRect = view.m_GifRect;
                return view.m_GifTexture;
            }

            // Sheet mode needs the sheet, its loaded texture and the description together; while
            // any is missing, for example during the download, the caller's still is used.
            if (view == null || view.m_Sheet == null || view.m_Sheet.texture == null || view.m_Meta == null)
                return still;

            image.uvRect = CellRect(view.m_Meta, view.m_Sheet.texture, view.m_Frame);
            return view.m_Sheet.texture;
        }

        // ---- one avatar -----------------------------------------------------------

        private void Show(RawImage image, string souqa)
        {
            // Stop releases whatever the view held and bumps m_Request, and the increment below
            // makes the captured value unique to this call.
            Stop();
            m_Image = image;
            m_Souqa = souqa;
            s_Shown.Add(this);
            var request = ++m_Request;

            GetMeta(souqa, meta =>
            {
                // Unity reports a destroyed component as equal to null, so this catches a view
                // destroyed while the request ran; a null description means no valid animation,
                // and the image is left alone.
                if (this == null || request != m_Request || meta == null) return;

                // Without a gif_url the sheet is the only form; a non-null description has passed
                // Valid, so sheet_url is set for this fallback.
                if (string.IsNullOrEmpty(meta.gif_url))
                {
                    FetchSheet(meta, request);
                    return;
                }

                ProfileBackground.FetchGif(meta.gif_url, data =>
                {
                    if (this == null || request != m_Request) return;

                    var gif = ProfileBackground.OpenGif(data, out var reason);
                    if (gif == null)
                    {
                        Debug.Log("Avakin animated picture gif: " + reason);
                        // fall back to the sheet
                        FetchSheet(meta, request);
                        return;
                    }

                    ShowGif(gif);
                });
            });
        }

        private void FetchSheet(AnimatedProfileMeta meta, int request)
        {
            FetchSheetFile(meta.sheet_url, sheet =>
            {
                // FetchSheetFile already counted this caller as a user, so a view that has moved
                // on must hand the reference back or the sheet could never be evicted.
                if (this == null || request != m_Request)
                {
                    Release(sheet);
                    return;
                }
                Play(meta, sheet);
            });
        }

        // -- gif mode --

        private void ShowGif(GifAnimation gif)
        {
            // Destroys any earlier gif texture first, so a view holds at most one gif texture at a
            // time.
            DestroyGif();
            m_Gif = gif;

            // one texture for the whole gif; every frame is copied into it
            m_GifTexture = new Texture2D(gif.Width, gif.Height, TextureFormat.RGBA32, true)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Trilinear,
                name = "Avakin profile gif",
            };

            // a round cover over the centred square, written as alpha into every frame
            int size = Math.Min(gif.Width, gif.Height);
            // Example for a 100x80 gif: size 80, left 10 and bottom 0, so the square spans columns
            // 10 to 89 and every row.
            int left = (gif.Width - size) / 2;
            int bottom = (gif.Height - size) / 2;
            // The mask puts the square's top at texture row height - 1 - bottom and the uvRect
            // below starts at row height - bottom - size, so cover and crop fall on the same
            // texels; for a 60x101 gif bottom is 20 and the rect's y is 21/101.
            m_GifMask = BuildAlphaMask(gif.Width, gif.Height, left, bottom, size);

            // only the centred square is shown
            m_GifRect = new Rect((float)left / gif.Width, (float)(gif.Height - bottom - size) / gif.Height,
                                   (float)size / gif.Width, (float)size / gif.Height);

            m_GifTimer = 0f;
            // Next is called once before the first upload, the same order TickGif keeps: advance
            // first, then copy Pixels.
            gif.Next();
            UploadGifFrame();
            ShowGifSurface();
            s_Shown.Add(this);

            Debug.Log("Avakin animated picture gif " + gif.Width + "x" + gif.Height +
                " " + gif.FrameCount + " frames");
        }

        private void UploadGifFrame()
        {
            // Every fourth byte, the alpha byte in RGBA32 order, is overwritten with the mask,
            // which requires Pixels to hold width*height*4 bytes laid out like the texture.
            var raw = m_Gif.Pixels;
            for (int i = 0; i < m_GifMask.Length; i++)
                raw[i * 4 + 3] = m_GifMask[i];

            m_GifTexture.SetPixelData(raw, 0);
            // Mipmaps are rebuilt because the texture has a mip chain for trilinear filtering; it
            // stays readable so the next frame can be written with SetPixelData.
            m_GifTexture.Apply(updateMipmaps: true, makeNoLongerReadable: false);
        }

        private void ShowGifSurface()
        {
            m_Image.texture = m_GifTexture;
            m_Image.uvRect = m_GifRect;
        }

        private void TickGif()
        {
            // Unscaled time keeps the gif running while the game's time scale is paused or slowed.
            m_GifTimer += Time.unscaledDeltaTime;

            // advance frame by frame (dropping frames if behind), at most four per update
            int drawn = 0;
            // Example with 0.05 s delays after a 0.3 s stall: four steps use 0.2 s, the 0.1 s left
            // still exceeds the delay, so the timer resets and playback resumes from the fourth
            // later frame.
            while (drawn < 4 && m_GifTimer >= m_Gif.DelayOf(m_Gif.Current))
            {
                m_GifTimer -= m_Gif.DelayOf(m_Gif.Current);
                m_Gif.Next();
                drawn++;
            }
            // still behind after that: start over from this frame
            if (m_GifTimer >= m_Gif.DelayOf(m_Gif.Current)) m_GifTimer = 0f;

            // The texture is rebuilt only when the frame changed, and only once however many
            // frames were skipped.
            if (drawn > 0) UploadGifFrame();
        }

        private void DestroyGif()
        {
            if (m_GifTexture != null)
            {
                // about to be destroyed - do not leave the RawImage pointing at it
                if (m_Image != null && m_Image.texture == m_GifTexture)
                {
                    m_Image.texture = null;
                    m_Image.uvRect = new Rect(0f, 0f, 1f, 1f);
                }
                UnityEngine.Object.Destroy(m_GifTexture);
                m_GifTexture = null;
            }
            m_Gif = null;
            m_GifMask = null;
        }

        // Opaque inside the circle that fills the square, fading out over one texel at its
        // edge, zero everywhere else. Square rows are counted from the top of the picture.
        private static byte[] BuildAlphaMask(int width, int height, int left, int bottom, int size)
        {
            // Pixels outside the square keep alpha zero, so a non-square gif is transparent beyond
            // the crop.
            var mask = new byte[width * height];
            // For a 64 pixel square the centre is 31.5 and the radius 32: the corner texel is
            // about 44.5 away and gets 0, a texel beside the centre gets 255, and the texel at
            // column 0, row 31 is about 31.5 away and gets 127.
            float centre = (size - 1) / 2f;
            float radius = size / 2f;

            for (int r = 0; r < size; r++)
            {
                // Square row r maps to texture row height - 1 - (bottom + r), counting down from
                // the top, and row is the index of that row's first square pixel.
                int row = (height - 1 - (bottom + r)) * width + left;
                float dy = r - centre;
                for (int c = 0; c < size; c++)
                {
                    float dx = c - centre;
                    float t = Mathf.Clamp01(radius - Mathf.Sqrt(dx * dx + dy * dy));
                    mask[row + c] = (byte)(t * 255f + 0.5f);
                }
            }

            return mask;
        }

        // ---- sheet mode -----------------------------------------------------------

        private void Play(AnimatedProfileMeta meta, Sheet sheet)
        {
            m_Meta = meta;
            m_Sheet = sheet;
            m_Frame = 0;
            m_Timer = 0f;
            s_Shown.Add(this);
            ShowFrame();
        }

        private void Stop()
        {
            m_Request++; // in flight answers are waste now
            s_Shown.Remove(this);
            DestroyGif();
            if (m_Sheet != null)
            {
                if (m_Image != null)
                {
                    // The texture is cleared only if the image still shows the sheet, so a still
                    // set by other code meanwhile is kept; uvRect is reset in either case.
                    if (m_Image.texture == m_Sheet.texture) m_Image.texture = null;
                    m_Image.uvRect = new Rect(0f, 0f, 1f, 1f);
                }
                // Drops this view's reference; Release may then evict the oldest idle sheets
                // beyond the spare count.
                Release(m_Sheet);
                m_Sheet = null;
            }
            m_Meta = null;
        }

        private void Update()
        {
            if (m_Gif != null)
            {
                // While a gif is loaded the sheet branch below never runs; Stop clears both modes
                // before a new one starts.
                if (m_Image == null) return;
                TickGif();
                // something else set the image's texture meanwhile - put the gif back
                if (m_Image.texture != m_GifTexture)
                {
                    ShowGifSurface();
                }
                return;
            }

            if (m_Sheet == null || m_Image == null || m_Meta == null) return;

            // the image can get another texture back (a still until the animation shows up)
            if (m_Image.texture != m_Sheet.texture)
            {
                // Texture and uvRect are set together, since a still shown with a cell-sized
                // uvRect would show only part of it.
                ShowFrame();
            }

            m_Timer += Time.unscaledDeltaTime;
            if (m_Timer < m_Meta.delay) return;
            // Example with a 0.1 s delay: a timer of 0.15 carries 0.05 into the next frame, while
            // 0.25, at least twice the delay, resets to 0 so only one frame advances.
            m_Timer = m_Timer >= m_Meta.delay * 2f ? 0f : m_Timer - m_Meta.delay; // drop the rest, do not speed up after a slow frame
            // Cells past frames - 1 are never shown even when the grid has spare cells.
            m_Frame = (m_Frame + 1) % m_Meta.frames;
            ShowFrame();
        }

        private void ShowFrame()
        {
            m_Image.texture = m_Sheet.texture;
            m_Image.uvRect = CellRect(m_Meta, m_Sheet.texture, m_Frame);
        }

        private void OnDestroy()
        {
            Stop();
        }

        // sheets are written top row first, Unity UVs start at the bottom
        // half a texel inside, or a grid line picks up the other frame
        private static Rect CellRect(AnimatedProfileMeta m, Texture2D sheet, int frame)
        {
            // Example for a 4x2 grid on a 256x128 sheet, frame 5: column 1 and row 1, giving x
            // 0.252, y 0.0039, width 0.2461 and height 0.4922; row 1 is the lower row, so y sits
            // near 0.
            float w = 1f / m.columns;
            float h = 1f / m.rows;
            float px = 0.5f / sheet.width;
            float py = 0.5f / sheet.height;
            int col = frame % m.columns;
            int row = frame / m.columns;
            return new Rect(col * w + px, 1f - (row + 1) * h + py, w - px * 2f, h - py * 2f);
        }

        private static bool Valid(AnimatedProfileMeta meta)
        {
            // A description counts only if it is marked animated, has a sheet url and has at least
            // two frames that fit in the grid, which keeps CellRect and the frame modulo in Update
            // away from zero divisors and cells outside the grid.
            return meta != null && meta.animated
                && !string.IsNullOrEmpty(meta.sheet_url)
                && meta.frames > 1 && meta.columns > 0 && meta.rows > 0
                && meta.frames <= meta.columns * meta.rows;
        }

        // ---- data -----------------------------------------------------------------

        // one request per player at a time - callers arriving meanwhile wait for its answer
        private static void GetMeta(string souqa, Action<AnimatedProfileMeta> done)
        {
            // A pending request is joined; an answer younger than MetaSeconds is returned at once,
            // synchronously; a stale entry falls through and is replaced.
            if (s_Meta.TryGetValue(souqa, out var cached))
            {
                if (cached.waiting != null) { cached.waiting.Add(done); return; }
                if (Time.realtimeSinceStartup - cached.time < MetaSeconds) { done(cached.meta); return; }
            }

            // The entry goes into the cache before the request is sent, so calls made before the
            // answer arrives queue on its waiting list.
            var entry = new CachedMeta { waiting = new List<Action<AnimatedProfileMeta>>() { done } };
            s_Meta[souqa] = entry;

            // The player id is escaped so it forms a single path segment.
            var request = new HTTPRequest(new Uri(PrivateServer.ApiBase + "/api/animated/profile/" + Uri.EscapeDataString(souqa)),
                (original, response) =>
                {
                    AnimatedProfileMeta meta = null;
                    // A failed status, an empty body or unparsable JSON all end as null, which is
                    // cached like any answer and tells views to keep the still.
                    if (response != null && response.StatusCode == 200 && !string.IsNullOrEmpty(response.DataAsText))
                    {
                        try { meta = JsonUtility.FromJson<AnimatedProfileMeta>(response.DataAsText); }
                        catch (Exception) { meta = null; }
                    }
                    // Delays below 0.02 s become 0.1 s, so a zero or near-zero delay does not
                    // advance a cell on every update.
                    if (!Valid(meta)) meta = null;
                    else if (meta.delay < 0.02f) meta.delay = 0.1f;

                    // The list is taken and waiting cleared before callbacks run, so a callback
                    // that calls GetMeta for the same player finds a finished entry.
                    var waiting = entry.waiting;
                    entry.meta = meta;
                    // Backdating by MetaSeconds - 30 leaves 30 seconds of freshness after a
                    // network failure, against 300 after any server answer, even an unusable one.
                    entry.time = response != null ? Time.realtimeSinceStartup : Time.realtimeSinceStartup - MetaSeconds + 30f; // net errors are worth another try
                    entry.waiting = null;
                    foreach (var cb in waiting) cb(meta);
                });
            request.Timeout = TimeSpan.FromSeconds(20);
            request.Send();
        }

        private static void FetchSheetFile(string url, Action<Sheet> done, bool keepData = false)
        {
            // One Sheet per url, created on first request and removed only by Forget.
            if (!s_Sheets.TryGetValue(url, out var sheet))
            {
                sheet = new Sheet { url = url };
                s_Sheets[url] = sheet;
            }
            sheet.users++;

            // Already loaded: the callback runs synchronously and keepData has no effect, so data
            // stays whatever the earlier download left, possibly null.
            if (sheet.texture != null) { done(sheet); return; }

            sheet.keep |= keepData;
            sheet.waiting.Add(done);
            // Only the first caller starts a download; later callers just queue.
            if (sheet.loading) return;
            sheet.loading = true;

            var request = new HTTPRequest(new Uri(url), (original, response) =>
            {
                sheet.loading = false;
                // Callbacks are copied out and the list cleared before any run, so requests made
                // from inside a callback do not change the list being walked.
                var waiting = new List<Action<Sheet>>(sheet.waiting);
                sheet.waiting.Clear();

                Texture2D texture = null;
                if (response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length > 0)
                {
                    texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipChain: false);
                    // The second argument makes the texture non-readable after decoding, which is
                    // why ReplicateHeadshot decodes the kept bytes again instead of reading this
                    // texture.
                    if (texture.LoadImage(response.Data, true))
                    {
                        texture.wrapMode = TextureWrapMode.Clamp;
                        texture.filterMode = FilterMode.Bilinear;
                        texture.name = "Avakin avatar sheet";
                        sheet.data = sheet.keep ? response.Data : null;
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(texture);
                        texture = null;
                    }
                }
                sheet.keep = false;

                if (texture == null)
                {
                    // On failure the queued callers' references are taken back and the sheet
                    // leaves the cache, but their callbacks are never run, so those views keep the
                    // still and a later request downloads again.
                    sheet.users -= waiting.Count;
                    Forget(sheet);
                    return;
                }

                sheet.texture = texture;
                foreach (var cb in waiting) cb(sheet);
            });
            request.Timeout = TimeSpan.FromSeconds(60);
            request.Send();
        }

        private static void Release(Sheet sheet)
        {
            if (sheet == null) return;
            // Clamped at zero, because a negative count would fail the zero test below and keep
            // the sheet from ever being evicted.
            sheet.users = Math.Max(0, sheet.users - 1);
            sheet.lastUsed = Time.realtimeSinceStartup;

            // a few spare grids stay behind, for whoever gets back to this avatar, the rest goes
            var unused = new List<Sheet>();
            // Every idle sheet is considered, not just this one: sorted oldest lastUsed first, all
            // but the newest SpareSheets are forgotten, so with five idle sheets the two oldest
            // go.
            foreach (var other in s_Sheets.Values)
            {
                if (other.users == 0 && !other.loading) unused.Add(other);
            }
            unused.Sort((a, b) => a.lastUsed.CompareTo(b.lastUsed));
            for (int i = 0; i < unused.Count - SpareSheets; i++)
                Forget(unused[i]);
        }

        private static void Forget(Sheet sheet)
        {
            // Removing the url means the next FetchSheetFile for it downloads again into a new
            // Sheet.
            s_Sheets.Remove(sheet.url);
            if (sheet.texture != null)
            {
                UnityEngine.Object.Destroy(sheet.texture);
                sheet.texture = null;
            }
            sheet.data = null;
        }

        // ---- gif --------------------------------------------------------------------

        public static bool IsGif(byte[] data)
        {
            // Matches the six-byte GIF signature, GIF87a or GIF89a, without reading further.
            return data != null && data.Length >= 6
                && data[0] == 'G' && data[1] == 'I' && data[2] == 'F' && data[3] == '8'
                && (data[4] == '7' || data[4] == '9') && data[5] == 'a';
        }

        // ---- upload -----------------------------------------------------------------

        // Uploads a gif from disk as the own profile picture: asks for an upload address,
        // then puts the bytes there. Returns a status line.
        public static string Upload(string path)
        {
            // The returned string is a status line for the caller; the upload itself continues in
            // callbacks and reports its result through Feedback in Finish.
            if (s_Uploading) return "upload already on the go";

            byte[] raw;
            try
            {
                var info = new System.IO.FileInfo(path);
                // The size is checked from file info before reading, so an oversized file is never
                // loaded into memory.
                if (info.Length > LargestGif)
                {
                    Feedback("That gif is over 8 MB");
                    return "gif too big, max " + (LargestGif / (1024 * 1024)) + " MB: " + path;
                }
                raw = System.IO.File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Feedback("Could not read that file");
                return "could not read " + path + ": " + e.Message;
            }

            if (!IsGif(raw))
            {
                Feedback("Those go up as .gif [64x64, 30 frames]");
                return "not a gif file: " + path;
            }

            // From here on every path must reach Finish, which clears the flag and pops the
            // spinner.
            s_Uploading = true;
            GARRAREX.Services.UIManager?.PushSpinner(SpinnerKey);
            // UploadMedia returning null means no request went out, so Finish runs at once; a
            // reply's uri field is the address the bytes are PUT to.
            if (WebServices.UploadMedia(WebServices.MediaImageType.profile_headshot, raw, reply =>
            {
                object value = null;
                var jpeg = reply != null && reply.ResponseData != null && reply.ResponseData.TryGetValue("uri", out value) ? value as string : null;
                // A missing uri and one that is not an absolute address both end the upload as
                // failed.
                if (string.IsNullOrEmpty(jpeg) || !Uri.TryCreate(jpeg, UriKind.Absolute, out var gif))
                {
                    Finish(false);
                    return;
                }

                var imageId = reply.ResponseData.TryGetValue("image_id", out value) ? value as string : null;
                var put = new HTTPRequest(gif, HTTPMethods.Put, (original, response) =>
                {
                    bool ok = response != null && response.StatusCode == 200;
                    // The bytes are handed to ProfileBackground under the returned image id only
                    // after the PUT succeeded.
                    if (ok && !string.IsNullOrEmpty(imageId)) ProfileBackground.RememberGif(imageId, raw);
                    Finish(ok);
                });
                // Default headers are removed and the body goes as octet-stream, carrying the raw
                // gif bytes.
                put.RemoveHeaders();
                put.SetHeader("Content-Type", "application/octet-stream");
                put.RawData = raw;
                put.Timeout = TimeSpan.FromSeconds(120);
                put.Send();
            }) == null)
            {
                Finish(false);
            }

            // The size is given in whole kilobytes, truncated: 20,000 bytes shows as 19 KB.
            return "profile gif - " + (raw.Length / 1024) + " KB";
        }

        private static void Finish(bool ok)
        {
            // Only the first call per upload acts, so a Finish reached twice pops the spinner
            // once.
            if (!s_Uploading) return;
            s_Uploading = false;
            GARRAREX.Services.UIManager?.PopSpinner(SpinnerKey);
            Feedback(ok ? Tr("STRING_PROFILE_PICTURE_SET", "Profile picture set") : "Could not set the profile picture");
            Debug.Log("Avakin animated picture - upload " + (ok ? "done" : "FAILED"));

            if (ok) RefreshOwn();
        }

        // Forgets the cached meta of the own player, asks again, restarts every view
        // showing the own player and copies the first cell of the new sheet into the
        // own profile picture.
        private static void RefreshOwn()
        {
            var own = GARRAREX.Services.User?.CleanSouqaID;
            if (string.IsNullOrEmpty(own)) return;

            // Removing the cached entry forces GetMeta to ask the server again instead of
            // returning the old answer for up to MetaSeconds.
            s_Meta.Remove(own);
            GetMeta(own, meta =>
            {
                // A copy is walked because Show calls Stop, which removes the view from s_Shown
                // before adding it back, and changing a HashSet during enumeration throws.
                foreach (var view in new List<AnimatedProfilePicture>(s_Shown))
                {
                    if (view != null && view.m_Souqa == own && view.m_Image != null) view.Show(view.m_Image, own);
                }

                if (meta == null) return;
                // keepData asks the download to keep the file bytes; ReplicateHeadshot consumes
                // them and the reference is released straight after.
                FetchSheetFile(meta.sheet_url, sheet =>
                {
                    ReplicateHeadshot(meta, sheet);
                    Release(sheet);
                }, keepData: true);
            });
        }

        // the top left cell of the downloaded sheet becomes the own profile picture
        private static void ReplicateHeadshot(AnimatedProfileMeta meta, Sheet source)
        {
            // The bytes are taken off the shared sheet and cleared there, so they are held only
            // for this one use.
            var file = source.data;
            source.data = null;
            if (file == null || GARRAREX.Services.ProfileImgManager == null) return;

            // A fresh readable decode of the file, since the cached sheet texture is non-readable;
            // it is destroyed in finally on every path.
            var cell = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            try
            {
                if (!cell.LoadImage(file)) return;

                // Integer division: a 250 pixel wide sheet with 4 columns gives 62 pixel cells,
                // leaving the last 2 pixel columns unused.
                var w = cell.width / meta.columns;
                var h = cell.height / meta.rows;

                // the sheets are written top down, Texture2D rows run other way up
                var head = new Texture2D(w, h, TextureFormat.RGBA32, false);
                // GetPixels counts rows from the bottom, so y = height - h selects the top row of
                // cells and x = 0 its first column.
                head.SetPixels(cell.GetPixels(0, cell.height - h, w, h));
                head.Apply();

                GARRAREX.Services.ProfileImgManager.UpdateUserProfile(head);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                UnityEngine.Object.Destroy(cell);
            }
        }

        private static void Feedback(string text)
        {
            GARRAREX.Services.UIManager?.ShowFeedback(text);
        }

        private static string Tr(string key, string fallback)
        {
            var text = Brivator.Localisation.GetText(key);
            // A result that is empty or echoes the key back is treated as a missing translation,
            // and the fallback is used.
            return !string.IsNullOrEmpty(text) && text != key ? text : fallback;
        }
    }
}

/*
 * Shows a custom profile background as a cropped-to-cover overlay behind a profile image, and lets
 * the current user pick and upload one. Static hooks called from the profile UI create or reuse
 * overlay components, shop-cell thumbnails, an upload bar and an editor row. Display goes GetMeta
 * (cached per id) → GetPicture for the still image, then, for animated backgrounds, either
 * FetchGif and OpenGif for per-frame decoding or a sprite sheet stepped in Update. Upload goes
 * picker → UploadFile → Prepare → UploadMedia for a target URL → PUT → Finish, which drops the
 * cached metadata, reloads live overlays and equips the item. Static dictionaries share textures,
 * gif bytes and pending callbacks between all overlays, and Trim frees unused textures beyond
 * KeptTextures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using EvleNo;
using BestHTTP;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Framework;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Valmetix
{
	public class ProfileBackground : MonoBehaviour
	{
		/// <summary>
		/// Creates an overlay only when the item is the custom id and the person has a nonempty
		/// souqa. In every other case it looks for an existing overlay and hides it, so a
		/// non-custom background never adds a child object. A null background returns at once.
		/// </summary>
		public static void OnSetBackground(ShopItem item, GARRAREXImage background, Person person)
		{
			if (background == null)
			{
				return;
			}
			string souqa = (person != null) ? person.CleanSouqaID : null;
			bool showCustom = item != null && item.ID == CustomId && !string.IsNullOrEmpty(souqa);
			ProfileBackground overlay = ProfileBackground.Find(background, showCustom);
			if (overlay != null)
			{
				if (showCustom)
				{
					overlay.Show(souqa);
				}
				else
				{
					overlay.Hide();
				}
			}
		}

		/// <summary>
		/// Returns a status string for the caller to log rather than throwing. Only one upload runs
		/// at a time, guarded by s_Uploading. The string comes back before the network work ends;
		/// the outcome is reported later through Finish.
		/// </summary>
		public static string UploadFile(string path)
		{
			string result;
			if (ProfileBackground.s_Uploading)
			{
				result = "An upload is already running.";
			}
			else
			{
				string problem;
				byte[] raw = ProfileBackground.Prepare(path, out problem);
				if (raw == null)
				{
					ProfileBackground.Feedback(problem);
					result = problem + " — " + path;
				}
				else
				{
					// The content type is judged from the bytes, not the path: gif, then png, and
					// anything else is sent as jpeg. Prepare only returns gif, jpeg or png data,
					// or a recoded jpeg.
					string contentType = AnimatedProfilePicture.IsGif(raw) ? "image/gif" : (ProfileBackground.LooksLikePng(raw) ? "image/png" : "image/jpeg");
					// From here every path must reach Finish, which clears this flag and pops the
					// spinner. Finish ignores calls when no upload is running, so a second call
					// cannot pop the spinner twice.
					ProfileBackground.s_Uploading = true;
					UIManager uimanager = Services.UIManager;
					if (uimanager != null)
					{
						uimanager.PushSpinner(SpinnerKey, "", null);
					}
					var uploadRequest = WebServices.UploadMedia(WebServices.MediaImageType.profile_background, raw, delegate (IWebRequest reply)
					{
						object value = null;
						// The first reply must carry an absolute "url". Without one, the upload
						// ends at once as status 0.
						string url = (reply != null && reply.ResponseData != null && reply.ResponseData.TryGetValue("url", out value)) ? (value as string) : null;
						Uri uri;
						if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
						{
							ProfileBackground.Finish(0);
						}
						else
						{
							// The image_id is kept for the disk cache. RememberGif files the gif
							// as imageId plus ".gif", the same file-name form that CachedFile
							// takes from a URL's last segment.
							string imageId = (reply.ResponseData.TryGetValue("image_id", out value) ? (value as string) : null);
							HTTPRequest putRequest = new HTTPRequest(uri, HTTPMethods.Put, delegate (HTTPRequest original, HTTPResponse response)
							{
								int status = (response != null) ? response.StatusCode : 0;
								if (status == 200 && contentType == "image/gif" && !string.IsNullOrEmpty(imageId))
								{
									ProfileBackground.RememberGif(imageId, raw);
								}
								ProfileBackground.Finish(status);
							});
							// Headers are cleared so that only the Content-Type set below goes
							// with the raw PUT body.
							putRequest.RemoveHeaders();
							putRequest.SetHeader("Content-Type", contentType);
							putRequest.RawData = raw;
							putRequest.Timeout = TimeSpan.FromSeconds(120.0);
							putRequest.Send();
						}
					});
					if (uploadRequest == null)
					{
						ProfileBackground.Finish(0);
					}
					// Whole kilobytes by integer division: 3,500,000 bytes reads "(3417KB)".
					result = "Uploading " + contentType + " (" + (raw.Length / 1024).ToString() + "KB).";
				}
			}
			return result;
		}

		/// <summary>
		/// Cells are recycled, so each call first drops the cell from tracking and resets the
		/// uvRect that CoverUv had cropped. It re-adds the cell only for the custom item.
		/// ShowCellStill checks membership again when its image arrives, so a cell that was reused
		/// in the meantime is not overwritten.
		/// </summary>
		public static void OnCellThumbnail(RawImage image, ShopItem item)
		{
			if (image != null)
			{
				if (ProfileBackground.s_Cells.Remove(image))
				{
					image.uvRect = new Rect(0f, 0f, 1f, 1f);
				}
				if (item != null && item.ID == CustomId)
				{
					ProfileBackground.s_Cells.Add(image);
					ProfileBackground.ShowCellStill(image);
				}
			}
		}

		/// <summary>
		/// The upload bar is a clone found by UploadName and created on first need. It is visible
		/// only for the custom item on the Background tab. s_Bar is kept for BarReady and Equip.
		/// </summary>
		public static void OnPurchaseBar(ProfileEditPurchaseBar bar, ShopItem item, State_ProfileEdit2.ButtonTypes type)
		{
			if (bar != null)
			{
				Transform uploadBar = bar.transform.Find(UploadName);
				if (!(item != null && item.ID == CustomId && type == State_ProfileEdit2.ButtonTypes.Background))
				{
					if (uploadBar != null)
					{
						uploadBar.gameObject.SetActive(false);
					}
				}
				else
				{
					GameObject uploadBarObject = (uploadBar != null) ? uploadBar.gameObject : ProfileBackground.CreateUploadBar(bar);
					if (uploadBarObject != null)
					{
						ProfileBackground.s_Bar = bar;
						uploadBarObject.SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// Stores the editor's show-background callback for OnUploadRow. It clones the pose cell
		/// into a row placed right after it, and only while the shop offers CustomId. An existing
		/// row is just switched on or off to match the shop.
		/// </summary>
		public static void OnEditor(Panel_ProfileEdit2 panel, Action<string> showBackground)
		{
			ProfileBackground.s_ShowBackground = showBackground;
			ProfileEditCells profileEditCells = (panel != null) ? panel.GetCentralCell(State_ProfileEdit2.ButtonTypes.Pose) : null;
			if (profileEditCells == null)
			{
				ProfileBackground.Report("Upload row skipped: pose cell not ready.");
			}
			else
			{
				Transform existingRow = profileEditCells.transform.parent.Find(RowName);
				bool shopHasCustom = GARRAREX.Services.Shop.GetItemSync(CustomId) != null;
				if (existingRow != null || !shopHasCustom)
				{
					if (existingRow != null)
					{
						existingRow.gameObject.SetActive(shopHasCustom);
					}
				}
				else
				{
					ProfileEditCells row = Instantiate<ProfileEditCells>(profileEditCells, profileEditCells.transform.parent);
					row.name = RowName;
					row.transform.SetSiblingIndex(profileEditCells.transform.GetSiblingIndex() + 1);
					row.ToggleHighlight(false);
					row.ValmetixTitle.text = RowTitle;
					row.SetValue(RowValue, null);
					// The button type passed in is ignored; any press starts the upload flow for
					// this row.
					row.Callback = delegate (State_ProfileEdit2.ButtonTypes buttonType)
					{
						ProfileBackground.OnUploadRow(row);
					};
					ProfileBackground.Report("Upload row added to the editor.");
				}
			}
		}

		/// <summary>
		/// Invoked by name from the native pickers through the receiver object ("OnAndroidPicked"
		/// is also the method name given to the iOS picker). Exceptions are logged, and the user
		/// sees only a generic message.
		/// </summary>
		public static void OnAndroidPicked(string path)
		{
			try
			{
				ProfileBackground.Report(string.IsNullOrEmpty(path) ? "No image picked." : ProfileBackground.UploadFile(path));
			}
			catch (Exception exception)
			{
				UnityEngine.Debug.LogException(exception);
				ProfileBackground.Feedback("Upload failed.");
			}
		}

		/// <summary>
		/// Asks the editor to preview the custom background, then waits for the upload bar before
		/// opening the picker.
		/// </summary>
		private static void OnUploadRow(ProfileEditCells row)
		{
			if (!ProfileBackground.s_Uploading && row != null)
			{
				Action<string> showBackground = ProfileBackground.s_ShowBackground;
				if (showBackground != null)
				{
					showBackground(CustomId);
				}
				row.StartCoroutine(ProfileBackground.PickWhenShown());
			}
		}

		/// <summary>
		/// Polls once per frame for up to 3 seconds of real time, then waits one more frame. It
		/// opens the picker even if the bar never became ready, but Equip later needs the bar to be
		/// active.
		/// </summary>
		private static IEnumerator PickWhenShown()
		{
			float until = Time.realtimeSinceStartup + 3f;
			while (!ProfileBackground.BarReady() && Time.realtimeSinceStartup < until)
			{
				yield return null;
			}
			yield return null;
			ProfileBackground.OnUploadPressed();
			yield break;
		}

		private static bool BarReady()
		{
			Transform uploadBar = (ProfileBackground.s_Bar != null) ? ProfileBackground.s_Bar.transform.Find(UploadName) : null;
			return uploadBar != null && uploadBar.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// The overlay is a child named OverlayName. It is created as the first sibling so it draws
		/// behind the background's other children, and it is stretched to the full rect with 0..1
		/// anchors and zero offsets. It takes no raycasts and stays disabled until a texture
		/// arrives. If a child with that name exists without the component, the result is null.
		/// </summary>
		private static ProfileBackground Find(GARRAREXImage background, bool create)
		{
			Transform existing = background.transform.Find(OverlayName);
			ProfileBackground result;
			if (existing != null)
			{
				result = existing.GetComponent<ProfileBackground>();
			}
			else
			{
				if (!create)
				{
					result = null;
				}
				else
				{
					GameObject gameObject = new GameObject(OverlayName, new Type[]
					{
						typeof(RectTransform)
					});
					gameObject.layer = background.gameObject.layer;
					RectTransform rectTransform = (RectTransform)gameObject.transform;
					rectTransform.SetParent(background.transform, false);
					rectTransform.SetAsFirstSibling();
					rectTransform.anchorMin = Vector2.zero;
					rectTransform.anchorMax = Vector2.one;
					rectTransform.pivot = new Vector2(0.5f, 0.5f);
					rectTransform.offsetMin = Vector2.zero;
					rectTransform.offsetMax = Vector2.zero;
					RawImage rawImage = gameObject.AddComponent<RawImage>();
					rawImage.raycastTarget = false;
					rawImage.enabled = false;
					ProfileBackground profileBackground = gameObject.AddComponent<ProfileBackground>();
					profileBackground.m_Image = rawImage;
					result = profileBackground;
				}
			}
			return result;
		}

		private void Show(string souqa)
		{
			// m_Request is a generation number. Every async callback captures it and drops its
			// result once a newer Show, a Hide or OnDestroy has bumped it. The this == null checks
			// use Unity's overloaded equality to detect a destroyed component.
			int request = ++this.m_Request;
			this.m_Souqa = souqa;
			ProfileBackground.s_Live.Add(this);
			ProfileBackground.GetMeta(souqa, delegate (ProfileBackgroundMeta meta)
			{
				if (!(this == null || request != this.m_Request))
				{
					if (meta == null)
					{
						this.Clear();
					}
					else
					{
						this.Display(meta, request);
					}
				}
			});
		}

		/// <summary>
		/// Chooses the target URL: for animated backgrounds, the gif derived from meta.url or else
		/// sheet_url; otherwise meta.url. If that URL is already on screen, only the metadata is
		/// swapped. Otherwise the still loads first as a placeholder.
		/// </summary>
		private void Display(ProfileBackgroundMeta meta, int request)
		{
			string gif = meta.animated ? ProfileBackground.GifUrlOf(meta) : null;
			string url = gif ?? (meta.animated ? meta.sheet_url : meta.url);
			if (this.m_Texture != null && this.m_Url == url)
			{
				this.m_Meta = meta;
			}
			else
			{
				ProfileBackground.GetPicture(meta.url, delegate (Texture2D still)
				{
					// A late still is skipped when a gif or sheet for the same meta is already
					// showing, so it cannot replace the animation.
					if (!(this == null || request != this.m_Request || (this.m_Meta == meta && (this.m_Gif != null || this.m_Sheet))))
					{
						if (still != null)
						{
							this.Use(meta, meta.url, still, false);
						}
						else
						{
							// A failed still clears the overlay only for non-animated backgrounds,
							// because the gif or sheet may still arrive.
							if (!meta.animated)
							{
								this.Clear();
							}
						}
					}
				});
				if (meta.animated)
				{
					if (gif == null)
					{
						this.ShowSheet(meta, request, "has no gif URL");
					}
					else
					{
						ProfileBackground.FetchGif(gif, delegate (byte[] data)
						{
							if (!(this == null || request != this.m_Request))
							{
								string problem;
								GifAnimation gifAnimation = ProfileBackground.OpenGif(data, out problem);
								if (gifAnimation == null)
								{
									this.ShowSheet(meta, request, problem);
								}
								else
								{
									this.ShowGif(meta, gif, gifAnimation);
								}
							}
						});
					}
				}
			}
		}

		/// <summary>
		/// Fallback when the gif cannot be used. If the sheet also fails to load, whatever is
		/// showing (normally the still) stays.
		/// </summary>
		private void ShowSheet(ProfileBackgroundMeta meta, int request, string problem)
		{
			ProfileBackground.Report("Gif not used (" + problem);
			ProfileBackground.GetPicture(meta.sheet_url, delegate (Texture2D sheet)
			{
				if (!(this == null || request != this.m_Request || sheet == null))
				{
					this.Use(meta, meta.sheet_url, sheet, true);
				}
			});
		}

		/// <summary>
		/// The gif texture is RGBA32 at the gif's size, without mipmaps, and belongs to this
		/// overlay alone. Next() decodes the first frame before Upload copies it. m_Sheet is
		/// cleared so Fit uses the whole texture.
		/// </summary>
		private void ShowGif(ProfileBackgroundMeta meta, string url, GifAnimation gif)
		{
			this.ClearGif();
			this.m_Gif = gif;
			Texture2D texture = new Texture2D(gif.Width, gif.Height, TextureFormat.RGBA32, false);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.filterMode = FilterMode.Bilinear;
			texture.name = "avkgif";
			this.m_GifTexture = texture;
			this.m_Gif.Next();
			this.Upload();
			this.m_GifTimer = 0f;
			this.m_Meta = meta;
			this.m_Url = url;
			this.m_Texture = this.m_GifTexture;
			this.m_Sheet = false;
			this.m_Image.texture = this.m_GifTexture;
			this.m_Image.enabled = true;
			this.Fit();
			ProfileBackground.Report(string.Concat(new string[]
			{
				"Playing ",
				gif.Width.ToString(),
				"x",
				gif.Height.ToString(),
				", ",
				gif.FrameCount.ToString(),
				" frames, loop ",
				gif.LoopSeconds.ToString("0.0"),
				"s."
			}));
		}

		/// <summary>
		/// Uses unscaled time, so a timeScale of zero does not stop playback. It advances at most
		/// MaxCatchUp frames per call and drops any backlog left after that. Example: with 0.1 s
		/// delays and a 1.0 s hitch, it advances 4 frames, 0.6 s remains, and the timer resets to
		/// 0. The texture is re-uploaded only when the frame changed.
		/// </summary>
		private void UpdateGif()
		{
			this.m_GifTimer += Time.unscaledDeltaTime;
			int caughtUp = 0;
			while (caughtUp < MaxCatchUp && this.m_GifTimer >= this.m_Gif.DelayOf(this.m_Gif.Current))
			{
				this.m_GifTimer -= this.m_Gif.DelayOf(this.m_Gif.Current);
				this.m_Gif.Next();
				caughtUp++;
			}
			if (this.m_GifTimer >= this.m_Gif.DelayOf(this.m_Gif.Current))
			{
				this.m_GifTimer = 0f;
			}
			if (caughtUp > 0)
			{
				this.Upload();
			}
		}

		/// <summary>
		/// Copies the decoder's current frame buffer into the texture as raw data, so the buffer
		/// must match RGBA32 at gif.Width by gif.Height. Apply skips mipmaps and leaves the texture
		/// readable for the next frame.
		/// </summary>
		private void Upload()
		{
			this.m_GifTexture.LoadRawTextureData(this.m_Gif.Pixels);
			this.m_GifTexture.Apply(false, false);
		}

		/// <summary>
		/// The gif texture is not in the shared cache, so it is destroyed here. The image and
		/// m_Texture are detached first so neither points at a destroyed texture.
		/// </summary>
		private void ClearGif()
		{
			this.m_Gif = null;
			if (this.m_GifTexture != null)
			{
				if (this.m_Image != null && this.m_Image.texture == this.m_GifTexture)
				{
					this.m_Image.texture = null;
				}
				if (this.m_Texture == this.m_GifTexture)
				{
					this.m_Texture = null;
				}
				UnityEngine.Object.Destroy(this.m_GifTexture);
				this.m_GifTexture = null;
			}
		}

		/// <summary>
		/// Swaps a trailing ".jpg" for ".gif": ".../abc.jpg" becomes ".../abc.gif". The check is
		/// ordinal and case-sensitive, so ".JPG" gives null and the sprite sheet is used instead.
		/// </summary>
		private static string GifUrlOf(ProfileBackgroundMeta meta)
		{
			string result;
			if (!meta.url.EndsWith(".jpg", StringComparison.Ordinal))
			{
				result = null;
			}
			else
			{
				result = meta.url.Substring(0, meta.url.Length - 4) + ".gif";
			}
			return result;
		}

		/// <summary>
		/// Shows a shared cached texture, either a still or a sheet. The sheet frame and timer
		/// restart. Touch marks the URL recent so Trim keeps it.
		/// </summary>
		private void Use(ProfileBackgroundMeta meta, string url, Texture2D texture, bool sheet)
		{
			this.ClearGif();
			this.m_Meta = meta;
			this.m_Url = url;
			this.m_Texture = texture;
			this.m_Sheet = sheet;
			this.m_Frame = 0;
			this.m_Timer = 0f;
			this.m_Image.texture = texture;
			this.m_Image.enabled = true;
			this.Fit();
			ProfileBackground.Touch(url);
		}

		/// <summary>
		/// Bumping m_Request cancels pending callbacks. Leaving s_Live lets Trim free the texture
		/// this overlay held.
		/// </summary>
		private void Hide()
		{
			this.m_Request++;
			this.m_Souqa = null;
			ProfileBackground.s_Live.Remove(this);
			this.Clear();
		}

		/// <summary>
		/// Only the gif texture is destroyed. Shared textures are just released, and Trim decides
		/// whether to free them.
		/// </summary>
		private void Clear()
		{
			this.ClearGif();
			this.m_Meta = null;
			this.m_Url = null;
			this.m_Texture = null;
			this.m_Sheet = false;
			if (this.m_Image != null)
			{
				this.m_Image.texture = null;
				this.m_Image.enabled = false;
			}
			ProfileBackground.Trim();
		}

		/// <summary>
		/// Runs every frame while metadata is set. Fit is re-run each frame because the rect can
		/// change size. A set meta with a null texture means the cached texture was destroyed
		/// underneath, so the overlay clears.
		/// </summary>
		private void Update()
		{
			if (!(this.m_Image == null || this.m_Meta == null))
			{
				if (this.m_Gif != null)
				{
					this.UpdateGif();
					this.Fit();
				}
				else
				{
					if (this.m_Texture == null)
					{
						this.Clear();
					}
					else
					{
						if (this.m_Sheet)
						{
							this.m_Timer += Time.unscaledDeltaTime;
							if (this.m_Timer >= this.m_Meta.delay)
							{
								// Sheet stepping keeps the leftover time but resets when two or
								// more delays behind. With delay 0.1, a timer of 0.13 becomes
								// 0.03, while 0.25 becomes 0. Valid guarantees at least 2 frames
								// for the modulo.
								this.m_Timer = ((this.m_Timer >= this.m_Meta.delay * 2f) ? 0f : (this.m_Timer - this.m_Meta.delay));
								this.m_Frame = (this.m_Frame + 1) % this.m_Meta.frames;
							}
						}
						this.Fit();
					}
				}
			}
		}

		/// <summary>
		/// The aspect ratio is that of the whole texture, or of one frame for a sheet. A gif
		/// switches to point filtering when shown at 2x or more in either direction, and to
		/// bilinear otherwise. CoverUv then crops the UVs to fill the rect.
		/// </summary>
		private void Fit()
		{
			Rect rect = this.m_Image.rectTransform.rect;
			Rect uv = new Rect(0f, 0f, 1f, 1f);
			float ratio = (float)this.m_Texture.width / this.m_Texture.height;
			if (this.m_Sheet)
			{
				uv = ProfileBackground.FrameUv(this.m_Meta, this.m_Texture, this.m_Frame);
				ratio = (float)this.m_Meta.frame_width / this.m_Meta.frame_height;
			}
			if (this.m_Gif != null)
			{
				FilterMode filterMode = (Mathf.Max(rect.width / this.m_Gif.Width, rect.height / this.m_Gif.Height) >= 2f) ? FilterMode.Point : FilterMode.Bilinear;
				if (this.m_GifTexture.filterMode != filterMode)
				{
					this.m_GifTexture.filterMode = filterMode;
				}
			}
			this.m_Image.uvRect = ProfileBackground.CoverUv(uv, ratio, rect);
		}

		/// <summary>
		/// Cancels pending callbacks, destroys the owned gif texture and lets Trim free a shared
		/// one.
		/// </summary>
		private void OnDestroy()
		{
			this.m_Request++;
			ProfileBackground.s_Live.Remove(this);
			this.ClearGif();
			this.m_Texture = null;
			ProfileBackground.Trim();
		}

		/// <summary>
		/// Per-souqa metadata cache that merges duplicate requests. A pending entry collects
		/// further callbacks, and a fresh entry (younger than MetaSeconds) answers synchronously
		/// inside this call. An expired entry or no entry starts a new request. Callers pass a
		/// nonempty souqa.
		/// </summary>
		private static void GetMeta(string souqa, Action<ProfileBackgroundMeta> done)
		{
			ProfileBackground.CachedMeta cached;
			if (ProfileBackground.s_Meta.TryGetValue(souqa, out cached))
			{
				if (cached.waiting != null)
				{
					cached.waiting.Add(done);
					return;
				}
				if (Time.realtimeSinceStartup - cached.time < MetaSeconds)
				{
					done(cached.meta);
					return;
				}
			}
			ProfileBackground.CachedMeta entry = new ProfileBackground.CachedMeta
			{
				waiting = new List<Action<ProfileBackgroundMeta>>
				{
					done
				}
			};
			ProfileBackground.s_Meta[souqa] = entry;
			new HTTPRequest(new Uri(PrivateServer.ApiBase + "/profile_background/" + Uri.EscapeDataString(souqa)), HTTPMethods.Get, delegate (HTTPRequest original, HTTPResponse response)
			{
				ProfileBackgroundMeta meta = null;
				// A non-200 reply, an empty body and unparsable JSON all end up as null metadata,
				// which is cached like a real answer.
				if (response != null && response.StatusCode == 200 && !string.IsNullOrEmpty(response.DataAsText))
				{
					try
					{
						meta = JsonUtility.FromJson<ProfileBackgroundMeta>(response.DataAsText);
					}
					catch (Exception)
					{
						meta = null;
					}
				}
				if (!ProfileBackground.Valid(meta))
				{
					meta = null;
				}
				// The waiter list is taken and cleared before the callbacks run, so a callback
				// that calls GetMeta again sees the finished entry.
				List<Action<ProfileBackgroundMeta>> waiting = entry.waiting;
				entry.meta = meta;
				// A null metadata result from a real reply is kept the full 120 s. With no
				// response at all, time is back-dated so the entry expires after 30 s: its age
				// starts at 90 s against the 120 s limit.
				entry.time = (response != null) ? Time.realtimeSinceStartup : (Time.realtimeSinceStartup - MetaSeconds + 30f);
				entry.waiting = null;
				foreach (Action<ProfileBackgroundMeta> action in waiting)
				{
					action(meta);
				}
			})
			{
				Timeout = TimeSpan.FromSeconds(20.0)
			}.Send();
		}

		/// <summary>
		/// Crops the inner UV rect so content of the given aspect ratio covers the rect without
		/// distortion. Texture ratio 2 in a square rect gives width 0.5 and x 0.25 (the middle
		/// half). Ratio 0.5 gives height 0.5 and y 0.25. A zero or negative size returns inner
		/// unchanged.
		/// </summary>
		private static Rect CoverUv(Rect inner, float ratio, Rect rect)
		{
			Rect result;
			if (ratio <= 0f || rect.width <= 0f || rect.height <= 0f)
			{
				result = inner;
			}
			else
			{
				float rectRatio = rect.width / rect.height;
				if (ratio > rectRatio)
				{
					float width = inner.width * rectRatio / ratio;
					result = new Rect(inner.x + (inner.width - width) / 2f, inner.y, width, inner.height);
				}
				else
				{
					float height = inner.height * ratio / rectRatio;
					result = new Rect(inner.x, inner.y + (inner.height - height) / 2f, inner.width, height);
				}
			}
			return result;
		}

		/// <summary>
		/// Frames run left to right, then top to bottom. Because UV y grows upward, a row is
		/// measured from the top with 1 − (row+1)·uvHeight. Each side is inset by half a texel so
		/// bilinear sampling does not pick up neighbouring frames. Example: a 1024×1024 sheet,
		/// 256-pixel frames, 4 columns, frame 5 → column 1, row 1, a rect at about (0.2505, 0.5005)
		/// with size 0.249.
		/// </summary>
		private static Rect FrameUv(ProfileBackgroundMeta meta, Texture2D texture, int frame)
		{
			float uvWidth = (float)meta.frame_width / texture.width;
			float uvHeight = (float)meta.frame_height / texture.height;
			float halfTexelU = 0.5f / texture.width;
			float halfTexelV = 0.5f / texture.height;
			int column = frame % meta.columns;
			int row = frame / meta.columns;
			return new Rect(column * uvWidth + halfTexelU, 1f - (row + 1) * uvHeight + halfTexelV, uvWidth - 2f * halfTexelU, uvHeight - 2f * halfTexelV);
		}

		/// <summary>
		/// Cells always show the current user's own custom background, and only as the still image,
		/// never animated.
		/// </summary>
		private static void ShowCellStill(RawImage image)
		{
			string souqa = Services.User?.CleanSouqaID;
			if (!string.IsNullOrEmpty(souqa))
			{
				ProfileBackground.GetMeta(souqa, delegate (ProfileBackgroundMeta meta)
				{
					if (meta != null)
					{
						ProfileBackground.GetPicture(meta.url, delegate (Texture2D still)
						{
							if (still != null && image != null && ProfileBackground.s_Cells.Contains(image))
							{
								image.texture = still;
								image.uvRect = ProfileBackground.CoverUv(new Rect(0f, 0f, 1f, 1f), (float)still.width / still.height, image.rectTransform.rect);
								ProfileBackground.Touch(meta.url);
							}
						});
					}
				});
			}
		}

		/// <summary>
		/// Requires uploaded and a url. Animated metadata with unusable sheet fields is downgraded
		/// to a still rather than rejected, and a delay under 0.02 s becomes 0.1 s. These edits
		/// change the object in place, and that object is what gets cached.
		/// </summary>
		private static bool Valid(ProfileBackgroundMeta meta)
		{
			bool result;
			if (meta == null || !meta.uploaded || string.IsNullOrEmpty(meta.url))
			{
				result = false;
			}
			else
			{
				if (meta.animated)
				{
					if (string.IsNullOrEmpty(meta.sheet_url) || meta.frames < 2 || meta.columns <= 0 || meta.rows <= 0 || meta.frames > meta.columns * meta.rows || meta.frame_width <= 0 || meta.frame_height <= 0)
					{
						meta.animated = false;
					}
				}
				if (meta.delay < 0.02f)
				{
					meta.delay = 0.1f;
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Shared texture cache keyed by URL. Concurrent requests for one URL share a single
		/// download. Failed loads are not cached, so the next call retries, and every waiter
		/// receives null. Trim runs after each load completes.
		/// </summary>
		private static void GetPicture(string url, Action<Texture2D> done)
		{
			Texture2D cached;
			if (ProfileBackground.s_Textures.TryGetValue(url, out cached) && cached != null)
			{
				ProfileBackground.Touch(url);
				done(cached);
			}
			else
			{
				List<Action<Texture2D>> waiting;
				if (ProfileBackground.s_Loading.TryGetValue(url, out waiting))
				{
					waiting.Add(done);
				}
				else
				{
					ProfileBackground.s_Loading[url] = new List<Action<Texture2D>>
					{
						done
					};
					new HTTPRequest(new Uri(url), HTTPMethods.Get, delegate (HTTPRequest original, HTTPResponse response)
					{
						List<Action<Texture2D>> callbacks = ProfileBackground.s_Loading[url];
						ProfileBackground.s_Loading.Remove(url);
						Texture2D loaded = null;
						if (response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length != 0)
						{
							// The 2×2 size is a placeholder; LoadImage resizes the texture.
							// Passing true marks it non-readable, so only the GPU copy is kept.
							Texture2D decoded = new Texture2D(2, 2, TextureFormat.RGBA32, false);
							if (decoded.LoadImage(response.Data, true))
							{
								decoded.wrapMode = TextureWrapMode.Clamp;
								decoded.filterMode = FilterMode.Bilinear;
								decoded.name = "avkbg";
								ProfileBackground.s_Textures[url] = decoded;
								ProfileBackground.Touch(url);
								loaded = decoded;
							}
							else
							{
								UnityEngine.Object.Destroy(decoded);
							}
						}
						foreach (Action<Texture2D> callback in callbacks)
						{
							callback(loaded);
						}
						ProfileBackground.Trim();
					})
					{
						Timeout = TimeSpan.FromSeconds(60.0)
					}.Send();
				}
			}
		}

		/// <summary>
		/// Returns a decoded animation or null with a reason for the log. When parsing fails, it
		/// reads the 16-bit little-endian width and height at bytes 6 to 9 of the header to tell
		/// "too big" from "unusable": 2000×1200 = 2,400,000 exceeds 2,073,600.
		/// </summary>
		internal static GifAnimation OpenGif(byte[] data, out string problem)
		{
			problem = null;
			GifAnimation gifAnimation = GifAnimation.Parse(data, LargestGifArea);
			if (data == null)
			{
				problem = "gif empty";
			}
			else
			{
				if (gifAnimation == null)
				{
					problem = ((data.Length >= 10 && (long)(data[6] | data[7] << 8) * (data[8] | data[9] << 8) > LargestGifArea) ? ("gif bigger than " + LargestGifArea.ToString() + "px") : "gif unusable");
				}
				else
				{
					// The decode budget depends on platform. A PixelsPerSecond of 6,000,000 passes
					// on desktop but is rejected on mobile.
					if (gifAnimation.PixelsPerSecond > ((!Application.isMobilePlatform) ? DesktopGifBudget : MobileGifBudget))
					{
						problem = "gif decodes to " + (gifAnimation.PixelsPerSecond / 1000000f).ToString("0.0") + "M pixels a second";
						gifAnimation = null;
					}
				}
			}
			return gifAnimation;
		}

		/// <summary>
		/// Looks in three tiers: memory (s_Gifs, the last KeptGifs), then the disk cache, then the
		/// network, where duplicate requests are merged. Memory and disk hits answer synchronously.
		/// A successful download is kept in both caches, and a failure gives every waiter null
		/// without caching.
		/// </summary>
		internal static void FetchGif(string url, Action<byte[]> done)
		{
			byte[] cached;
			if (ProfileBackground.s_Gifs.TryGetValue(url, out cached))
			{
				ProfileBackground.KeepGif(url, cached);
				done(cached);
			}
			else
			{
				string file = ProfileBackground.CachedFile(url);
				byte[] stored = ProfileBackground.ReadCache(file);
				if (stored != null)
				{
					ProfileBackground.KeepGif(url, stored);
					done(stored);
				}
				else
				{
					List<Action<byte[]>> waiting;
					if (ProfileBackground.s_GifLoading.TryGetValue(url, out waiting))
					{
						waiting.Add(done);
					}
					else
					{
						ProfileBackground.s_GifLoading[url] = new List<Action<byte[]>>
						{
							done
						};
						new HTTPRequest(new Uri(url), HTTPMethods.Get, delegate (HTTPRequest original, HTTPResponse response)
						{
							List<Action<byte[]>> callbacks = ProfileBackground.s_GifLoading[url];
							ProfileBackground.s_GifLoading.Remove(url);
							byte[] downloaded = (response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length != 0) ? response.Data : null;
							if (downloaded != null)
							{
								ProfileBackground.KeepGif(url, downloaded);
								ProfileBackground.WriteCache(file, downloaded);
							}
							foreach (Action<byte[]> callback in callbacks)
							{
								callback(downloaded);
							}
						})
						{
							Timeout = TimeSpan.FromSeconds(60.0)
						}.Send();
					}
				}
			}
		}

		internal static void RememberGif(string imageId, byte[] data)
		{
			ProfileBackground.WriteCache(ProfileBackground.CachedFile(imageId + ".gif"), data);
		}

		/// <summary>
		/// Least-recently-used memory cache. Re-adding a URL moves it to the end, and the oldest
		/// entries go once more than 4 are held. Files on disk are not touched.
		/// </summary>
		private static void KeepGif(string url, byte[] data)
		{
			ProfileBackground.s_Gifs[url] = data;
			ProfileBackground.s_GifOrder.Remove(url);
			ProfileBackground.s_GifOrder.Add(url);
			while (ProfileBackground.s_GifOrder.Count > KeptGifs)
			{
				ProfileBackground.s_Gifs.Remove(ProfileBackground.s_GifOrder[0]);
				ProfileBackground.s_GifOrder.RemoveAt(0);
			}
		}

		/// <summary>
		/// The file name is the URL's last segment, for example ".../ab_1.gif" gives "ab_1.gif". It
		/// must end in ".gif" with something before it and may contain only letters, digits, '_',
		/// '-' and '.', so it cannot hold path separators. Otherwise it returns null, which
		/// ReadCache and WriteCache treat as no disk cache.
		/// </summary>
		private static string CachedFile(string url)
		{
			string name = url.Substring(url.LastIndexOf('/') + 1);
			string result;
			if (name.Length < 5 || !name.EndsWith(".gif", StringComparison.Ordinal))
			{
				result = null;
			}
			else
			{
				foreach (char c in name)
				{
					if (!char.IsLetterOrDigit(c) && c != '_' && c != '-' && c != '.')
					{
						return null;
					}
				}
				result = Path.Combine(Application.temporaryCachePath, "valmetix_profile_gifs", name);
			}
			return result;
		}

		private static byte[] ReadCache(string file)
		{
			byte[] result;
			try
			{
				if (file == null || !File.Exists(file))
				{
					result = null;
				}
				else
				{
					byte[] data = File.ReadAllBytes(file);
					// Refreshing the write time makes WriteCache's oldest-first pruning treat a
					// recently read file as recent.
					File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
					result = ((data.Length != 0) ? data : null);
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Writes to a ".new" file and then moves it into place. After writing, if all "*.gif"
		/// files exceed GifCacheBytes, the oldest by write time are deleted until 50331648 bytes or
		/// less remain. The file just written is never deleted. Errors are only logged.
		/// </summary>
		private static void WriteCache(string file, byte[] data)
		{
			if (file != null && data != null)
			{
				try
				{
					string directoryName = Path.GetDirectoryName(file);
					Directory.CreateDirectory(directoryName);
					string newFile = file + ".new";
					File.WriteAllBytes(newFile, data);
					if (File.Exists(file))
					{
						File.Delete(file);
					}
					File.Move(newFile, file);
					FileInfo[] files = new DirectoryInfo(directoryName).GetFiles("*.gif");
					long total = 0L;
					foreach (FileInfo fileInfo in files)
					{
						total += fileInfo.Length;
					}
					if (total > GifCacheBytes)
					{
						Array.Sort<FileInfo>(files, delegate (FileInfo first, FileInfo second)
						{
							return first.LastWriteTimeUtc.CompareTo(second.LastWriteTimeUtc);
						});
						foreach (FileInfo fileInfo in files)
						{
							if (total <= 50331648L)
							{
								break;
							}
							if (fileInfo.FullName != file)
							{
								total -= fileInfo.Length;
								fileInfo.Delete();
							}
						}
					}
				}
				catch (Exception ex)
				{
					ProfileBackground.Report("Caching the gif failed: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// s_Recent runs from oldest at the front to newest at the end.
		/// </summary>
		private static void Touch(string url)
		{
			ProfileBackground.s_Recent.Remove(url);
			ProfileBackground.s_Recent.Add(url);
		}

		/// <summary>
		/// A texture counts as in use when any live overlay holds it as m_Texture or any tracked
		/// cell displays it. Destroyed cells are pruned first.
		/// </summary>
		private static bool IsLive(Texture2D texture)
		{
			foreach (ProfileBackground profileBackground in ProfileBackground.s_Live)
			{
				if (profileBackground != null && profileBackground.m_Texture == texture)
				{
					return true;
				}
			}
			ProfileBackground.s_Cells.RemoveWhere((RawImage cell) => cell == null);
			foreach (RawImage rawImage in ProfileBackground.s_Cells)
			{
				if (rawImage.texture == texture)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Frees the oldest textures while s_Recent holds more than KeptTextures entries, skipping
		/// any in use, so the cache can stay above 4. Example: 6 entries gives an excess of 2; if
		/// the oldest is live, the next two unused ones go. Entries whose texture is already
		/// destroyed are dropped without a Destroy call. i-- keeps the index right after RemoveAt.
		/// </summary>
		private static void Trim()
		{
			ProfileBackground.s_Live.RemoveWhere((ProfileBackground player) => player == null);
			int excess = ProfileBackground.s_Recent.Count - KeptTextures;
			for (int i = 0; i < ProfileBackground.s_Recent.Count; i++)
			{
				if (excess <= 0)
				{
					break;
				}
				string url = ProfileBackground.s_Recent[i];
				Texture2D texture;
				if (!ProfileBackground.s_Textures.TryGetValue(url, out texture) || texture == null)
				{
					ProfileBackground.s_Textures.Remove(url);
					ProfileBackground.s_Recent.RemoveAt(i--);
					excess--;
				}
				else
				{
					if (!ProfileBackground.IsLive(texture))
					{
						ProfileBackground.s_Textures.Remove(url);
						ProfileBackground.s_Recent.RemoveAt(i--);
						UnityEngine.Object.Destroy(texture);
						excess--;
					}
				}
			}
		}

		/// <summary>
		/// Clones the bar's child found under ReceiverName and places it just after the source.
		/// onClick is replaced with a fresh event so the clone's copied listeners never fire.
		/// Canvas groups are forced opaque, and the EquipIcon image gets the upload icon.
		/// </summary>
		private static GameObject CreateUploadBar(ProfileEditPurchaseBar bar)
		{
			Transform source = bar.transform.Find(ReceiverName);
			GameObject result;
			if (source == null)
			{
				ProfileBackground.Report("Upload bar skipped: no clone source.");
				result = null;
			}
			else
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(source.gameObject, source.parent);
				gameObject.name = UploadName;
				gameObject.transform.SetSiblingIndex(source.GetSiblingIndex() + 1);
				Button button = gameObject.GetComponent<Button>();
				if (button != null)
				{
					button.onClick = new Button.ButtonClickedEvent();
					button.onClick.AddListener(new UnityAction(ProfileBackground.OnUploadPressed));
					button.interactable = true;
				}
				foreach (CanvasGroup canvasGroup in gameObject.GetComponentsInChildren<CanvasGroup>(true))
				{
					canvasGroup.alpha = 1f;
				}
				foreach (GARRAREXImage image in gameObject.GetComponentsInChildren<GARRAREXImage>(true))
				{
					if (image.name == "EquipIcon")
					{
						image.LoadImage(UploadIcon, null, null);
					}
				}
				ProfileBackground.Report("Upload bar added to the shop.");
				result = gameObject;
			}
			return result;
		}

		/// <summary>
		/// Ignored while an upload runs. Android and iOS return at once and get their answer later
		/// through OnAndroidPicked. Windows and macOS pick synchronously and upload right away.
		/// Other platforms only show a message.
		/// </summary>
		private static void OnUploadPressed()
		{
			if (!ProfileBackground.s_Uploading)
			{
				try
				{
					string path;
					switch (Application.platform)
					{
					case RuntimePlatform.Android:
						ProfileBackground.PickOnAndroid();
						return;
					case RuntimePlatform.IPhonePlayer:
						ProfileBackground.PickOnIos();
						return;
					case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsEditor:
						path = ProfileBackground.Choose("PickProfilePicture");
						break;
					case RuntimePlatform.OSXEditor:
					case RuntimePlatform.OSXPlayer:
						path = ProfileBackground.Choose("PickProfilePictureMac");
						break;
					default:
						ProfileBackground.Feedback("Picking photos is not ready here yet.");
						return;
					}
					ProfileBackground.Report(string.IsNullOrEmpty(path) ? "No image picked." : ProfileBackground.UploadFile(path));
				}
				catch (Exception exception)
				{
					UnityEngine.Debug.LogException(exception);
					ProfileBackground.Feedback("Upload failed.");
				}
			}
		}

		/// <summary>
		/// Calls a non-public, static, parameterless method of ProfilePicture by name. A missing
		/// method or a non-string result gives null, and an exception thrown inside reaches the
		/// caller's catch.
		/// </summary>
		private static string Choose(string picker)
		{
			MethodInfo method = typeof(ProfilePicture).GetMethod(picker, BindingFlags.Static | BindingFlags.NonPublic);
			return ((method != null) ? method.Invoke(null, null) : null) as string;
		}

		private static void PickOnIos()
		{
			// The receiver object is created once and kept across scene loads. Native code reaches
			// it by name.
			if (GameObject.Find(ReceiverName) == null)
			{
				GameObject gameObject = new GameObject(ReceiverName);
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<ProfileBackgroundReceiver>();
			}
			// LargestSide goes to the picker as the size limit.
			IosImagePicker.Pick(ReceiverName, "OnAndroidPicked", LargestSide);
			ProfileBackground.Report("Opening photo library.");
		}

		private static void PickOnAndroid()
		{
			if (GameObject.Find(ReceiverName) == null)
			{
				GameObject gameObject = new GameObject(ReceiverName);
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<ProfileBackgroundReceiver>();
			}
			// Reaches Java through JNI. The using blocks release the Java references after the
			// call.
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaClass picker = new AndroidJavaClass("com.avakingame.pixelwars.ProfileImagePicker"))
					{
						picker.CallStatic("pick", new object[]
						{
							activity,
							ReceiverName,
							"OnAndroidPicked",
							LargestSide
						});
						ProfileBackground.Report("Opening gallery.");
					}
				}
			}
		}

		/// <summary>
		/// problem starts as "File not found." and is overwritten only for later failures. Gifs are
		/// sent unchanged if they are at most LargestUpload. Other files are first converted on
		/// macOS, refused above 134217728 bytes, and passed through if they are JPEG or PNG within
		/// LargestUpload. Anything else is recoded to JPEG.
		/// </summary>
		private static byte[] Prepare(string path, out string problem)
		{
			problem = "File not found.";
			FileInfo fileInfo = new FileInfo(path);
			byte[] result;
			if (!fileInfo.Exists)
			{
				result = null;
			}
			else
			{
				if (ProfileBackground.IsGif(path))
				{
					if (fileInfo.Length > LargestUpload)
					{
						problem = "Gif is over the 8MB limit.";
						result = null;
					}
					else
					{
						result = File.ReadAllBytes(path);
					}
				}
				else
				{
					if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
					{
						string converted = ProfileBackground.ToPortraitJpeg(path);
						if (converted != null)
						{
							path = converted;
						}
						// The FileInfo is rebuilt because the path may now point at the converted
						// file. If conversion failed, the original path stays.
						fileInfo = new FileInfo(path);
					}
					if (fileInfo.Length > 134217728L)
					{
						problem = "That file is over 128MB.";
						result = null;
					}
					else
					{
						byte[] data = File.ReadAllBytes(path);
						if (data.Length <= LargestUpload && (ProfileBackground.LooksLikeJpeg(data) || ProfileBackground.LooksLikePng(data)))
						{
							result = data;
						}
						else
						{
							// Recode also returns null when the result still exceeds
							// LargestUpload, which also shows as "Could not read that image."
							byte[] recoded = ProfileBackground.Recode(data);
							if (recoded == null)
							{
								problem = "Could not read that image.";
								result = null;
							}
							else
							{
								result = recoded;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the external convert program with auto-orientation and quality JpegQuality,
		/// resizing to LargestSide only when LongSide reports more. The fixed output file is
		/// deleted first so a stale one is not mistaken for new output. Returns the output path, or
		/// null on any failure, including when convert cannot be started.
		/// </summary>
		private static string ToPortraitJpeg(string path)
		{
			string output = Path.Combine(Application.temporaryCachePath, "valmetix_background_jpg.jpg");
			string result;
			try
			{
				if (File.Exists(output))
				{
					File.Delete(output);
				}
				string resize;
				if (ProfileBackground.LongSide(path) <= LargestSide)
				{
					resize = "";
				}
				else
				{
					resize = " -resize " + LargestSide.ToString();
				}
				if (!ProfileBackground.Run("convert", "-auto-orient -quality " + JpegQuality.ToString() + resize + " " + ProfileBackground.Quote(path) + " " + ProfileBackground.Quote(output), out result))
				{
					result = null;
				}
				else
				{
					result = (File.Exists(output) ? output : null);
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Runs the external ffprobe program on the first video stream. It splits each output line
		/// on ':' and keeps the largest integer whose key starts with "width". Returns 0 when
		/// ffprobe fails or nothing parses, which makes ToPortraitJpeg skip the resize.
		/// </summary>
		private static int LongSide(string path)
		{
			string reading;
			int result;
			if (!ProfileBackground.Run("ffprobe", "-hide_banner -v error -select_streams v:0 -show_entries stream=width,height -of default=noprint_wrappers=1 " + ProfileBackground.Quote(path), out reading))
			{
				result = 0;
			}
			else
			{
				int longest = 0;
				char[] separator = new char[]
				{
					'\n'
				};
				foreach (string line in reading.Split(separator, StringSplitOptions.None))
				{
					char[] separator2 = new char[]
					{
						':'
					};
					string[] parts = line.Trim().Split(separator2, StringSplitOptions.None);
					int width;
					if (parts.Length == 2 && parts[0].StartsWith("width", StringComparison.Ordinal) && int.TryParse(parts[1].Trim(), out width))
					{
						longest = Math.Max(longest, width);
					}
				}
				result = longest;
			}
			return result;
		}

		/// <summary>
		/// Starts the program without a shell and captures its standard output. The output is read
		/// to the end before waiting, so the child cannot stall on a full pipe. Success needs an
		/// exit within 30 s and exit code 0. Process.Start throws when the program is missing.
		/// </summary>
		private static bool Run(string program, string arguments, out string reading)
		{
			reading = string.Empty;
			var startInfo = new ProcessStartInfo(program, arguments);
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			startInfo.RedirectStandardOutput = true;
			using (Process process = Process.Start(startInfo))
			{
				bool result;
				if (process == null)
				{
					result = false;
				}
				else
				{
					reading = process.StandardOutput.ReadToEnd();
					result = (process.WaitForExit(30000) && process.ExitCode == 0);
				}
				return result;
			}
		}

		/// <summary>
		/// Decodes with Unity's LoadImage, shrinks to LargestSide, and encodes JPEG at JpegQuality.
		/// It returns null if the data does not decode or the result is over LargestUpload. The
		/// finally blocks destroy both textures, and the check against decoded avoids destroying
		/// one texture twice when no shrinking happened.
		/// </summary>
		private static byte[] Recode(byte[] data)
		{
			Texture2D decoded = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			byte[] result;
			try
			{
				if (!decoded.LoadImage(data))
				{
					result = null;
				}
				else
				{
					Texture2D sized = ProfileBackground.MaxSided(decoded);
					try
					{
						byte[] jpeg = sized.EncodeToJPG(JpegQuality);
						result = ((jpeg != null && jpeg.Length <= LargestUpload) ? jpeg : null);
					}
					finally
					{
						if (sized != decoded)
						{
							UnityEngine.Object.Destroy(sized);
						}
					}
				}
			}
			finally
			{
				UnityEngine.Object.Destroy(decoded);
			}
			return result;
		}

		/// <summary>
		/// Returns source itself when it already fits. Otherwise it blits to temporary render
		/// textures, shrinking each step by at least half. Example: 5000×3000 → scale 0.5 →
		/// 2500×1500 → scale 0.8192 → 2048×1229. The result is read back as RGB24, with no alpha,
		/// and RenderTexture.active is restored afterwards.
		/// </summary>
		private static Texture2D MaxSided(Texture2D source)
		{
			int width = source.width;
			int height = source.height;
			Texture2D result;
			if (Math.Max(width, height) <= LargestSide)
			{
				result = source;
			}
			else
			{
				RenderTexture active = RenderTexture.active;
				Texture texture = source;
				RenderTexture renderTexture = null;
				while (Math.Max(width, height) > LargestSide)
				{
					float scale = Mathf.Max(0.5f, (float)LargestSide / Math.Max(width, height));
					width = Math.Max(1, Mathf.RoundToInt(width * scale));
					height = Math.Max(1, Mathf.RoundToInt(height * scale));
					RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
					temporary.filterMode = FilterMode.Bilinear;
					Graphics.Blit(texture, temporary);
					if (renderTexture != null)
					{
						RenderTexture.ReleaseTemporary(renderTexture);
					}
					renderTexture = temporary;
					texture = temporary;
				}
				RenderTexture.active = renderTexture;
				Texture2D shrunk = new Texture2D(width, height, TextureFormat.RGB24, false);
				shrunk.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
				shrunk.Apply(false, false);
				RenderTexture.active = active;
				RenderTexture.ReleaseTemporary(renderTexture);
				result = shrunk;
			}
			return result;
		}

		/// <summary>
		/// Status 0 means no usable reply. 200 is success, and 415 gets its own message. On success
		/// the cached metadata is dropped and the item is equipped.
		/// </summary>
		private static void Finish(int status)
		{
			if (ProfileBackground.s_Uploading)
			{
				ProfileBackground.s_Uploading = false;
				UIManager uimanager = Services.UIManager;
				if (uimanager != null)
				{
					uimanager.PopSpinner(SpinnerKey);
				}
				bool succeeded = status == 200;
				ProfileBackground.Feedback(succeeded ? "Background uploaded." : ((status == 415) ? "Stay under 8MB and use a normal image." : "Upload failed."));
				ProfileBackground.Report(succeeded ? "Uploaded." : ("Upload failed: HTTP " + status.ToString()));
				if (succeeded)
				{
					ProfileBackground.DropCache();
					ProfileBackground.Equip();
				}
			}
		}

		/// <summary>
		/// Removing the metadata forces a new fetch. Live overlays showing this user are shown
		/// again, and cell thumbnails reload. Both loops run over copies so the sets can change
		/// meanwhile.
		/// </summary>
		private static void DropCache()
		{
			string souqa = Services.User?.CleanSouqaID;
			if (!string.IsNullOrEmpty(souqa))
			{
				ProfileBackground.s_Meta.Remove(souqa);
				foreach (ProfileBackground profileBackground in new List<ProfileBackground>(ProfileBackground.s_Live))
				{
					if (profileBackground != null && profileBackground.m_Souqa == souqa)
					{
						profileBackground.Show(souqa);
					}
				}
				foreach (RawImage rawImage in new List<RawImage>(ProfileBackground.s_Cells))
				{
					if (rawImage != null)
					{
						ProfileBackground.ShowCellStill(rawImage);
					}
				}
			}
		}

		/// <summary>
		/// Equips only when the purchase bar is active, its upload bar is visible, and the current
		/// user is not already wearing CustomId.
		/// </summary>
		private static void Equip()
		{
			ProfileEditPurchaseBar bar = ProfileBackground.s_Bar;
			if (bar != null && bar.isActiveAndEnabled)
			{
				Transform uploadBar = bar.transform.Find(UploadName);
				if (!(uploadBar == null || !uploadBar.gameObject.activeInHierarchy || Services.User?.UserEntry?.CurrentBackgroundId == CustomId))
				{
					Action onEquipPressed = bar.OnEquipPressed;
					if (onEquipPressed != null)
					{
						onEquipPressed();
					}
				}
			}
		}

		/// <summary>
		/// Reads the first 6 bytes and passes them to AnimatedProfilePicture.IsGif. A short or
		/// unreadable file counts as not a gif.
		/// </summary>
		private static bool IsGif(string path)
		{
			bool result;
			try
			{
				byte[] header = new byte[6];
				using (FileStream fileStream = File.OpenRead(path))
				{
					result = (fileStream.Read(header, 0, header.Length) == header.Length && AnimatedProfilePicture.IsGif(header));
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Compares the first three bytes against a fixed signature.
		/// </summary>
		private static bool LooksLikeJpeg(byte[] data)
		{
			return data != null && data.Length >= 3 && data[0] == byte.MaxValue && data[1] == 216 && data[2] == byte.MaxValue;
		}

		/// <summary>
		/// Requires 8 bytes but compares only the first four against a fixed signature.
		/// </summary>
		private static bool LooksLikePng(byte[] data)
		{
			return data != null && data.Length >= 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71;
		}

		/// <summary>
		/// Wraps the text in double quotes, escaping backslashes and quotes: a"b becomes "a\"b".
		/// </summary>
		private static string Quote(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// Does nothing when there is no UIManager.
		/// </summary>
		private static void Feedback(string text)
		{
			UIManager uimanager = Services.UIManager;
			if (uimanager != null)
			{
				uimanager.ShowFeedback(text);
			}
		}

		/// <summary>
		/// Returns the same text so that callers can log and pass it on in one step.
		/// </summary>
		private static string Report(string text)
		{
			UnityEngine.Debug.Log("ValmetixUploadBG: " + text);
			return text;
		}

		public const string CustomId = "zzJBCustomBgrnd1";

		/// <summary>
		/// In bytes; the user-facing messages call this 8MB.
		/// </summary>
		public const int LargestUpload = 8388608;

		/// <summary>
		/// In pixels, for the longer side. The pickers, convert and MaxSided all use it.
		/// </summary>
		private const int LargestSide = 2048;

		private const int JpegQuality = 90;

		private const float MetaSeconds = 120f;

		/// <summary>
		/// A soft limit: textures still in use are never freed, so more can remain.
		/// </summary>
		private const int KeptTextures = 4;

		private const int KeptGifs = 4;

		/// <summary>
		/// The largest gif width times height accepted, in pixels.
		/// </summary>
		private const int LargestGifArea = 2073600;

		/// <summary>
		/// Decoded pixels per second allowed for a gif; MobileGifBudget applies on mobile
		/// platforms.
		/// </summary>
		private const float DesktopGifBudget = 16000000f;

		private const float MobileGifBudget = 5000000f;

		/// <summary>
		/// Disk-cache size that triggers pruning; pruning goes down to 50331648 bytes.
		/// </summary>
		private const long GifCacheBytes = 67108864L;

		/// <summary>
		/// Most gif frames advanced in a single Update.
		/// </summary>
		private const int MaxCatchUp = 4;

		/// <summary>
		/// These names are looked up with Transform.Find and GameObject.Find, so each must be
		/// unique where it is searched.
		/// </summary>
		private const string OverlayName = "ValmetixProfileBackground";

		private const string UploadName = "ValmetixUploadBackground";

		private const string ReceiverName = "ValmetixProfileBackgroundReceiver";

		private const string SpinnerKey = "valmetix_profile_background";

		private const string UploadIcon = "res://ui/overhaul/sprites/common/Camera";

		private const string RowName = "ValmetixUploadBackgroundRow";

		private const string RowTitle = "UPLOAD BACKGROUND";

		private const string RowValue = "Picture or GIF";

		/// <summary>
		/// Keyed by souqa. An entry with waiters is a request in flight.
		/// </summary>
		private static readonly Dictionary<string, ProfileBackground.CachedMeta> s_Meta = new Dictionary<string, ProfileBackground.CachedMeta>();

		private static readonly Dictionary<string, Texture2D> s_Textures = new Dictionary<string, Texture2D>();

		/// <summary>
		/// A URL present here has a download in flight; the list holds its waiters.
		/// </summary>
		private static readonly Dictionary<string, List<Action<Texture2D>>> s_Loading = new Dictionary<string, List<Action<Texture2D>>>();

		private static readonly List<string> s_Recent = new List<string>();

		private static readonly Dictionary<string, byte[]> s_Gifs = new Dictionary<string, byte[]>();

		private static readonly List<string> s_GifOrder = new List<string>();

		private static readonly Dictionary<string, List<Action<byte[]>>> s_GifLoading = new Dictionary<string, List<Action<byte[]>>>();

		/// <summary>
		/// Overlays between Show and Hide or destruction; IsLive and DropCache scan them.
		/// </summary>
		private static readonly HashSet<ProfileBackground> s_Live = new HashSet<ProfileBackground>();

		/// <summary>
		/// Cell images that show the custom item; IsLive counts their textures as in use.
		/// </summary>
		private static readonly HashSet<RawImage> s_Cells = new HashSet<RawImage>();

		private static bool s_Uploading;

		private static ProfileEditPurchaseBar s_Bar;

		private static Action<string> s_ShowBackground;

		private RawImage m_Image;

		private string m_Souqa;

		/// <summary>
		/// Generation number that async callbacks compare against to discard stale results.
		/// </summary>
		private int m_Request;

		private ProfileBackgroundMeta m_Meta;

		private string m_Url;

		/// <summary>
		/// Either a shared cached texture or m_GifTexture. Fit reads its size.
		/// </summary>
		private Texture2D m_Texture;

		/// <summary>
		/// True when m_Texture is a sprite sheet that Update steps through with m_Timer and
		/// m_Frame.
		/// </summary>
		private bool m_Sheet;

		private float m_Timer;

		private int m_Frame;

		private GifAnimation m_Gif;

		/// <summary>
		/// Owned only by this overlay and destroyed in ClearGif.
		/// </summary>
		private Texture2D m_GifTexture;

		private float m_GifTimer;

		/// <summary>
		/// waiting is non-null while the request is pending. meta is null when there is no usable
		/// background. time is realtimeSinceStartup at completion, or back-dated after a failure
		/// with no response.
		/// </summary>
		private sealed class CachedMeta
		{
			public ProfileBackgroundMeta meta;

			public float time;

			public List<Action<ProfileBackgroundMeta>> waiting;
		}
	}
}

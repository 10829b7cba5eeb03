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
		public static void OnSetBackground(ShopItem item, GARRAREXImage background, Person person)
		{
			if (background == null)
			{
				return;
			}
			string souqa = (person != null) ? person.CleanSouqaID : null;
			bool flag = item != null && item.ID == "zzJBCustomBgrnd1" && !string.IsNullOrEmpty(souqa);
			ProfileBackground component = ProfileBackground.Find(background, flag);
			bool flag2 = component == null;
			if (!flag2)
			{
				if (flag)
				{
					component.Show(souqa);
				}
				else
				{
					component.Hide();
				}
			}
		}

		public static string UploadFile(string path)
		{
			bool uploading = ProfileBackground.s_Uploading;
			string result;
			if (uploading)
			{
				result = "An upload is already running.";
			}
			else
			{
				string problem;
				byte[] raw = ProfileBackground.Prepare(path, out problem);
				bool flag = raw == null;
				if (flag)
				{
					ProfileBackground.Feedback(problem);
					result = problem + " — " + path;
				}
				else
				{
					string text = AnimatedProfilePicture.IsGif(raw) ? "image/gif" : (ProfileBackground.LooksLikePng(raw) ? "image/png" : "image/jpeg");
					ProfileBackground.s_Uploading = true;
					UIManager uimanager = Services.UIManager;
					if (uimanager != null)
					{
						uimanager.PushSpinner("valmetix_profile_background", "", null);
					}
					var httprequest = WebServices.UploadMedia(WebServices.MediaImageType.profile_background, raw, delegate (IWebRequest reply)
					{
						object value = null;
						string url = (reply != null && reply.ResponseData != null && reply.ResponseData.TryGetValue("url", out value)) ? (value as string) : null;
						Uri uri;
						if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
						{
							ProfileBackground.Finish(0);
						}
						else
						{
							string imageId = (reply.ResponseData.TryGetValue("image_id", out value) ? (value as string) : null);
							HTTPRequest httprequest2 = new HTTPRequest(uri, HTTPMethods.Put, delegate (HTTPRequest original, HTTPResponse response)
							{
								int num = (response != null) ? response.StatusCode : 0;
								bool flag2 = num == 200 && text == "image/gif" && !string.IsNullOrEmpty(imageId);
								if (flag2)
								{
									ProfileBackground.RememberGif(imageId, raw);
								}
								ProfileBackground.Finish(num);
							});
							httprequest2.RemoveHeaders();
							httprequest2.SetHeader("Content-Type", text);
							httprequest2.RawData = raw;
							httprequest2.Timeout = TimeSpan.FromSeconds(120.0);
							httprequest2.Send();
						}
					});
					if (httprequest == null)
					{
						ProfileBackground.Finish(0);
					}
					result = "Uploading " + text + " (" + (raw.Length / 1024).ToString() + "KB).";
				}
			}
			return result;
		}

		public static void OnCellThumbnail(RawImage image, ShopItem item)
		{
			bool flag = image == null;
			if (!flag)
			{
				bool flag2 = ProfileBackground.s_Cells.Remove(image);
				if (flag2)
				{
					image.uvRect = new Rect(0f, 0f, 1f, 1f);
				}
				bool flag3 = item != null && item.ID == "zzJBCustomBgrnd1";
				if (flag3)
				{
					ProfileBackground.s_Cells.Add(image);
					ProfileBackground.ShowCellStill(image);
				}
			}
		}

		public static void OnPurchaseBar(ProfileEditPurchaseBar bar, ShopItem item, State_ProfileEdit2.ButtonTypes type)
		{
			bool flag = bar == null;
			if (!flag)
			{
				Transform transform = bar.transform.Find("ValmetixUploadBackground");
				bool flag2 = !(item != null && item.ID == "zzJBCustomBgrnd1" && type == State_ProfileEdit2.ButtonTypes.Background);
				if (flag2)
				{
					bool flag3 = transform != null;
					if (flag3)
					{
						transform.gameObject.SetActive(false);
					}
				}
				else
				{
					GameObject gameObject = (transform != null) ? transform.gameObject : ProfileBackground.CreateUploadBar(bar);
					bool flag4 = gameObject != null;
					if (flag4)
					{
						ProfileBackground.s_Bar = bar;
						gameObject.SetActive(true);
					}
				}
			}
		}

		public static void OnEditor(Panel_ProfileEdit2 panel, Action<string> showBackground)
		{
			ProfileBackground.s_ShowBackground = showBackground;
			ProfileEditCells profileEditCells = (panel != null) ? panel.GetCentralCell(State_ProfileEdit2.ButtonTypes.Pose) : null;
			bool flag = profileEditCells == null;
			if (flag)
			{
				ProfileBackground.Report("Upload row skipped: pose cell not ready.");
			}
			else
			{
				Transform transform = profileEditCells.transform.parent.Find("ValmetixUploadBackgroundRow");
				bool flag2 = GARRAREX.Services.Shop.GetItemSync("zzJBCustomBgrnd1") != null;
				bool flag3 = transform != null || !flag2;
				if (flag3)
				{
					bool flag4 = transform != null;
					if (flag4)
					{
						transform.gameObject.SetActive(flag2);
					}
				}
				else
				{
					ProfileEditCells row = Instantiate<ProfileEditCells>(profileEditCells, profileEditCells.transform.parent);
					row.name = "ValmetixUploadBackgroundRow";
					row.transform.SetSiblingIndex(profileEditCells.transform.GetSiblingIndex() + 1);
					row.ToggleHighlight(false);
					row.ValmetixTitle.text = "UPLOAD BACKGROUND";
					row.SetValue("Picture or GIF", null);
					row.Callback = delegate (State_ProfileEdit2.ButtonTypes buttonType)
					{
						ProfileBackground.OnUploadRow(row);
					};
					ProfileBackground.Report("Upload row added to the editor.");
				}
			}
		}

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

		private static void OnUploadRow(ProfileEditCells row)
		{
			bool flag = ProfileBackground.s_Uploading || row == null;
			if (!flag)
			{
				Action<string> showBackground = ProfileBackground.s_ShowBackground;
				if (showBackground != null)
				{
					showBackground("zzJBCustomBgrnd1");
				}
				row.StartCoroutine(ProfileBackground.PickWhenShown());
			}
		}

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
			Transform transform = (ProfileBackground.s_Bar != null) ? ProfileBackground.s_Bar.transform.Find("ValmetixUploadBackground") : null;
			return transform != null && transform.gameObject.activeInHierarchy;
		}

		private static ProfileBackground Find(GARRAREXImage background, bool create)
		{
			Transform transform = background.transform.Find("ValmetixProfileBackground");
			bool flag = transform != null;
			ProfileBackground result;
			if (flag)
			{
				result = transform.GetComponent<ProfileBackground>();
			}
			else
			{
				bool flag2 = !create;
				if (flag2)
				{
					result = null;
				}
				else
				{
					GameObject gameObject = new GameObject("ValmetixProfileBackground", new Type[]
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
			ProfileBackground profileBackground = this;
			int num = profileBackground.m_Request + 1;
			profileBackground.m_Request = num;
			int request = num;
			this.m_Souqa = souqa;
			ProfileBackground.s_Live.Add(this);
			ProfileBackground.GetMeta(souqa, delegate (ProfileBackgroundMeta meta)
			{
				bool flag = this == null || request != this.m_Request;
				if (!flag)
				{
					bool flag2 = meta == null;
					if (flag2)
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

		private void Display(ProfileBackgroundMeta meta, int request)
		{
			string gif = meta.animated ? ProfileBackground.GifUrlOf(meta) : null;
			string text = gif ?? (meta.animated ? meta.sheet_url : meta.url);
			bool flag = this.m_Texture != null && this.m_Url == text;
			if (flag)
			{
				this.m_Meta = meta;
			}
			else
			{
				ProfileBackground.GetPicture(meta.url, delegate (Texture2D still)
				{
					bool flag2 = this == null || request != this.m_Request || (this.m_Meta == meta && (this.m_Gif != null || this.m_Sheet));
					if (!flag2)
					{
						bool flag3 = still != null;
						if (flag3)
						{
							this.Use(meta, meta.url, still, false);
						}
						else
						{
							bool animated = meta.animated;
							if (!animated)
							{
								this.Clear();
							}
						}
					}
				});
				if (meta.animated)
				{
					bool flag2 = gif == null;
					if (flag2)
					{
						this.ShowSheet(meta, request, "has no gif URL");
					}
					else
					{
						ProfileBackground.FetchGif(gif, delegate (byte[] data)
						{
							bool flag3 = this == null || request != this.m_Request;
							bool flag4 = !flag3;
							if (flag4)
							{
								string problem;
								GifAnimation gifAnimation = ProfileBackground.OpenGif(data, out problem);
								bool flag5 = gifAnimation == null;
								if (flag5)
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

		private void ShowSheet(ProfileBackgroundMeta meta, int request, string problem)
		{
			ProfileBackground.Report("Gif not used (" + problem);
			ProfileBackground.GetPicture(meta.sheet_url, delegate (Texture2D sheet)
			{
				bool flag = !(this == null || request != this.m_Request || sheet == null);
				if (flag)
				{
					this.Use(meta, meta.sheet_url, sheet, true);
				}
			});
		}

		private void ShowGif(ProfileBackgroundMeta meta, string url, GifAnimation gif)
		{
			this.ClearGif();
			this.m_Gif = gif;
			Texture2D texture2D = new Texture2D(gif.Width, gif.Height, TextureFormat.RGBA32, false);
			texture2D.wrapMode = TextureWrapMode.Clamp;
			texture2D.filterMode = FilterMode.Bilinear;
			texture2D.name = "avkgif";
			this.m_GifTexture = texture2D;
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
			bool flag = this.m_GifTimer >= this.m_Gif.DelayOf(this.m_Gif.Current);
			if (flag)
			{
				this.m_GifTimer = 0f;
			}
			bool flag2 = caughtUp > 0;
			if (flag2)
			{
				this.Upload();
			}
		}

		private void Upload()
		{
			this.m_GifTexture.LoadRawTextureData(this.m_Gif.Pixels);
			this.m_GifTexture.Apply(false, false);
		}

		private void ClearGif()
		{
			this.m_Gif = null;
			bool flag = this.m_GifTexture != null;
			if (flag)
			{
				bool flag2 = this.m_Image != null && this.m_Image.texture == this.m_GifTexture;
				if (flag2)
				{
					this.m_Image.texture = null;
				}
				bool flag3 = this.m_Texture == this.m_GifTexture;
				if (flag3)
				{
					this.m_Texture = null;
				}
				UnityEngine.Object.Destroy(this.m_GifTexture);
				this.m_GifTexture = null;
			}
		}

		private static string GifUrlOf(ProfileBackgroundMeta meta)
		{
			bool flag = !meta.url.EndsWith(".jpg", StringComparison.Ordinal);
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				result = meta.url.Substring(0, meta.url.Length - 4) + ".gif";
			}
			return result;
		}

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

		private void Hide()
		{
			this.m_Request++;
			this.m_Souqa = null;
			ProfileBackground.s_Live.Remove(this);
			this.Clear();
		}

		private void Clear()
		{
			this.ClearGif();
			this.m_Meta = null;
			this.m_Url = null;
			this.m_Texture = null;
			this.m_Sheet = false;
			bool flag = this.m_Image != null;
			if (flag)
			{
				this.m_Image.texture = null;
				this.m_Image.enabled = false;
			}
			ProfileBackground.Trim();
		}

		private void Update()
		{
			bool flag = this.m_Image == null || this.m_Meta == null;
			if (!flag)
			{
				bool flag2 = this.m_Gif != null;
				if (flag2)
				{
					this.UpdateGif();
					this.Fit();
				}
				else
				{
					bool flag3 = this.m_Texture == null;
					if (flag3)
					{
						this.Clear();
					}
					else
					{
						bool sheet = this.m_Sheet;
						if (sheet)
						{
							this.m_Timer += Time.unscaledDeltaTime;
							bool flag4 = this.m_Timer >= this.m_Meta.delay;
							if (flag4)
							{
								this.m_Timer = ((this.m_Timer >= this.m_Meta.delay * 2f) ? 0f : (this.m_Timer - this.m_Meta.delay));
								this.m_Frame = (this.m_Frame + 1) % this.m_Meta.frames;
							}
						}
						this.Fit();
					}
				}
			}
		}

		private void Fit()
		{
			Rect rect = this.m_Image.rectTransform.rect;
			Rect uv = new Rect(0f, 0f, 1f, 1f);
			float num = (float)this.m_Texture.width / (float)this.m_Texture.height;
			bool sheet = this.m_Sheet;
			if (sheet)
			{
				uv = ProfileBackground.FrameUv(this.m_Meta, this.m_Texture, this.m_Frame);
				num = (float)this.m_Meta.frame_width / (float)this.m_Meta.frame_height;
			}
			bool flag = this.m_Gif != null;
			if (flag)
			{
				FilterMode filterMode = (Mathf.Max(rect.width / (float)this.m_Gif.Width, rect.height / (float)this.m_Gif.Height) >= 2f) ? FilterMode.Point : FilterMode.Bilinear;
				bool flag2 = this.m_GifTexture.filterMode != filterMode;
				if (flag2)
				{
					this.m_GifTexture.filterMode = filterMode;
				}
			}
			this.m_Image.uvRect = ProfileBackground.CoverUv(uv, num, rect);
		}

		private void OnDestroy()
		{
			this.m_Request++;
			ProfileBackground.s_Live.Remove(this);
			this.ClearGif();
			this.m_Texture = null;
			ProfileBackground.Trim();
		}

		private static void GetMeta(string souqa, Action<ProfileBackgroundMeta> done)
		{
			ProfileBackground.CachedMeta cached;
			bool flag = ProfileBackground.s_Meta.TryGetValue(souqa, out cached);
			if (flag)
			{
				bool flag2 = cached.waiting != null;
				if (flag2)
				{
					cached.waiting.Add(done);
					return;
				}
				bool flag3 = Time.realtimeSinceStartup - cached.time < MetaSeconds;
				if (flag3)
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
				bool flag4 = response != null && response.StatusCode == 200 && !string.IsNullOrEmpty(response.DataAsText);
				if (flag4)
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
				bool flag5 = !ProfileBackground.Valid(meta);
				if (flag5)
				{
					meta = null;
				}
				List<Action<ProfileBackgroundMeta>> waiting = entry.waiting;
				entry.meta = meta;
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

		private static Rect CoverUv(Rect inner, float ratio, Rect rect)
		{
			bool flag = ratio <= 0f || rect.width <= 0f || rect.height <= 0f;
			Rect result;
			if (flag)
			{
				result = inner;
			}
			else
			{
				float num = rect.width / rect.height;
				bool flag2 = ratio > num;
				if (flag2)
				{
					float num2 = inner.width * num / ratio;
					result = new Rect(inner.x + (inner.width - num2) / 2f, inner.y, num2, inner.height);
				}
				else
				{
					float num3 = inner.height * ratio / num;
					result = new Rect(inner.x, inner.y + (inner.height - num3) / 2f, inner.width, num3);
				}
			}
			return result;
		}

		private static Rect FrameUv(ProfileBackgroundMeta meta, Texture2D texture, int frame)
		{
			float num = (float)meta.frame_width / (float)texture.width;
			float num2 = (float)meta.frame_height / (float)texture.height;
			float num3 = 0.5f / (float)texture.width;
			float num4 = 0.5f / (float)texture.height;
			int num5 = frame % meta.columns;
			int num6 = frame / meta.columns;
			return new Rect((float)num5 * num + num3, 1f - (float)(num6 + 1) * num2 + num4, num - 2f * num3, num2 - 2f * num4);
		}

		private static void ShowCellStill(RawImage image)
		{
			string souqa = Services.User?.CleanSouqaID;
			bool flag = string.IsNullOrEmpty(souqa);
			if (!flag)
			{
				ProfileBackground.GetMeta(souqa, delegate (ProfileBackgroundMeta meta)
				{
					bool flag2 = meta == null;
					if (!flag2)
					{
						ProfileBackground.GetPicture(meta.url, delegate (Texture2D still)
						{
							bool flag3 = still != null && image != null && ProfileBackground.s_Cells.Contains(image);
							if (flag3)
							{
								image.texture = still;
								image.uvRect = ProfileBackground.CoverUv(new Rect(0f, 0f, 1f, 1f), (float)still.width / (float)still.height, image.rectTransform.rect);
								ProfileBackground.Touch(meta.url);
							}
						});
					}
				});
			}
		}

		private static bool Valid(ProfileBackgroundMeta meta)
		{
			bool flag = meta == null || !meta.uploaded || string.IsNullOrEmpty(meta.url);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool animated = meta.animated;
				if (animated)
				{
					bool flag2 = string.IsNullOrEmpty(meta.sheet_url) || meta.frames < 2 || meta.columns <= 0 || meta.rows <= 0 || meta.frames > meta.columns * meta.rows || meta.frame_width <= 0 || meta.frame_height <= 0;
					if (flag2)
					{
						meta.animated = false;
					}
				}
				bool flag3 = meta.delay < 0.02f;
				if (flag3)
				{
					meta.delay = 0.1f;
				}
				result = true;
			}
			return result;
		}

		private static void GetPicture(string url, Action<Texture2D> done)
		{
			Texture2D texture2D;
			bool flag = ProfileBackground.s_Textures.TryGetValue(url, out texture2D) && texture2D != null;
			if (flag)
			{
				ProfileBackground.Touch(url);
				done(texture2D);
			}
			else
			{
				List<Action<Texture2D>> list;
				bool flag2 = ProfileBackground.s_Loading.TryGetValue(url, out list);
				if (flag2)
				{
					list.Add(done);
				}
				else
				{
					ProfileBackground.s_Loading[url] = new List<Action<Texture2D>>
					{
						done
					};
					new HTTPRequest(new Uri(url), HTTPMethods.Get, delegate (HTTPRequest original, HTTPResponse response)
					{
						List<Action<Texture2D>> list3 = ProfileBackground.s_Loading[url];
						ProfileBackground.s_Loading.Remove(url);
						Texture2D texture2D2 = null;
						bool flag3 = response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length != 0;
						if (flag3)
						{
							Texture2D texture2D3 = new Texture2D(2, 2, TextureFormat.RGBA32, false);
							bool flag4 = texture2D3.LoadImage(response.Data, true);
							if (flag4)
							{
								texture2D3.wrapMode = TextureWrapMode.Clamp;
								texture2D3.filterMode = FilterMode.Bilinear;
								texture2D3.name = "avkbg";
								ProfileBackground.s_Textures[url] = texture2D3;
								ProfileBackground.Touch(url);
								texture2D2 = texture2D3;
							}
							else
							{
								UnityEngine.Object.Destroy(texture2D3);
							}
						}
						foreach (Action<Texture2D> action2 in list3)
						{
							action2(texture2D2);
						}
						ProfileBackground.Trim();
					})
					{
						Timeout = TimeSpan.FromSeconds(60.0)
					}.Send();
				}
			}
		}

		internal static GifAnimation OpenGif(byte[] data, out string problem)
		{
			problem = null;
			GifAnimation gifAnimation = GifAnimation.Parse(data, 2073600);
			bool flag = data == null;
			if (flag)
			{
				problem = "gif empty";
			}
			else
			{
				bool flag2 = gifAnimation == null;
				if (flag2)
				{
					problem = ((data.Length >= 10 && (long)((int)data[6] | (int)data[7] << 8) * (long)((int)data[8] | (int)data[9] << 8) > 2073600L) ? ("gif bigger than " + 2073600.ToString() + "px") : "gif unusable");
				}
				else
				{
					bool flag3 = gifAnimation.PixelsPerSecond > (float)((!Application.isMobilePlatform) ? 16000000 : 5000000);
					if (flag3)
					{
						problem = "gif decodes to " + (gifAnimation.PixelsPerSecond / 1000000f).ToString("0.0") + "M pixels a second";
						gifAnimation = null;
					}
				}
			}
			return gifAnimation;
		}

		internal static void FetchGif(string url, Action<byte[]> done)
		{
			byte[] array;
			bool flag = ProfileBackground.s_Gifs.TryGetValue(url, out array);
			if (flag)
			{
				ProfileBackground.KeepGif(url, array);
				done(array);
			}
			else
			{
				string text = ProfileBackground.CachedFile(url);
				byte[] array2 = ProfileBackground.ReadCache(text);
				bool flag2 = array2 != null;
				if (flag2)
				{
					ProfileBackground.KeepGif(url, array2);
					done(array2);
				}
				else
				{
					List<Action<byte[]>> list;
					bool flag3 = ProfileBackground.s_GifLoading.TryGetValue(url, out list);
					if (flag3)
					{
						list.Add(done);
					}
					else
					{
						ProfileBackground.s_GifLoading[url] = new List<Action<byte[]>>
						{
							done
						};
						new HTTPRequest(new Uri(url), HTTPMethods.Get, delegate (HTTPRequest original, HTTPResponse response)
						{
							List<Action<byte[]>> list2 = ProfileBackground.s_GifLoading[url];
							ProfileBackground.s_GifLoading.Remove(url);
							byte[] array3 = (response != null && response.StatusCode == 200 && response.Data != null && response.Data.Length != 0) ? response.Data : null;
							bool flag4 = array3 != null;
							if (flag4)
							{
								ProfileBackground.KeepGif(url, array3);
								ProfileBackground.WriteCache(text, array3);
							}
							foreach (Action<byte[]> action2 in list2)
							{
								action2(array3);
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

		private static void KeepGif(string url, byte[] data)
		{
			ProfileBackground.s_Gifs[url] = data;
			ProfileBackground.s_GifOrder.Remove(url);
			ProfileBackground.s_GifOrder.Add(url);
			while (ProfileBackground.s_GifOrder.Count > 4)
			{
				ProfileBackground.s_Gifs.Remove(ProfileBackground.s_GifOrder[0]);
				ProfileBackground.s_GifOrder.RemoveAt(0);
			}
		}

		private static string CachedFile(string url)
		{
			string text = url.Substring(url.LastIndexOf('/') + 1);
			bool flag = text.Length < 5 || !text.EndsWith(".gif", StringComparison.Ordinal);
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				foreach (char c in text)
				{
					bool flag2 = !char.IsLetterOrDigit(c) && c != '_' && c != '-' && c != '.';
					if (flag2)
					{
						return null;
					}
				}
				result = Path.Combine(Application.temporaryCachePath, "valmetix_profile_gifs", text);
			}
			return result;
		}

		private static byte[] ReadCache(string file)
		{
			byte[] result;
			try
			{
				bool flag = file == null || !File.Exists(file);
				if (flag)
				{
					result = null;
				}
				else
				{
					byte[] array = File.ReadAllBytes(file);
					File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
					result = ((array.Length != 0) ? array : null);
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		private static void WriteCache(string file, byte[] data)
		{
			bool flag = file == null || data == null;
			if (!flag)
			{
				try
				{
					string directoryName = Path.GetDirectoryName(file);
					Directory.CreateDirectory(directoryName);
					string text = file + ".new";
					File.WriteAllBytes(text, data);
					bool flag2 = File.Exists(file);
					if (flag2)
					{
						File.Delete(file);
					}
					File.Move(text, file);
					FileInfo[] files = new DirectoryInfo(directoryName).GetFiles("*.gif");
					long num = 0L;
					foreach (FileInfo fileInfo in files)
					{
						num += fileInfo.Length;
					}
					bool flag3 = num <= 67108864L;
					if (!flag3)
					{
						Array.Sort<FileInfo>(files, delegate (FileInfo first, FileInfo second)
						{
							return first.LastWriteTimeUtc.CompareTo(second.LastWriteTimeUtc);
						});
						foreach (FileInfo fileInfo2 in files)
						{
							bool flag4 = num <= 50331648L;
							if (flag4)
							{
								break;
							}
							bool flag5 = fileInfo2.FullName != file;
							if (flag5)
							{
								num -= fileInfo2.Length;
								fileInfo2.Delete();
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

		private static void Touch(string url)
		{
			ProfileBackground.s_Recent.Remove(url);
			ProfileBackground.s_Recent.Add(url);
		}

		private static bool IsLive(Texture2D texture)
		{
			foreach (ProfileBackground profileBackground in ProfileBackground.s_Live)
			{
				bool flag = profileBackground != null && profileBackground.m_Texture == texture;
				if (flag)
				{
					return true;
				}
			}
			ProfileBackground.s_Cells.RemoveWhere((RawImage cell) => cell == null);
			foreach (RawImage rawImage in ProfileBackground.s_Cells)
			{
				bool flag2 = rawImage.texture == texture;
				if (flag2)
				{
					return true;
				}
			}
			return false;
		}

		private static void Trim()
		{
			ProfileBackground.s_Live.RemoveWhere((ProfileBackground player) => player == null);
			int num = ProfileBackground.s_Recent.Count - 4;
			for (int i = 0; i < ProfileBackground.s_Recent.Count; i++)
			{
				bool flag = num <= 0;
				if (flag)
				{
					break;
				}
				string text = ProfileBackground.s_Recent[i];
				Texture2D texture2D;
				bool flag2 = !ProfileBackground.s_Textures.TryGetValue(text, out texture2D) || texture2D == null;
				if (flag2)
				{
					ProfileBackground.s_Textures.Remove(text);
					ProfileBackground.s_Recent.RemoveAt(i--);
					num--;
				}
				else
				{
					bool flag3 = ProfileBackground.IsLive(texture2D);
					if (!flag3)
					{
						ProfileBackground.s_Textures.Remove(text);
						ProfileBackground.s_Recent.RemoveAt(i--);
						UnityEngine.Object.Destroy(texture2D);
						num--;
					}
				}
			}
		}

		private static GameObject CreateUploadBar(ProfileEditPurchaseBar bar)
		{
			Transform transform = bar.transform.Find("ValmetixProfileBackgroundReceiver");
			bool flag = transform == null;
			GameObject result;
			if (flag)
			{
				ProfileBackground.Report("Upload bar skipped: no clone source.");
				result = null;
			}
			else
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(transform.gameObject, transform.parent);
				gameObject.name = "ValmetixUploadBackground";
				gameObject.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
				Button component = gameObject.GetComponent<Button>();
				bool flag2 = component != null;
				if (flag2)
				{
					component.onClick = new Button.ButtonClickedEvent();
					component.onClick.AddListener(new UnityAction(ProfileBackground.OnUploadPressed));
					component.interactable = true;
				}
				foreach (CanvasGroup canvasGroup in gameObject.GetComponentsInChildren<CanvasGroup>(true))
				{
					canvasGroup.alpha = 1f;
				}
				foreach (GARRAREXImage lkwdimage in gameObject.GetComponentsInChildren<GARRAREXImage>(true))
				{
					bool flag3 = lkwdimage.name == "EquipIcon";
					if (flag3)
					{
						lkwdimage.LoadImage("res://ui/overhaul/sprites/common/Camera", null, null);
					}
				}
				ProfileBackground.Report("Upload bar added to the shop.");
				result = gameObject;
			}
			return result;
		}

		private static void OnUploadPressed()
		{
			bool uploading = ProfileBackground.s_Uploading;
			bool flag = !uploading;
			if (flag)
			{
				try
				{
					string path;
					RuntimePlatform platform = Application.platform;
					switch (platform)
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
					string text = path;
					ProfileBackground.Report(string.IsNullOrEmpty(text) ? "No image picked." : ProfileBackground.UploadFile(text));
				}
				catch (Exception exception)
				{
					UnityEngine.Debug.LogException(exception);
					ProfileBackground.Feedback("Upload failed.");
				}
			}
		}

		private static string Choose(string picker)
		{
			MethodInfo method = typeof(ProfilePicture).GetMethod(picker, BindingFlags.Static | BindingFlags.NonPublic);
			return ((method != null) ? method.Invoke(null, null) : null) as string;
		}

		private static void PickOnIos()
		{
			bool flag = GameObject.Find("ValmetixProfileBackgroundReceiver") == null;
			if (flag)
			{
				GameObject gameObject = new GameObject("ValmetixProfileBackgroundReceiver");
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<ProfileBackgroundReceiver>();
			}
			IosImagePicker.Pick("ValmetixProfileBackgroundReceiver", "OnAndroidPicked", 2048);
			ProfileBackground.Report("Opening photo library.");
		}

		private static void PickOnAndroid()
		{
			bool flag = GameObject.Find("ValmetixProfileBackgroundReceiver") == null;
			if (flag)
			{
				GameObject gameObject = new GameObject("ValmetixProfileBackgroundReceiver");
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<ProfileBackgroundReceiver>();
			}
			using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject @static = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.avakingame.pixelwars.ProfileImagePicker"))
					{
						androidJavaClass2.CallStatic("pick", new object[]
						{
							@static,
							"ValmetixProfileBackgroundReceiver",
							"OnAndroidPicked",
							2048
						});
						ProfileBackground.Report("Opening gallery.");
					}
				}
			}
		}

		private static byte[] Prepare(string path, out string problem)
		{
			problem = "File not found.";
			FileInfo fileInfo = new FileInfo(path);
			bool flag = !fileInfo.Exists;
			byte[] result;
			if (flag)
			{
				result = null;
			}
			else
			{
				bool flag2 = ProfileBackground.IsGif(path);
				if (flag2)
				{
					bool flag3 = fileInfo.Length > 8388608L;
					if (flag3)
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
					bool flag4 = Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
					if (flag4)
					{
						string text = ProfileBackground.ToPortraitJpeg(path);
						bool flag5 = text != null;
						if (flag5)
						{
							path = text;
						}
						fileInfo = new FileInfo(path);
					}
					bool flag6 = fileInfo.Length > 134217728L;
					if (flag6)
					{
						problem = "That file is over 128MB.";
						result = null;
					}
					else
					{
						byte[] array = File.ReadAllBytes(path);
						bool flag7 = array.Length <= 8388608L && (ProfileBackground.LooksLikeJpeg(array) || ProfileBackground.LooksLikePng(array));
						if (flag7)
						{
							result = array;
						}
						else
						{
							byte[] array2 = ProfileBackground.Recode(array);
							bool flag8 = array2 == null;
							if (flag8)
							{
								problem = "Could not read that image.";
								result = null;
							}
							else
							{
								result = array2;
							}
						}
					}
				}
			}
			return result;
		}

		private static string ToPortraitJpeg(string path)
		{
			string text = Path.Combine(Application.temporaryCachePath, "valmetix_background_jpg.jpg");
			string action;
			try
			{
				bool flag = File.Exists(text);
				if (flag)
				{
					File.Delete(text);
				}
				string text2;
				if (ProfileBackground.LongSide(path) <= 2048)
				{
					text2 = "";
				}
				else
				{
					string str = " -resize ";
					int num = 2048;
					text2 = str + num.ToString();
				}
				string text3 = text2;
				bool flag2 = !ProfileBackground.Run("-auto-orient -quality " + 90.ToString() + text3 + " " + ProfileBackground.Quote(path) + " " + ProfileBackground.Quote(text), out action);
				if (flag2)
				{
					action = null;
				}
				else
				{
					action = (File.Exists(text) ? text : null);
				}
			}
			catch (Exception)
			{
				action = null;
			}
			return action;
		}

		private static int LongSide(string path)
		{
			string text;
			bool flag = !ProfileBackground.Run("-hide_banner -v error -select_streams v:0 -show_entries stream=width,height -of default=noprint_wrappers=1 " + ProfileBackground.Quote(path), out text);
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				int num = 0;
				char[] separator = new char[]
				{
					'\n'
				};
				foreach (string text2 in text.Split(separator, StringSplitOptions.None))
				{
					char[] separator2 = new char[]
					{
						':'
					};
					string[] array = text2.Trim().Split(separator2, StringSplitOptions.None);
					int num2;
					if (array.Length == 2 && array[0].StartsWith("width", StringComparison.Ordinal) && int.TryParse(array[1].Trim(), out num2))
					{
						num = Math.Max(num, num2);
					}
				}
				result = num;
			}
			return result;
		}

		private static bool Run(string arguments, out string reading)
		{
			reading = string.Empty;
			var startInfo = new ProcessStartInfo("ffmpeg", arguments);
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

		private static byte[] Recode(byte[] data)
		{
			Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			byte[] result;
			try
			{
				bool flag = !texture2D.LoadImage(data);
				if (flag)
				{
					result = null;
				}
				else
				{
					Texture2D texture2D2 = ProfileBackground.MaxSided(texture2D);
					try
					{
						byte[] array = texture2D2.EncodeToJPG(90);
						result = ((array != null && array.Length <= 8388608) ? array : null);
					}
					finally
					{
						bool flag2 = texture2D2 != texture2D;
						if (flag2)
						{
							UnityEngine.Object.Destroy(texture2D2);
						}
					}
				}
			}
			finally
			{
				UnityEngine.Object.Destroy(texture2D);
			}
			return result;
		}

		private static Texture2D MaxSided(Texture2D source)
		{
			int num = source.width;
			int num2 = source.height;
			bool flag = Math.Max(num, num2) <= 2048;
			Texture2D result;
			if (flag)
			{
				result = source;
			}
			else
			{
				RenderTexture active = RenderTexture.active;
				Texture texture = source;
				RenderTexture renderTexture = null;
				while (Math.Max(num, num2) > 2048)
				{
					float num3 = Mathf.Max(0.5f, 2048f / (float)Math.Max(num, num2));
					num = Math.Max(1, Mathf.RoundToInt((float)num * num3));
					num2 = Math.Max(1, Mathf.RoundToInt((float)num2 * num3));
					RenderTexture temporary = RenderTexture.GetTemporary(num, num2, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
					temporary.filterMode = FilterMode.Bilinear;
					Graphics.Blit(texture, temporary);
					bool flag2 = renderTexture != null;
					if (flag2)
					{
						RenderTexture.ReleaseTemporary(renderTexture);
					}
					renderTexture = temporary;
					texture = temporary;
				}
				RenderTexture.active = renderTexture;
				Texture2D texture2D = new Texture2D(num, num2, TextureFormat.RGB24, false);
				texture2D.ReadPixels(new Rect(0f, 0f, (float)num, (float)num2), 0, 0);
				texture2D.Apply(false, false);
				RenderTexture.active = active;
				RenderTexture.ReleaseTemporary(renderTexture);
				result = texture2D;
			}
			return result;
		}

		private static void Finish(int status)
		{
			bool flag = !ProfileBackground.s_Uploading;
			if (!flag)
			{
				ProfileBackground.s_Uploading = false;
				UIManager uimanager = Services.UIManager;
				if (uimanager != null)
				{
					uimanager.PopSpinner("valmetix_profile_background");
				}
				bool flag2 = status == 200;
				ProfileBackground.Feedback(flag2 ? "Background uploaded." : ((status == 415) ? "Stay under 8MB and use a normal image." : "Upload failed."));
				ProfileBackground.Report(flag2 ? "Uploaded." : ("Upload failed: HTTP " + status.ToString()));
				if (flag2)
				{
					ProfileBackground.DropCache();
					ProfileBackground.Equip();
				}
			}
		}

		private static void DropCache()
		{
			string souqa = Services.User?.CleanSouqaID;
			bool flag = string.IsNullOrEmpty(souqa);
			if (!flag)
			{
				ProfileBackground.s_Meta.Remove(souqa);
				foreach (ProfileBackground profileBackground in new List<ProfileBackground>(ProfileBackground.s_Live))
				{
					bool flag2 = profileBackground != null && profileBackground.m_Souqa == souqa;
					if (flag2)
					{
						profileBackground.Show(souqa);
					}
				}
				foreach (RawImage rawImage in new List<RawImage>(ProfileBackground.s_Cells))
				{
					bool flag3 = rawImage != null;
					if (flag3)
					{
						ProfileBackground.ShowCellStill(rawImage);
					}
				}
			}
		}

		private static void Equip()
		{
			ProfileEditPurchaseBar bar = ProfileBackground.s_Bar;
			bool flag = bar == null || !bar.isActiveAndEnabled;
			if (!flag)
			{
				Transform transform = bar.transform.Find("ValmetixUploadBackground");
				bool flag2 = transform == null || !transform.gameObject.activeInHierarchy || Services.User?.UserEntry?.CurrentBackgroundId == "zzJBCustomBgrnd1";
				if (!flag2)
				{
					Action onEquipPressed = bar.OnEquipPressed;
					if (onEquipPressed != null)
					{
						onEquipPressed();
					}
				}
			}
		}

		private static bool IsGif(string path)
		{
			bool result;
			try
			{
				byte[] array = new byte[6];
				using (FileStream fileStream = File.OpenRead(path))
				{
					result = (fileStream.Read(array, 0, array.Length) == array.Length && AnimatedProfilePicture.IsGif(array));
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		private static bool LooksLikeJpeg(byte[] data)
		{
			return data != null && data.Length >= 3 && data[0] == byte.MaxValue && data[1] == 216 && data[2] == byte.MaxValue;
		}

		private static bool LooksLikePng(byte[] data)
		{
			return data != null && data.Length >= 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71;
		}

		private static string Quote(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		private static void Feedback(string text)
		{
			UIManager uimanager = Services.UIManager;
			if (uimanager != null)
			{
				uimanager.ShowFeedback(text);
			}
		}

		private static string Report(string text)
		{
			UnityEngine.Debug.Log("ValmetixUploadBG: " + text);
			return text;
		}

		public const string CustomId = "zzJBCustomBgrnd1";

		public const int LargestUpload = 8388608;

		private const int LargestSide = 2048;

		private const int JpegQuality = 90;

		private const float MetaSeconds = 120f;

		private const int KeptTextures = 4;

		private const int KeptGifs = 4;

		private const int LargestGifArea = 2073600;

		private const float DesktopGifBudget = 16000000f;

		private const float MobileGifBudget = 5000000f;

		private const long GifCacheBytes = 67108864L;

		private const int MaxCatchUp = 4;

		private const string OverlayName = "ValmetixProfileBackground";

		private const string UploadName = "ValmetixUploadBackground";

		private const string ReceiverName = "ValmetixProfileBackgroundReceiver";

		private const string SpinnerKey = "valmetix_profile_background";

		private const string UploadIcon = "res://ui/overhaul/sprites/common/Camera";

		private const string RowName = "ValmetixUploadBackgroundRow";

		private const string RowTitle = "UPLOAD BACKGROUND";

		private const string RowValue = "Picture or GIF";

		private static readonly Dictionary<string, ProfileBackground.CachedMeta> s_Meta = new Dictionary<string, ProfileBackground.CachedMeta>();

		private static readonly Dictionary<string, Texture2D> s_Textures = new Dictionary<string, Texture2D>();

		private static readonly Dictionary<string, List<Action<Texture2D>>> s_Loading = new Dictionary<string, List<Action<Texture2D>>>();

		private static readonly List<string> s_Recent = new List<string>();

		private static readonly Dictionary<string, byte[]> s_Gifs = new Dictionary<string, byte[]>();

		private static readonly List<string> s_GifOrder = new List<string>();

		private static readonly Dictionary<string, List<Action<byte[]>>> s_GifLoading = new Dictionary<string, List<Action<byte[]>>>();

		private static readonly HashSet<ProfileBackground> s_Live = new HashSet<ProfileBackground>();

		private static readonly HashSet<RawImage> s_Cells = new HashSet<RawImage>();

		private static bool s_Uploading;

		private static ProfileEditPurchaseBar s_Bar;

		private static Action<string> s_ShowBackground;

		private RawImage m_Image;

		private string m_Souqa;

		private int m_Request;

		private ProfileBackgroundMeta m_Meta;

		private string m_Url;

		private Texture2D m_Texture;

		private bool m_Sheet;

		private float m_Timer;

		private int m_Frame;

		private GifAnimation m_Gif;

		private Texture2D m_GifTexture;

		private float m_GifTimer;

		private sealed class CachedMeta
		{
			public ProfileBackgroundMeta meta;

			public float time;

			public List<Action<ProfileBackgroundMeta>> waiting;
		}
	}
}

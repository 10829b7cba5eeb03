/*
 * Shows a person's avatar model, an optional pet model and a background image in a profile view.
 * Initialise picks the avatar config, sets the name and starts a coroutine that waits a frame,
 * requests the avatar load and then sets up the pet. When the avatar finishes loading,
 * OnAvakinLoaded stores the controller, adds a reflection probe, applies the mood and starts the
 * pose animation. SetBgImage records the chosen item in m_LastBgItem, and OnBgLoaded later reads
 * it to lay the image out by subcategory.
 */
using System;
using System.Collections;
using Brivator;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Valmetix;

namespace GARRAREX.UI {
	public class ProfileAvakinPanel : MonoBehaviour {
		/// <summary>
		/// Tint used while a background is loading; OnBgLoaded sets the image to white after a
		/// successful load.
		/// </summary>
		private static Color DefaultBgColour = new Color(0.16470589f, 0.15294118f, 0.17254902f);

		/// <summary>
		/// X offset for the avatar when a pet is shown; without a pet the avatar sits at x = 0.
		/// </summary>
		private const float AvakinOffset = 84f;
		[SerializeField]
		private RectTransform m_Rect;
		[SerializeField]
		private LKWDUIModel m_Avakin;
		[SerializeField]
		private LKWDUIModel m_Petkin;
		[SerializeField]
		private RectTransform m_AvakinRect;
		[SerializeField]
		private GameObject m_NameArea;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField]
		private GARRAREXImage m_ImgBg;
		[SerializeField]
		private LKWDUIInputRotator m_InputRotator;
		[SerializeField]
		private GameObject m_BtnPreview;

		/// <summary>
		/// Item from the latest SetBgImage call; OnBgLoaded reads its subcategory, so a later call
		/// decides the layout for any load still pending.
		/// </summary>
		private ShopItem m_LastBgItem;

		public Action OnPreviewPressed;
		private Person m_Person;
		/// <summary>
		/// Stays null until OnAvakinLoaded runs or RefreshMood picks it up from the model, and
		/// while it is null UpdateAvakinConfig does nothing.
		/// </summary>
		private AvakinController m_Controller;

		public void Initialise(Person person, ShopItem petkin) {
			m_Person = person;

			// The signed-in user's config comes from person.CurrentConfig, and anyone else's from
			// Avakins.CurrentConfig; with a null config neither the name nor the models are
			// touched.
			var config = person.CurrentConfig;
			if (person != Services.User) {
				config = person.Avakins.CurrentConfig;
			}

			if (config != null) {
				m_TxtName.text = config.Config.Name;
				StartCoroutine(DelayedInitialise(config, petkin));
			}
		}

		private IEnumerator DelayedInitialise(ConfigHolder person, ShopItem petkin) {
			yield return null;

			m_Avakin.LoadAvakin(person.Config, "Profile", true, OnAvakinLoaded);

			// The avatar load request goes out before the pet setup runs, and the pet setup
			// finishes inside this coroutine.
			yield return SetPetkinAsync(petkin);
		}

		public void KillModels() {
			m_Avakin.ResetComponent();
			m_Petkin.ResetComponent();
		}

		public void SetPetkin(ShopItem petkin) {
			StartCoroutine(SetPetkinAsync(petkin));
		}

		IEnumerator SetPetkinAsync(ShopItem petkin) {
			if (petkin != null) {
				// A non-null item from any other category is swapped for a fixed pet item fetched
				// from the shop before loading.
				if (petkin.CategoryAsString != "Petkins") {
					var petkinFuture = Services.Shop.GetItemAsync("1NLTTUHTWJ97");
					yield return petkinFuture;

					petkin = petkinFuture.Get();
				}

				m_Petkin.gameObject.SetActive(true);
				m_Petkin.LoadPetkin(petkin, OnPetkinLoaded);
			} else {
				m_Petkin.gameObject.SetActive(false);
			}

			// With a pet the avatar is placed at (84, 80), and without one at (0, 80).
			m_AvakinRect.anchoredPosition = new Vector2(petkin != null ? AvakinOffset : 0, 80);
		}

		public void UpdateAvakinConfig() {
			if (m_Person == Services.User && m_Controller != null) {
				AvakinConfig avakinConfig = m_Person.CurrentConfig.Config;
				// Reloads only when the loaded controller's config differs from the user's current
				// one.
				if (!m_Controller.m_AvakinConfig.Equals(avakinConfig)) {
					m_Avakin.LoadAvakin(avakinConfig, "Profile", true, OnAvakinLoaded);
				}
			}
		}

		public void UpdateAnimation(ShopItem item) {
			if (item != null) {
				// Only the first animation item's bundle is played.
				string bundleName = item.AnimationParams.AnimationItems[0].BundleName;
				m_Avakin.AvakinController.PlayAction(bundleName, true, true);
			}
			else {
				m_Avakin.AvakinController.StopActionAnimation();
			}
		}

		private void OnAvakinLoaded(AvakinController controller) {
			m_Controller = controller;
			SetReflectionProbe();

			RefreshMood();

			// An empty pose id stops any running action animation instead of looking one up.
			if (!string.IsNullOrEmpty(m_Person.UserEntry.CurrentPoseId)) {
                Services.Shop.GetItemAsync(m_Person.UserEntry.CurrentPoseId, future => {
                    var item = future.Get();
                    UpdateAnimation(item);
                });
            } else {
                UpdateAnimation(null);
            }
        }

		private void OnPetkinLoaded(PetkinController controller) {
			SetPetkinReflectionProbe();
		}

		public void SetReflectionProbe() {
			var renderers = m_Controller.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers) {
				renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Simple;
			}

			// Each call creates a new probe instance under the avatar, and each avatar load
			// triggers one call.
			var obj = Instantiate(UnityEngine.Resources.Load<GameObject>("UI/Overhaul/Misc/ProfileReflectionProbe"));
			obj.SetParentObject(m_Controller.gameObject);
		}

		private void SetPetkinReflectionProbe() {
			var probe = Instantiate(UnityEngine.Resources.Load<GameObject>("UI/Overhaul/Misc/ProfileReflectionProbe"));
			probe.SetParentObject(m_Petkin.PetkinController.gameObject);

			var renderers = m_Petkin.PetkinController.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers) {
				// Renderers whose probe usage is Off keep it off; all the others are anchored to
				// the new probe.
				if (renderer.reflectionProbeUsage != UnityEngine.Rendering.ReflectionProbeUsage.Off) {
					renderer.probeAnchor = probe.transform;
					renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Simple;
				}
			}
		}

		public void RefreshMood() {
			// Lets RefreshMood work when it is called before OnAvakinLoaded has stored the
			// controller.
			if (m_Controller == null) {
				m_Controller = m_Avakin.AvakinController;
			}

			if (m_Controller != null) {
				if (m_Person != null) {
					eMood mood = eMood.None;
					// Maps the profile mood onto the model's mood enum, with Sexy becoming
					// Seductive; any value not listed stays None.
					switch (m_Person.Details.Mood) {
						case Person.eMood.Neutral:
							mood = eMood.Neutral;
							break;
						case Person.eMood.Happy:
							mood = eMood.Happy;
							break;
						case Person.eMood.Sad:
							mood = eMood.Sad;
							break;
						case Person.eMood.Ecstatic:
							mood = eMood.Ecstatic;
							break;
						case Person.eMood.Bored:
							mood = eMood.Bored;
							break;
						case Person.eMood.Angry:
							mood = eMood.Angry;
							break;
						case Person.eMood.Sexy:
							mood = eMood.Seductive;
							break;
					}

					m_Controller.ChangeMood(mood);
				}
			}
		}

		public void SetBgImage(ShopItem item) {
			Valmetix.ProfileBackground.OnSetBackground(item, m_ImgBg, m_Person);

			// An item outside the "background" category is replaced by a fixed item fetched
			// synchronously; if that lookup gives null, the sprite is cleared.
			if (item.CategoryAsString != "background") {
				item = Services.Shop.GetItemSync("DMOmGx7RnhyFqX9p");
			}

			m_ImgBg.color = DefaultBgColour;

			if (item != null) {
				m_LastBgItem = item;

				// A badge item that has levels shows its first level's image; other items show
				// their regular thumbnail.
				if (m_LastBgItem.BadgeItemData != null && m_LastBgItem.BadgeItemData.Levels != null && m_LastBgItem.BadgeItemData.Levels.Count > 0) {
					m_ImgBg.LoadImage(m_LastBgItem.BadgeItemData.Levels[0].ImageUrl, OnBgLoaded, new GARRAREXImage.ImageSettings(false, false));
				} else {
					m_ImgBg.LoadImage(item, OnBgLoaded, new GARRAREXImage.ImageSettings(ShopItem.ThumbnailSize.REGULAR, false, false));
				}
			} else {
				m_ImgBg.sprite = null;
			}
		}

		private void OnBgLoaded(bool success) {
			// After a failed load the image keeps the default tint and its previous layout.
			if (success) {
				try {
					var subCategory = m_LastBgItem.SubcategoryAsString;
					// An unlisted subcategory leaves the type and size unchanged, but the image
					// still turns white.
					switch (subCategory) {
						case "Simple":
						case "simple":
							m_ImgBg.type = Image.Type.Simple;
							ResetImgBgSize();
							break;
						case "Tiled":
						case "tiled":
							m_ImgBg.type = Image.Type.Tiled;
							ResetImgBgSize();

							if (m_ImgBg.sprite != null && m_ImgBg.rectTransform != null) {
								m_ImgBg.sprite.texture.wrapMode = TextureWrapMode.Repeat;
								var uvRect = new Rect(m_ImgBg.uvRect);
								var size = m_ImgBg.rectTransform.rect;
								// The UV size repeats the texture across the rect; for example, a
								// 1024×768 rect with a 256×256 texture gives a UV size of 4×3.
								uvRect.width = size.width/m_ImgBg.sprite.texture.width;
								uvRect.height = size.height/m_ImgBg.sprite.texture.height;
								m_ImgBg.uvRect = uvRect;
							}
							break;
						case "Image":
						case "image":
							m_ImgBg.type = Image.Type.Simple;

							// Panels at least 1024 wide stretch the image; narrower ones get a
							// centred image 1024 wide and as tall as the screen, which extends
							// past the panel's sides.
							if (m_Rect.rect.width >= 1024) {
								ResetImgBgSize();
							} else {
								m_ImgBg.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
								m_ImgBg.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
								m_ImgBg.rectTransform.sizeDelta = new Vector2(1024f, Services.UIManager.ScreenSize.y);
							}
							break;
					}
				} catch {
					m_ImgBg.type = Image.Type.Simple;
					LogService.LogError($"Subcategory for this background is wrong {m_LastBgItem.ID}", null);
				}

				m_ImgBg.color = Color.white;
			}
		}

		/// <summary>
		/// Stretches the image to fill its parent exactly.
		/// </summary>
		private void ResetImgBgSize() {
			m_ImgBg.rectTransform.anchorMin = new Vector2(0, 0);
			m_ImgBg.rectTransform.anchorMax = new Vector2(1, 1);
			m_ImgBg.rectTransform.sizeDelta = new Vector2(0, 0);
		}

		public void ToggleButtons(bool state) {
			m_BtnPreview.SetActive(state);
		}

		public void ToggleNameArea(bool state) {
			m_NameArea.SetActive(state);
		}

		public void ToggleInputRotator(bool state) {
			m_InputRotator.enabled = state;
		}

		public void OnBtnPreview() {
			OnPreviewPressed.AttemptInvoke();
		}
	}
}

/*
 * Configures a GARRAREXImage from element data or from an existing Unity Image. It covers sprite
 * path, colour, fill settings, masking, flipping and a loading spinner. Settings are first kept in
 * fields. PopulateComponent copies them onto the component and starts the sprite load.
 * UpdateElement and later setters re-apply them to the component once it exists, and data events
 * change colour, fill, image path and loading state at runtime. ResetComponent releases the
 * sprites taken from ResourceController, including the override sprite whose packing tag
 * PopulateComponent recorded. GetDefinition, a static method, builds the dictionary that describes
 * a new image element.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Elements
{
	public class GARRAREXImageElement : AbstractHomebrewElement
	{
		public Image.Type ImageType { get; set; }
		/// <summary>
		/// Changes smaller than float.Epsilon are ignored. The setter writes to _imageComponent
		/// without a null check, so the component must be populated first. Example: going from 1 to
		/// 0.25 with FillDuration 0.3 waits FillDelay (0.5 s by default), then tweens the fill from
		/// 1 to 0.25 over 0.3 s. With FillDuration 0 the fill jumps straight to 0.25.
		/// </summary>
		public float FillAmount { get { return _fillAmount; } set { if (Math.Abs(value - _fillAmount) > float.Epsilon) { if (FillDuration > 0) {AnimationFill(_fillAmount, value, FillDuration, FillDelay, _imageComponent);} else { _imageComponent.fillAmount = value; } _fillAmount = value; } } }
		public float FillDelay { get; set; } = 0.5f;
		public float FillDuration { get; set; }
		/// <summary>
		/// This setter and the next two store the value, and also push it to the component if one
		/// is already populated, so they are safe to call before PopulateComponent.
		/// </summary>
		public Image.FillMethod FillMethod { get { return _fillMethod; } set { _fillMethod = value; if (_imageComponent != null) { _imageComponent.fillMethod = _fillMethod; }}}
		public GARRAREXImage.eSlicedFillMethod SlicedFillMethod { get { return _slicedFillMethod; } set { _slicedFillMethod = value; if (_imageComponent != null) { _imageComponent.SlicedFillMethod = _slicedFillMethod; } } }
		public int FillOrigin { get { return _fillOrigin; } set { _fillOrigin = value; if (_imageComponent != null) { _imageComponent.fillOrigin = _fillOrigin; } } }

		private Color _imageColor = Color.white;
		private string _imagePath;
		private float _fillAmount = 1.0f;
		private Image.FillMethod _fillMethod = Image.FillMethod.Radial360;
		private GARRAREXImage.eSlicedFillMethod _slicedFillMethod = GARRAREXImage.eSlicedFillMethod.None;
		private bool _fillCenter = true;
		private bool _fillClockwise = true;
		private bool _forceLoadingSpinner;
		private bool _raycastTarget;
		private bool _preserveAspectRatio;
		private int _fillOrigin;
		private string _overrideSpriteName;
		private GARRAREXImage _imageComponent;
		private bool _showSpinner;
		private string _overridePackingTag = "";
		private bool _isMask;
		private bool _flipX;
		private bool _flipY;

		/// <summary>
		/// Copies the visual settings of an existing Unity Image and passes no element data to the
		/// base. The sliced fill method has no Unity counterpart, so it starts as None.
		/// </summary>
		public GARRAREXImageElement(string elementID, string parentID, string panelRef, Image refImage)
			: base(elementID, typeof(GARRAREXImage), parentID, panelRef, null)
		{
			ImageType = refImage.type;
			_imageColor = refImage.color;
			_fillAmount = refImage.fillAmount;
			_raycastTarget = refImage.raycastTarget;
			_fillMethod = refImage.fillMethod;
			_slicedFillMethod = GARRAREXImage.eSlicedFillMethod.None;
			_preserveAspectRatio = refImage.preserveAspect;
			_fillCenter = refImage.fillCenter;
			_fillClockwise = refImage.fillClockwise;
			_fillOrigin = refImage.fillOrigin;
		}

		public GARRAREXImageElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null)
			: base(elementID, typeof(GARRAREXImage), parentID, panelRef, elementData)
		{
		}

		protected override void SetupElementData(Dictionary<string, object> elementData)
		{
			foreach (var entry in elementData)
			{
				switch (entry.Key)
				{
					case "ImagePath":
						_imagePath = elementData["ImagePath"].ToString();
						break;
					case "ImageType":
						// Enum.Parse matches names case-sensitively and throws on a name the enum
						// lacks; the same holds for FillMethod and SlicedFillMethod below.
						ImageType = (Image.Type)Enum.Parse(typeof(Image.Type), elementData["ImageType"].ToString());
						break;
					case "RaycastTarget":
						_raycastTarget = Convert.ToBoolean(elementData["RaycastTarget"]);
						break;
					case "FillAmount":
						// A value that is a data path is skipped here, so the field keeps its
						// default; only literal values are applied. The same check guards
						// FillDuration, Color and ShowSpinner, whose attribute names OnDataEvent
						// also handles.
						if (!elementData["FillAmount"].ValidDataPath())
						{
							_fillAmount = Convert.ToSingle(elementData["FillAmount"]);
						}
						break;
					case "FillDuration":
						if (!elementData["FillDuration"].ValidDataPath())
						{
							FillDuration = Convert.ToSingle(elementData["FillDuration"]);
						}
						break;
					case "FillCenter":
						_fillCenter = Convert.ToBoolean(elementData["FillCenter"]);
						break;
					case "FillClockwise":
						_fillClockwise = Convert.ToBoolean(elementData["FillClockwise"]);
						break;
					case "FillOrigin":
						_fillOrigin = Convert.ToInt32(elementData["FillOrigin"]);
						break;
					case "FillMethod":
						_fillMethod = (Image.FillMethod)Enum.Parse(typeof(Image.FillMethod), elementData["FillMethod"].ToString());
						break;
					case "SlicedFillMethod":
						_slicedFillMethod = (GARRAREXImage.eSlicedFillMethod)Enum.Parse(typeof(GARRAREXImage.eSlicedFillMethod), elementData["SlicedFillMethod"].ToString());
						break;
					case "Color":
					{
						if (!elementData["Color"].ValidDataPath())
						{
							_imageColor = elementData["Color"].ParseColorData();
						}
						break;
					}
					case "PreserveAspectRatio":
						_preserveAspectRatio = Convert.ToBoolean(elementData["PreserveAspectRatio"]);
						break;
					case "OverrideSprite":
						_overrideSpriteName = elementData["OverrideSprite"].ToString();
						break;
					case "ShowSpinner":
						if (!elementData["ShowSpinner"].ValidDataPath())
						{
							_showSpinner = Convert.ToBoolean(elementData["ShowSpinner"]);
						}
						break;
					case "SetLoading":
					{
						// SetLoading is accepted only as a data path. A literal value is logged as
						// an error and has no effect.
						if (!elementData["SetLoading"].ValidDataPath())
						{
							LogService.LogError($"Homebrew image element '{ElementID}' property 'SetLoading' must be a datapath");
						}
						break;
					}
					case "Mask":
						_isMask = Convert.ToBoolean(elementData["Mask"]);
						break;
					case "FlipX":
						_flipX = Convert.ToBoolean(elementData["FlipX"]);
						break;
					case "FlipY":
						_flipY = Convert.ToBoolean(elementData["FlipY"]);
						break;
				}
			}
		}

		public override object PopulateComponent(object componentObject)
		{
			_imageComponent = (GARRAREXImage)componentObject;
			_imageComponent.enabled = true;

			_imageComponent.type = ImageType;
			_imageComponent.fillAmount = _fillAmount;
			_imageComponent.fillMethod = _fillMethod;
			_imageComponent.SlicedFillMethod = _slicedFillMethod;
			_imageComponent.fillCenter = _fillCenter;
			_imageComponent.fillClockwise = _fillClockwise;
			_imageComponent.fillOrigin = _fillOrigin;
			_imageComponent.Color = _imageColor;
			_imageComponent.raycastTarget = _raycastTarget;
			_imageComponent.preserveAspect = _preserveAspectRatio;
			// The sprite is cleared before LoadImage, so no earlier sprite stays visible when the
			// path is empty or invalid and nothing gets loaded.
			_imageComponent.sprite = null;

			if (_showSpinner || _forceLoadingSpinner)
			{
				_imageComponent.AddWebSpinner();
			}

			LoadImage(_imagePath);

			if (!string.IsNullOrEmpty(_overrideSpriteName))
			{
				_overridePackingTag = "";
				// The packing tag of the override sprite is kept in _overridePackingTag so that
				// ResetComponent can release that sprite later.
				var overrideSprite = _overrideSpriteName.GetSpriteFromPath(out _overridePackingTag);
				_imageComponent.overrideSprite = overrideSprite;
			}

			if (_isMask)
			{
				// GetOrAddComponent keeps repeated populates from stacking Mask components. Hiding
				// the mask graphic means the image only clips its children and is not drawn
				// itself.
				_imageComponent.gameObject.GetOrAddComponent<Mask>().showMaskGraphic = false;
			}

			if (_flipX)
			{
				_imageComponent.TextureUVFlipX = true;
			}

			if (_flipY)
			{
				_imageComponent.TextureUVFlipY = true;
			}

			if (_forceLoadingSpinner)
			{
				// This comes after the spinner was added above, so the loading state has a spinner
				// to show.
				_imageComponent.SetLoadingState(true);
			}

			return _imageComponent;
		}

		public override void SetActive(bool active)
		{
			if (_imageComponent != null)
			{
				_imageComponent.gameObject.SetActive(active);
			}
		}

		public override void UpdateElement(Dictionary<string, object> newData)
		{
			base.UpdateElement(newData);

			if (_imageComponent != null)
			{
				// Running PopulateComponent again on the existing component pushes every stored
				// setting onto it and reloads the image.
				PopulateComponent(_imageComponent);
			}
		}

		public override void ResetComponent(object componentObject)
		{
			GARRAREXImage image = (GARRAREXImage)componentObject;
			// The packing tag is read before Dispose, so the sprite can still be released after
			// the image has been disposed.
			var packingTag = image.PackingTag;
			image.color = new Color(0, 0, 0, 0);
			image.Dispose();
			ResourceController.ReleaseSprite(packingTag);
			if (image.overrideSprite != null)
			{
				image.overrideSprite = null;
				ResourceController.ReleaseSprite(_overridePackingTag);
			}
			image.ResetWebSpinner();
		}

		private void LoadImage (string spritePath, Action onImageLoaded = null)
		{
			// A null or empty path, or one starting with "@", is not loaded; it is only logged.
			if (!string.IsNullOrEmpty (spritePath) && !spritePath.StartsWith ("@"))
			{
                if (Application.isPlaying)
                {
					// In play mode the image is added to the HomebrewManager's loading list for
					// this panel before its load starts.
					Services.UIManager.HomebrewManager.AddImageToLoadingList(PanelRef, _imageComponent);
				}

				_imageComponent.LoadImage (spritePath, (a) => {

					LogService.Log($"Homebrew image element '{ElementID}' loaded sprite path '{spritePath}'");

					// When loading finishes, the component's OnLoaded callback runs first, then
					// the caller's optional callback.
					_imageComponent.OnLoaded.AttemptInvoke (_imageComponent);
					onImageLoaded.AttemptInvoke ();

				});
			}
			else
			{
				LogService.Log($"Homebrew image element '{ElementID}' invalid sprite path '{spritePath}'");
			}
		}
		
		protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
		{
			var callBase = false;
			switch (attribute)
			{
				case "Color":
					// A null or non-string value falls back to "#000000".
					_imageColor = (value as string ?? "#000000").ParseColorData();
					_imageComponent.color = _imageColor;
					break;
				case "FillAmount":
					var fillAmount = Convert.ToSingle(value);
					// This goes through the FillAmount property, so the fill animates whenever
					// FillDuration is above zero.
					FillAmount = fillAmount;
					break;
				case "FillDuration":
					FillDuration = Convert.ToSingle(value);
					break;
				case "ImagePath":
				case "URL":
					SetImage(value as string);
					break;
				case "Loading":
					// Only a boxed boolean true counts; the string "true" or any other value turns
					// loading off.
					SetLoading(value is true);
					break;
				case "ShowSpinner":
					// Only the field is stored. The spinner appears at the next PopulateComponent.
					_showSpinner = value is true;
					break;
				default:
					callBase = true;
					break;
			}

			if (callBase)
			{
				base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
			}
		}

		public void SetAlpha(float alpha)
		{
			// Only the alpha channel changes, and the new colour is kept even without a component
			// so that a later PopulateComponent applies it.
			_imageColor = _imageColor.SetAlpha(alpha);
			if (_imageComponent != null)
			{
				_imageComponent.Color = _imageColor;
			}
		}

		public void SetColour(Color colour)
		{
			_imageColor = colour;
			if (_imageComponent != null)
			{
				_imageComponent.Color = _imageColor;
			}
		}

		public void SetImage(string imageURL, Action onImageLoaded = null, bool loadImage = true)
		{
			_imagePath = imageURL;
			
			// With loadImage false, only the path is recorded, and the next PopulateComponent or
			// LoadImage call uses it.
			if (loadImage)
			{
				LoadImage(_imagePath, onImageLoaded);
			}
		}

		public void SetLoading(bool state)
		{
			// The flag is kept so that a later PopulateComponent shows the spinner again. A
			// spinner is added only when loading turns on, while the loading state is set either
			// way.
			_forceLoadingSpinner = state;
			if (_imageComponent != null)
			{
				if (state)
				{
					_imageComponent.AddWebSpinner();
				}
				_imageComponent.SetLoadingState(state);
			}
		}

		private static void AnimationFill(float initialAmount, float targetAmount, float fillDuration, float fillDelay, GARRAREXImage image)
		{
			// The fill snaps to the starting amount first. The tween then runs after the delay,
			// with an OutQuint ease.
			image.fillAmount = initialAmount;
			var sequence = DOTween.Sequence();
			sequence.SetDelay(fillDelay);
			sequence.Append(image.DOFillAmount(targetAmount, fillDuration).SetEase(Ease.OutQuint));
		}
		
		private static bool ExtractColour(IDictionary<string, object> elementData, string key, ref Color colour)
		{
			if (elementData.ContainsKey(key))
			{
				var gradient = elementData[key] as string;
				colour = gradient.ParseColorData();

				// The key is removed from the caller's dictionary once its colour has been read.
				// The return value says whether the key was present.
				elementData.Remove(key);

				return true;
			}

			return false;
		}

		public static Dictionary<string, object> GetDefinition(string elementID, Dictionary<string, object> elementData, string label = null)
		{
			var componentData = new Dictionary<string, object>()
			{
				{ "ElementType", "GARRAREXImage" }
			};

			// RaycastTarget and ShowSpinner default to false, and ImagePath defaults to
			// "Common/CloseIcon". Color, Padding and PositionOffset are copied only when they are
			// present.
			if (elementData.TryGetValue("RaycastTarget", out var raycast))
			{
				componentData["RaycastTarget"] = raycast;
			}
			else
			{
				componentData["RaycastTarget"] = false;
			}

			if (elementData.TryGetValue("ImagePath", out var path))
			{
				componentData["ImagePath"] = path;
			}
			else
			{
				componentData["ImagePath"] = "Common/CloseIcon";
			}

			if (elementData.TryGetValue("ShowSpinner", out var spinner))
			{
				componentData["ShowSpinner"] = spinner;
			}
			else
			{
				componentData["ShowSpinner"] = false;
			}
			
			if (elementData.TryGetValue("Color", out var colour))
			{
				componentData["Color"] = colour;
			}

			if (elementData.TryGetValue("Padding", out var padding))
			{
				componentData["Padding"] = padding;
			}
			
			if (elementData.TryGetValue("PositionOffset", out var offset))
			{
				componentData["PositionOffset"] = offset;
			}
			
			Dictionary<string, object> definition = GetObjectDefinition(GetID(elementID, label, "img"), elementData, componentData);

			if (elementData.TryGetValue("ColorGradient", out var gradient))
			{
				// The parsed gradient is added to the definition only when its Components entry is
				// a List<Dictionary<string, object>>.
				var gradientData = GARRAREXImageGradientElement.ExtractGradient(gradient as string);
				if (definition.TryGetValue("Components", out var components))
				{
					if (components is List<Dictionary<string,object>> comp)
					{
						comp.Add(gradientData);
					}
				}
			}
			if (elementData.TryGetValue("PreserveAspectRatio", out var PreserveAspectRatio))
			{
				componentData["PreserveAspectRatio"] = PreserveAspectRatio;
			}

			return definition;
		}
	}
}

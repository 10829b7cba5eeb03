/*
 * Drives the detail panel for a selected travel scene: title, description, user count and
 * capacity, rating, access level, tag flags, favourite state, enter/verify buttons and a
 * thumbnail. The panel is scaled to zero in Start and stays hidden until AnimationPanel tweens it
 * up to full size. LoadImage picks a thumbnail source in priority order: a photo-service snapshot
 * first, then an override URL, then the scene's shop item images. A failed snapshot load falls
 * back to the shop item. CleanupThumbnail releases the previous texture or shop images before each
 * new load. Button handlers forward presses to the public Action fields that the owner assigns.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Data;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using static GARRAREX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Travel
{
    public class TravelSceneInfo : MonoBehaviour
    {
        //  Constants
        private const string LockedHexColor = "FF0031";
        
        //  Sprites
        private const string SpritePublic       = "icon_inscene";
        private const string SpriteFriendsOnly  = "Friends";
        private const string SpritePrivate      = "padlock";
        /// <summary>
        /// Public so other code can use the same sprite key; SetFavouriteButton resolves it through
        /// GetSprite.
        /// </summary>
        public  const string SpriteFavourite    = "icon_favourite_y";

        //  Animate
        [Header("Animate")]
        [SerializeField] private Transform _animateTransform;
        
        //  Scene Image
        [Header("Scene Image")]
        [SerializeField] private GARRAREXImage              _sceneImage;
        [SerializeField] private GameObject             _sceneLoading;
        [SerializeField] private AspectRatioFitter      _sceneAspectRatioFitter;
         
        //  Scene Details
        [Header("Scene Details")]
        [SerializeField] private GARRAREXTextMeshProUGUI    _sceneName;
        [SerializeField] private GARRAREXTextMeshProUGUI    _sceneDescription;
        [SerializeField] private StarBar                _sceneRating;
        
        //  Scene Capacity
        [Header("Scene Capacity")]
        [SerializeField] private GameObject             _userCapacityGo;
        [SerializeField] private GARRAREXTextMeshProUGUI    _userCapacityTxt;
        
        //  Scene user count
        [Header("Scene User Count")]
        [SerializeField] private GameObject             _userCountGo;
        [SerializeField] private GARRAREXTextMeshProUGUI    _userCountTxt;
        
        //  Scene access type
        [Header("Scene Access Type")]
        [SerializeField] private GameObject             _accessTypeGo;
        [SerializeField] private GARRAREXImage              _accessTypeImg;
        [SerializeField] private GARRAREXTextMeshProUGUI    _accessTypeTxt;
        
        //  Scene tags
        [Header("Scene Tags")]
        [SerializeField] private GameObject             _limitedTimeGo;
        [SerializeField] private GameObject             _lockedGo;
        [SerializeField] private GameObject             _featuredFlagGo;
        [SerializeField] private GameObject             _ageVerifiedFlag;
        
        //  Favourite
        [Header("Favourite")]
        [SerializeField] private GARRAREXButton             _btnFavourite;
        [SerializeField] private GARRAREXImage              _btnFavouriteImg;
        
        //  Enter scene options
        [Header("Enter Scene Options")]
        [SerializeField] private GARRAREXButton             _btnEnter;
        [SerializeField] private GARRAREXButton             _btnVerify;

        //  Sprite collection
        [Header("Sprite Collection")]
        [SerializeField] private SpriteCollection       _spriteCollection;

        //  Event action handling
        public System.Action                            OnEnterAction;
        public System.Action                            OnVerifyAction;
        public System.Action                            OnLockedAction;
        public System.Action                            OnFavouriteAction;
        public System.Action                            OnShareAction;

        /// <summary>
        /// Texture returned by the photo service for a snapshot. CleanupThumbnail releases it back
        /// through PhotoServiceManager.
        /// </summary>
        private Texture2D                               SceneTexture2D  { get; set; }
        /// <summary>
        /// Shop item whose images were requested. CleanupThumbnail unloads them and clears this
        /// property.
        /// </summary>
        private ShopItem                                SceneShopItem   { get; set; }

        /// <summary>
        /// Non-null only while the last SetLockedData call found restricted moderation data.
        /// </summary>
        public HeaderData.ModerationData                ModerationData  { get; private set; }
        public bool                                     HasModerationData => ModerationData != null;
        /// <summary>
        /// Looks up the component on every access instead of caching it.
        /// </summary>
        public RectTransform                            LockButtonRect => _lockedGo.GetComponent<RectTransform>();

        /// <summary>
        /// Both properties are set by LoadImage and read later by the asynchronous fallback to shop
        /// item images.
        /// </summary>
        private HeaderData  HeaderData  { get; set; }
        private string      OwnerId     { get; set; }

        public Sprite GetSprite(string key)
        {
            return _spriteCollection.GetSprite(key);
        }
        
        #region Setup
        
        /// <summary>
        /// Starts collapsed so the panel stays invisible until AnimationPanel scales it up.
        /// </summary>
        void Start()
        {
            _animateTransform.localScale = Vector3.zero;
        }

        void OnDestroy()
        {
            // Stops any running scale tween that targets this transform, so it does not keep
            // animating a destroyed object.
            DOTween.Kill(_animateTransform);
        }

        /// <summary>
        /// Resets every field to a blank state, hides the buttons and flags, and then still plays
        /// the open animation.
        /// </summary>
        public void InitialiseEmpty()
        {
            // The cast selects the SpaceInfoDataObject overload; a bare null would be ambiguous
            // with LoadImage(string). Null leads to HideImage.
            LoadImage((SpaceInfoDataObject) null);
            SetTitle(string.Empty);
            SetDescription(string.Empty);
            SetLimitedTime(false);
            SetLockedData(null);
            SetAgeVerified(false);
            SetFeaturedFlag(false);
            HideSceneInfo();
            HideSceneRating();
            HideAccessLevel();
            _btnEnter.gameObject.SetActive(false);
            _btnVerify.gameObject.SetActive(false);
            AnimationPanel();
        }

        public void SetTitle(string title)
        {
            _sceneName.text = title;
        }

        public void SetDescription(string description)
        {
            _sceneDescription.text = description;
        }

        /// <summary>
        /// The text is assigned even when it is empty, but a null or empty count hides the whole
        /// row.
        /// </summary>
        public void SetUserCount(string count)
        {
            _userCountTxt.text = count;
            _userCountGo.SetActive(!string.IsNullOrEmpty(count));
        }

        public void SetUserCapacity(string count)
        {
            _userCapacityTxt.text = count;
            _userCapacityGo.SetActive(!string.IsNullOrEmpty(count));
        }
        
        public void HideUserCapacity()
        {
            _userCapacityGo.SetActive(false);
        }

        public void SetLimitedTime(bool state)
        {
            _limitedTimeGo.SetActive(state);
        }

        /// <summary>
        /// Marks the scene as locked only when moderation data exists and IsRestricted is true. Any
        /// other input, including null, clears ModerationData, restores a white title and hides the
        /// lock.
        /// </summary>
        public void SetLockedData(SpaceInfoDataObject data)
        {
            var moderationData = data?.HeaderData?.Moderation;
            if (moderationData != null && moderationData.IsRestricted)
            {
                ModerationData              = data.HeaderData.Moderation;
                _sceneName.color            = LockedHexColor.FromHexString();
                _lockedGo.gameObject.SetActive(true);
                return;
            }

            ModerationData                  = null;
            _sceneName.color                = Color.white;
            _lockedGo.SetActive(false);
        }

        public void HideSceneInfo()
        {
            _userCapacityGo.SetActive(false);
            _userCountGo.SetActive(false);
        }
        
        public void SetSceneRating(float rating)
        {
            _sceneRating.SetActive(true);
            _sceneRating.SetScore(rating);
        }
        
        public void HideSceneRating()
        {
            _sceneRating.SetActive(false);
        }

        public void SetAgeVerified(bool state)
        {
            _ageVerifiedFlag.SetActive(state);
        }

        /// <summary>
        /// Exactly one of Enter and Verify is shown. The panel's submit button points at Enter only
        /// while Enter is visible, and otherwise it is cleared to null. The interactable flag is
        /// applied even when Enter is hidden.
        /// </summary>
        public void SetEnterOrVerifyButton(Panel panel, bool showEnter, bool enterInteractable)
        {
            _btnEnter.gameObject.SetActive(showEnter);
            _btnVerify.gameObject.SetActive(!showEnter);
            _btnEnter.interactable       = enterInteractable;
            panel.SetSubmitButton(showEnter ? _btnEnter : null);
        }

        public void SetFeaturedFlag(bool state)
        {
            _featuredFlagGo.SetActive(state);
        }

        public void SetAccessLevel(eAreaAccessLevel accessLevel)
        {
            // The container is activated before the switch, so an access level outside these three
            // cases shows the previous sprite and text.
            _accessTypeGo.SetActive(true);
            switch (accessLevel)
            {
                case eAreaAccessLevel.Public:
                    _accessTypeImg.SetSprite(_spriteCollection.GetSprite(SpritePublic));
                    _accessTypeTxt.text = LocalisationKeys.ApartmentStatePublic.Localise();
                    break;
                case eAreaAccessLevel.Private:
                    _accessTypeImg.SetSprite(_spriteCollection.GetSprite(SpritePrivate));
                    _accessTypeTxt.text = LocalisationKeys.ApartmentStatePrivate.Localise();
                    break;
                case eAreaAccessLevel.Friends_Only:
                    _accessTypeImg.SetSprite(_spriteCollection.GetSprite(SpriteFriendsOnly));
                    _accessTypeTxt.text = LocalisationKeys.ApartmentStateFriendsOnly.Localise();
                    break;
            }
        }

        public void HideAccessLevel()
        {
            _accessTypeGo.SetActive(false);
        }
        
        /// <summary>
        /// The button is always made visible. True overrides its sprite with the favourite icon,
        /// and false clears the override so the button's base sprite shows again.
        /// </summary>
        public void SetFavouriteButton(bool state)
        {
            _btnFavourite.gameObject.SetActive(true);
            _btnFavouriteImg.overrideSprite = state ? GetSprite(SpriteFavourite) : null;
        }
        
        #endregion

        public void AnimationPanel()
        {
            // Tweens from the current scale (zero after Start) to full size over half a second.
            _animateTransform.DOScale(Vector3.one, 0.5f);
        }
        
        #region Thumbnail Handling

        /// <summary>
        /// Priority example: if both snapshotUuid and imageOverrideUri are set, only the snapshot
        /// is requested. The override URL is ignored on that path, including when the snapshot
        /// fails, because that fallback goes straight to the shop item.
        /// </summary>
        public void LoadImage(SpaceInfoDataObject spaceData)
        {
            //  First lets remove the old thumbnail if possible
            CleanupThumbnail();
            
            if (spaceData?.HeaderData == null)
            {
                HideImage();
                return;
            }
            
            HeaderData = spaceData.HeaderData;
            // A positive owner id becomes a string and anything else becomes null.
            // LoadShopItemImage then uses this to pick image index 0 or 1.
            OwnerId    = spaceData.OwnerId > 0 ? spaceData.OwnerId.ToString() : null;
            
            if (!string.IsNullOrEmpty(HeaderData.snapshotUuid))
            {
                LoadCustomThumbnail(HeaderData.snapshotUuid);
                return;
            }
            
            if (!string.IsNullOrEmpty(HeaderData.imageOverrideUri))
            {
                LoadImageOverrideThumbnail(HeaderData.imageOverrideUri);
                return;
            }

            LoadShopItemImage();
        }

        /// <summary>
        /// Loads straight from a URL and skips the snapshot and shop-item chain. A null or empty
        /// URL just hides the image.
        /// </summary>
        public void LoadImage(string url)
        {
            CleanupThumbnail();
            LoadImageOverrideThumbnail(url);
        }

        /// <summary>
        /// Shows the loading indicator and disposes the current image before requesting the single
        /// snapshot. The callback decides between displaying the result and falling back.
        /// </summary>
        private void LoadCustomThumbnail(string snapShot)
        {
            _sceneLoading.SetActive(true);
            _sceneImage.Dispose();
            PhotoServiceManager.GetImages(new List<string> {snapShot}, Brivator.Photo.PhotoServiceManager.PicSizeRequested.Default, this, (data, texture) =>
            {
                if (texture != null)
                {
                    // Storing the texture here lets the next CleanupThumbnail release it back to
                    // the photo service.
                    SceneTexture2D = texture;
                    _sceneLoading.SetActive(false);
                    _sceneImage.SetTexture(SceneTexture2D);
                    _sceneImage.enabled = true;
                    ScaleAspectRatio(texture);
                    return;
                }
                
                // Clearing the uuid on the shared HeaderData means a later LoadImage with the same
                // data skips the failed snapshot.
                HeaderData.snapshotUuid = string.Empty;
                LoadShopItemImage();
            });
        }

        private void LoadImageOverrideThumbnail(string imageURL)
        {
            if (string.IsNullOrEmpty(imageURL))
            {
                HideImage();
                return;
            }

            _sceneLoading.SetActive(true);
            // OnNewThumbnailLoaded hides the loading indicator when the request finishes.
            _sceneImage.LoadImage(imageURL, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true, true, 0));
        }
        
        private void LoadShopItemImage()
        {
            // Stored before the null check so that CleanupThumbnail can unload this item's images
            // on the next load.
            SceneShopItem = HeaderData.shopItem;
            
            if (SceneShopItem == null)
            {
                HideImage();
                return;
            }

            if (!string.IsNullOrEmpty(HeaderData.imageOverrideName))
            {
                // With an owner id the image at index 0 is used, otherwise index 1. An override
                // image name is tried first, and the index-based load serves as the fallback.
                LoadThumbnail(SceneShopItem, OwnerId != null ? 0 : 1, HeaderData.imageOverrideName);
                return;
            }
            
            LoadThumbnail(SceneShopItem, OwnerId != null ? 0 : 1);
        }

        private void LoadThumbnail(ShopItem item, int index, string overridePath)
        {
            if (item == null) return;
            _sceneLoading.SetActive(true);
            _sceneImage.enabled = false;
            // If the override image fails, the same item and index are retried through the
            // index-based overload.
            item.AdditionalImageParams.LoadOverrideImage((success, image) =>
            {
                if (success)
                {
                    OnLoadedThumbnail(success, image);
                    return;
                }
                LoadThumbnail(item, index);
            }, overridePath);
        }

        private void LoadThumbnail(ShopItem item, int index)
        {
            if (item == null) return;
            
            _sceneLoading.SetActive(true);
            _sceneImage.enabled = false;
            // Wraps an out-of-range index to the first image. For example, a list with one URL and
            // index 1 loads index 0.
            if (index >= item.AdditionalImageParams.ImageURLList.Count)
            {
                index = 0;
            }
            item.AdditionalImageParams.LoadImage(index, OnLoadedThumbnail);
        }
        
        private void HideImage()
        {
            _sceneLoading.SetActive(false);
            _sceneImage.enabled = false;
        }
        
        /// <summary>
        /// Runs at the start of both LoadImage overloads, so only one thumbnail's resources are
        /// held at a time.
        /// </summary>
        private void CleanupThumbnail()
        {
            if (SceneTexture2D != null)
            {
                PhotoServiceManager.ReleaseMediaEntry(SceneTexture2D);
                SceneTexture2D = null;
            }

            if (SceneShopItem != null)
            {
                SceneShopItem.AdditionalImageParams.UnloadImages();
                SceneShopItem = null;
            }
        }
        
        /// <summary>
        /// URL-loaded images get a fixed 2.0 aspect ratio instead of one measured from the texture.
        /// The loading indicator is hidden whether or not the load succeeded.
        /// </summary>
        private void OnNewThumbnailLoaded(bool success)
        {
            _sceneLoading.SetActive(false);
            if (success)
            {
                _sceneImage.enabled = true;
                _sceneAspectRatioFitter.aspectRatio = 2.0f;
            }
        }

        private void OnLoadedThumbnail(bool success, WebPImage image)
        {
            _sceneLoading.SetActive(false);
            if (success)
            {
                // Resets the UV rect to the whole texture, so no earlier crop carries over.
                _sceneImage.uvRect = new Rect(Vector2.zero, Vector2.one);
                _sceneImage.SetTexture(image.Texture);
                _sceneImage.enabled = true;
                ScaleAspectRatio(image.Texture);
            }
        }

        private void ScaleAspectRatio(Texture2D texture)
        {
            // Matches the fitter to the texture's shape. For example, 1024 by 512 gives 2.0, and
            // 512 by 512 gives 1.0.
            _sceneAspectRatioFitter.aspectRatio = (float)texture.width / texture.height;
        }
        
        #endregion
        
        #region BUTTON HANDLER
        
        /// <summary>
        /// These handlers are meant to be wired to the UI buttons, and each one forwards to the
        /// matching Action field that the owner assigned.
        /// </summary>
        public void OnEnterPressed()
        {
            OnEnterAction.AttemptInvoke();
        }

        public void OnVerifyPressed()
        {
            OnVerifyAction.AttemptInvoke();
        }
        
        public void OnLockedPressed()
        {
            OnLockedAction.AttemptInvoke();
        }
        
        public void OnFavouritePressed()
        {
            OnFavouriteAction.AttemptInvoke();
        }

        public void OnSharePressed()
        {
            OnShareAction.AttemptInvoke();
        }
        
        #endregion
    }
}

/*
 * Displays a main image inside a masked frame of a chosen shape and border width, keeping the
 * image's aspect ratio. UpdateElement insets the mask by the border width, copies the shape to
 * both the background and mask shape elements, scales the main image and refreshes the aspect
 * ratio. Images arrive as a sprite, as a texture or by async load. Each path ends in
 * OnImageLoaded, which on success updates the AspectRatioFitter from the sprite's size before
 * passing the result to any caller callback.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class FramedImageElement : BaseElement
    {
        #region Inspector

        [SerializeField]
        private eShape m_Shape = eShape.Circle;
        /// <summary>
        /// Distance the mask is inset from each edge of the frame; the Inspector limits it to 0–16.
        /// </summary>
        [SerializeField] [Range(0, 16)]
        private int m_BorderWidth = 3;

        [SerializeField]
        private BasicShapeElement m_BackgroundShapeElement;
        [SerializeField]
        private GARRAREXImage m_ImgBackground;

        [SerializeField]
        private BasicShapeElement m_MaskShapeElement;
        [SerializeField]
        private Mask m_Mask;
        [SerializeField] 
        private GARRAREXImage m_ImgMask;
        [SerializeField]
        private RectTransform m_RTMask;

        [SerializeField] 
        private RectTransform m_RTMainImage;

        [SerializeField] 
        private GARRAREXImage m_ImgMain;
        /// <summary>
        /// Applied to the main image's transform as its local scale on each update.
        /// </summary>
        [SerializeField] 
        private Vector2 m_ImageScale = Vector2.one;

        [SerializeField] 
        private AspectRatioFitter m_AspectRatioFitter;

        /// <summary>
        /// These values are cast by number to BasicShapeElement.eShape, so changing a value here
        /// changes which shape it maps to.
        /// </summary>
        public enum eShape
        {
            RoundRect,
            Circle = 2
        }

        #endregion Inspector

        #region Properties

        public eShape Shape => m_Shape;

        public int BorderWidth => m_BorderWidth;

        public Vector2 ImageScale => m_ImageScale;
        
        #endregion Properties

        #region Methods

        public void SetShape(eShape shape)
        {
            m_Shape = shape;
            SetDirty();
        }

        /// <summary>
        /// Sets the colour directly without SetDirty; UpdateElement never touches the background
        /// colour.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
            m_ImgBackground.color = color;
        }

        public void SetImageScale(Vector2 scale)
        {
            m_ImageScale = scale;
            SetDirty();
        }

        /// <summary>
        /// Synchronous: reports success at once so the aspect ratio is refreshed from the new
        /// image.
        /// </summary>
        public void SetImage(Sprite sprite)
        {
            m_ImgMain.SetSprite(sprite);
            OnImageLoaded(true);
        }

        public void SetImage(Texture2D texture)
        {
            m_ImgMain.SetTexture(texture);
            OnImageLoaded(true);
        }

        /// <summary>
        /// Turns the Mask and its graphic on or off together, so the mask image hides along with
        /// the clipping.
        /// </summary>
        public void SetMaskActive(bool active)
        {
            m_Mask.enabled = active;
            m_ImgMask.enabled = active;
        }

        /// <summary>
        /// The lambda delays the caller's callback until OnImageLoaded has updated the aspect
        /// ratio. The callback also runs on failure, with false.
        /// </summary>
        public void LoadImage(string path, Action<bool> callback = null, GARRAREXImage.ImageSettings settings = null)
        {
            m_ImgMain.LoadImage(path, success => OnImageLoaded(success, callback), settings);
        }

        public void LoadImage(ShopItem item, Action<bool> callback = null, GARRAREXImage.ImageSettings settings = null)
        {
            m_ImgMain.LoadImage(item, success => OnImageLoaded(success, callback), settings);
        }
        
        public void LoadImage(BrandItem item, Action<bool> callback = null, GARRAREXImage.ImageSettings settings = null)
        {
            m_ImgMain.LoadImage(item, success => OnImageLoaded(success, callback), settings);
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            // Example: a border of 3 on a 100x100 frame gives offsets (3,3) and (-3,-3), leaving a
            // 94x94 mask.
            Vector2 borderVec = new Vector2(m_BorderWidth, m_BorderWidth);
            
            m_RTMask.offsetMin = borderVec;
            m_RTMask.offsetMax = -borderVec;
            
            // The numeric cast ties this element's shape values to BasicShapeElement's; both shape
            // elements receive the same shape so the background and mask outlines match.
            BasicShapeElement.eShape shape = (BasicShapeElement.eShape) m_Shape;
            m_BackgroundShapeElement.SetShape(shape);
            m_MaskShapeElement.SetShape(shape);

            m_RTMainImage.localScale = m_ImageScale;
            
            UpdateAspectRatio();
            
            m_BackgroundShapeElement.UpdateElement();
            m_MaskShapeElement.UpdateElement();
        }

        /// <summary>
        /// On failure the fitter keeps its previous ratio. The optional callback receives the same
        /// success flag.
        /// </summary>
        private void OnImageLoaded(bool success, Action<bool> callback = null)
        {
            if (success)
            {
                UpdateAspectRatio();
            }

            callback?.Invoke(success);
        }

        private void UpdateAspectRatio()
        {
            // Uses the sprite's rect, so a 200x100 sprite gives a ratio of 2. With no sprite, the
            // fitter's ratio is left as it was.
            Sprite sprite = m_ImgMain.sprite;
            if (sprite != null)
            {
                float aspect = sprite.rect.width / sprite.rect.height;
                m_AspectRatioFitter.aspectRatio = aspect;
            }
        }

        #region Children Components

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_BackgroundShapeElement);
            RegisterChildrenComponent(m_ImgBackground);
            RegisterChildrenComponent(m_MaskShapeElement);
            RegisterChildrenComponent(m_ImgMask);
            RegisterChildrenComponent(m_ImgMain);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_BackgroundShapeElement);
            DeregisterChildrenComponent(m_ImgBackground);
            DeregisterChildrenComponent(m_MaskShapeElement);
            DeregisterChildrenComponent(m_ImgMask);
            DeregisterChildrenComponent(m_ImgMain);
        }

        #endregion Children Components

        #endregion Methods
    }
}

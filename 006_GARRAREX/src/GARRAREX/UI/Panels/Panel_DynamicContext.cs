/*
 * A context popup placed near a screen click, with a title, an optional icon and a column of
 * action cells. Start enables input checks after one frame plus 0.1s. From then on, LateUpdate
 * raycasts each press and invokes OnClose when nothing under this panel was hit. Initialise sizes
 * a pool of cells and wires each cell press to OnClose followed by that cell's own event. The icon
 * is a shop item thumbnail or a profile picture. The lock or load behind it is released before a
 * new one is taken and when the panel is destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valmetix;

namespace GARRAREX.UI.Panels
{
    public class Panel_DynamicContext : Panel
    {
        /// <summary>
        /// Used by Initialise to clamp the popup inside the canvas: a margin, a reserved top bar,
        /// the height taken by each cell plus its spacing, and extra room on the left for the
        /// photo.
        /// </summary>
        private const float EdgeSpacing = 25f;
        private const float TopBarSize = 64f;
        private const float Spacing = 4f;
        private const float CellSize = 80f;
        private const float PhotoExtraWidth = 100f;

        [SerializeField]
        private GameObject m_CellPrefab;

        [SerializeField]
        private RectTransform m_AttachmentRoot;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;

        [SerializeField]
        private RawImage m_ImgIcon;

        private PointerEventData m_PointerEventData;

        private List<DynamicContextCell> m_Cells = new List<DynamicContextCell>();

        /// <summary>
        /// Invoked on an outside press, on the background button, and on every cell press, ahead of
        /// that cell's event.
        /// </summary>
        public System.Action OnClose = null;
        private string m_ProfileId = string.Empty;
        /// <summary>
        /// Set by Start; until then LateUpdate does nothing.
        /// </summary>
        private bool m_CheckForInputs = false;
        private ShopItem m_ShopItem;

        public struct DynamicCellData
        {
            public Texture2D Icon;
            public string DisplayValue;
            public System.Action Event;
        }

        private System.Collections.IEnumerator Start()
        {
            // Wait a single frame - otherwise our input check triggers straight away.
            yield return null;

            // Wait 0.1 second before starting to accept input. 
            // Otherwise we risk closing the panel immediately.
            float delayTime = 0.1f;
            yield return new WaitForSeconds(delayTime);
            m_CheckForInputs = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DisposeOfThumbnails();
        }

        private void LateUpdate()
        {
            if (!m_CheckForInputs)
            {
                return;
            }

            // Only frames with a key or mouse press, or any active touch, are checked; the raycast
            // always uses Input.mousePosition.
            if (!Input.anyKeyDown && Input.touchCount <= 0)
            {
                return;
            }

            if (!IsPositionOverUnityUIObject(Input.mousePosition))
            {
                OnClose.AttemptInvoke();
            }
        }

        /// <summary>
        /// Static, so every instance shares and reuses this list; the capacity of 10 grows if more
        /// hits come back.
        /// </summary>
        private static List<RaycastResult> m_Results = new List<RaycastResult>(10);
        /// <summary>
        /// Use this method to check whether a position is over a UI object of this panel or not.
        /// This overcomes the issue where we cannot receive a single button press due to 
        /// multiple event triggers per tap.
        /// </summary>
        public bool IsPositionOverUnityUIObject(Vector2 positon)
        {
            // Get event system being used in the scene
			var eventSystem = UnityEngine.EventSystems.EventSystem.current;

            // Created once and reused; Reset clears state left from the previous check.
            if (m_PointerEventData == null)
            {
                m_PointerEventData = new PointerEventData(eventSystem);
            }

            m_PointerEventData.Reset();
            m_PointerEventData.position = positon;

            m_Results.Clear();

            eventSystem.RaycastAll(m_PointerEventData, m_Results);

            for (int i = 0; i < m_Results.Count; i++)
            {
                // A hit on this panel's transform or any descendant counts as inside; hits on any
                // other UI count as outside.
                if (m_Results[i].gameObject.transform.IsChildOf(this.transform))
                {
                    return true;
                }
            }

            return false;
        }

        public void Initialise(string title, ShopItem item, string id, List<DynamicCellData> data, Vector2 clickPos, string processedTitle = null)
        {
            if (processedTitle != null)
            {
                m_TxtTitle.SetProcessedText(processedTitle, null, false, title);
            }
            else
            {
                m_TxtTitle.text = title;
            }

            // A shop item takes priority over a profile id. With neither, the icon keeps whatever
            // it showed before.
            if (item != null)
            {
                LoadShopThumbnail(item);
            }
            else if (!string.IsNullOrEmpty(id))
            {
                LoadUserImage(id);
            }

            Vector2 clickWithOffset = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, clickPos, Canvas.worldCamera, out clickWithOffset);
            // Halved to give the positive limits used for the clamp on each axis. On Android they
            // come from the panel's own rect; elsewhere from UIManager's screen size.
            Vector2 canvasSize = (StreamingFiles.OnAndroid ? CachedTrans.rect.size : Services.UIManager.ScreenSize) / 2f;

            // Example: half size 540x960 and a root 400 wide give maxWidth = 540-(200+25) = 315,
            // so x is clamped to [-215, 315]. Three cells put the lower y limit at -960+240+12+25
            // = -683, and the upper limit is 960-89 = 871.
            float maxWidth = canvasSize.x - (m_AttachmentRoot.rect.width / 2 + EdgeSpacing);
            clickWithOffset.x = Mathf.Clamp(clickWithOffset.x, -maxWidth + PhotoExtraWidth, maxWidth);
            clickWithOffset.y = Mathf.Clamp(clickWithOffset.y, -canvasSize.y + (CellSize * data.Count) + (Spacing * data.Count) + EdgeSpacing, canvasSize.y - (TopBarSize + EdgeSpacing));

            m_AttachmentRoot.transform.position = this.transform.TransformPoint(clickWithOffset);

            // Pooled cells beyond the data count are hidden rather than destroyed.
            for (int i = 0; i < m_Cells.Count; ++i)
            {
                m_Cells[i].gameObject.SetActive((i < data.Count));
            }

            int difference = data.Count - m_Cells.Count;

            if (difference > 0)
            {
                for (int i = 0; i < difference; ++i)
                {
                    GameObject newCell = GameObject.Instantiate(m_CellPrefab, m_AttachmentRoot);
                    m_Cells.Add(newCell.GetComponent<DynamicContextCell>());
                }
            }

            for (int i = 0; i < data.Count; ++i)
            {
                m_Cells[i].Initialise(data[i].Icon, data[i].DisplayValue);
                // Clearing first stops a reused cell from keeping earlier handlers. The value of
                // OnClose is copied at this point, so it must be set before Initialise for cell
                // presses to close the panel.
                m_Cells[i].ClearCallback();
                m_Cells[i].OnPressed += OnClose;
                m_Cells[i].OnPressed += data[i].Event;
            }
        }
        
        private void LoadUserImage(string id)
        {
            DisposeOfThumbnails();

            m_ProfileId = id;
            m_ImgIcon.gameObject.SetActive(false);
            
            ProfileImgManager img = Services.ProfileImgManager;
            
            // When Load returns true, the default picture is shown until the callback supplies the
            // real texture.
            if (img.Load(this, m_ProfileId, OnProfilePictureDownloadedCallback, ProfileImgData.eSize.x128))
            {
                m_ImgIcon.texture = img.GetDefaultPicture();
                m_ImgIcon.gameObject.SetActive(true);
            }
        }

        private void OnProfilePictureDownloadedCallback(string userID, Texture2D texture)
        {
            // Callbacks for an earlier id and null textures are ignored.
            if ((m_ProfileId == userID) && (texture != null))
            {
                m_ImgIcon.texture = texture;
                m_ImgIcon.gameObject.SetActive(true);
            }
        }

        private void LoadShopThumbnail(ShopItem item)
        {
            DisposeOfThumbnails();
            
            m_ImgIcon.gameObject.SetActive(false);
            
            m_ShopItem = item;
            // Passes this panel as the thumbnail lock owner; DisposeOfThumbnails releases it with
            // ReleaseThumbnailLock.
            m_ShopItem.GetThumbnail(this, OnShopThumbnailLoaded);
        }

        private void OnShopThumbnailLoaded(Inventory.Interfaces.IThumbnailItem item)
        {
            if (item.Thumbnail != null)
            {
                m_ImgIcon.texture = item.Thumbnail;
                m_ImgIcon.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clears whichever icon source is held. It runs before a new icon loads and on destroy,
        /// and the profile unload is skipped when that service no longer exists.
        /// </summary>
        private void DisposeOfThumbnails()
        {
            if (m_ShopItem != null)
            {
                m_ShopItem.ReleaseThumbnailLock(this);
                m_ShopItem = null;
            }

            if (!string.IsNullOrEmpty(m_ProfileId))
            {
                if (Services.Ref.ProfileImgManager.Exists)
                {
                    Services.ProfileImgManager.Unload(this, m_ProfileId, OnProfilePictureDownloadedCallback);
                }

                m_ProfileId = string.Empty;
            }
        }

        public void OnBtnBackground()
        {
            OnClose.AttemptInvoke();
        }
    }
}

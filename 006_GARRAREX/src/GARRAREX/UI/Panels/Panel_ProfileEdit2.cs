/*
 * Drives a profile-editing screen by showing one central section and one content area at a time,
 * while an owning state supplies the behaviour through the public Action fields. `Initialise` must
 * run after `OnCentralCellPressed` is assigned, because it copies that delegate's current value
 * into each central cell. Content cells are recorded as the scroller hands them out, so lookups by
 * name only find cells the scroller has already set up. `m_CurrentUserID` links picture loading,
 * unloading and the download callback, so a late download for a replaced user is ignored.
 */
using System;
using System.Collections.Generic;
using Valmetix;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
namespace GARRAREX.UI.Panels
{
    public class Panel_ProfileEdit2 : Panel
    {
        /// <summary>
        /// Maps item category keys to the serialized sprites; it stays null until `Awake` runs.
        /// "Clothes" and "Outfit" share `ClothesSprite`, and "OldAchievement" uses
        /// `ChallengesSprite`.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, UnityEngine.Sprite> StreamIconPaths;
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<global::ProfileEditCells> m_CentralCells;
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXEnhancedScroller m_ContentCellScroller;
        [UnityEngine.SerializeField]
        private UnityEngine.RectTransform m_ScrollerRect;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_Instructions;
        [UnityEngine.SerializeField]
        private ProfileEditUsername m_EditUsername;
        [UnityEngine.SerializeField]
        private ProfileEditHashtag m_EditHashtag;
        [UnityEngine.SerializeField]
        private global::ProfileEditPurchaseBar m_PurchaseBar;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.RawImage m_ImgProfilePicture;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_BtnProfilePicture;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_CentralCharacter;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_CentralProfile;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_CentralStream;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_AvakinBlocker;
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtCentralTitle;
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtContentTitle;
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtContentSubtitle;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_ContentPurpleBlob;
        [UnityEngine.SerializeField]
        private ProfileEditSelectableButton m_BtnEditCharacter;
        [UnityEngine.SerializeField]
        private ProfileEditSelectableButton m_BtnEditProfile;
        [UnityEngine.SerializeField]
        private ProfileEditSelectableButton m_BtnEditStream;
        [UnityEngine.HeaderAttribute("Sprite References")]
        public UnityEngine.Sprite ClothesSprite;
        public UnityEngine.Sprite ApartmentSprite;
        public UnityEngine.Sprite PetkinsSprite;
        public UnityEngine.Sprite ChallengesSprite;
        public UnityEngine.Sprite BadgeSprite;
        public ProfileEditUsername EditUsername
        {
            get
            {
                return m_EditUsername;
            }
        }
        public ProfileEditHashtag EditHashtag
        {
            get
            {
                return m_EditHashtag;
            }
        }
        public global::ProfileEditPurchaseBar PurchaseBar
        {
            get
            {
                return m_PurchaseBar;
            }
        }
        /// <summary>
        /// `Initialise` copies this delegate into each central cell, so a value assigned after
        /// `Initialise` does not reach those cells.
        /// </summary>
        public System.Action<State_ProfileEdit2.ButtonTypes> OnCentralCellPressed;
        public System.Action<global::ProfileSelectableBaseCell, int> ContentCellHandling;
        public System.Action OnProfilePressed;
        public System.Action OnCharacterPressed;
        public System.Action OnStreamPressed;
        public System.Action OnProfilePicturePressed;
        public System.Action OnClosePressed;
        /// <summary>
        /// Filled in `OnContentCellHandled` and never cleared, so it holds every distinct cell view
        /// the scroller has handed over. A recycled view is not added twice.
        /// </summary>
        private System.Collections.Generic.List<global::ProfileSelectableBaseCell> m_ContentCells = new System.Collections.Generic.List<global::ProfileSelectableBaseCell>();
        /// <summary>
        /// Empty means no picture is requested; otherwise it is the only user whose download result
        /// is shown and the ID that must be unloaded.
        /// </summary>
        private string m_CurrentUserID = string.Empty;
        protected override void Awake()
        {
            base.Awake();
            this.StreamIconPaths = new System.Collections.Generic.Dictionary<string, UnityEngine.Sprite>
        {
          {
            "Clothes",
            this.ClothesSprite
          },
          {
            "Apartment",
            this.ApartmentSprite
          },
          {
            "Petkins",
            this.PetkinsSprite
          },
          {
            "OldAchievement",
            this.ChallengesSprite
          },
          {
            "Badge",
            this.BadgeSprite
          },
          {
            "Outfit",
            this.ClothesSprite
          }
        };
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the current picture request before the panel goes away, so the manager is
            // not left holding this panel's callback.
            this.RemoveProfilePicture();
        }
        public void Initialise()
        {
            // The scroller calls `OnContentCellHandled` for each cell it sets up, and that method
            // records the cell before forwarding it.
            this.m_ContentCellScroller.CellHandling = new System.Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int>(this.OnContentCellHandled);
            // The delegate value is copied now; if `OnCentralCellPressed` is still null here, the
            // cells keep null.
            for (int index = 0; index < this.m_CentralCells.Count; ++index)
                this.m_CentralCells[index].Callback = this.OnCentralCellPressed;
        }
        public void RemoveProfilePicture()
        {
            AnimatedProfilePicture.OnRemoveProfile(this.m_ImgProfilePicture);
            if (!string.IsNullOrEmpty(this.m_CurrentUserID))
            {
                // During teardown the manager may already be gone. The unload is then skipped, but
                // the ID is still cleared.
                if (Services.Ref.ProfileImgManager.Exists)
                    Services.ProfileImgManager.Unload(this, this.m_CurrentUserID, new System.Action<string, UnityEngine.Texture2D>(this.OnProfilePictureDownloadedCallback));
                this.m_CurrentUserID = string.Empty;
            }
            // The image is cleared and hidden even when no user was loaded.
            this.m_ImgProfilePicture.texture = null;
            this.m_ImgProfilePicture.gameObject.SetActive(false);
        }
        public void LoadProfilePicture(string userID)
        {
            AnimatedProfilePicture.OnLoadProfile(this.m_ImgProfilePicture, userID);
            // An empty ID returns here and leaves any previous picture and `m_CurrentUserID`
            // untouched.
            if (string.IsNullOrEmpty(userID))
                return;
            // Unloads the previous user's request before switching, so only one request is
            // registered with this callback at a time.
            if (!string.IsNullOrEmpty(this.m_CurrentUserID))
                Services.ProfileImgManager.Unload(this, this.m_CurrentUserID, new System.Action<string, UnityEngine.Texture2D>(this.OnProfilePictureDownloadedCallback));
            this.m_CurrentUserID = userID;
            this.m_ImgProfilePicture.gameObject.SetActive(false);
            // When `Load` returns false, the method stops with the image hidden and leaves the
            // download callback to show it. When it returns true, the default profile image is
            // shown right away.
            if (!Services.ProfileImgManager.Load(this, userID, new System.Action<string, UnityEngine.Texture2D>(this.OnProfilePictureDownloadedCallback), ProfileImgData.eSize.x128))
                return;
            this.m_ImgProfilePicture.texture = AnimatedProfilePicture.Pick(this.m_ImgProfilePicture, Services.ProfilePictureServiceManager.GetDefaultProfileImage());
            this.m_ImgProfilePicture.gameObject.SetActive(true);
        }
        private void OnProfilePictureDownloadedCallback(string userID, Texture2D texture)
        {
            // Drops null textures and results for any user other than the current one. For
            // example, after loading A and then B, a late callback for A is ignored because
            // `m_CurrentUserID` is B.
            if (texture == null || string.IsNullOrEmpty(this.m_CurrentUserID) || !(this.m_CurrentUserID == userID))
                return;
            this.m_ImgProfilePicture.texture = AnimatedProfilePicture.Pick(this.m_ImgProfilePicture, texture);
            this.m_ImgProfilePicture.gameObject.SetActive(true);
        }
        public ProfileEditCells GetCentralCell(State_ProfileEdit2.ButtonTypes id)
        {
            // Returns null when no cell has this id, and the first match when several do.
            return this.m_CentralCells.Find(c => c.Id == id);
        }
        public void ToggleCentralProfile(bool state)
        {
            // The highlight follows `state` while `ToggleButton` gets the opposite, so the shown
            // section's button is highlighted and toggled off.
            this.m_CentralProfile.SetActive(state);
            this.m_BtnEditProfile.ToggleHighlight(state);
            this.m_BtnEditProfile.ToggleButton(!state);
        }
        public void ToggleCentralCharacter(bool state)
        {
            this.m_CentralCharacter.SetActive(state);
            // The blocker is active exactly when the character section is hidden.
            this.m_AvakinBlocker.SetActive(!state);
            this.m_BtnEditCharacter.ToggleHighlight(state);
            this.m_BtnEditCharacter.ToggleButton(!state);
        }
        public void ToggleCentralStream(bool state)
        {
            this.m_CentralStream.SetActive(state);
            this.m_BtnEditStream.ToggleHighlight(state);
            this.m_BtnEditStream.ToggleButton(!state);
        }
        public void ToggleProfilePicture(bool state = true)
        {
            this.m_BtnProfilePicture.SetActive(state);
        }
        public void ToggleContent(State_ProfileEdit2.ContentType type)
        {
            // Each of the four areas is active only for its own type, so at most one is shown; any
            // other type hides all four.
            this.m_Instructions.SetActive(type == State_ProfileEdit2.ContentType.Instructions);
            this.m_ContentCellScroller.gameObject.SetActive(type == State_ProfileEdit2.ContentType.Scroller);
            this.m_EditUsername.gameObject.SetActive(type == State_ProfileEdit2.ContentType.Username);
            this.m_EditHashtag.gameObject.SetActive(type == State_ProfileEdit2.ContentType.Hashtag);
        }
        public void TogglePurchaseBar(ShopItem item, string currentEquipped, State_ProfileEdit2.ButtonTypes type)
        {
            // A null item hides the bar; equip state and item data are set only when there is an
            // item.
            bool hasItem = (item != null);
            if (hasItem)
            {
                this.m_PurchaseBar.UpdateEquip(type);
                this.m_PurchaseBar.Initialise(item, currentEquipped);
            }
            this.m_PurchaseBar.gameObject.SetActive(hasItem);
            // While the bar is visible the scroller's bottom edge is set to 256, so the bar does
            // not cover cells; it returns to 0 when the bar is hidden.
            this.m_ScrollerRect.SetBottom(hasItem ? 256 : 0);
            // Called in both cases, including with a null item.
            ProfileBackground.OnPurchaseBar(this.m_PurchaseBar, item, type);
        }
        public void SetCentralTitle(string text)
        {
            this.m_TxtCentralTitle.text = text;
        }
        public void SetContentTitle(string title = "", string subtitle = "", bool showPurpleBlob = false)
        {
            this.m_TxtContentTitle.text = title;
            this.m_TxtContentSubtitle.text = subtitle;
            this.m_ContentPurpleBlob.SetActive(showPurpleBlob);
        }
        public void ReloadContent(System.Collections.Generic.List<iEnhancedScrollerCellInformation> data, int index = 0, float cellOffset = 0)
        {
            // Reactivates the scroller even if `ToggleContent` hid it.
            if (!this.m_ContentCellScroller.gameObject.activeSelf)
                this.m_ContentCellScroller.gameObject.SetActive(true);
            // The cell data goes into the grid scroll data before the reload, so the reload of
            // `data.Count` cells finds matching entries.
            this.m_ContentCellScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
            this.m_ContentCellScroller.Reload(data.Count, 0.0f);
            // Only a positive index jumps. For example, index 5 with offset 0.5 jumps to item 5,
            // while 0 or a negative index leaves the scroller where the reload put it.
            if (index <= 0)
                return;
            this.m_ContentCellScroller.JumpToData(index, cellOffset);
        }
        public void ReloadContentKeepPos(System.Collections.Generic.List<iEnhancedScrollerCellInformation> data)
        {
            if (!this.m_ContentCellScroller.gameObject.activeSelf)
                this.m_ContentCellScroller.gameObject.SetActive(true);
            this.m_ContentCellScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
            // Same data setup as `ReloadContent`, but the scroll position is kept instead of being
            // reset.
            this.m_ContentCellScroller.ReloadKeepPosition(data.Count);
        }
        private void OnContentCellHandled(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
        {
            // A direct cast, so a cell view of any other type throws `InvalidCastException`.
            ProfileSelectableBaseCell baseCell = (ProfileSelectableBaseCell)cell;
            if (!m_ContentCells.Contains(baseCell))
                m_ContentCells.Add(baseCell);
            ContentCellHandling.AttemptInvoke(baseCell, index);
        }
        public ProfileSelectableBaseCell GetContentCell(string id)
        {
            // Matches only a cell whose name equals `id` and that is active in the hierarchy, so
            // inactive recycled views with the same name are skipped.
            return this.m_ContentCells.Find(c =>
          {
              if (c.name == id)
                  return c.gameObject.activeInHierarchy;
              return false;
          });
        }
        public T GetTypedContentCell<T>(string id) where T : ProfileSelectableBaseCell
        {
            // Unlike `GetContentCell`, this ignores whether the cell is active. It returns null
            // when no name matches or when the first match is not a `T`.
            return this.m_ContentCells.Find(c => c.name == id) as T;
        }
        /// <summary>
        /// Button hooks that forward each press to the matching Action set by the owner.
        /// </summary>
        public void OnBtnProfile()
        {
            this.OnProfilePressed.AttemptInvoke();
        }
        public void OnBtnCharacter()
        {
            this.OnCharacterPressed.AttemptInvoke();
        }
        public void OnBtnStream()
        {
            this.OnStreamPressed.AttemptInvoke();
        }
        public void OnBtnProfilePicture()
        {
            this.OnProfilePicturePressed.AttemptInvoke();
        }
        public void OnBtnClose()
        {
            this.OnClosePressed.AttemptInvoke();
        }
    }
}

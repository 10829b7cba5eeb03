/*
 * Scroller cell showing one playlist's name, localised genre, icon and expanded state. Initialise
 * binds a PlayListData and two callbacks from State_MusicPlayer, then draws everything from that
 * data. The buttons only pass the cell back through those callbacks, so selection and playback
 * decisions stay with the state.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Localisation = Brivator.Localisation;

namespace GARRAREX.Music
{
    public class UIPlaylistCell : EnhancedScrollerCellView
    {
        [Header("Element Selection")]
        [SerializeField] private GARRAREXImage ImageBackground;

        [SerializeField] private Color ColorSelected;

        [SerializeField] private Color ColorUnselected;

        [SerializeField] private RectTransform RectIconSelected;

        [Header("Playlist Details")]
        [SerializeField] private GARRAREXImage ImagePlaylistIcon;

        [SerializeField] private GARRAREXTextMeshProUGUI TextPlaylistName;

        [SerializeField] private GARRAREXTextMeshProUGUI TextGenre;

        public PlayListData Data { get; private set; }

        private System.Action<UIPlaylistCell> OnPlayAction;
        private System.Action<UIPlaylistCell> OnSelectedAction;

        public void Initialise(PlayListData data, System.Action<UIPlaylistCell> onPlayAction, System.Action<UIPlaylistCell> onSelectedAction)
        {
            Data = data;

            name = Data.Playlist.playlistName;

            OnPlayAction = onPlayAction;
            OnSelectedAction = onSelectedAction;

            RefreshUI();
        }

        private void RefreshUI()
        {
            TextPlaylistName.text = Data.Playlist.playlistName;
            TextGenre.text = Services.AvaBeatsManager.GetGenreLocalisation(Data.Playlist.genre);

            // The texture is applied in OnIconLoaded whenever PlayListData hands it back through
            // the callback.
            LoadIcon();

            // The background colour and the arrow rotation both come from IsSelected, so they
            // always agree.
            ImageBackground.color = Data.IsSelected ? ColorSelected : ColorUnselected;

            SetSelectionRotation();
        }

        private void LoadIcon()
        {
            Data.GetIcon(OnIconLoaded);
        }

        private void OnIconLoaded(Texture2D texture2D)
        {
            ImagePlaylistIcon.SetTexture(texture2D);
        }

        private void SetSelectionRotation()
        {
            Quaternion rotation = RectIconSelected.localRotation;
            // The arrow sits at 0 degrees when the playlist is expanded and is turned -90 degrees
            // about Z when collapsed. Setting eulerAngles also resets X and Y to 0.
            rotation.eulerAngles = new Vector3(0f, 0f, Data.IsSelected ? 0f : -90f);
            RectIconSelected.localRotation = rotation;
        }

        public void OnSelectedPressed()
        {
            OnSelectedAction.AttemptInvoke(this);
        }

        public void OnPlayPressed()
        {
            // Play also expands a collapsed playlist by firing the select callback after play. An
            // already selected playlist is left alone, because a second select would collapse it.
            OnPlayAction.AttemptInvoke(this);

            if (!Data.IsSelected)
            {
                OnSelectedAction.AttemptInvoke(this);
            }
        }
    }
}

/*
 * Scroller cell for one track. Initialise binds a TrackData, registers itself as that data's
 * UICell, and fills the fixed texts once. RefreshUI only swaps between the playing icon and the
 * track number. TrackData.SetIsPlaying calls RefreshUI whenever the playing song changes.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Music
{
    public class UITrackCell : EnhancedScrollerCellView
    {
        [UnityEngine.Header("Song Data")]
        [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI TextTrackIndex;

        [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI TextSongName;

        [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI TextArtistName;

        [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI TextSongLength;

        [UnityEngine.Header("Playing Icon")]
        [UnityEngine.SerializeField] private GARRAREXImage IconPlaying;

        public TrackData Data { get; private set; }

        private System.Action<UITrackCell> OnPlayAction;

        public void Initialise(TrackData trackData, System.Action<UITrackCell> onPlayAction)
        {
            Data = trackData;
            // This back-link is what lets TrackData.SetIsPlaying redraw this cell without going
            // through the scroller.
            Data.UICell = this;
            name = Data.SongData.trackId;

            OnPlayAction = onPlayAction;

            SetupUI();
            RefreshUI();
        }

        private void SetupUI()
        {
            TextTrackIndex.text = Data.TrackIndex;
            TextSongName.text = Data.SongData.name;
            TextArtistName.text = Data.SongData.artist;
            // The track length is formatted as whole seconds, so 245 shows as 4:05.
            TextSongLength.text = State_MusicPlayer.ConvertAudioLength(Data.SongData.tracklength);
        }

        public void RefreshUI()
        {
            // Exactly one of the two is visible: the icon replaces the number while the track
            // plays.
            IconPlaying.gameObject.SetActive(Data.IsPlaying);
            TextTrackIndex.gameObject.SetActive(!Data.IsPlaying);
        }

        public void OnPlayPressed()
        {
            OnPlayAction.AttemptInvoke(this);
        }
    }
}

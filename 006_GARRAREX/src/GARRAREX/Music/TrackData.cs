/*
 * Scroller row model for one song within a playlist, shown by UITrackCell. It keeps the song's
 * position in the playlist for display and an IsPlaying flag that State_MusicPlayer sets. A change
 * to that flag redraws the bound cell, if one is attached.
 */
using AvaBeatsDataModel;
using GARRAREX.UI;

namespace GARRAREX.Music
{
    public class TrackData : iSingleCellInformation
    {
        private const string CellId = "TrackCell";

        private const float CellHeight = 100f;
        
        public string CellIdentifier { get; set; }
        public float CellSize { get; set; }

        public UITrackCell UICell { get; set; }

        public Playlist PlaylistData { get; }
        public Song SongData { get; }

        private int Index { get; }
        /// <summary>
        /// The zero-based Index is shown 1-based and padded to two digits, so index 8 shows as 09.
        /// </summary>
        public string TrackIndex => (Index + 1).ToString("D2");

        public bool IsPlaying { get; private set; }

        public TrackData(Playlist playlist, Song song)
        {
            CellIdentifier = CellId;
            CellSize = CellHeight;

            PlaylistData = playlist;
            SongData = song;

            // The loop does not stop at a match, so the last occurrence of the id wins. If there
            // is no match, Index stays 0 and the row shows 01.
            for (int i = 0; i < PlaylistData.tracks.Length; ++i)
            {
                if (PlaylistData.tracks[i] == SongData.trackId)
                {
                    Index = i;
                }
            }
        }

        public void SetIsPlaying(bool isPlaying)
        {
            // Redraws only when the value actually changes, so repeated calls with the same value
            // do nothing.
            if (IsPlaying != isPlaying)
            {
                IsPlaying = isPlaying;
                if (UICell != null)
                {
                    UICell.RefreshUI();
                }
            }
        }
    }
}

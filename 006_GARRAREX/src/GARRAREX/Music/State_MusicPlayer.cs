/*
 * Game state that runs the music player panel on top of the AvaBeats streaming service. OnEnter
 * pushes the panel and wires its callbacks to this state's handlers. For an owner it also builds
 * the scroller rows: every playlist, followed by the tracks of the selected one; a viewer sees
 * only the current track. ActiveUpdate polls the service each frame, refreshing when the song
 * changes and updating the play button and slider. Playback commands go to the service, then
 * UpdateTrack re-reads song and playlist and redraws the panel. OnExit unloads icons, restores the
 * HUD and top bar, unsubscribes and pops the panel.
 */
using System.Linq;
using AvaBeatsDataModel;
using Cysharp.Text;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using UnityEngine;
using Localisation = Brivator.Localisation;

namespace GARRAREX.Music
{
    public class State_MusicPlayer : GameState
    {
        public enum eUserStatus
        {
            Owner,
            Viewer
        }

        /// <summary>
        /// Threshold in whole seconds that decides whether the back button rewinds the current song
        /// or moves to the previous one.
        /// </summary>
        private const int PreviousTrackSeekTime = 2;

        /// <summary>
        /// Holds one entry per service playlist and is built only for an owner. It stays null until
        /// GeneratePlaylistData runs, which is why every helper checks for null or empty first.
        /// </summary>
        private System.Collections.Generic.List<PlayListData> m_PlaylistData;

        /// <summary>
        /// Flattened scroller rows: each playlist, followed by its tracks when it is selected.
        /// OnCellCreated reads this list by index.
        /// </summary>
        private System.Collections.Generic.List<iSingleCellInformation> m_ScrollData;

        private Panel_MusicPlayer Panel { get; set; }

        private Playlist CurrentPlaylist { get; set; }

        private bool HasPlaylist => !string.IsNullOrEmpty(CurrentPlaylist.id);

        private Song CurrentSong { get; set; }

        private bool HasCurrentSong => !string.IsNullOrEmpty(CurrentSong.trackId);

        private eUserStatus UserStatus { get; set; }

        public State_MusicPlayer()
        {
            Id = "State_MusicPlayer";
        }

        /// <summary>
        /// Any argument that is not an eUserStatus, null included, falls back to Viewer. Only an
        /// explicit Owner unlocks playlist browsing.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is eUserStatus type)
            {
                UserStatus = type;
            }
            else
            {
                UserStatus = eUserStatus.Viewer;
            }
        }

        protected override void OnEnter()
        {
            // If the service is missing or reports itself disabled, the state pops itself at once
            // and shows no panel.
            if (Services.Ref.AvaBeatsManager.Exists)
            {
                Services.AvaBeatsManager.CheckInitialised();

                if (!Services.AvaBeatsManager.IsServiceEnabled())
                {
                    OnCloseAction();
                    return;
                }

                Panel = Services.UIManager.Push<Panel_MusicPlayer>();
                Panel.Initialise(UserStatus, Services.AvaBeatsManager.Config);

                Panel.OnCloseAction = OnCloseAction;
                Panel.OnCellCreated = OnCellCreated;
                Panel.OnPlayAction = OnPlayAction;
                Panel.OnTrackAction = OnTrackAction;
                Panel.OnVolumeAction = OnVolumeAction;
                Panel.OnShuffleAction = OnShuffleAction;
                Panel.OnRepeatAction = OnRepeatAction;
                Panel.OnTrackSeekAction = OnTrackSeekAction;

                // Only viewers subscribe, so their shuffle and repeat icons follow changes the
                // service reports. Owners update the icons from the return values in
                // OnShuffleAction and OnRepeatAction.
                if (UserStatus == eUserStatus.Viewer)
                {
                    Services.AvaBeatsManager.OnControlStateChange += OnControlStateChange;
                }

                CurrentPlaylist = Services.AvaBeatsManager.CurrentStreamPlaylist;
                CurrentSong = Services.AvaBeatsManager.CurrentSong;

                Panel.UpdateVolume(Services.AvaBeatsManager.Volume);

                // Draws the initial shuffle and repeat icons through the same handler the event
                // uses.
                OnControlStateChange(true);

                if (UserStatus == eUserStatus.Owner)
                {
                    // Playlist data must exist before the scroll data is built and before
                    // UpdateTrack runs, because UpdatePlaylistIsPlaying marks the playing track
                    // inside it.
                    GeneratePlaylistData();
                    GenerateScrollData();

                    UpdateTrack();

                    ReloadScroller();
                }
                else
                {
                    UpdateTrack();
                }

                // Keyed by the panel object, so OnExit can deregister it with the same key.
                Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCloseAction);

                Services.UILiveHUD.Display(false);
                Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
            }
            else
            {
                OnCloseAction();
            }
        }

        protected override void OnExit()
        {
            UnloadIcons();

            // The live HUD is brought back only outside the Frontend app state.
            if (Services.Main.AppState != Main.eAppState.Frontend)
            {
                Services.UILiveHUD.Display(true);
            }

            if (Services.Ref.AvaBeatsManager.Exists)
            {
                // Removed for owners as well. Removing a handler that was never added to a C#
                // event does nothing.
                Services.AvaBeatsManager.OnControlStateChange -= OnControlStateChange;
            }

            Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);

            if (Panel != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            }

            Services.UIManager.Pop<Panel_MusicPlayer>();
        }

        protected override void ActiveUpdate()
        {
            // With no current track id, polling stops here. The panel refreshes again only when
            // OnEnter or a user action calls UpdateTrack.
            if (!HasCurrentSong)
            {
                return;
            }

            // The service's song differs from the one shown, so the panel and the playing markers
            // are refreshed from the service.
            if (!CurrentSong.Matches(Services.AvaBeatsManager.CurrentSong))
            {
                UpdateTrack();

                // If the service now has no song, the button gets true, the value IsPaused gives
                // while paused, and the rest of this frame's update is skipped.
                if (!HasCurrentSong)
                {
                    Panel.UpdatePlayButton(true);

                    return;
                }
            }

            // Reading the stream position can throw. The slider then drops to 0 and the update
            // carries on instead of aborting.
            try
            {
                Panel.UpdatePlayButton(Services.AvaBeatsManager.IsPaused);
                // The position is truncated to an int, the same whole-second unit
                // ConvertAudioLength formats.
                Panel.UpdateSlider((int)Services.AvaBeatsManager.StreamPosition);
            }
            catch (System.Exception)
            {
                Panel.UpdateSlider(0);
            }
        }

        private void GeneratePlaylistData()
        {
            // The list is reused and cleared. An early return for missing tracks or playlists
            // therefore leaves it empty rather than holding stale rows.
            m_PlaylistData ??= new System.Collections.Generic.List<PlayListData>();
            m_PlaylistData.Clear();

            System.Collections.Generic.List<Song> tracks = Services.AvaBeatsManager.Tracks;
            if (tracks == null || tracks.Count == 0)
            {
                LogService.LogError("Error: unable to generate scroll data missing song tracks");
                return;
            }

            System.Collections.Generic.List<Playlist> playlists = Services.AvaBeatsManager.Playlists;
            if (playlists == null || playlists.Count == 0)
            {
                LogService.LogError("Error: unable to generate scroll data missing play lists");
                return;
            }

            foreach (Playlist playlist in playlists)
            {
                PlayListData playListData = new PlayListData(playlist);
                playListData.GetTrackData(tracks);
                // The playlist that is currently streaming starts out selected, so its tracks are
                // expanded in the first scroll build.
                playListData.IsSelected = CurrentPlaylist.Matches(playListData.Playlist);

                m_PlaylistData.Add(playListData);
            }
        }

        private void GenerateScrollData()
        {
            m_ScrollData ??= new System.Collections.Generic.List<iSingleCellInformation>();
            m_ScrollData.Clear();

            if (m_PlaylistData == null || m_PlaylistData.Count == 0)
            {
                return;
            }

            // Example: playlists A, B (selected, three tracks) and C give the rows A, B, B1, B2,
            // B3, C. Cell indices follow this order.
            foreach (PlayListData playListData in m_PlaylistData)
            {
                m_ScrollData.Add(playListData);

                if (playListData.IsSelected)
                {
                    m_ScrollData.AddRange(playListData.TrackList);
                }
            }
        }

        private void UnloadIcons()
        {
            if (m_PlaylistData == null || m_PlaylistData.Count == 0)
            {
                return;
            }

            foreach (PlayListData playListData in m_PlaylistData)
            {
                playListData.UnloadIcon();
            }
        }

        private void ReloadScroller(bool instant = false, bool keepPosition = false)
        {
            // Forget discards the returned task, so the reload runs without being awaited.
            Panel.Reload(m_ScrollData.CastToInterface(), instant, keepPosition).Forget();
        }

        private void OnCellCreated(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
        {
            // Cells are matched by type: a playlist cell takes only PlayListData and a track cell
            // takes only TrackData. Any other pairing leaves the cell uninitialised.
            if (m_ScrollData[index] == null)
            {
                return;
            }

            if (cell is UIPlaylistCell playlistCell)
            {
                if (m_ScrollData[index] is PlayListData data)
                {
                    playlistCell.Initialise(data, OnPlaylistPlay, OnPlaylistSelected);
                }
            }
            else if (cell is UITrackCell trackCell)
            {
                if (m_ScrollData[index] is TrackData data)
                {
                    trackCell.Initialise(data, OnTrackPlay);
                }
            }
        }

        private void OnPlaylistPlay(UIPlaylistCell playlistCell)
        {
            if (playlistCell == null)
            {
                return;
            }

            // Play on the playlist that is already streaming does nothing. Otherwise playback
            // starts from the first entry of that playlist's TrackList.
            if (!CurrentPlaylist.Matches(playlistCell.Data.Playlist))
            {
                Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

                PlayTrack(playlistCell.Data.Playlist, playlistCell.Data.TrackList[0].SongData);
            }
        }

        private void OnPlaylistSelected(UIPlaylistCell playlistCell)
        {
            if (m_PlaylistData == null || m_PlaylistData.Count == 0)
            {
                return;
            }

            foreach (PlayListData listData in m_PlaylistData)
            {
                // Toggles the pressed playlist and collapses all the others. Pressing a selected
                // playlist deselects it, so at most one is ever expanded.
                listData.IsSelected = (listData == playlistCell.Data) && !listData.IsSelected;
            }

            GenerateScrollData();
            ReloadScroller(keepPosition:true);
        }

        private void OnTrackPlay(UITrackCell trackCell)
        {
            if (trackCell == null)
            {
                return;
            }

            PlayTrack(trackCell.Data.PlaylistData, trackCell.Data.SongData);
        }

        /// <summary>
        /// Formats seconds as m:ss. For example, 125 gives 2:05 and 600 gives 10:00; D1 pads
        /// minutes to at least one digit, D2 pads seconds to two.
        /// </summary>
        public static string ConvertAudioLength(int trackTime)
        {
            int minutes = trackTime / 60;
            int seconds = trackTime % 60;

            return ZString.Format("{0:D1}:{1:D2}", minutes, seconds);
        }

        /// <summary>
        /// With shuffle on, no song counts as first, so the decision falls to the time check in
        /// OnTrackAction.
        /// </summary>
        private static bool IsFirstSongInPlaylist(Song song, Playlist playlist)
        {
            if (Services.AvaBeatsManager.IsShuffleEnabled)
            {
                return false;
            }

            return GetSongIndexFromPlaylist(song, playlist) == 1;
        }

        /// <summary>
        /// Returns a 1-based position, or 0 when the track id is absent, and the first match wins.
        /// For example, with tracks x, y, z, song y returns 2.
        /// </summary>
        public static int GetSongIndexFromPlaylist(Song song, Playlist playlist)
        {
            for (int i = 0; i < playlist.tracks.Length; ++i)
            {
                if (playlist.tracks[i] == song.trackId)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        private void PlayTrack(Playlist playlist, Song song)
        {
            Services.AvaBeatsManager.Play(playlist, song);
            UpdateTrack();
        }

        /// <summary>
        /// Only a true flag redraws the shuffle and repeat icons; false is ignored.
        /// </summary>
        private void OnControlStateChange(bool update)
        {
            if (update)
            {
                LogService.Log("State_MusicPlayer: OnControlStateChange");
                Panel.UpdateShuffle(Services.AvaBeatsManager.IsShuffleEnabled);
                Panel.UpdateRepeat(Services.AvaBeatsManager.IsRepeatEnabled);
            }
        }

        /// <summary>
        /// Always re-reads song and playlist from the service instead of trusting local state. It
        /// then marks the playing tracks before redrawing the panel.
        /// </summary>
        private void UpdateTrack()
        {
            CurrentSong = Services.AvaBeatsManager.CurrentSong;
            CurrentPlaylist = Services.AvaBeatsManager.CurrentStreamPlaylist;

            UpdatePlaylistIsPlaying();

            Panel.RefreshUI(CurrentSong, CurrentPlaylist);
        }

        private void UpdatePlaylistIsPlaying()
        {
            if (m_PlaylistData == null || m_PlaylistData.Count == 0)
            {
                return;
            }

            // Walks the tracks of every playlist, not just the selected one, so a collapsed
            // playlist shows the right marker when it is expanded again.
            foreach (TrackData trackData in m_PlaylistData.SelectMany(listData => listData.TrackList))
            {
                trackData.SetIsPlaying(trackData.SongData.Matches(CurrentSong));
            }
        }

        private void OnTrackSeekAction(int position)
        {
            // Clamps the position to 0..tracklength. For example, with a length of 180, 200
            // becomes 180 and -5 becomes 0.
            if (position < 0)
            {
                position = 0;
            }

            if (position > CurrentSong.tracklength)
            {
                position = CurrentSong.tracklength;
            }

            Services.AvaBeatsManager.Seek(position);
        }

        private void OnCloseAction()
        {
            m_OwningManager.PopExact<State_MusicPlayer>();
        }

        private void OnPlayAction()
        {
            // The button shows IsPaused as read back from the service after the call, not a state
            // assumed here.
            if (HasCurrentSong)
            {
                Services.AvaBeatsManager.Pause();
                Panel.UpdatePlayButton(Services.AvaBeatsManager.IsPaused);
            }
        }

        private void OnTrackAction(bool nextTrack)
        {
            if (HasPlaylist)
            {
                if (nextTrack)
                {
                    Services.AvaBeatsManager.NextTrack();
                }
                else
                {
                    // An unshuffled playlist's first song always rewinds. Otherwise the elapsed
                    // time decides between rewinding and going back a track.
                    if (IsFirstSongInPlaylist(CurrentSong, CurrentPlaylist))
                    {
                        Services.AvaBeatsManager.Rewind();
                    }
                    else
                    {
                        // TimeCode is floored before the comparison with 2. For example, 2.9
                        // floors to 2, which goes to PrevTrack; 3.1 floors to 3, which rewinds.
                        if (System.Math.Floor(Services.AvaBeatsManager.TimeCode) > PreviousTrackSeekTime)
                        {
                            Services.AvaBeatsManager.Rewind();
                        }
                        else
                        {
                            Services.AvaBeatsManager.PrevTrack();
                        }
                    }
                }

                // After the command, the repeat icon and the track info are re-read from the
                // service.
                Panel.UpdateRepeat(Services.AvaBeatsManager.IsRepeatEnabled);
                UpdateTrack();
            }
        }

        private void OnVolumeAction(bool increase)
        {
            if (increase)
            {
                // No limit is applied here; the panel shows whatever Volume reads back as.
                Services.AvaBeatsManager.Volume++;
            }
            else
            {
                Services.AvaBeatsManager.Volume--;
            }

            Panel.UpdateVolume(Services.AvaBeatsManager.Volume, true);
        }

        private void OnShuffleAction()
        {
            // The toggle returns the new state, which is passed straight to the icon.
            Panel.UpdateShuffle(Services.AvaBeatsManager.ToggleShuffle());
        }

        private void OnRepeatAction()
        {
            Panel.UpdateRepeat(Services.AvaBeatsManager.ToggleRepeat());
        }
    }
}

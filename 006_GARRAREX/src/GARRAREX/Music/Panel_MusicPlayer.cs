using System;
using System.Collections.Generic;
using AvaBeatsDataModel;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.Music
{
    /// <summary>
    /// The room music player: the playlists and their tracks in one scroller, the playing song's
    /// name, artist and position (a scrubber the owner can drag), and play, previous/next, volume,
    /// shuffle and repeat buttons. Visitors only watch: the controls show for the owner, and
    /// shuffle and repeat only where the service offers them.
    /// </summary>
    public class Panel_MusicPlayer : Panel
    {
        [SerializeField] private GARRAREXEnhancedScroller m_Scroller = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSongName = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtArtist = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPlaylist = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtVolume = null;
        [SerializeField] private UITrackScrubber m_Scrubber = null;
        [SerializeField] private GameObject m_OwnerControls = null;
        [SerializeField] private GameObject m_PlayIcon = null;
        [SerializeField] private GameObject m_PauseIcon = null;
        [SerializeField] private GARRAREXButton m_BtnShuffle = null;
        [SerializeField] private GARRAREXButton m_BtnRepeat = null;
        [SerializeField] private GameObject m_ShuffleOn = null;
        [SerializeField] private GameObject m_RepeatOn = null;

        public Action OnCloseAction;
        public Action<EnhancedScrollerCellView, int> OnCellCreated;
        public Action OnPlayAction;
        /// <summary>true for the next track, false for the previous.</summary>
        public Action<bool> OnTrackAction;
        /// <summary>true to raise the volume, false to lower it.</summary>
        public Action<bool> OnVolumeAction;
        public Action OnShuffleAction;
        public Action OnRepeatAction;
        /// <summary>The position (seconds) the scrubber was dragged to.</summary>
        public Action<int> OnTrackSeekAction;

        public override ePanelLocation PanelLocation => ePanelLocation.Live;

        public void Initialise(State_MusicPlayer.eUserStatus userStatus, AvaBeatsService config)
        {
            bool owner = userStatus == State_MusicPlayer.eUserStatus.Owner;
            m_OwnerControls.SetActive(owner);
            m_BtnShuffle.gameObject.SetActive(owner && config != null && config.IsShuffleAvailable);
            m_BtnRepeat.gameObject.SetActive(owner && config != null && config.IsRepeatAvailable);
            m_Scrubber.Initialise(position => OnTrackSeekAction?.Invoke(position));
            m_Scroller.CellHandling = (cell, index) => OnCellCreated?.Invoke(cell, index);
        }

        public async UniTask Reload(List<iEnhancedScrollerCellInformation> data, bool instant, bool keepPosition)
        {
            m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            if (keepPosition)
            {
                m_Scroller.ReloadKeepPosition(data.Count);
                return;
            }
            if (!instant)
            {
                await UniTask.DelayFrame(2, PlayerLoopTiming.PreLateUpdate);
            }
            m_Scroller.Reload(data.Count);
        }

        /// <summary>Shows the playing song; with no song the scrubber goes back to its start.</summary>
        public void RefreshUI(Song song, Playlist playlist)
        {
            m_TxtSongName.text = song?.name ?? string.Empty;
            m_TxtArtist.text = song?.artist ?? string.Empty;
            m_TxtPlaylist.text = playlist?.playlistName ?? string.Empty;
            if (song != null)
            {
                m_Scrubber.SetupSlider(song.tracklength);
            }
            else
            {
                m_Scrubber.SetDefault();
            }
        }

        /// <summary>Shows play while paused, pause while playing.</summary>
        public void UpdatePlayButton(bool paused)
        {
            m_PlayIcon.SetActive(paused);
            m_PauseIcon.SetActive(!paused);
        }

        public void UpdateSlider(int songProgress)
        {
            m_Scrubber.SetValue(songProgress);
        }

        /// <summary>Shows the volume (0 to 10); changed marks a change the player just made.</summary>
        public void UpdateVolume(int volume, bool changed = false)
        {
            m_TxtVolume.text = volume.ToString();
        }

        public void UpdateShuffle(bool on)
        {
            m_ShuffleOn.SetActive(on);
        }

        public void UpdateRepeat(bool on)
        {
            m_RepeatOn.SetActive(on);
        }

        public void OnBtnClose() => OnCloseAction?.Invoke();
        public void OnBtnPlay() => OnPlayAction?.Invoke();
        public void OnBtnNext() => OnTrackAction?.Invoke(true);
        public void OnBtnPrevious() => OnTrackAction?.Invoke(false);
        public void OnBtnVolumeUp() => OnVolumeAction?.Invoke(true);
        public void OnBtnVolumeDown() => OnVolumeAction?.Invoke(false);
        public void OnBtnShuffle() => OnShuffleAction?.Invoke();
        public void OnBtnRepeat() => OnRepeatAction?.Invoke();
    }
}

/*
 * Runs an in-game streamed radio: it loads playlists, tracks and genres from configuration, keeps
 * a current playlist, a current song and a play order, and passes play, pause, seek and skip
 * requests on to the StreamingMusicAvaBeats service. When the user owns the current area, each
 * change is serialised into an AvaBeatsSyncPoint and broadcast through the injected aux-data
 * delegate, and a heartbeat coroutine resends it while music plays. Incoming aux data arrives
 * through CloudCallbackSyncData, which cues the same station, song and position with the volume
 * held at zero until the seek settles. Initialisation is lazy: most public entry points call
 * CheckInitialised, which runs Initialise only while the user's streaming setting is on. Spawn
 * counts from injected delegates decide whether sync data is acted on and when the radio quits.
 */
namespace Music.AvaBeats
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using AvaBeatsDataModel;
    using Audio;
    using JetBrains.Annotations;
    using GARRAREX;
    using GARRAREX.ConfigurationClasses;
    using static GARRAREX.LocalisationKeys;
    using GARRAREX.Metrics;
    using GARRAREX.Music;
    using static GARRAREX.Services;
    using GARRAREX.Utils.Extensions;
    using GARRAREX.Utils;
    using UnityEngine;
    using UnityEngine.Networking;
using StreamingMusicAvaBeats = Audio.StreamingMusicAvaBeats;
using Main = GARRAREX.Main;
    
    /// <summary>
    /// The public delegate fields are assigned from outside and start null; each call site checks
    /// them before use, and nothing in this class assigns them.
    /// </summary>
    [ServiceImplementation]
    public class AvaBeatsManager: MonoBehaviour, IDependsOnServices
    {
        /// <summary>
        /// This is the aux-data field name under which sync points are sent and looked up.
        /// ResetInitialState also passes it as the cue's uid, so that cue keeps the local volume
        /// unless a user ID equals this string.
        /// </summary>
        private const string AuxMessageSyncPoint = "avabeats";
        public delegate bool SendAuxData(string lField, string lValue, bool lBroadcast = false);
        public delegate bool ReceiveAuxDataDelegate(string lField = null);
        public delegate int CountAreaPlacementItemsWithTag(int tagIndex);
        public delegate List<string> getRadioTagShopItems(int tagIndex);
        public delegate void CloseRadioUIDelegate();

        /// <summary>
        /// This is the fallback language tag that GetLocalisation tries when the active tag has no
        /// usable entry.
        /// </summary>
        private const string DefaultTag                 = "en-GB";

        private const string DefaultGenre               = "Missing Genre";
        private const string DefaultArtist              = "Missing Artist Name";
        /// <summary>
        /// The same "id" key is read for track ids, playlist ids and artist ids.
        /// </summary>
        private const string DefaultArtistIDTag         = "id";
        private const string DefaultArtistID            = "UNKNOWN";
        private const string DefaultSong                = "Missing Song Name";
        private const string DefaultPlaylist            = "Missing Playlist Nmae";
		
        /// <summary>
        /// Maps a genre code to its localised name. UpdateGenres fills it with TryAdd, so if a code
        /// appears more than once, the first value is kept.
        /// </summary>
        private Dictionary<string, string> Genres { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Volume is on a 0 to 10 scale, and the stream service receives it divided by 10, so 7
        /// becomes 0.7.
        /// </summary>
        private int _mVolume = 10;
        /// <summary>
        /// Holds the last volume set by the Volume setter or by a finished cue. RestoreVolume
        /// reapplies it only when it is above zero.
        /// </summary>
        private int _savedVolume = 0;

        public  Action<bool>                OnControlStateChange;
        public  SendAuxData                 _SendAuxData              = null;
        public  CountAreaPlacementItemsWithTag countAreaPlacementItemsWithCall = null;
        public  getRadioTagShopItems        getRadioTagShopItemsCall  = null;
        public  ReceiveAuxDataDelegate      _ReceiveAuxData           = null;
        public  CloseRadioUIDelegate        closeRadioUIDelegate      = null;
        private List<Playlist>              _playLists                = null;
        private List<Song>                  _tracks                   = null;

        private Playlist                    _mCurrentStreamPlaylist   = null;
        private Song                        _mCurrentSong             = null;
        /// <summary>
        /// QuitRadio assigns this placeholder. Its empty trackId fails Play's length check, so Play
        /// treats it as if no song were given.
        /// </summary>
        private readonly Song               _nullSong                 = new Song {trackId=string.Empty};
        
        /// <summary>
        /// Number of radios counted in the area by RefreshSpawnCount. IsActive and
        /// CloudCallbackSyncData both require it to be above zero.
        /// </summary>
        private int                         _mNRadioSpawnCount        = 0;
        /// <summary>
        /// Area id recorded at the last RefreshSpawnCount. SendSyncPointToCloud drops every send
        /// once the current area differs from it.
        /// </summary>
        private int _spawnAreaId              = 0;
        private int                         _mNVisualiserSpawnCount   = 0;
        /// <summary>
        /// A seed of 0 means shuffle is off, and 1 to 999 means it is on. The seed travels in sync
        /// points, so every listener regenerates the same TrackOrder from it.
        /// </summary>
        private int                         _mShuffleSeed             = 0;
        private bool                        _mRepeatSong              = false;

        private const int                   VolumeMax = 10;

        public bool IsActive => _mNRadioSpawnCount > 0;
        
        public static event Action<bool>    IconActiveEvent;

        /// <summary>
        /// Created on first access so the catalog loaders can Clear and Add. The private methods
        /// use _playLists and _tracks directly, and those stay null until the catalog has been
        /// loaded.
        /// </summary>
        public List<Playlist> Playlists => _playLists ?? (_playLists = new List<Playlist>());
        public List<Song> Tracks => _tracks ?? (_tracks = new List<Song>());
        public string PlaylistTitle => CurrentStreamPlaylist.playlistName;
        public Playlist CurrentStreamPlaylist => _mCurrentStreamPlaylist;
        /// <summary>
        /// Holds indices into CurrentStreamPlaylist.tracks in play order. It is null until
        /// GenerateTrackOrder first runs.
        /// </summary>
        public List<int> TrackOrder { get; private set; } = null;
        public Song CurrentSong => _mCurrentSong;

        /// <summary>
        /// Returns null when the streaming service is not registered. Most members below use it
        /// without a null check.
        /// </summary>
        private static StreamingMusicAvaBeats StreamService =>
            Services.Ref.StreamingMusicAvaBeats.Exists ? Services.StreamingMusicAvaBeats : null;

        #region SyncPoint

        private Brivator.NotificationData _mNotification = null;

        /// <summary>
        /// Sends a sync point only if all of these hold: the area matches the one counted at the
        /// last refresh, the user's SouqaID equals the area owner, the aux delegate is set, and no
        /// live radio show suppresses it. With bClearStation set, the payload is an empty
        /// AvaBeatsSyncPoint, so later listeners find no station. latencyGuess is added to the
        /// cache time so receivers seek slightly ahead; a cache time of 12.0 gives a streamPos of
        /// 12.4.
        /// </summary>
        private void SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState newState, bool bClearStation = false,
            float latencyGuess = 0.4f)
        {
            // These fallbacks apply when there is no current area.
            string ownerId = Services.LifeClient.m_CurrentArea!=null ? Services.LifeClient.m_CurrentArea.ownerId : "";
            int areaId = Services.LifeClient.m_CurrentArea!=null ? Services.LifeClient.m_CurrentArea.areaId : -1;
                
            // if we've changed areas then stop
            if (_spawnAreaId != getCurrentAreaId())
            {
                LogService.Log("Area has changed, stopping sync point send");
                return;
            }
            
            // this isn't how you would want to do this normally but we are passing around loads of params and building
            // everything up from zero, there should be more details here already like area music id, instance etc...
            if (ownerId != Services.User.SouqaID || _SendAuxData == null)
            {
                return;	// not in our own apartment or the aux data delegate isn't set up
            }
            
            // The send is skipped only while on air and either clearing or holding an empty
            // playlist id. A playlist with an id still syncs during a show.
            if ((Valmetix.Radio.OnAir) && ((bClearStation) || (string.IsNullOrEmpty(_mCurrentStreamPlaylist.id))))
            {
                return;	// this apartment is within a live radio show, so any syncs are handled there, not here 
            }
            
            // we're the owner and we are playing, send a sync point
            if (!bClearStation)
            {
                try
                {
                    // If the cache time is NaN, nothing is sent and the heartbeat deadline does
                    // not move. The heartbeat then retries on the next frame.
                    var streamPos = StreamService.GetCacheTime() + latencyGuess;
                    if (!float.IsNaN(streamPos))
                    {
                        var syncPoint = new AvaBeatsSyncPoint
                        {
	                        streamState = newState,
	                        songId = _mCurrentSong.trackId,
	                        areaID = areaId,
	                        stationID = _mCurrentStreamPlaylist.id,
                            streamPos = streamPos,
                            sender = Services.User.SouqaID,
                            timestamp = GARRAREX.WebService.WebServices.ServerTime.Ticks,
                            repeat = IsRepeatEnabled,
                            shuffleSeed = _mShuffleSeed,
                            volume = Volume
                        };
                        LogService.Log($"[{areaId}] Send sync point: {syncPoint.ToJson()}");
                        var syncString = ObjectSerialization.ObjectToString(syncPoint);
                        // The final true is the broadcast flag of SendAuxData.
                        _SendAuxData(AuxMessageSyncPoint, syncString, true);

                        // Moves the heartbeat deadline Config.heartbeat seconds ahead. Every
                        // successful send resets it, whether the heartbeat or a user action
                        // triggered the send.
                        _heartbeatNextUpdate = Time.realtimeSinceStartup + Config.heartbeat;
                        LogService.Log($"Next update at: {_heartbeatNextUpdate}");
                    }
                }
                catch (Exception e)
                {
                    LogService.LogError(e.Message);
                }
            }
            else
            {
                // when we stop this radio we need to clear this as well so nobody else tunes in late
                _SendAuxData(AuxMessageSyncPoint, ObjectSerialization.ObjectToString(new AvaBeatsSyncPoint()), true);
            }
        }
        
        /// <summary>
        /// Requests aux data through the injected delegate with a null field name. Nothing happens
        /// if the delegate is unset.
        /// </summary>
        private void SyncPlaybackWithCloud()
        {
            LogService.Log(MethodBase.GetCurrentMethod().Name);
            _ReceiveAuxData?.Invoke(null);
        }
        
        /// <summary>
        /// Handles incoming aux data. It is ignored unless the sync key is present and at least one
        /// radio was counted in the area. A "requests" station only stops local streaming.
        /// Deserialisation failures and any exception from DoCloudSync, including its
        /// ArgumentOutOfRangeException, are logged here and not rethrown.
        /// </summary>
        public void CloudCallbackSyncData(Dictionary<string, object> syncData)
        {
            LogService.Log(MethodBase.GetCurrentMethod().Name);
            CheckInitialised();
            if ((syncData.ContainsKey(AuxMessageSyncPoint)) && (_mNRadioSpawnCount > 0))
            {
                try
                {
                    var syncPoint = (AvaBeatsSyncPoint) ObjectSerialization.StringToObject(syncData[AuxMessageSyncPoint] as string);
                    if (syncPoint.stationID == "requests")
                    {
                        if (StreamService != null && StreamService.IsPlaying)
                        {
                            StreamService.StopStreaming(false);
                        }
                            
                        return;
                    }
                    LogService.Log("Received sync point: " + syncPoint.ToJson());
                    // The sender filled timestamp from ServerTime.Ticks, so a DateTime built from
                    // it restores the send time.
                    LogService.Log("Sync Point timestamp - "+(new DateTime(syncPoint.timestamp)).ToLongTimeString());

                    if (!ShouldActOn())
                    {
                        LogService.Log("Received sync point but not acting on it.");
                        return;
                    }

                    DoCloudSync(syncPoint);
                }
                catch (Exception ex)
                {
                    LogService.LogError("Failed deserializing sync point " + ex.Message);
                }
            }
        }


        /// <summary>
        /// Returns false in one case only: the stream is paused, the pause came from the UI, and
        /// the user does not own the apartment. Not paused gives true, a non-UI pause gives true,
        /// and a UI pause by the owner also gives true.
        /// </summary>
        private bool ShouldActOn()
        {
            var ownsApartment = Services.Apartment.ApartmentOwnedByUser();

            // they paused the station, if it wasn't them unpausing we should not get changes from the the owner or stay in sync
            if (StreamService.IsPaused)
            {
                if (!_lastPauseWasFromUI)
                    return true;
                if (!ownsApartment)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the remote state with local playback. It resyncs when positions differ by more
        /// than 5 seconds, the song differs, or the play state differs; for example, local 30.0
        /// against remote 36.5 is 6.5 seconds and resyncs. Repeat and shuffle are copied before the
        /// doSync check, so they apply even when playback already matches. An empty station id or
        /// song id resets to the first playlist, paused.
        /// </summary>
        private void DoCloudSync(AvaBeatsSyncPoint syncPoint)
        {
            if (!IsServiceEnabled())
            {
                return;
            }

            CheckInitialised();
            LogService.Log(MethodBase.GetCurrentMethod().Name);

            var timeDifference = Math.Abs(StreamService.TimeCode - syncPoint.streamPos);

            var playbackState = StreamService.IsPlaying ? AvaBeatsSyncPoint.StreamState.PLAY :AvaBeatsSyncPoint.StreamState.STOP;

            
            var doSync = timeDifference > 5.0f || syncPoint.songId != CurrentSong.trackId || syncPoint.streamState != playbackState;

            DetectControlStateChange(syncPoint);
            if (!doSync) return;

            if (string.IsNullOrEmpty(syncPoint.stationID))
            {
                ResetInitialState();
                return;
            }
            
            if (string.IsNullOrEmpty(syncPoint.songId))
            {
                ResetInitialState();
                return;
            }

            switch (syncPoint.streamState)
            {
                case AvaBeatsSyncPoint.StreamState.PLAY:
                    LogService.Log($"{MethodBase.GetCurrentMethod().Name}:PLAY");
                    CueUpAndPlay(syncPoint.stationID, syncPoint.songId, syncPoint.streamPos, syncPoint.volume, syncPoint.sender);
                    IconActiveEvent.AttemptInvoke(true);
                    break;
                case AvaBeatsSyncPoint.StreamState.STOP:
                    LogService.Log($"{MethodBase.GetCurrentMethod().Name}:STOP");
                    CueUpAndPause(syncPoint.stationID, syncPoint.songId, syncPoint.streamPos, syncPoint.volume, syncPoint.sender);
                    IconActiveEvent.AttemptInvoke(false);
                    break;

                default:
                    // Any other state ends up in the catch block of CloudCallbackSyncData.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Copies repeat and the shuffle seed from the sync point when each feature is available. A
        /// new seed rebuilds TrackOrder, so later skips follow the sender's order.
        /// OnControlStateChange receives whether anything changed on every call, including when
        /// nothing did.
        /// </summary>
        private void DetectControlStateChange(AvaBeatsSyncPoint syncPoint)
        {
            var changed = false;

            if (Config.IsRepeatAvailable && _mRepeatSong != syncPoint.repeat)
            {
                _mRepeatSong = syncPoint.repeat;
                changed = true;
            }

            if (Config.IsShuffleAvailable && _mShuffleSeed != syncPoint.shuffleSeed)
            {
                _mShuffleSeed = syncPoint.shuffleSeed;
                GenerateTrackOrder();
                changed = true;
            }

            OnControlStateChange.AttemptInvoke(changed);
        }

        /// <summary>
        /// Falls back to the first playlist and its first track at full saved volume. It broadcasts
        /// STOP under the usual owner checks, then cues that track paused at position 0. First
        /// throws if either list is empty or if the playlist's first id is not among the loaded
        /// tracks.
        /// </summary>
        private void ResetInitialState()
        {
            _savedVolume = VolumeMax;
            _mCurrentStreamPlaylist = _playLists.First();
            _mCurrentSong = _tracks.First(x => x.trackId == _mCurrentStreamPlaylist.tracks.First());

            GenerateTrackOrder();

            SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.STOP);
            CueUpAndPause(_mCurrentStreamPlaylist.id, _mCurrentSong.trackId, 0, _savedVolume, AuxMessageSyncPoint);
        }

        // cue a song up to a certain position, being careful not to blast anybody  with audio spikes
        private void CueUpAndPause(string syncPointStationID, string syncPointSongId, float syncPointStreamPos,
            int syncPointVolume, string uid)
        {
            StartCoroutine(TimedCue(syncPointStationID, syncPointSongId, syncPointStreamPos, syncPointVolume, false, uid));
        }

        /// <summary>
        /// Matches CueUpAndPause except that the coroutine unpauses at the end.
        /// </summary>
        private void CueUpAndPlay(string syncPointStationID, string syncPointSongId, float syncPointStreamPos,
            int syncPointVolume, string uid)
        {
            StartCoroutine(TimedCue(syncPointStationID, syncPointSongId, syncPointStreamPos, syncPointVolume, true, uid));
        }

        /// <summary>
        /// Steps in order: mute, start the song through Play without syncing or reporting, then
        /// wait up to 2 seconds, checking each frame, for IsPlaying. Then mute again, wait 0.2
        /// seconds, seek, wait 0.2 seconds, pause or unpause, and wait 0.2 seconds. Finally, the
        /// sender's volume is adopted only when the sender is this user; otherwise the local volume
        /// is restored. With a local volume of 6 and another user's sync at 9, the cue ends at 0.6.
        /// </summary>
        private IEnumerator TimedCue(string syncPointStationID, string syncPointSongId, float syncPointStreamPos,
            int syncPointVolume, bool shouldPlay, string uid)
        {
            // First throws if the station or song is not in the loaded catalog.
            var station = _playLists.First(x => x.id == syncPointStationID);
            var song = _tracks.First(x => x.trackId == syncPointSongId);
            // Captured before muting, because SetVolume(0) on the service leaves _mVolume
            // unchanged and the value must be restored afterwards.
            var savedVol = _mVolume;

            StreamService.SetVolume(0);

            // Syncing and reporting are both off, so the cue does not broadcast a sync point of
            // its own.
            Play(station, song, false, false);

            // wait for a timeout or the next track to play
            var tStart = Time.realtimeSinceStartup;

            while (StreamService.IsPlaying == false)
            {
                var timePassed = Time.realtimeSinceStartup - tStart;
                if (timePassed > 2.0f)
                    break;

                yield return new WaitForEndOfFrame();
            }

            // its playing, kill the volume again and find the position in the track
            // if it didn't get here the seek shouldn't do any damage, seek to beginning of track
            StreamService.SetVolume(0);
            yield return new WaitForSeconds(0.2f);
            StreamService.Seek(syncPointStreamPos, false);
            yield return new WaitForSeconds(0.2f); // wait a little bit for it to pull down and get playing again

            if (!shouldPlay)
                StreamService.PauseStream(false);
            else
                StreamService.UnpauseStream(true);

            // now the volume can be set ot the appropriate level
            yield return new WaitForSeconds(0.2f);

            if (uid == Services.User.SouqaID)
            {
                _mVolume = _savedVolume = syncPointVolume;
                StreamService.SetVolume(syncPointVolume / 10.0f);
            }
            else
            {
                _mVolume = _savedVolume = savedVol;
                StreamService.SetVolume(savedVol / 10.0f);
            }
            
            IconActiveEvent.AttemptInvoke(StreamService.IsPlaying);
        }

        /// <summary>
        /// Reapplies the saved volume after 0.25 seconds through DelayedVolumeSet. A saved volume
        /// of 0 is left alone.
        /// </summary>
        public void RestoreVolume()
        {
            if (_savedVolume > 0)
            {
                LogService.Log($"{MethodBase.GetCurrentMethod().Name}" + $":Volume to be restored to {_savedVolume}");
                StartCoroutine(DelayedVolumeSet(_savedVolume, 0.25f));
            }
        }

        /// <summary>
        /// Pauses the in game radio feutre
        /// </summary>
        /// <param name="pauseStatus">True to pause, false to resume playback from the cloud sync state</param>
        public void PauseRadioInGame(bool pauseStatus)
        {
            CheckInitialised();
            LogService.Log(MethodBase.GetCurrentMethod().Name);
            if (pauseStatus)
            {
                LogService.Log("AvaBeatsManager::PauseRadioInGame Pause");
                if (StreamService.IsPlaying)
                {
                    Stop(true);
                }
            }
            else
            {
                LogService.Log("AvaBeatsManager::AvaBeatsManager Resume playback");
                SyncPlaybackWithCloud();
            }
            // This runs after both branches, so a resume also passes a STOP state to
            // SendSyncPointToCloud, which applies its own owner and area checks.
            SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.STOP);
        }

        /// <summary>
        /// With a negative wait time, it waits until the stream plays or 3 seconds pass; otherwise
        /// it waits fWaitTime seconds. It then clamps to 0 to 10 and applies the scaled value, so
        /// 14 becomes 10, which is sent as 1.0. Unlike the Volume setter, it leaves _savedVolume as
        /// it was.
        /// </summary>
        private IEnumerator DelayedVolumeSet(int volume, float fWaitTime = -1)
        {
            LogService.Log(MethodBase.GetCurrentMethod().Name + "," + volume.ToString() + "fWaitTime=" + fWaitTime.ToString());
            var tStart = Time.realtimeSinceStartup;

            // wait for a timeout or the next track to play
            if (fWaitTime < 0)
            {
                while (!StreamService.IsPlaying)
                {
                    var timePassed = Time.realtimeSinceStartup - tStart;
                    if (timePassed > 3.0f)
                        break;

                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                while ((Time.realtimeSinceStartup - tStart) <= fWaitTime)
                    yield return new WaitForEndOfFrame();
            }

            LogService.Log(MethodBase.GetCurrentMethod().Name + ":Triggering volume set");
            if (volume > VolumeMax)
                _mVolume = VolumeMax;
            else if (volume < 0)
                _mVolume = 0;
            else
                _mVolume = volume;
            
            StreamService.SetVolume(Volume / 10.0f);
        }
        #endregion

        #region Setup and Initialization

        public GARRAREX.ConfigurationClasses.AvaBeatsService Config { get; private set; }
        /// <summary>
        /// Caches the configuration after the first successful lookup. A missing entry returns
        /// false and is looked up again on the next call.
        /// </summary>
        public bool IsServiceEnabled()
        {
            if (Config != null)
            {
                return Config.enabled;
            }

            if (Services.Configuration.GetValue("AvaBeatsService", out GARRAREX.ConfigurationClasses.AvaBeatsService config))
            {
                Config = config;
                return Config.enabled;
            }
            
            return false;
        }

        /// <summary>
        /// The order matters: the catalog must load before SetDefaultPlaylistAndTrack reads
        /// _playLists and _tracks, and a playlist must be chosen before GenerateTrackOrder reads
        /// its tracks. While the service is disabled, nothing is loaded, yet CheckInitialised still
        /// marks the manager initialised.
        /// </summary>
        public void Initialise()
        {
            if (IsServiceEnabled())
            {
                UpdatePlayCatalog();
                ResetSpawnCount();
                SetDefaultPlaylistAndTrack();
                GenerateTrackOrder();

                RegisterTrackFinishedCallback();
                RegisterForStateChanges();
                
                StartHeartBeat();
            }
        }
        
        // regular housekeeping
		private bool _heartbeatRunning   = false;
		private float _heartbeatNextUpdate = 0;

		/// <summary>
		/// The flag keeps a repeated Initialise from starting a second heartbeat loop.
		/// </summary>
		private void StartHeartBeat()
		{
			if (_heartbeatRunning)
				return;
			_heartbeatRunning = true;
			StartCoroutine(SyncHeartBeat());
		}
		
		/// <summary>
		/// Checks once per frame. It sends only while playing in an apartment the user owns.
		/// Because _heartbeatNextUpdate starts at 0, the first check fires at once, and the
		/// deadline moves forward only when SendSyncPointToCloud succeeds. The loop ends when
		/// OnDestroy clears the flag.
		/// </summary>
		private IEnumerator SyncHeartBeat()
		{
			while (_heartbeatRunning)
			{
				yield return 0;
				
				// time to resync?
				if (_heartbeatNextUpdate <= Time.realtimeSinceStartup)
				{
					if (StreamService.IsPlaying && Services.Apartment.ApartmentOwnedByUser())
					{
						SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
					}
				}
			}
		}

		private void OnDestroy()
		{
			_heartbeatRunning = false;
		}


        #endregion
		
		#region Metrics and Stats

		private string StationSessionID { get; set; }
		private string ShopItem         { get; set; }
		
		/// <summary>
		/// Removing the handler before adding it leaves exactly one subscription after repeated
		/// Initialise calls.
		/// </summary>
		private void RegisterForStateChanges()
		{
			StreamService.TrackStateChange -= TrackStateChange;
			StreamService.TrackStateChange += TrackStateChange;
		}
				
		/// <summary>
		/// States other than these three are ignored.
		/// </summary>
		private void TrackStateChange(StreamingMusicAvaBeats.State state, string url)
		{
			switch (state)
			{
				case StreamingMusicAvaBeats.State.PLAYING:
					StatsReportPlayback();
					IconActiveEvent.AttemptInvoke(true);
					break;

				case StreamingMusicAvaBeats.State.PAUSED:
					// give a pass for busy apartments that copy the ownwer and may interact abruptly
					StartCoroutine(TimedStationStopStat());
					IconActiveEvent.AttemptInvoke(false);
					break;

				case StreamingMusicAvaBeats.State.ERROR:
					StatsReportError(url);
					IconActiveEvent.AttemptInvoke(false);
					break;
			}	
		}
		
		private string _lastPlaylistID = "";
		private string _lastTrackID = "";
		private bool   _lastPauseWasFromUI = false;
		
		/// <summary>
		/// Does nothing in the Frontend app state. When the playlist id differs from the last one
		/// reported, it closes any open session as CHANGESTATION, starts a new GUID session and
		/// sends a station start. When the track id changes, it sends a song start. Both can fire
		/// in a single call, station first, so the song event carries the new session id.
		/// </summary>
		private void StatsReportPlayback()
		{
			if (Services.Main.AppState == Main.eAppState.Frontend) 
			{
				return;
			}

			if (_lastPlaylistID != _mCurrentStreamPlaylist.id)
			{
				if (!string.IsNullOrEmpty(StationSessionID))
				{
					LogService.Log("Station changed");
					StatsReportStationStopped("CHANGESTATION");
				}
				
				LogService.Log("Station start: " + _mCurrentStreamPlaylist.playlistName);

				StationSessionID = Guid.NewGuid().ToString();
				_lastPlaylistID = _mCurrentStreamPlaylist.id;
				
				string scenePath = Services.Apartment.HeaderData != null ? Services.Apartment.HeaderData.scenePath : "none";
				var area = Services.LifeClient.m_CurrentArea;
				int areaId = (area != null) ? area.areaId : -1;
				
				new GARRAREX.Metrics.AvaBeatsStationStart()
					.SetStation(_mCurrentStreamPlaylist.id)
					.SetItemId(ShopItem)
					.SetAssetPath(scenePath)
					.SetStationSessionID(StationSessionID)
					.SetAreaID(areaId)
					.Send();

			}

			if (_lastTrackID != CurrentSong.trackId)
			{
				_lastTrackID = CurrentSong.trackId;
				LogService.Log("Song start: "+CurrentSong.name);

				new GARRAREX.Metrics.AvaBeatsSongStart()
					.SetStationID(_mCurrentStreamPlaylist.id)
					.SetStationSessionID(StationSessionID)
					.SetSong(CurrentSong.name)
					.SetSongID(CurrentSong.trackId)
					.SetArtistID(CurrentSong.artistID)
					.SetArtist(CurrentSong.artist)
					.Send();
				
			}
			
		}

		/// <summary>
		/// Runs 20 seconds after each PAUSED state. If the stream is still paused or stopped, it
		/// reports ABANDONED and clears _lastPlaylistID, so the next playback opens a fresh
		/// session.
		/// </summary>
		private IEnumerator TimedStationStopStat()
		{
			yield return new WaitForSeconds(20);
			
			if (StreamService.IsPaused || !StreamService.IsPlaying)
			{
				LogService.Log("Station playback abandoned...");
				StatsReportStationStopped("ABANDONED");
				_lastPlaylistID = string.Empty;
			}
		}
		
		/// <summary>
		/// Nothing is sent once _lastPlaylistID is empty, so an abandoned station is not reported a
		/// second time when the station changes.
		/// </summary>
		private void StatsReportStationStopped(string reason)
		{
			if (Services.Main.AppState == Main.eAppState.Frontend) 
			{
				return;
			}

			if (!string.IsNullOrEmpty(_lastPlaylistID))
			{
				new Interaction.AvaBeatsStationStop()
					.SetStationSessionID(StationSessionID)
					.SetReason(reason)
					.Send();
			}
		}
		
		private void StatsReportError(string url)
		{
			StatsReportStationStopped("ERROR:"+url);
		}
		
		#endregion

		#region Callback

		/// <summary>
		/// Assignment replaces any earlier callback rather than adding to it.
		/// </summary>
		private void RegisterTrackFinishedCallback()
		{
			StreamService.TrackFinishedCallback = TrackFinishedCallback;
		}
		
		/// <summary>
		/// Stops with a sync, then either replays the same song under repeat or advances through
		/// TrackOrder, wrapping at the end.
		/// </summary>
		private void TrackFinishedCallback(string uri)
		{
			Stop(true);
			if (IsRepeatEnabled)
				Play(_mCurrentStreamPlaylist, _mCurrentSong);
			else
				NextTrack();
		}
		#endregion

		#region Brivator Settings
		
		/// <summary>
		/// Reads the "sc" flag from the user settings with a default of false. If the settings are
		/// missing, it returns false.
		/// </summary>
		public static bool IsStreamingMusicEnabled()
		{
			var user_settings = Services.Main.GetSettings("user_settings");
			if (user_settings == null)
				return false; // GetSettings calls need to start being robust to things not being setup
			
			user_settings.GetValidEntry("sc", out bool sc, false);
			return sc;
		}
		
		/// <summary>
		/// With streaming on, the popup appears only on carrier data. With streaming off, it
		/// appears on any connection, and its text depends on the connection type. With streaming
		/// off and no connection, nothing is shown.
		/// </summary>
		public void ShowInfoPopup()
		{
			if (IsStreamingMusicEnabled())
			{
				if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
				{
					Services.StreamingMusic.StreamingMusicPopup.EnableView(TextStreamingContentPhoneData.Localise(), false, true);    
				}
			}
			else if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				Services.StreamingMusic.StreamingMusicPopup.EnableView
				(
					Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ?
						TextStreamingContentPhoneData.Localise() :
						TextStreamingContentWifi.Localise(),false, true
				);  
			}
		}

		#endregion

		#region Initialise
		private bool _isInitialised = false;
		
		/// <summary>
		/// manages the effective deferment of making a lot of clubs by making it initialise when listened to.
		/// </summary>
		public void CheckInitialised()
		{
			// Turning the setting off stops the stream and clears the flag, so turning it on again
			// re-runs Initialise, catalog reload included.
			if (!IsStreamingMusicEnabled())
			{
				if (_isInitialised)
				{
					StreamService.StopStreaming(true);
				}
				_isInitialised = false;
			}
			else
			{
				if (!_isInitialised)
				{
					Initialise();
					_isInitialised = true;
				}
			}
		}
		#endregion

		#region app control
		/// <summary>
		/// Picks the first playlist that has at least one track, then its first track. It throws if
		/// there is no such playlist or the track id is not loaded.
		/// </summary>
		private void SetDefaultPlaylistAndTrack()
		{
			_mCurrentStreamPlaylist = _playLists.First(playlist => playlist.tracks.Length > 0);
			_mCurrentSong = _tracks.First(song => song.trackId == _mCurrentStreamPlaylist.tracks[0]);
		}
		#endregion
		
		#region Catalog Handling

		/// <summary>
		/// The casts expect arrays of dictionaries, and other types throw InvalidCastException. If
		/// the configuration entry is missing, the existing lists are left as they are.
		/// </summary>
		private void UpdatePlayCatalog()
		{
			Dictionary<string, object> avaBeats;
			if (Services.Configuration.GetValue("AvaBeats", out avaBeats) && avaBeats != null)
			{
				if (avaBeats.ContainsKey("playlist"))
				{
					Dictionary<string, object>[] playLists = (Dictionary<string, object>[])avaBeats["playlist"];
					UpdatePlaylists(playLists);
				}
				else
				{
					LogService.LogError("No playlists found for AvaBeats");
				}

				if (avaBeats.ContainsKey("tracks"))
				{
					Dictionary<string, object>[] playLists = (Dictionary<string, object>[])avaBeats["tracks"];
					UpdateTrackList(playLists);
				}
				else
				{
					LogService.LogError("No tracks found for AvaBeats");
				}
				
				if (avaBeats.GetValidEntry("genre", out Dictionary<string, object> tmpGenres))
				{
					UpdateGenres(tmpGenres);
				}
				else
				{
					LogService.LogError("No genres found for AvaBeats");
				}

			}
		}

		/// <summary>
		/// Accepts only absolute URLs with an http or https scheme.
		/// </summary>
		private bool IsValidUrl(string url)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult) &&
			       (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Used on debug launches only. It sends a HEAD request and logs the response code.
		/// </summary>
		private IEnumerator GetUrlHead(string url)
		{
			using (UnityWebRequest req = UnityWebRequest.Head(url))
			{
				yield return req.Send();

				LogService.Log($"<AvaBeats> Playlist Test: Response for {url} = {req.responseCode}");
			}
		}

		/// <summary>
		/// Rebuilds Tracks from scratch. A missing required key or a wrongly typed value throws.
		/// The debug HEAD probe runs before URL validation, and entries with invalid URLs are
		/// skipped. Missing artist name, artist id or track name fall back to the defaults with a
		/// warning.
		/// </summary>
		private void UpdateTrackList(Dictionary<string, object>[] trackList)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);

			Tracks.Clear();
			foreach (var track in trackList)
			{
				// The track id comes from the shared "id" key, and the URL passes through
				// Globals.EvaluateCDNUrl before it is validated.
				var song = new Song
				{
					trackId = (string) track[DefaultArtistIDTag],
					genre = (string) track["genre"],
					url = Globals.EvaluateCDNUrl((string) track["url"]),
					tracklength = (int) track["length"]
				};
				
				if (DeepLinkingService.IsDebugLaunch())
				{
					StartCoroutine(GetUrlHead(song.url));
				}

				if (!IsValidUrl(song.url))
				{
					LogService.LogError($"{song.url} is not a valid URL");
					continue;
				}

				var artists = (Dictionary<string, object>) track["artist"];
				if (GetLocalisation(artists, out string artistName))
				{
					song.artist = artistName;
				}
				else
				{
					song.artist = DefaultArtist;
					LogService.LogWarning("Failed to find artist name for trackid " + song.trackId);
				}

				if (GetArtistID(artists, out string artistID))
				{
					song.artistID = artistID;
				}
				else
				{
					song.artistID = DefaultArtistID;
					LogService.LogWarning("Failed to find artist ID for trackid " + song.trackId);
				}

				if (GetLocalisation((Dictionary<string, object>) track["name"], out string trackName))
				{
					song.name = trackName;
				}
				else
				{
					song.name = DefaultSong;
					LogService.LogWarning("Could not find localised track name for track " + song.trackId);
				}

				Tracks.Add(song);
			}
		}

		private bool GetArtistID(Dictionary<string, object> artistList, out string artistID)
		{
			return artistList.GetValidEntry(DefaultArtistIDTag, out artistID);
		}

		/// <summary>
		/// Rebuilds Playlists from scratch. The local named trackid holds the playlist's own id,
		/// and "songs" must be a string array of track ids.
		/// </summary>
		private void UpdatePlaylists(Dictionary<string, object>[] playLists)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);

			Playlists.Clear();

			foreach (var playList in playLists)
			{
				var trackid = (string) playList[DefaultArtistIDTag];
				if (!GetLocalisation((Dictionary<string, object>) playList["name"], out string title))
				{
					title = DefaultPlaylist;
					LogService.LogWarning("No Localisation key found for playlist " + trackid);
				}
				
				var genre = (string) playList["genre"];
				var colour = (string) playList["colour"];
				var icon = (string) playList["icon"];
				var tracks = (string[]) playList["songs"];

				Playlist tmpPlaylist = new Playlist
				{
					id = trackid, playlistName = title, genre = genre,
					colour = colour, icon = icon, tracks = tracks
				};
				Playlists.Add(tmpPlaylist);
			}
		}

		/// <summary>
		/// Values that are not dictionaries get DefaultGenre without a warning. Localisation
		/// lookups that fail get DefaultGenre with a warning.
		/// </summary>
		private void UpdateGenres(Dictionary<string, object> genreData)
		{
            foreach (var (key, value) in genreData)
            {
                var genreCode = key;
                string localisation;
                if (value is Dictionary<string, object> data)
                {
                    if (!GetLocalisation(data, out localisation))
                    {
                        localisation = DefaultGenre;
                        LogService.LogWarning($"Could not find localisation for genre {genreCode}");
                    }
                }
                else
                {
                    localisation = DefaultGenre;
                }
                Genres.TryAdd(genreCode, localisation);
            }
		}

		/// <summary>
		/// First tries the active language tag and requires a non-empty result, then falls back to
		/// en-GB when the active tag differs. For example, with the active tag fr-FR and no usable
		/// fr-FR entry, the en-GB entry is returned. If en-GB is itself active and missing, it
		/// warns and returns false.
		/// </summary>
		private static bool GetLocalisation(Dictionary<string, object> data, out string localisation)
		{
			var selectedCult = Brivator.Localisation.LanguageTag;
			if (data.GetValidEntry(selectedCult, out localisation) && !string.IsNullOrEmpty(localisation))
			{
				return true;
			}

			if (DefaultTag != selectedCult)
			{
				return data.GetValidEntry(DefaultTag, out localisation);
			}

			LogService.LogWarning("Default Localisation key not found");
			return false;
		}

        #endregion

        #region Player Stuff

        /// <summary>
        /// Pushes the music player state as Owner or Viewer, depending on whether the user owns the
        /// apartment.
        /// </summary>
        public void ShowAvaBeatsStationsUI()
        {
            if (IsServiceEnabled())
            {
                LogService.Log(MethodBase.GetCurrentMethod().Name);

                CheckInitialised();

                //Start the radio flow
                Services.GameStateManager.Push<State_MusicPlayer>(
	                Services.Apartment.ApartmentOwnedByUser()
		                ? State_MusicPlayer.eUserStatus.Owner
		                : State_MusicPlayer.eUserStatus.Viewer);
            }
        }
        
        public void HideAvaBeatsStationsUI()
        {
            LogService.Log(MethodBase.GetCurrentMethod().Name);
            
            Services.GameStateManager.PopExact<State_MusicPlayer>();

        }
        
        public void StartRadio()
        {
            LogService.Log(MethodBase.GetCurrentMethod().Name);

            CheckInitialised();
            Play(_mCurrentStreamPlaylist, _mCurrentSong);
        }
							
		/// <summary>
		/// A song with a non-empty trackId becomes the current song, and a change of playlist also
		/// rebuilds TrackOrder. A song without a trackId replays the current song's URL. If the
		/// stream is already playing a different URL, it fades out and starts the new one; if it is
		/// paused on the same URL, it unpauses. Either way, a follow-up sync is scheduled. If
		/// nothing is playing, it starts the URL.
		/// </summary>
		public void Play(Playlist playlist, Song song = default, bool shouldSyncToCloud = true, bool shouldReport = true)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);

            CheckInitialised();
			var songToPlayUrl = "";
			// A null trackId makes the conditional access yield null, which compares false, so it
			// takes the else branch.
			if (song.trackId?.Length > 0)
			{
				songToPlayUrl = song.url;
				_mCurrentSong = song;
				if (_mCurrentStreamPlaylist.id != playlist.id)
				{
					_mCurrentStreamPlaylist = playlist;
					GenerateTrackOrder();
				}
			}
			else
			{
				songToPlayUrl = _mCurrentSong.url;
			}

			if (StreamService.IsPlaying)
			{
				if (StreamService.MusicURLOnline != songToPlayUrl)
				{
					StreamService.FadeOut();
					StreamService.PlayStreamFromUrl(songToPlayUrl, Volume > 0, shouldReport);
					if (shouldSyncToCloud)
						SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
				}
				else if (StreamService.IsPaused)
				{
					StreamService.UnpauseStream(shouldReport);
					if (shouldSyncToCloud)
						SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
				}
				StartCoroutine(DelayedSyncSend()); // sends an additioinal sync just to sort of mop up.
			}
			else
			{
				StreamService.PlayStreamFromUrl(songToPlayUrl, Volume>0, shouldReport);
				if (shouldSyncToCloud)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}

		}
		
		/// <summary>
		/// Resends PLAY one second later, only if the stream is still playing.
		/// </summary>
		private IEnumerator DelayedSyncSend()
		{
			LogService.Log("Send additional sync point"); 
			yield return new WaitForSeconds(1);
			
			if (StreamService.IsPlaying)
				SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
		}

		/// <summary>
		/// Toggles between paused and playing. Resuming clears the UI-pause flag. Pausing records
		/// whether the pause came from the UI, which ShouldActOn uses to ignore owner syncs for
		/// viewers. Sync points are sent only when shouldReport is true.
		/// </summary>
		public void Pause(bool shouldReport = true, bool messageFromUI = false)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
            CheckInitialised();
            if (StreamService.IsPaused)
			{
				_lastPauseWasFromUI = false;
				StreamService.UnpauseStream(shouldReport);

				if (shouldReport)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}
			else
			{
				_lastPauseWasFromUI = messageFromUI;
				StreamService.PauseStream(shouldReport);

				if (shouldReport)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.STOP);
			}
		}

		public void Rewind()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			Seek(0, true);
		}

		/// <summary>
		/// Offsets at or beyond StreamLength are ignored. Rewind passes 0, which seeks and syncs.
		/// </summary>
		public void Seek(float streamOffset, bool shouldSyncToCloud = true)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (streamOffset < StreamLength)
			{
				StreamService.Seek(streamOffset);

				if (shouldSyncToCloud)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}
		}

		/// <summary>
		/// Does nothing when the streaming service is not registered.
		/// </summary>
		public void Stop(bool shouldSyncToCloud = true)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (Services.Ref.StreamingMusicAvaBeats.Exists)
			{
				CheckInitialised();
				StreamService.StopStreaming();

				if (shouldSyncToCloud)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.STOP);
			}
		}

		/// <summary>
		/// Finds the current song's slot in TrackOrder and takes the next slot, wrapping to the
		/// first. With TrackOrder [2,0,1] and the current song at playlist index 0 (slot 1), the
		/// next song is playlist index 1. If the current song is not in the playlist, nothing
		/// changes. A skip also turns repeat off.
		/// </summary>
		public void NextTrack(bool shouldSyncToCloud = true)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (!Services.Ref.StreamingMusicAvaBeats.Exists)
			{
				return;
			}

            CheckInitialised();
            var nextTrackId = string.Empty;
            for (int i = 0; i < TrackOrder.Count; i++)
            {
                var orderedIndex = TrackOrder[i];
                var playlistTrackId = _mCurrentStreamPlaylist.tracks[orderedIndex];
                if (playlistTrackId == _mCurrentSong.trackId)
                {
                    // At the last slot, the next index wraps to TrackOrder[0].
                    orderedIndex = i + 1 < TrackOrder.Count ? TrackOrder[i + 1] : TrackOrder[0];
                    nextTrackId = _mCurrentStreamPlaylist.tracks[orderedIndex];
                    break;
                }
            }

			if (!string.IsNullOrEmpty(nextTrackId))
			{
				_mCurrentSong = _tracks.First(x => x.trackId == nextTrackId);
				Play(_mCurrentStreamPlaylist, _mCurrentSong, shouldSyncToCloud);

				if (IsRepeatEnabled)
					_mRepeatSong = false;
				
				if (shouldSyncToCloud)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}
		}

		/// <summary>
		/// Mirrors NextTrack, wrapping to the last slot. With TrackOrder [2,0,1] and the current
		/// song at playlist index 2 (slot 0), the previous song is playlist index 1.
		/// </summary>
		public void PrevTrack(bool shouldSyncToCloud = true)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (!Services.Ref.StreamingMusicAvaBeats.Exists)
			{
				return;
			}

            CheckInitialised();
            var prevTrackId = string.Empty;
            for (var i = TrackOrder.Count - 1; i >= 0; i--)
            {
                var orderedIndex = TrackOrder[i];
                var playlistTrackId = _mCurrentStreamPlaylist.tracks[orderedIndex];
                if (playlistTrackId == _mCurrentSong.trackId)
                {
                    orderedIndex = i - 1 < 0 ? TrackOrder[TrackOrder.Count - 1] : TrackOrder[i - 1];
                    prevTrackId = _mCurrentStreamPlaylist.tracks[orderedIndex];
                    break;
                }
            }

			if (!string.IsNullOrEmpty(prevTrackId))
			{
				_mCurrentSong = _tracks.First(x => x.trackId == prevTrackId);
				Play(_mCurrentStreamPlaylist, _mCurrentSong, shouldSyncToCloud);

				if (IsRepeatEnabled)
					_mRepeatSong = false;
				
				if (shouldSyncToCloud)
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}
		}
		
		/// <summary>
		/// With a radio still placed and music playing, it broadcasts PLAY so others keep the
		/// station. With no radio, it broadcasts the clearing sync point. It then stops the stream,
		/// hides the player UI and swaps in the placeholder song.
		/// </summary>
		public void QuitRadio()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (Services.Ref.StreamingMusicAvaBeats.Exists && IsServiceEnabled())
			{
				if (StreamService.IsPlaying && _mNRadioSpawnCount > 0)
				{
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
				}
				else if (_mNRadioSpawnCount == 0)
				{
					SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.STOP, true);
				}
				
				StreamService.StopStreaming();
				HideAvaBeatsStationsUI();
				_mCurrentSong = _nullSong;

			}
		}

		/// <summary>
		/// Returns false without changes when shuffle is unavailable. Otherwise, the new seed
		/// rebuilds TrackOrder and, unless playback is paused, is broadcast.
		/// </summary>
		public bool ToggleShuffle()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (!Config.IsShuffleAvailable)
			{
				return false;
			}

			// Seed 0 means shuffle off and a positive seed means on. The integer Range excludes
			// 1000, so seeds run from 1 to 999.
			_mShuffleSeed= _mShuffleSeed <= 0 ? UnityEngine.Random.Range(1, 1000) : 0;
            LogService.Log($"Shuffle is now {IsShuffleEnabled} with seed {_mShuffleSeed}");
			GenerateTrackOrder();

			if (!IsPaused)
				SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			
			return IsShuffleEnabled;
		}

		/// <summary>
		/// Without shuffle, the order is simply 0 to n-1. With shuffle, it seeds Unity's shared
		/// random state and inserts each index at a random position in the growing list, so the
		/// same seed and track count produce the same order on every client. For three tracks: 0
		/// goes into an empty list, 1 at position 0 or 1, and 2 at position 0 to 2. Seeding also
		/// resets the random state that other UnityEngine.Random callers share.
		/// </summary>
		private void GenerateTrackOrder()
		{
			LogService.Log(MethodBase.GetCurrentMethod()?.Name);
			TrackOrder ??= new List<int>();
			TrackOrder.Clear();
			
			if (!IsShuffleEnabled || !Config.IsShuffleAvailable)
			{
				TrackOrder = Enumerable.Range(0, _mCurrentStreamPlaylist.tracks.Length).ToList();
			}
			else
			{
				UnityEngine.Random.InitState(_mShuffleSeed);
				for (int i = 0; i < _mCurrentStreamPlaylist.tracks.Length; i++)
				{
					TrackOrder.Insert(UnityEngine.Random.Range(0, TrackOrder.Count + 1), i);
				}
			}

			if (Services.User.DeveloperAccount)
			{
                LogService.Log("Track order: " + string.Join(", ", TrackOrder));
			}
		}

		public bool ToggleRepeat()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (!Config.IsRepeatAvailable)
			{
				return false;
			}

            _mRepeatSong = !_mRepeatSong;
            LogService.Log($"Repeat is now {_mRepeatSong}");

			if (!IsPaused)
				SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			return IsRepeatEnabled;
		}

		/// <summary>
		/// When the app goes to the background, it broadcasts the current state, then pauses
		/// locally without reporting, which leaves the UI-pause flag false. When it returns, it
		/// requests the current sync data.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (pauseStatus)
			{
				SendSyncPointToCloud(IsPaused 
					? AvaBeatsSyncPoint.StreamState.STOP
					: AvaBeatsSyncPoint.StreamState.PLAY);

				if (!IsPaused)
					Pause(false);
			}
			else
			{
				SyncPlaybackWithCloud();
			}
		}
		#endregion

		#region Injection Methods
		/// <summary>
		/// Clears both counts and the area id, so IsActive is false and sends are blocked until
		/// RefreshSpawnCount runs.
		/// </summary>
		public void ResetSpawnCount()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			_mNRadioSpawnCount = 0;
			_mNVisualiserSpawnCount = 0;
			_spawnAreaId = 0;
		}

		/// <summary>
		/// Recounts radios and visualisers through the injected delegate and records the area. With
		/// no radios, it quits the radio. The shop item used in metrics is refreshed whether or not
		/// the counting delegate is set.
		/// </summary>
		public void RefreshSpawnCount()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (countAreaPlacementItemsWithCall != null)
			{
				_mNRadioSpawnCount = countAreaPlacementItemsWithCall(ShopItemIndex.AvaBeatsRadioTag.Index());
				_mNVisualiserSpawnCount = countAreaPlacementItemsWithCall(ShopItemIndex.AvaBeatsVisualiserTag.Index());
				_spawnAreaId = getCurrentAreaId();
				
				if (_mNRadioSpawnCount == 0)
				{
					QuitRadio();
				}
			}

			GetFirstAvaBeatsId();
		}

		private int getCurrentAreaId()
		{
			return Services.LifeClient.m_CurrentArea!=null ? Services.LifeClient.m_CurrentArea.areaId : -1;
		}

		/// <summary>
		/// Only the first item returned is kept, and an empty list leaves ShopItem unchanged.
		/// </summary>
		private void GetFirstAvaBeatsId()
		{
			if (getRadioTagShopItemsCall != null)
			{
				var items = getRadioTagShopItemsCall(ShopItemIndex.AvaBeatsRadioTag.Index());
				if (items.Count > 0)
				{
					ShopItem = items.First();
				}
			}
		}

		/// <summary>
		/// Divides 200 by the visualiser count and truncates, so 3 visualisers give 66 and none
		/// give 0.
		/// </summary>
		public int GetVisualiserCost()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (_mNVisualiserSpawnCount > 0)
			{
				return (int) (200.0f / _mNVisualiserSpawnCount);
			}
			else
			{
				return 0;
			}
		}

		public void IncVisualiserSpawnCount()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			++_mNVisualiserSpawnCount;
		}

		public void DecVisualiserSpawnCount()
		{
			LogService.Log(MethodBase.GetCurrentMethod().Name);
			if (_mNVisualiserSpawnCount > 0)
			{
				--_mNVisualiserSpawnCount;
			}
		}
		#endregion

		[PublicAPI]
		public bool IsPaused => StreamService.IsPaused;

		/// <summary>
		/// The setter clamps to 0 to 10, saves the result for RestoreVolume and applies the scaled
		/// value, so -3 becomes 0 and 12 becomes 10, which is sent as 1.0.
		/// </summary>
		public int Volume
		{
			get => _mVolume;
			set
			{
				if (value > VolumeMax)
				{
					_mVolume = VolumeMax;
				}
				else if (value < 0)
                {
                    _mVolume = 0;
                }
                else
                {
                    _mVolume = value;
                }
				_savedVolume = Volume;
				StreamService.SetVolume(Volume / 10f);
			}
		}
	   
		[PublicAPI]
		public float TimeCode => StreamService.TimeCode;
		public float StreamPosition => StreamService.TimeCode;
		
		public float StreamLength => StreamService.StreamLength;

		public string CurrentTrackTitle
		{
			get
			{
				return _mCurrentSong.name;
			}
		}
		
		/// <summary>
		/// Both the seed and the configuration must allow shuffle. A seed kept while shuffle is
		/// unavailable reads as off.
		/// </summary>
		public bool IsShuffleEnabled
		{
			get
			{
                return _mShuffleSeed > 0 && Config.IsShuffleAvailable;
			}
		}
		
		public bool IsRepeatEnabled => _mRepeatSong && Config.IsRepeatAvailable;
		
		/// <summary>
		/// Unknown genre codes return DefaultGenre.
		/// </summary>
		public string GetGenreLocalisation(string genre)
		{
			return Genres.GetValueOrDefault(genre, DefaultGenre);
		}

	    /// <summary>
	    /// Resends the playing state when the people in the area change, so newcomers can cue to
	    /// the current position.
	    /// </summary>
	    public void SceneUsersChanged()
	    {
			if(_mNRadioSpawnCount > 0 && StreamService.IsPlaying && Services.LifeClient.m_CurrentArea != null)
			{
				LogService.Log("User room count changes...send a sync point");
				SendSyncPointToCloud(AvaBeatsSyncPoint.StreamState.PLAY);
			}
		}

		/// <summary>
		/// Lists the streaming service that this manager needs before it can run.
		/// </summary>
		public Type[] DependsOnServices => new Type[] {typeof(Audio.StreamingMusicAvaBeats)};
    }
}

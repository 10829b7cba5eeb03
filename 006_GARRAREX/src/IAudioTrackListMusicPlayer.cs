/// <summary>
/// The track-list music player as the scene's net actors drive it: start, fade between and stop
/// numbered tracks.
/// </summary>
public interface IAudioTrackListMusicPlayer
{
    uint GetTotalTracks();
    bool IsPlaying();
    void StartMusic(uint trackNumber, bool loop, bool fadeIn);
    void FadeToTrack(uint trackNumber);
    void StopMusic();
    void StopMusicInstant();
}

using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(PreprocessedAudio))]
[TrackBindingType(typeof(AudioHandler))]
public class AudioProcessedTrack : TrackAsset
{
    public PlayableDirector _director;
    /// <summary>
    /// Binds every AudioProcessedTrack in the director's timeline, not only this one, to the
    /// director's own AudioHandler. It also copies each clip's start and end onto its
    /// PreprocessedAudio, which the behaviour compares with root playable time. Each clip asset
    /// must be a PreprocessedAudio with an audioClip.
    /// </summary>
    public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
    {
        base.GatherProperties(director, driver);

        // Soft reference to director.
        _director = director;

        // Get all the tracks in the master timeline assets.
        foreach (TrackAsset track in (director.playableAsset as TimelineAsset).GetOutputTracks())
        {
            // If the track's class type matches ours...
            if (track.GetType() == typeof(AudioProcessedTrack))
            {
                // .. bind the master timelines assets' binding to this track. Applies the current game object as the audio handler.
                director.SetGenericBinding(track, _director.GetComponent<AudioHandler>());

                // Get all the clips in the track.
                foreach (TimelineClip clip in track.GetClips())
                {
                    // type as PreprocessedAudio.
                    PreprocessedAudio clipAsset = clip.asset as PreprocessedAudio;
                    
                    // Sets the clip displayname to that of the audio clips name.
                    clip.displayName = clipAsset.audioClip.name;

                    // Stores the clip's start time on the asset.
                    clipAsset.startTime = clip.start;
                    
                    // Stores the clip's end time on the asset.
                    clipAsset.endTime = clip.end;
                }
            }
        }
    }
}

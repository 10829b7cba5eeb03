using UnityEngine;
using UnityEngine.Playables;

/// <summary>One step of a preprocessed clip's spectrum: the level of each of its eight bands.</summary>
[System.Serializable]
public class ArrayHolder
{
    public float[] array = new float[8];
}

/// <summary>
/// An audio clip analysed ahead of time for the visualisers: the levels of its eight frequency
/// bands for every 1024 samples (sampleData). As a clip of an AudioProcessedTrack it feeds those
/// levels to the bound AudioHandler while the timeline plays it; the track stores the clip's
/// start and end on it.
/// </summary>
public class PreprocessedAudio : PlayableAsset
{
    public AudioClip audioClip;
    public ArrayHolder[] sampleData = new ArrayHolder[0];
    public double startTime;
    public double endTime;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<AudioProcessedBehaviour>.Create(graph);
        AudioProcessedBehaviour behaviour = playable.GetBehaviour();
        behaviour.owner = this;
        behaviour.sampleData = sampleData;
        behaviour.lengthPerSample = audioClip != null && audioClip.frequency > 0 ? 1.0 / audioClip.frequency : 0.0;
        return playable;
    }
}

/*
 * Timeline asset that creates a behaviour playable fed with a PreprocessedAudio's band data, and
 * also plays that audio clip through an audio output bound to the AudioSource on the given object.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Audio;

[System.Serializable]
public class AudioProcessedAsset : PlayableAsset
{
    public ExposedReference<PreprocessedAudio> preprocessedAudio;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var playable = ScriptPlayable<AudioProcessedBehaviour>.Create(graph);
        AudioProcessedBehaviour behaviour = playable.GetBehaviour();

        PreprocessedAudio preprocessed = preprocessedAudio.Resolve(graph.GetResolver());
        behaviour.owner = preprocessed;
        behaviour.sampleData = preprocessed.sampleData;
        // Seconds per sample, for example 1/44100 for a 44100 Hz clip; no clip or a zero frequency
        // gives 0.
        behaviour.lengthPerSample = preprocessed.audioClip != null && preprocessed.audioClip.frequency > 0 ? 1.0 / preprocessed.audioClip.frequency : 0.0;

        var playableOutput = AudioPlayableOutput.Create(graph, "Audio", go.GetComponent<AudioSource>());

        var clip = AudioClipPlayable.Create(graph, preprocessed.audioClip, false);

        playableOutput.SetSourcePlayable(clip);

        // The behaviour lasts exactly as long as the audio clip.
        playable.SetDuration(clip.GetClip().length);

        return playable;
    }
}

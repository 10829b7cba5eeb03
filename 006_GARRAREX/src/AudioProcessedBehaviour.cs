using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;

public class AudioProcessedBehaviour : PlayableBehaviour
{
    // Colour handler script that allows access to pass the arrays to.
    private AudioHandler audioHandler;
    public PreprocessedAudio owner;

    // Hold the sample data
    public ArrayHolder[] sampleData;
    
    public double lengthPerSample;

    public override void OnGraphStart(Playable playable)
    {
        // Outside the clip's span on the root timeline, the handler's eight bands are cleared so
        // the visuals do not keep the last levels.
        if (playable.GetGraph().GetRootPlayable(0).GetTime() < owner.startTime ||
            playable.GetGraph().GetRootPlayable(0).GetTime() > owner.endTime)
        {
            if (audioHandler != null)
            {
                for (int i = 0; i < 8; i++)
                {
                    audioHandler.currentAudioBands[i] = 0;
                }
            }
        }
    }

    public override void OnGraphStop(Playable playable) {}

    public override void OnBehaviourPlay(Playable playable, FrameData info) {}

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        // Truncated to whole seconds, so the bounds are compared by second. The remembered peaks
        // are cleared as well, so a later play rescales from scratch.
        int time = (int)(playable.GetGraph().GetRootPlayable(0).GetTime());
        if(time <= (int)owner.startTime || time >= (int)owner.endTime)
        { 
            if (audioHandler != null)
            {
                for (int i = 0; i < 8; i++)
                {
                    audioHandler.currentAudioBands[i] = 0;
                    highestFrequencyBand[i] = 0;
                }
            }
        }
    }

    public override void PrepareFrame(Playable playable, FrameData info) {}

    private float[] currentSample = new float[8];
    private float[] highestFrequencyBand = new float[8];

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // Checks if the object owns an audio handler.
        if (!(playerData is AudioHandler))
        {
            return;
        }

        // Sets the audio handler
        audioHandler = playerData as AudioHandler;
        
        // Each sampleData entry covers 1024 samples. For example, with lengthPerSample 0.0001 and
        // 0.5 s into the clip, the sample is 5000 and the entry is 4.
        int index = (getIndexFromTime(playable.GetGraph().GetRootPlayable(0).GetTime() - owner.startTime))/1024;
        // Past the last entry the bands go to zero. The clamp below only catches negative indices
        // from before the clip start.
        if (index > sampleData.Length -1) {
            for (int i = 0; i < 8; i++)
            {
                audioHandler.currentAudioBands[i] = 0;
            }
            return;
        }

        index = Mathf.Clamp(index, 0, sampleData.Length - 1);

        // Sets currSample from the sample data for the colour handler
        currentSample = sampleData[index].array;

        // Loop per band of audio.
        for (int i = 0; i < 8; i++)
        {
            // If the current band is larger than the value at the current index of the sample data, save that value.
            if (currentSample[i] > highestFrequencyBand[i])
            {
                // Each band is shown relative to the highest level seen so far, so non-negative
                // levels give at most 1.
                highestFrequencyBand[i] = currentSample[i];
            }
            // If the saved value has been changed.
            if (highestFrequencyBand[i] != 0)
            {
                // Pass the current frequency band as a percentage.
                audioHandler.currentAudioBands[i] = currentSample[i] / highestFrequencyBand[i];
            }
        }
	}

    public int getIndexFromTime(double curTime)
    {
        return Mathf.FloorToInt((float)(curTime / lengthPerSample));
    }
}

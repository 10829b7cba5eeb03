/*
 * Pairs an ordered list of AnimationData steps with a referenced sequence name.
 */
using System.Collections.Generic;

namespace Homebrew.Animations
{
    public class SequenceData
    {
        public List<AnimationData> SequenceTweens = new List<AnimationData>();
        public string ReferencedSequence = "";
    }
}

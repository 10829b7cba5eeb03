/*
 * Plain settings for one animation, with easing defaulting to linear, sequencing to on and sound
 * to none. The values are only stored here; no logic lives in this type.
 */
using DG.Tweening;
using UnityEngine;

namespace Homebrew.Animations
{
    public class AnimationData
    {
        #region Fields (10) 

        public bool PlayOnEnable;
        public string AnimationType;
        public Ease EasingType = Ease.Linear;
        public float AnimationTime;
        public float AnimationDelay;
        public Vector3 TargetValue;
        public bool Looping;
        public bool SequenceAnimation = true;
        public SFXManager.eButtonType AnimationSound = SFXManager.eButtonType.None;
        public MovementPosition MovementTarget;
        #endregion Fields 
    }
}

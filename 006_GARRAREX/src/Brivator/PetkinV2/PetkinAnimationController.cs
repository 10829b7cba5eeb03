/*
 * Drives a pet's animations from its navigation state. Init waits for a child Animation component
 * and gathers the clips named by custom properties whose keys start with "anim_". It sorts them
 * into per-state base and twitch lists. When the navigation state changes, or SetLaying toggles
 * laying, a random base clip for the new state is passed to the AnimationComponent as an override.
 * Init must finish first, because the AnimationComponent is stored only at its end.
 */
using System;
using System.Collections.Generic;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.DebugTools;
using GARRAREX.Utils.Extensions;
using Smartfox.Networking.Components;
using States.Login;
using UnityEngine;

namespace Brivator.PetkinV2
{
    public class PetkinAnimationController : MonoBehaviour, INavigationAnimationController
    {
        private AnimationComponent _animationComponent;
        private readonly Dictionary<Petkin.AnimState.eAnimState, Petkin.AnimState> _animationStateCollection = new Dictionary<Petkin.AnimState.eAnimState, Petkin.AnimState>();

        private bool _isLaying;
        private Petkin.AnimState.eAnimState _animState;

        public async UniTask Init(Dictionary<string, string> customProperties, AnimationComponent animationComponent)
        {
            var lAnimationClipCollection = new Dictionary<string, AnimationClip>();
            Animation lAnimation = null;
            // Polls once per frame until a child Animation exists; if none ever appears, Init
            // never completes.
            while (lAnimation == null)
            {
                lAnimation = GetComponentInChildren<Animation>();
                await UniTask.Yield();
            }

            if (lAnimation.GetClipCount() != 0)
            {
                foreach (var key in customProperties.Keys)
                {
                    // The trimmed value must name a clip on the Animation, or the property is
                    // skipped. Two keys that differ only in case lower-case to the same key, and
                    // Add then throws.
                    if (key.CustomStartsWith("anim_"))
                    {
                        var propValue = customProperties[key].Trim();
                        var animationClip = lAnimation.GetClip(propValue);
                        if (animationClip != null)
                        {
                            lAnimationClipCollection.Add(key.ToLower(), animationClip);
                        }
                    }
                }
            }

            if (lAnimationClipCollection.Count > 0)
            {
                var lPetAnimStates = Enum.GetValues(typeof(Petkin.AnimState.eAnimState));
                var isTwitchAnim = false;
                
                foreach (var (name, clip) in lAnimationClipCollection)
                {
                    var lAnimName = name;
                    var lClip = clip;
                    var lStateAnimString = Petkin.AnimState.eAnimState.none;
                    isTwitchAnim = false;
                    // The first eAnimState, in the order Enum.GetValues gives (by underlying
                    // value), whose name is contained in the key wins. For example,
                    // "anim_walk_twitch" becomes a walk twitch animation. "twitch" counts only
                    // when a state matched.
                    foreach (var lState in lPetAnimStates)
                    {
                        if (lAnimName.Contains(lState.ToString()))
                        {
                            lStateAnimString = (Petkin.AnimState.eAnimState)lState;
                            isTwitchAnim = lAnimName.Contains("twitch");
                            break;
                        }
                    }

                    // Keys naming no state, such as "anim_wave", become base idle animations.
                    if (lStateAnimString == Petkin.AnimState.eAnimState.none)
                    {
                        LogService.Log(
                            $"Petkin : Animation '{lAnimName}' Setting to idle state - Anim Clip : '{lClip.name}'");
                        lStateAnimString = Petkin.AnimState.eAnimState.idle;
                    }

                    Petkin.AnimState animState;
                    // Each state object is created once, with twitch times 1 to 3, and reused for
                    // every later clip of that state.
                    if (!_animationStateCollection.TryGetValue(lStateAnimString, out var st))
                    {
                        animState = new Petkin.AnimState()
                        {
                            m_Name = lStateAnimString,
                            m_MinTwitchTime = 1,
                            m_MaxTwitchTime = 3
                        };
                        _animationStateCollection.Add(lStateAnimString, animState);
                    }
                    else
                    {
                        animState = st;
                    }

                    var animEntry = new Petkin.AnimEntry()
                    {
                        m_Name = clip.name,
                        m_Weight = 1,
                    };

                    if (!isTwitchAnim)
                    {
                        animState.m_BaseAnimations ??= new List<Petkin.AnimEntry>();

                        animState.m_BaseAnimations.Add(animEntry);
                    }
                    else
                    {
                        animState.m_TwitchAnimations ??= new List<Petkin.AnimEntry>();

                        animState.m_TwitchAnimations.Add(animEntry);
                    }
                }
            }

            _animationComponent = animationComponent;
        }
        /// <summary>
        /// Only these three navigation states are mapped; any other EState makes the indexer in
        /// FindAnimationClipForState throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<NavigationComponent.EState, Petkin.AnimState.eAnimState> NavigationAnimationStatesMap = new Dictionary<NavigationComponent.EState, Petkin.AnimState.eAnimState>
        {
            { NavigationComponent.EState.Idling, Petkin.AnimState.eAnimState.idle },
            { NavigationComponent.EState.Running, Petkin.AnimState.eAnimState.run},
            { NavigationComponent.EState.Walking, Petkin.AnimState.eAnimState.walk }
        };

        public void OnNavigationStateChanged(NavigationComponent.EState state)
        {
            if (FindAnimationClipForState(state, out var lClipName))
            {
                _animationComponent.OverrideAnimation( lClipName ,true);
            }
        }

        /// <summary>
        /// Idling while laying maps to lay. The method returns false when the new state equals the
        /// current one, so the clip is not restarted. _animState is updated before the lookup, so a
        /// state with no clips still becomes current and is not tried again until another state
        /// comes between. Integer Random.Range excludes its upper bound, so any index from 0 to
        /// Count-1 can be picked. Twitch lists are not used here.
        /// </summary>
        private bool FindAnimationClipForState(NavigationComponent.EState state, out string lClipName)
        {
            var lAnimState = (_isLaying && state == NavigationComponent.EState.Idling) ? Petkin.AnimState.eAnimState.lay : NavigationAnimationStatesMap[state];
            if (lAnimState == _animState)
            {
                lClipName = "";
                return false;
            }

            _animState = lAnimState;
            if (!_animationStateCollection.TryGetValue(_animState, out var type))
            {
                lClipName = "";
                return false;
            }
            var animEntries = type.m_BaseAnimations;
            if (animEntries == null || animEntries.Count == 0)
            {
                lClipName = "";
                return false;
            }

            lClipName = animEntries[UnityEngine.Random.Range(0, animEntries.Count)].m_Name;
            return true;
        }

        /// <summary>
        /// Does nothing unless the flag changes. The animation is re-evaluated only while idle or
        /// lay, e.g. when idle, SetLaying(true) switches to a lay clip. While walking or running,
        /// the flag is only stored and takes effect at the next Idling.
        /// </summary>
        public void SetLaying(bool isLaying)
        {
            var hasStateChanged = _isLaying != isLaying;
            _isLaying = isLaying;
            if (!hasStateChanged)
            {
                return;
            }

            switch (_animState)
            {
                //  Override the state if possible to change to idle
                case Petkin.AnimState.eAnimState.idle:
                case Petkin.AnimState.eAnimState.lay:
                    OnNavigationStateChanged(NavigationComponent.EState.Idling);
                    break;
            }
        }
    }
}

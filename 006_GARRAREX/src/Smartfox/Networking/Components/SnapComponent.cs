/*
 * Keeps a companion object locked to an owner's transform, relays the owner's animation states to
 * a navigation animation controller, and on request hides or shows the owner's avatar and moves
 * the owner's name tag to a child anchor found by name. Init must run first, because LateUpdate
 * and OnDestroy dereference the owner it stores. SetVisible records the visibility state, and
 * OnDestroy uses that state to restore the avatar and the name tag. SphereVolume is a sphere
 * offset from a given position and offers physics overlap queries, gizmo drawing and containment
 * tests.
 */
using Brivator;
using GARRAREX;
using Norravik.Smartfox.Networking.Components;
using System;
using System.Threading;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    public class SnapComponent : MonoBehaviour
    {
        
        private ActionController               _ownerActionController;
        private INavigationAnimationController _navigationAnimationController;
        private GameObject                     _modelGameObject;
        private bool                           _isVisible;
        private bool                           _autoHideAvatar;

        private Transform                      _nameTagTarget;
        
        public void Init(
            ActionController               ownerActionController,
            INavigationAnimationController navigationAnimationController,
            string                         nameTagAnchor    = null,
            bool                           autoHideAvatar   = true)
        {
            _ownerActionController            =  ownerActionController;
            // The handler is removed in OnDestroy, so each Init subscription needs that matching
            // removal.
            _ownerActionController.AnimationController.AnimStateChange += OnAnimationChange;
            _navigationAnimationController    =  navigationAnimationController;
            _autoHideAvatar                   =  autoHideAvatar;

            if (!string.IsNullOrEmpty(nameTagAnchor))
            {
                // The search covers this GameObject and all its descendants. If it finds nothing,
                // the field stays null and SetVisible leaves the name tag alone.
                _nameTagTarget = FindChildTransform(transform, nameTagAnchor);
                if (_nameTagTarget == null)
                {
                    LogService.LogError("SnapComponent failed to find 'nameTagAnchor' on 'modelGameObject': " + nameTagAnchor);
                }
            }
        }

        private void          OnDestroy()
        {
            _ownerActionController.AnimationController.AnimStateChange -= OnAnimationChange;
            // A true value means SetVisible(true) changed the avatar or the name tag. Those
            // changes are undone here without awaiting.
            if (_isVisible)
            {
                if (_autoHideAvatar)
                    _ownerActionController.AvakinController.Show("Scale", 1f).Forget();
                if (_nameTagTarget != null)
                    _ownerActionController.ReInitializeNameTag();
            }
        }

        private void           LateUpdate()
        {
            // LateUpdate runs after every Update, so a move the owner makes in Update is followed
            // in the same frame.
            transform.position = _ownerActionController.Transform.position;
            transform.rotation = _ownerActionController.Transform.rotation;
        }

        private void OnAnimationChange(AnimationController.eAnimState animState)
        {
            // Walk maps to Walking and Run maps to Running. Every other state maps to Idling.
            _navigationAnimationController.OnNavigationStateChanged(animState switch
            {
                AnimationController.eAnimState.Walk => NavigationComponent.EState.Walking,
                AnimationController.eAnimState.Run  => NavigationComponent.EState.Running,
                _                                  => NavigationComponent.EState.Idling
            });
        }

        private static Transform FindChildTransform(Transform transform, string nameTagAnchor)
        {
            // The match is a case-insensitive substring test, so the anchor "head" matches a node
            // named "Head_Bone". Each node is checked before its children, depth-first, and the
            // first match wins.
            if (transform.name.Contains(nameTagAnchor, StringComparison.OrdinalIgnoreCase))
                return transform;
            
            for (int i = 0; i < transform.childCount; ++i)
            {
                var foundTransform = FindChildTransform(transform.GetChild(i), nameTagAnchor);
                if (foundTransform != null)
                    return foundTransform;
            }

            return null;
        }

        public async UniTask  SetVisible(bool isVisible)
        {
            // The flag is set before any await, so OnDestroy during the sequence sees the
            // requested state.
            _isVisible = isVisible;
            if (isVisible)
            {
                if (_autoHideAvatar)
                    await _ownerActionController.AvakinController.Hide(true, "Scale", 1f, hideNameTag: _nameTagTarget == null);

                if (_nameTagTarget != null)
                {
                    // The tag fades out, is retargeted, waits one second of scaled game time and
                    // then fades in. The delay uses CancellationToken.None, so it cannot be
                    // cancelled.
                    await _ownerActionController.NameTag.FadeOut();
                    _ownerActionController.NameTag.SetTarget(_nameTagTarget);
                    await UniTask.Delay(TimeSpan.FromSeconds(1), DelayType.DeltaTime, PlayerLoopTiming.Update, CancellationToken.None);
                    await _ownerActionController.NameTag.FadeIn();
                }
            }
            else
            {
                if (_autoHideAvatar)
                    await _ownerActionController.AvakinController.Show("Scale", 1f, hideNameTag: _nameTagTarget == null);
                
                if (_nameTagTarget != null)
                {
                    await _ownerActionController.NameTag.FadeOut();
                    // This mirrors the show branch, except that ReInitializeNameTag replaces the
                    // fixed anchor target.
                    _ownerActionController.ReInitializeNameTag();
                    await UniTask.Delay(TimeSpan.FromSeconds(1), DelayType.DeltaTime, PlayerLoopTiming.Update, CancellationToken.None);
                    await _ownerActionController.NameTag.FadeIn();
                }
            }
        }
    }
    public class SphereVolume : Volume
    {

        public SphereVolume(Vector3 lCenter, float lRadius)
        {
            _center = lCenter;
            _radius = lRadius;
        }

        public override int  Overlap(Vector3 lPosition, float lScaleFactor, Collider[] lCollisionResults, int lCollisionMask)
        {
            // The sphere sits at the position plus the center offset, with its radius scaled. The
            // result is the number of colliders written into the buffer, limited by the buffer's
            // length.
            return Physics.OverlapSphereNonAlloc(lPosition + _center, _radius * lScaleFactor, lCollisionResults, lCollisionMask);
        }

        public override void DrawGizmo(Vector3 lPosition, Color lColor)
        {
            // A translucent fill at alpha 0.25 is drawn under an opaque wire outline. The gizmo
            // ignores any scale factor.
            Gizmos.color = new Color(lColor.r, lColor.g, lColor.b, 0.25f);
            Gizmos.DrawSphere(lPosition + _center, _radius);

            Gizmos.color = lColor;
            Gizmos.DrawWireSphere(lPosition + _center, _radius);
        }

        public override bool Contains(Vector3 lPosition, float lScaleFactor)
        {
            // Squared lengths avoid a square root. With radius 2 and scale 1.5 the limit is 9, and
            // a point counts only if its squared distance from _center is below 9, so the boundary
            // itself is excluded.
            float outerRadiusSquared = _radius * lScaleFactor;
            outerRadiusSquared *= outerRadiusSquared;
            return (_center - lPosition).sqrMagnitude < outerRadiusSquared;
        }

        private readonly float   _radius;
        private readonly Vector3 _center;
    }
}

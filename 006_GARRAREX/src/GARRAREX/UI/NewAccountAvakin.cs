/*
 * Builds one sign-up screen avatar from a preset chosen by sex and index, then parents and names
 * its object. When generation reports Finished, the avatar is placed at its spawn pose and an
 * editable copy is built asynchronously; IsReady becomes true only after that. Later calls tween
 * the avatar between its spawn pose and a focus point in front of it. They switch idle and walk
 * behaviours and play a reaction on arrival. The spawn x offset is scaled by a static,
 * aspect-ratio-based multiplier, which the config constructor reads at construction time.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Brivator;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.ConfigurationClasses.SignUpFlow;
using UnityEngine;

namespace GARRAREX.UI {
    public class NewAccountAvakin {
        #region DEFINES

        /// <summary>
        /// Screen aspect bounds; CalculateOffsetMultiplier maps this range linearly onto the offset
        /// bounds below.
        /// </summary>
        private const float RatioMin = 1.25f;
        private const float RatioMax = 1.78f;

        private const float OffsetMin = 1f;
        private const float OffsetMax = 1.4f;

        /// <summary>
        /// Fallback reaction clips used when the sign-up config returns no reaction.
        /// </summary>
        private const string DefaultReactionMale   = "action_stylish01/action_stylish01";
        private const string DefaultReactionFemale = "action_fashion_model02/action_fashion_model02";

        #endregion

        #region PUBLIC PROPS

        public UIAvakin        UIAvakin        { get; }
        public EditableAvakin  EditableAvakin  { get; private set; }
        public DefaultAvakin   DefaultAvakin   { get; private set; }
        /// <summary>
        /// Stays false until CreateEditableAvakin has assigned EditableAvakin.
        /// </summary>
        public bool            IsReady         { get; private set; } = false;

        #endregion

        #region PRIVATE PROPS

        private Vector3 SpawnPosition { get; }
        /// <summary>
        /// Settable because InitialiseAvatarRotation replaces it with a camera-facing rotation.
        /// </summary>
        private Vector3 SpawnRotation { get; set; }

        /// <summary>
        /// Shared by all instances and starts at 1, so x offsets are unscaled until
        /// CalculateOffsetMultiplier runs.
        /// </summary>
        private static float OffsetMultiplier { get; set; } = 1f;
        
        #endregion

        #region INIT  

        /// <summary>
        /// The config x is scaled by the shared multiplier: x = 2 with a multiplier of 1.2 places
        /// the avatar at 2.4.
        /// </summary>
        public NewAccountAvakin(AvakinDataConfig config, Transform parent) {
            Vector3 position = SignUpFlow.GetVector3(config.Position);
            position.x *= OffsetMultiplier;

            SpawnPosition = position;
            SpawnRotation = Vector3.zero;
            DefaultAvakin = GetDefaultAvakin(config.IsFemale, config.Index);

            UIAvakin = new UIAvakin();
            UIAvakin.GenerateAvakin(config.IsFemale, false, OnCreateAvakinCallback, DefaultAvakin.Holder.Config);
            UIAvakin.GObject.name = ZString.Format("Avakin_{0}_{1}", config.IsFemale ? "female" : "male", config.Index);
            UIAvakin.GObject.transform.parent = parent;
        }

        /// <summary>
        /// Places the avatar at the origin with preset index 0; the offset multiplier is not
        /// applied.
        /// </summary>
        public NewAccountAvakin(bool isFemale, Transform parent) {
            SpawnPosition = Vector3.zero;
            SpawnRotation = Vector3.zero;
            DefaultAvakin = GetDefaultAvakin(isFemale, 0);

            UIAvakin = new UIAvakin();
            UIAvakin.GenerateAvakin(isFemale, false, OnCreateAvakinCallback, DefaultAvakin.Holder.Config);
            UIAvakin.GObject.name = ZString.Format("Avakin_{0}_0", isFemale ? "female" : "male");
            UIAvakin.GObject.transform.parent = parent;
        }

        /// <summary>
        /// IsReady is left as it was.
        /// </summary>
        public void Dispose() {
            UIAvakin.DeleteAvakin();
            EditableAvakin = null;
        }

        /// <summary>
        /// Only the Finished progress state acts; all other states are ignored.
        /// </summary>
        private void OnCreateAvakinCallback(GameObject avakin, AvakinController.eStateProgress progress) {
            if(progress == AvakinController.eStateProgress.Finished) {
                ResetAvatarPosition(false);
                // Started without awaiting, so IsReady flips later, whenever the editable avatar
                // finishes building.
                CreateEditableAvakin().Forget();
            }
        }

        private async UniTask CreateEditableAvakin() {
            EditableAvakin avi = await EditableAvakin.GenerateAsync(UIAvakin.Controller, UIAvakin.Config);
            EditableAvakin   = avi;
            IsReady          = true;
        }

        private static DefaultAvakin GetDefaultAvakin(bool isFemale, int index) {
            return isFemale ? Services.DefaultAvakinData.SignupFemaleAvakins[index] : Services.DefaultAvakinData.SignupMaleAvakins[index];
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Both heights are zeroed, so the avatar turns about the vertical axis to face the camera
        /// without tilting.
        /// </summary>
        public void InitialiseAvatarRotation(Transform cameraTransform) {
            Vector3 cameraPosition = cameraTransform.position;
            cameraPosition.y = 0;

            Vector3 avatarPosition = UIAvakin.GObject.transform.position;
            avatarPosition.y = 0;

            SpawnRotation = Quaternion.LookRotation(cameraPosition - avatarPosition).eulerAngles;

            UIAvakin.SetRotation(SpawnRotation);
        }

        /// <summary>
        /// Edit mode hands positioning to UIAvakin.ResetTransform; otherwise the spawn pose is
        /// applied. Either way any running reaction stops.
        /// </summary>
        public void ResetAvatarPosition(bool editMode) {
            if (editMode) {
                UIAvakin.ResetTransform();
            }
            else {
                UIAvakin.SetPosition(SpawnPosition);
                UIAvakin.SetRotation(SpawnRotation);
            }

            StopReaction();
        }

        public void FocusAvatarPosition() {
            UIAvakin.SetPosition(GetFinalPosition());
        }

        /// <summary>
        /// For 1920×1080 the ratio is 1.778, so t ≈ 0.996 and the multiplier ≈ 1.398. For 4:3 the
        /// ratio is 1.333, so t ≈ 0.157 and the multiplier ≈ 1.063.
        /// </summary>
        public static void CalculateOffsetMultiplier() {
            float ratio = (float)Screen.width / Screen.height;

            ratio = Mathf.Clamp(ratio, RatioMin, RatioMax);
            ratio = (ratio - RatioMin) / (RatioMax - RatioMin);

            OffsetMultiplier = Mathf.Lerp(OffsetMin, OffsetMax, ratio);
        }

        public void AnimateBack() {
            // Kills tweens already running on the transform, so a move back and a move forward
            // never run together.
            DOTween.Kill(UIAvakin.GObject.transform);
            UIAvakin.GObject.transform.DOLocalMove(SpawnPosition, 0.5f, false).SetEase(Ease.Linear);
            UIAvakin.GObject.transform.DOLocalRotate(SpawnRotation, 0.5f, RotateMode.Fast).SetEase(Ease.Linear);

            UIAvakin.Controller.ChangeBehaviour("idle", true);

            StopReaction();
        }

        /// <summary>
        /// Walks to the focus point in half a second. OnAnimationComplete then switches to idle and
        /// plays a reaction.
        /// </summary>
        public void AnimateForwards() {
            DOTween.Kill(UIAvakin.GObject.transform);
            Vector3 finalPos = GetFinalPosition();

            Debug.DrawLine(SpawnPosition, finalPos, Color.red, 5f);
            UIAvakin.GObject.transform.DOLocalMove(finalPos, 0.5f, false).SetEase(Ease.Linear).OnComplete(OnAnimationComplete);

            UIAvakin.Controller.StopActionAnimation();
            UIAvakin.Controller.ChangeBehaviour("walk", true);
        }

        private void OnAnimationComplete() {
            UIAvakin.Controller.ChangeBehaviour("idle", true);
            PlayReaction();
        }

        /// <summary>
        /// Only z is zeroed, so distance equals |SpawnPosition.z|. Spawn (2,0,-3) facing +z gives
        /// (2,0,0).
        /// </summary>
        private Vector3 GetFinalPosition() {
            Vector3 localPos = SpawnPosition;
            localPos.z = 0;
            float distance = Vector3.Distance(localPos, SpawnPosition);
            return SpawnPosition + distance * UIAvakin.GObject.transform.forward;

        }
        #endregion

        #region PRIVATES

        public void StopReaction() {
            UIAvakin.Controller.StopActionAnimation();
            UIAvakin.Controller.ChangeMood(eMood.Neutral);
        }

        /// <summary>
        /// The reaction comes from the sign-up config by sex and the isFinal flag. An empty result
        /// falls back to the default clip with a warning.
        /// </summary>
        public void PlayReaction(bool isFinal = false) {
            string reaction = SignUpFlow.GetConfig().GetReaction(UIAvakin.Config.IsFemale, isFinal);

            if(string.IsNullOrEmpty(reaction)) {
                LogService.LogWarning("No reaction found for this avakin. Using Default - please make sure the config is correct.");
                reaction = UIAvakin.Config.IsFemale ? DefaultReactionFemale : DefaultReactionMale;
            }

            UIAvakin.Controller.StopActionAnimation();
            UIAvakin.Controller.ChangeMood(eMood.Happy);
            UIAvakin.Controller.PlayAction(reaction, false, true);
        }

        /// <summary>
        /// Replaces only the preset reference; the avatar already built is not regenerated.
        /// </summary>
        public void RecoverDefaultAvakin(AvakinDataConfig config) {
            DefaultAvakin = GetDefaultAvakin(config.IsFemale, config.Index);
        }
        #endregion
    }
}

/*
 * Networked actor component that attaches a Camera to a node in the scene or on another actor's
 * model, and drives it through remote actions. add_camera must run first, because take_photo,
 * start_live_feed and stop_live_feed all log an error and stop while _camera is null. take_photo
 * renders one frame into a texture, can add an overlay and push the result onto scene materials,
 * then notifies success_ref. share_photo shares the last stored capture. The live feed instead
 * points the camera at a persistent RenderTexture that named materials display until
 * stop_live_feed detaches it.
 */
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Snapshot;
using GARRAREX.Utils.Extensions;
using static NativeShare;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Smartfox.Networking.Components
{
    /// <summary>
    /// Camera component that allows for taking & sharing photos of the scene
    /// </summary>
    [NetActorComponent("scene_camera", 1)]
    public class SceneCameraComponent : NetActorComponent
    {
        /// <summary>
        /// Action names that NetActionProcessor attributes bind to the handler coroutines below.
        /// </summary>
        private const string ACTION_ADD_CAMERA = "add_camera";
        private const string ACTION_TAKE_PHOTO = "take_photo";
        private const string ACTION_SHARE_PHOTO = "share_photo";
        private const string ACTION_START_LIVE_FEED = "start_live_feed";
        private const string ACTION_STOP_LIVE_FEED = "stop_live_feed";

        /// <summary>
        /// Camera added by add_camera on the resolved node. A later add_camera adds another Camera
        /// and replaces this reference.
        /// </summary>
        private Camera _camera = null;
        /// <summary>
        /// Result of the most recent take_photo, with any overlay applied. It is nulled while a
        /// capture runs, so share_photo refuses until the capture has finished.
        /// </summary>
        private Texture2D _lastCaptureImage = null;
        /// <summary>
        /// Avakin ids currently moved to the temporary layer during a render. OnDestroy uses it to
        /// move them back if it is still set.
        /// </summary>
        private string[] _movedAvakins = null;

        /// <summary>
        /// Persistent target of the live feed. It is resized in place when a different capture size
        /// is requested, and released by stop_live_feed.
        /// </summary>
        private RenderTexture _liveRenderTexture;

        /// <summary>
        /// Nothing to prepare at startup, because the camera is created later by the add_camera
        /// action.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            yield break;
        }

        [NetActionProcessor(ACTION_ADD_CAMERA)]
        private IEnumerator ActionAddCamera(ExecutionContext context, LifeAction lAction)
        {
            if (!lAction.m_Params.GetValidEntry("renderer_path", out string rendererPath))
            {
                LogService.LogError("Camera Component - renderer_path is missing from initialization.");
                yield break;
            }

            int lSchemeIndex = rendererPath.IndexOf("://");
            if (lSchemeIndex > 0)
            {
                string lAssetPath = rendererPath.Substring(lSchemeIndex + 3);
                if (rendererPath.CustomStartsWith("scene://"))
                {
                    // Yields frame by frame until the apartment service exists and reports Idle,
                    // so sceneRoot is searched only after the apartment has settled.
                    while (Services.Apartment == null ||
                           Services.Apartment.State != Apartment.eApartmentState.Idle)
                    {
                        yield return null;
                    }

                    var lSceneGO = Services.Apartment.sceneRoot;
                    if (lSceneGO == null)
                    {
                        LogService.LogError($"Camera Component - sceneRoot was not found in apartment when trying to set_material on: {lAssetPath}");
                        yield break;
                    }

                    var lContentNodeTransform = lSceneGO.transform.Find(lAssetPath);
                    if (lContentNodeTransform == null)
                    {
                        LogService.LogError($"Camera Component - Transform was not found at: {lAssetPath}  when trying to set_material");
                        yield break;
                    }

                    AddCamera(lContentNodeTransform, lAction);
                }
                else if (rendererPath.CustomStartsWith("actor://"))
                {
                    if (!lAction.m_Params.GetValidEntry("actor_id", out string lActorId))
                    {
                        LogService.LogError($"Camera Component - actor_id is missing from add_camera");
                        yield break;
                    }

                    NetActor lNetActor = Services.LifeClient.NetActorSystem.GetActor(lActorId);                    
                    if (lNetActor == null)
                    {
                        LogService.LogError($"Camera Component - Actor: {lActorId} was not found when trying to add_camera");
                        yield break;
                    }

                    // Waits for both the actor and its ModelComponent to initialize, since MeshGo
                    // is only checked after that and may not be built before.
                    while (lNetActor.HasInitialized == false)
                    {
                        yield return null;
                    }

                    GameObject lNetActorGO = lNetActor.gameObject;
                    ModelComponent lModelComponent = lNetActorGO.GetComponent<ModelComponent>();
                    if (!lModelComponent)
                    {
                        LogService.LogError($"Camera Component - ModelComponent was not found on GameObject: {lNetActorGO.name} on Actor: {lActorId} when trying to add_camera");
                        yield break;
                    }

                    while (lModelComponent.IsInitialized == false)
                    {
                        yield return null;
                    }

                    if (lModelComponent.MeshGo == null)
                    {
                        LogService.LogError($"Camera Component  - ModelComponent has a null MeshGo on Path: {lAssetPath} on Actor: {lActorId} when trying to set_material");
                        yield break;
                    }
                    var lContentNodeTransform = lModelComponent.MeshGo.transform.Find(lAssetPath);
                    if(lContentNodeTransform == null)
                    {
                        LogService.LogError($"Camera Component  - Transform was not found on Path: {lAssetPath} on Actor: {lActorId} when trying to set_material");
                        yield break;
                    }

                    AddCamera(lContentNodeTransform, lAction);
                }
                else
                {
                    LogService.LogError($"Camera Component  - renderer_path has to start with either scene:// or actor://");
                }
            }
            else
            {
                LogService.LogError(ZString.Format("Slide Show - renderer_path does not contain a path", rendererPath));
            }
        }

        /// <summary>
        /// The Camera is created disabled so it does not render on its own. Capture and the live
        /// feed enable it when they need output.
        /// </summary>
        private void AddCamera(Transform lContentNodeTransform, LifeAction lAction)
        {
            _camera = lContentNodeTransform.gameObject.AddComponent<Camera>();
            _camera.targetDisplay = 3;
            _camera.enabled = false;

            if(lAction.m_Params.GetValidEntry("settings", out Dictionary<string, object> cameraSettings))
            {
                UpdateCameraSettings(_camera, cameraSettings);
            }
            else
            {
                // Without a settings dictionary, the camera culls everything except the "Default"
                // and "Actors" layers.
                Dictionary<string, object> lCameraSettings = new()
                {
                    { "visible_layers", new[] { "Default", "Actors" } }
                };
                UpdateCameraSettings(_camera, lCameraSettings);
            }
        }

        [NetActionProcessor(ACTION_SHARE_PHOTO)]
        private IEnumerator ActionSharePhoto(ExecutionContext context, LifeAction lAction)
        {
            if (_lastCaptureImage == null)
            {
                LogService.LogError("Camera Component - an image has not been captured yet.");
                yield break;
            }

            // Only clients whose user SouqaID is in trigger_for_avakins go on to share. If the
            // list is absent, every client shares.
            if (lAction.m_Params.GetValidEntry("trigger_for_avakins", out string[] avakinIds) &&
               !avakinIds.Contains(Services.User.SouqaID))
            {
                yield break;
            }

            // Copies the stored capture into a new texture, so the shared image is separate from
            // _lastCaptureImage and from the materials that use it.
            Texture2D shareTexture = new Texture2D(_lastCaptureImage.width, _lastCaptureImage.height);
            shareTexture.SetPixels(_lastCaptureImage.GetPixels());
            shareTexture.Apply();
            CaptureHelper.ShareImage(shareTexture, "", OnShareCompleted);
        }

        [NetActionProcessor(ACTION_START_LIVE_FEED)]
        private IEnumerator ActionStartLiveFeed(ExecutionContext context, LifeAction lAction)
        {
            if(_camera == null)
            {
                LogService.LogError($"Camera Component - camera has not been added yet.");
                yield break;
            }

            // Settings given here are applied to the shared camera and remain in effect for later
            // photos as well.
            if (lAction.m_Params.GetValidEntry("settings", out Dictionary<string, object> cameraSettings))
            {
                UpdateCameraSettings(_camera, cameraSettings);
            }

            lAction.m_Params.GetValidEntry("overlay_image", out string overlayImage);

            Vector2Int imageSize = Vector2Int.zero;
            Vector2 size = default;
            // image_size is truncated to ints, so (512.9, 256.4) becomes 512x256. Without it, both
            // sides stay zero, and CalculateCaptureArea then uses the screen size.
            if (lAction.m_Params.GetValidVector2("image_size", ref size))
            {
                imageSize = new Vector2Int((int)size.x, (int)size.y);
            }

            RectInt captureArea = CalculateCaptureArea(imageSize);
            lAction.m_Params.GetValidEntry("material_ids", out string[] materialIds);
            // The returned UniTask is not awaited. ShowCameraFeedOnTexture does all its work
            // synchronously before returning.
            ShowCameraFeedOnTexture(_camera, captureArea, materialIds, overlayImage);
        }

        [NetActionProcessor(ACTION_STOP_LIVE_FEED)]
        private IEnumerator ActionStopLiveFeed(ExecutionContext context, LifeAction lAction)
        {
            if (_camera == null)
            {
                LogService.LogError($"Camera Component - camera has not been added yet.");
                yield break;
            }

            // Detaching the target texture before destroying the RenderTexture keeps the camera
            // from referencing a destroyed object. Only the target and the texture are cleared,
            // and cam.enabled is left as the live feed set it.
            _camera.targetTexture = null;
            if (_liveRenderTexture != null)
            {
                _liveRenderTexture.Release();
                Destroy(_liveRenderTexture);
                _liveRenderTexture = null;
            }

            yield return null;
        }

        [NetActionProcessor(ACTION_TAKE_PHOTO)]
        private IEnumerator ActionTakePhoto(ExecutionContext context, LifeAction lAction)
        {
            if (_camera == null)
            {
                LogService.LogError($"Camera Component - camera has not been added yet.");
                yield break;
            }

            if (lAction.m_Params.GetValidEntry("settings", out Dictionary<string, object> cameraSettings))
            {
                UpdateCameraSettings(_camera, cameraSettings);
            }
            lAction.m_Params.GetValidEntry("material_ids", out string[] materialIds);

            // Settings and material_ids are applied before this filter, so clients outside
            // trigger_for_avakins still get the settings but take no photo.
            if (lAction.m_Params.GetValidEntry("trigger_for_avakins", out string[] avakinIds) &&
               !avakinIds.Contains(Services.User.SouqaID))
            {
                yield break;
            }
            lAction.m_Params.GetValidEntry("visible_avakins", out string[] playerNicks);
            lAction.m_Params.GetValidEntry("duration", out int duration);
            // Avakins listed in visible_avakins are moved to this layer, "TempGroup" by default,
            // only for the duration of the render.
            lAction.m_Params.GetValidEntry("temp_layer_name", out string tempLayerName, "TempGroup");
            lAction.m_Params.GetValidEntry("overlay_image", out string overlayImage);
            
            // success_ref is required because the photo's completion is reported by notifying the
            // remote side with it. Without it, no capture is attempted.
            if (!lAction.m_Params.GetValidEntry("success_ref", out string successRef))
            {
                LogService.LogError($"Camera Component - success_ref required for callback after photo is taken.");
                yield break;
            }

            Vector2Int imageSize = Vector2Int.zero;
            Vector2 size = default;
            if (lAction.m_Params.GetValidVector2("image_size", ref size))
            {
                imageSize = new Vector2Int((int)size.x, (int)size.y);
            }

            var task = CapturePhotoAsync(_camera, () =>
            {
                Services.LifeClient.NotifyRemoteNoPos(successRef);
            }, imageSize, tempLayerName, materialIds, playerNicks, duration, overlayImage);

            // The coroutine stays open until the capture task finishes, so the action is not
            // finished before the photo and its callback are done.
            yield return new WaitUntil(() => task.Status != Cysharp.Threading.Tasks.UniTaskStatus.Pending);
        }

        /// <summary>
        /// Only a Shared result counts toward the screenshot shared count. Other outcomes are
        /// ignored.
        /// </summary>
        private void OnShareCompleted(ShareResult result, string target)
        {
            if(result == ShareResult.Shared)
            {
                Services.PhotoServiceManager.IncrementScreenshotsSharedCount();
            }
        }

        /// <summary>
        /// Runs the capture, then the optional overlay, then updates materials and reports success.
        /// If the overlay texture fails to load, it returns early: _lastCaptureImage keeps the raw
        /// photo, no material is updated and successCallback is never invoked.
        /// </summary>
        private async UniTask CapturePhotoAsync(Camera cam, Action successCallback, Vector2Int imageSize, string tempLayerName, string[] materialIds = null, string[] visibleAvakins = null, int duration = 0, string overlayImage = null)
        {
            _lastCaptureImage = null;
            var photo = await Capture(cam, imageSize, tempLayerName, visibleAvakins);
            _lastCaptureImage = photo;

            if (overlayImage != null)
            {
                var overlayTexture = await Services.SceneMaterialManager.GetTexture(overlayImage, true);
                if (overlayTexture == null)
                {
                    LogService.LogError("Camera Component - Failed to load overlay image from path: " + overlayImage);
                    return;
                }
                var outTexture = await Services.SceneMaterialManager.AddOverlayImage(_lastCaptureImage, overlayTexture);
                _lastCaptureImage = outTexture;
            }

            if (_lastCaptureImage != null)
            {
                if (materialIds != null)
                {
                    foreach (var id in materialIds)
                    {
                        // Each listed material gets the photo for the given duration. The calls
                        // are fire-and-forget, so success is reported without waiting for them.
                        Services.SceneMaterialManager.SetTextureOnMaterial(id, _lastCaptureImage, duration).Forget();
                    }
                }

                successCallback?.AttemptInvoke();
            }
        }

        private async UniTask<Texture2D> Capture(Camera cam, Vector2Int imageSize, string tempLayerName, string[] visibleAvakins = null)
        {
            var captureArea = CalculateCaptureArea(imageSize);
            LogService.Log("SceneCameraComponent - Calculated Capture Area");

            // Waiting for the end of the frame means the render and ReadPixels happen after the
            // frame's normal rendering has finished.
            await UniTask.WaitForEndOfFrame(this);
            LogService.Log("SceneCameraComponent - Capturing Photo");
            // RGB24 without mipmaps, sized to the capture area, so ReadPixels fills the whole
            // texture from origin 0,0.
            var photo = RenderCameraFrameToTexture(cam, captureArea, new Texture2D(captureArea.width, captureArea.height, TextureFormat.RGB24, false), tempLayerName, visibleAvakins);
            LogService.Log("SceneCameraComponent - Photo Captured");
            return photo;
        }

        /// <summary>
        /// Each zero component falls back to the matching screen dimension independently. For
        /// example, image_size (512, 0) on a 1920x1080 screen gives a 512x1080 area at origin 0,0.
        /// </summary>
        private static RectInt CalculateCaptureArea(Vector2Int imageSize)
        {
            var width = imageSize.x != 0 ? imageSize.x : Screen.width;
            var height = imageSize.y != 0 ? imageSize.y : Screen.height;

            return new RectInt(0, 0, width, height);
        }

        private async UniTask<bool> ShowCameraFeedOnTexture(Camera cam, RectInt captureArea, string[] materialIds = null, string overlayImage = null)
        {
            // The camera is left enabled, so it keeps rendering into _liveRenderTexture every
            // frame and the materials show a live image.
            cam.enabled = true;
            if (_liveRenderTexture == null)
            {
                _liveRenderTexture = new RenderTexture(captureArea.width, captureArea.height, 24);
            }
            else if (_liveRenderTexture.width != captureArea.width || _liveRenderTexture.height != captureArea.height)
            {
                // A created RenderTexture has to be released before its size changes. Create then
                // reallocates it at the new size, and the same object stays referenced by
                // _liveRenderTexture.
                _liveRenderTexture.Release();
                _liveRenderTexture.width = captureArea.width;
                _liveRenderTexture.height = captureArea.height;
                _liveRenderTexture.Create();
            }
            cam.targetTexture = _liveRenderTexture;

            if (materialIds != null)
            {
                foreach (var id in materialIds)
                {
                    // Duration 0 is passed here, while take_photo passes its own duration value.
                    Services.SceneMaterialManager.SetTextureOnMaterial(id, _liveRenderTexture, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Swaps in a temporary RenderTexture, renders once, copies the pixels into texture, then
        /// restores the camera's previous target and enabled state. An active live feed therefore
        /// resumes after a photo, and a disabled camera returns to disabled.
        /// </summary>
        private Texture2D RenderCameraFrameToTexture(Camera cam, RectInt captureArea, Texture2D texture, string tempLayerName, string[] visibleAvakins = null)
        {
            var lPreviousTarget = cam.targetTexture;
            bool lWasEnabled = cam.enabled;
            cam.enabled = true;
            var renderTexture = cam.targetTexture = RenderTexture.GetTemporary(captureArea.width, captureArea.height, 24);
            if (visibleAvakins != null)
            {
                // The listed avakins are moved to tempLayerName just for this one Render call and
                // moved back right after it.
                ToggleTempGroupLayer(visibleAvakins, tempLayerName);
                _movedAvakins = visibleAvakins;
            }

            LogService.Log("SceneCameraComponent - Rendering Camera Frame");
            cam.Render();
            // ReadPixels reads from RenderTexture.active, so the temporary target must be made
            // active first. It is reset to null before continuing.
            RenderTexture.active = renderTexture;
            texture.ReadPixels(new Rect(captureArea.xMin, captureArea.yMin, captureArea.width, captureArea.height), 0, 0);
            RenderTexture.active = null;
            LogService.Log("SceneCameraComponent - Camera Frame Rendered");

            if (visibleAvakins != null)
            {
                ToggleTempGroupLayer(visibleAvakins);
                _movedAvakins = null;
            }
            cam.targetTexture = lPreviousTarget;

            LogService.Log("SceneCameraComponent - Applying Texture");
            // Apply uploads the read pixels to the GPU. The temporary texture is only returned to
            // the pool after reading is done.
            texture.Apply();
            RenderTexture.ReleaseTemporary(renderTexture);
            LogService.Log("SceneCameraComponent - Texture Applied");

            cam.enabled = lWasEnabled;

            return texture;
        }

        /// <summary>
        /// Without tempLayerName, the matching controllers are moved to layer 8 with isTemp false,
        /// which is how the render step and OnDestroy move avakins back.
        /// </summary>
        private void ToggleTempGroupLayer(string[] playerNicks, string tempLayerName = null)
        {
            var actions = Services.LifeClient.GetAllActionControllers();

            if(playerNicks == null)
            {
                return;
            }

            LogService.Log("SceneCameraComponent - Toggling Temp Group Layer");
            
            bool isTemp = false;
            int layer;
            if (tempLayerName != null)
            {
                isTemp = true;
                layer = LayerMask.NameToLayer(tempLayerName);
            }
            else
            {
                layer = 8;
            }

            foreach (var action in actions)
            {
                // Controllers are matched by SouqaId against the given list, and each match moves
                // its object together with its linked actors.
                if (playerNicks.Contains(action.SouqaId))
                {
                    action.MoveObjectAndLinkedActorsToLayer(layer, isTemp);
                }
            }
        }

        /// <summary>
        /// Each key is optional and only changes its own property. fov and focal_length are read as
        /// ints before being assigned to the float camera fields.
        /// </summary>
        private void UpdateCameraSettings(Camera camera, Dictionary<string, object> cameraSettings)
        {
            if (cameraSettings.GetValidEntry("target_display", out int targetDisplay))
            {
                camera.targetDisplay = targetDisplay;
            }

            if (cameraSettings.GetValidEntry("visible_layers", out string[] layers))
            {
                // The layer names are converted into a single culling mask, which replaces the
                // previous mask entirely.
                camera.cullingMask = LayerMask.GetMask(layers);
            }

            if (cameraSettings.GetValidEntry("fov", out int fov))
            {
                camera.fieldOfView = fov;
            }

            if (cameraSettings.GetValidEntry("focal_length", out int focalLength))
            {
                camera.focalLength = focalLength;
            }

            if (cameraSettings.GetValidEntry("physical_camera", out bool isPhysicalCamera))
            {
                camera.usePhysicalProperties = isPhysicalCamera;
            }
        }

        /// <summary>
        /// The Camera was added to the node found by add_camera, so it is destroyed here explicitly
        /// along with the live RenderTexture.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(_camera);
            if (_liveRenderTexture != null)
            {
                Destroy(_liveRenderTexture);
                _liveRenderTexture = null;
            }
            // If avakins are still recorded as moved, they are sent back through
            // ToggleTempGroupLayer without a temp layer name.
            if (_movedAvakins != null)
            {
                ToggleTempGroupLayer(_movedAvakins);
            }
        }
    }
}

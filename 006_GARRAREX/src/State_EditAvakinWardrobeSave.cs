/*
 * Drives the screen for saving the avakin being edited as a named outfit, with a portrait
 * snapshot. On entry it pushes the save panel, hides the editable avakin and builds a preview
 * mannequin from the entry config. The Everything, Clothes and Makeup options strip or keep slot
 * groups on the shared m_CurrentConfig and rebuild the preview. Saving renders a separate hidden
 * avakin to a 256x512 image, uploads the image, then adds or updates the look through the web
 * service. A cooldown timer under the "outfit" key locks the save button between attempts.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.Rendering;

using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;

using Cysharp.Text;
using Cysharp.Threading.Tasks;

using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

using GARRAREX.Async;
using GARRAREX.Async.Tasks;

using GARRAREX.Containers;

using GARRAREX.ConfigurationClasses;

using GARRAREX.Metrics;

using UnityEngine.UIElements;
using static Brivator.AvakinConfig;

public class State_EditAvakinWardrobeSave : State
{
    /// <summary>
    /// Which slot groups the saved outfit keeps. None is only the starting value, so the first
    /// SwitchState call always takes effect.
    /// </summary>
    public enum ButtonState
    {
        None = 0,
        Everything,
        Clothes,
        Makeup,
    }

    private const string IdKey = "State_EditAvakinWardrobeSave";

    /// <summary>
    /// Key of the PhotoServiceManager timer. While a timer exists under it, saving is blocked and
    /// the button shows the remaining seconds.
    /// </summary>
    private const string TimerLockKey = "outfit";

    private const int ImageWidth = 256;
    private const int ImageHeight = 512;

    /// <summary>
    /// The snapshot avakin, its reflection probe and the capture camera's culling mask all use this
    /// layer, so the camera renders only that avakin.
    /// </summary>
    private const int MannequinLayer = 25;

    /// <summary>
    /// Also reused by OnAnimationLoadedCallback as its frame limit when waiting for a pose to
    /// start.
    /// </summary>
    private const int MannequinFieldOfViewFull = 60;
    private const int MannequinFieldOfViewHead = 52;

    /// <summary>
    /// Chosen option. It also decides the camera framing and whether a pose is played for the
    /// photo.
    /// </summary>
    private ButtonState      m_CurrentState;
    private Panel_EditAvakinWardrobeSave m_Panel;

    //Misc properies from other states, can't alter those.
    private State_EditAvakin.EditAvakinStateData m_Data;

    //Save properties for all states
    private OutfitConfig      m_CurrentConfig;
    /// <summary>
    /// Handle of the latest UpdateCoroutine run on the panel. OnExit and ToggleSaveIcon stop it
    /// through this field.
    /// </summary>
    private Coroutine         m_TimerRoutine;
    private UIAvakin          m_Mannequin;

    /// <summary>
    /// Places the snapshot avakin far from the scene. The camera positions below are offsets from
    /// this point: the full view sits 1.6 ahead at 0.775 height, the head view 0.47 ahead at 1.33
    /// height.
    /// </summary>
    private static readonly Vector3 MannequinPosition = new Vector3(1000f, 1000f, 1000f);
    private static readonly Vector3 MannequinCameraPositionFull = new Vector3(1000f, 1000.775f, 1001.6f);
    private static readonly Vector3 MannequinCameraPositionHead = new Vector3(1000.01f, 1001.33f, 1000.47f);
    private static readonly Quaternion MannequinCameraRotationFull = Quaternion.Euler(new Vector3(0, 180, 0));
    private static readonly Quaternion MannequinCameraRotationHead = Quaternion.Euler(new Vector3(350, 180, 0));

    /// <summary>
    /// One of these pose paths is picked at random for non-Makeup snapshots, chosen by the outfit's
    /// gender string.
    /// </summary>
    private static readonly List<string> MaleAnims = new List<string>()
    {
        "pose_frontrowurban10/pose_frontrowurban10", "pose_frontrowurban15/pose_frontrowurban15",
        "pose_frontrowurban02/pose_frontrowurban02", "pose_casual/casual_pose", "pose_machoman/manly_pose_m",
        "pose_thumbsup/pose_thumbsup"
    };
    private static readonly List<string> FemaleAnims = new List<string>()
    {
        "pose_supermodel_male_2/pose_supermodel_male_2", "pose_standingpose03/pose_standingpose03",
        "pose_frontrowurban01/pose_frontrowurban01", "pose_frontrowurban07/pose_frontrowurban07",
        "pose_frontrowurban10/pose_frontrowurban10", "pose_frontrowurban30/pose_frontrowurban30"
    };
    /// <summary>
    /// Nine coefficients copied into every colour channel of the snapshot avakin's light probe by
    /// SetCustomSHCoeffs.
    /// </summary>
    private static readonly float[] SHCoeffs = new[] { 0.8723f, 0.2274f, 0.0444f, -0.3326f, -0.2989f, -0.0167f, 0.0412f, -0.1038f, 0.1199f };

    public override void AttachData(object obj)
    {
        // Any other type is ignored and m_Data keeps its previous value; every later step reads
        // m_Data, so it must be attached before entry.
        if (obj is State_EditAvakin.EditAvakinStateData data)
        {
            m_Data = data;
        }
    }

    public State_EditAvakinWardrobeSave()
    {
        Id = IdKey;
    }

    protected override void OnEnter()
    {
        new UnityCoroutineTask(OnEnterCoroutine).Begin();
    }

    private IEnumerator OnEnterCoroutine(UnityCoroutineTask.Context context)
    {
        // The callbacks are wired before the first yield, so the panel can raise them while the
        // mannequin is still loading.
        m_Panel = Services.UIManager.Push<Panel_EditAvakinWardrobeSave>();
        m_Panel.OnBackPressed = OnBackPressed;
        m_Panel.OnSavePressed = OnSavePressed;
        m_Panel.OnOptionPressed = SwitchState;
        m_Panel.OnInputStateChange = OnInputStateChange;

        
        //Register Back Key
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);

        // Hides the editable avakin while the mannequin stands in for it. OnExit shows it again.
        m_Data.Editable.Controller.gameObject.SetActive(false);

        m_Mannequin = new UIAvakin();
        
        // Starts from the entry config. For an existing outfit its Id, Name and ImageId are
        // carried over, which makes the save an update and lets the old image be deleted.
        m_CurrentConfig = new OutfitConfig(m_Data.EntryConfig);

        if (m_Data.Outfit != null)
        {
            m_CurrentConfig.Id = m_Data.Outfit.Id;
            m_CurrentConfig.Name = m_Data.Outfit.Name;
            m_CurrentConfig.ImageId = m_Data.Outfit.ImageId;
        }
        
        // Copied from the editable avakin's own config, not from the entry config.
        m_CurrentConfig.HiddenUnderwear = m_Data.Editable.ModifiableConfig.Json.HiddenUnderwear;

        // ForceMannequinAnim runs only once the mannequin reports Finished.
        yield return UpdateAvakin(ForceMannequinAnim);
        m_Mannequin.SetPosition(Vector3.zero);

        // A name equal to the localised default outfit name opens the input empty, so the default
        // name is never shown as typed text.
        if (m_CurrentConfig.Name != LocalisationKeys.WardrobeDefaultOutfit.Localise())
        {
            m_Panel.Initialise(m_CurrentConfig.Name);
        }
        else
        {
            m_Panel.Initialise(string.Empty);
        }
        
        // m_CurrentState is still None here, so this always applies Everything and rebuilds the
        // preview.
        SwitchState(ButtonState.Everything);

        var hasMake = false;
        var hasFacial = false;
        var hasHair = false;
        
        if (m_CurrentConfig.GetItem("makeup").HasItem || m_CurrentConfig.GetItem("contour").HasItem)
        {
            hasMake = true;
        }
        
        if (m_CurrentConfig.GetItem("facialhair").HasItem)
        {
            hasFacial = true;
        }
        
        if (m_CurrentConfig.GetItem("hair").HasItem)
        {
            hasHair = true;
        }

        // With no makeup, contour, facial hair or hair, the Clothes and Makeup options would
        // differ from Everything only by removing nothing (or everything), so both buttons are
        // disabled.
        if (!hasHair && !hasFacial && !hasMake)
        {
            m_Panel.ToggleButtons(ButtonState.Clothes, false);                
            m_Panel.ToggleButtons(ButtonState.Makeup, false);
        }

       
        if (m_CurrentConfig.Gender.Contains("female"))
        {
            m_Panel.SetMakeupText(Localisation.GetText("Wardrobe_FaceFemale"));
            m_Panel.SetInfoText(Localisation.GetText("Wardrobe_SaveInfo_Female"));
        }
        else
        {
            m_Panel.SetMakeupText(Localisation.GetText("Wardrobe_FaceMale"));
            m_Panel.SetInfoText(Localisation.GetText("Wardrobe_SaveInfo_Male"));
        }
        
        // The save button is enabled only when no cooldown timer is running. ToggleSaveIcon also
        // starts the countdown coroutine.
        ToggleSaveIcon(!Services.PhotoServiceManager.TimerLocks.ContainsKey(TimerLockKey));
        
        Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Outfits_Save);
        context.Complete();
    }

    protected override void OnExit()
    {
        if (m_Mannequin != null)
        {
            m_Mannequin.DeleteAvakin();
            m_Mannequin = null;
        }
        
        // Restores the controller hidden in OnEnterCoroutine.
        m_Data.Editable.Controller.gameObject.SetActive(true);
        
        if (m_Panel != null)
        {
            // The timer coroutine runs on the panel, so it is stopped before the panel is popped.
            if (this.m_TimerRoutine != null)
            {
                m_Panel.StopCoroutine(m_TimerRoutine);
                this.m_TimerRoutine = null;
            }
            
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }
    }
    
   private void Close()
    {
        m_Data?.OnBack.AttemptInvoke();
    }

    private void SwitchState(ButtonState state)
    {
        // Changes run as a coroutine because the mannequin must be rebuilt.
        new UnityCoroutineTask<ButtonState>(SwitchStateCoroutine, state).Begin();
    }
    
    private IEnumerator SwitchStateCoroutine(UnityCoroutineTask<ButtonState>.Context context)
    {
        var state = context.Arg; 
        // Choosing the already active option does nothing, so the preview is not rebuilt.
        if (m_CurrentState != state)
        {
            m_CurrentState = state;
            // Items are reset from the entry config and excludes cleared on every switch, so
            // removals from a previous option never pile up. For example, going from Clothes to
            // Makeup brings hair back first.
            var config = new OutfitConfig(m_Data.EntryConfig);
            m_CurrentConfig.ForceSetItems(config.Items);
            m_CurrentConfig.ClearExcludes();
            
            switch (state)
            {
                case ButtonState.Everything:
                    m_Panel.ToggleSelectors(ButtonState.Everything, true);
                    m_Panel.ToggleSelectors(ButtonState.Clothes, false);
                    m_Panel.ToggleSelectors(ButtonState.Makeup, false);
                    break;
                
                // Clothes drops the face and hair slots and marks them excluded, so the photo and
                // saved look carry clothing only.
                case ButtonState.Clothes:
             
                    m_CurrentConfig.RemoveItem("makeup");
                    m_CurrentConfig.AddExclude("makeup");
                    
                    m_CurrentConfig.RemoveItem("contour");
                    m_CurrentConfig.AddExclude("contour");
             
                    m_CurrentConfig.RemoveItem("facialhair");
                    m_CurrentConfig.AddExclude("facialhair");
                    
                    m_CurrentConfig.RemoveItem("hair");
                    m_CurrentConfig.AddExclude("hair");
                    
                    m_CurrentConfig.RemoveItem("hair2");
                    m_CurrentConfig.AddExclude("hair2");


                    m_Panel.ToggleSelectors(ButtonState.Everything, false);
                    m_Panel.ToggleSelectors(ButtonState.Clothes, true);
                    m_Panel.ToggleSelectors(ButtonState.Makeup, false);
                    break;
                
                case ButtonState.Makeup:
                    // Makeup is the inverse of Clothes: every outfit slot except makeup, facial
                    // hair, hair, hair2 and contour is removed and excluded.
                    foreach (string outfitSlot in AvakinConfigJson.OutfitSlots)
                    {
                        if (outfitSlot != "makeup"
                            //Hacky but this is when our avakins are wearing no makeup, avakin config item "makeup" is what we use.
                            && outfitSlot != "facialhair"
                            && outfitSlot != "hair"      
                            && outfitSlot != "hair2"
                            && outfitSlot != "contour")
                           {
                            m_CurrentConfig.RemoveItem(outfitSlot);
                            m_CurrentConfig.AddExclude(outfitSlot);
                        }
                    }
                    
                    m_Panel.ToggleSelectors(ButtonState.Everything, false);
                    m_Panel.ToggleSelectors(ButtonState.Clothes, false);
                    m_Panel.ToggleSelectors(ButtonState.Makeup, true);
                    break;
            }
            // Rebuilds the preview with the new items. The Reset visibility state is passed on to
            // the config.
            yield return UpdateAvakin(null, VisibilityState.Reset);
        }
        context.Complete();
    }

    private IEnumerator UpdateAvakin(Action callback=null, VisibilityState state = VisibilityState.Default)
    {
        //Make our config start with JSON of the avakin gender we are using, we don't want to alter the editable player with our randomised items
        var config = new AvakinConfig(new AvakinConfigJson(m_Data.Editable.IsGenderFemale 
            ? "{\"version\":\"1.05\",\"name\":\"Female Avakin\",\"character\":\"female01\",\"headscale\":\"(1.000,1.000,1.000)\",\"FaceDetails\":[]}" 
            : "{\"version\":\"1.05\",\"name\":\"Male Avakin\",\"character\":\"male01\",\"headscale\":\"(1.000,1.000,1.000)\",\"FaceDetails\":[]}" ));
        
        // Outfit slots from m_CurrentConfig are laid over the gender template, so the preview
        // never touches the editable player's config.
        config.ApplyBaseConfig(m_CurrentConfig, AvakinConfigJson.OutfitSlots);
        
        config.RequiresCleaning = false;
        config.SetState(state);
        
        // Equipment must be resolved before the photo preparation and generation below run.
        yield return EquipmentManager.UpdateConfig(config);
        
        // Generation happens inside this callback, so the coroutine can end before the mannequin
        // is built. The caller's callback fires only when generation reports Finished.
        config.GetReadyForOutfitPhoto(m_CurrentConfig.ExcludedSlots, () =>
        {
            config.SetState(VisibilityState.Preview);
            
            m_Mannequin.GenerateAvakin(config.IsFemale, false,(o, s) =>
            {
                if (s == AvakinController.eStateProgress.Finished)
                {
                    callback.AttemptInvoke();
                }
            }, config, true);
        });
    }
    
    private void ForceMannequinAnim()
    {
        // Runs once the first preview mannequin has finished generating.
        m_Mannequin.Controller.ChangeBehaviour("idle");
        m_Mannequin.GObject.ChangeLayerRecursively(8);
    }

    private void ToggleSaveIcon(bool state)
    {
        // A name rejected by the input check overrides the state asked for and keeps save off.
        if (!m_UsernameOk)
        {
            m_Panel.ToggleSave(false);
        }
        else
        {
            m_Panel.ToggleSave(state);
        }
        
        // Any running countdown is stopped before a new one starts, so only one UpdateCoroutine is
        // ever tracked.
        if (m_TimerRoutine != null)
        {
            m_Panel.StopCoroutine(m_TimerRoutine);
            m_TimerRoutine = null;
        }
        
        m_TimerRoutine = m_Panel.StartCoroutine(UpdateCoroutine());
    }

    private string m_CurrentSaveKey = string.Empty;
    private IEnumerator UpdateCoroutine()
    {
        // While the cooldown timer exists, shows the seconds left rounded up (for example interval
        // 30 and 12.3 elapsed give 18). It then waits half a second and starts a fresh copy of
        // itself, storing the new handle so OnExit can stop it.
        var timer = Services.PhotoServiceManager.GetTimer(TimerLockKey);
        if (timer != null)
        {
            m_CurrentSaveKey = "Wardrobe_WhileSaving";
            m_Panel.SetSaveText(Localisation.GetTextWithReplacements(m_CurrentSaveKey, new KeyValuePair<string, string>("<TIME>", Mathf.CeilToInt(timer.Interval - timer.TimeSinceStart).ToString())));
            
            yield return new WaitForSeconds(0.5f);
            m_TimerRoutine = m_Panel.StartCoroutine(UpdateCoroutine());
        }
        else
        {
            // Once the timer is gone, the text is set back to "Save" and the button enabled. The
            // key guard makes this happen once per cooldown, not on every call.
            if (m_CurrentSaveKey != "Save")
            {
                m_CurrentSaveKey = "Save";
                m_Panel.SetSaveText(Localisation.GetText(m_CurrentSaveKey));
                m_Panel.ToggleSave(true);
            }
        }
    }

    private void OnBackPressed()
    {
        Close();
    }

    /// <summary>
    /// Tracks the name field's last availability result. ToggleSaveIcon reads it.
    /// </summary>
    private bool m_UsernameOk = true;
    
    private void OnInputStateChange(GARRAREXFilteredInputField.eChangeAvailability state)
    {
        switch (state)
        {
            // Any state other than Success turns save off until the name check passes again.
            case GARRAREXFilteredInputField.eChangeAvailability.Typing:
            case GARRAREXFilteredInputField.eChangeAvailability.Loading:
            case GARRAREXFilteredInputField.eChangeAvailability.Fail:
            case GARRAREXFilteredInputField.eChangeAvailability.RequestFail:
                ToggleSaveIcon(false);
                m_UsernameOk = false;
                break;
            case GARRAREXFilteredInputField.eChangeAvailability.Success:
                m_UsernameOk = true;
                // An empty input falls back to the localised default outfit name.
                m_CurrentConfig.Name = !string.IsNullOrEmpty(m_Panel.InputText) ? m_Panel.InputText : LocalisationKeys.WardrobeDefaultOutfit.Localise();
                ToggleSaveIcon(!Services.PhotoServiceManager.TimerLocks.ContainsKey(TimerLockKey));
                
                // One shared id ties together the name-change events sent for every item in the
                // outfit.
                var qid = Guid.NewGuid().ToString();
                foreach (var item in m_CurrentConfig.Items)
                {
                    new EditAvakinNameChanged(m_CurrentConfig.Gender, m_CurrentConfig.Name, qid).SetItemId(item.ItemId).Send();
                }
                
                break;
            // Other availability states leave m_UsernameOk unchanged and only refresh the button
            // from the cooldown.
            default:
                ToggleSaveIcon(!Services.PhotoServiceManager.TimerLocks.ContainsKey(TimerLockKey));
                break;
        }
    }

    private void OnSavePressed()
    {
        // Falls back to a default ObjectLimitEntry when no configuration value is found.
        Services.Configuration.GetValue("ObjectLimitEntry", out ObjectLimitEntry objectLimit);
        objectLimit ??= new ObjectLimitEntry();
        
        // Only new outfits (no Id) are checked. They are refused silently when this gender already
        // has half the configured look limit, for example 20 looks when the limit is 40. Updates
        // are never blocked.
        if (string.IsNullOrEmpty(this.m_CurrentConfig.Id) && Services.User.GetLooksForGender(this.m_Data.Editable.ModifiableConfig.Gender).Count >= objectLimit.looks / 2)
        {
            return;
        }
          
        // Save is turned off and the spinner shown until UpdateConfigAsync or OnImageUploaded pops
        // it.
        ToggleSaveIcon(false);
        Services.UIManager.PushSpinner("SavingWardrobe");

        // The photo uses a clone of the entry config with m_CurrentConfig's excluded slots hidden,
        // separate from the preview mannequin.
        var config = m_Data.EntryConfig.Clone();
        
        config.GetReadyForOutfitPhoto(m_CurrentConfig.ExcludedSlots, () =>
        {
            config.SetState(VisibilityState.Preview);
            config.RequiresCleaning = false;
            // The snapshot avakin is created on MannequinLayer. The chain that follows is:
            // generation finished, pose loaded, photo taken, image uploaded, look saved.
            config.AvakinCreate(AvakinController.eAvatarType.NonScene, "", QualityOptions.FrontEndAvakinSettings,
                "Default", MannequinLayer, (avakin, progress) => 
                    OnAvakinGeneratedCallback(avakin, progress,texture => 
                        SaveTexture(texture,m_CurrentConfig)));
        });
    }

    private void OnAvakinGeneratedCallback(GameObject avakin, AvakinController.eStateProgress progress, Action<Texture2D> callback)
    {
        // Runs on every progress report, so the layer is set even on partly built avakins.
        avakin.ChangeLayerRecursively(MannequinLayer);

        if (progress != AvakinController.eStateProgress.Finished)
        {
            return;
        }
        
        // Only a finished avakin is moved into the photo spot and given lighting.
        avakin.transform.position = MannequinPosition;

        var controller = avakin.GetComponent<AvakinController>();
        SetReflectionProbe(controller);
        SetCustomSHCoeffs(controller);

        if (controller != null)
        {
            // The photo is taken only after the "set_life" behaviour bundle request completes.
            var request = controller.LoadBehaviourBundle("set_life");
        
            FutureMonitor.WaitFor(Condition.CreateFutureCondition(request), () =>
            {
                m_Panel.StartCoroutine(OnAnimationLoadedCallback(eAnimationResult.Success, controller, callback));
            });
        }
    }

    private IEnumerator OnAnimationLoadedCallback(eAnimationResult lAnimationResult, AvakinController controller, Action<Texture2D> callback)
    {
        LogService.Log("Became Mannequin");
        
        // Makeup photos use the head framing and the idle behaviour; other options play a random
        // pose first.
        if (m_CurrentState != ButtonState.Makeup)
        {
            var animation = 
                m_CurrentConfig.Gender.Contains("female") 
                    ? FemaleAnims[UnityEngine.Random.Range(0,FemaleAnims.Count)] 
                    : MaleAnims[UnityEngine.Random.Range(0,MaleAnims.Count)];
            
            var request = controller.PlayAction(animation, true, true);
            int counter = 0;
            bool isDone = false;
            // Waits one frame per pass until the pose is past Idle or the counter passes 60. A
            // timeout leaves the counter at 61, and the later check then falls back to idle.
            while (!isDone)
            { 
                if (request.BoxedValue > eAnimationPlayState.Idle || ++counter > MannequinFieldOfViewFull)
                {
                    isDone = true;
                }

                yield return null;
            }

            if (counter >= MannequinFieldOfViewFull)
            {
                controller.ChangeBehaviour("idle");
            }
        }
        else
        {
            controller.ChangeBehaviour("idle");
        }

        // Sampling applies the current pose to the bones before the one-off render.
        var unityAnim = controller.GetComponent<Animation>();
        if (unityAnim != null)
        {
            unityAnim.Sample();
        }

        var texture = SetupAndTakePhoto();
        
        // The snapshot avakin is destroyed before the texture is passed on. The callback's owner
        // must destroy the texture.
        controller.KillMe();
        
        LogService.Log("Killed the avakin");

        callback.AttemptInvoke(texture);
    }

    #region Snahpshot Functions

    private void SetReflectionProbe(AvakinController controller)
    {
        Renderer[] renderers = controller.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            renderer.reflectionProbeUsage = ReflectionProbeUsage.Simple;
        }

        GameObject obj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Overhaul/Misc/ProfileReflectionProbe"));
        obj.layer = MannequinLayer;
        obj.SetParentObject(controller.gameObject);
    }

    private void SetCustomSHCoeffs(AvakinController controller)
    {
        // Every renderer switches to custom light probe data. The same nine coefficients go into
        // all three colour channels, so the lighting has no colour tint.
        Renderer[] renderers = controller.GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in renderers)
        {
            renderer.lightProbeUsage = LightProbeUsage.CustomProvided;
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            
            SphericalHarmonicsL2 sh2 = new SphericalHarmonicsL2();
            for (int s = 0; s < 3; ++s)
            {
                for (int y = 0; y < 9; y++)
                {
                    sh2[s, y] = SHCoeffs[y];
                }
            }
            
            block.CopySHCoefficientArraysFrom(new SphericalHarmonicsL2[] { sh2 });
            renderer.SetPropertyBlock(block);
        }
    }
    
    private Texture2D SetupAndTakePhoto()
    {
        // The camera is placed relative to MannequinPosition. Makeup uses the closer head pose,
        // narrower field of view and tilted rotation.
        var cameraGo = new GameObject("OutfitCam");
        cameraGo.transform.position = m_CurrentState != ButtonState.Makeup ? MannequinCameraPositionFull : MannequinCameraPositionHead;
        cameraGo.transform.rotation = m_CurrentState != ButtonState.Makeup ? MannequinCameraRotationFull : MannequinCameraRotationHead;

        Camera camera = cameraGo.AddComponent<Camera>();
        // A disabled camera renders only when Render is called below, once.
        camera.enabled = false;
        camera.backgroundColor = new Color(0,0,0,0);
        camera.clearFlags = CameraClearFlags.SolidColor;
        // Only layer 25 is drawn, against a fully transparent background.
        camera.cullingMask = 1 << MannequinLayer; 
        camera.fieldOfView = m_CurrentState != ButtonState.Makeup ? MannequinFieldOfViewFull : MannequinFieldOfViewHead;
        camera.allowHDR = false;
        camera.allowMSAA = false;
        camera.useOcclusionCulling = false;

        var renderTexture = camera.targetTexture = RenderTexture.GetTemporary(ImageWidth, ImageHeight, 24, RenderTextureFormat.ARGB32);
        camera.Render();

        var texture = new Texture2D(ImageWidth, ImageHeight, TextureFormat.ARGB32,false);
        texture.name = "outfit_capture";

        var buffer = CommandBufferPool.Get("WardrobeSnapshotBuffer");

        // When a render texture can be copied straight into a Texture2D, the texture itself is the
        // blit source. Otherwise a temporary render texture stands in as the copy.
        if (SystemInfo.copyTextureSupport.HasFlag(CopyTextureSupport.RTToTexture))
        {
            buffer.CopyTexture(renderTexture, texture);
            // The capture is passed through the SnapshotAlpha shader back into the render texture,
            // which ReadPixels then reads from.
            buffer.Blit(texture, renderTexture, new Material(Shader.Find("Lockwood/SnapshotAlpha")));
        }
        else
        {
            var temp = RenderTexture.GetTemporary(ImageWidth, ImageHeight, 0, RenderTextureFormat.ARGB32);
            buffer.CopyTexture(renderTexture, temp);
            buffer.Blit(temp, renderTexture, new Material(Shader.Find("Lockwood/SnapshotAlpha")));
            RenderTexture.ReleaseTemporary(temp);
            temp = null;
        }

        // The buffer must run before ReadPixels, or the read would miss the shader pass.
        Graphics.ExecuteCommandBuffer(buffer);
        CommandBufferPool.Release(buffer);
        buffer = null;

        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0,0, ImageWidth, ImageHeight), 0, 0);
        texture.Apply();
        // The active render texture is cleared and the temporary released, so nothing outlives the
        // capture except the returned texture.
        RenderTexture.active = null;

        RenderTexture.ReleaseTemporary(renderTexture);
        camera.targetTexture = null;
        renderTexture = null;
        UnityEngine.Object.Destroy(cameraGo);

        LogService.Log("Took SnapShot");
        return texture;
    }

    private void SaveTexture(Texture2D texture, OutfitConfig outfit)
    {
        // An existing outfit's old image is deleted first. The upload goes ahead even when the
        // delete fails, which is only logged.
        if (!string.IsNullOrEmpty(outfit.ImageId))
        {
            Brivator.Photo.PhotoServiceManager.DeleteImage(outfit.ImageId, (success) =>
            {
                if (!success)
                {
                    LogService.LogError(ZString.Format("Was unable to Delete Image for : {0}", outfit.Id));
                }
                UploadImage(texture, outfit);
            });
        }
        else
        {
            UploadImage(texture, outfit);
        }
    }
    
    private void UploadImage(Texture2D texture, OutfitConfig outfit)
    {
        // The texture is passed along so OnImageUploaded can destroy it once the upload reports
        // back.
        Services.PhotoServiceManager.UploadImage(WebServices.MediaImageType.outfit_snapshot, texture,
            (success, imageId) => OnImageUploaded(success, imageId, outfit, texture));
    }

    private void OnImageUploaded(bool success, string imageId,OutfitConfig outfit, Texture2D texture)
    {
        if (success && outfit != null)
        {
            LogService.Log(ZString.Format("Uploaded an image : {0}", imageId));
            // The new image id is stored before the look is saved, so the saved JSON points at it.
            outfit.ImageId = imageId;
            
            // Not awaited. UpdateConfigAsync pops the spinner itself.
            UpdateConfigAsync(outfit).Forget();
        }
        else
        {
            LogService.LogError("Was unable to upload image to image services");
            Services.UIManager.PopSpinner("SavingWardrobe");
            SpawnErrorDialog("OutfitSaveImageFail");
        }

        // The capture is destroyed whatever the result.
        if (texture != null)
        {
            UnityEngine.Object.Destroy(texture);
        }
    }

    private async UniTask UpdateConfigAsync(OutfitConfig outfit)
    {
        // An empty Id means the look has never been stored, so AddObject is used; otherwise
        // UpdateObject targets that Id.
        bool isNew = string.IsNullOrEmpty(outfit.Id);
        var request = isNew
            ? WebServices.AddObject(WebServices.Type.Look, outfit.CreateJsonDictionary()) //Add
            : WebServices.UpdateObject(WebServices.Type.Look, outfit.CreateJsonDictionary(), outfit.Id); //Update

        await  request.ToUniTask();
        
        LogService.Log("Avakin", ZString.Format("Saved outfit - {0}", outfit.JWT), Color.green);

        // OnConfigUploaded decides success from the finished request.
        if (outfit.OnConfigUploaded(request))
        {
            if (isNew)
            {
                Services.User.AddLook(outfit);
            }
            else
            {
                Services.User.UpdateLook(outfit);
            }

            // A successful save starts the success cooldown, which locks the button when this
            // screen is next entered.
            Services.PhotoServiceManager.AddTimer(TimerLockKey, Hub.GetPictureServiceCooldownTime("OutfitPictureSuccess"));

            // The editable avakin is reverted and reset before closing, so leaving does not carry
            // over unsaved edits.
            m_Data.Editable.RevertAvakin(false);
            m_Data.Editable.Reset();

            Close();
        }
        else
        {
            LogService.LogError("Was unable to upload image to object storage");
            // The uploaded image is deleted because no saved look refers to it.
            Brivator.Photo.PhotoServiceManager.DeleteImage(outfit.ImageId);

            // The request's status code fills the <ERROR_CODE> placeholder in the failure dialog.
            Localisation.AddReplacement("<ERROR_CODE>", request.StatusCode.ToString());
            SpawnErrorDialog("OutfitSaveConfigFail");
        }
        
        // Reached on both branches, so the spinner is always removed after an attempt.
        Services.UIManager.PopSpinner("SavingWardrobe");
    }

    private static void SpawnErrorDialog(string key)
    {
        // The info panel is moved to last sibling so it draws above the save panel.
        var infoPanel = Services.UIManager.Push<Panel_Info>();
        infoPanel.Setup(key);
        infoPanel.transform.SetAsLastSibling();
        
        // Failures also start a cooldown, under the failure key, so save stays locked for a while
        // after an error.
        Services.PhotoServiceManager.AddTimer(TimerLockKey, Hub.GetPictureServiceCooldownTime("OutfitPictureFail"));
    }

    #endregion Snapshot Functions
}

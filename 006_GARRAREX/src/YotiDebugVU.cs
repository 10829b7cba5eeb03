/*
 * Adds debug-menu actions to the partial class: start a face capture and show the returned picture
 * on the UI canvas, remove that picture, send the captured bytes to the age verification web
 * service and report the verdict in popups, and log front camera details. DisplayFaceCapture
 * stores the bytes that ValidateYotiFaceCapture needs, so a capture must finish before validation
 * can send anything. Most verdicts then remove the picture and clear the stored bytes. A failed
 * request, or a response without a status entry, leaves both in place.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A debug-utility class that usually sits alongside the main Yoti.cs to help with debugging during Yoti Face verification flow.
/// This may sometimes use other classes that sit alongside Yoti and are split out to try and help consolidate code because Yoti is particularly
/// large.
/// </summary>
public partial class Yoti
{
    [DebuggableMethod(Path = "Start Yoti Age Estimation")]
    private void StartAgeEstimationDebugVU()
    {
        if(CanStartYotiEstimation())
        {
            // Removing before adding keeps repeated menu presses from subscribing the handler
            // twice; removing a handler that is not subscribed does nothing.
            OnFaceCaptureComplete -= DisplayFaceCapture;
            OnFaceCaptureComplete += DisplayFaceCapture;
            StartYotiAgeEstimation();
        }
            
    }
    
    [DebuggableMethod(Path = "Remove Yoti Image")]
    void DestroyYotiFaceGameObject()
    {
        // The bytes are cleared even when no image object exists, so a validation after this
        // reports that there is no data.
        YotiFaceCaptureData = null;
        if (YotiFaceGO != null)
        {
            var faceImage = YotiFaceGO.GetComponent<Image>();
            if (faceImage != null && faceImage.sprite != null)
            {
                // The texture and sprite were created in code, so they are destroyed here;
                // destroying only the GameObject would leave them allocated.
                Destroy(faceImage.sprite.texture);
                Destroy(faceImage.sprite);
            }
            Destroy(YotiFaceGO);
        }
    }

    [DebuggableMethod(Path = "Backend Validate Yoti Image")]
    void ValidateYotiFaceCapture()
    {
        // Covers three cases: no capture yet, a capture that delivered null, and an empty byte
        // array.
        if (YotiFaceCaptureData == null || YotiFaceCaptureData.Length == 0)
        {
            FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, "Failed - (No Image Capture Data)");
            return;
        }

        // Fire-and-forget, so the menu action returns at once while the request and its popups run
        // on later frames.
        ProcessFaceCapture().Forget();
    }

    [DebuggableMethod(Path = "Get Front Camera Hardware Level")]
    void GetFrontCameraHardwareSupportLevelDebugVU()
    {
        var str = GetFrontCameraHardwareSupportLevel();
        LogService.Log(str);
    }

    [DebuggableMethod(Path = "Get Front Camera Vertical Res")]
    void GetFrontCameraVerticalResDebugVU()
    {
        var resolution  = GetFrontCameraVerticalResolution();
        var str = ZString.Format("Vertical Camera Resolution is {0}", resolution);
        LogService.Log(str);
    }
    
    [DebuggableMethod(Path = "Get Front Camera Horizontal Res")]
    void GetFrontCameraHorizontalResDebugVU()
    {
        var resolution = GetFrontCameraHorizontalResolution();
        var str = ZString.Format("Horizontal Camera Resolution is {0}", resolution);    
        LogService.Log(str);
    }

    private async UniTask ProcessFaceCapture()
    {
        // Push and pop use the same key, nameof(ProcessFaceCapture), so the spinner is matched to
        // this request.
        UIManager.PushSpinner(nameof(ProcessFaceCapture));
        var request = WebServices.AgeVerificationFaceCapture(YotiFaceCaptureData);
        await request.ToUniTask();
        UIManager.PopSpinner(nameof(ProcessFaceCapture));
            
        // Process the response
        if (request.ResponseStatus == WebRequestResponseStatus.Success && request.StatusCode == 200)
        {
            var aPIStatus = "";
            // When the status entry is absent, nothing is shown and the image and bytes remain.
            if (request.ResponseData.GetValidEntry<string>("status", out aPIStatus))
            {
                var retryAllowed = false;
                // retry_allowed is only written to the log; no branch below depends on it.
                request.ResponseData.GetValidEntry("retry_allowed", out retryAllowed);
                    
                LogService.Log(ZString.Format("AgeVerification - response successful - status:{0} - retry:{1}", aPIStatus, retryAllowed));
                switch (aPIStatus)
                {
                    case "success":
                        // This has passed enough to be given an ID and an age range (or rather age min and age max)
                        // Example take https://yoti.dev/age-estimation-on-device/
                        // Where `age_min` maybe 16yrs and `age_max` maybe 19yrs
                        // I'm going to assume age_min for now since the spec asks for at least 18+

                        request.ResponseData.GetValidEntry<int>("age_min", out var age_min);
                        request.ResponseData.GetValidEntry<int>("age_max", out var age_max);

                        // Only age_min decides the verdict. Example: a range of 16 to 19 gives the
                        // under-18 popup, while a range of 18 to 21 gives the 18+ popup.
                        if (age_min < 18)
                        {
                            FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, ZString.Format("Success - (Image Validated as less than 18+) age:{0}", age_min));
                            DestroyYotiFaceGameObject();
                            break;
                        }
                        
                        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, ZString.Format("Success - (Image Validated as 18+) age:{0}", age_min));
                        DestroyYotiFaceGameObject();
                        break;
                    case "fake_detected":
                        // The image submitted is found to be a fake AKA a picture of a picture, we can allow a retry on this
                        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, "Failed - (Image Validated as Fake)");
                        DestroyYotiFaceGameObject();
                        break;
                    case "confidence_too_low":
                        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, "Failed - (failed due to `confidence_too_low`)");
                        DestroyYotiFaceGameObject();
                        break;
                    case "suspended":
                        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, "Failed - (account suspended for underage)");
                        DestroyYotiFaceGameObject();
                        break;
                    // Any other status string clears the image and bytes without showing a popup.
                    default:
                        DestroyYotiFaceGameObject();
                        break;
                }
            }
        }
        else
        {
            FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, 
                ZString.Format("Failed - (failed to process) - status_code:{0} error:{1}", request.StatusCode, request.ExtractFirstResponseError()));
        }
    }
    
    private void DisplayFaceCapture(byte[] imageBytes)
    {
        // The handler removes itself, so each debug start displays one capture.
        OnFaceCaptureComplete -= DisplayFaceCapture;
        // Frees any earlier image, with its texture and sprite, before the new bytes replace the
        // stored ones.
        DestroyYotiFaceGameObject();
        YotiFaceCaptureData = imageBytes;
        // For null or empty bytes, YotiFaceCaptureData keeps that value and no image is built, so
        // a later validation stops at its empty-data check.
        if (imageBytes != null && imageBytes.Length > 0)
        {
            YotiFaceGO = new GameObject("YotiImage");
            var rectTransform = YotiFaceGO.AddComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(0.5f, 0.5f);
            rectTransform.localPosition = new Vector3(0, 0, 0);
            rectTransform.position = new Vector3(0, 0, 0);

            // LoadImage replaces the 2 by 2 size with the decoded image's dimensions, so the rect
            // below spans the whole picture.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(imageBytes);

            // The pivot (0.5, 0.5) centres the sprite on its position.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            var image = YotiFaceGO.AddComponent<Image>();
            image.sprite = sprite;

            // The Image component draws only under a canvas, so the object is parented to the UI
            // canvas last, once the sprite is assigned.
            YotiFaceGO.transform.SetParent(UIManager.Canvas.transform);
        }
    }
}

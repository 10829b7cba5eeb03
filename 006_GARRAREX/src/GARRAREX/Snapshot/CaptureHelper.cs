/*
 * Saves, shares, shrinks and temporarily caches captured Texture2D images. A save request is
 * wrapped in a SaveDataHolder kept in the static m_SaveData. The image is then written either
 * through Valmetix.PhotoSave or straight to a pictures folder. Every outcome funnels into
 * OnMediaSavedCallback, which shows feedback or an error popup and then disposes the holder. A
 * separate NativeGallery permission chain of popups and requests ends either in
 * NativeSaveImageToDevice or in a failed OnMediaSavedCallback. Temporary images are numbered files
 * in persistentDataPath, indexed by TempImageCount and written, loaded and cleared by index.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Cysharp.Text;
using GARRAREX.Permission;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
 
namespace GARRAREX.Snapshot
{
    public class CaptureHelper
    {
        /// <summary>
        /// Format for temporary image paths, where {0} is the persistent data folder and {1} the
        /// index, so index 3 gives a file named temp_img3.tmp in that folder.
        /// </summary>
        const string TEMP_FILENAME = "{0}/temp_img{1}.tmp";
        
        /// <summary>
        /// Index that the next SaveTemporaryImage writes to, which also counts the files written
        /// since the last ClearTemporaryImages reset it to zero.
        /// </summary>
        public static int TempImageCount { get; private set; }

        /// <summary>
        /// Bundles one pending save: the texture, the file name built from the title, and the
        /// caller's callback. It owns the texture and destroys it in Dispose.
        /// </summary>
        private class SaveDataHolder
        {
            public Texture2D m_Texture;
            public string m_Title = string.Empty;

            private Action<bool> m_Callback;
            
            public SaveDataHolder(Texture2D texture, string title, Action<bool> callback)
            {
                m_Texture = texture;
                m_Title = title;
                m_Callback = callback;

                if ( string.IsNullOrEmpty(m_Title) )
                {
                    m_Title = LocalisationKeys.SnapshotDefaultTitle.Localise();
                }
                else
                {
                    // Strips characters that are not allowed in file names, so a title of "a/b?c"
                    // becomes "abc".
                    m_Title = Regex.Replace(m_Title, "[<>:;,?\"*|/]", "");
                }
                // Appends a timestamp and extension, giving names like
                // "abc-yyyy-MM-dd-hh-mm-ss.png", so saves with the same title get distinct names
                // unless they happen within the same second.
                m_Title = ZString.Format("{0}-{1}.png", m_Title, DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss"));
            }

            /// <summary>
            /// Ends the save by destroying the texture whether or not the write succeeded, then
            /// passes the result to the callback.
            /// </summary>
            public void Dispose(bool saveSuccess)
            {
                if ( m_Texture != null )
                {
                    UnityEngine.Object.Destroy(m_Texture);
                }
                m_Callback.AttemptInvoke(saveSuccess);
            }
        }
        
        /// <summary>
        /// The single in-flight save shared by all save paths; SaveImageToDevice sets it and
        /// OnMediaSavedCallback clears it after disposing.
        /// </summary>
        static SaveDataHolder m_SaveData;

        /// <summary>
        /// The open "do not ask" permission popup, kept so that it is shown only once and can be
        /// popped when permission is granted or the user cancels.
        /// </summary>
        static Panel_Popup m_NeverAskPopup;

        /// <summary>
        /// One-shot handler that OnPopupClosed runs when the save error popup is closed.
        /// </summary>
        public static Action<bool> OnPopupClosedAction;

        static bool m_ShownExplain = true;

        /// <summary>
        /// Common end point for every save path, including permission refusals that pass an empty
        /// path. On failure, the error popup reports false to OnPopupClosedAction once it is
        /// closed. The null check lets several paths call this when no save is pending without
        /// disposing the holder or invoking the caller's callback a second time.
        /// </summary>
        static private void OnMediaSavedCallback(bool successful, string path)
        {
            LogService.Log(ZString.Format("CAPTURE: OnMediaSavedCallback: successful: {0}", successful));

            if ( successful )
            {
                Services.UIManager.ShowFeedback(LocalisationKeys.FeedbackPhotoSaved);
                NotifySteam(path);
            }
            else
            {
                PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, string.Empty, LocalisationKeys.PhotoModeErrorWhenSaving, () =>
                {
                    OnPopupClosed(false);
                }, null, false);
            }

            if (m_SaveData != null)
            {
                m_SaveData.Dispose(successful);
                m_SaveData = null;
            }           
        }

        static private void OnPopupClosed(bool success)
        {
            if(OnPopupClosedAction != null)
            {
                // The field is cleared before invoking, so the handler runs only once and can
                // register a new handler without it being wiped.
                Action<bool> action = OnPopupClosedAction;
                OnPopupClosedAction = null;
                action(success);
            }
        }

        /// <summary>
        /// Starts a save. The texture passes to the holder and is destroyed when the save ends, so
        /// the caller must not use it afterwards; the result reaches callback through
        /// OnMediaSavedCallback.
        /// </summary>
        static public void SaveImageToDevice(Texture2D texture, string titleName = "", Action<bool> callback = null )
        {
            m_SaveData = new SaveDataHolder(texture, titleName, callback);
            
            // When Valmetix.PhotoSave.Handles is true, the save goes through it with
            // OnMediaSavedCallback as completion; otherwise the file is written directly.
            if ( Valmetix.PhotoSave.Handles )
            {
                Valmetix.PhotoSave.Save(m_SaveData.m_Texture, m_SaveData.m_Title, OnMediaSavedCallback);
            }
            else
            {
                EditorSaveImageToDevice();
            }
        }

        static private void ShowPermissionWriteReasonPopup()
        {
            string messageKey = "PermissionWriteReason_NonScopedStorage";

            // Start of the permission chain: the Continue button calls RequestNativePermissions.
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, string.Empty, Brivator.Localisation.GetText(messageKey), RequestNativePermissions, null);
        }

        static private void EditorSaveImageToDevice()
        {
            if ( m_SaveData == null )
                return;
            
            // Writes to the user's Pictures folder, falling back to persistentDataPath when that
            // folder path is empty.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            if ( string.IsNullOrEmpty(path) )
            {
                path = Application.persistentDataPath;
            }
            
            string filepath = ZString.Format("{0}/{1}", path, m_SaveData.m_Title);

            // An existing file with the same name is reported as a failure rather than
            // overwritten.
            if ( File.Exists(filepath) )
            {
                OnMediaSavedCallback(false, filepath);
                return;
            }

            // Encoding or writing errors are logged and reported as failure, so the holder is
            // still disposed.
            try
            {
                File.WriteAllBytes(filepath, m_SaveData.m_Texture.EncodeToPNG());

                OnMediaSavedCallback(true, filepath);
            }
            catch (Exception e)
            {
                LogService.LogError(ZString.Format("Error : CaptureHelper.SaveImageToDevice : File.WriteAllBytes : Exception:{0}", e.Message));

                OnMediaSavedCallback(false, filepath);
            }
        }
        
        static private void NativeSaveImageToDevice()
        {
            // Final step after permission is granted; a missing holder or empty title ends as a
            // failure. The album name passed to NativeGallery is the localised Avakinlife key.
            if ( m_SaveData == null || string.IsNullOrEmpty(m_SaveData.m_Title) )
            {
                OnMediaSavedCallback(false, string.Empty);
            }
            else
            {
                LogService.Log(ZString.Format("CAPTURE: SaveImageToDevice: Title: {0}", m_SaveData.m_Title));
                NativeGallery.SaveImageToGallery(m_SaveData.m_Texture, LocalisationKeys.Avakinlife.Localise(), m_SaveData.m_Title, OnMediaSavedCallback);
            }
        }

        static void RequestNativeDeniedPermission()
        {
            // One time only, do not re-request but explain that the user can Enable permissions in our App preferences.

            if (m_NeverAskPopup == null)
            {
                ShowPermissionWriteDoNotAskPopup();
            }
        }

        static private void ShowPermissionWriteDoNotAskPopup()
        {
            string messageKey = "PermissionWriteDoNotAsk_NonScopedStorage";

            // Settings waits for the user to return from the settings screen and then requests
            // permission again, while Cancel fails the save and closes the popup. AutoDismiss is
            // off so the popup stays open until one of these paths, or a later grant, pops it.
            PopupData popupData = PopupDataFactory.GetMessage(string.Empty, Brivator.Localisation.GetText(messageKey), LocalisationKeys.Settings.Localise(), () =>
            {
                PermissionProvider.Instance.ShowSettingsAndWait(RequestNativePermissions);
            }, LocalisationKeys.Cancel.Localise(), () =>
            {
                OnMediaSavedCallback(false, string.Empty);
                Services.UIManager.Pop(m_NeverAskPopup);
                m_NeverAskPopup = null;
            }, false);
            popupData.AutoDismiss = false;

            m_NeverAskPopup = PopupController.Show(popupData);
        }

        static void RequestNativePermissions()
        {
            NativeGallery.Permission permission = NativeGallery.RequestPermission(NativeGallery.PermissionType.Write, NativeGallery.MediaType.Image);
            
            LogService.Log(ZString.Format("CAPTURE: RequestNativePermissions: permission: {0}", permission ));

            // Denied opens the "do not ask" popup, Granted closes that popup and saves, ShouldAsk
            // shows the denied popup whose OK asks again, and any other value fails the save.
            switch (permission)
            {
                case NativeGallery.Permission.Denied:
                    RequestNativeDeniedPermission();
                    break;

                case NativeGallery.Permission.Granted:
                    if ( m_NeverAskPopup != null )
                    {
                        Services.UIManager.Pop(m_NeverAskPopup);
                        m_NeverAskPopup = null;
                    }
                    NativeSaveImageToDevice();
                    break;

                case NativeGallery.Permission.ShouldAsk:

                    ShowPermissionWriteDeniedPopup();
                    break;

                default:
                    OnMediaSavedCallback(false, string.Empty);
                    break;
            }
        }

        static private void ShowPermissionWriteDeniedPopup()
        {
            string messageKey = "PermissionWriteDenied_NonScopedStorage";

            // OK asks for permission again through RequestNativePermissions, while Cancel fails
            // the save.
            PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, string.Empty, Brivator.Localisation.GetText(messageKey), RequestNativePermissions, ()=> 
            {
                OnMediaSavedCallback(false, string.Empty);
            });
        }

        /// <summary>
        /// Writes the texture to a fixed file in persistentDataPath, overwriting the last shared
        /// image, then opens the share sheet with the cleaned title as text. The texture is
        /// destroyed here, so callers hand over ownership; with a null texture only an error is
        /// logged and callback is never run.
        /// </summary>
        public static void ShareImage(Texture2D texture, string titleName = "", NativeShare.ShareResultCallback callback = null)
        {
            if (texture != null)
            {
                if (!string.IsNullOrEmpty(titleName))
                {
                    titleName = Regex.Replace(titleName, "[<>:;,?\"*|/]", "");
                }
                else
                {
                    titleName = LocalisationKeys.SnapshotDefaultTitle.Localise();
                }

                string path = ZString.Format("{0}/sharephoto.jpg", Application.persistentDataPath);

                System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());

                UnityEngine.Object.Destroy(texture);
                
                // Save to storage to share
                new NativeShare()
                    .SetText(titleName)
                    .AddFile(path, "image/png")
                    .SetCallback(callback)
                    .Share();
            }
            else
            {
                LogService.LogError("Error : Unable to share image as (texture == null)");
            }
        }

        /// <summary>
        /// Resamples source to width x height by bilinear sampling at each target pixel's
        /// normalised position. The source must be readable for GetPixelBilinear, and the new
        /// texture keeps the source format without mipmaps.
        /// </summary>
        public static Texture2D CompressTexture(Texture2D source, int width, int height)
        {
            Texture2D compressedTexture = new Texture2D(width, height, source.format, false);
            compressedTexture.name = ZString.Format("Compressed_{0}x{1}_{2}", width, height, source.format);

            Color32[] pixels = compressedTexture.GetPixels32();
            float textureWidthDelta = 1f / width;
            float textureHeightDelta = 1f / height;

            for (int pixelIndex = 0; pixelIndex < pixels.Length; pixelIndex++)
            {
                // Maps a row-major index to UV: with width 4 and height 2, index 5 is column 1,
                // row 1, sampled at (0.25, 0.5). Coordinates run from 0 up to (n-1)/n, so sampling
                // never reaches exactly 1.
                float lerpPixelX = textureWidthDelta * (pixelIndex % width);
                float lerpPixelY = textureHeightDelta * Mathf.Floor(pixelIndex / width);
                pixels[pixelIndex] = source.GetPixelBilinear(lerpPixelX, lerpPixelY);
            }

            compressedTexture.SetPixels32(pixels);
            compressedTexture.Apply();

            return compressedTexture;
        }

        static private void NotifySteam(string screenshotPath)
        {
        }

        /// <summary>
        /// Returns true only when a new file was written, which advances TempImageCount; a null
        /// texture or a write error returns false.
        /// </summary>
        public static bool SaveTemporaryImage(Texture2D texture)
        {
            if (texture != null)
            {
                string path = ZString.Format(TEMP_FILENAME, Application.persistentDataPath, TempImageCount);
                LogService.Log(ZString.Format("CaptureHelper.SaveTemporaryImage: filePath: {0}", path));

                // A file already at the next index means files remain from an earlier run, so all
                // temp files are removed and the count reset; this call still returns false
                // without writing.
                if ( !File.Exists(path) )
                {
                    try
                    {
                        File.WriteAllBytes(path, texture.EncodeToPNG());
                        TempImageCount++;
                    }
                    catch ( Exception e )
                    {
                        LogService.LogError(ZString.Format("Error: CaptureHelper.SaveTemporaryImage : filePath:{0} File.WriteAllBytes: {1}", path ,e.Message ));

                        return false;
                    }
                    return true;
                }
                else
                {
                    // clean up temp format as photo mode changes between reboots are not probable
                    ClearTemporaryImages();
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when the file is missing, empty or unreadable.
        /// </summary>
        public static Texture2D LoadTemporaryImage(int index)
        {
            string path = ZString.Format(TEMP_FILENAME, Application.persistentDataPath, index);

            if ( File.Exists(path) )
            {
                try
                {
                    var fileData = File.ReadAllBytes(path);
                    if ( fileData != null && fileData.Length > 0 )
                    {
                        // The screen size and RGB24 format are only a starting point, since
                        // LoadImage resizes the texture to the decoded image.
                        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                        tex.LoadImage(fileData);
                        return tex;
                    }
                }
                catch ( Exception e )
                {
                    LogService.LogError(ZString.Format("CaptureHelper.LoadTemporaryImage : File.ReadAllBytes Exception:{0}", e.Message));
                }
            }
            return null;
        }
        
        /// <summary>
        /// Deletes temp files from index 0 upward and stops at the first missing index, so any
        /// files after a gap stay on disk.
        /// </summary>
        public static void ClearTemporaryImages()
        {
            int index = 0;
            string path = ZString.Format(TEMP_FILENAME, Application.persistentDataPath, index);

            while ( File.Exists(path) )
            {
                File.Delete(path);
                index++;
                path = ZString.Format(TEMP_FILENAME, Application.persistentDataPath, index);
            }
            TempImageCount = 0;
        }
    }
}

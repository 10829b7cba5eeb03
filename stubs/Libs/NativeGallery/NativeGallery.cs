// Stand-in for NativeGallery (yasirkula's native gallery plugin): the gallery is a folder, Gallery/<album>/ under
// Application.persistentDataPath; saving an image writes it there as PNG and reports the file's path to the callback.
// The desktop has no gallery permission to ask for, so permissions are granted.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public enum PermissionType { Read = 0, Write = 1 }
    public enum MediaType { Image = 1, Video = 2, Audio = 4 }

    public delegate void MediaSaveCallback(bool success, string path);

    public static Permission RequestPermission(PermissionType permissionType, MediaType mediaTypes)
    {
        return Permission.Granted;
    }

    /// <summary>Writes the texture as PNG to the album folder; the callback hears whether it was saved and where.</summary>
    public static Permission SaveImageToGallery(Texture2D image, string album, string filename, MediaSaveCallback callback = null)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album ?? string.Empty);
        string path = Path.Combine(folder, Path.ChangeExtension(filename ?? "image", ".png"));
        try
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(path, image.EncodeToPNG());
            callback?.Invoke(true, path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            Debug.LogError("NativeGallery: could not save " + path + ": " + e.Message);
            callback?.Invoke(false, null);
        }
        return Permission.Granted;
    }
}

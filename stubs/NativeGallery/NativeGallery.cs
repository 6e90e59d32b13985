// Stand-in for NativeGallery (yasirkula): a device's photo gallery. There is no gallery here: permission is granted, a pick
// returns no path (as when the user cancels), and LoadImageAtPath reads an image file from disk into a Texture2D.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public delegate void MediaPickCallback(string path);

    public static bool IsMediaPickerBusy() { return false; }

    public static Permission CheckPermission(bool readPermissionOnly = false) { return Permission.Granted; }

    public static Permission RequestPermission(bool readPermissionOnly = false) { return Permission.Granted; }

    public static bool CanOpenSettings() { return false; }

    public static void OpenSettings() { }

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        if (callback != null) callback(null);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath)) return null;
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(imagePath))) return null;
        return texture;
    }
}

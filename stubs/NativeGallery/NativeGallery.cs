// Stand-in for NativeGallery (yasirkula): a device's photo gallery. The gallery is a folder (GalleryFolder, by default
// "Gallery" under the app's persistent data): permission is granted, a pick returns its newest image file, or no path (as
// when the user cancels) when it holds none; LoadImageAtPath reads an image file from disk into a Texture2D.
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

    /// <summary>The folder that stands for the device's photos; null means Application.persistentDataPath/Gallery.</summary>
    public static string GalleryFolder;

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        if (callback != null) callback(NewestImage());
        return Permission.Granted;
    }

    static string NewestImage()
    {
        string folder = GalleryFolder ?? Path.Combine(Application.persistentDataPath, "Gallery");
        if (!Directory.Exists(folder)) return null;
        string newest = null;
        foreach (string file in Directory.GetFiles(folder))
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext != ".png" && ext != ".jpg" && ext != ".jpeg") continue;
            if (newest == null || File.GetLastWriteTimeUtc(file) > File.GetLastWriteTimeUtc(newest)) newest = file;
        }
        return newest;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath)) return null;
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(imagePath))) return null;
        return texture;
    }
}

// Stand-ins for the Unity plugins the scripts use that are not Unity and not served as packages:
// ProceduralImage (a UI Image with rounded corners; nothing is drawn here), UIGradient (a gradient
// effect on a UI element), AOT's MonoPInvokeCallback attribute (marks native callbacks on iOS), and
// NativeGallery (the phone's photo picker: a device service; here it answers with the image files of
// a folder that a test names, and nothing when none is named).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
        public float BorderWidth;
    }
}

public class UIGradient : MonoBehaviour
{
    public Gradient gradient = new Gradient();
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type __type) { }
    }
}

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public enum PermissionType { Read = 0, Write = 1 }
    public delegate void MediaPickCallback(string path);
    public delegate void MediaPickMultipleCallback(string[] paths);

    /// <summary>The folder the "user" picks from; null means the user cancels.</summary>
    public static string PickFolder { get; set; }

    public static Permission RequestPermission(PermissionType __type) { return Permission.Granted; }

    private static string[] Files()
    {
        return PickFolder == null || !Directory.Exists(PickFolder) ? null : Directory.GetFiles(PickFolder).OrderBy(_f => _f).ToArray();
    }

    public static Permission GetImageFromGallery(MediaPickCallback __callback, string __title = "", string __mime = "image/*")
    {
        __callback(Files()?.FirstOrDefault());
        return Permission.Granted;
    }

    public static Permission GetImagesFromGallery(MediaPickMultipleCallback __callback, string __title = "", string __mime = "image/*")
    {
        var _files = Files();
        __callback(_files == null || _files.Length == 0 ? null : _files);
        return Permission.Granted;
    }

    /// <summary>Loads an image file at its own size.</summary>
    public static Texture2D LoadImageAtPath(string __path, int __maxSize = -1, bool __markNonReadable = true, bool __generateMipmaps = true, bool __linearColorSpace = false)
    {
        if (!File.Exists(__path)) return null;
        var _texture = new Texture2D(2, 2);
        if (!_texture.LoadImage(File.ReadAllBytes(__path))) return null;
        return _texture;
    }
}

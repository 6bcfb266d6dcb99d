// Stand-in for the Unity engine's Android bridge (AndroidJavaClass/Object/Proxy/Runnable, Permission):
// there is no Java VM here. The scripts reach these only when Application.platform is Android; a call
// does nothing and a read answers the type's default.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string __className, params object[] __args) { }
        public void Call(string __method, params object[] __args) { }
        public T Call<T>(string __method, params object[] __args) { return default; }
        public void CallStatic(string __method, params object[] __args) { }
        public T CallStatic<T>(string __method, params object[] __args) { return default; }
        public T Get<T>(string __field) { return default; }
        public T GetStatic<T>(string __field) { return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string __className) : base(__className) { }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string __javaInterface) { }
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public static bool HasUserAuthorizedPermission(string __permission) { return false; }
        public static void RequestUserPermission(string __permission) { }
    }
}

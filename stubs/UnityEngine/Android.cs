// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNIHelper): as in Unity
// off Android, every call throws PlatformNotSupportedException.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject is only supported on Android.");
        }

        public T Get<T>(string fieldName)
        {
            throw new PlatformNotSupportedException();
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException();
        }

        public IntPtr GetRawObject()
        {
            throw new PlatformNotSupportedException();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        public static T ConvertFromJNIArray<T>(IntPtr array)
        {
            throw new PlatformNotSupportedException();
        }
    }
}

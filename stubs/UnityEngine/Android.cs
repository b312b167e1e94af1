// Stand-in for the Unity engine's bridge to Android's Java classes. This machine is no Android
// phone: it plays an activity whose files folder is the run folder (Application.persistentDataPath)
// and whose package is Application.identifier; anything else it is asked answers nothing (a default
// value), as an installer that is not known would.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_name;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_name = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(methodName);
            if (typeof(T) == typeof(string) && methodName == "getAbsolutePath" && m_name == "getFilesDir")
                return (T)(object)Application.persistentDataPath;
            if (typeof(T) == typeof(string) && methodName == "getPackageName")
                return (T)(object)Application.identifier;
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(fieldName);
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

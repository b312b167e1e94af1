// Stand-in for the Unity engine's ScriptableObject: a data asset made in code.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            Engine.CallOn(instance, "Awake");
            Engine.CallOn(instance, "OnEnable");
            return instance;
        }
    }
}

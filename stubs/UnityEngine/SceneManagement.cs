// Stand-in for the Unity engine's UnityEngine.SceneManagement. No scene file is written: loading a
// scene destroys the objects of the current one (not those kept by DontDestroyOnLoad) and makes a
// GameObject named after the scene carrying the game's MonoBehaviour class of that name, plus the
// root scripts that the start registers for that scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, List<Type>> s_rootScripts = new Dictionary<string, List<Type>>();
        private static Scene s_active;

        /// <summary>Not Unity's: the assembly whose classes are the scenes' scripts.</summary>
        public static System.Reflection.Assembly ScriptAssembly;

        /// <summary>Not Unity's: a root script that the scene file of that scene would hold.</summary>
        public static void RegisterRootScript(string sceneName, Type script)
        {
            if (!s_rootScripts.TryGetValue(sceneName, out List<Type> list))
                s_rootScripts[sceneName] = list = new List<Type>();
            if (!list.Contains(script))
                list.Add(script);
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            s_active = new Scene { name = sceneName, buildIndex = -1 };
            var types = new List<Type>();
            Type sceneType = ScriptAssembly != null ? ScriptAssembly.GetType(sceneName) : null;
            if (sceneType != null && typeof(MonoBehaviour).IsAssignableFrom(sceneType))
                types.Add(sceneType);
            if (s_rootScripts.TryGetValue(sceneName, out List<Type> registered))
                types.AddRange(registered);
            var root = new GameObject(sceneName);
            foreach (Type t in types)
                root.AddComponent(t);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

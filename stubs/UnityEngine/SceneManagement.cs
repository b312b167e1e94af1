// Stand-in for the Unity engine's UnityEngine.SceneManagement. No scene file is written: loading a
// scene destroys the objects of the current one (not those kept by DontDestroyOnLoad) and makes a
// GameObject named after the scene, beside a main camera, carrying the game's MonoBehaviour class
// of that name, plus the root scripts that the start registers for that scene; what the scene file
// would have linked to those scripts comes as blank placeholders.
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
        private static readonly Dictionary<string, int> s_linkedLists = new Dictionary<string, int>();
        private static int s_linkDepth;
        private static Scene s_active;

        /// <summary>Not Unity's: the assembly whose classes are the scenes' scripts.</summary>
        public static System.Reflection.Assembly ScriptAssembly;

        /// <summary>
        /// Not Unity's: a [SerializeField] list or array of that name that the scene file of that
        /// scene fills with so many linked objects; each comes as a blank placeholder.
        /// </summary>
        public static void RegisterLinkedList(string sceneName, string field, int count)
        {
            s_linkedLists[sceneName + ":" + field] = count;
        }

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
            // Every scene that Unity makes starts with a camera tagged MainCamera.
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            var root = new GameObject(sceneName);
            root.SetActive(false);
            foreach (Type t in types)
                LinkSceneObjects(root.AddComponent(t), root.transform);
            root.SetActive(true);
        }

        /// <summary>
        /// What the scene file would have linked to a root script: each [SerializeField] reference
        /// to a GameObject or a component that nothing set comes as a blank GUI object named after
        /// the field, carrying that component and any other it is asked for, under the scene's root,
        /// and a script it carries is linked the same way, its objects under it; a serialized array or
        /// list that nothing set holds as many placeholders as the start registered, else none.
        /// </summary>
        private static void LinkSceneObjects(object script, Transform root)
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    bool linked = Attribute.IsDefined(f, typeof(SerializeField));
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !linked))
                        continue;
                    object value = f.GetValue(script);
                    if (value != null)
                    {
                        // A plain [Serializable] class is held inline, its links with it.
                        if (!(value is Object) && f.FieldType.IsClass && Attribute.IsDefined(f.FieldType, typeof(SerializableAttribute))
                            && !(value is System.Collections.IEnumerable))
                            LinkSceneObjects(value, root);
                        continue;
                    }
                    s_linkedLists.TryGetValue(root.name + ":" + f.Name, out int count);
                    if (f.FieldType.IsArray)
                    {
                        Array array = Array.CreateInstance(f.FieldType.GetElementType(), count);
                        for (int i = 0; i < count; i++)
                            array.SetValue(Placeholder(f.Name + "-" + i, f.FieldType.GetElementType(), root), i);
                        f.SetValue(script, array);
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                        for (int i = 0; i < count; i++)
                            list.Add(Placeholder(f.Name + "-" + i, f.FieldType.GetGenericArguments()[0], root));
                        f.SetValue(script, list);
                    }
                    else if (linked && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                        f.SetValue(script, Placeholder(f.Name, f.FieldType, root));
                }
            }
        }

        private static Object Placeholder(string name, Type type, Transform root)
        {
            var placeholder = new GameObject(name, typeof(RectTransform)) { m_placeholder = true };
            placeholder.transform.SetParent(root, false);
            if (type == typeof(GameObject))
                return placeholder;
            return placeholder.GetComponent(type);
        }

        /// <summary>
        /// A game script that a placeholder grows is linked as the scene file would have linked
        /// it, its objects under it.
        /// </summary>
        internal static Component LinkGrown(Component script)
        {
            if (script is MonoBehaviour && script.GetType().Namespace == null && s_linkDepth < 3)
            {
                s_linkDepth++;
                LinkSceneObjects(script, script.transform);
                s_linkDepth--;
            }
            return script;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

// Stand-in for the Unity engine's UnityEngine.SceneManagement. No scene file is written: loading a
// scene destroys the objects of the current one (not those kept by DontDestroyOnLoad) and makes a
// GameObject named after the scene, beside a main camera, carrying the game's MonoBehaviour class
// of that name, plus the root scripts that the start registers for that scene; what the scene file
// would have linked to those scripts comes as blank placeholders, named and built as the start's
// table of scene links says where it has a row.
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

    /// <summary>
    /// Not Unity's: an object that a scene file held for a script: the name it gave it (element i
    /// of a linked list gets Names[i], and is left empty where that is null), the components it
    /// carries, its children, the object of another field of the same script that holds it, and
    /// whether it starts hidden.
    /// </summary>
    public sealed class SceneLink
    {
        public string[] Names;
        public Type[] Components = new Type[0];
        public SceneLink[] Children = new SceneLink[0];
        public string Parent;
        public bool Hidden;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, List<Type>> s_rootScripts = new Dictionary<string, List<Type>>();
        private static readonly Dictionary<string, int> s_linkedLists = new Dictionary<string, int>();
        private static readonly Dictionary<string, SceneLink> s_links = new Dictionary<string, SceneLink>();
        private static readonly Dictionary<string, List<SceneLink>> s_unlinked = new Dictionary<string, List<SceneLink>>();
        private static int s_linkDepth;
        private static Scene s_active;
        private static string s_pending;

        /// <summary>Not Unity's: the assembly whose classes are the scenes' scripts.</summary>
        public static System.Reflection.Assembly ScriptAssembly;

        /// <summary>
        /// Not Unity's: a [SerializeField] list or array of that name in that script class that the
        /// scene file fills with so many linked objects; each comes as a blank placeholder.
        /// </summary>
        public static void RegisterLinkedList(string script, string field, int count)
        {
            s_linkedLists[script + ":" + field] = count;
        }

        /// <summary>
        /// Not Unity's: what the scene file linked to that field of that script class; with no
        /// field, an object that the scene file held beside the script without a link.
        /// </summary>
        public static void RegisterLink(string script, string field, SceneLink link)
        {
            if (field != null)
                s_links[script + ":" + field] = link;
            else if (s_unlinked.TryGetValue(script, out List<SceneLink> list))
                list.Add(link);
            else
                s_unlinked[script] = new List<SceneLink> { link };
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

        /// <summary>As in Unity, the scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            s_pending = sceneName;
        }

        /// <summary>Not Unity's: loads the scene that LoadScene asked for, if any.</summary>
        internal static void LoadPending(bool discard = false)
        {
            string sceneName = s_pending;
            s_pending = null;
            if (sceneName == null || discard)
                return;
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
        /// list that nothing set holds as many placeholders as the start registered, else none. Where
        /// the start's table has a row for the field, or for an object without one, the row names and
        /// builds it.
        /// </summary>
        private static void LinkSceneObjects(object script, Transform root)
        {
            var linked = new Dictionary<string, GameObject>();
            var built = new List<KeyValuePair<GameObject, SceneLink>>();
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    bool serialized = Attribute.IsDefined(f, typeof(SerializeField));
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !serialized))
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
                    string key = t.Name + ":" + f.Name;
                    s_links.TryGetValue(key, out SceneLink link);
                    int count = link != null ? link.Names.Length : s_linkedLists.TryGetValue(key, out int registered) ? registered : 0;
                    if (f.FieldType.IsArray)
                    {
                        Array array = Array.CreateInstance(f.FieldType.GetElementType(), count);
                        for (int i = 0; i < count; i++)
                            array.SetValue(Element(link, f.Name, i, f.FieldType.GetElementType(), root, built), i);
                        f.SetValue(script, array);
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                        for (int i = 0; i < count; i++)
                            list.Add(Element(link, f.Name, i, f.FieldType.GetGenericArguments()[0], root, built));
                        f.SetValue(script, list);
                    }
                    else if (serialized && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                    {
                        Object placeholder = Placeholder(link != null ? link.Names[0] : f.Name, f.FieldType, root, link, built);
                        f.SetValue(script, placeholder);
                        linked[f.Name] = placeholder is Component ? ((Component)placeholder).gameObject : (GameObject)placeholder;
                    }
                }
                if (s_unlinked.TryGetValue(t.Name, out List<SceneLink> unlinked))
                    foreach (SceneLink link in unlinked)
                        Placeholder(link.Names[0], typeof(GameObject), root, link, built);
            }
            foreach (KeyValuePair<GameObject, SceneLink> entry in built)
            {
                if (entry.Value.Parent != null && linked.TryGetValue(entry.Value.Parent, out GameObject parent))
                    entry.Key.transform.SetParent(parent.transform, false);
                if (entry.Value.Hidden)
                    entry.Key.SetActive(false);
            }
        }

        /// <summary>Element i of a linked list; none where the row names none.</summary>
        private static Object Element(SceneLink link, string field, int i, Type type, Transform root, List<KeyValuePair<GameObject, SceneLink>> built)
        {
            if (link == null)
                return Placeholder(field + "-" + i, type, root, null, built);
            return link.Names[i] != null ? Placeholder(link.Names[i], type, root, link, built) : null;
        }

        /// <summary>
        /// A blank GUI object of that name under the parent, carrying that component and any other
        /// it is asked for, and what the table's row gives it.
        /// </summary>
        private static Object Placeholder(string name, Type type, Transform parent, SceneLink link, List<KeyValuePair<GameObject, SceneLink>> built)
        {
            var placeholder = new GameObject(name, typeof(RectTransform)) { m_placeholder = true };
            placeholder.transform.SetParent(parent, false);
            if (link != null)
            {
                // A component that the field's own type is, or derives from, grows as that type.
                foreach (Type component in link.Components)
                    if (!component.IsAssignableFrom(type))
                        LinkGrown(placeholder.AddComponent(component));
                foreach (SceneLink child in link.Children)
                    Placeholder(child.Names[0], typeof(GameObject), placeholder.transform, child, built);
                built.Add(new KeyValuePair<GameObject, SceneLink>(placeholder, link));
            }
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

// Stand-in for the Unity engine's Resources. Text and bytes for a TextAsset are read from the
// Resources/ folder copied next to the program; the art, sound and prefabs that the engine would
// hold come back as blank placeholders named after their path, but for the prefabs that the
// start's table builds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        /// <summary>The folder that Load reads; the program's Resources/ unless a test names another.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Not Unity's: a prefab that the project's assets hold at that path, which the start's table
        /// builds, with its components and their settings, on the blank prefab that Load makes.
        /// </summary>
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            s_prefabs[path] = build;
        }

        /// <summary>Not Unity's: whether the start's table builds the prefab at that path.</summary>
        internal static bool IsBuiltPrefab(string path)
        {
            return s_prefabs.ContainsKey(path);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
            {
                foreach (string ext in s_textExtensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (systemTypeInstance == typeof(TextAsset))
                    return null;
            }
            // Asked for no type, a missing asset is a blank one of the kind its folder holds.
            if (systemTypeInstance == typeof(Object))
            {
                string folder = path.Split('/')[0];
                systemTypeInstance = folder == "Textures" ? typeof(Texture2D) : folder == "Fonts" ? typeof(Font)
                    : folder == "Materials" ? typeof(Material) : folder == "Sounds" ? typeof(AudioClip) : typeof(GameObject);
            }
            if (systemTypeInstance == typeof(GameObject))
            {
                GameObject prefab = GameObject.Prefab(Path.GetFileName(path));
                if (s_prefabs.TryGetValue(path, out Action<GameObject> build))
                    build(prefab);
                return prefab;
            }
            return Placeholder(systemTypeInstance, Path.GetFileName(path));
        }

        /// <summary>
        /// A blank asset: a 1 by 1 texture, a sprite over one, or an object of that type whose
        /// sprite fields hold blank sprites.
        /// </summary>
        private static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite))
                return Sprite.Create((Texture2D)Placeholder(typeof(Texture2D), name), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            Object placeholder = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            foreach (System.Reflection.FieldInfo field in type.GetFields())
                if (field.FieldType == typeof(Sprite) && !field.IsStatic)
                    field.SetValue(placeholder, Placeholder(typeof(Sprite), field.Name));
            return placeholder;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }
    }
}

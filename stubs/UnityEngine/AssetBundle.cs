// Stand-in for the Unity engine's asset bundles, WWW and download cache. There is no network: a
// file:// address is read from this machine, the game's bucket addresses are answered from the
// server stand-in's bucket folders (Amazon.ServerStandIn.BucketHosts), and any other address fails
// with an error text, as on an offline phone. The cache's list is kept in the run folder. A bundle
// read this way holds no engine assets, so what is loaded from it is a blank placeholder, as with
// Resources, but for the text assets kept in a folder beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal string m_path;

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>
        /// A text asset is a file of that name in the folder beside the bundle's file that is named
        /// after it (leveldata-global.unity3d holds leveldata-global/*.xml); anything else is a blank
        /// placeholder.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if ((type == typeof(Object) || type == typeof(TextAsset)) && m_path != null)
            {
                string folder = Path.ChangeExtension(m_path, null);
                foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
                    if (File.Exists(Path.Combine(folder, name + ext)))
                        return new TextAsset(File.ReadAllBytes(Path.Combine(folder, name + ext))) { name = name };
                // Asked for no type, a blank asset is of the kind the bundle holds: the memories'
                // comic pages, the darklets' art, the enemies' crystals and the endless run's strips
                // are textures, the sound bundles clips, the others prefabs.
                string kind = m_path.Replace('\\', '/');
                if (type == typeof(Object))
                    type = kind.Contains("/memories/") || kind.Contains("/gacha/") || kind.Contains("/enemies/")
                        || kind.EndsWith("/endless.unity3d") ? typeof(Texture2D)
                        : kind.Contains("/sound/") ? typeof(AudioClip) : typeof(GameObject);
            }
            // A prefab that the start's table builds is found under the bundle's name.
            if (type == typeof(GameObject) && Resources.IsBuiltPrefab(this.name + "/" + name))
                return Resources.Load(this.name + "/" + name, type);
            return Resources.Load(name, type);
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        /// <summary>A bundle read here holds no engine assets.</summary>
        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_destroyed = true;
        }
    }

    public static class Caching
    {
        private static readonly HashSet<string> s_cached = new HashSet<string>();
        private static string s_file;

        public static bool ready
        {
            get { return true; }
        }

        /// <summary>The cached bundles of this run folder, read from its Caching.txt.</summary>
        private static HashSet<string> Cached()
        {
            string file = Path.Combine(Application.persistentDataPath, "Caching.txt");
            if (file != s_file)
            {
                s_file = file;
                s_cached.Clear();
                if (File.Exists(file))
                    s_cached.UnionWith(File.ReadAllLines(file));
            }
            return s_cached;
        }

        public static bool IsVersionCached(string url, int version)
        {
            return Cached().Contains(url + "#" + version);
        }

        internal static void Add(string url, int version)
        {
            if (Cached().Add(url + "#" + version))
                File.AppendAllLines(s_file, new[] { url + "#" + version });
        }

        public static bool CleanCache()
        {
            Cached().Clear();
            File.Delete(s_file);
            return true;
        }
    }

    public class WWW : IEnumerator, IDisposable
    {
        private readonly string m_url;
        private string m_file;
        private byte[] m_bytes;
        private string m_error;
        private AssetBundle m_assetBundle;

        public WWW(string url)
        {
            m_url = url;
            Read();
        }

        private void Read()
        {
            m_file = Amazon.ServerStandIn.BucketFile(m_url);
            if (m_file == null && m_url != null && m_url.StartsWith("file://"))
                m_file = new Uri(m_url).LocalPath;
            // The stand-in reads plain paths too, as the player does for streaming assets on a desktop.
            else if (m_file == null && m_url != null && !m_url.Contains("://") && File.Exists(m_url))
                m_file = m_url;
            if (m_file == null)
                m_error = "Cannot resolve destination host";
            else if (File.Exists(m_file))
                m_bytes = File.ReadAllBytes(m_file);
            else
                m_error = "Couldn't open file " + m_file;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            if (www.m_error == null)
            {
                www.m_assetBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url), m_path = www.m_file };
                Caching.Add(url, version);
            }
            return www;
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes ?? new byte[0]; } }

        public string text
        {
            get { return m_bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_bytes); }
        }

        public AssetBundle assetBundle
        {
            get { return m_assetBundle; }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return false; }
        void IEnumerator.Reset() { }
    }
}

// Stand-in for the Unity engine's asset bundles, WWW and download cache. There is no network: a
// file:// address is read from this machine, and any other address fails with an error text, as
// on an offline phone. A bundle read this way holds no engine assets, so what is loaded from it is
// a blank placeholder, as with Resources, but for the text assets kept in a folder beside it.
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
                string folder = Path.ChangeExtension(m_path.StartsWith("file://") ? new Uri(m_path).LocalPath : m_path, null);
                foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
                    if (File.Exists(Path.Combine(folder, name + ext)))
                        return new TextAsset(File.ReadAllBytes(Path.Combine(folder, name + ext))) { name = name };
                // Asked for no type, a blank asset is of the kind the bundle holds: the memories'
                // comic pages and the endless run's strips are textures, the sound bundles clips,
                // the others prefabs.
                string kind = m_path.Replace('\\', '/');
                if (type == typeof(Object))
                    type = kind.Contains("/memories/") || kind.EndsWith("/endless.unity3d") ? typeof(Texture2D)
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

        public static bool ready
        {
            get { return true; }
        }

        public static bool IsVersionCached(string url, int version)
        {
            return s_cached.Contains(url + "#" + version);
        }

        internal static void Add(string url, int version)
        {
            s_cached.Add(url + "#" + version);
        }

        public static bool CleanCache()
        {
            s_cached.Clear();
            return true;
        }
    }

    public class WWW : IEnumerator, IDisposable
    {
        private readonly string m_url;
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
            if (m_url == null || !m_url.StartsWith("file://"))
            {
                // The stand-in reads plain paths too, as the player does for streaming assets on a desktop.
                if (m_url != null && !m_url.Contains("://") && File.Exists(m_url))
                {
                    m_bytes = File.ReadAllBytes(m_url);
                    return;
                }
                m_error = "Cannot resolve destination host";
                return;
            }
            string path = new Uri(m_url).LocalPath;
            if (File.Exists(path))
                m_bytes = File.ReadAllBytes(path);
            else
                m_error = "Couldn't open file " + path;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            if (www.m_error == null)
            {
                www.m_assetBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url), m_path = url };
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

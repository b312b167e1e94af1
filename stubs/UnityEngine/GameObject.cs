// Stand-in for the Unity engine's GameObject: components, activation, tags, layers and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keptOnLoad;
        private Transform m_transform;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when a tag is set that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        internal bool m_placeholder;
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true, components)
        {
        }

        private GameObject(string name, bool inScene, Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene)
                Engine.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != null && !typeof(Transform).IsAssignableFrom(t))
                        AddComponent(t);
        }

        /// <summary>
        /// A blank prefab: an object outside the scene, which only Instantiate's copies bring in, and
        /// which, like its copies, carries whatever component it is asked for.
        /// </summary>
        internal static GameObject Prefab(string name)
        {
            return new GameObject(name, false, null) { m_placeholder = true };
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, !was);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        /// <summary>Puts a new component on this object; used for Instantiate's copies too.</summary>
        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            if (component is Transform)
            {
                Transform old = m_transform;
                Transform replacement = (Transform)component;
                replacement.CopyFrom(old);
                m_components[m_components.IndexOf(old)] = replacement;
                m_transform = replacement;
                return;
            }
            m_components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_transform))
                    return null;
                Attach((Component)Activator.CreateInstance(componentType, true));
                return m_transform;
            }
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)a;
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && Find(t) == null)
                        AddComponent(t);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (activeInHierarchy)
                Engine.Awaken(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = Find(type);
            if (found != null)
                return found;
            // Not Unity's: a blank placeholder for what a scene file would have held carries
            // whatever component it is asked for.
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return SceneManagement.SceneManager.LinkGrown(AddComponent(type));
            return null;
        }

        /// <summary>The live component of that type, without growing one on a placeholder.</summary>
        internal Component Find(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            list.AddRange(go.GetComponents<T>());
            for (int i = 0; i < go.transform.childCount; i++)
                CollectInChildren(go.transform.GetChild(i).gameObject, includeInactive, list);
        }

        /// <summary>
        /// The loop looks at every ancestor, active or not, unlike Unity's GetComponentInParent,
        /// which by default skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// This also gathers components from inactive ancestors, unlike Unity's
        /// GetComponentsInParent, which by default leaves them out.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = m_transform; t != null; t = t.parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>Finds an active object by name, or by a path of names split by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                if (!root.activeInHierarchy || root.name != path[0])
                    continue;
                Transform t = root.transform;
                for (int i = 1; i < path.Length && t != null; i++)
                    t = t.Find(path[i]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            if (path.Length == 1)
                foreach (GameObject go in Engine.AllObjects())
                    if (go.name == name && go.activeInHierarchy)
                        return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }
    }
}

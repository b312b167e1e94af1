// Not a Unity class: the stand-in's player loop. It keeps the live GameObjects, calls the scripts'
// lifecycle methods by reflection as Unity does (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), resumes coroutines, destroys what Destroy
// queued and runs the answers that outside services' stand-ins put off to the next frame, one
// frame of Time.deltaTime at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static float s_fixedAccumulator;
        private static readonly List<Action> s_nextFrame = new List<Action>();

        /// <summary>Every live GameObject, in the order it was made.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            return s_objects.ToArray();
        }

        /// <summary>The live GameObjects that have no parent.</summary>
        public static IEnumerable<GameObject> Roots()
        {
            return s_objects.FindAll(go => go.transform.parent == null);
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        /// <summary>Runs an outside service's answer at the start of the next frame, as its plugin would.</summary>
        internal static void NextFrame(Action answer)
        {
            s_nextFrame.Add(answer);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Action[] answers = s_nextFrame.ToArray();
            s_nextFrame.Clear();
            foreach (Action answer in answers)
                answer();
            foreach (Component c in Live())
            {
                if (!c.m_awake || c.m_started || !Running(c))
                    continue;
                c.m_started = true;
                object result = Call(c, "Start");
                if (result is IEnumerator && c.gameObject.activeInHierarchy)
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            }
            s_fixedAccumulator += Time.deltaTime;
            // There is no cap like Unity's Time.maximumDeltaTime: a long frame runs every fixed
            // step it holds, e.g. a deltaTime of 0.1 with a fixedDeltaTime of 0.02 gives five
            // FixedUpdate passes.
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                CallAll("FixedUpdate");
                Time.s_inFixedStep = false;
            }
            CallAll("Update");
            Coroutine.Resume(false);
            CallAll("LateUpdate");
            Coroutine.Resume(true);
            foreach (var entry in s_destroyQueue.ToArray())
            {
                if (entry.Value > Time.time + 1e-5f)
                    continue;
                s_destroyQueue.Remove(entry);
                if (entry.Key)
                    DestroyNow(entry.Key);
            }
            Time.s_time += Time.s_deltaTime;
            Time.s_frameCount++;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Calls OnApplicationQuit on every script, as the player does on quitting.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is called here, unlike a real quit, where Unity then disables
            // and destroys the objects, calling OnDisable and OnDestroy; call Reset for those.
            foreach (Component c in Live())
                if (c.m_awake)
                    Call(c, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and resets time, for a fresh run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots())
                if (go)
                    DestroyNow(go);
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_nextFrame.Clear();
            SceneManagement.SceneManager.LoadPending(discard: true);
            Coroutine.StopAll();
            Input.SetTouches();
            s_fixedAccumulator = 0f;
            Time.s_time = 0f;
            Time.s_frameCount = 0;
            Application.s_quitting = false;
        }

        /// <summary>Destroys the roots that DontDestroyOnLoad did not keep, as a scene load does.</summary>
        public static void UnloadScene()
        {
            foreach (GameObject go in Roots())
                if (go && !go.m_keptOnLoad)
                    DestroyNow(go);
        }

        private static bool Running(Component c)
        {
            Behaviour b = c as Behaviour;
            return b != null && b.m_enabled && !c.m_destroyed && c.gameObject.activeInHierarchy;
        }

        private static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject go in s_objects)
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour)
                        list.Add(c);
            return list;
        }

        private static void CallAll(string method)
        {
            foreach (Component c in Live())
                if (c.m_started && Running(c))
                    Call(c, method);
        }

        internal static object Call(Component c, string method, params object[] args)
        {
            return c is MonoBehaviour ? CallOn(c, method, args) : null;
        }

        /// <summary>Calls a script's message method of that name, whatever its access, if it has one.</summary>
        internal static object CallOn(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + ":" + method + ":" + args.Length;
            MethodInfo m;
            if (!s_methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && m == null; t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == method && candidate.GetParameters().Length == args.Length)
                            m = candidate;
                s_methods[key] = m;
            }
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.m_destroyed)
                return;
            if (!c.m_awake)
            {
                c.m_awake = true;
                Call(c, "Awake");
            }
            if (Running(c) && !c.m_onEnabled)
            {
                c.m_onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        private static void Disable(Component c)
        {
            if (!c.m_onEnabled)
                return;
            c.m_onEnabled = false;
            Call(c, "OnDisable");
        }

        /// <summary>Awakens the scripts of a new copy made by Instantiate.</summary>
        internal static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy)
                return;
            foreach (Component c in root.m_components.ToArray())
                Awaken(c);
            for (int i = 0; i < root.transform.childCount; i++)
                Activate(root.transform.GetChild(i).gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                Activate(go);
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour)
                    ((MonoBehaviour)c).StopAllCoroutines();
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.m_activeSelf)
                    ActiveChanged(child, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy)
                return;
            if (b.m_enabled)
                Awaken(b);
            else
                Disable(b);
        }

        internal static void QueueDestroy(Object obj, float when)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                for (int i = go.transform.childCount - 1; i >= 0; i--)
                    DestroyNow(go.transform.GetChild(i).gameObject);
                foreach (Component c in go.m_components.ToArray())
                    DestroyComponent(c);
                go.transform.SetParent(null, false);
                go.m_destroyed = true;
                s_objects.RemoveAll(x => ReferenceEquals(x, go));
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                    DestroyNow(component.gameObject);
                else
                {
                    DestroyComponent(component);
                    component.gameObject.m_components.RemoveAll(x => ReferenceEquals(x, component));
                }
                return;
            }
            obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
                return;
            Disable(c);
            if (c is MonoBehaviour)
                ((MonoBehaviour)c).StopAllCoroutines();
            if (c.m_awake)
                Call(c, "OnDestroy");
            c.m_destroyed = true;
        }
    }
}

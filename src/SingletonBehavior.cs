using System;
using UnityEngine;

/// <summary>
/// One shared instance: for a MonoBehaviour, the one in the scene, else a new GameObject named
/// after the type that carries it and is kept across scene loads; for a plain class, one made on
/// first use.
/// </summary>
public class SingletonBehavior<T> : MonoBehaviour where T : class
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                UnityEngine.Object live = m_instance as UnityEngine.Object;
                if (live == null)
                {
                    UnityEngine.Object found = FindObjectOfType(typeof(T));
                    if (found == null)
                    {
                        GameObject holder = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(holder);
                        found = holder.AddComponent(typeof(T));
                    }
                    m_instance = found as T;
                }
            }
            else if (m_instance == null)
            {
                m_instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return m_instance;
        }
    }
}

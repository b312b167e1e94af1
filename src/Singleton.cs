using System;

/// <summary>
/// One shared instance of a plain class, made on first use.
/// </summary>
public class Singleton<T> where T : class
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return m_instance;
        }
    }
}

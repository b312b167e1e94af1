using System;

/// <summary>
/// One shared instance of a plain class, made on first use, or the class's own Instance where it
/// keeps one.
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
                // A class that keeps its own Instance is the same one under both names.
                System.Reflection.PropertyInfo own = typeof(T).GetProperty("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
                m_instance = own != null && own.PropertyType == typeof(T) ? (T)own.GetValue(null) : (T)Activator.CreateInstance(typeof(T), true);
            }
            return m_instance;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attributes of one GameObject, shared by its components: each key holds one Attribute that
/// every component reading that key sees.
/// </summary>
public class ComponentAttributes : MonoBehaviour
{
    private Dictionary<AttributeKeys, AttributeBase> m_attributes = new Dictionary<AttributeKeys, AttributeBase>();

    /// <summary>
    /// Adds the attribute, or hands back the one already under that key. Null if that key holds
    /// another type.
    /// </summary>
    public Attribute<T> AddAttribute<T>(AttributeKeys key, T initialValue)
    {
        AttributeBase existing;
        if (m_attributes.TryGetValue(key, out existing))
        {
            return existing as Attribute<T>;
        }
        Attribute<T> attribute = new Attribute<T>(initialValue);
        m_attributes.Add(key, attribute);
        return attribute;
    }

    public void RemoveAttribute(AttributeKeys key)
    {
        m_attributes.Remove(key);
    }

    /// <summary>
    /// Sets the attribute's value, adding it if the key holds none.
    /// </summary>
    public void SetAttribute<T>(AttributeKeys key, T value)
    {
        AttributeBase existing;
        if (m_attributes.TryGetValue(key, out existing) && existing is Attribute<T>)
        {
            ((Attribute<T>)existing).Value = value;
        }
        else
        {
            m_attributes[key] = new Attribute<T>(value);
        }
    }

    /// <summary>
    /// The attribute under that key, or null if there is none of that type.
    /// </summary>
    public Attribute<T> GetAttribute<T>(AttributeKeys key)
    {
        AttributeBase existing;
        m_attributes.TryGetValue(key, out existing);
        return existing as Attribute<T>;
    }
}

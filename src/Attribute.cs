// ========================================
// File Name: Attribute.cs
//
// Brief Desc: Defines a base class for attributes.
// An attribute holds a flexible data type which can be used for storing game related information.
// ========================================
public class AttributeBase
{
    /**
     * \brief Default constructor.
     */
    public AttributeBase() { }
}

/// <summary>
/// Typed holder behind AttributeBase, so attributes of different types can be stored together and
/// read back by their T.
/// </summary>
public class Attribute<T> : AttributeBase
{
    /// <summary>
    /// Public field, so a caller holding the attribute can change the stored value in place.
    /// </summary>
    public T Value;

    /**
     * \brief Constructor
     * \param data The stored data in the attribute.
     */
    public Attribute(T data)
    {
        Value = data;
    }
}

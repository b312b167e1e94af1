/// <summary>
/// Specifies the axis along which scrolling can take place.
/// </summary>
public enum GUIScrollAxis
{
    /// <summary>
    /// HORIZONTAL_ONLY is 0, the default.
    /// </summary>
    HORIZONTAL_ONLY,
    VERTICAL_ONLY,
    BOTH,
}

/// <summary>
/// Specifies the state of the shop.
/// </summary>
public enum GUIShopState
{
    /// <summary>
    /// None is 0, so a default shop state is None.
    /// </summary>
    None,
    Common,
    Uncommon,
    Rare
}

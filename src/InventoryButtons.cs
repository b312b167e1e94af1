/// <summary>
/// Specifies the different buttons in the inventory menu.
/// </summary>
public enum InventoryButtons
{
    /// <summary>
    /// SELL is 0, the default.
    /// </summary>
    SELL,
    LEVELUP,
    EVOLVE,
    EDIT_TEAM,
}

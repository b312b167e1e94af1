using UnityEngine;

/// <summary>
/// Positions in a reward's int array: its ResourceType, its quantity, and what it is linked to.
/// </summary>
public enum RewardArrayIndices
{
    TYPE,
    QUANTITY,
    LINK_ID
}

using UnityEngine;

/// <summary>
/// The panels of a world's memory comic, by index; MemoryPanel_Max is one past the last, the
/// number of memories a world keeps.
/// </summary>
public enum MemoryPanels
{
    MemoryPanel_First = 0,
    MemoryPanel_Max = 12
}

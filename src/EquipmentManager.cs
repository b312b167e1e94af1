using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the player's twelve core parts, in the order break charge, break limit, heal, shield and
/// the crit parts of air, fire, earth, water, lightning, magma, mud and ice, and the levels that
/// the equipped ones give. Saved like the darklet inventory: a binary file per profile and a copy
/// in the server's inventory entry.
/// </summary>
public sealed class EquipmentManager
{
    private const int PartCount = 12;
    private const int LevelsPerPart = EquipmentSettings.EquipMaxLevel + 1;

    /// <summary>
    /// The element of each crit part, by its index in Equipments less 4.
    /// </summary>
    private static readonly ComponentSettings.EnumElements[] m_critElements =
    {
        ComponentSettings.EnumElements.Wind, ComponentSettings.EnumElements.Fire,
        ComponentSettings.EnumElements.Earth, ComponentSettings.EnumElements.Water,
        ComponentSettings.EnumElements.Lightning, ComponentSettings.EnumElements.Magma,
        ComponentSettings.EnumElements.Mud, ComponentSettings.EnumElements.Ice
    };

    private static readonly EquipmentManager m_instance = new EquipmentManager();

    private List<EquipmentInstance> m_equipments = new List<EquipmentInstance>();
    private Dictionary<int, EquipmentType> m_types = new Dictionary<int, EquipmentType>();
    private int m_healLevel;
    private int m_shieldLevel;
    private int[] m_critLevel = new int[(int)ComponentSettings.EnumElements.Num_Elems];
    private bool m_isLoadingFromServer;

    private EquipmentManager()
    {
    }

    public static EquipmentManager Instance
    {
        get { return m_instance; }
    }

    public List<EquipmentInstance> Equipments
    {
        get { return m_equipments; }
    }

    public int HealLevel
    {
        get { return m_healLevel; }
    }

    public int ShieldLevel
    {
        get { return m_shieldLevel; }
    }

    /// <summary>
    /// The level of the equipped crit part of each element, by ComponentSettings.EnumElements.
    /// </summary>
    public int[] CritLevel
    {
        get { return m_critLevel; }
    }

    public bool IsLoadingFromServer
    {
        get { return m_isLoadingFromServer; }
    }

    private string FileName
    {
        get { return "equipmentinventory" + SaveGameManager.Instance.CurrentProfile + ".bin"; }
    }

    /// <summary>
    /// Starts a fresh set: every part locked at level 0 and unequipped.
    /// </summary>
    public void Init()
    {
        m_equipments = new List<EquipmentInstance>();
        for (int part = 0; part < PartCount; part++)
        {
            m_equipments.Add(new EquipmentInstance(part * LevelsPerPart + 1));
        }
        RefreshEquippedItems();
    }

    /// <summary>
    /// Takes the part levels loaded from the data and gives each part its name and sprites.
    /// </summary>
    public void RefreshEquipmentsList(Dictionary<int, EquipmentType> types)
    {
        m_types = types ?? new Dictionary<int, EquipmentType>();
        foreach (EquipmentInstance equipment in m_equipments)
        {
            equipment.Init();
        }
    }

    /// <summary>
    /// The data of the part of typeID at that level, which holds what leaving the level costs.
    /// </summary>
    public EquipmentType GetEquipmentLevel(int typeID, int level)
    {
        int part = (typeID - 1) / LevelsPerPart;
        EquipmentType type;
        m_types.TryGetValue(part * LevelsPerPart + Mathf.Clamp(level, 0, EquipmentSettings.EquipMaxLevel) + 1, out type);
        return type;
    }

    /// <summary>
    /// Recomputes the levels that the equipped parts give; an unequipped part gives level 0.
    /// </summary>
    public void RefreshEquippedItems()
    {
        m_healLevel = EquippedLevel(2);
        m_shieldLevel = EquippedLevel(3);
        m_critLevel = new int[(int)ComponentSettings.EnumElements.Num_Elems];
        for (int i = 0; i < m_critElements.Length; i++)
        {
            m_critLevel[(int)m_critElements[i]] = EquippedLevel(4 + i);
        }
    }

    private int EquippedLevel(int index)
    {
        if (index >= m_equipments.Count || m_equipments[index].mEquipSlot < 0)
        {
            return 0;
        }
        return m_equipments[index].Level;
    }

    public void SaveInventory()
    {
        if (!Directory.Exists(Settings.BINARIES_DIRECTORY))
        {
            Directory.CreateDirectory(Settings.BINARIES_DIRECTORY);
        }

        try
        {
            using (Stream stream = File.Open(Path.Combine(Settings.BINARIES_DIRECTORY, FileName), FileMode.Create))
            {
                new DDDSerializer().Serialize(stream, m_equipments);
            }
        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Cannot save equipment file : " + e);
            }
        }
    }

    /// <summary>
    /// Reads the profile's file, from the primary folder or else the alternate one; without a
    /// file the fresh set of Init stays.
    /// </summary>
    public void LoadInventory()
    {
        string folder = File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY, FileName)) ? Settings.BINARIES_DIRECTORY
            : File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY_ALT, FileName)) ? Settings.BINARIES_DIRECTORY_ALT : null;
        if (folder == null)
        {
            Init();
            RefreshEquipmentsList(m_types);
            return;
        }

        try
        {
            using (Stream stream = File.Open(Path.Combine(folder, FileName), FileMode.Open))
            {
                SetEquipments((List<EquipmentInstance>)new DDDSerializer().Deserialize(stream, null, typeof(List<EquipmentInstance>)));
            }
        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Cannot load equipment file : " + e);
            }
        }
    }

    private void SetEquipments(List<EquipmentInstance> loaded)
    {
        Init();
        if (loaded != null)
        {
            for (int i = 0; i < loaded.Count && i < PartCount; i++)
            {
                m_equipments[i] = loaded[i];
            }
        }
        RefreshEquipmentsList(m_types);
        RefreshEquippedItems();
    }

    /// <summary>
    /// Loads the local file when there is one, else the server's copy.
    /// </summary>
    public void CheckInventory()
    {
        if (File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY, FileName)))
        {
            LoadInventory();
        }
        else
        {
            LoadInventoryFromServer();
        }
    }

    /// <summary>
    /// Puts the parts into the server's inventory entry; with requiresSync the entry is uploaded.
    /// Guests have no server copy.
    /// </summary>
    public void SaveInventoryToServer(bool requiresSync)
    {
        if (UserDataManager.Instance.IsGuest())
        {
            return;
        }

        UserDataManager.InventoryEntry container = UserDataManager.Instance.GetBinaryFilesContainer();
        try
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new DDDSerializer().Serialize(stream, m_equipments);
                container.Equipments = stream.ToArray();
            }

            if (requiresSync)
            {
                UserDataManager.Instance.SaveBinaryFiles();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Cannot save equipment file to server: " + e);
        }
    }

    /// <summary>
    /// Takes the parts from the server's inventory entry, if it holds any.
    /// </summary>
    public void LoadInventoryFromServer()
    {
        if (UserDataManager.Instance.IsGuest())
        {
            m_isLoadingFromServer = false;
            return;
        }

        m_isLoadingFromServer = true;
        try
        {
            UserDataManager.InventoryEntry container = UserDataManager.Instance.GetBinaryFilesContainer();
            if (container.Equipments != null && container.Equipments.Length > 0)
            {
                using (MemoryStream stream = new MemoryStream(container.Equipments))
                {
                    SetEquipments((List<EquipmentInstance>)new DDDSerializer().Deserialize(stream, null, typeof(List<EquipmentInstance>)));
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Cannot load equipment file from server: " + e);
        }
        m_isLoadingFromServer = false;
    }
}

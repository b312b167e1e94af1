using System;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The player's copy of one core part: its level (0 while locked), the tokens collected towards
/// the next level and the team slot it is equipped in (-1 for none).
/// </summary>
[Serializable]
[ProtoContract(SkipConstructor = true)]
public class EquipmentInstance
{
    [ProtoMember(1)]
    private int mTypeID;
    [ProtoMember(2)]
    private int mLevel;
    [ProtoMember(3)]
    public int mToken;
    [ProtoMember(4)]
    public int mEquipSlot = -1;

    private string mName = string.Empty;
    private int[] mDescriptions = new int[0];
    private string[] mSpriteNames = new string[0];

    public EquipmentInstance(int typeID)
    {
        mTypeID = typeID;
        mEquipSlot = -1;
    }

    public int TypeID
    {
        get { return mTypeID; }
    }

    public int Level
    {
        get { return mLevel; }
        set { mLevel = value; }
    }

    public string Name
    {
        get { return mName; }
    }

    public int[] Descriptions
    {
        get { return mDescriptions; }
    }

    public string[] SpriteNames
    {
        get { return mSpriteNames; }
    }

    /// <summary>
    /// Takes the name, description and sprites of its type from the loaded data.
    /// </summary>
    public void Init()
    {
        EquipmentType type = ResourcesManager.Instance.GetEquipmentType(mTypeID);
        if (type == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Equipment type " + mTypeID + " not found!");
            }
            return;
        }
        mName = ResourcesManager.Instance.GetString(type.NameID);
        mDescriptions = type.Descriptions;
        mSpriteNames = new string[type.SpriteNames.Length];
        for (int i = 0; i < type.SpriteNames.Length; i++)
        {
            mSpriteNames[i] = ResourcesManager.Instance.GetResourcePath(type.SpriteNames[i]);
        }
    }

    public void AddTokens(int amount)
    {
        mToken += amount;
    }

    public void SpendTokens(int amount)
    {
        mToken -= amount;
    }

    /// <summary>
    /// Raises the level by one; false at the highest level.
    /// </summary>
    public bool Upgrade()
    {
        if (mLevel >= EquipmentSettings.EquipMaxLevel)
        {
            return false;
        }
        mLevel++;
        return true;
    }
}

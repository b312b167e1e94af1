/*
 * Serializable record of one owned consumable: its type id, the server time it was created, and
 * the effect index derived from the id. Creating an item from an id maps that id to an effect
 * through Init. Later, GetAttribute writes that effect's fixed bonus into ConsumablesManager's
 * shared array. Serialization stores three named values, and the deserializing constructor reads
 * them back by the same names.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class ItemInstance : ISerializable
{
    // must serialize these variables
    protected DateTime mTime;
    /// <summary>
    /// Ids 1 to 5 map to effects in Init. Any other id leaves mAttribute at 0.
    /// </summary>
    protected int mItemTypeID;
    /// <summary>
    /// Index into both the Effects enum and ConsumablesManager's bonus array.
    /// </summary>
    protected int mAttribute;
    public DateTime Time
    {
        get { return mTime; }
    }

    /// <summary>
    /// These keys must match the ones read in the protected constructor, or reading the data back
    /// fails.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // add serialization here
        info.AddValue("ItemTypeID", mItemTypeID);
        info.AddValue("Time", mTime);
        info.AddValue("Attribute", mAttribute);
    }

    // Default constructor, requred by the ISerializable Object.
    // We don't create ItemInstance directly, so make it private.
    private ItemInstance()
    {
    }

    public ItemInstance(int id)
    {
        // The timestamp comes from server time, not the device clock.
        mTime = AWSAppDataManager.Instance.ServerTime();
        mItemTypeID = id;
        Init();
    }

    // Default Constructor, Constructor using the SerializataionInfo structure.
    // This constructor need to be defined because the ISerializable need this constructor too.
    // So we made it protected for Derived class to call.
    protected ItemInstance(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
            throw new System.ArgumentNullException("info");
        // read serialized data here
        mItemTypeID = (int)info.GetValue("ItemTypeID", typeof(int));
        mTime = (DateTime)info.GetValue("Time", typeof(DateTime));
        mAttribute = (int)info.GetValue("Attribute", typeof(int));
    }

    #region Item Logic

    public void Init()
    {
        // For example, id 3 stores the skip effect's index. An unknown id is only logged, and only
        // in debug builds.
        switch(mItemTypeID)
        {
            case 1:
                mAttribute = (int)Item_Data.Effects.shield;
                break;

            case 2:
                mAttribute = (int)Item_Data.Effects.breaker;
                break;

            case 3:
                mAttribute = (int)Item_Data.Effects.skip;
                break;

            case 4:
                mAttribute = (int)Item_Data.Effects.elemateria;
                break;

            case 5:
                mAttribute = (int)Item_Data.Effects.attackspeed;
                break;

            default:
                if (Debug.isDebugBuild)
                    Debug.Log("Error! mItemTypeID : " + mItemTypeID);
                break;
        }
    }

    /// <summary>
    /// Sets this item's slot to a fixed value: shield and breaker get 1, skip gets 5, and
    /// elemateria and attackspeed get 2, which doubles their base multiplier of 1. The array must
    /// already exist, which requires ConsumablesManager.Init to have run.
    /// </summary>
    public void GetAttribute()
    {
        switch (mAttribute)
        {
            case (int)Item_Data.Effects.shield:
                ConsumablesManager.Instance.mItemBonusStats[mAttribute] = 1f;
                break;

            case (int)Item_Data.Effects.breaker:
                ConsumablesManager.Instance.mItemBonusStats[mAttribute] = 1f;
                break;

            case (int)Item_Data.Effects.skip:
                ConsumablesManager.Instance.mItemBonusStats[mAttribute] = 5f;
                break;

            case (int)Item_Data.Effects.elemateria:
                ConsumablesManager.Instance.mItemBonusStats[mAttribute] = 2f;
                break;

            case (int)Item_Data.Effects.attackspeed:
                ConsumablesManager.Instance.mItemBonusStats[mAttribute] = 2f;
                break;

            default:
                if (Debug.isDebugBuild)
                    Debug.Log("Error! mAttribute : " + mAttribute);
                break;
        }
    }
    #endregion
}

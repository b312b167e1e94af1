/*
 * Singleton that keeps the consumable items the player owns, a bonus value for each item effect,
 * and a shield charge count. Init must run first, because it allocates the bonus array that every
 * other stat method reads or writes. Before a rush, NotifyPreRushLoad has each item write its
 * bonus into the array, hands the skip count to BossRushManager, and empties the item list. On
 * each level load, NotifyLevelLoad passes the stored bonuses to BossRushManager. ShieldHit absorbs
 * hits by spending charges, and Update counts down the one-second window that follows each spent
 * charge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConsumablesManager
{
    /// <summary>
    /// Built once by the static constructor, so Instance always returns this same object.
    /// </summary>
    private static readonly ConsumablesManager instance;
    private List<ItemInstance> mList = new List<ItemInstance>();

    public List<ItemInstance> List
    {
        get { return mList; }
    }

    public float[] mItemBonusStats;
    public const float mShieldDelay = 1f;
    public int mShield;
    public float mShieldRegenElasped;

    private bool mDoOnce;

#region Init
    private ConsumablesManager()
    {
        this.Awake();
    }

    static ConsumablesManager()
    {
        instance = new ConsumablesManager();
    }

    public static ConsumablesManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        
    }

    public void Init()
    {
        mDoOnce = false;

        // Has one slot per Effects name, indexed by casting the effect to int. Multiplier slots
        // start at 1 so they change nothing, and additive slots start at 0.
        mItemBonusStats = new float[Enum.GetNames(typeof(Item_Data.Effects)).Length];
        mItemBonusStats[(int)Item_Data.Effects.shield] = 0.0f;
        mItemBonusStats[(int)Item_Data.Effects.breaker] = 0.0f;
        mItemBonusStats[(int)Item_Data.Effects.skip] = 0.0f;
        mItemBonusStats[(int)Item_Data.Effects.elemateria] = 1.0f;
        mItemBonusStats[(int)Item_Data.Effects.attackspeed] = 1.0f;
    }

    public void Update()
    {
        // Counts the shield window down by frame time. It can go below zero, and ShieldHit treats
        // any value at or below zero as expired.
        if (mShieldRegenElasped > 0.0f)
        {
            mShieldRegenElasped -= Time.deltaTime;
        }

        if (mDoOnce)
        {
            mDoOnce = false;
        }
    }
#endregion

    #region AddItem

    public void AddItem(int item_type_id)
    {
        ItemInstance item = new ItemInstance(item_type_id);
        mList.Add(item);
    }

#endregion

#region Stats

    public void ClearStats()
    {
        // Resets the bonuses to the same baseline Init sets: additive slots to 0, multipliers to
        // 1.
        Array.Clear(mItemBonusStats, 0, mItemBonusStats.Length); ;
        mItemBonusStats[(int)Item_Data.Effects.elemateria] = 1.0f;
        mItemBonusStats[(int)Item_Data.Effects.attackspeed] = 1.0f;
        mShield = 0;
    }

    public int GetShield()
    {
        return mShield;
    }

    /// <summary>
    /// Returns true when the hit is absorbed. For example, with the window expired and mShield 1,
    /// the charge drops to 0 and a 1-second window opens. Hits during that second return true
    /// without spending a charge. After it expires with 0 charges, the next hit returns false.
    /// </summary>
    public bool ShieldHit()
    {
        if (mShieldRegenElasped <= 0.0f)
        {
            if(mShield == 0)
            {
                return false;
            }
            else
            {
                mShield -= 1;
                mShieldRegenElasped = mShieldDelay;
                return true;
            }
        }

        // invincibility maintains
        return true;
    }

#endregion

    #region NotifyFunctions
    public void NotifyPreRushLoad()
    {
        // Bonuses apply only in normal play, never in an edit mode.
        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            return;
        }

        foreach (ItemInstance item in mList)
        {
            // Each item overwrites its effect's slot with a fixed value, so duplicate items of one
            // effect do not stack.
            item.GetAttribute();
        }

        // The float is truncated to an int, so a stored 5f skips 5 levels.
        BossRushManager.Instance.LevelSkipNum = (int)mItemBonusStats[(int)Item_Data.Effects.skip];

        // Items are consumed once applied, but their values stay in the array until ClearStats.
        RefreshInventory();
    }

    public void NotifyLevelLoad()
    {
        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            return;
        }

        mDoOnce = true;
        BossRushManager.Instance.IncrementDarknessGauge(mItemBonusStats[(int)Item_Data.Effects.breaker]);
        BossRushManager.Instance.IncrementShield(mItemBonusStats[(int)Item_Data.Effects.shield]);
        BossRushManager.Instance.GoldMultiplier = mItemBonusStats[(int)Item_Data.Effects.elemateria];
        BossRushManager.Instance.SetFlockWeaponCooldownFactor(mItemBonusStats[(int)Item_Data.Effects.attackspeed]);
    }

    public void RefreshInventory()
    {
        mList = new List<ItemInstance>();
    }
    #endregion
}

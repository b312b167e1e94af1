/*
 * Loads the gacha tables and rolls darklets from them. Groups hold lists of darklet type IDs, and
 * types hold lists of group IDs, each with a weight. Init must run before rolling, because it
 * replaces the placeholder groups made in Awake and fills the type table. GachaNewDarklet picks a
 * group by weight and then a type ID from it; GetDarkletsInGachaType lists every distinct darklet
 * a type can give. GachaBestRankDarklet rerolls until the result matches the rank at the head of
 * that list.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using System;
using System.IO;

public class GachaManager
{
    private static readonly GachaManager instance;
    private Dictionary<int, GachaGroup> mGachaGroups;
    private Dictionary<int, GachaType> mGachaTypes;
    private bool mIsInit = false;

    #region Singleton Constructors
    private GachaManager()
    {
        Awake();
    }

    static GachaManager()
    {
        instance = new GachaManager();
    }

    public static GachaManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool IsInit { get { return mIsInit; } }
    #endregion

    public void CleanUp()
    {

    }

    private void Awake()
    {
        // Until Init runs, groups 1 to 30 exist but are empty and no types exist.
        mGachaGroups = new Dictionary<int, GachaGroup>();
        for (int a = 1; a <= 30; ++a)
        {
            mGachaGroups.Add(a, new GachaGroup());
        }

        mGachaTypes = new Dictionary<int, GachaType>();
    }

    public List<DarkletInstance> GetDarkletsInGachaType(GachaGroups typeID)
    {
        //Get the Gacha Type
        List<DarkletInstance> darkletList = new List<DarkletInstance>();
        GachaType gchaType = null;

        // Returns null, not an empty list, for an unknown type.
        if (mGachaTypes.TryGetValue((int)typeID, out gchaType) == false)
        {
            return null;
        }


        foreach (int groupID in gchaType.mGroupList)
        {
            //Get the Gacha Group
            GachaGroup gchaGrp = mGachaGroups[groupID];
            foreach (int dtlID in gchaGrp.mList)
            {
                // Type IDs repeated across groups are added only once, using a linear scan of the
                // results.
                bool skipAdding = false;
                foreach (DarkletInstance instance in darkletList)
                {
                    if (instance.DarkletTypeID == dtlID)
                    {
                        skipAdding = true;
                        break;
                    }
                }
                if (skipAdding)
                {
                    continue;
                }
                
                DarkletInstance newInstance = new DarkletInstance(dtlID);
                newInstance.Init();
                darkletList.Add(newInstance);
            }
        }

        return darkletList;
    }

    public void Init()
    {
        // Seeds the shared Unity random generator with the current minute, so there are only 60
        // possible seeds.
        UnityEngine.Random.InitState(DateTime.Now.Minute);
        DDDSerializer ddds = new DDDSerializer();

        //LOAD FROM RESOURCES
        using (MemoryStream dataStream = new MemoryStream(ResourcesManager.Instance.DataStrings["gachagrpsdata"]))
        {
            // Both tables are fully replaced by the deserialized data.
            mGachaGroups = (Dictionary<int, GachaGroup>)((TypeModel)ddds).Deserialize(dataStream, null, typeof(Dictionary<int, GachaGroup>));
        }

        //LOAD FROM RESOURCES
        using (MemoryStream dataStream = new MemoryStream(ResourcesManager.Instance.DataStrings["gachatypesdata"]))
        {
            mGachaTypes = (Dictionary<int, GachaType>)((TypeModel)ddds).Deserialize(dataStream, null, typeof(Dictionary<int, GachaType>));
        }
        mIsInit = true;
    }

    public DarkletInstance GachaNewDarklet(GachaGroups gacha_int)
    {
        //get the gacha group
        GachaType gchaType = null;
        if (mGachaTypes.TryGetValue((int)gacha_int, out gchaType) == false)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Gacha " + gacha_int + " does not exist!");
            }
            return null;
        }

        float totalChance = 0.0f;
        foreach (float chance in gchaType.mGroupListsProbability)
        {
            totalChance += chance;
        }

        // Weighted pick: with weights 70 and 30 and a roll of 85, the first step leaves 15 and the
        // second goes below zero, so group index 1 is chosen.
        float roll = UnityEngine.Random.Range(0.0f, totalChance);
        for (int i = 0; i < gchaType.mGroupListsProbability.Count; ++i)
        {
            float checkroll = roll - gchaType.mGroupListsProbability[i];
            if (checkroll <= 0)
            {
                return new DarkletInstance(mGachaGroups[gchaType.mGroupList[i]].GetRandomGacha());
            }
            roll = checkroll;
        }

        return null;
    }

    #region Best Rank
    public DarkletInstance GachaBestRankDarklet(GachaGroups gacha_int)
    {
        List<DarkletInstance> gacha_pool = GetDarkletsInGachaType(gacha_int);
        if (gacha_pool == null)
        {
            return null;
        }

        // The first entry after sorting sets the target rank.
        gacha_pool.Sort(PlayerInventoryManager.SortDarkletsByRank);
        Darklet_Data.Ranks highest_rank = gacha_pool[0].Rank;

        DarkletInstance drop = null;

        // Each attempt rolls the same gacha type again until the drop has the target rank.
        do
        {
            drop = GachaNewDarklet(gacha_int);
            drop.Init();
        }
        while (drop.Rank != highest_rank);
        
        return drop;
    }
    #endregion
}

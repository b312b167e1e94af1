/*
 * Holds the current team of darklets as a single shared instance and derives the team's combat
 * numbers from it. RefreshTeam must fill the list before the other team methods run, because the
 * list is null after construction; SwapDarklet and ReplaceTeam then reorder it and save through
 * the inventory manager. RefreshTeamStats zeroes the stat arrays, calls ApplyAttribute for every
 * attribute of each member, adds the leader's skill on top, and then derives the shield count and
 * breaker multiplier. During play, ShieldHit spends shield charges behind a one-second cooldown
 * that Update counts down, NotifyDarkBurst heals and restores shield, and NotifyLevelLoad skins
 * the flock agents and resets the shield.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class is responsible for holding different dat aabout current playthrough
/// Darklet team, Dark Burst information, etc...
/// We will save these information in Save File for continuity
/// </summary>
public class DarkletTeamManager
{
	/// <summary>
	/// Created once by the static constructor; the private constructor stops other code from making
	/// a second copy.
	/// </summary>
	private static readonly DarkletTeamManager instance;
	/// <summary>
	/// The exact count ReplaceTeam accepts, and the minimum number of selected darklets RefreshTeam
	/// accepts.
	/// </summary>
	public const int TeamSize = 12;
	
	/// <summary>
	/// Null until RefreshTeam assigns it. After RefreshTeam, SwapDarklet or ReplaceTeam, each
	/// member's index equals its Slot.
	/// </summary>
	private List<DarkletInstance> mList;
	public List<DarkletInstance> List { get { return mList; } }
	/// <summary>
	/// The leader is whoever sits at index 0. Setting it goes through SwapDarklet, so the previous
	/// leader moves to the new leader's old slot, or leaves the team if the new one had none, and
	/// the inventory is saved.
	/// </summary>
	public DarkletInstance DarkletLeader { get { return mList[0]; } set { SwapDarklet(0, value); } }
	/// <summary>
	/// Indexed by casting Darklet_Data.NonElementalTeamStats, and sized in Awake to that enum's
	/// member count; ClearStats zeroes it.
	/// </summary>
	public float[] mNonElementalTeamStats;
	/// <summary>
	/// Per-element percentage bonuses, indexed by casting ComponentSettings.EnumElements and fixed
	/// at 10 entries; GetTotalDamage scales the flat value by these.
	/// </summary>
	public float[] mElementalAttackPercentage;
	/// <summary>
	/// Flat per-element attack, indexed like mElementalAttackPercentage; most leader skills add to
	/// it.
	/// </summary>
	public float[] mElementalAttackHard;
	/// <summary>
	/// Current shield charges: set from GetBaseShield, lowered by ShieldHit, raised by
	/// NotifyDarkBurst and IncrementShield.
	/// </summary>
	public int mShield;
	public float mBreakerBonus;
	/// <summary>
	/// Seconds of cooldown started each time ShieldHit spends a charge.
	/// </summary>
	public const float mShieldDelay = 1.0f;
	/// <summary>
	/// Remaining cooldown; while it is above zero, ShieldHit absorbs hits without spending charges.
	/// </summary>
	public float mShieldElasped;
	/// <summary>
	/// Charges added on each NotifyDarkBurst on top of the star-count increment; ClearStats resets
	/// it and the shield-break leader skills rebuild it.
	/// </summary>
	public int mShieldRecovery;
	/// <summary>
	/// Set by NotifyLevelLoad and cleared by the next Update, so it stays true for at most one
	/// Update call.
	/// </summary>
	private bool mDoOnce;
	
	//LeaderSkill
	public ComponentSettings.EnumLeaderSkill activeLeaderSkill;
    public int leaderSkillPower;
	
	#region Singleton Constructors
	private DarkletTeamManager()
	{
		// The class is not a MonoBehaviour, so Awake here is a plain method called once from this
		// constructor.
		Awake();
	}
	
	static DarkletTeamManager()
	{
		instance = new DarkletTeamManager();
	}
	
	public static DarkletTeamManager Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion
	
	private void Awake()
	{
        // One entry per name in the enum, so every NonElementalTeamStats value cast to int is a
        // valid index.
        mNonElementalTeamStats = new float[Enum.GetNames(typeof(Darklet_Data.NonElementalTeamStats)).Length];
        mElementalAttackPercentage = new float[10];
        mElementalAttackHard = new float[10];
	}
	
	public void Init()
	{
	}
	
	public void Update()
	{
		// Counts down by frame time; it can end slightly below zero, which ShieldHit treats the
		// same as zero.
		if(mShieldElasped > 0.0f)
		{
			mShieldElasped -= Time.deltaTime;
		}

        if (mDoOnce)
        {
            mDoOnce = false;
        }
	}
	
	#region OperationFunctions
	public void SwapDarklet(int slot, DarkletInstance newdarklet)
	{
		// Example: A holds slot 0 and B holds slot 3; swapping B into 0 gives list[0]=B with Slot
		// 0, and list[3]=A with Slot 3.
		DarkletInstance olddarklet = mList[slot];
		mList[slot] = newdarklet;
		
		// The outgoing darklet takes the incoming one's Selected flag, so a replacement from
		// outside the team leaves the old member unselected.
		olddarklet.Selected = newdarklet.Selected;
		newdarklet.Selected = true;
		
		int swap = newdarklet.Slot;
		newdarklet.Slot = olddarklet.Slot;
		olddarklet.Slot = swap;
		
		// A Slot of -1 means the incoming darklet was not on the team, so the old member simply
		// drops out of the list.
		if(swap != -1)
		{
			mList[swap] = olddarklet;	
		}
		
		PlayerInventoryManager.Instance.SaveInventory();
	}
	
	public void ReplaceTeam(List<DarkletInstance> newList)
	{
		// Only a list of exactly TeamSize is accepted; anything else leaves the team unchanged.
		if(newList.Count != TeamSize)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("Attempted to replace team with a non-full team");
			}
			return;
		}
		
		// The current leader stays at index 0 if it is also in the new list; every other old
		// member is deselected and given Slot -1, and members kept in the new list are reselected
		// by the next loop.
		foreach(DarkletInstance i in mList)
		{
			if(i.Selected && i.Slot == 0  && newList.Contains(i))
			{
				newList.Remove(i);
				newList.Insert(0, i);
			}
			else
			{
				i.Selected = false;
				i.Slot = -1;
			}
		}
		
		// Renumbers Slot from list position, so Slot and index agree again.
		for(int a = 0; a < newList.Count; ++a)
		{
			newList[a].Selected = true;
			newList[a].Slot = a;
		}
		
		// The caller's list object itself becomes the team list, reordered in place above.
		mList = newList;
		
		PlayerInventoryManager.Instance.SaveInventory();
	}
	
	
	public DarkletInstance GetDarklet(int slot)
	{
		// Only the upper bound is checked here.
		if(slot >= TeamSize)
		{
			return null;
		}
		
		return mList[slot];
	}
	
	public int FindDarklet(DarkletInstance darklet)
	{
		// Returns -1 when the darklet is not on the team.
		return mList.IndexOf(darklet);	
	}
	#endregion
	
	#region Game Connections
	public bool RefreshTeam(List<DarkletInstance> new_list)
	{
		// The list is replaced before the size check, so on a false return it holds only the
		// selected darklets that were found.
		mList = new List<DarkletInstance>(TeamSize);
		
		//Load only Darklets that are selected
		for(int a = 0; a < new_list.Count; ++a)
		{
			if(new_list[a].Selected)
			{
				mList.Add(new_list[a]);
			}
		}
		
		// Invalid Team Size
		if(mList.Count < TeamSize)
		{
			return false;
		}
		
		// Orders by stored Slot, ascending, so saved positions come back in order.
		mList.Sort(delegate(DarkletInstance x, DarkletInstance y)
		{
			if(x.Slot < y.Slot)
			{
				return -1;
			}
			else if(x.Slot > y.Slot)
			{
				return 1;
			}
			
			return 0;
		});
		
		//Garuntee their slots are set right
		for(int a = 0; a < mList.Count; ++a)
		{
			mList[a].Slot = a;	
		}
		
		return true;
	}
	
	public void RefreshTeamStats()
	{
		// Clearing first keeps repeated calls from stacking the previous totals.
		ClearStats();
		foreach(DarkletInstance darklet in mList)
		{
            if (darklet == null)
            {
                continue;
            }
			
			for(int a = 0; a < darklet.GetAttributeCount(); ++a)
			{
				darklet.ApplyAttribute(a);
			}
		}
		
		//apply leader skill
		activeLeaderSkill = (ComponentSettings.EnumLeaderSkill)DarkletLeader.LeaderSkill;
        leaderSkillPower = DarkletLeader.SkillMagnitude;
		// Leader skills run before the shield is computed, so skills that add to the Shield stat
		// count toward mShield.
		ApplyLeaderSkills();
		
		mShield = GetBaseShield();
		// Breaker is read as a fraction of HundredPercent; a Breaker stat equal to HundredPercent
		// gives a multiplier of 2.0.
		mBreakerBonus = 1.0f + (mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Breaker] / Darklet_Data.HundredPercent);
	}
	
	public void ClearStats()
	{
		// Clear Old Stats
		Array.Clear(mNonElementalTeamStats, 0, mNonElementalTeamStats.Length);
		Array.Clear(mElementalAttackPercentage, 0, mElementalAttackPercentage.Length);
		Array.Clear(mElementalAttackHard, 0, mElementalAttackHard.Length);
		
		mShield = 0;
		// Recovery is rebuilt only by the shield-break leader skills after this reset.
		mShieldRecovery = 0;
		mBreakerBonus = 1.0f;
	}
	public int GetBaseShield()
	{
		// Floors the Shield stat, adds the star-count base, scales by the equipment shield level's
		// multiplier and rounds up; for example, stat 3.7 gives 3, plus a base of 5 gives 8, and
		// times 1.1 gives 8.8, which becomes 9.
		return Mathf.CeilToInt((Mathf.FloorToInt(mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Shield]) + DOTSettings.GetBaseShield(SaveGameManager.Instance.SaveGame.DarkletStarCount)) * EquipmentSettings.ShieldStats[EquipmentManager.Instance.ShieldLevel]);
	}
	
	public int GetShield()
	{
		return mShield;
	}
    
    public void IncrementShield(int increment)
    {
        mShield += increment;
    }
	
	public bool ShieldHit()
	{
		// Outside the cooldown a hit costs one charge and restarts the cooldown; with 2 charges,
		// two hits half a second apart leave 1 charge.
		if(mShieldElasped <= 0.0f)
		{
			if(mShield != 0)
            {
                mShield -= 1;
            }
            else
            {
                // No charges and no cooldown means the hit is not blocked.
                return false;
            }
			
			mShieldElasped = mShieldDelay;
			return true;
		}
		
		// Inside the cooldown every hit counts as blocked for free.
		return true;
	}
	
	#endregion
	
	#region Visible Module Callbacks
	public void NotifyLevelLoad()
	{
        // Update clears this again, so anything that reads it only sees it until the next frame.
        mDoOnce = true;
        
        // Change the Texture Here
        for (int a = 0; a < FlockManager.Instance.FlockStrength; ++a)
        {
            DarkletInstance darklet = mList[a];
			
            ComponentPlaneSpriteRenderer img = FlockManager.Instance.GetAgent(a).GetComponent<ComponentPlaneSpriteRenderer>();
			
            string AssetText = "Gacha/" + darklet.DarkletTypeID + "/ingame";
            // Cuts the path at the first '.', which can only come from the type ID text.
            if (AssetText.IndexOf('.') != -1)
            {
                AssetText = AssetText.Substring(0, AssetText.IndexOf('.'));
            }
            img.Texture = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(AssetText);
            
            img.InitRenderer();
        }
		
		// Resets the shield to the value from GetBaseShield, including the star-count base and
		// equipment scaling.
		mShield = GetBaseShield();
		// Only resets these from the current stats; it does not recompute them, so
		// RefreshTeamStats must already have run.
		mBreakerBonus = 1.0f + (mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Breaker] / Darklet_Data.HundredPercent);

        
	}
	
	public void NotifyDarkBurst()
	{
		//Heal garunteed
		int flatheal = (int)mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Regen];
        int healLevel = EquipmentSettings.HealStats[EquipmentManager.Instance.HealLevel];
		new MessageHealing(flatheal + healLevel);
		
		// Adds the shield-break recovery plus a star-count increment, with no upper cap.
		mShield += mShieldRecovery + DOTSettings.GetShieldBreakIncrement(SaveGameManager.Instance.SaveGame.DarkletStarCount);
	}
	
	public float GetTotalDamage(ComponentSettings.EnumElements element)
	{
		// Flat attack times (1 + percentage / HundredPercent); for example, a flat 40 with a
		// percentage equal to half of HundredPercent gives 60.
		return Instance.mElementalAttackHard[(int)element] * (1.0f + (Instance.mElementalAttackPercentage[(int)element] / Darklet_Data.HundredPercent));
	}
	
	#endregion

    public void ApplyLeaderSkills()
    {

        //send our leader to server
        if (!UserDataManager.Instance.IsGuest())
        {
            FriendsList.Instance.SetLeader(DarkletLeader);
        }

        switch (activeLeaderSkill)
        {

        case ComponentSettings.EnumLeaderSkill.PRIMARYELEMENTBONUS:
            {
                // Each member that has the leader's first element, as either element, adds the
                // power to the member's own first element; a match through the second element
                // still boosts the first.
                for (int s = 0; s < mList.Count; s++)
                {
                    if (DarkletLeader.FirstElement == mList[s].FirstElement || DarkletLeader.FirstElement == mList[s].SecondElement)
                    {
                        mElementalAttackHard[(int)ComponentSettings.ConvertToEnumElement(mList[s].FirstElement)] += leaderSkillPower;
                    }
                }
                break;
            }
        case ComponentSettings.EnumLeaderSkill.SECONDELEMENTBONUS:
            {
                for (int s = 0; s < mList.Count; s++)
                {
                    if (DarkletLeader.FirstElement == mList[s].FirstElement || DarkletLeader.FirstElement == mList[s].SecondElement)
                    {
                        // Uses the same matching as above, then adds double the power to the
                        // member's first element and single power to two others; for example,
                        // power 10 on a Lightning member gives Lightning +20, Wind +10 and Fire
                        // +10.
                        ComponentSettings.EnumElements first = ComponentSettings.ConvertToEnumElement(mList[s].FirstElement);
                        switch (first)
                        {
                            case ComponentSettings.EnumElements.Lightning:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Lightning] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Wind] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Fire] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Magma:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Magma] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Earth] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Fire] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Mud:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Mud] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Water] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Earth] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Ice:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Ice] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Wind] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Water] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Wind:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Wind] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Lightning] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Ice] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Water:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Water] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Ice] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Mud] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Earth:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Earth] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Mud] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Magma] += leaderSkillPower;
                                break;
                            case ComponentSettings.EnumElements.Fire:
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Fire] += leaderSkillPower * 2;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Lightning] += leaderSkillPower;
                                mElementalAttackHard[(int)ComponentSettings.EnumElements.Magma] += leaderSkillPower;
                                break;
                        }
                    }
                }
                break;
            }
            //select if bigger or equal to leader rank then Attack Boost
        case ComponentSettings.EnumLeaderSkill.HIGHRANKBONUS:
            // For element values 1 to 9, the first member with that element and a rank at least
            // the leader's adds the power to every entry, then the scan moves to the next element.
            // The leader itself qualifies, so its own elements in that range always count, and
            // there are at most nine boosts in total.
            for (int i = 1; i <= 9; i++)
            {
                Darklet_Data.Elements edx = ((Darklet_Data.Elements)i);
                for (int s = 0; s < mList.Count; s++)
                {
                    if (mList[s].FirstElement == edx || mList[s].SecondElement == edx)
                    {
                        if (mList[s].Rank >= DarkletLeader.Rank)
                        {
                            for (int u = 0; u < mElementalAttackHard.Length; u++)
                            {
                                mElementalAttackHard[u] += leaderSkillPower;
                            }
                            break;
                        }
                    }
                }
            }
            break;
        case ComponentSettings.EnumLeaderSkill.BREAKERBONUS:
            // Starts at 1, so the leader's own attributes are skipped; each element-less breaker
            // attribute adds the power to the All entry.
            for (int s = 1; s < mList.Count; s++)
            {
                for (int at = 0; at < mList[s].Attributes.Count; at++)
                {
                    DarkletAttribute attribute = mList[s].Attributes.Get(at);
                    Darklet_Data.Elements currAttributeElement = attribute.GetElement();
                    if (currAttributeElement == Darklet_Data.Elements.None && attribute.GetEffect() == Darklet_Data.Effects.breaker)
                    {
                        mElementalAttackHard[(int)ComponentSettings.EnumElements.All] += leaderSkillPower;
                    }
                }
            }
            break;
        case ComponentSettings.EnumLeaderSkill.SHIELDBONUSSTART:
            for (int s = 0; s < mList.Count; s++)
            {
                // Adds to the Shield stat, which GetBaseShield reads after this switch.
                if (mList[s].FirstElement == Darklet_Data.Elements.Shield)
                {
                    mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Shield] += leaderSkillPower;
                }
            }
            break;
        case ComponentSettings.EnumLeaderSkill.SHIELDBONUSBREAK:
            for (int s = 0; s < mList.Count; s++)
            {
                // Raises the recovery that NotifyDarkBurst adds on each burst.
                if (mList[s].FirstElement == Darklet_Data.Elements.Shield)
                {
                    mShieldRecovery += leaderSkillPower;
                }
            }
            break;
            //Element Attribute attack % to SecondElement attack%
        case ComponentSettings.EnumLeaderSkill.DUALELEMBONUS:
            // Copies element attributes across the leader's two elements: a member's attribute for
            // the leader's first element also adds its value, at the member's level, to the
            // leader's second element, in the same array as the original effect.
            for (int s = 0; s < mList.Count; s++)
            {
                if (DarkletLeader.FirstElement == mList[s].FirstElement || DarkletLeader.FirstElement == mList[s].SecondElement)
                {
                    for (int at = 0; at < mList[s].Attributes.Count; at++)
                    {
                        DarkletAttribute attribute = mList[s].Attributes.Get(at);
                        Darklet_Data.Elements currAttributeElement = attribute.GetElement();
                        if (currAttributeElement == DarkletLeader.FirstElement)
                        {
                            switch (attribute.GetEffect())
                            {
                                case Darklet_Data.Effects.elementAddition:
                                    mElementalAttackHard[(int)ComponentSettings.ConvertToEnumElement(DarkletLeader.SecondElement)] += attribute.CalculateAttrValue(mList[s].Level);
                                    break;
                                case Darklet_Data.Effects.elementPercentage:
                                    mElementalAttackPercentage[(int)ComponentSettings.ConvertToEnumElement(DarkletLeader.SecondElement)] += attribute.CalculateAttrValue(mList[s].Level);
                                    break;
                            }
                        }
                    }
                }
                // The mirror case: attributes for the leader's second element add to the leader's
                // first. A member that matches both elements gets both transfers.
                if (DarkletLeader.SecondElement == mList[s].FirstElement || DarkletLeader.SecondElement == mList[s].SecondElement)
                {
                    for (int at = 0; at < mList[s].Attributes.Count; at++)
                    {
                        DarkletAttribute attribute = mList[s].Attributes.Get(at);
                        Darklet_Data.Elements currAttributeElement = attribute.GetElement();
                        if (currAttributeElement == DarkletLeader.SecondElement)
                        {
                            switch (attribute.GetEffect())
                            {
                                case Darklet_Data.Effects.elementAddition:
                                    mElementalAttackHard[(int)ComponentSettings.ConvertToEnumElement(DarkletLeader.FirstElement)] += attribute.CalculateAttrValue(mList[s].Level);
                                    break;
                                case Darklet_Data.Effects.elementPercentage:
                                    mElementalAttackPercentage[(int)ComponentSettings.ConvertToEnumElement(DarkletLeader.FirstElement)] += attribute.CalculateAttrValue(mList[s].Level);
                                    break;
                            }
                        }
                    }
                }
            }
            break;
            //panarklet
        case ComponentSettings.EnumLeaderSkill.PANDARKLETBONUS:
            // Each member with this type ID adds the power to all elemental entries, so two such
            // members add twice the power.
            for (int s = 0; s < mList.Count; s++)
            {
                if (mList[s].DarkletTypeID == 67)
                {
                    for (int u = 0; u < mElementalAttackHard.Length; u++)
                    {
                        mElementalAttackHard[u] += leaderSkillPower;
                    }
                }
            }
            break;
        case ComponentSettings.EnumLeaderSkill.RESURRECTIONBONUS:
            // Replaces the power with SkillMagnitude times the count of members with this type ID;
            // with none it becomes 0. No stat array changes here.
            leaderSkillPower = 0;
            for (int s = 0; s < mList.Count; s++)
            {
                if (mList[s].DarkletTypeID == 99)
                {
                    leaderSkillPower += DarkletLeader.SkillMagnitude;
                }
            }
            break;
        case ComponentSettings.EnumLeaderSkill.HEALBONUS:
            // Raises Regen, which NotifyDarkBurst turns into healing.
            mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Regen]+= leaderSkillPower;
            break;
        case ComponentSettings.EnumLeaderSkill.SHIELDBONUSALL:
            mNonElementalTeamStats[(int)Darklet_Data.NonElementalTeamStats.Shield] += leaderSkillPower;
            break;
        case ComponentSettings.EnumLeaderSkill.SHIELDBREAKALL:
             mShieldRecovery += leaderSkillPower;
            break;

            
        }

    }
}

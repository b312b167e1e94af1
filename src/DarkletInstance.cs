/*
 * Represents one owned darklet as a small record (UID, type ID, level, experience progress, flags
 * and team slot) over a shared DarkletType that ResourcesManager supplies by ID. Each type-level
 * property returns a value set on the instance if there is one, and otherwise the type's value, so
 * the stats, experience and display code all read the same merged view. The attribute stack drives
 * three paths: summing effects into fixed arrays, adding them into DarkletTeamManager's
 * accumulators through ApplyAttribute, and building parallel text columns for the stats screen.
 * Experience and sell values come from GameSettings tables indexed by rank and Level-1, so Level
 * must stay at least 1 and within each table's width. IncreaseExp is the only method here that
 * raises Level.
 */
using System;
using System.Linq;
using System.Text;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// A player-owned darklet. Every type-level property looks up the shared DarkletType through
/// ResourcesManager on each access, so DarkletTypeID must name a loaded type.
/// </summary>
[Serializable]
[ProtoContract(SkipConstructor = true)]
public class DarkletInstance : IEquatable<DarkletInstance>
{
	//Darklet Profile stuff
	#region Attributes
	[SerializeField]
	[ProtoMember(1)]
	private int mUID;
	[SerializeField]
	[ProtoMember(2)]
	private int mDarkletTypeID;
	[SerializeField]
	[ProtoMember(3)]
	private int mLevel;
	[SerializeField]
	[ProtoMember(4)]
	private bool mFavorited;
	[SerializeField]
	[ProtoMember(5)]
	private bool mSelected;
	[SerializeField]
	[ProtoMember(6)]
	private int mToNextLevel;
	/// <summary>
	/// Experience already gathered toward the next level; IncreaseExp reads it as the starting
	/// total and writes back what is left after levelling.
	/// </summary>
	[SerializeField]
	[ProtoMember(7)]
	private bool mNew;
	/// <summary>
	/// Team position. GetProfile treats 0 as the leader, and a newly built instance starts at -1.
	/// </summary>
	[SerializeField]
	[ProtoMember(8)]
	private int mSlot;
	// What Init copied from the type; until then each property reads the type.
	private DarkletLocalData.Ranks? mRankSet;
	/// <summary>
	/// None of these override fields has a ProtoMember, so a deserialized instance comes back with
	/// them null and reads every value from its type again.
	/// </summary>
	private DarkletLocalData.Elements? mFirstElementSet;
	private DarkletLocalData.Elements? mSecondElementSet;
	private int? mDescriptionsSet;
	private int? mMaxLevelSet;
	private DarkletEffectsStack mAttributesSet;
	private int? mLeaderSkillSet;
	private int? mSkillMagnitudeSet;
	private string mNameSet;
	/// <summary>
	/// This is not serialized, and the copy constructor does not carry it over.
	/// </summary>
	private string[] mSpriteNames;
	#endregion
	#region Constructors
	/// <summary>
	/// Builds a level-1 darklet of the given type. UID, experience and flags keep their defaults
	/// until the caller sets them.
	/// </summary>
	public DarkletInstance (int darklet_id)
	{
		mDarkletTypeID = darklet_id;
		Level = 1;
		// -1 is not the leader slot 0, so no leader header shows for a fresh darklet.
		Slot = -1;
	}
	//InventoryConstructor
	public DarkletInstance (DarkletInstance inst)
	{
		// Only the serialized fields are copied. Overrides and sprite names stay null, so the
		// copy's type-level properties read the type again.
		mUID = inst.UID;
		mDarkletTypeID = inst.DarkletTypeID;
		mLevel = inst.Level;
		mFavorited = inst.Favorited;
		mSelected = inst.Selected;
		mToNextLevel = inst.ToNextLevel;
		mNew = inst.New;
		mSlot = inst.Slot;
	}
	#endregion
	#region Properties
	/// <summary>
	/// Once a value is set, it wins over the type. The setter takes a non-nullable value, so
	/// nothing here can clear it back to the type's value.
	/// </summary>
	public DarkletLocalData.Ranks Rank
	{
		get
		{
			// The type is fetched on every read, even when an override makes it unused, so
			// DarkletTypeID must resolve whenever any of these properties is read.
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mRankSet ?? baseInst.Rank;
		}
		set
		{
			mRankSet = value;
		}
	}
	
	public DarkletLocalData.Elements FirstElement
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mFirstElementSet ?? baseInst.FirstElement;
		}
		set
		{
			mFirstElementSet = value;
		}
	}
	
	public DarkletLocalData.Elements SecondElement
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mSecondElementSet ?? baseInst.SecondElement;
		}
		set
		{
			mSecondElementSet = value;
		}
	}
	public string Name
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			// Without an override, the name is the localized string for the type's NameID. Setting
			// null brings that lookup back.
			return mNameSet ?? SingletonBehavior<ResourcesManager>.Instance.GetString (baseInst.NameID);
		}
		set
		{
			mNameSet = value;
		}
	}
	
	public int Descriptions
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mDescriptionsSet ?? baseInst.Descriptions;
		}
		set
		{
			mDescriptionsSet = value;
		}
	}
	public int MaxLevel
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mMaxLevelSet ?? baseInst.MaxLevel;
		}
		set
		{
			mMaxLevelSet = value;
		}
	}
	public DarkletEffectsStack Attributes
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			// An override replaces the whole stack, not single entries. Every attribute method
			// below reads through this property.
			return mAttributesSet ?? baseInst.Attributes;
		}
		set
		{
			mAttributesSet = value;
		}
	}
	public int LeaderSkill
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mLeaderSkillSet ?? baseInst.LeaderSkill;
		}
		set
		{
			mLeaderSkillSet = value;
		}
	}
	public int SkillMagnitude
	{
		get
		{
			DarkletType baseInst = SingletonBehavior<ResourcesManager>.Instance.GetDarkletType (DarkletTypeID);
			return mSkillMagnitudeSet ?? baseInst.SkillMagnitude;
		}
		set
		{
			mSkillMagnitudeSet = value;
		}
	}
    
	public int UID
	{
		get
		{
			return mUID;
		}
		set
		{
			mUID = value;
		}
	}
    /// <summary>
    /// This has no setter. Only the constructors assign it, and it keys every type lookup and the
    /// thumbnail.
    /// </summary>
    public int DarkletTypeID
	{
		get
		{
			return mDarkletTypeID;
		}
	}
	
	/// <summary>
	/// Used as a table column after subtracting 1, and passed to CalculateAttrValue for every stat.
	/// </summary>
	public int Level
	{
		get
		{
			return mLevel;
		}
		set
		{
			mLevel = value;
		}
	}
	public bool Favorited
	{
		get
		{
			return mFavorited;
		}
		set
		{
			mFavorited = value;
		}
	}
	public bool Selected
	{
		get
		{
			return mSelected;
		}
		set
		{
			mSelected = value;
		}
	}
	public int ToNextLevel
	{
		get
		{
			return mToNextLevel;
		}
		set
		{
			mToNextLevel = value;
		}
	}
	public bool New
	{
		get
		{
			return mNew;
		}
		set
		{
			mNew = value;
		}
	}
	public int Slot
	{
		get
		{
			return mSlot;
		}
		set
		{
			mSlot = value;
		}
	}
	/// <summary>
	/// Resource paths of the darklet's sprites, as Init looks them up from the type's resource IDs.
	/// </summary>
	public string[] SpriteNames
	{
		get
		{
			return mSpriteNames;
		}
		set
		{
			mSpriteNames = value;
		}
	}
	#endregion
	#region Methods
	/// <summary>
	/// Indicates whether this equals the other instance.  
	/// If they are equal, they represent the same darklet instance.
	/// </summary>
	/// <returns><c>true</c>, if the instances are equal, <c>false</c> otherwise.</returns>
	/// <param name="darklet">Darklet.</param>
	public bool Equals(DarkletInstance darklet)
	{
		//Error Checking
		if(darklet == null){return false;}
		
		//unique id check
		if(UID != darklet.UID){return false;}
		
		// Identity is the UID alone. Two instances with the same UID are equal even if their type,
		// level or flags differ.
		return true;
	}
	
	public int GetAttributeCount()
	{	
		// This goes through Attributes, which does a type lookup, and the loops below call it
		// again on every iteration.
		return Attributes.Count;
	}

	public float[] GetHardDamage()
	{
		// One slot per element, indexed through ComponentSettings.ConvertToEnumElement.
		float[] attr_array = new float[9];

		for (int i = 0; i < GetAttributeCount(); i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get(i);
			// The value depends on the current Level, so the result changes after IncreaseExp.
			float attr_value = darkletAttr.CalculateAttrValue(Level);
			DarkletLocalData.Effects effect = darkletAttr.GetEffect();

			// early continue
			if (effect != DarkletLocalData.Effects.elementAddition)
				continue;

			// add
			if (darkletAttr.GetElement() == DarkletLocalData.Elements.All)
			{
				// All spreads its value over every slot. For example, elementAddition All 5 plus
				// one single-element attribute of 3 gives 5 in eight slots and 8 in that element's
				// slot.
				for (int i1 = 0; i1 < 9; i1++)
					attr_array[i1] += attr_value;
			}
			else
			{
				attr_array[(int)ComponentSettings.ConvertToEnumElement(darkletAttr.GetElement())] += attr_value;
			}
		}

		return attr_array;
	}
	
	public float[] GetPercentageDamage()
	{
		// add pct dmg
		float[] attr_array = new float[9];

		// This works the same way as GetHardDamage, but sums only elementPercentage attributes.
		for (int i = 0; i < GetAttributeCount(); i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get(i);
			float attr_value = darkletAttr.CalculateAttrValue(Level);
			DarkletLocalData.Effects effect = darkletAttr.GetEffect();

			// early continue
			if (effect != DarkletLocalData.Effects.elementPercentage)
				continue;

			// add
			if (darkletAttr.GetElement() == DarkletLocalData.Elements.All)
			{
				for (int i1 = 0; i1 < 9; i1++)
					attr_array[i1] += attr_value;
			}
			else
			{
				attr_array[(int)ComponentSettings.ConvertToEnumElement(darkletAttr.GetElement())] += attr_value ;
			}
		}

		return attr_array;
	}
	
	public float[] GetNonElementalStats()
	{
		// Slot 0 is shield, slot 1 is heal and slot 2 is breaker, the same layout ApplyAttribute
		// uses for mNonElementalTeamStats.
		float[] attr_array = new float[3];
		
		for(int i = 0; i < GetAttributeCount(); i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get(i);
			float attr_value = darkletAttr.CalculateAttrValue(Level);
			
			// Effects other than these three, including both elemental kinds, add nothing here.
			switch(darkletAttr.GetEffect())
			{
			case DarkletLocalData.Effects.heal:
				attr_array[1] += attr_value;
				break;
			case DarkletLocalData.Effects.shield:
				attr_array[0] += attr_value;
				break;
			case DarkletLocalData.Effects.breaker:
				attr_array[2] += attr_value;
				break;
			}
		}
		
		return attr_array;
	}
	
	/// <summary>
	/// This adds into the DarkletTeamManager accumulators and never resets them. Calling it twice
	/// for the same attribute counts it twice.
	/// </summary>
	public void ApplyAttribute(int index)
	{
		// The index must be below Attributes.Count. Callers apply each index once per reset of the
		// team manager's arrays.
		DarkletAttribute darkletAttr = Attributes.Get(index);
		float attr_value = darkletAttr.CalculateAttrValue(Level);
		switch(darkletAttr.GetEffect())
		{
		case DarkletLocalData.Effects.elementAddition:
			if (darkletAttr.GetElement() == DarkletLocalData.Elements.All)
			{
				for(int i = 0; i < 9; i++)
				{
					// This uses the same nine-slot layout and All expansion as GetHardDamage, but
					// writes into the shared team array.
					Singleton<DarkletTeamManager>.Instance.mElementalAttackHard[i] += attr_value;
				}
			}
			else
			{
				Singleton<DarkletTeamManager>.Instance.mElementalAttackHard[(int)ComponentSettings.ConvertToEnumElement(darkletAttr.GetElement())] += attr_value;
			}
			break;
		case DarkletLocalData.Effects.elementPercentage:
			if (darkletAttr.GetElement() == DarkletLocalData.Elements.All)
			{
				for(int i = 0; i < 9; i++)
				{
					Singleton<DarkletTeamManager>.Instance.mElementalAttackPercentage[i] += attr_value;
				}
			}
			else
			{
				Singleton<DarkletTeamManager>.Instance.mElementalAttackPercentage[(int)ComponentSettings.ConvertToEnumElement(darkletAttr.GetElement())] += attr_value;
			}
			break;
		case DarkletLocalData.Effects.heal:
			// These use the same slots as GetNonElementalStats: heal 1, shield 0, breaker 2.
			Singleton<DarkletTeamManager>.Instance.mNonElementalTeamStats[1] += attr_value;
			break;
		case DarkletLocalData.Effects.shield:
			Singleton<DarkletTeamManager>.Instance.mNonElementalTeamStats[0] += attr_value;
			break;
		case DarkletLocalData.Effects.breaker:
			Singleton<DarkletTeamManager>.Instance.mNonElementalTeamStats[2] += attr_value;
			break;
		}
	}
	
	public int GetExperienceValue(DarkletInstance comparedDarklet)
	{
		// The better of the target's two elements decides the bonus.
		return Mathf.Max(GetExperienceValue(comparedDarklet.FirstElement), GetExperienceValue(comparedDarklet.SecondElement));
	}
	
	public int GetExperienceValue(DarkletLocalData.Elements comparedElem)
	{
		int exp;
		// Type IDs 201 to 224 give a flat sacrifice value per rank regardless of level. All others
		// read the rank-by-level table.
		if (DarkletTypeID >= 201 && DarkletTypeID <= 224)
		{
			// For these IDs the rank alone picks the value, so a level-10 and a level-1 darklet of
			// the same rank give the same amount.
			exp = GameSettings.XPDarkletSacExp[(int)Rank];
		}
		else
		{
			// The column is Level-1, so a level-1 darklet reads column 0 of its rank's row.
			exp = GameSettings.SacrificeExp[(int)Rank,Level-1];
		}
		
		// The bonus is 1.5 times, rounded up: 25 becomes 38. It applies when the compared element
		// is not None and either this darklet has Dark, or the compared element matches one of its
		// own. All never matches directly, so an All comparison gets the bonus only through Dark.
		if (comparedElem != DarkletLocalData.Elements.None && (FirstElement == DarkletLocalData.Elements.Dark || SecondElement == DarkletLocalData.Elements.Dark
		    || (comparedElem != DarkletLocalData.Elements.All && (comparedElem == FirstElement || comparedElem == SecondElement))))
			exp = Mathf.CeilToInt(exp*1.5f);
		
		return exp;
	}
	public int GetSellValue()
	{
        // The sell price scales linearly with level: a base of 50 at level 4 gives 200.
        return GameSettings.SellPriceBase[(int)Rank]*Level;
	}
	
	/// <summary>
	/// Example: with a requirement of 100 at level 1 and 120 at level 2, ToNextLevel 30 and a gain
	/// of 180, the total is 210. It leaves 110 after reaching level 2, and 110 is not above 120, so
	/// ToNextLevel becomes 110. A total exactly equal to the requirement does not level up.
	/// </summary>
	public void IncreaseExp(int experience)
	{
		// At the cap, the gained experience is dropped and ToNextLevel keeps its old value.
		if(Level == MaxLevel)
		{
			return;
		}
		// ToNextLevel holds experience already gathered toward the next level, not the amount
		// still missing.
		int temp_exp = experience + ToNextLevel;
		
		//Full Level Up Loop
		while(temp_exp > GameSettings.LevelUpExpReq[(int)Rank, Level-1])
		{
			//Subtract apporpriate amount of exp
			temp_exp -= GameSettings.LevelUpExpReq[(int)Rank, Level-1];
			
			//Increment Level;
			Level++;
			
			//Break Early if darklet if leveled up to max level
			if(Level == MaxLevel)
			{
				// Reaching the cap stops the loop, and the leftover experience is discarded
				// because ToNextLevel is not written.
				break;
			}
		}
		
		//Set To exp as the remaining exp
		if(Level != MaxLevel)
		{
			// ToNextLevel is only written below the cap, so a darklet that just hit MaxLevel keeps
			// its previous ToNextLevel.
			ToNextLevel = temp_exp;
		}
	}	
	
	public GameObject GetProfile(Transform parent, Vector2 pos, bool isShowingLevel = true, bool hasButton = true, bool isShopProfile = false)
	{
		// Creates a new copy of the scene's profile template under the parent each call. The
		// caller owns the returned object and its destruction.
		GameObject temp = UnityEngine.Object.Instantiate(SingletonBehavior<SceneManager>.Instance.DarkletProfileTemplate, parent) as GameObject;
		temp.GetComponent<RectTransform>().anchoredPosition = pos;
		
		DarkletProfileComp comp = temp.GetComponent<DarkletProfileComp>();
		// The portrait comes from the type's thumbnail, not from SpriteNames.
		comp.Portrait.GUIImage.sprite = SingletonBehavior<GachaThumbnailManager>.Instance.GetThumbnail(DarkletTypeID);
		
		// The object name carries the UID, like the button ID below.
		temp.name = "GUI-Panel-DarkletPortrait-" + UID;
		
		comp.Border.SetBorder(Rank);
		
		// The shop card hides every per-instance element, leaving only the portrait and rank
		// border.
		if (isShopProfile)
		{
			comp.LeaderHeader.SetActive(false);
			comp.LevelText.gameObject.SetActive(false);
			comp.FirstElem.gameObject.SetActive(false);
			comp.SecondElem.gameObject.SetActive(false);
			comp.Button.gameObject.SetActive(false);
		}
		else
		{
			if(New)
			{
				// NewAmount is only written when New is true, so a reused template's value stays
				// otherwise.
				comp.Portrait.NewAmount = -1;
			}
			
			// Slot 0 is the leader position, the only one that shows the leader header.
			comp.LeaderHeader.SetActive(Slot == 0);
			
			if(isShowingLevel)
			{
				// For example, level 7 shows "LVL 7". isShowingLevel and hasButton are ignored on
				// the shop card.
				comp.LevelText.text = "LVL " + Level;
			}
			else
			{
				comp.LevelText.gameObject.SetActive(false);
			}
			
			comp.FirstElem.SetIcon(FirstElement);
			comp.SecondElem.SetIcon(SecondElement);
			
			if(hasButton)
			{
				// The button ID embeds the UID so click handlers can find which darklet was
				// picked.
				comp.Button.ID = "GUI-Button-DarkletProfile-" + UID;	
			}
			else
			{
				comp.Button.gameObject.SetActive(false);
			}
		}
		
		return temp;
	}
	
	/// <summary>
	/// Line order here must match GetDarkletCurrStats and GetDarkletNextLevelStats, which are shown
	/// beside it. An All attribute expands to nine lines in each of them.
	/// </summary>
	public string GetDarkletAttrNames()
	{
		// The first line is the level label, which pairs with the "Level / MaxLevel" line of
		// GetDarkletCurrStats.
		string attr_string = SceneText.Localized.Gacha_LVL + "\n";
		for(int i = 0; i < Attributes.Count; i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get(i);
			switch (darkletAttr.GetElement())
			{
                case DarkletLocalData.Elements.Air:
					// The Air element is labelled with the Wind world element's name.
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Wind) + "\n";
					break;
                case DarkletLocalData.Elements.Dark:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Dark) + "\n";
					break;
                case DarkletLocalData.Elements.Earth:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Earth) + "\n";
					break;
                case DarkletLocalData.Elements.Fire:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Fire) + "\n";
					break;
                case DarkletLocalData.Elements.Ice:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Ice) + "\n";
					break;
                case DarkletLocalData.Elements.Lightning:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Lightning) + "\n";
					break;
                case DarkletLocalData.Elements.Magma:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Magma) + "\n";
					break;
                case DarkletLocalData.Elements.Mud:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Mud) + "\n";
					break;
                case DarkletLocalData.Elements.Water:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Water) + "\n";
					break;
                case DarkletLocalData.Elements.Sand:
				case DarkletLocalData.Elements.Steam:
				break;
				// All expands in this fixed order: Dark, Wind, Earth, Fire, Water, Lightning,
				// Magma, Mud, Ice.
				case DarkletLocalData.Elements.All:
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Dark) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Wind) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Earth) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Fire) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Water) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Lightning) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Magma) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Mud) + "\n";
					attr_string += SceneText.GetLocalizedElemName (WorldElements.Ice) + "\n";
				break;
				// An attribute without an element is labelled by its effect. A None attribute with
				// another effect adds no line.
				case DarkletLocalData.Elements.None:
					switch(darkletAttr.GetEffect())
					{
						case DarkletLocalData.Effects.heal:
							attr_string += SceneText.Localized.Attribute_Heal + "\n";
						break;
						case DarkletLocalData.Effects.shield:
							attr_string += SceneText.Localized.Attribute_Shield + "\n";
						break;
						case DarkletLocalData.Effects.breaker:
							attr_string += SceneText.Localized.Attribute_Breaker + "\n";
						break;
					}
				break;
			}
		}
		return attr_string;
	}
	
	public string GetDarkletCurrStats ()
	{
		// The header reads, for example, "3 / 20" for level 3 of 20.
		string attr_string = Level + " / " + MaxLevel + "\n";
		for (int i = 0; i < Attributes.Count; i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get (i);
            float attr_value = darkletAttr.CalculateAttrValue(Level);
			if(darkletAttr.GetElement() == DarkletLocalData.Elements.All)
			{
				// Nine identical lines, one per label that GetDarkletAttrNames writes for All.
				for(int j = 0; j < 9; j++)
				{
					// "0.00" gives two decimals, so 12.5 becomes "12.50", using the current
					// culture's decimal separator.
					attr_string += attr_value.ToString("0.00");
					// Breaker is shown with "%" here, as are percentage effects.
					if (darkletAttr.GetEffect () == DarkletLocalData.Effects.elementPercentage || darkletAttr.GetEffect() == DarkletLocalData.Effects.breaker)
					{
						attr_string += "%\n";
					}
					else
					{
						attr_string += "\n";
					}
				}
			}
			else
			{
				attr_string += attr_value.ToString("0.00");
				if (darkletAttr.GetEffect () == DarkletLocalData.Effects.elementPercentage || darkletAttr.GetEffect() == DarkletLocalData.Effects.breaker)
				{
					attr_string += "%\n";
				}
				else
				{
					attr_string += "\n";
				}
			}
		}
		return attr_string;
	}
	
	public string GetDarkletNextLevelStats ()
	{
		// The header is either the next level over the cap, such as "4 / 20", or the localized
		// max-level label.
		string attr_string = string.Empty;

		// At max level only the max-level header is produced, with no stat lines.
		if (Level + 1 <= MaxLevel)
		{
            string temp_string = attr_string;
            attr_string = temp_string + (Level + 1) + " / " + MaxLevel + "\n"; 
		}
        else
        {
            attr_string += SceneText.Localized.Gacha_MaxLevel + "\n";
        }

		for (int i = 0; i < Attributes.Count; i++)
		{
			// The same cap check is repeated for every attribute, so at max level the loop runs
			// without adding anything.
			if (Level + 1 <= MaxLevel)
			{
				DarkletAttribute darkletAttr = Attributes.Get(i);
				// Values are computed for the next level, so each line lines up with the current
				// value shown beside it.
				float attr_value = darkletAttr.CalculateAttrValue(Level + 1);
				if(darkletAttr.GetElement() == DarkletLocalData.Elements.All)
				{
					for(int j = 0; j < 9; j++)
					{
						attr_string += attr_value.ToString("0.00");
						if (darkletAttr.GetEffect() == DarkletLocalData.Effects.elementPercentage || darkletAttr.GetEffect() == DarkletLocalData.Effects.breaker)
						{
							attr_string += "%\n";
						}
						else
						{
							attr_string += "\n";
						}
					}
				}
				else
				{
					attr_string += attr_value.ToString("0.00");
					if (darkletAttr.GetEffect () == DarkletLocalData.Effects.elementPercentage || darkletAttr.GetEffect() == DarkletLocalData.Effects.breaker)
					{
						attr_string += "%\n";
					}
					else
					{
						attr_string += "\n";
					}
				}
			}
		}
		return attr_string;
	}
	
	public string[] GetDarkletProfileStats ()
	{
		// Both entries start null, and += on null gives just the appended text.
		string[] attr_array = new string[2];
		
		for (int i = 0; i < Attributes.Count; i++)
		{
			DarkletAttribute darkletAttr = Attributes.Get (i);
			// Attributes alternate between two columns: even indices go left, odd ones go right.
			attr_array [i % 2] += darkletAttr.GetAttrString (Level) + "\n";
		}
		// This strips the final newline of each column. The right column stays null when there is
		// only one attribute, hence the check.
		attr_array[0] = attr_array[0].Remove(attr_array[0].Length - 1);
		// Column 0 is trimmed without a check, so this needs at least one attribute.
		if (attr_array [1] != null)
			attr_array [1] = attr_array [1].Remove (attr_array [1].Length - 1);

		return attr_array;
	}
	
	public string GetLeaderSkillString ()
	{
		// Unknown LeaderSkill values, including 0, keep this text, and the format switch below
		// leaves it untouched.
		string skill_string = SceneText.Localized.Gacha_NoLeaderSkill;

		switch (LeaderSkill)
		{
		case 1:
			skill_string = SceneText.Localized.Gacha_LeaderSkillSingleElem;
			break;
		case 2:
			skill_string = SceneText.Localized.Gacha_LeaderSkillMultiElem;
			break;
		case 3:
			skill_string = SceneText.Localized.Gacha_LeaderSkillAllElem;
			break;
		case 4:
			skill_string = SceneText.Localized.Gacha_LeaderSkillBreaker;
			break;
		case 5:
			skill_string = SceneText.Localized.Gacha_LeaderSkillShieldAtStart;
			break;
		case 6:
			skill_string = SceneText.Localized.Gacha_LeaderSkillShieldOnBreak;
			break;
		case 7:
			skill_string = SceneText.Localized.Gacha_LeaderSkillDualElem;
			break;
		case 8:
			skill_string = SceneText.Localized.Gacha_LeaderSkillPandarklet;
			break;
		case 9:
			skill_string = SceneText.Localized.Gacha_LeaderSkillResurrection;
			break;
		case 10:
			skill_string = SceneText.Localized.Gacha_LeaderSkillHealDarklets;
			break;
		case 11:
			skill_string = SceneText.Localized.Gacha_LeaderSkillAddShieldsAll;
			break;
		case 12:
			skill_string = SceneText.Localized.Gacha_LeaderSkillShieldOnBreakAll;
			break;
		}
		
		// Dark, and any element not listed below, keeps the Dark label.
		string element_string = SceneText.Localized.Element_Dark;
		// This label fills the element placeholder for skills 1 and 2.
		switch(FirstElement)
		{
		case DarkletLocalData.Elements.Air:
			element_string = SceneText.Localized.Element_Air;
			break;
		case DarkletLocalData.Elements.Earth:
			element_string = SceneText.Localized.Element_Earth;
			break;
		case DarkletLocalData.Elements.Fire:
			element_string = SceneText.Localized.Element_Fire;
			break;
		case DarkletLocalData.Elements.Ice:
			element_string = SceneText.Localized.Element_Ice;
			break;
		case DarkletLocalData.Elements.Lightning:
			element_string = SceneText.Localized.Element_Lightning;
			break;
		case DarkletLocalData.Elements.Magma:
			element_string = SceneText.Localized.Element_Magma;
			break;
		case DarkletLocalData.Elements.Mud:
			element_string = SceneText.Localized.Element_Mud;
			break;
		case DarkletLocalData.Elements.Water:
			element_string = SceneText.Localized.Element_Water;
			break;
		}
		
		switch (LeaderSkill)
		{
		case 1:
			skill_string = string.Format(skill_string, SkillMagnitude.ToString(), element_string);
			break;
		case 2:
			// The five format arguments are: doubled magnitude, own element, magnitude, and two
			// neighbour elements.
			string [] element_strings = new string[5];
			// In the multi-element skill the first value is double the magnitude: a magnitude of
			// 10 shows 20 and 10.
			element_strings[0] = (SkillMagnitude * 2).ToString();
			element_strings[1] = element_string;
			element_strings[2] = SkillMagnitude.ToString();
			//{0}% damage for {1} darklets{{{2}%/elements {3} and {4}}}
			switch(FirstElement)
			{
			// The neighbours follow a ring, Air, Lightning, Fire, Magma, Earth, Mud, Water, Ice
			// and back to Air, and each element lists the one before it and the one after it.
			case DarkletLocalData.Elements.Air:
				element_strings[3] = SceneText.Localized.Element_Ice;
				element_strings[4] = SceneText.Localized.Element_Lightning;
				break;
			case DarkletLocalData.Elements.Lightning:
				element_strings[3] = SceneText.Localized.Element_Air;
				element_strings[4] = SceneText.Localized.Element_Fire;
				break;
			case DarkletLocalData.Elements.Fire:
				element_strings[3] = SceneText.Localized.Element_Lightning;
				element_strings[4] = SceneText.Localized.Element_Magma;
				break;
			case DarkletLocalData.Elements.Magma:
				element_strings[3] = SceneText.Localized.Element_Fire;
				element_strings[4] = SceneText.Localized.Element_Earth;
				break;
			case DarkletLocalData.Elements.Earth:
				element_strings[3] = SceneText.Localized.Element_Magma;
				element_strings[4] = SceneText.Localized.Element_Mud;
				break;
			case DarkletLocalData.Elements.Mud:
				element_strings[3] = SceneText.Localized.Element_Earth;
				element_strings[4] = SceneText.Localized.Element_Water;
				break;
			case DarkletLocalData.Elements.Water:
				element_strings[3] = SceneText.Localized.Element_Mud;
				element_strings[4] = SceneText.Localized.Element_Ice;
				break;
			case DarkletLocalData.Elements.Ice:
				element_strings[3] = SceneText.Localized.Element_Water;
				element_strings[4] = SceneText.Localized.Element_Air;
				break;
			}
			// The string array is passed as the format's argument list, one element per
			// placeholder. For a first element not listed above, entries 3 and 4 stay null and
			// format as empty text.
			skill_string = string.Format(skill_string, element_strings);
			break;
		case 3:
			// The rank is shown 1-based.
			skill_string = string.Format(skill_string, SkillMagnitude.ToString(), ((int)Rank + 1).ToString());
			break;
		case 7:
			// This uses the enum names rather than localized element text.
			skill_string = string.Format(skill_string, FirstElement.ToString(), SecondElement.ToString());
			break;
		case 4:
		case 5:
		case 6:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
			// These skills take only the magnitude as placeholder {0}.
			skill_string = string.Format(skill_string, SkillMagnitude.ToString());
			break;
		}
		return skill_string;
	}
	#endregion
}

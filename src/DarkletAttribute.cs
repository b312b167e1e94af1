/*
 * Models darklet stat bonuses that grow with level, plus a list of them built from parallel
 * comma-separated text fields. Each DarkletAttribute holds an effect id, an element, and either an
 * explicit per-level table or a base-plus-increment formula. Reads use the table when it has
 * entries and the formula otherwise. DarkletEffectsStack.Make splits the text fields and pairs
 * them by position, then hands each leveling group to AddAttr. AddAttr turns "Lerp" or any
 * unparseable group into an empty table, so the formula applies.
 */
using ProtoBuf;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
[ProtoContract(SkipConstructor = true)]
public class DarkletAttribute
{
	[ProtoMember(1)]
	public DarkletLocalData.Elements mEffectElement;
	[ProtoMember(2)]
	public int mEffectID;
	
	[ProtoMember(3)]
	public List<float> mLevelProgression;
	[ProtoMember(4)]
	public float mLinearIncrement;
	[ProtoMember(5)]
	public float mBase;
	
	/// <summary>
	/// Copies leveling into a new list; null or empty input leaves an empty list rather than null.
	/// With SkipConstructor set, deserialization bypasses this constructor, which is why the
	/// readers below still check for null.
	/// </summary>
	public DarkletAttribute ( int effect, DarkletLocalData.Elements effect_element, float[] leveling = null, float increment = 0, float base_attribute = 0)
	{
		mEffectID = effect;
		mEffectElement = effect_element;
		
		if(leveling != null && leveling.Length > 0)
		{
			mLevelProgression = new List<float>();
			foreach(float i in leveling)
			{
				mLevelProgression.Add(i);
			}
		}
		else
		{
			mLevelProgression = new List<float>();
		}
		
		mLinearIncrement = increment;
		mBase = base_attribute;
	}

	public DarkletLocalData.Effects GetEffect ()
	{
		return (DarkletLocalData.Effects)mEffectID;
	}
	public DarkletLocalData.Elements GetElement ()
	{
		return mEffectElement;
	}

	/// <summary>
	/// Level is 1-based. Formula case: base 5, increment 1.5, level 3 gives 5 + 2*1.5 = 8. Table
	/// case: {2,4,6} at level 2 gives 4, so level must lie between 1 and the table's count.
	/// </summary>
	public float CalculateAttrValue (int level)
	{
		return mLevelProgression == null || mLevelProgression.Count == 0 ? mBase + (level - 1) * mLinearIncrement : mLevelProgression[level - 1];
	}

	public string GetAttrString (int level)
	{
		string attr_string = string.Empty;
		// Builds the label prefix, normally a localized element name followed by two tabs. Air is
		// labelled with WorldElements.Wind, All uses the literal "ALL", and Sand and Steam get no
		// label.
		switch (mEffectElement) {
			case DarkletLocalData.Elements.Air:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Wind) + "\t\t";
				break;
			case DarkletLocalData.Elements.Dark:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Dark) + "\t\t";
				break;
			case DarkletLocalData.Elements.Earth:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Earth) + "\t\t";
				break;
			case DarkletLocalData.Elements.Fire:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Fire) + "\t\t";
				break;
			case DarkletLocalData.Elements.Ice:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Ice) + "\t\t";
				break;
			case DarkletLocalData.Elements.Lightning:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Lightning) + "\t\t";
				break;
			case DarkletLocalData.Elements.Magma:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Magma) + "\t\t";
				break;
			case DarkletLocalData.Elements.Mud:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Mud) + "\t\t";
				break;
			case DarkletLocalData.Elements.Water:
				attr_string += SceneText.GetLocalizedElemName (WorldElements.Water) + "\t\t";
				break;
			case DarkletLocalData.Elements.All:
				attr_string += "ALL\t\t";
				break;
			case DarkletLocalData.Elements.Sand:
			case DarkletLocalData.Elements.Steam:
				break;
			// Elementless attributes are labelled by effect instead. Breaker ends in a newline
			// rather than tabs, and other effects get no label.
			case DarkletLocalData.Elements.None:
				switch (this.GetEffect ())
				{
					case DarkletLocalData.Effects.heal:
						attr_string += SceneText.Localized.Attribute_Heal + "\t\t";
						break;
					case DarkletLocalData.Effects.shield:
						attr_string += SceneText.Localized.Attribute_Shield + "\t\t";
						break;
					case DarkletLocalData.Effects.breaker:
						attr_string += SceneText.Localized.Attribute_Breaker + "\n";
						break;
				}
				break;
		}

        // Same table-or-formula choice as CalculateAttrValue.
        float attr_value = mLevelProgression == null || mLevelProgression.Count == 0 ? mBase + (level - 1) * mLinearIncrement : mLevelProgression[level - 1];

		// For example, 8 becomes "+8.00", and elementPercentage effects get a trailing "%".
		attr_string += "+" + attr_value.ToString ("0.00");
		if (this.GetEffect () == DarkletLocalData.Effects.elementPercentage)
		{
			attr_string += "%";
		}
		return attr_string;
	}




	}

[Serializable]
[ProtoContract]
public class DarkletEffectsStack
{
	[ProtoMember(1)]
	public List<DarkletAttribute> mAttributeStack;
	public int Count
	{
		get
		{
			return mAttributeStack.Count;
		}
	}
	
	public void AddAttr(int effect, DarkletLocalData.Elements effect_element,string leveling, float increment, float base_attribute)
	{
		float[] leveling_array = null;
		// A group containing "Lerp" keeps leveling_array null, which selects the formula.
		// Otherwise "{1,2.5,4}" yields [1, 2.5, 4]. One bad entry such as "1,x" discards the whole
		// array, and an empty string also ends as null because its single "" entry fails to parse.
		if(!leveling.Contains("Lerp"))
		{
			string[] temp_leveling = leveling.Trim(new char[]{'{','}'}).Split(',');

			leveling_array = new float[temp_leveling.Length];
			for(int i = 0; i < temp_leveling.Length; i++)
			{
				float a;
				if(float.TryParse(temp_leveling[i], out a))
				{
					leveling_array[i] = a;
				}
				else
				{
					leveling_array = null;
					break;
				}
			}
		}
		AddAttr(new DarkletAttribute(effect, effect_element, leveling_array, increment, base_attribute));
	}
	/// <summary>
	/// Appends with no duplicate check. mAttributeStack must already exist, which Make ensures.
	/// </summary>
	public void AddAttr(DarkletAttribute reference)
	{
		mAttributeStack.Add(reference);
	}
	public string[] GetAllAttr()
	{
		string [] stat_array = new string[mAttributeStack.Count];

		for (int i = 0; i < stat_array.Length; i++)
		{
			// Produces lines such as "Effect ID : 3 Element : Fire Leveling : {1,2}" or
			// "...{Lerp(base:5)(increment:1.5)}". TrimEnd drops the comma left after the last
			// table value.
			stat_array[i] = 
				"Effect ID : " + 
					mAttributeStack[i].mEffectID +
					" Element : " + 
					mAttributeStack[i].mEffectElement + 
					" Leveling : {";
			
			if (mAttributeStack[i].mLevelProgression == null || mAttributeStack[i].mLevelProgression.Count == 0)
			{
				stat_array[i] += "Lerp";
				stat_array[i]+="(base:" + mAttributeStack[i].mBase+")";
				stat_array[i]+="(increment:" + mAttributeStack[i].mLinearIncrement + ")";
			}
			else
			{
				foreach (float attr in mAttributeStack[i].mLevelProgression)
				{
					stat_array[i] += attr + ",";
				}
			}
			stat_array[i] = stat_array[i].TrimEnd(new char[]{','});
			stat_array[i] += "}";
		}
		return stat_array;
	}
	public DarkletAttribute Get(int index)
	{
		return mAttributeStack[index];
	}

	/// <summary>
	/// Compares the stored int ids and stops at the first match.
	/// </summary>
	public bool HasAttribute(DarkletLocalData.Effects effect)
	{
		bool flag = false;
		foreach(DarkletAttribute attr in mAttributeStack)
		{
			if(attr.mEffectID == (int)effect)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}
	
	/// <summary>
	/// Empty input, whose first entry is "", yields a null array. Unparseable entries become -1 so
	/// positions stay aligned with the other fields.
	/// </summary>
	public static void SplitArrayToInts(string str, out int[] array)
	{
		string[] temp_array = str.Split(',');
		array = new int[temp_array.Length];
		if(temp_array.Length == 0 || temp_array[0] == string.Empty)
		{
			array = null;
			return;
		}
		int i = 0;
		foreach(string line in temp_array)
		{
			int a;
			if(int.TryParse(line, out a))
			{
				array[i++] = a;
			}
			else
			{
				array[i++] = -1;
			}
		}
	}
	public static DarkletEffectsStack Make(string elements, string effects, string leveling, string increment, string base_stat)
	{
		string[] temp_elem = elements.Split(',');
		
		int[] temp_effect;
		SplitArrayToInts(effects, out temp_effect);
		
		List<string> temp_lev = new List<string>();
		int start = 0;
		int end = 0;
		int i = 0;
		// Collects the text between each "{" and the following "}". For example, "{1,2}{Lerp}"
		// gives ["1,2", "Lerp"]. The loop stops once no further "{" is found.
		while(i < leveling.Length)
		{
			
			start = leveling.IndexOf("{",i) + 1;
			if(start == 0)
			{
				break;
			}
			end = leveling.IndexOf("}",start);
			
			temp_lev.Add(leveling.Substring(start, end - start));
			
			i = end + 1;
		}
		
		// Elements, effects and leveling groups must have equal counts, or no stack is returned.
		// Increments and bases may be shorter, and their missing entries default to 0.
		if(temp_effect == null || temp_elem.Length != temp_effect.Length || temp_elem.Length != temp_lev.Count)
		{
			return null;
		}
		
		string[] temp_increment = increment.Split(',');
		string[] temp_base = base_stat.Split(',');
		DarkletEffectsStack stack = new DarkletEffectsStack ();
		stack.mAttributeStack = new List<DarkletAttribute>();
		for(int j = 0; j < temp_elem.Length; j++)
		{
			// A parse failure in an increment, a base or an element name skips only that entry.
			// The returned stack can therefore hold fewer attributes than there are elements.
			try
			{
				float temp_incr = 0;
				if(j < temp_increment.Length)
				{
					temp_incr = float.Parse (temp_increment[j]);
				}
				
				float temp_base_stat = 0;
				if(j < temp_base.Length)
				{
					temp_base_stat = float.Parse (temp_base[j]);
				}
				
				stack.AddAttr (temp_effect[j], 
				               (DarkletLocalData.Elements) Enum.Parse(typeof(DarkletLocalData.Elements), temp_elem[j]),
				               temp_lev[j],
				               temp_incr,
				               temp_base_stat);
			}
			catch
			{
				
			}
		}
		return stack;
	}

	}

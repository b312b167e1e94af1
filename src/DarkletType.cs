using System;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// One darklet type of the game's data (Resources/Data/darkletdata), shared by every darklet of
/// that type: its rank, elements, level cap, attributes, leader skill, evolution and the resource
/// and string IDs of its name, description and sprites.
/// </summary>
[Serializable]
[ProtoContract]
public class DarkletType
{
	[ProtoMember(1)]
	public int TypeID;
	[ProtoMember(2)]
	public int NameID;
	[ProtoMember(3)]
	public DarkletLocalData.Ranks Rank;
	[ProtoMember(4)]
	public DarkletLocalData.Elements FirstElement;
	[ProtoMember(5)]
	public DarkletLocalData.Elements SecondElement;
	[ProtoMember(6)]
	public int MaxLevel;
	/// <summary>
	/// The type this one evolves into; 0 for a final form.
	/// </summary>
	[ProtoMember(7)]
	public int EvTgtID;
	/// <summary>
	/// The types of the darklets that an evolution consumes.
	/// </summary>
	[ProtoMember(8)]
	public int[] EvReqIDs = new int[0];
	/// <summary>
	/// Resource IDs of the sprites, looked up through ResourcesManager.GetResourcePath.
	/// </summary>
	[ProtoMember(9)]
	public int[] SpriteNames = new int[0];
	[ProtoMember(10)]
	public DarkletEffectsStack Attributes;
	[ProtoMember(11)]
	public int LeaderSkill;
	[ProtoMember(12)]
	public int SkillMagnitude;
	/// <summary>
	/// String ID of the description.
	/// </summary>
	[ProtoMember(13)]
	public int Descriptions;
}

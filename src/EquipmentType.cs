using System;
using ProtoBuf;

/// <summary>
/// One level of one core part (Resources/Data/equipmentdata). IDs go in blocks of five per part,
/// one per level from 0 to EquipmentSettings.EquipMaxLevel, in the part order of
/// EquipmentManager.Equipments: 1-5 break charge, 6-10 break limit, and so on up to 60.
/// </summary>
[Serializable]
[ProtoContract]
public class EquipmentType
{
    [ProtoMember(1)]
    public int TypeID;
    [ProtoMember(2)]
    public int NameID;
    /// <summary>
    /// String IDs of the description lines.
    /// </summary>
    [ProtoMember(3)]
    public int[] Descriptions = new int[0];
    /// <summary>
    /// Resource IDs of the sprites, looked up through ResourcesManager.GetResourcePath.
    /// </summary>
    [ProtoMember(4)]
    public int[] SpriteNames = new int[0];
    /// <summary>
    /// Part tokens that leaving this level takes.
    /// </summary>
    [ProtoMember(5)]
    public int Tokens;
    /// <summary>
    /// What leaving this level costs: gold, the four element orbs, then premium currency.
    /// </summary>
    [ProtoMember(6, OverwriteList = true)]
    public int[] Cost = new int[6];
}

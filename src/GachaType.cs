using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A kind of gacha (Resources/Data/gachatypesdata): the groups it draws from, each with the
/// weight of its chance at the same index.
/// </summary>
[Serializable]
[ProtoContract]
public class GachaType
{
    [ProtoMember(1)]
    public List<int> mGroupList = new List<int>();

    [ProtoMember(2)]
    public List<float> mGroupListsProbability = new List<float>();
}

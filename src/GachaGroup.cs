using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A pool of darklet type IDs that a gacha draw picks one from at random
/// (Resources/Data/gachagrpsdata).
/// </summary>
[Serializable]
[ProtoContract]
public class GachaGroup
{
    [ProtoMember(1)]
    public List<int> mList = new List<int>();
}

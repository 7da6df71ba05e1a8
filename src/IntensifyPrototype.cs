/*
 * Loads one enhancement step, with its level, item cost and money cost. It also builds a static
 * index from quality and enhancement level to the step's prototype ID, which GetIntensifyPrototype
 * uses to fetch a step directly. The index fills as each prototype loads, so lookups only see
 * steps that have already been loaded.
 */
using System;
using System.Xml;
using System.Collections.Generic;

public class IntensifyPrototype : BasePrototype
{
    public IntensifyPrototype()
    {
    }

    /// <summary>
    /// 强化
    /// </summary>
    public Int32 Intensify { get; private set; }
    /// <summary>
    /// 强化需要的道具
    /// </summary>
    public Dictionary<Int32, Int32> DictNeedProp { get; private set; }
    /// <summary>
    /// 强化需要的金币
    /// </summary>
    public Int32 NeedMoney { get; private set; }

    protected override void OnLoadData(System.Xml.XmlNode data)
    {
        if (data.Attributes["intensify"] != null)
        {
            this.Intensify = Int32.Parse(data.Attributes["intensify"].Value);
        }

        if (data.Attributes["itemReq"] != null)
        {
            // Left null when itemReq is absent, so readers must check it before use.
            this.DictNeedProp = new Dictionary<Int32, Int32>();
            Dictionary<string, string> consume = GetPrototypeDictionary(data, "itemReq");
            foreach (var item in consume)
            {
                DictNeedProp.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }

        if (data.Attributes["moneyReq"] != null)
        {
            this.NeedMoney = Int32.Parse(data.Attributes["moneyReq"].Value);
        }

        // Uses Quality and PrototypeId as they stand before base.OnLoadData runs. The first
        // prototype for a given quality and level pair wins, and later duplicates are ignored.
        Dictionary<int, int> dic = null;
        if (!dictIntensify.ContainsKey(Quality))
        {
            dic = new Dictionary<int, int>();
            dic.Add(Intensify, PrototypeId);
            dictIntensify.Add(Quality, dic);
        }
        else if (!dictIntensify[Quality].ContainsKey(Intensify))
        {
            dictIntensify[Quality].Add(Intensify, PrototypeId);
        }

        base.OnLoadData(data);
    }

    static Dictionary<int, Dictionary<int, int>> dictIntensify = new Dictionary<int, Dictionary<int, int>>();
    static public IntensifyPrototype GetIntensifyPrototype(int quality, int refiningLevel)
    {
        // Returns null when either the quality or the level is not indexed. Example: quality 3 and
        // level 5 read dictIntensify[3][5].
        if (dictIntensify.ContainsKey(quality))
        {
            Dictionary<int, int> temp = dictIntensify[quality];
            if (temp.ContainsKey(refiningLevel))
            {
                return PrototypeManager.Instance.GetPrototype<IntensifyPrototype>(temp[refiningLevel]);
            }
        }
        return null;
    }
}

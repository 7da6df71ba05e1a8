/*
 * PetSkillBase is a shared base for pet skill rows that only forwards the node to BasePrototype.
 * PetSkillPrototype adds two int-to-int maps: base values from "property" and intensify values
 * from "intensify". Both maps are created on every load.
 */
using System.Collections.Generic;
using System.Xml;

public class PetSkillBase : BasePrototype
{
    public PetSkillBase()
    {

    }

    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        base.OnLoadData(data);
    }
}

public class PetSkillPrototype : PetSkillBase
{
    public PetSkillPrototype()
    {

    }

    /// <summary>
    /// 基础值
    /// </summary>
    public Dictionary<int, int> dictPrototype;

    /// <summary>
    /// 强化值
    /// </summary>
    public Dictionary<int, int> dictIntensify;
    /**
	 * Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        // Both maps are created before they are filled, so after a load they are empty rather than
        // null. Numbers that do not parse, and repeated keys, throw.
        dictPrototype = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "property");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dictPrototype.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        dictIntensify = new Dictionary<int, int>();
        Dictionary<string, string> dic2 = GetPrototypeDictionary(data, "intensify");
        foreach (KeyValuePair<string, string> item in dic2)
        {
            dictIntensify.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        // The base call runs after both maps are built.
        base.OnLoadData(data);
    }
}

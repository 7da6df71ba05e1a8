/*
 * Maps each equipment upgrade level to its cost for each quality. Every loaded prototype registers
 * itself in a static table keyed by Level, and a later one with the same level replaces the
 * earlier one. GetEquipUpCost looks the cost up in that table.
 */
using System.Collections.Generic;
using System.Xml;

public class EquipLevelUpPrototype : BasePrototype
{
    public int Level
    {
        get;
        private set;
    }

    public Dictionary<int, int> dicConsumption;

    private static Dictionary<int, EquipLevelUpPrototype> dictCostPrototype = new Dictionary<int, EquipLevelUpPrototype>();

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        dicConsumption = new Dictionary<int, int>();
        var cost = GetPrototypeDictionary(data, "cost");
        foreach (KeyValuePair<string, string> item in cost)
        {
            dicConsumption.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        if (dictCostPrototype.ContainsKey(Level))
        {
            dictCostPrototype[Level] = this;
        }
        else
        {
            dictCostPrototype.Add(Level, this);
        }
        base.OnLoadData(data);
    }

    /// <summary>
    /// Returns 0 when the level isn't registered or has no entry for the quality. For example, a
    /// level 5 prototype with cost {3:200} gives GetEquipUpCost(3, 5) = 200 and GetEquipUpCost(4,
    /// 5) = 0.
    /// </summary>
    public static int GetEquipUpCost(int quality, int level)
    {
        int cost = 0;
        if (dictCostPrototype.ContainsKey(level))
        {
            EquipLevelUpPrototype proto = dictCostPrototype[level];
            if (proto.dicConsumption.ContainsKey(quality))
            {
                cost = proto.dicConsumption[quality];
            }
        }
        return cost;
    }
}

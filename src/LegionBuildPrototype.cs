/*
 * Loads one building level from XML: building type, level, upgrade cap, the ID of the next
 * building and the resources it requires. Missing scalars stay at 0, and the base loader runs
 * last.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class LegionBuildPrototype : BasePrototype
{
    public LegionBuildPrototype()
    {

    }

    /// <summary>
    /// 建筑类型 1 ...
    /// </summary>
    public Int32 Type { get; private set; }
    /// <summary>
    /// 建筑等级 1 ...
    /// </summary>
    public Int32 BuildLevel { get; private set; }

    /// <summary>
    /// 可升级等级 -1 无等级限制
    /// </summary>
    public Int32 UpgradeLimit { get; private set; }
    /// <summary>
    /// 升级后的建筑ID
    /// </summary>
    public Int32 NextID { get; private set; }
    /// <summary>
    /// 建造、升级所需资源
    /// </summary>
    public Dictionary<int, int> dicUpgradeRequire;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["type"] != null)
        {
            this.Type = Int32.Parse(data.Attributes["type"].Value);
        }

        if (data.Attributes["buildLevel"] != null)
        {
            this.BuildLevel = Int32.Parse(data.Attributes["buildLevel"].Value);
        }

        if (data.Attributes["upgradeLimit"] != null)
        {
            this.UpgradeLimit = Int32.Parse(data.Attributes["upgradeLimit"].Value);
        }

        // Created on every load before it is filled, so it is never null once OnLoadData has
        // completed; a repeated key makes Dictionary.Add throw.
        this.dicUpgradeRequire = new Dictionary<Int32, Int32>();
        Dictionary<string, string> upgradeRequire = GetPrototypeDictionary(data, "upgradeRequire");
        foreach (var item in upgradeRequire)
        {
            dicUpgradeRequire.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["nextID"] != null)
        {
            this.NextID = Int32.Parse(data.Attributes["nextID"].Value);
        }


        //调用父类的实现
        base.OnLoadData(data);
    }

}

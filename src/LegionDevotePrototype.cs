/*
 * Parses the devoteRequire and devoteReward attributes of one title entry into int-to-int tables,
 * then defers to the base loader.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 军团贡献称号原型
/// </summary>
public class LegionDevotePrototype : BasePrototype
{
    public Dictionary<int, int> dicDevoteRequire;

    public Dictionary<int, int> dicDevoteReward;

    /// <summary>
    /// 告诉这个基类如何加载 配置数据
    /// </summary>
    /// <param name="data"></param>
    protected override void OnLoadData(XmlNode data)
    {

        // Both tables are recreated on each load and filled using int.Parse on each key and value,
        // so non-numeric text throws.
        this.dicDevoteRequire = new  Dictionary<int,int>();
        Dictionary<string, string> upgradeRequire = GetPrototypeDictionary(data, "devoteRequire");
        foreach (var item in upgradeRequire)
        {
            dicDevoteRequire.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        this.dicDevoteReward = new Dictionary<int, int>();
        Dictionary<string, string> itemValue = GetPrototypeDictionary(data, "devoteReward");
        foreach (var item in itemValue)
        {
            dicDevoteReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        //调用父类的实现
        base.OnLoadData(data);
    }
}

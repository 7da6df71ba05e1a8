/*
 * Reads one row of dungeon settings from an XML node into typed properties, then hands the node to
 * the base loader. Scalar attributes are copied only when present, so absent ones keep their
 * defaults: null strings, zero numbers and a null EnemyID. The pay-item, open-date and drop
 * collections are rebuilt as fresh containers on each load. Every numeric text goes through
 * int.Parse, so a non-integer value throws and stops the load.
 */
using System.Collections.Generic;
using System.Xml;


public class ActiveDungeonPrototype : BasePrototype
{
    public string IconName { get; private set; }
    public string BackgroundName { get; private set; }
    public int PayNum { get; private set; }
    public int PayGold { get; private set; }
    /// <summary>
    /// Item id to count, filled from the payItem entries; because it uses Dictionary.Add, a
    /// repeated key throws.
    /// </summary>
    public Dictionary<int, int> dicPayItem;
    public int FreeNum { get; private set; }
    public string OpenTime { get; private set; }
	public string EndTime { get; private set; }
    /// <summary>
    /// Parsed from the openDate entries, one int per entry.
    /// </summary>
    public List<int> OpenData;
	/// <summary>
	/// Id to count from dropList; a duplicate id throws on Add.
	/// </summary>
	public Dictionary<int, int> dicDropList;
    public List<string> EnemyID { get; private set; }
    public int MaxStage { get; private set; }
    public int Prefab { get; private set; }
    public int SoundID { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["iconName"] != null)
        {
            IconName = data.Attributes["iconName"].Value;
        }
        if (data.Attributes["backgroundName"] != null)
        {
            BackgroundName = data.Attributes["backgroundName"].Value;
        }
        if (data.Attributes["payNum"] != null)
        {
            PayNum = int.Parse(data.Attributes["payNum"].Value);
        }
        if (data.Attributes["payGold"] != null)
        {
            PayGold = int.Parse(data.Attributes["payGold"].Value);
        }
        if (data.Attributes["freeNum"] != null)
        {
            FreeNum = int.Parse(data.Attributes["freeNum"].Value);
        }

        // Replaced before filling, so a reload does not keep entries from an earlier row.
        dicPayItem = new Dictionary<int, int>();
        Dictionary<string, string> tempDic = GetPrototypeDictionary(data, "payItem");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            dicPayItem.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        if (data.Attributes["openTime"] != null)
        {
            OpenTime = data.Attributes["openTime"].Value;
        }
		if (data.Attributes["endTime"] != null)
        {
            EndTime = data.Attributes["endTime"].Value;
        }

        OpenData = new List<int>();
        List<string> tempList = GetPrototypeList(data, "openDate");
        foreach (string temp in tempList)
        {
            OpenData.Add(int.Parse(temp));
        }

		dicDropList = new Dictionary<int, int>();
        tempDic = GetPrototypeDictionary(data, "dropList");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            dicDropList.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        if (data.Attributes["enemyID"] != null)
        {
            // Kept as strings: each ';'-separated piece of enemyID, unparsed.
            EnemyID = Utilities.SplitString(data.Attributes["enemyID"].Value, ';');
        }

        if (data.Attributes["maxStage"] != null)
        {
            MaxStage = int.Parse(data.Attributes["maxStage"].Value);
        }
        if (data.Attributes["prefab"] != null)
        {
            Prefab = int.Parse(data.Attributes["prefab"].Value);
        }

        if (data.Attributes["soundID"] != null)
        {
            SoundID = int.Parse(data.Attributes["soundID"].Value);
        }

        // The base loader runs last, after every field here is set.
        base.OnLoadData(data);
    }
}

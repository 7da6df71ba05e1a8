/*
 * Loads one elite dungeon row: icon and background names, soul and coin rewards, a drop table, a
 * list of drop ids to show, OpenAct, MaxStage, enemy ids, NextOpenId, prefab, sound and back id.
 * The drop table and show list are recreated on every load. The other values are copied only when
 * their attribute exists and keep their defaults otherwise. The base loader runs last.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// description：挑战精英副本原型
/// </summary>
public class DungeonElitePrototype : BasePrototype
{
    public string IconName { get; private set; }
    public string BackgroundName { get; private set; }
    public int SoulReward { get; private set; }
    public int CoinReward { get; private set; }
    /// <summary>
    /// Drop item id to count from dropList; a repeated id throws on Add.
    /// </summary>
    public Dictionary<int, int> dicDropList;
    /// <summary>
    /// Built from the showDrop entries, one int per entry, and kept separate from dicDropList.
    /// </summary>
    public List<int> ShowDropList;
    public int OpenAct { get; private set; }
    public int MaxStage { get; private set; }
    /// <summary>
    /// The ';'-separated pieces of enemyID as strings; null when the attribute is absent.
    /// </summary>
    public List<string> EnemyID { get; private set; }
    public int NextOpenId { get; private set; }
    public int Prefab { get; private set; }
    public int SoundID { get; private set; }
    public int BackID { get; private set; }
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
        if (data.Attributes["soulReward"] != null)
        {
            SoulReward = int.Parse(data.Attributes["soulReward"].Value);
        }
        if (data.Attributes["coinReward"] != null)
        {
            CoinReward = int.Parse(data.Attributes["coinReward"].Value);
        }

        dicDropList = new Dictionary<int, int>();
        Dictionary<string, string> tempDic = GetPrototypeDictionary(data, "dropList");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            dicDropList.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        ShowDropList = new List<int>();
        List<string> tempList = GetPrototypeList(data, "showDrop");
        foreach (string temp in tempList)
        {
            ShowDropList.Add(int.Parse(temp));
        }



        // Scalar reads resume here after the two collections; each reads only its own attribute,
        // so their order among themselves does not change the result.
        if (data.Attributes["openAct"] != null)
        {
            OpenAct = int.Parse(data.Attributes["openAct"].Value);
        }
        if (data.Attributes["maxStage"] != null)
        {
            MaxStage = int.Parse(data.Attributes["maxStage"].Value);
        }

        if (data.Attributes["enemyID"] != null)
        {
            EnemyID = Utilities.SplitString(data.Attributes["enemyID"].Value, ';');
        }

        if (data.Attributes["nextOpenID"] != null)
        {
            NextOpenId = int.Parse(data.Attributes["nextOpenID"].Value);
        }

        if (data.Attributes["prefab"] != null)
        {
            Prefab = int.Parse(data.Attributes["prefab"].Value);
        }

        if (data.Attributes["soundID"] != null)
        {
            SoundID = int.Parse(data.Attributes["soundID"].Value);
        }
        if (data.Attributes["backID"] != null)
        {
            BackID = int.Parse(data.Attributes["backID"].Value);
        }

        base.OnLoadData(data);
    }
}

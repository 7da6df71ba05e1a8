/*
 * Holds plain data records for treasures built from server JSON dictionaries: treasure debris
 * items, plunder targets and draw results. Each record has a static factory that parses its fields
 * from string values, which throws when a key is missing or a value does not parse.
 * TreasureDebrisItemData also looks up its compose prototype to find which treasure the debris
 * belongs to, and TreasureDebrisInfo groups those debris records under one treasure id.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EnumTreasureInfoType
{
    treasureSelf = 0,
    treasureTarget,
}

public class TreasureDebrisItemData
{
    public int TemplateId { get; private set; }
	public int DebrisNum { get; private set; }

    public int TreasureTemplateId { get; private set; }
    public TalismanComposePrototype DebrisPro { get; private set; }

    public TreasureDebrisItemData(int templateId,int num)
    {
        TemplateId = templateId;
        DebrisNum = num;

        // The debris prototype must exist, since its TalismanID is read at once to set
        // TreasureTemplateId.
        DebrisPro = PrototypeManager.Instance.GetPrototype<TalismanComposePrototype>(TemplateId);
        TreasureTemplateId = DebrisPro.TalismanID;
    }

    /// <summary>
    /// 设置碎片数量
    /// </summary>
    /// <param name="num"></param>
    public void SetDebrisNum(int num)
    {
         // Only the count changes; the template and its prototype stay as set at construction.
         DebrisNum = num;
    }

    /// <summary>
    /// 获取单个碎片数据
    /// </summary>
    /// <param name="dicData"></param>
    /// <returns></returns>
	public static TreasureDebrisItemData GetDebrisItemData(Dictionary<string, object> dicData)
	{
		// "shardID" is the debris template id and "num" its count; both must parse as int.
		int templateId = int.Parse(dicData["shardID"].ToString());
		int num = int.Parse(dicData["num"].ToString());
        TreasureDebrisItemData item = new TreasureDebrisItemData(templateId,num);
		return item;
	}

}

public class PlunderInfo
{
    public string PlunderID { get; private set; }
    public string Name { get; private set; }
    public int Level { get; private set; }
    public int Probability { get; private set; }
    public List<int> HeroList { get; private set; }

    public PlunderInfo(string plunderID,string name,int level,int probability,List<int> heroList)
    {
        PlunderID = plunderID;
        Name = name;
        Level = level;
        Probability = probability;
        HeroList = heroList;
    }

    public static PlunderInfo GetPlunderInfoData(Dictionary<string, object> jsonData)
    {
        string name = jsonData["name"].ToString();
        int level = int.Parse(jsonData["level"].ToString());
        int probability = int.Parse(jsonData["probability"].ToString());
        List<int> heroList = new List<int>();
        // "heroList" is optional and an absent key leaves an empty list, while name, level,
        // probability and plunderID are required.
        if (jsonData.ContainsKey("heroList"))
        {
            List<object> list = jsonData["heroList"] as List<object>;
            for (int i = 0; i < list.Count; i++)
            {
                heroList.Add(int.Parse(list[i].ToString()));
            }
        }
        string id = jsonData["plunderID"].ToString();
        PlunderInfo info = new PlunderInfo(id, name, level, probability, heroList);
        return info;
    }
}

/// <summary>
/// 抽奖内容信息
/// </summary>
public class DrawInfoItemData
{
    public int ItemId { get; private set; }
    public int ItemNum { get; private set; }
    public bool IsDraw { get; private set; }
    public DrawInfoItemData(int id,int num,bool draw)
    {
        ItemId = id;
        ItemNum = num;
        IsDraw = draw;
    }

    public static DrawInfoItemData GetDrawItemData(Dictionary<string, object> jsonData)
    {
        int id = int.Parse(jsonData["pid"].ToString());
        int num = int.Parse(jsonData["num"].ToString());
        // bool.Parse accepts only "True" or "False" in any case, so other values of "draw" throw
        // FormatException.
        bool draw = bool.Parse(jsonData["draw"].ToString());
        DrawInfoItemData data = new DrawInfoItemData(id, num, draw);
        return data;
    }
}

/// <summary>
/// 法宝碎片信息
/// </summary>
public class TreasureDebrisInfo
{
    public int treasureTemplateId;
    public Dictionary<int, TreasureDebrisItemData> dictTreasureDebris;

    public TreasureDebrisInfo(int templateId)
    {
        treasureTemplateId = templateId;
        dictTreasureDebris = new Dictionary<int, TreasureDebrisItemData>();
    }

    /// <summary>
    /// Replaces the treasure id and swaps in the given dictionary as it is, without copying its
    /// entries.
    /// </summary>
    public void SetDebrisInfo(int treasureId, Dictionary<int, TreasureDebrisItemData> dictDebrisInfo)
    {
        treasureTemplateId = treasureId;
        dictTreasureDebris = dictDebrisInfo;
    }
}

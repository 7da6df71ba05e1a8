/*
 * Loads one tower stage from XML: prefab names, enemy IDs, a win condition, rewards, the next
 * stage ID, a sound ID and a UI scale. The list and object fields are created at construction, so
 * they are empty rather than null when their attributes are missing. Loading appends to those
 * lists and fills those objects rather than replacing them. The UI scale can only be read through
 * UIScal and defaults to Vector3.one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class TowerPrototype : BasePrototype
{
    /// <summary>
    /// 场景预制体
    /// </summary>
    public string ScenePrefab { get; private set;}
    /// <summary>
    /// 角色预制体
    /// </summary>
    public string CharactorPrefab { get; private set; }
    /// <summary>
    /// 通关奖励魔魂
    /// </summary>
    public int SoulReward { get; private set; }
    /// <summary>
    /// 通关奖励金币
    /// </summary>
    public int CoinReward { get; private set; }
    /// <summary>
    /// 固定掉落物品
    /// </summary>
    public List<GoodsBean> specialRewards = new List<GoodsBean>();
    /// <summary>
    /// 下一关
    /// </summary>
    public int NextID { get; private set; }

    public List<int> enemyIDs = new List<int>();

    /// <summary>
    /// Its fields are filled in place from stageTarget, and they keep their default values when the
    /// attribute is missing.
    /// </summary>
    public TowerSuccessCondition stageTarget = new TowerSuccessCondition();

    public int SoundID { get; private set; }
    /// <summary>
    /// UI比例
    /// </summary>
    Vector3 UImoduleScal = Vector3.one;



    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["prefab"] != null)
        {
            this.ScenePrefab = data.Attributes["prefab"].Value;
        }
        if (data.Attributes["charactorPrefab"] != null)
        {
            this.CharactorPrefab = data.Attributes["charactorPrefab"].Value;
        }
        if (data.Attributes["enemyID"] != null)
        {
            // Utilities.SplitString splits the comma-separated enemy IDs, and each one must parse
            // as an integer.
            List<string> enemyArr = Utilities.SplitString(data.Attributes["enemyID"].Value, ',');
            for (int i = 0; i < enemyArr.Count; i++)
            {
                enemyIDs.Add(int.Parse(enemyArr[i]));
            }
        }
        if (data.Attributes["stageTarget"] != null)
        {
            string target = data.Attributes["stageTarget"].Value;
            // stageTarget has the form "ID=condition": "3=10" sets ID 3 and condition 10.
            string[] arry=target.Split('=');
            stageTarget.ID = int.Parse(arry[0]);
            stageTarget.condition = int.Parse(arry[1]);
        }
        if (data.Attributes["soulReward"] != null)
        {
            this.SoulReward = int.Parse(data.Attributes["soulReward"].Value);
        }
        if (data.Attributes["coinReward"] != null)
        {
            this.CoinReward = int.Parse(data.Attributes["coinReward"].Value);
        }
        // specialReward pairs become GoodsBean objects, with the key as the first constructor
        // argument and the value as the second.
        Dictionary<string, string> temp = GetPrototypeDictionary(data, "specialReward");
        foreach(KeyValuePair<string ,string >pair in temp)
        {
            GoodsBean bean = new GoodsBean(int.Parse(pair.Key), int.Parse(pair.Value));
            specialRewards.Add(bean);
        }




        if (data.Attributes["nextID"] != null)
        {
            this.NextID = int.Parse(data.Attributes["nextID"].Value);
        }
        if (data.Attributes["soundID"] != null)
        {
            this.SoundID = int.Parse(data.Attributes["soundID"].Value);
        }

        if (data.Attributes["scale"] != null)
        {
            List<string> temp1 =GetPrototypeList(data,"scale");
            // At least three entries are needed. With fewer, the scale stays at one on every axis,
            // and any entries beyond the third are ignored.
            if (temp1.Count > 2)
            {
                UImoduleScal.x = float.Parse(temp1[0]);
                UImoduleScal.y = float.Parse(temp1[1]);
                UImoduleScal.z = float.Parse(temp1[2]);
            }
        }
        base.OnLoadData(data);
    }
    /// <summary>
    /// Read-only access. Vector3 is a struct, so callers get a copy and cannot change the stored
    /// scale.
    /// </summary>
    public Vector3 UIScal
    {
        get
        {
            return UImoduleScal;
        }
    }
}

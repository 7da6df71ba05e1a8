/*
 * Reads a pet special-skill row: the reward items from "rewardItem" and the reward time as a long.
 * dictReward stays null when "rewardItem" is absent.
 */
using System.Collections.Generic;
using System.Xml;

public class PetSpecialSkillPrototype : PetSkillBase
{
    public PetSpecialSkillPrototype()
    {
        
    }

    /// <summary>
    /// 靠近多少级玩家可以领取
    /// </summary>
    public string Level { get; private set; }

    /// <summary>
    /// 领到技能的时间
    /// </summary>
    public long RewareTime { get; private set; }

    /// <summary>
    /// 奖励的物品
    /// </summary>
    public Dictionary<int, int> dictReward; 
    /**
	 * Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["rewardItem"] != null)
        {
            dictReward = new Dictionary<int, int>();
            Dictionary<string, string> dic = GetPrototypeDictionary(data, "rewardItem");
            foreach (KeyValuePair<string, string> item in dic)
            {
                dictReward.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }

        if (data.Attributes["rewardTime"] != null)
        {
            // The value is parsed as a long, so it may exceed the int range. It stays 0 when the
            // attribute is absent.
            RewareTime = long.Parse(data.Attributes["rewardTime"].Value);
        }

        base.OnLoadData(data);
    }
}

/*
 * Loads one act: display names, included dungeon ids, OpenLevel, StoryID, MaxStar, next and back
 * ids, a sound id, and a reward string parsed into two maps. The reward string is cut into ';'
 * entries, and each entry is split at '|' into a type and a payload of '='-joined pairs,
 * optionally comma-separated. dicRewardTypeList maps each kept entry's position to its type, and
 * dicRewardList maps that type to its id-to-count pairs. Both maps are rebuilt on each load before
 * the base loader runs.
 */
using System.Collections.Generic;
using System.Xml;

public class DungeonActPrototype : BasePrototype
{
    public string DescName { get; private set; }
    public string IconName { get; private set; }
    public string NameIcon { get; private set; }
    public string BackgroundName { get; private set; }
    public int OpenLevel { get; private set; }
    /// <summary>
    /// Kept as text, unlike the other ids.
    /// </summary>
    public string StoryID { get; private set; }
    public int MaxStar { get; private set; }
    public int NextID { get; private set; }
    public int BackID { get; private set; }
    public int SoundID { get; private set; }
    public List<int> includeDungeonList;
    //奖励物品类型
    public Dictionary<int, int> dicRewardTypeList;
    //奖励列表
    public Dictionary<int, Dictionary<int, int>> dicRewardList;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["descName"] != null)
        {
            DescName = data.Attributes["descName"].Value;
        }
        if (data.Attributes["iconName"] != null)
        {
            IconName = data.Attributes["iconName"].Value;
        }
        if (data.Attributes["nameIcon"] != null)
        {
            NameIcon = data.Attributes["nameIcon"].Value;
        }
        if (data.Attributes["backgroundName"] != null)
        {
            BackgroundName = data.Attributes["backgroundName"].Value;
        }

        includeDungeonList = new List<int>();
        List<string> tempList = GetPrototypeList(data, "includeDungeon");
        foreach (string temp in tempList)
        {
            includeDungeonList.Add(int.Parse(temp));
        }

        if (data.Attributes["openLevel"] != null)
        {
            OpenLevel = int.Parse(data.Attributes["openLevel"].Value);
        }
        if (data.Attributes["storyID"] != null)
        {
            StoryID = data.Attributes["storyID"].Value;
        }
        if (data.Attributes["maxStar"] != null)
        {
            MaxStar = int.Parse(data.Attributes["maxStar"].Value);
        }

        if (data.Attributes["nextID"] != null)
        {
            NextID = int.Parse(data.Attributes["nextID"].Value);
        }
        if (data.Attributes["backID"] != null)
        {
            BackID = int.Parse(data.Attributes["backID"].Value);
        }
        if (data.Attributes["soundID"] != null)
        {
            SoundID = int.Parse(data.Attributes["soundID"].Value);
        }

        dicRewardTypeList = new Dictionary<int, int>();
        dicRewardList = new Dictionary<int, Dictionary<int, int>>();
        // Stays empty when the reward attribute is absent and is still passed to the split below.
        string rewardStr = string.Empty;
        if (data.Attributes["reward"] != null)
        {
            rewardStr = data.Attributes["reward"].Value;
        }

        List<string> listStr = Utilities.SplitString(rewardStr, ';');
        // Example: "-1|50;2|101=5,102=1;4|7=3" skips entry 0. It then sets dicRewardTypeList[1]=2
        // with dicRewardList[2]={101:5,102:1}, and dicRewardTypeList[2]=4 with
        // dicRewardList[4]={7:3}.
        for (int i = 0; i < listStr.Count; i++)
        {
            List<string> tempStr = Utilities.SplitString(listStr[i], '|');
            int type = int.Parse(tempStr[0]);

            if (type == -1) // -1为战斗经验
            {
                // A skipped entry still uses up its index i, so dicRewardTypeList keys can have
                // gaps.
                continue;
            }

            dicRewardTypeList.Add(i, type);
            // If the split gives fewer than two parts, this index throws.
            string addStr = tempStr[1];

            Dictionary<int, int> addDicList = new Dictionary<int, int>();
            // A comma means several id=count pairs; otherwise a non-empty payload is one pair, and
            // an empty one leaves the map empty.
            if (addStr.Contains(","))
            {
                List<string> tempStrs = Utilities.SplitString(addStr, ',');
                foreach (string str in tempStrs)
                {
                    List<string> addSubList = Utilities.SplitString(str, '=');

                    addDicList.Add(int.Parse(addSubList[0]), int.Parse(addSubList[1]));
                }
            }
            else if (!addStr.Equals(string.Empty))
            {
                List<string> addSubList = Utilities.SplitString(addStr, '=');

                addDicList.Add(int.Parse(addSubList[0]), int.Parse(addSubList[1]));
            }

            // Keyed by type, so two entries with the same type make Add throw.
            dicRewardList.Add(type, addDicList);
        }

        base.OnLoadData(data);
    }
}

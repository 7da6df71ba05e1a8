/*
 * Holds one chapter's progress: its template id, its star points and its reward entries keyed by
 * the points each one requires. The constructor resolves the chapter prototype and marks the
 * chapter as below the player's level when its OpenLevel exceeds the player's MajorLevel.
 * CheckPassLevelType compares the star points with the prototype's maximum and otherwise checks
 * the star level of the chapter's last stage through PVEModule. PVEActReward parses a single
 * reward entry.
 */
using System.Collections.Generic;
/// <summary>
/// Pve大章节数据
/// </summary>
public class PVEBigItemData
{
    public int TemplateID { get; private set; }
    public int ActPoint { get; private set; }
    public DungeonActPrototype dungeonActPrototype;
    // 大章节星级奖励列表
    public Dictionary<int, PVEActReward> rewardList = new Dictionary<int, PVEActReward>();
    //等级是否满足
    public bool isMeetLevel = true;

    public PVEBigItemData(int templateID, int actPoint, Dictionary<int, PVEActReward> list)
    {
        this.TemplateID = templateID;
        this.ActPoint = actPoint;
        // A null list keeps the field's initial empty dictionary, so rewardList is never null.
        if (list != null)
        {
            this.rewardList = list;
        }
        dungeonActPrototype = PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(TemplateID);
        HeroModule heroMoudle = ModuleManager.Instance.GetModule<HeroModule>();
        // MajorLevel comes back as a string and is parsed here. With OpenLevel 20 and MajorLevel
        // 15, isMeetLevel becomes false; with equal values it stays true.
        if(dungeonActPrototype.OpenLevel > int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)))
        {
            isMeetLevel = false;
        }
    }

    public static PVEBigItemData GetPVEBigItemData(Dictionary<string, object> dicData)
    {
        int templateID = int.Parse(dicData["templateID"].ToString());
        int actPoint = int.Parse(dicData["actPoint"].ToString());
        // 星级奖励列表
        Dictionary<int, PVEActReward> list = new Dictionary<int, PVEActReward>();
        // rewardState is required and must be a List<object>. Each entry is keyed by its Point, so
        // two entries with the same Point make Dictionary.Add throw ArgumentException.
        List<object> rewardList = dicData["rewardState"] as List<object>;
        for (int i = 0; i < rewardList.Count; i++)
        {
            Dictionary<string, object> rewardItem = rewardList[i] as Dictionary<string, object>;
            PVEActReward pVEActReward = PVEActReward.GetPVEActReward(rewardItem);
            list.Add(pVEActReward.Point, pVEActReward);
        }
        PVEBigItemData itemData = new PVEBigItemData(templateID, actPoint, list);
        return itemData;
    }
    public override string ToString()
    {
        return string.Format("[PVEBigItemData: TemplateID={0}, ActPoint={1}]", TemplateID, ActPoint);
    }

    /// <summary>
    /// 检查经过关卡类型（已通关，通过最后一关，未通过最后一关）
    /// </summary>
    /// <returns></returns>
    public EnumPVEBigLevelPassType CheckPassLevelType()
    {
        EnumPVEBigLevelPassType passType;
        // Only an exact match with MaxStar counts as fully passed; for example, MaxStar 30 with
        // ActPoint 30 returns AllPassLevel, while 29 falls through to the last-stage check.
        if (ActPoint == dungeonActPrototype.MaxStar)
        {
            passType = EnumPVEBigLevelPassType.AllPassLevel;
            return passType;
        }
        // Takes the last id in includeDungeonList, so the list needs at least one entry; with an
        // empty list, count - 1 is -1 and the indexer throws ArgumentOutOfRangeException.
        int count = dungeonActPrototype.includeDungeonList.Count;
        int templateID = dungeonActPrototype.includeDungeonList[count - 1];
        PVEModule pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        PVESmallItemData pveSmallItemData = pveModule.GetPVESmallItemData(templateID);
        // A stage with no record (null) or with 0 stars gives NoPassLevel; one star or more gives
        // HavePassLevel.
        if (pveSmallItemData != null && pveSmallItemData.StarLevel >= 1)
        {
            passType = EnumPVEBigLevelPassType.HavePassLevel;
        }
        else
        {
            passType = EnumPVEBigLevelPassType.NoPassLevel;
        }
        return passType;
    }
}
/// <summary>
/// 奖励数据对象
/// </summary>
public class PVEActReward
{
    public int Point { get; private set; }//星级奖励需求点
    public int State { get; private set; }// 0未领取 1可领取 2已领取
    public PVEActReward(int point, int state)
    {
        this.Point = point;
        this.State = state;
    }
    public static PVEActReward GetPVEActReward(Dictionary<string, object> dicData)
    {
        // Both "point" and "state" are required and must parse as integers.
        int point = int.Parse(dicData["point"].ToString());
        int state = int.Parse(dicData["state"].ToString());
        PVEActReward pVEActReward = new PVEActReward(point, state);
        return pVEActReward;
    }
    public override string ToString()
    {
        return string.Format("[PVEActReward: Point={0}, State={1}]", Point, State);
    }
}

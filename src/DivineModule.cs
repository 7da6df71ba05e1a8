/*
 * Models divine seats by template id and star-count rewards, with queries over lists the module
 * owns. DivineItemData records a template id and whether it is active; RewardItemData records a
 * reward's template id and the star count it belongs to. DivineModule starts with every list
 * empty.
 */
using System.Collections.Generic;

public class DivineItemData
{
    public DivineItemData(int templateId)
    {
        TemplateID = templateId;
    }

    public int TemplateID { get; private set; }

    public bool IsActivate { get; private set; }

    /// <summary>
    /// The only way to change IsActivate after construction.
    /// </summary>
    public void SetActivate(bool isActivate)
    {
        this.IsActivate = isActivate;
    }
}

public class RewardItemData
{
    public RewardItemData(int templateId, int starNum)
    {
        TemplateID = templateId;
        StarNum = starNum;
    }

    public int TemplateID { get; private set; }

    public int StarNum { get; private set; }

    public bool IsHavaGet { get; private set; }
}

public class DivineModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// 神位的最大星星数
    /// </summary>
    private int maxStarNum;

    /// <summary>
    /// 神位的现有星星数
    /// </summary>
    private int curStarNum;

    private List<DivineItemData> needStarList;
    private List<DivineItemData> refreshSatrList;
    private List<DivineItemData> activateStarList;

    /// <summary>
    /// 奖励数据列表
    /// </summary>
    private List<RewardItemData> rewardList;

    public DivineModule()
    {
        rewardList = new List<RewardItemData>();
        needStarList = new List<DivineItemData>();
        refreshSatrList = new List<DivineItemData>();
        activateStarList = new List<DivineItemData>();

        AutoRegisterToModuleManager = true;
    }
    
    #region ILoadServerSourceData

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
    }

    public void ResetServerSource()
    {

    }

    #endregion

    private void LoadDivineData(Dictionary<string, object> jd)
    {
    }

    /// <summary>
    /// 是否激活神位
    /// </summary>
    public bool IsActivate(int tempId)
    {
        for (int i = 0; i < needStarList.Count; ++i)
        {
            if (tempId == needStarList[i].TemplateID && needStarList[i].IsActivate == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取神位奖励列表
    /// </summary>
    public SortedList<int, RewardItemData> GetRewardList()
    {
        // Builds a new list on each call, ordered by StarNum ascending; two rewards with the same
        // StarNum make SortedList.Add throw.
        RewardItemData tempData = null;

        SortedList<int, RewardItemData> sList = new SortedList<int, RewardItemData>();

        for (int i = 0; i < rewardList.Count; ++i)
        {
            tempData = rewardList[i];
            sList.Add(tempData.StarNum, tempData);
        }

        return sList;
    }
}

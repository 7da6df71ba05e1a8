using System.Collections.Generic;

/// <summary>
///  TowerHideInfo.cs
///  诛仙塔隐藏塔信息类
/// </summary>

public class TowerHideInfo
{
    /// <summary>
    /// 数据初始化
    /// </summary>
    /// <param name="hideID">该类型隐藏塔ID号</param>
    /// <param name="overTime">限时时间</param>
    /// <param name="templateID">隐藏塔模板ID</param>
    public TowerHideInfo(long hideID, long overTime,int templateID)
    {
        HideID = hideID;
        OverTime = overTime;
        TemplateID = templateID;
    }

    /// <summary>
    /// 隐藏塔ID
    /// </summary>
    /// <value>The hide identifier.</value>
    public long HideID
    {
        get;
        set;
    }
  
    /// <summary>
    /// 超时时间
    /// </summary>
    /// <value>The over time.</value>
    public long OverTime
    {
        get;
        set;
    }

    /// <summary>
    /// 隐藏塔配置ID
    /// </summary>
    /// <value>The template identifier.</value>
    public int TemplateID
    {
        get;
        set;
    }
    /// <summary>
    /// 根据字典解析隐藏塔数据
    /// </summary>
    /// <returns>The tower hide info.</returns>
    /// <param name="dicData">Dic data.</param>
    public static TowerHideInfo GetTowerHideInfo(Dictionary<string, object> dicData)
    {
        // All three keys are required; a missing one throws KeyNotFoundException.
        long hideID = long.Parse(dicData["hideID"].ToString());
        long overTime = long.Parse(dicData["overTime"].ToString());
        int templeID = int.Parse(dicData["templateID"].ToString());
        TowerHideInfo towerHideInfo = new TowerHideInfo(hideID, overTime, templeID);
        return towerHideInfo;
    }
}

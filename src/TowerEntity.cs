using System.Collections.Generic;

/// <summary>
/// 恶魔之塔实体类
/// </summary>
public class TowerEntity
{
    /// <summary>
    /// 隐藏塔信息列表
    /// </summary>
    public List<TowerHideInfo> hideInfoList;

    /// <summary>
    /// 恶魔之塔初始化
    /// </summary>
    /// <param name="nowLevel">Prototype的TowerId(魔塔关卡)</param>
    /// <param name="passLevel">永久记录通过的关卡</param>
    /// <param name="heartNum">当前剩余的体力点数</param>
    /// <param name="freeResetNum">当日免费重置次数</param>
    /// <param name="payResetNum">当日已付费重置次数</param>
    /// <param name="maxPayResetNum">当日最大付费重置次数</param>
    /// <param name="overTime">扫荡结束的时间</param>
    /// <param name="islock">是否被锁定</param>
    /// <param name="isclear">是否扫荡</param>
    /// <param name="heartBuyNum">已购买体力次数</param>
    /// <param name="towerHideInfoList">隐藏塔信息列表</param>
    /// <param name="maxHeartBuyNum">最大购买体力次数</param>
    public TowerEntity(int nowLevel, int passLevel, int heartNum, int freeResetNum, int payResetNum, int maxPayResetNum,
                        long overTime, bool islock, bool isclear, int heartBuyNum, List<TowerHideInfo> towerHideInfoList, int maxHeartBuyNum)
    {
        NowLevel = nowLevel;
        PassLevel = passLevel;
        HeartNum = heartNum;
        FreeResetNum = freeResetNum;
        PayResetNum = payResetNum;
        MaxPayResetNum = maxPayResetNum;
        OverTime = overTime;
        Islock = islock;
        Isclear = isclear;
        HeartBuyNum = heartBuyNum;
        // Stores the caller's list, not a copy.
        this.hideInfoList = towerHideInfoList;
        this.MaxHeartBuyNum = maxHeartBuyNum;
    }

    /// <summary>
    /// Prototype的TowerId(关卡ID)
    /// </summary>
    /// <value>The now level.</value>
    public int NowLevel
    {
        get;
        set;
    }
    /// <summary>
    /// 永久记录通过的关卡
    /// </summary>
    /// <value>The pass level.</value>
    public int PassLevel
    {
        // Everything except NowLevel and Isclear is read-only outside the class. NowLevel and
        // Isclear are changed by TowerModule during a sweep.
        get;
        private set;
    }
    /// <summary>
    /// 当前剩余的体力点数
    /// </summary>
    /// <value>The heart number.</value>
    public int HeartNum
    {
        get;
        private set;
    }
    /// <summary>
    /// 当前免费的次数
    /// </summary>
    /// <value>The free reset number.</value>
    public int FreeResetNum
    {
        get;
        private set;
    }
    /// <summary>
    /// 已付费重置次数
    /// </summary>
    /// <value>The pay reset number.</value>
    public int PayResetNum
    {
        get;
        private set;
    }
    /// <summary>
    /// 最大付费重置次数
    /// </summary>
    /// <value>The max pay reset number.</value>
    public int MaxPayResetNum
    {
        get;
        private set;
    }
    /// <summary>
    /// 扫荡结束时间
    /// </summary>
    /// <value>The clear time.</value>
    public long OverTime
    {
        // Server-time milliseconds at which the sweep ends; it is compared against
        // GameTimeManager's server time.
        get;
        private set;
    }
    /// <summary>
    /// 是否领取七杀令
    /// </summary>
    /// <value><c>true</c> if islock; otherwise, <c>false</c>.</value>
    public bool Islock
    {
        get;
        private set;
    }
    /// <summary>
    /// 是否扫荡
    /// </summary>
    /// <value><c>true</c> if islear; otherwise, <c>false</c>.</value>
    public bool Isclear
    {
        get;
        set;
    }
    /// <summary>
    /// 已购精力次数
    /// </summary>
    /// <value>The heart buy number.</value>
    public int HeartBuyNum
    {
        get;
        private set;
    }
    /// <summary>
    /// 最大购买数量
    /// </summary>
    /// <value>The max heart number.</value>
    public int MaxHeartBuyNum
    {
        get;
        private set;
    }

    /// <summary>
    /// 根据字典产生诛仙塔实体
    /// </summary>
    /// <returns>The tower entity.</returns>
    /// <param name="dicData">Dic data.</param>
    public static TowerEntity GetTowerEntity(Dictionary<string, object> dicData)
    {
        // Every field but hideList is required. A missing key throws, and a missing hideList gives
        // an empty list.
        int nowLevel = int.Parse(dicData["nowLevel"].ToString());
        int passLevel = int.Parse(dicData["passLevel"].ToString());
        int heartNum = int.Parse(dicData["heartNum"].ToString());
        int freeResetNum = int.Parse(dicData["freeResetNum"].ToString());
        int payResetNum = int.Parse(dicData["payResetNum"].ToString());
        int maxPayResetNum = int.Parse(dicData["maxPayResetNum"].ToString());
        long overTime = long.Parse(dicData["overTime"].ToString());
        // The server keys are "lock" and "clear", parsed with bool.Parse, which only accepts the
        // text true or false.
        bool islock = bool.Parse(dicData["lock"].ToString());
        bool isclear = bool.Parse(dicData["clear"].ToString());
        int heartBuyNum = int.Parse(dicData["heartBuyNum"].ToString());
        List<TowerHideInfo> towerHideInfoList = new List<TowerHideInfo>();
        if (dicData.ContainsKey("hideList"))
        {
            List<object> hideInfoList = dicData["hideList"] as List<object>;
            for (int i = 0; i < hideInfoList.Count; i++)
            {
                TowerHideInfo towerHideInfo = TowerHideInfo.GetTowerHideInfo(hideInfoList[i] as Dictionary<string, object>);
                towerHideInfoList.Add(towerHideInfo);
            }
        }
       
         int maxHeartBuyNum = int.Parse(dicData["maxHeartBuyNum"].ToString());
        TowerEntity towerEntity = new TowerEntity(nowLevel, passLevel, heartNum, freeResetNum, payResetNum, maxPayResetNum, overTime, islock, isclear, heartBuyNum, towerHideInfoList, maxHeartBuyNum);
        return towerEntity;
    }
}

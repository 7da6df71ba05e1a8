/// <summary>
///  TowerModule.cs
///  诛仙塔模块数据
/// </summary>
///
using System.Collections.Generic;

/// <summary>
/// 诛仙塔模块数据
/// </summary>
public class TowerModule : BaseObject, ILoadServerSourceData
{

    /// <summary>
    /// 诛仙塔重置所花费的钻石
    /// </summary>
	public const int TOWER_RESET_METHOD_ID = 103980;
    /// <summary>
    /// 诛仙塔重置所花费的元宝
    /// </summary>
    public const int TOWER_RESET_Heart_ID = 103970;

    /// <summary>
    /// 英雄模块
    /// </summary>
    private HeroModule heroModule;
    /// <summary>
    /// 当前诛仙塔进度，重置挑战次数，当前扫荡ID
    /// </summary>
    public TowerEntity towerEntity;
    /// <summary>
    /// 当前挑战原型数据
    /// </summary>
    public TowerPrototype towerPrototype;
    /// <summary>
    /// 当前挑战隐藏塔原型数据
    /// </summary>
    public HideTowerPrototype hideTowerPrototype;
    /// <summary>
    /// 当前隐藏塔数据
    /// </summary>
    public TowerHideInfo hideInfo;
    /// <summary>
    /// 天道机名额已满，展示给玩家的奖励
    /// </summary>
    public List<GoodsBean> towerRewardList;

    /// <summary>
    /// 通关条件的描述
    /// </summary>
    public Dictionary<int, string> successCondition = new Dictionary<int, string>();

    /// <summary>
    /// Handle of the sweep countdown timer, or -1 when none is registered; paths that register a
    /// timer first remove the old one when this is not -1, so only one tower timer is live at a
    /// time.
    /// </summary>
    public int countDownTimeID = -1;

    public TowerModule()
    {
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// heroModule is fetched once here because both battle starters set its battle type.
    /// </summary>
    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        countDownTimeID = -1;

        // These four prefixes are keyed by stage target ID; GetSuccessCondition appends the
        // prototype's condition value to the first three.
        successCondition.Add(10501, "死亡人数少于");
        successCondition.Add(10502, "总消耗HP低于");
        successCondition.Add(10503, "战斗回合数不超过");
        successCondition.Add(10504, "敌方全灭");

        
        // Most replies share ResponseRefreshTowerEntity, which rebuilds towerEntity; only the two
        // challenge replies use handlers that collect reward goods instead.
        MessageController.Instance.AddNotification("getTowerEntity", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.AddNotification("challenegeTower", new ControllerHandler(ResponseGetTowerEntity));
        MessageController.Instance.AddNotification("resetTower", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.AddNotification("clearTower", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.AddNotification("cancelClear", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.AddNotification("buyHeartNum", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.AddNotification("challenegeHideTower", new ControllerHandler(ResponseChallenegeHideTower));
        MessageController.Instance.AddNotification("towerQuicklyComplete", new ControllerHandler(ResponseRefreshTowerEntity));
        
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getTowerEntity", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.RemoveNotification("challenegeTower", new ControllerHandler(ResponseGetTowerEntity));
        MessageController.Instance.RemoveNotification("resetTower", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.RemoveNotification("clearTower", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.RemoveNotification("cancelClear", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.RemoveNotification("buyHeartNum", new ControllerHandler(ResponseRefreshTowerEntity));
        MessageController.Instance.RemoveNotification("challenegeHideTower", new ControllerHandler(ResponseChallenegeHideTower));
        MessageController.Instance.RemoveNotification("towerQuicklyComplete", new ControllerHandler(ResponseRefreshTowerEntity));
        
        base.OnRelease();
    }

    #region ILoadServerSourceData接口

    public void LoadServerSource(Dictionary<string, object> jsonData) { }
    public void ResetServerSource() { }

    #endregion

    #region 诛仙塔倒计时时间处理

    /// <summary>
    /// 倒计时完成处理
    /// </summary>
    /// <param name="obj">参数1.</param>
    /// <param name="args">参数2（倒计时完成时间）.</param>
    private void TowerCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
      // The timer fires once per swept layer; it does nothing when no tower data is loaded or
      // sweeping has stopped.
      if (towerEntity == null)
      {
        return;
      }
        if (towerEntity.Isclear)
        {
            // countDownTimeID is reset before MopUpOneLayerEnd so that it registers a fresh timer
            // instead of removing the one that just finished.
            countDownTimeID = -1;
            MopUpOneLayerEnd();
            Notification notif = new Notification("ui_Tower_Fresh", this);
            MessageController.Instance.SendNotification(notif, false);
        }

    }

    #endregion

    #region KB基础处理

    /// <summary>
    /// 发起战斗
    /// </summary>
    public void BeginBattle()
    {
        // Requires towerPrototype, which RefreshTowerEntity sets from the current layer; the scene
        // is chosen by the prototype's ID.
        heroModule.currentBattleType = EnumBattleType.PVP_Tower;
        Game.Instance.ChangeScene(towerPrototype.PrototypeId);
    }

    /// <summary>
    /// 发起隐藏塔战斗
    /// </summary>
    public void BeginHideTowerBattle(HideTowerPrototype hideTowerPrototype, TowerHideInfo hideInfo)
    {
        // The hidden tower data is kept so ChallenegeHideTower can send its HideID after the
        // battle.
        this.hideInfo = hideInfo;
        this.hideTowerPrototype = hideTowerPrototype;
        heroModule.currentBattleType = EnumBattleType.PVP_Tower;
        Game.Instance.ChangeScene(hideTowerPrototype.PrototypeId);
    }

    #endregion

    /// <summary>
    /// 取得Layer（层）的ID.
    /// </summary>
    public int GetLayerID()
    {
        // NowLevel doubles as the TowerPrototype key; RefreshTowerEntity and MopUpOneLayerEnd use
        // it for lookups.
        return towerEntity.NowLevel;
    }

    /// <summary>
    /// 扫荡一层结束处理.
    /// </summary>
    private void MopUpOneLayerEnd()
    {
        if (towerEntity.Isclear)
        {
            //已到塔顶
            if (towerPrototype.NextID == 0)
            {
                // A NextID of 0 marks the last layer: sweeping stops locally, the UI is told the
                // sweep ended, and fresh tower data is requested with notification_connect_ui set.
                towerEntity.Isclear = false;
                Notification notif = new Notification("ui_Tower_MopUpEnd", this);
                notif.Send(false);
                GetTowerEntity();
            }
            else
            {
                // The sweep advances one layer and loads its prototype. Example: with PassLevel
                // 12, moving to a NextID of 12 schedules another timer, while moving to 13 ends
                // the sweep.
                towerEntity.NowLevel = towerPrototype.NextID;
                towerPrototype = PrototypeManager.Instance.GetPrototype<TowerPrototype>(GetLayerID());
                if (towerEntity.NowLevel <= towerEntity.PassLevel)
                {
                    if (countDownTimeID == -1)
                    {
                        // Each layer takes 30000 ms, the same step RefreshTowerEntity uses when it
                        // resumes a sweep.
                        countDownTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, 30000, TowerCountDownComplete, null);
                    }
                    else
                    {
                        CountDownTimeModule.Instance.RemoveCountDownTime(countDownTimeID);
                        countDownTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, 30000, TowerCountDownComplete, null);
                    }
                }
                else
                {
                    // The next layer was never passed, so the sweep ends the same way as at the
                    // top of the tower.
                    towerEntity.Isclear = false;
                    Notification notif = new Notification("ui_Tower_MopUpEnd", this);
                    notif.Send(false);
                    GetTowerEntity();
                }
            }
            
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        ResetTower();
    }

    /// <summary>
    /// 返回通关条件的描述
    /// </summary>
    /// <param name="id">Condication的Id.</param>
    public string GetSuccessCondition(int id)
    {
        // The indexer throws for an ID not added in OnLoad. Example: for 10502 with a condition of
        // 30 the text is the 10502 prefix followed by 30%; 10504 gets no number.
        string cond = successCondition[id];
        switch (id)
        {
            case 10501:
                cond = cond + towerPrototype.stageTarget.condition.ToString();
                break;
            case 10502:
                cond = cond + towerPrototype.stageTarget.condition.ToString() + "%";
                break;
            case 10503:
                cond = cond + towerPrototype.stageTarget.condition.ToString();
                break;
            default:
                break;
        }
        return cond;
    }


    /// <summary>
    /// 挑战诛仙塔的返回结果
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseGetTowerEntity(Notification notify)
    {
        //关掉战斗
        Notification notif = new Notification("battle_MessageBack", this);
        // battle_MessageBack goes out before the reply is read. The reward list is reused and
        // emptied on every reply, so it stays empty when showMap is missing; this reply does not
        // touch towerEntity.
        notif.Send(false);

        if (towerRewardList != null)
        {
            towerRewardList.Clear();
        }
        else
        {
            towerRewardList = new List<GoodsBean>();
        }

        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        //天道机字段
        if (jsonData.ContainsKey("showMap"))
        {
            List<object> towerRewardListObj = jsonData["showMap"] as List<object>;
            for (int i = 0; i < towerRewardListObj.Count; i++)
            {
                Dictionary<string, object> towerRewardDataMap = towerRewardListObj[i] as Dictionary<string, object>;
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(towerRewardDataMap);
                towerRewardList.Add(goodsBean);
            }
        }
    }

    /// <summary>
    /// 诛仙塔数据返回函数
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseRefreshTowerEntity(Notification notify)
    {
        // The same content is read twice, once for towerEntity and once by PlayerModule for the
        // player's status, before the tower UI is told to refresh.
        RefreshTowerEntity(notify);
        PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        playerModule.LoadPlayerStatusEntityData(notify.Content as Dictionary<string, object>);
        //触发诛仙塔界面刷新
        Notification notif = new Notification("ui_Tower_Fresh", this);
        notif.Send(false);
    }

    /// <summary>
    /// 挑战隐藏塔
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseChallenegeHideTower(Notification notify)
    {
        // Same reward handling as ResponseGetTowerEntity, except the list is emptied before
        // battle_MessageBack is sent.
        if (towerRewardList != null)
        {
            towerRewardList.Clear();
        }
        else
        {
            towerRewardList = new List<GoodsBean>();
        }

        //关掉战斗
        Notification notif = new Notification("battle_MessageBack", this);
        notif.Send(false);

        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        //天道机字段
        if (jsonData.ContainsKey("showMap"))
        {
            List<object> towerRewardListObj = jsonData["showMap"] as List<object>;
            for (int i = 0; i < towerRewardListObj.Count; i++)
            {
                Dictionary<string, object> towerRewardDataMap = towerRewardListObj[i] as Dictionary<string, object>;
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(towerRewardDataMap);
                towerRewardList.Add(goodsBean);
            }
        }
    }

    /// <summary>
    /// 诛仙塔数据返回函数
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseClearTowerEntity(Notification notify)
    {
        RefreshTowerEntity(notify);

        Notification notif = new Notification("ui_Tower_MopUp", this);
        notif.Send(false);
    }

    /// <summary>
    /// 刷新恶魔之塔实体类
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void RefreshTowerEntity(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // The towerEntity key is required, and GetTowerEntity throws if any field other than
        // hideList is missing.
        towerEntity = TowerEntity.GetTowerEntity(jsonData["towerEntity"] as Dictionary<string, object>);
        //设置关
        towerPrototype = PrototypeManager.Instance.GetPrototype<TowerPrototype>(GetLayerID());

        //检查恶魔之塔数据是否存在
        if (towerEntity != null)
        {
            //如果已进入扫荡状态
            if (towerEntity.Isclear)
            {
                //获取当前时间到扫荡结束时间的差
                long temTimes = towerEntity.OverTime - GameTimeManager.Instance.getServerTimeMilliSecond();
                //计算该时间内剩余时间
                long remainTime = temTimes % 30000;
                // temTimes is the time left until the sweep ends; dividing by 30000 gives whole
                // layer steps left, and the remainder is how long until the current layer
                // finishes. Example: 75000 ms left gives remainTime 15000 and tintTimes 2.
                long tintTimes = temTimes / 30000;
                //计算层数差
                int layerNum = towerEntity.PassLevel - towerEntity.NowLevel+1;
                // layerNum counts layers still to sweep, the current one included. More whole
                // steps than layers, or exactly as many plus a part, means a full 30000. Example:
                // PassLevel 10 and NowLevel 10 give layerNum 1; with 75000 ms left tintTimes 2
                // exceeds it, so 30000 is used.
                if (layerNum < tintTimes || (layerNum == tintTimes && remainTime != 0))
                {
                    remainTime = 30000;
                }

                // An exact multiple such as 60000 ms left yields remainder 0, so a full step is
                // used and the timer does not fire at once; a difference of exactly 0 is left as
                // 0.
                if (temTimes != 0 && remainTime == 0)
                {
                    remainTime = 30000;
                }

                // An end time already past gives a negative difference, and C# remainders keep the
                // dividend's sign, so for example -5000 stays -5000 and is replaced by 30000.
                if (remainTime < 0)
                {
                    remainTime = 30000;
                }


                // Any existing timer is removed before registering, so a repeated refresh during a
                // sweep restarts the countdown from the computed remainder.
                if (countDownTimeID == -1)
                {
                    countDownTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainTime,
                            TowerCountDownComplete, null);
                }
                else
                {
                    CountDownTimeModule.Instance.RemoveCountDownTime(countDownTimeID);
                    countDownTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainTime,
                            TowerCountDownComplete, null);
                }

            }
            else
            {
                if (countDownTimeID != -1)
                {
                    // A stopped sweep removes its timer and clears countDownTimeID.
                    CountDownTimeModule.Instance.RemoveCountDownTime(countDownTimeID);
                    countDownTimeID = -1;
                }
            }
        }
        //如果免费挑战次数为0就清除通知
        if (towerEntity.FreeResetNum <= 0)
        {
          // With no free resets the tower notice is removed; otherwise it shows the free reset
          // count, but is added only when LevelLimitManager reports the tower open.
          UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_Tower);
        }
        else
        {
          
         
          if (LevelLimitManager.Instance.IsOpenTower())
          {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Tower, -1900, towerEntity.FreeResetNum);
          }
        }
    }


    /// <summary>
    /// 发送获取诛仙塔数据的消息（用于主动刷新数据）
    /// </summary>
    public void SendGetTowerEntityMessage()
    {
      // Refreshes without notification_connect_ui; the reply still goes through
      // ResponseRefreshTowerEntity.
      GetTowerEntity(false);
    }

    /// <summary>
    /// 请求获取诛仙塔的数据.
    /// </summary>
    /// <param name="isConnect">是否跳转界面.</param>
    public void GetTowerEntity( bool isConnect = true)
    {
        Notification notify = new Notification("getTowerEntity", this);

        // The flag is only added when true, so a false call sends no notification_connect_ui key
        // at all.
        if (isConnect)
        {
            notify["notification_connect_ui"] = true;
        }
        notify.Send(true);
    }

    /// <summary>
    /// 请求挑战诛仙塔.
    /// </summary>
    /// <param name="deadCount">Dead count.</param>
    /// <param name="totalLossHP">Total loss HP.</param>
    /// <param name="turnCount">Turn count.</param>
    /// <param name="isVictory">If set to <c>true</c> is victory.</param>
    public void ChallenegeTower(int deadCount, float totalLossHP, int turnCount, bool isVictory)
    {
        Notification notify = new Notification("challenegeTower", this);
        notify["notification_connect_ui"] = true;
        // The request carries the pass flag from IsWin rather than the raw victory, so a won
        // battle that misses the stage target is sent as false.
        notify["win"] = IsWin(deadCount, totalLossHP, turnCount, isVictory);
        notify.Send(true);
    }

    /// <summary>
    /// 请求挑战隐藏塔
    /// </summary>
    /// <param name="isVictory">If set to <c>true</c> is victory.</param>
    public void ChallenegeHideTower(bool isVictory)
    {
        Notification notify = new Notification("challenegeHideTower", this);
        notify["notification_connect_ui"] = true;
        notify["win"] = isVictory;
        // hideInfo must have been set by BeginHideTowerBattle before this is called.
        notify["hideID"] = hideInfo.HideID;
        notify.Send(true);
    }

    /// <summary>
    /// 诛仙塔快速结束.
    /// </summary>
    public void FastEnd()
    {
        Notification notify = new Notification("towerQuicklyComplete", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }

    /// <summary>
    /// 返回通关信息结果.
    /// </summary>
    /// <returns><c>true</c>, if win was ised, <c>false</c> otherwise.</returns>
    /// <param name="deadCount">Dead count.</param>
    /// <param name="totalLossHP">Total loss HP.</param>
    /// <param name="turnCount">Turn count.</param>
    /// <param name="isVictory">If set to <c>true</c> is victory.</param>
    public bool IsWin(int deadCount, float totalLossHP, int turnCount, bool isVictory)
    {
        bool isWin = false;
        // A stage target ID outside the four known ones leaves the result false. Example for
        // 10502: totalLossHP 0.25 becomes 25, which passes a condition of 30 only if isVictory is
        // true; 10501 needs strictly fewer deaths, while 10503 allows equal turns.
        switch (towerPrototype.stageTarget.ID)
        {
            case 10501:
                isWin = deadCount < towerPrototype.stageTarget.condition && isVictory;
                break;
            case 10502:
                isWin = totalLossHP * 100 < towerPrototype.stageTarget.condition && isVictory;
                break;
            case 10503:
                isWin = turnCount <= towerPrototype.stageTarget.condition && isVictory;
                break;
            case 10504:
                isWin = isVictory;
                break;
        }
        return isWin;
    }

    /// <summary>
    /// 重置诛仙塔
    /// </summary>
    public void ResetTower()
    {
        // Reset, sweep, cancel and buy requests carry only notification_connect_ui; their replies
        // rebuild towerEntity in ResponseRefreshTowerEntity, which also restarts or removes the
        // sweep timer.
        Notification notify = new Notification("resetTower", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }

    /// <summary>
    /// 扫荡恶魔之塔
    /// </summary>
    public void ClearTower()
    {
        Notification notify = new Notification("clearTower", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }

    /// <summary>
    /// 终止扫荡
    /// </summary>
    public void CancelClear()
    {
        Notification notify = new Notification("cancelClear", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }

    /// <summary>
    /// 购买额外体力
    /// </summary>
    public void BuyHeartNum()
    {
        Notification notify = new Notification("buyHeartNum", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }


    /// <summary>
    /// 战斗消息取消回调.
    /// </summary>
    private void SendDungeonStartMessageCancelCallback(object obj, System.EventArgs ea)
    {
        Notification notify = new Notification("battle_MessageCancelCallback", this);
        notify.Send(false);
    }

    /// <summary>
    /// 是否有隐藏塔已开启未完成
    /// </summary>
    /// <returns><c>true</c>, if hide tower was hased, <c>false</c> otherwise.</returns>
    public bool HasHideTower()
    {
        if (towerEntity != null)
        {
            // hideInfoList is non-null when built by TowerEntity.GetTowerEntity, which makes an
            // empty list when hideList is absent.
            return towerEntity.hideInfoList.Count > 0;
        }

        return false;
    }

    public int GetCurrentTowerLevel()
    {
        if (towerPrototype != null)
        {
            // The layer number is the prototype name without its first and last characters.
            // Example: a name of X12Y gives 12; a name shorter than two characters or with a
            // non-numeric middle throws.
            string layerName = towerPrototype.Name.Remove(0, 1);
            layerName = layerName.Remove(layerName.Length - 1, 1);
            return int.Parse(layerName);
        }
        return 0;
    }

    public string GetTimeString()
    {
        // An empty string means no sweep timer is registered.
        if (countDownTimeID != -1)
        {
            return CountDownTimeModule.Instance.GetRemainingTimeClockText(countDownTimeID);
        }
        return string.Empty;
    }
}

/*
 * Keeps the client-side state of a ranked player-versus-player contest: the player's rank, points,
 * remaining fights, honour, exchange history and three opponent lists, all refreshed from replies.
 * Each Send method posts a Notification whose name matches a handler registered in OnLoad. A value
 * stored under notification_context_parameter is read back by that handler, so it knows whether to
 * open the contest window, which player was asked, or which exchange item to report. Replies that
 * carry playerInfo, historyMap and nowReward share getPlayerInfo and getHistoryMap. BeginBattle
 * records the opponent that SendRankBattle and GetChallengerName read later, and OnUpdate counts
 * down a ten-second refresh cooldown.
 */
using System.Collections.Generic;

/// <summary>
/// 术数大会排行模块数据层
/// </summary>
public class TournamentModule : BaseObject, IUpdate
{
    /// <summary>
    /// 名次
    /// </summary>
    public long RankNum;
    /// <summary>
    /// 积分
    /// </summary>
    public int Score;
    /// <summary>
    /// 剩余比武次数
    /// </summary>
    public int FightCount;
    /// <summary>
    /// 功勋
    /// </summary>
    public int Honour;
    /// <summary>
    /// 刷新冷却时间
    /// </summary>
    public float freshTime;

    /// <summary>
    /// 妖魔仇敌列表
    /// </summary>
    public List<TournamentEnemyItem> EnemyList;
    /// <summary>
    /// 复仇列表
    /// </summary>
    public List<TournamentEnemyItem> BitchList;
    /// <summary>
    /// 排行榜列表
    /// </summary>
    public List<TournamentEnemyItem> RankList;
    /// <summary>
    /// 已兑换次数
    /// </summary>
    public Dictionary<int, int> AlreadyExchangeDic;

    /// <summary>
    /// 防止复仇战斗中返还体力按钮界面再次跳到术数大会界面
    /// </summary>
    public bool IsLock = false;
    
    /// <summary>
    /// 当前正在挑战的玩家的信息
    /// </summary>
    private TournamentEnemyItem currentBattlePlayer;

    public TournamentModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // Each reply name is bound to its handler here and unbound with matching delegates in
        // OnRelease; the Send methods below post requests under these same names.
        MessageController.Instance.AddNotification("GetPlayerPkInfo", new ControllerHandler(ResponsePlayerPKInfo));
        MessageController.Instance.AddNotification("PkFindPkPlayers", new ControllerHandler(ResponseFindPKPlayer));
        MessageController.Instance.AddNotification("PkGetRevengeList", new ControllerHandler(ResponseBitchList));
        MessageController.Instance.AddNotification("PkExchangePrize", new ControllerHandler(ResponseExchange));
        MessageController.Instance.AddNotification("SendPkAsk", new ControllerHandler(ResponsePKAsk));
        MessageController.Instance.AddNotification("GetPkRankTopTen", new ControllerHandler(ResponseRankList));
        MessageController.Instance.AddNotification("CreatePkInfo", new ControllerHandler(ResponsePK));

        // These collections exist from load on so handlers can Clear or merge into them; RankList
        // is only created by ResponseRankList, so it stays null until the rank list has been
        // fetched.
        EnemyList = new List<TournamentEnemyItem>();
        BitchList = new List<TournamentEnemyItem>();
        AlreadyExchangeDic = new Dictionary<int, int>();

        // Registration makes OnUpdate run each frame, which drives the freshTime cooldown;
        // OnRelease unregisters it.
        Game.Instance.RegisterUpdateObject(this);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("GetPlayerPkInfo", new ControllerHandler(ResponsePlayerPKInfo));
        MessageController.Instance.RemoveNotification("PkFindPkPlayers", new ControllerHandler(ResponseFindPKPlayer));
        MessageController.Instance.RemoveNotification("PkGetRevengeList", new ControllerHandler(ResponseBitchList));
        MessageController.Instance.RemoveNotification("PkExchangePrize", new ControllerHandler(ResponseExchange));
        MessageController.Instance.RemoveNotification("SendPkAsk", new ControllerHandler(ResponsePKAsk));
        MessageController.Instance.RemoveNotification("GetPkRankTopTen", new ControllerHandler(ResponseRankList));
        MessageController.Instance.RemoveNotification("CreatePkInfo", new ControllerHandler(ResponsePK));

        Game.Instance.UnRegisterUpdateObject(this);
        base.OnRelease();
    }

    /// <summary>
    /// 每帧更新
    /// </summary>
    /// <param name="ElapsedSeconds">Elapsed seconds.</param>
    public void OnUpdate(float ElapsedSeconds)
    {
        // freshTime drops by the frame time and is set to exactly 0 on the frame after it reaches
        // zero or goes below, which is what CanRefreshTournamentData tests. Example: at 0.01 with
        // a 0.02 s frame it becomes -0.01, then 0 on the next frame.
        if (freshTime > 0)
        {
            freshTime -= ElapsedSeconds;
        }
        else
        {
            freshTime = 0;
        }
    }

    /// <summary>
    /// 固定时间更新
    /// </summary>
    /// <param name="ElapsedSeconds">Elapsed seconds.</param>
    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    /// <summary>
    /// 晚于OnUpdate更新
    /// </summary>
    /// <param name="ElapsedSeconds">Elapsed seconds.</param>
    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    /// <summary>
    /// 更新执行顺序
    /// </summary>
    /// <value>The order.</value>
    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }
    #region Data About Logic

    public void LoadTournamentData(Dictionary<string, object> dicData)
    {
    }

    public void RefreshTournamentData(Dictionary<string, object> dicData)
    {
        // The dictionary is ignored; each call restarts a 10-second cooldown, and
        // ResponseFindPKPlayer calls it with null on every opponent-list reply.
        freshTime = 10;
    }

    public bool CanRefreshTournamentData()
    {
        // A small negative value left by the last subtraction still returns false here until
        // OnUpdate sets it to 0.
        return UnityEngine.Mathf.Approximately(freshTime, 0);
    }

    public void BeginBattle(TournamentEnemyItem item)
    {
        // Both early exits clear IsLock so a later attempt is not blocked; nothing is sent and
        // currentBattlePlayer keeps its previous value.
        if (FightCount <= 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30126));
            IsLock = false;
            return;
        }

        // Energy is read as text and must parse as a float; fewer than 2 points opens the purchase
        // window instead of starting a fight.
        float Energy = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
        if (Energy < 2)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Energy);
            IsLock = false;
            return;
        }
       
        // The opponent is stored before the request so SendRankBattle, GetChallengerName and
        // GetCurrentBattleEnemyInfo can read it after the battle.
        currentBattlePlayer = item;

        //赛前回调
        Notification notify = new Notification("SendPkAsk", this);
        // The ID goes out both as the request field pkPlayerID and as the context parameter, which
        // ResponsePKAsk reads back to ask ArenaModule for the challenger's details.
        notify["notification_context_parameter"] = item.PlayerId;
        notify["pkPlayerID"] = item.PlayerId;
        notify.Send();
    }

    private void ResponsePKAsk(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // Only a code of 0 continues to ArenaModule; any other code ends here silently and leaves
        // IsLock unchanged.
        int code = int.Parse(jsonData["code"].ToString());
        if (code == 0)
        {
            string playerId = (string)notify["notification_context_parameter"];
            ArenaModule arenaModuel = ModuleManager.Instance.GetModule<ArenaModule>();
            arenaModuel.SendGetChallengerInfo(playerId);
        }
    }

    #endregion

    #region Send And Recive Messages

    /// <summary>
    /// 获取玩家个人术数大会信息
    /// </summary>
    public void SendPlayerPKInfo(bool isOpenUI)
    {
        Notification notify = new Notification("GetPlayerPkInfo", this);
        // isOpenUI is carried as the context parameter and decides in ResponsePlayerPKInfo whether
        // the contest window is opened.
        notify["notification_context_parameter"] = isOpenUI;
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 获取到玩家的信息结果
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponsePlayerPKInfo(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // A reply without playerInfo is ignored entirely, including its history and honour fields
        // and any window opening.
        if (jsonData.ContainsKey("playerInfo"))
        {
            Dictionary<string, object> playerInfo = jsonData["playerInfo"] as Dictionary<string, object>;
            getPlayerInfo(playerInfo);
            getHistoryMap(jsonData);

            if (jsonData.ContainsKey("nowReward"))
            {
                Honour = int.Parse(jsonData["nowReward"].ToString());
            }

            bool isOpenUi = (bool)notify["notification_context_parameter"];
            if (isOpenUi)
            {
                // With opponents already loaded the window opens at once; otherwise the list is
                // fetched first and ResponseFindPKPlayer opens the window, since isOpenUi is
                // passed on as true.
                if (EnemyList.Count > 0)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTournamentUI);
                }
                else
                {
                    SendFindPKPlayer(isOpenUi);
                }
            }
        }
    }

    /// <summary>
    /// 获取玩家信息
    /// </summary>
    /// <param name="dic"></param>
    private void getPlayerInfo(Dictionary<string, object> dic)
    {
        // Each field is updated only when present, so a partial playerInfo leaves the other values
        // as they were; values are parsed from their string form and a non-numeric one throws.
        if (dic.ContainsKey("rankNum"))
        {
            RankNum = long.Parse(dic["rankNum"].ToString());
        }

        if (dic.ContainsKey("points"))
        {
            Score = int.Parse(dic["points"].ToString());
        }

        if (dic.ContainsKey("num"))
        {
            FightCount = int.Parse(dic["num"].ToString());
        }
    }
    
    /// <summary>
    /// 获取兑换历史记录
    /// </summary>
    /// <param name="dic"></param>
    private void getHistoryMap(Dictionary<string, object> dic)
    {
        // Entries are merged, not replaced: IDs in the reply get their new count and IDs absent
        // from it keep their old count. Example: a map with key 7 and value 3 sets
        // AlreadyExchangeDic[7] to 3 whether or not 7 was there before.
        if (dic.ContainsKey("historyMap"))
        {
            foreach (KeyValuePair<string, object> historyMap in dic["historyMap"] as Dictionary<string, object>)
            {
                int id = int.Parse(historyMap.Key);
                int num = int.Parse(historyMap.Value.ToString());
                if (AlreadyExchangeDic.ContainsKey(id))
                {
                    AlreadyExchangeDic[id] = num;
                }
                else
                {
                    AlreadyExchangeDic.Add(id, num);
                }
            }
        }
    }

    /// <summary>
    /// 发送找寻仇敌
    /// </summary>
    /// <param name="isOpenUI">是否要打开术数大会界面</param>
    public void SendFindPKPlayer(bool isOpenUI)
    {
        Notification notify = new Notification("PkFindPkPlayers", this);
        notify["notification_context_parameter"] = isOpenUI;
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 返回找到的所有妖魔仇敌
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseFindPKPlayer(Notification notify)
    {
        // The cooldown restarts on every reply, even one without pkMap.
        RefreshTournamentData(null);

        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (jsonData.ContainsKey("pkMap"))
        {
            // The old opponents are dropped only when pkMap is present; otherwise EnemyList keeps
            // its previous contents. Map keys are not used, only each entry's value.
            EnemyList.Clear();

            Dictionary<string, object> pkMap = jsonData["pkMap"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> EnemyDic in pkMap)
            {
                Dictionary<string, object> Enemy = EnemyDic.Value as Dictionary<string, object>;
                TournamentEnemyItem item = new TournamentEnemyItem(Enemy);
        
                EnemyList.Add(item);
            }
        }
        
        // When isOpenUi is false no window is opened; refreshTournamentUI is sent with the
        // Tournament window type so listeners can redraw.
        bool isOpenUi = (bool)notify["notification_context_parameter"];
        if (isOpenUi)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTournamentUI);
        }
        else
        {
            Notification refreshNotif = new Notification("refreshTournamentUI", this);
            refreshNotif["notification_context_parameter"] = EnumTournamentWindowType.Tournament;
            refreshNotif.Send(false);
        }
    }

    /// <summary>
    /// 获取复仇列表
    /// </summary>
    public void SendGetBitchList()
    {
        Notification notify = new Notification("PkGetRevengeList", this);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 返回复仇列表
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseBitchList(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // Three outcomes: a missing pkLostList shows a message tip, a present but null value
        // changes nothing, and a list replaces BitchList and then sends refreshBitchList.
        if (jsonData.ContainsKey("pkLostList"))
        {
            if (jsonData["pkLostList"] != null)
            {
                BitchList.Clear();

                List<object> pkLostList = jsonData["pkLostList"] as List<object>;
                foreach (object LostObj in pkLostList)
                {
                    Dictionary<string, object> Lost = LostObj as Dictionary<string, object>;
                    TournamentEnemyItem item = new TournamentEnemyItem(Lost);

                    BitchList.Add(item);
                }

                Notification notif = new Notification("refreshBitchList", this);
                notif.Send(false);
            }
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000813));
        }

    }

    /// <summary>
    /// 发起兑换
    /// </summary>
    /// <param name="id">兑换列表中的Id.</param>
    /// <param name="num">兑换数量.</param>
    public void SendExchange(int id, int num)
    {
        // The item is not a request field; it travels as the context parameter so ResponseExchange
        // can hand the same id and count to refreshExchangeList.
        TournamentExchangeItem item = new TournamentExchangeItem();
        item.Id = id;
        item.Num = num;

        Notification notify = new Notification("PkExchangePrize", this);
        notify["pid"] = id;
        notify["num"] = num;
        notify["notification_connect_ui"] = true;
        notify["notification_context_parameter"] = item;

        notify.Send();
    }

    /// <summary>
    /// 返回兑换结果
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseExchange(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        // Each part is applied on its own: history, honour and player info are updated when their
        // key is present, and refreshExchangeList is sent in every case.
        getHistoryMap(jsonData);

        if (jsonData.ContainsKey("nowReward"))
        {
            Honour = int.Parse(jsonData["nowReward"].ToString());
        }

        if (jsonData.ContainsKey("playerInfo"))
        {
            Dictionary<string, object> playerInfo = jsonData["playerInfo"] as Dictionary<string, object>;
            getPlayerInfo(playerInfo);
        }

        TournamentExchangeItem tournamentExchange = (TournamentExchangeItem)notify["notification_context_parameter"];

        Notification notif = new Notification("refreshExchangeList", this);
        notif["notification_context_parameter"] = tournamentExchange;
        notif.Send(false);
    }

    /// <summary>
    /// 获取排行榜
    /// </summary>
    public void SendGetRankList()
    {
        Notification notify = new Notification("GetPkRankTopTen", this);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 返回排行榜数据
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseRankList(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        if (jsonData.ContainsKey("topTen"))
        {
            // A new list object is made on each reply rather than clearing the old one, so a
            // holder of the previous RankList reference keeps the old entries; the window opens
            // only when topTen is present.
            RankList = new List<TournamentEnemyItem>();

            List<object> topTenList = jsonData["topTen"] as List<object>;
            foreach (object topTenObj in topTenList)
            {
                Dictionary<string, object> topTen = topTenObj as Dictionary<string, object>;
                TournamentEnemyItem item = new TournamentEnemyItem(topTen);

                RankList.Add(item);
            }

            UIManager.Instance.OpenMutexUI(false, EnumUIType.theTournamentRankUI);
        }
    }

    /// <summary>
    /// 发送战斗信息
    /// </summary>
    public void SendRankBattle(bool isWin, string battleString)
    {
        Notification notify = new Notification("CreatePkInfo", this);
        // Depends on currentBattlePlayer set by BeginBattle. The result field is 0 for a win and 1
        // for a loss, and type is the stored opponent's EnemyType as an integer.
        notify["pkPlayerID"] = currentBattlePlayer.PlayerId;
        notify["result"] = isWin ? 0 : 1;
        notify["type"] = (int)currentBattlePlayer.EnemyType;
        notify["battleString"] = battleString;
        notify.Send();
    }

    public bool GetChallengerName(out string strName)
    {
        // Always returns true; the name comes from the opponent stored by BeginBattle.
        strName = currentBattlePlayer.PlayerName;
        return true;
    }

    /// <summary>
    /// 发送挑战结果
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponsePK(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // Player info, history and honour are updated only when playerInfo is present, but
        // battle_MessageBack is sent in every case.
        if (jsonData.ContainsKey("playerInfo"))
        {
            Dictionary<string, object> playerInfo = jsonData["playerInfo"] as Dictionary<string, object>;
            getPlayerInfo(playerInfo);
            getHistoryMap(jsonData);
            if (jsonData.ContainsKey("nowReward"))
            {
                Honour = int.Parse(jsonData["nowReward"].ToString());
            }

        }

        //复仇结果
        Notification notif = new Notification("battle_MessageBack", this);
        notif.Send(false);
    }

    /// <summary>
    /// 获取当前战斗信息
    /// </summary>
    /// <returns></returns>
    public TournamentEnemyItem GetCurrentBattleEnemyInfo()
    {
        // Returns null until BeginBattle has stored an opponent; afterwards it returns the last
        // one stored, which this class never clears.
        if (null == currentBattlePlayer)
        {
            return null;
        }

        return currentBattlePlayer;
    }

    #endregion
}

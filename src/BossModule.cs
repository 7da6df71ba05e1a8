/*
 * Runs the world boss feature. It sends the getBossInfo, inspire, challengeBoss, worldBossRevive
 * and getWorldBossShowList requests as MessageController notifications and handles the replies,
 * which OnLoad subscribes and OnRelease unsubscribes. Replies update a BossUnLockData or
 * BossLockData snapshot and public fields such as isOver, damage, rank, attackBouns, goodsList and
 * damageList. The inspire, revive and show-list handlers first call ResponseOverInfo, which reads
 * bossUnLockData, so a state-1 getBossInfo reply must have created it earlier. When the fight is
 * over, ResponseOverInfo fills the reward list and opens the settlement UI; otherwise the handler
 * updates the snapshot and sends ui_bossBattle_refrushData.
 */
using System;
using System.Collections.Generic;

public class BossModule : BaseObject, ILoadServerSourceData, IUpdate
{
    //世界Boss未解锁信息
    public BossUnLockData bossUnLockData;
    //世界Boss解锁信息
    public BossLockData bossLockData;
    //世界Boss级别
    public int bossLevel;
    //鼓舞是否成功
    public bool isInspireSuccess;
    //结算
    public bool isOver;
    //伤害
    public long damage;
    //伤害排行
    public int rank;
    //触发积极性任务的事件类型
    public int eventID;
    //世界boss攻击加成
    public float attackBouns;
    //是否是自动攻击
    public bool isAutoAttack;
    //是否打开了boss界面
    public bool isOpen;
    //邮件已经返回了
    public bool isMessageBack;
    //结算属性
    public Dictionary<int,GoodsBean> goodsList=new Dictionary<int,GoodsBean>(); 
    //世界BOSS前X伤害排行列表数据
    public List<WorldBossDamageInfo> damageList = new List<WorldBossDamageInfo>();
    //杀死boss的玩家姓名
    public string killName = string.Empty;
    //世界Boss倒计时ID
    public int countDowntimeID = -1;

    public BossModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // Each handler added here is removed under the same name in OnRelease, so the two lists
        // must be kept in step.
        MessageController.Instance.AddNotification("getBossInfo", ResponseGetBossInfo);
        MessageController.Instance.AddNotification("inspire", ResponseInspire);
        MessageController.Instance.AddNotification("challengeBoss", ResponseChallengeBoss);
        MessageController.Instance.AddNotification("worldBossRevive", ResponseWorldBossRevive);
        MessageController.Instance.AddNotification("getWorldBossShowList", ResponseGetWorldBossShowList);

        // Paired with UnRegisterUpdateObject in OnRelease.
        Game.Instance.RegisterUpdateObject(this);
       
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getBossInfo", ResponseGetBossInfo);
        MessageController.Instance.RemoveNotification("inspire", ResponseInspire);
        MessageController.Instance.RemoveNotification("challengeBoss", ResponseChallengeBoss);
        MessageController.Instance.RemoveNotification("worldBossRevive", ResponseWorldBossRevive);
        MessageController.Instance.RemoveNotification("getWorldBossShowList", ResponseGetWorldBossShowList);
        
        Game.Instance.UnRegisterUpdateObject(this);

        base.OnRelease();
    }

    #region ILoadServerSourceData 成员
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
    }

    public void ResetServerSource()
    {

    }
    #endregion ILoadServerSourceData 成员

    #region IFrame 成员
    public void OnUpdate(float ElapsedSeconds)
    {

    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }
    #endregion IFrame 成员

    /// <summary>
    /// The new modifier hides the base member rather than overriding it, so code that reaches this
    /// object through the base type sees the base value, not First.
    /// </summary>
    public new EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    #region Notification

    //发送请求世界Boss信息
    public void SendGetBossInfoMessage()
    {
        // Asks for boss info without opening a boss UI; the reply handler may then post a notice
        // instead.
        GetBossInfo(false);
    }

    public void GetBossInfo(bool isOpenBossUI = true)
    {
        // Cleared before each request because ResponseGetWorldBossShowList only appends; without
        // this, rankings from earlier fetches would pile up.
        damageList.Clear();
        Notification noti = new Notification("getBossInfo", this, null);
        noti["notification_connect_ui"] = true;
        // The flag travels with the notification and is read back, cast to bool, in
        // ResponseGetBossInfo.
        noti["notification_context_parameter"] = isOpenBossUI;
        noti.Send(true);
    }

    private void ResponseGetBossInfo(Notification notify)
    {
        // A direct cast, so every getBossInfo request must carry this key as a bool; GetBossInfo
        // always sets it.
        bool isOpenBossUI = (bool)notify["notification_context_parameter"];
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;

        // State 1 means the fight is open and the reply carries the full BossUnLockData fields;
        // any other state is treated as not yet open.
        int st = Int32.Parse(jd["state"].ToString());
        bossLevel = Int32.Parse(jd["level"].ToString());
        if (st == 1)
        {
            bossUnLockData = new BossUnLockData(jd);
            // Each inspire adds 5 to the bonus: 3 inspires give an attackBouns of 15.
            attackBouns = 5 * bossUnLockData.inspireNum;

            if (isOpenBossUI)//页面1do打开从客户端，默认为true
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theBossBattleUI);
            isOpen = true;

        }
        else
        {
            // If the boss UI already exists, bossLockData is not refreshed and isOpen keeps its
            // earlier value.
            BossUI _bossUI = UIManager.Instance.GetUI<BossUI>(EnumUIType.theBossUI);
            if (_bossUI == null)
            {
                bossLockData = new BossLockData(jd);
                if (isOpenBossUI)
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theBossUI);
                isOpen = false;
            }
        }
        // bossLockData is never cleared here, so once it is set, every later getBossInfo reply
        // registers a new countdown from it, state 1 replies included.
        if (bossLockData != null)
        {
            // Milliseconds left until the boss opens: a start of 1000000 with a server time of
            // 940000 gives 60000; a start time already past gives a negative value.
            long d = bossLockData.startTime - GameTimeManager.Instance.getServerTimeMilliSecond();
            GameDebug.Log("111 = " + GameTimeManager.Instance.getDateTime(bossLockData.startTime));
            GameDebug.Log("222 = " + GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond()));
            GameDebug.Log("333 = " + GameTimeManager.Instance.getServerTimeMilliSecond());
            countDowntimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, d);
        }

        // The notice is added only for requests made with isOpenBossUI false, as
        // SendGetBossInfoMessage makes, and only while countDowntimeID still holds its initial -1.
        if (isOpenBossUI == false && countDowntimeID == -1)////当从服务端发送来的时候，开启通知栏
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Boss , -2000, 1);
    }

    //发送鼓舞消息
    public void Inspire(int type)
    {
        Notification noti = new Notification("inspire", this, null);
        noti["notification_connect_ui"] = true;
        noti["inspireType"] = type;
        noti.Send(true);
    }

    private void ResponseInspire(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        // Reads the key exactly as succeess; bool.Parse accepts only True or False text, ignoring
        // case.
        isInspireSuccess = bool.Parse(jd["succeess"].ToString());
        // Runs before the isOver check, so the over flag, the rewards and the settlement UI are
        // handled before any inspire fields are applied.
        ResponseOverInfo(jd);
        if (!isOver)
        {
            if (bossUnLockData != null)
            {
                bossUnLockData.Inspire(jd);
                if (isInspireSuccess)//鼓舞成功
                {
                    // The bonus is recomputed only on success, while inspireNum was updated either
                    // way by the call above.
                    attackBouns = 5 * bossUnLockData.inspireNum;
                }          
            }
            if (isInspireSuccess)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30044));
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30045));
            }
            Notification noti = new Notification("ui_bossBattle_refrushData", this, null);
            noti.Send(false);
        }
    }
    //发送挑战伤害值
    public void ChallengeBoss(long damage)
    {
        // Cleared here and set again at the start of ResponseChallengeBoss, so it stays false
        // while a challenge is waiting for its reply.
        isMessageBack = false;
        Notification noti = new Notification("challengeBoss", this, null);
        noti["notification_connect_ui"] = true;
        noti["damage"] = damage;
        // A manual attack passes SendDungeonStartMessageCancelCallback to Send; an auto attack
        // sends without it.
        if (isAutoAttack)
            noti.Send(true);
        else
            noti.Send(true, true, new System.EventHandler(this.SendDungeonStartMessageCancelCallback));
    }

    private void ResponseChallengeBoss(Notification notify)
    {
        isMessageBack = true;
        Notification notifyBack = new Notification("battle_MessageBack", this, null);
        notifyBack.Send(false);//此条通知是每次消息回来时发送，设置为false以解决界面刷新时可能的BUG

        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        // For auto attacks, ResponseOverInfo reads this same key again below.
        if (jd.ContainsKey("eventID"))
        {
            eventID = int.Parse(jd["eventID"].ToString());
        }
        // Auto attacks go through ResponseOverInfo, which also opens the settlement UI when the
        // fight is over; the manual branch repeats its parsing but does not open that UI.
        if (isAutoAttack)
        {
            ResponseOverInfo(jd);
        }
        else
        {
            isOver = bool.Parse(jd["over"].ToString());
            // Copies the damage and rank held from before this reply, because
            // bossUnLockData.ChallengeBoss runs later and only when not over; it needs
            // bossUnLockData from an earlier state-1 reply.
            damage = bossUnLockData.damage;                        //第一次是否攻击就杀死boss，此时damege属于0                                                              
            rank = bossUnLockData.rank;
            if (isOver)
            {
                if (jd.ContainsKey("killName"))
                {
                    killName = jd["killName"].ToString();
                }

                if (jd.ContainsKey("goodsList"))
                {
                    goodsList.Clear();
                    List<object> djd = jd["goodsList"] as List<object>;
                    for (int i = 0; i < djd.Count; i++)
                    {
                        GoodsBean gb = GoodsBean.GetGoodsBean(djd[i] as Dictionary<string, object>);
                        // Keyed by pid through Add, so two goods with the same pid in one reply
                        // throw ArgumentException.
                        goodsList.Add(gb.pid , gb);
                    }
                }
            }
        }
        if (!isOver)
        {
            if (bossUnLockData != null)
            {
                bossUnLockData.ChallengeBoss(jd);
            }
            // Only auto attacks post the refresh here; manual attacks get only the
            // battle_MessageBack sent at the top.
            if (isAutoAttack)
            {
                Notification noti = new Notification("ui_bossBattle_refrushData", this, null);
                noti.Send(false);
            }
        }
    }

    //世界Boss ui展示页面发送复活消息
    public void WorldBossRevive()
    {
        Notification noti = new Notification("worldBossRevive", this, null);
        noti["notification_connect_ui"] = true;
        noti.Send(true);
    }

    private void ResponseWorldBossRevive(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        ResponseOverInfo(jd);
        // When the fight is over, ResponseOverInfo has already opened the settlement UI, and the
        // snapshot update and refresh are skipped.
        if (!isOver)
        {
            if (bossUnLockData != null)
            {
                bossUnLockData.WorldBossRevive(jd);
            }
            Notification noti = new Notification("ui_bossBattle_refrushData", this, null);
            noti.Send(false);
        }
    }

    //获取世界Boss界面ui伤害信息
    public void WorldBossShowList()
    {
        Notification noti = new Notification("getWorldBossShowList", this, null);
        // Sends the current server time in milliseconds as startTime with the request.
        noti["startTime"] = GameTimeManager.Instance.getServerTimeMilliSecond();
        noti.Send(true);
    }

    private void ResponseGetWorldBossShowList(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        ResponseOverInfo(jd);
        if (!isOver)
        {
            if (bossUnLockData != null)
            {
                bossUnLockData.GetWorldBossShowList(jd);
            }

            // Rows are appended to damageList; only GetBossInfo clears it.
            if (jd.ContainsKey("damageList"))
            {
                List<object> djd = jd["damageList"] as List<object>;
                for (int i = 0; i < djd.Count; i++)
                {
                    WorldBossDamageInfo wi = new WorldBossDamageInfo(djd[i] as Dictionary<string, object>);
                    damageList.Add(wi);
                }
            }
            Notification noti = new Notification("ui_bossBattle_refrushData", this, null);
            noti.Send(false);
        }
    }

    //处理广播方式的数据
    private void ResponseOverInfo(Dictionary<string, object> jd)
    {
        isOver = bool.Parse(jd["over"].ToString());
        // Copied before any reply fields are applied, so these are the values from the previous
        // update; bossUnLockData must already exist.
        damage = bossUnLockData.damage;
        rank = bossUnLockData.rank;
        if (jd.ContainsKey("eventID"))
        {
            eventID = int.Parse(jd["eventID"].ToString());
        }
        if (isOver)
        {
            if (jd.ContainsKey("killName"))
            {
                killName = jd["killName"].ToString();
            }

            if (jd.ContainsKey("goodsList"))
            {
                goodsList.Clear();
                List<object> djd = jd["goodsList"] as List<object>;
                for (int i = 0; i < djd.Count; i++)
                {
                    GoodsBean gb = GoodsBean.GetGoodsBean(djd[i] as Dictionary<string, object>);
                    goodsList.Add(gb.pid , gb);
                }
            }
            // Reached only when the fight is over, so every handler that calls this method opens
            // the settlement UI on the final reply.
            UIManager.Instance.OpenMutexUI(false , EnumUIType.theBossAccountUI);
        }
    }

    #endregion Notification

    #region event

    /// <summary>
    /// Passed to Send by manual ChallengeBoss calls; it posts battle_MessageCancelCallback locally.
    /// </summary>
    private void SendDungeonStartMessageCancelCallback(object obj, System.EventArgs ea)
    {
        Notification notify = new Notification("battle_MessageCancelCallback", this, null);
        notify.Send(false);//此条通知是每次消息回来时发送，设置为false以解决界面刷新时可能的BUG
    }


    #endregion event
}

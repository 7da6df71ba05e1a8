/*
 * Runs the on-screen overlay for a battle scene: the turn counter, the battle-speed arrows, the
 * retreat/fast-end, retry and name buttons, and the round and opening-animation hints. OnLoad
 * fetches the modules, wires the buttons, and subscribes to the current BattleScene's SceneNotify
 * and to the "battle_MessageCancelCallback" message. It also restores the saved speed index for
 * this server and player into Time.timeScale, and builds the tip widget, plus the tree widget for
 * PVEActivityTreeScene. Scene notifications then drive the counters, HP bars and animations, and
 * open the fast-end window each round. OnRelease resets Time.timeScale to 1, unsubscribes, and
 * writes the speed index back and saves it.
 */
using UnityEngine;
using System;

/// <summary>
/// 战斗界面
/// </summary>

public class BattleUI : BaseUI
{
#region UI组件定义

    //撤退按钮
    public UIButton button_Login = null;
    //加速按钮
    public UIButton button_Accelerate = null;
    //按钮回调
    public UIButton button_MessageCallback = null;
    //显示士兵详细按钮
    public UIButton button_Name = null;


    //是否显示名字
    bool isShowName = false;
    //开战图片
    public UISprite sprite_Begin = null;
    //移动图片
    public UISprite sprite_Move = null;
    //加速图片
    public UISprite[] sprite_AccelerateSpeed = null;
    //回合数
    public UILabel label_TurnCount = null;
    //落宝数量
    public UILabel label_DropCount = null;

#endregion
	
	//是否能立即结束
    bool canFastEnd = false;

    //当前战斗场景
    BattleScene currentScene = null;
    
    //副本模块
    PVEModule pveModule;
    
    //VIP模块
    VipModule vipModule;
    
    /// <summary>
    /// Its currentBattleType separates test battles, which skip the fast-end and speed-level
    /// checks, from editor battles, which shift the main panel.
    /// </summary>
    HeroModule heroModule;

    //新手引导用隐藏快速推荐
    bool isHideFastEnd = false;
    
    //才神爷副本的伤害与倒计时控件
    public TreeBattleCellUI treeBattleCellUI = null;
    
    //战斗轮数与名称提示ui
    public BattleTipCellUI battleTipCellUI = null;


    //加速倍数的下标
    int accelerateSpeedIndex = 0;
	
	public BattleUI()
	{
	}
	
	public override EnumUIType GetUIType()
    {
    	return EnumUIType.theBattleUI;
    }
	
	/// <summary>
    /// 设置UI
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        // Any parameter makes the first one a required bool; a non-bool first value makes the cast
        // throw. Passing parameters also hides the retreat button.
        if (uiParams != null && uiParams.Length > 0)
        {
            isHideFastEnd = (bool)uiParams[0];
            button_Login.gameObject.SetActive(false);
        }
        
        // The base call runs after the local fields are set, so they are already in place for
        // whatever the base class does next.
        base.SetUI(uiParams);
    }
	
	   /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        // The three modules are fetched here and not in the constructor; every handler below
        // relies on them, so OnLoad must run before any click or scene notification.
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        
        //添加点击事件
        UIManager.SetButtonEventHandler(button_Login.gameObject, EnumButtonEvent.OnClick, 
        	ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_Accelerate.gameObject, EnumButtonEvent.OnClick, 
        	ButtonOnClick_Accelerate, null, null);
        UIManager.SetButtonEventHandler(button_MessageCallback.gameObject, EnumButtonEvent.OnClick, 
        	ButtonOnClick_MessageCallback, null, null);
        UIManager.SetButtonEventHandler(button_Name.gameObject, EnumButtonEvent.OnClick, 
        	ButtonOnClick_Name, null, null);

        //加入场景消息监听
        currentScene = Game.Instance.CurrentScene as BattleScene;
        // The cast uses as, so a current scene that is not a BattleScene leaves currentScene null
        // and this subscription throws; OnLoad therefore requires a battle scene.
        currentScene.SceneNotify += HandleSceneNotify;

        //加入通信失败监听
        MessageController.Instance.AddNotification("battle_MessageCancelCallback", MessageCancelCallback);

        button_MessageCallback.gameObject.SetActive(false);

        // The turn label starts at 0/max until the first TurnBegin notification sets a real value.
        label_TurnCount.text = "0/" + currentScene.maxTurnCount.ToString();

        //加速度播放开关
        string key = LoginData.Instance.currSelectServerId.ToString() + "_" + LoginData.Instance.PlayerID.ToString();
        // The key joins the server id and player id, e.g. server 3 and player 1001 give "3_1001",
        // so each account on each server keeps its own speed. A new key is seeded with index 0.
        accelerateSpeedIndex = 0;
        if (BattleDataManager.accelerateSpeedIndexs.ContainsKey(key))
        {
            accelerateSpeedIndex = BattleDataManager.accelerateSpeedIndexs[key];
        }
        else
        {
            BattleDataManager.accelerateSpeedIndexs.Add(key, 0);
        }
        Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        //开始时播放的箭头
        sprite_AccelerateSpeed[accelerateSpeedIndex].gameObject.SetActive(true);
        // The arrow sprites are addressed modulo 3, which assumes exactly three of them. For
        // example, index 1 shows sprite 1 and hides sprites 2 and 0.
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 1) % 3].gameObject.SetActive(false);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 2) % 3].gameObject.SetActive(false);
        isShowName = BattleDataManager.isShowName;

        //特判是否调了代码，调了代码，需要将战斗界面移动至中间
        if (MainPanel != null && heroModule.currentBattleType == EnumBattleType.MethodEditor)
        {
            //调了代码需要将战斗界面移动至中间
            MainPanel.gameObject.transform.localPosition = new Vector3(-268, 0f, 0f);
        }

        //才神爷倒计时显示
        if (currentScene is PVEActivityTreeScene)
        {
            GameObject go = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheCaiShenYeBattleCellUI") as GameObject;
            GameObject g = UnityEngine.Object.Instantiate(go) as GameObject;
            treeBattleCellUI = g.GetComponent<TreeBattleCellUI>();
            PVEActivityTreeScene s = currentScene as PVEActivityTreeScene;
            s.treeBattleCellUI = treeBattleCellUI;
            // Unlike the editor check above, this parenting does not test MainPanel for null, so
            // the tree scene needs a main panel. The scene gets the same widget instance shown
            // here.
            g.transform.parent = MainPanel.transform;
            g.transform.localPosition = new Vector3(0, 70, 0);
            g.transform.localScale = new Vector3(1, 1, 1);
        }
        
        //战斗轮数与名称提示ui
        GameObject go2 = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBattleTiShiCellUI") as GameObject;
        go2 = UnityEngine.Object.Instantiate(go2) as GameObject;
        battleTipCellUI = go2.GetComponent<BattleTipCellUI>();
        // The tip widget is created hidden; RoundEnd shows it and RoundBegin hides it again.
        battleTipCellUI.gameObject.SetActive(false);
        go2.transform.parent = MainPanel.transform;
        go2.transform.localPosition = new Vector3(0, 0, 0);
        go2.transform.localScale = new Vector3(1, 1, 1);
        
        //达到某特殊等级，直接添加箭头动作
        string str = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        // int.Parse throws if the level property is not an integer string.
        int level = int.Parse(str);
        // Only at level exactly 5 with the slowest speed selected does the accelerate button get a
        // jump effect; the first accelerate click destroys it.
        if (level == 5 && accelerateSpeedIndex == 0)
        {
            PlayJumpEffect p = button_Accelerate.gameObject.AddComponent<PlayJumpEffect>();
            p.changeTransform = button_Accelerate.gameObject.transform;
        }

        base.OnLoad();
	}

    /// <summary>
    /// 开始
    /// </summary>
    protected override void OnStart()
    {
        // Both sprites start hidden; BattleBegin shows the opening sprite, and the tween callbacks
        // hide it again.
        sprite_Move.gameObject.SetActive(false);
        sprite_Begin.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
    

    /// <summary>
    /// 逻辑释放
    /// </summary>
    protected override void OnRelease()
    {
        //还原加速倍数
        Time.timeScale = 1;

        // This mirrors the subscriptions made in OnLoad; skipping it would leave the scene and
        // message controller calling into a released UI.
        currentScene.SceneNotify -= HandleSceneNotify;
        MessageController.Instance.RemoveNotification("battle_MessageCancelCallback", MessageCancelCallback);
        // This rebuilds the same server_player key as OnLoad, so the index chosen during this
        // battle is what the next battle restores.
        string key = LoginData.Instance.currSelectServerId.ToString() + "_" + LoginData.Instance.PlayerID.ToString();
        if (BattleDataManager.accelerateSpeedIndexs.ContainsKey(key))
        {
            BattleDataManager.accelerateSpeedIndexs[key] = accelerateSpeedIndex;
        }
        else
        {
            BattleDataManager.accelerateSpeedIndexs.Add(key, accelerateSpeedIndex);
        }
        BattleDataManager.SaveBattleConfigData();
        base.OnRelease();
    }
    
    
    /// <summary>
    /// 撤退按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
    	// canFastEnd becomes true only on RoundBegin and is cleared after a successful
    	// FastEndRound, so a click is ignored before the first round and again until the next
    	// round begins.
    	if (canFastEnd == false)
    	{
    		//正战斗状态下，不准推荐
    		return;
    	}
    	
    	//非试玩局需判定15级以上以及VIP6以上才能使用一键战斗
        if (heroModule.currentBattleType != EnumBattleType.Test)
        {
            //判定是否为普通性PVE副本
            if (currentScene is PVENormalScene || currentScene is SpecialHideScene)
            {
                // In normal and hidden-special scenes, when the scene reports it cannot fast-end,
                // the player needs both VIP 6 and level 15, otherwise a tip is shown. When it can,
                // only scenes whose triggerIDs is empty or exactly "10132" pass; any other value
                // shows the same tip.
                if (!currentScene.CanFastEnd())
                {
                    //挑战副本的情况下，查看是否满足特殊关卡的条件
                    if (vipModule.GetVipLevel() < 6 || int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)) < 15)
                    {
                        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30076));
                        return;
                    }
                }
                else
                {
                    //特殊副本限制
                    bool isSpecial = false;
                    BattleSceneData battleSceneData = currentScene.sceneData as BattleSceneData;
                    if (battleSceneData.triggerIDs == string.Empty
                        || battleSceneData.triggerIDs == "10132")
                    {
                        isSpecial = false;
                    }
                    else
                    {
                        isSpecial = true;
                    }

                    if (isSpecial)
                    {
                        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30076));
                        return;
                    }
                }
            }
        }

        // If FastEndRound returns false, canFastEnd stays true so the player can try again in the
        // same round.
        if (currentScene.FastEndRound())
        {
            canFastEnd = false;
        }
    }

    void ButtonOnClick_Accelerate(ButtonScript obj, object args, object param1, object param2)
    {
        string str = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        int level = int.Parse(str);

        //检测是否为试玩局
        if (heroModule.currentBattleType == EnumBattleType.Test)
        {
            // A test battle counts as level 41, which unlocks all three speed steps.
            level = 41;
        }
        
        if (level >= 40)
        {
            // At level 40 or above the index cycles 0, 1, 2, 0.
            accelerateSpeedIndex++;
            accelerateSpeedIndex %= 3;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }
        else if (level >= 5)
        {
            // From level 5 to 39 the index cycles between 0 and 1, with a tip shown when leaving
            // index 1. A saved index of 2 from a higher tier becomes 3 % 2 = 1.
            if (accelerateSpeedIndex == 1)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30221));
            }
            accelerateSpeedIndex++;
            accelerateSpeedIndex %= 2;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30075));
            accelerateSpeedIndex++;
            // Any value modulo 1 is 0, so below level 5 the speed stays at index 0 and only the
            // tip is shown.
            accelerateSpeedIndex %= 1;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }

        //播放箭头
        sprite_AccelerateSpeed[accelerateSpeedIndex].gameObject.SetActive(true);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 1) % 3].gameObject.SetActive(false);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 2) % 3].gameObject.SetActive(false);
        
        //箭头跳跃停止播放
        PlayJumpEffect p = button_Accelerate.gameObject.GetComponent<PlayJumpEffect>();
        // This removes the level-5 jump effect added in OnLoad once the player has pressed the
        // button.
        if (p != null)
        {
            UnityEngine.Object.Destroy(p);
            p = null;
        }
    }
    
    
    /// <summary>
    /// 处理场景消息
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="type"></param>
    /// <param name="content"></param>
    public void HandleSceneNotify(BaseScene sprite, EnumSceneNotifyType type, object content)
    {
        // NextRound needs no UI change and falls through to break.
        switch (type)
        {
            case EnumSceneNotifyType.NextRound:
                break;
            case EnumSceneNotifyType.BattleBegin:
                {
                    sprite_Begin.gameObject.SetActive(true);
                    // The opening sprite scales from (400,180,4) to (100,45,1) over 0.2 s while
                    // fading in over 0.1 s. The fade-in tween is destroyed after 0.2 s, and a
                    // second tween fades it out after a 0.5 s delay. Because ignoreTimeScale is
                    // false, all of these speed up with the chosen battle speed. The last tween's
                    // onFinished hides the sprite.
                    TweenScale ts = sprite_Begin.gameObject.AddComponent<TweenScale>();
                    ts.ignoreTimeScale = false;
                    ts.from = new Vector3(400, 180, 4);
                    ts.to = new Vector3(100, 45, 1);
                    ts.duration = 0.2f;
                    ts.method = UITweener.Method.EaseIn;
                    ts.Play(true);
                    TweenAlpha ta = sprite_Begin.gameObject.AddComponent<TweenAlpha>();
                    ta.ignoreTimeScale = false;
                    ta.from = 0f;
                    ta.to = 1f;
                    ta.duration = 0.1f;
                    ta.method = UITweener.Method.EaseIn;
                    ta.Play(true);
                    UnityEngine.Object.Destroy(ta, 0.2f);
                    ta = sprite_Begin.gameObject.AddComponent<TweenAlpha>();
                    ta.ignoreTimeScale = false;
                    ta.from = 1f;
                    ta.to = 0f;
                    ta.delay = 0.5f;
                    ta.duration = 0.1f;
                    ta.method = UITweener.Method.EaseIn;
                    ta.Play(true);
                    ta.onFinished += BeginButtonShowFinished;
                }
                break;
            case EnumSceneNotifyType.RoundBegin:
                // Each round start reopens fast end, reapplies the current name-display choice to
                // the scene's sprites, and hides the round tip.
                canFastEnd = true;
                currentScene.ShowSpriteName(isShowName);
                battleTipCellUI.gameObject.SetActive(false);
                break;
            case EnumSceneNotifyType.RoundEnd:
                {
                    //防止超出场景最大回合值 且 rid 10132 没人物加载，回合不增加的bug
                    if (currentScene.GetCurrentRoundCount() + 1 <= currentScene.GetMaxRoundCount())
                    {
                        battleTipCellUI.gameObject.SetActive(true);
                        battleTipCellUI.lable_round.text = (currentScene.GetCurrentRoundCount() + 1) + "/" + currentScene.GetMaxRoundCount();
                        battleTipCellUI.lable_name.text = (currentScene.sceneData as BattleSceneData).DungeonName();
                        TweenAlpha[] ta = battleTipCellUI.GetComponents<TweenAlpha>();
                        for (int i = 0; i < ta.Length; i++)
                        {
                            ta[i].Reset();
                            ta[i].enabled = true;
                        }
                    }
                    //回合结束需要修改tuen
                    label_TurnCount.text = "0/" + currentScene.maxTurnCount.ToString();

                }
                break;
            case EnumSceneNotifyType.AddHpBar:
                {
                    // The content must be a FightSprite. A new HPBar prefab is added under the
                    // main panel, handed to that sprite, and stretched by 1.3 on the y axis.
                    GameObject go = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/HPBar") as GameObject;
                    go = NGUITools.AddChild(MainPanel.gameObject, go);
                    FightSprite sprite_ = content as FightSprite;
                    sprite_.SetHPBar(go.GetComponent<HpBar>());
                    go.transform.localScale = new Vector3(1, 1.3f, 1);
                }
                break;
            case EnumSceneNotifyType.TurnBegin:
                {
                    BattleDataManager bd = ModuleManager.Instance.GetModule<BattleDataManager>();
                    // The label shows CurrentTurnIndex + 1, capped at maxTurnCount; with a maximum
                    // of 5, index 2 shows "3/5" and index 5 shows "5/5". The tree widget shows the
                    // turns left as max minus index, e.g. 5 - 2 = 3, or 0 once the index exceeds
                    // the maximum.
                    label_TurnCount.text = ((bd.CurrentTurnIndex + 1) > currentScene.maxTurnCount ? currentScene.maxTurnCount : (bd.CurrentTurnIndex + 1)) + "/" + currentScene.maxTurnCount.ToString();
                    //修改剩余回合数
                    if (treeBattleCellUI != null)
                    {
                        treeBattleCellUI.lable_TurnCount.text = (bd.CurrentTurnIndex > currentScene.maxTurnCount ? 0 : currentScene.maxTurnCount - bd.CurrentTurnIndex).ToString();
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Set as onFinished of the fade-out tween in BattleBegin, so the opening sprite is hidden only
    /// after its fade completes.
    /// </summary>
    public void BeginButtonShowFinished(UITweener tween)
    {
        sprite_Begin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the move sprite back at the panel origin before hiding it, so its next showing starts
    /// from a known position.
    /// </summary>
    public void MoveButtonShowFinished(UITweener tween)
    {
        sprite_Move.gameObject.transform.localPosition = Vector3.zero;
        sprite_Move.gameObject.SetActive(false);
    }

    //按钮回调
    void ButtonOnClick_MessageCallback(ButtonScript obj, object args, object param1, object param2)
    {
        // The retry button is hidden before resending, so a second click cannot send the dungeon
        // start message twice; a later cancel notification shows it again.
        button_MessageCallback.gameObject.SetActive(false);
        currentScene.DoSendDungeonStartMessage();
    }
    
    //消息回调
    /// <summary>
    /// 消息回调
    /// </summary>
    /// <param name="notify"></param>
    void MessageCancelCallback(Notification notify)
    {
        // Called for each "battle_MessageCancelCallback" notification registered in OnLoad; it
        // offers the retry button.
        button_MessageCallback.gameObject.SetActive(true);
    }

    //按钮点击事件  显示隐藏士兵详细名字
    void ButtonOnClick_Name(ButtonScript obj, object args, object param1, object param2)
    {
        // The choice is written to the static BattleDataManager.isShowName, which the next OnLoad
        // reads back.
        isShowName = !isShowName;
        currentScene.ShowSpriteName(isShowName);
        //实时的存储配置文件
        BattleDataManager.isShowName = isShowName;
    }

    /// <summary>
    /// Lets other code reapply the current name setting, for example after new sprites appear,
    /// without toggling it.
    /// </summary>
    public void ShowSpriteName()
    {
        currentScene.ShowSpriteName(isShowName);
    }
}

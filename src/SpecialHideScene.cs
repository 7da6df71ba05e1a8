/*
 * Runs the special hidden levels as a fast-endable battle whose rounds are computed locally.
 * isBattleMessageBack is set before the base load. Each BeginRound computes the battle, and after
 * a short countdown DoNotSendMessageBack posts a battle_MessageBack notification itself. battleEnd
 * may grant a hero skin by chance and otherwise returns to the main city.
 */
using System;
using UnityEngine;
/// <summary>
/// 特殊的隐藏关卡（3级）
/// </summary>
public class SpecialHideScene : FastEndBattleScene
{
    public SpecialHideScene()
        : base()
    {
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    protected override void OnLoad()
    {
        // Set before base.OnLoad so the base load already sees the battle message as returned.
        isBattleMessageBack = true;
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        sceneData = new SpecialHideSceneData();
        sceneData.scene = this;
        sceneData.Load();
    }


    public override void OnUpdate(Single ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region 实现父类的虚方法

    public override void battleEnd(bool isSuccess)
    {
        PVEModule pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        DungeonPrototype dungeonProto = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(pveModule.currBattleSmallLevel);
        // Without a prototype for the current small level no reward is rolled, and the player goes
        // straight to the main city.
        if (dungeonProto == null)
        {
            Game.Instance.ChangeScene(EnumSceneType.MainCity);
            base.battleEnd(isSuccess);
            return;
        }

        bool isGetSkin = false;
        HideLevelModule hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();
        HeroSkinModule skinModule = ModuleManager.Instance.GetModule<HeroSkinModule>();
        // The normal special level rolls for the skin only on victory; the developers level below
        // rolls whatever the result.
        if (dungeonProto.PrototypeId == HideLevelModule.specialHideNormalLevelSmallId && isSuccess)
        {
            if (hideLevelModule.IsRandomProcRate(1, HideLevelModule.normalLevelSkinProbability))
            {
                isGetSkin = true;
                skinModule.SendChangeHeroSkinData(1, 10204, 1);
            }
        }
        else if (dungeonProto.PrototypeId == HideLevelModule.specialHideDevelopersLevelSmallId)
        {
            if (hideLevelModule.IsRandomProcRate(1, HideLevelModule.developersLeveSkinProbability))
            {
                isGetSkin = true;
                skinModule.SendChangeHeroSkinData(1, 10204, 2);

            }
          
        }
        // The player stays in the scene only when a skin was sent.
        if (!isGetSkin)
        {
            Game.Instance.ChangeScene(EnumSceneType.MainCity);
        }
       

        base.battleEnd(isSuccess);


    }

    protected override void BeginRound()
    {
        GameConfigData.Instance.Ignore(false);
        this.isRoundEnd = false;
        this.isFastEnd = false;
        this.roundIndex++;
        this.isVictory = false;
        this.currentActionSprite = null;
        this.CreateFightSprite();
        this.battleDataManager.InitBattleData();
        this.CreateSpriteBattleData();
        this.PreCalculate();
        this.battleData = this.battleDataManager.ToString();
        GameDebug.LogWarning(this.battleData);
        // Registers a CountDown_MSecond timer of 10 whose callback is DoNotSendMessageBack;
        // DoNotify runs right after without waiting for it.
        CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond,
            10L, DoNotSendMessageBack, null);
        DoNotify(EnumSceneNotifyType.NextRound, this.roundIndex);
    }

    public void DoNotSendMessageBack(System.Object obj, CountDownTimeEventArgs args)
    {
        //不要因为通信阻挡住放关行为，发送一个无关痛痒的消息
        Notification notification = new Notification("battle_MessageBack", this, null);
        notification.Send(false);
    }
	
	public override Boolean CanFastEnd() {
        return true;
    }
    #endregion

}

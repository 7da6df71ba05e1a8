/*
 * Shows the victory screen after either a treasure snatch or an arena battle, with the first SetUI
 * parameter choosing which. SetUI stores the screen to return to and, for a snatch, the target
 * shard id; OnLoadData relies on both to fill in names, fight values, silver and experience, and
 * to decide whether the shard was won. The player picks one of three reward cards:
 * ButtonOnClick_Select reveals the drawn item, and the "ui_TreasureDebris_Select" notification
 * then fills the other cards and enables the buttons, which stay disabled until then. Confirm,
 * playback, snatch-again and the server replies each route onward and close this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 夺宝胜利
/// </summary> 
public class SnatchWinUI : BaseUI
{
    public UILabel lable_SelfName;
    public UILabel lable_SnatchOpposite;
    public UIPanel panel_AlreadySnagged;
    public UILabel lable_AlreadySnagged;
    public UILabel lable_Obtain;
    public UIPanel panel_NoSnagged;
    public UIButton button_AgainSnagged;
    public UIButton button_Confirm;

    public UIButton button_Share;
    public UIButton button_PlayBack;
    public UILabel lable_SilverCoin;
    public UILabel lable_Exp;

    public UILabel lable_SelfFightValue;
    public UILabel lable_EnemyFightValue;

    /// <summary>
    /// 当前返回的UI类型
    /// </summary>
    EnumUIType backType;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePlunderInfoWinUI;
    }

    SnatchModule snatchModule;
    ArenaModule arenaModule;
    PlayerModule playerModule;
    /// <summary>
    /// Assigned only when backType is theTreasureSnatchUI; it is compared with reward Pids and the
    /// drawn ItemId, and is passed back when the snatch screen for the same shard reopens.
    /// </summary>
    int plundshardId;
    /// <summary>
    /// Becomes true when the snatch reward list contains the target shard; together with isDraw it
    /// decides whether leaving goes to the snatch list or back to this shard's opponents, and it is
    /// passed to playback.
    /// </summary>
    bool isPlunderInfo = false;
    /// <summary>
    /// True when the first drawn card-draw entry is the target shard; it also keeps the
    /// snatch-again button disabled after the reveal.
    /// </summary>
    bool isDraw = false;
    /// <summary>
    /// Every entry must be assigned before OnLoad, because each entry's select button is
    /// dereferenced there to register its click handler.
    /// </summary>
    public SelectReward[] reward = new SelectReward[3];
    protected override void OnLoad()
    {
        freeDrawList = new List<DrawInfoItemData>();
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        for (int i = 0; i < reward.Length; i++)
        {
            // The card index i travels as param1, which ButtonOnClick_Select casts back to int to
            // know which card was picked.
            UIManager.SetButtonEventHandler(reward[i].button_Select.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Select, i, null);
        }
        UIManager.SetButtonEventHandler(button_Confirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confirm, true, null);
        UIManager.SetButtonEventHandler(button_Share.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Share, null, null);
        UIManager.SetButtonEventHandler(button_PlayBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PlayBack, true, null);
        // These three subscriptions are removed in OnRelease under the same names and handlers.
        MessageController.Instance.AddNotification("ui_TreasureDebris_Select", RewardGoosClick);
        MessageController.Instance.AddNotification("getPkInfo", ResponseChallengerInfo);
        MessageController.Instance.AddNotification("checkCanPlunder", ResponseHaveTreasureDebris);
        // All four buttons stay disabled until RewardGoosClick runs after the card reveal, so the
        // player must pick a card before leaving.
        button_AgainSnagged.isEnabled = false;
        button_Confirm.isEnabled = false;
        button_Share.isEnabled = false;
        button_PlayBack.isEnabled = false;
        if (GamePlatform.Instance.IsIosAppStore()) Utilities.SetObjIsActive(button_Share.gameObject,false);

        // The returned id is kept so OnDoDestroy can delete this effect.
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightWin, null);
        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        lable_SelfFightValue.text = "" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        lable_EnemyFightValue.text = "" + Utilities.CalcEnemyFightValue();

        lable_SelfName.text = "" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        if (backType == EnumUIType.theTreasureSnatchUI)
        {
            PlunderInfo plunderInfo = snatchModule.GetPlundInfo();
            if (plunderInfo != null)
            {
                lable_SnatchOpposite.text = "" + plunderInfo.Name;
            }

            List<GoodsBean> unspecifiedList = snatchModule.GetPlunderInfoRewardList();
            for (int i = 0; i < unspecifiedList.Count; i++)
            {
                if (unspecifiedList[i].Pid == (int)EnumBaseProperties.Silver)
                {
                    lable_SilverCoin.text = "" + unspecifiedList[i].Num;
                }
                else if (unspecifiedList[i].Pid == (int)EnumBaseProperties.MajorExp)
                {
                    // Experience is scaled by playerStatusExpTimes, while silver is not; for
                    // example Num 50 with a multiplier of 2 shows 100.
                    lable_Exp.text = "" + unspecifiedList[i].Num * playerModule.playerStatusExpTimes;
                }
                else if (unspecifiedList[i].Pid == plundshardId)
                {
                    isPlunderInfo = true;
                    panel_AlreadySnagged.gameObject.SetActive(true);
                    panel_NoSnagged.gameObject.SetActive(false);
                    TalismanComposePrototype talismanPro = PrototypeManager.Instance.GetPrototype<TalismanComposePrototype>(unspecifiedList[i].Pid);
                    if (talismanPro != null)
                    {
                        lable_AlreadySnagged.text = "" + Utilities.GetQualityColorStr(talismanPro.Quality) + talismanPro.Name;
                    }
                }
            }
            if (!isPlunderInfo)
            {
                List<DrawInfoItemData> drawInfoList = snatchModule.GetDrawInfoList();
                List<DrawInfoItemData> drawInfo = drawInfoList.Where(p => p.IsDraw).ToList();
                // Only the first entry marked IsDraw is checked; isDraw becomes true when the card
                // draw itself yields the target shard.
                if (drawInfo != null && drawInfo.Count > 0) isDraw = (drawInfo[0].ItemId == plundshardId);
                panel_AlreadySnagged.gameObject.SetActive(false);
                panel_NoSnagged.gameObject.SetActive(true);
                // The snatch-again click handler is registered only in this not-won snatch branch.
                UIManager.SetButtonEventHandler(button_AgainSnagged.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AgainSnagged, true, null);
            }
        }
        else if (backType == EnumUIType.theArenaUI)
        {
            string chanllengerName = string.Empty;
            // The opponent label is written only when GetChallengerName reports success; otherwise
            // it keeps its previous text.
            if (arenaModule.GetChallengerName(out chanllengerName))
            {
                lable_SnatchOpposite.text = "" + chanllengerName;
            }

            List<GoodsBean> unspecifiedList = arenaModule.GetArenaBattleRewardList();
            for (int i = 0; i < unspecifiedList.Count; i++)
            {
                if (unspecifiedList[i].Pid == (int)EnumBaseProperties.Silver)
                {
                    lable_SilverCoin.text = "" + unspecifiedList[i].Num;
                }
                else if (unspecifiedList[i].Pid == (int)EnumBaseProperties.MajorExp)
                {
                    lable_Exp.text = "" + unspecifiedList[i].Num * playerModule.playerStatusExpTimes;
                }
            }
            // Arena wins reuse the won panel but hide all its children, then show lable_Obtain
            // afterwards so it stays visible even if it is one of those children.
            panel_AlreadySnagged.gameObject.SetActive(true);
            panel_NoSnagged.gameObject.SetActive(false);
            foreach (Transform child in panel_AlreadySnagged.transform)
            {
                child.gameObject.SetActive(false);
            }
            lable_Obtain.gameObject.SetActive(true);
        }
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_TreasureDebris_Select", RewardGoosClick);
        MessageController.Instance.RemoveNotification("getPkInfo", ResponseChallengerInfo);
        MessageController.Instance.RemoveNotification("checkCanPlunder", ResponseHaveTreasureDebris);
        base.OnRelease();
    }

    /// <summary>
    /// Holds the draw entries that were not drawn, collected in ButtonOnClick_Select and shown on
    /// the unpicked cards by RewardGoosClick.
    /// </summary>
    private List<DrawInfoItemData> freeDrawList;
    private int effectId;
    private int selectEffectId;
    protected override void OnDoDestroy()
    {
        UIParticleEffectManager.Instance.DelectEffect(effectId);
        UIParticleEffectManager.Instance.DelectEffect(selectEffectId);
        base.OnDoDestroy();
    }

    /// <summary>
    /// uiParams[0] must be a boxed int, since it is unboxed to int before conversion; for a snatch,
    /// uiParams[1] is the shard id. Null or empty parameters leave all state unchanged and skip
    /// base.SetUI.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0) return;
        if (uiParams.Length > 0)
        {
            backType = (EnumUIType)(int)uiParams[0];
            if (backType == EnumUIType.theTreasureSnatchUI)
            {
                plundshardId = (int)uiParams[1];
            }
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 再夺
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_AgainSnagged(ButtonScript obj, object args, object param1, object param2)
    {
        int energy=int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
        if (energy < 2)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Energy);
            return;
        }
        PlunderInfo plunderInfo = snatchModule.GetPlundInfo();
        if (plunderInfo != null && plunderInfo.PlunderID.Contains("npc"))
        {
            snatchModule.SendSnatchTreasureShard(plundshardId, true);
            return;
        }
        snatchModule.SendCheckHaveTreasureDebris(plundshardId);
    }

    /// <summary>
    /// If the main hero levelled up, the upgrade screen opens with the real destination passed as
    /// its parameter; otherwise the destination opens directly. A snatch that won or drew the shard
    /// goes to the snatch list, otherwise back to the same shard's opponent screen; arena returns
    /// to the main city with the arena screen. BackSnatchUI routes the same way.
    /// </summary>
    void ButtonOnClick_Confirm(ButtonScript obj, object args, object param1, object param2)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        if (heroModule !=null&& heroModule.isMajorHeroUpLevel)
        {
            switch (backType)
            {
                case EnumUIType.theTreasureSnatchUI:
                    if (isPlunderInfo || isDraw)
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theSnatchUI);
                    }
                    else
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theTreasureSnatchUI, plundshardId);
                    }
                    break;
                case EnumUIType.theArenaUI:
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theArenaUI);
                    break;
            }
        }
        else
        {
            switch (backType)
            {
                case EnumUIType.theTreasureSnatchUI:
                    if (isPlunderInfo || isDraw)
                    {
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theSnatchUI);
                    }
                    else
                    {
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureSnatchUI, plundshardId);
                    }
                    break;
                case EnumUIType.theArenaUI:
                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theArenaUI);
                    break;
            }
        }
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
    }

    void ButtonOnClick_PlayBack(ButtonScript obj, object args, object param1, object param2)
    {
        ComeBack();
    }

    /// <summary>
    /// Stays -1 until a card has been picked; the check in ButtonOnClick_Select uses it to ignore
    /// any later picks.
    /// </summary>
    int selectIndex = -1;
    /// <summary>
    /// Takes the draw list for the current backType, reveals the entry marked IsDraw on the picked
    /// card and queues the rest in freeDrawList. Example: entries [A, B drawn, C] give randomIndex
    /// 1, so the picked card shows B and freeDrawList becomes [A, C]. With no IsDraw entry, entry 0
    /// is shown and is also queued; with several, the last one wins.
    /// </summary>
    void ButtonOnClick_Select(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;
        if (index < reward.Length && selectIndex == -1)
        {
            List<DrawInfoItemData> drawInfoList = null; ;
            switch (backType)
            {
                case EnumUIType.theTreasureSnatchUI:
                    drawInfoList = snatchModule.GetDrawInfoList();
                    break;
                case EnumUIType.theArenaUI:
                    drawInfoList = arenaModule.GetDrawInfoList();
                    break;
            }
            int randomIndex = 0;
            if (drawInfoList != null)
            {
                for (int i = 0; i < drawInfoList.Count; i++)
                {
                    if (drawInfoList[i].IsDraw)
                    {
                        randomIndex = i;
                    }
                    else
                    {
                        freeDrawList.Add(drawInfoList[i]);
                    }
                }
                reward[index].SetPlayEffect(true, drawInfoList[randomIndex]);
                // Set only when a draw list exists; with a null list, selectIndex stays -1, so a
                // later click can try again and will replay the effect.
                selectIndex = index;
            }
            // The effect plays at the picked card's position, and its id is kept for OnDoDestroy.
            selectEffectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_RewardSelect, null, reward[index].transform.position);
        }
    }

    /// <summary>
    /// Fills the unpicked cards in order from freeDrawList, skipping selectIndex; with selectIndex
    /// 1, card 0 gets freeDrawList[0] and card 2 gets freeDrawList[1]. Cards beyond the list's
    /// length stay unfilled. It then reports the reward-select guide step.
    /// </summary>
    void RewardGoosClick(Notification notification)
    {
        button_AgainSnagged.isEnabled = !isDraw;
        button_Confirm.isEnabled = true;
        button_Share.isEnabled = true;
        button_PlayBack.isEnabled = true;
        int index = 0;
        for (int i = 0; i < reward.Length; i++)
        {
            if (i == selectIndex) continue;
            if (index < freeDrawList.Count)
            {
                reward[i].SetPlayEffect(false, freeDrawList[index]);
                index++;
            }
        }
        Notification notice = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_SelectReward);
        notice.Send(false);
    }
    /// <summary>
    /// 回应查看挑战者信息
    /// </summary>
    /// <param name="notify"></param>
    void ResponseChallengerInfo(Notification notify)
    {
        // The notification's "notification_context_parameter" entry must be a boxed bool; a false
        // result leaves this screen open with nothing changed.
        bool result = (bool)notify["notification_context_parameter"];
        if (result)
        {
            ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
            Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
            // If the arena module rejects the challenger data, the player is routed back the same
            // way the confirm button routes.
            if (!arenaModule.ResponseChallengerInfo(dict))
            {
                BackSnatchUI();
                return;
            }
            EnemyTeamModule enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
            EnemyItemData data = enemyModule.GetProtagonistData();
            if (data != null)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theSnatchEffectUI, data.heroPrototype.CharactorID);
            }
            else
            {
                // Used when the enemy team has no protagonist data.
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theSnatchEffectUI, 10431);
            }
            UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
        }
    }
    /// <summary>
    /// 有没有碎片的回应
    /// </summary>
    /// <param name="notify"></param>
    void ResponseHaveTreasureDebris(Notification notify)
    {
        // Only code 0 leads to another snatch; a nonzero code, a missing "code" key or content
        // that is not a dictionary all return through BackSnatchUI.
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        if (dict != null && dict.ContainsKey("code"))
        {
            int code = int.Parse(dict["code"].ToString());
            if (code == 0)
            {
                snatchModule.SendSnatchTreasureShard(plundshardId, true);
                return;
            }
        }
        BackSnatchUI();
    }

    /// <summary>
    /// Stores isPlunderInfo and isDraw as 0 or 1, together with the shard id, in BattleDataManager
    /// before loading the playback scene for the current backType; any other backType only closes
    /// this screen.
    /// </summary>
    void ComeBack()
    {
        BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        battleDataManager.SetBattleUIData(isPlunderInfo ? 1 : 0, isDraw ? 1 : 0, plundshardId);
        switch (backType)
        {
            case EnumUIType.theTreasureSnatchUI:
                Game.Instance.ChangeScene((int)SceneID.SnatchBattlePlayBack);
                break;
            case EnumUIType.theArenaUI:
                Game.Instance.ChangeScene((int)SceneID.ArenaBattlePlayBack);
                break;
        }
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
    }

    /// <summary>
    /// Mirrors ButtonOnClick_Confirm's routing, for server replies that end the snatch flow.
    /// </summary>
    void BackSnatchUI()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        if (heroModule != null && heroModule.isMajorHeroUpLevel)
        {
            switch (backType)
            {
                case EnumUIType.theTreasureSnatchUI:
                    if (isPlunderInfo || isDraw)
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theSnatchUI);
                    }
                    else
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theTreasureSnatchUI, plundshardId);
                    }
                    break;
                case EnumUIType.theArenaUI:
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, EnumUIType.theArenaUI);
                    break;
            }
        }
        else
        {
            switch (backType)
            {
                case EnumUIType.theTreasureSnatchUI:
                    if (isPlunderInfo || isDraw)
                    {
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theSnatchUI);
                    }
                    else
                    {
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureSnatchUI, plundshardId);
                    }
                    break;
                case EnumUIType.theArenaUI:
                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theArenaUI);
                    break;
            }
        }
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });

    }
    void ButtonOnClick_Share(ButtonScript obj, object args, object param1, object param2)
    {
        DeviceUtil.Instance.Share();
    }

    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103191);
    }

    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }

    /// <summary>
    /// Declared virtual rather than override, so it is a separate method that this screen itself
    /// never calls.
    /// </summary>
    protected virtual void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031368);
    }
}

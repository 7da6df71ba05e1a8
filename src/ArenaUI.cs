/*
 * Drives the arena screen, which has three tabs: challenge list, leaderboard and prestige shop.
 * All three tabs share one set of tracked row objects, so switching tabs destroys the old rows
 * before new ones are built. The challenge and leaderboard tabs send a request through ArenaModule
 * and rebuild only when the matching server notification arrives; the shop tab builds straight
 * from module data. A call repeated every second keeps a reward countdown and a state that blocks
 * challenges during the reward hour. Notifications registered in OnLoad are removed in OnRelease,
 * and the repeating call is cancelled in OnDoDestroy. A challenge passes energy, reward-state and
 * bag checks, then sends a server request, then plays a one-second effect before the scene
 * changes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 演武堂
/// </summary>
public class ArenaUI : BaseUI
{
    /// <summary>
    /// Panel shown when challenger data arrives, just before the one-second effect that leads to
    /// the battle scene.
    /// </summary>
    public UIPanel panle_StartPk;
    /// <summary>
    /// Seconds left until the reward; set in OnLoad and lowered by one on each SetCountdown call
    /// outside the reward hour.
    /// </summary>
    public long CountdownTime { get; private set; }
    /// <summary>
    /// Extra time added to the displayed countdown: 0 up to the reward hour and 24 × 3600 after it,
    /// recomputed on every tick.
    /// </summary>
    public long CumulativeTime { get; private set; }

    /// <summary>
    /// 界面控件
    /// </summary>
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;
    public UILabel lable_Endurance;

    public GameObject obj_Athletics;
    public UIPanel panel_AthleticsCellList;
    public UILabel label_AthleticsRanking;
    public UILabel lable_AthleticsReputation;
    public UILabel lable_RewardCountdown;
    public UILabel lable_RewardState;
    public UILabel lable_Countdown;

    public GameObject obj_Ranking;
    public UIPanel panel_RankingCellList;
    public UILabel lable_RankingRanking;
    public UILabel lable_RankingReputation;
    public UIButton button_GoodLuckRanking;

    public GameObject obj_Exchange;
    public UIPanel panel_ExchangeCellList;
    public UILabel lable_ExchangeReputation;

    public UIButton button_Back;
    public UICheckbox checkbox_Athletics;
    public UICheckbox checkbox_Ranking;
    public UICheckbox checkbox_Exchange;

    GameObject objAthleticsCell;
    GameObject objRankingCell;
    GameObject objExchangeCell;

    /// <summary>
    /// Every row object built by the current tab; ClearAllObj destroys these before any tab
    /// rebuilds.
    /// </summary>
    List<GameObject> curRefreshList;
    /// <summary>
    /// Shop cells keyed by template id, so an exchange reply can update one cell's count without
    /// rebuilding the tab; cleared at the start of each shop rebuild.
    /// </summary>
    Dictionary<int,ArenaShopCell> dictArenaShopList;

    /// <summary>
    /// Screen to return to, taken from the first SetUI parameter; none means the back button just
    /// closes this screen.
    /// </summary>
    EnumUIType backUIType = EnumUIType.none;
    ArenaModule arenaModule;
	public HeroModule heroModule;
    EnemyTeamModule enemyModule;

    /// <summary>
    /// Tab currently shown; SetCheckboxState triggers a rebuild only when this changes.
    /// </summary>
    EnumArenaCheckBox curCheckboxState;

    /// <summary>
    /// Scroll positions captured in OnLoad and restored on each rebuild, so a new list starts at
    /// its loaded position rather than where the old one was dragged.
    /// </summary>
    Vector3 dragAthleticssrcPos = Vector3.zero;
    Vector3 dragRankingsrcPos = Vector3.zero;
    Vector3 dragExchangesrcPos = Vector3.zero;
    UIDraggablePanel dragAthleticsPanel;
    UIDraggablePanel dragRankingPanel;
    UIDraggablePanel dragExchangePanel;

    /// <summary>
    /// Added as a component in OnLoad and consulted before each challenge.
    /// </summary>
    BagCheckFull checkBagFull;

    //幸运玩家列表
    List<LuckRankingItemData> luckRankingList;

    //领奖时刻（小时）
    private const int rewardTime = 22;


    /// <summary>
    /// RewardState_Issue during the reward hour and RewardState_Wait otherwise; SetCountdown
    /// rewrites it every second, and ButtonOnClick_Challenge checks it.
    /// </summary>
    public ArenaRewardState CountdownState
    {
        private set;
        get;
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theArenaUI;
    }

    protected override void OnLoad()
    {
        // Component references and the original scroll positions are taken before any list is
        // built, so later resets return to the layout as loaded.
        checkBagFull = gameObject.AddComponent<BagCheckFull>();
        dragAthleticsPanel = panel_AthleticsCellList.GetComponent<UIDraggablePanel>();
        dragRankingPanel = panel_RankingCellList.GetComponent<UIDraggablePanel>();
        dragExchangePanel = panel_ExchangeCellList.GetComponent<UIDraggablePanel>();
        dragAthleticssrcPos = dragAthleticsPanel.transform.localPosition;
        dragRankingsrcPos = dragRankingPanel.transform.localPosition;
        dragExchangesrcPos = dragExchangePanel.transform.localPosition;
        // State and countdown are given values before the repeating call starts, so the first
        // SetCountdown tick works on initialised fields.
        CountdownState = ArenaRewardState.RewardState_Wait;
        CountdownTime = GameTimeManager.Instance.GetNextZeroTime() - 7200;//倒计时的时间
        // SetCountdown runs every second from now until CancelInvoke in OnDoDestroy; the countdown
        // advances by decrementing, not by re-reading the clock.
        InvokeRepeating("SetCountdown", 0f, 1f);
        curRefreshList = new List<GameObject>();
        dictArenaShopList = new Dictionary<int,ArenaShopCell>();
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        // The lucky-ranking list is fetched once here, so IsLuckRanking marks rows against this
        // snapshot for the screen's whole life.
        luckRankingList = arenaModule.GetNextLuckRanking();

        objAthleticsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJingJiChangCell") as GameObject;
        objRankingCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ThePaiHangCell") as GameObject;
        objExchangeCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheDuiHuanCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, true);
        UIManager.SetButtonEventHandler(button_GoodLuckRanking.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GoodLuckRanking, true);

        UIManager.SetButtonEventHandler(checkbox_Athletics.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumArenaCheckBox.Checkbox_Athletics);
        UIManager.SetButtonEventHandler(checkbox_Ranking.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumArenaCheckBox.Checkbox_Ranking);
        UIManager.SetButtonEventHandler(checkbox_Exchange.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumArenaCheckBox.Checkbox_Exchange);
        
        // Each notification registered here has a matching removal in OnRelease; adding one means
        // adding both.
        MessageController.Instance.AddNotification("getPkInfo", ResponseChallengerInfo);
        MessageController.Instance.AddNotification("getPkList", ResponseGetArenaInfoList);
        MessageController.Instance.AddNotification("pkTopList", ResponseGetTopInfoList);
        MessageController.Instance.AddNotification("ExchangeArenaGoods", ResponseExchangeShopItem);
        MessageController.Instance.AddNotification("exchangePropsNumberComplete", ResponseExchangePropsNumberComplete);

        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getPkInfo", ResponseChallengerInfo);
        MessageController.Instance.RemoveNotification("getPkList", ResponseGetArenaInfoList);
        MessageController.Instance.RemoveNotification("pkTopList", ResponseGetTopInfoList);
        MessageController.Instance.RemoveNotification("ExchangeArenaGoods", ResponseExchangeShopItem);
        MessageController.Instance.RemoveNotification("exchangePropsNumberComplete", ResponseExchangePropsNumberComplete);
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);

        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        CancelInvoke();
        base.OnDoDestroy();
    }

    protected override void OnLoadData()
    {
        // Opens on the challenge tab; SetCheckboxState also refreshes the currency labels.
        SetCheckboxState(EnumArenaCheckBox.Checkbox_Athletics);

        base.OnLoadData();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Only an EnumUIType first parameter sets the back target; otherwise backUIType keeps its
        // current value.
        if (uiParams.Length > 0 && uiParams[0] is EnumUIType)
        {
            backUIType = (EnumUIType)(int)uiParams[0];
        }

        base.SetUI(uiParams);
    }
    //刷新货币信息
    public void RefreshPlayerData(Notification notify)
    {
        // The notification argument is ignored, which is why internal callers pass null.
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        lable_Endurance.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy);
    }

    private void SetCountdown()
    {
        long serverTime = GameTimeManager.Instance.getServerTimeMilliSecond();
        DateTime dateTime = GameTimeManager.Instance.getDateTime(serverTime);
        // During the reward hour the countdown labels are hidden and the reward-state label is
        // shown, and CountdownTime is not decremented.
        if (dateTime.Hour == rewardTime)//22点，领取奖励
        {
            CountdownState = ArenaRewardState.RewardState_Issue;
            lable_RewardCountdown.gameObject.SetActive(false);
            lable_Countdown.gameObject.SetActive(false);
            lable_RewardState.gameObject.SetActive(true);
        }
        else
        {
            CumulativeTime = 0l;
            // After the reward hour a full day is added to the display: at 23:00 with
            // CountdownTime 3000, the tick lowers it to 2999 and shows 2999 + 86400 = 89399.
            if (dateTime.Hour > rewardTime)
            {
                CumulativeTime = 24l * 3600;//超过当天22点，需加上次日剩余时间,一天24小时
            }
            CountdownTime--;
            // When the sum reaches zero or below, only CountdownTime is clamped to 0;
            // CumulativeTime still adds to what is shown.
            if (CountdownTime + CumulativeTime <= 0)
            {
                CountdownTime = 0l;
            }
            lable_RewardState.gameObject.SetActive(false);
            lable_RewardCountdown.gameObject.SetActive(true);
            lable_Countdown.gameObject.SetActive(true);
            CountdownState = ArenaRewardState.RewardState_Wait;
            lable_RewardCountdown.text = GameTimeManager.Instance.getTimeClockText(CountdownTime + CumulativeTime);
        }
    }

    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // param1 carries the tab enum registered with each checkbox in OnLoad.
        SetCheckboxState((EnumArenaCheckBox)param1);
    }

    private void SetCheckboxState(EnumArenaCheckBox checkbox_State)
    {
        // RefreshUI runs only on a tab change, so tapping the open tab again leaves its list
        // untouched; curCheckboxState starts at the enum's default value, which decides whether
        // the first call rebuilds.
        if (curCheckboxState != checkbox_State)
        {
            curCheckboxState = checkbox_State;
            RefreshUI(null);
        }
        RefreshPlayerData(null);
    }
    //刷新UI
    private void RefreshUI(Notification notification)
    {
        // The challenge and leaderboard tabs send a request and rebuild only when the reply
        // notification arrives; the shop tab rebuilds at once from module data.
        switch (curCheckboxState)
        {
            case EnumArenaCheckBox.Checkbox_Athletics:
                arenaModule.SendGetArenaListInfo();
                break;
            case EnumArenaCheckBox.Checkbox_Ranking:
                arenaModule.SendGetTopInfoList();
                break;
            case EnumArenaCheckBox.Checkbox_Exchange:
                StartCoroutine(RefreshExchange());
                break;
        }
    }
    #region 演武堂
    private void ResponseGetArenaInfoList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // The module stores the reply before the rebuild reads it through GetCompetitiveList.
        arenaModule.ResponseGetArenaInfoList(content);
        StartCoroutine(RefreshAthletics());
    }
    //刷新演武堂
    private IEnumerator RefreshAthletics()
    {
        // Old rows are destroyed first, then the coroutine waits a frame before switching panels
        // and building rows.
        ClearAllObj();
        yield return new WaitForSeconds(0f);
        Utilities.SetObjIsActive(obj_Athletics, true);
        panel_AthleticsCellList.gameObject.SetActive(true);
        dragAthleticsPanel.SetDragPanelPos(dragAthleticssrcPos);

        Utilities.SetObjIsActive(obj_Ranking, false);
        panel_RankingCellList.gameObject.SetActive(false);

        Utilities.SetObjIsActive(obj_Exchange, false);
        panel_ExchangeCellList.gameObject.SetActive(false);

        label_AthleticsRanking.text = "" + arenaModule.ranking;
        lable_AthleticsReputation.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige);

        float unitsY = 105.0f;
        Vector3 tempPos = Vector3.zero;
        var Y = 100f;
        Vector2 initPos = new Vector2(0f, Y);
        int index = 0;
        int selfIndex = 0;//玩家本人
        var tempHeroData = (RankingItemData)null;
        HeroItemData heroSelfItemData = heroModule.GetMajorHeroItemData();
        // Rows are built in the SortedList's key order.
        SortedList<long, RankingItemData> dictHeroData = arenaModule.GetCompetitiveList();
        foreach (KeyValuePair<long, RankingItemData> keyValue in dictHeroData)
        {
            tempHeroData = keyValue.Value;
            GameObject objItem = NGUITools.AddChild(panel_AthleticsCellList.gameObject, objAthleticsCell);
            ArenaAthleticsCell athleticsCell = objItem.GetComponent<ArenaAthleticsCell>();
            // Each row's challenge button carries the opponent's PlayerID, which
            // ButtonOnClick_Challenge reads back as a string.
            athleticsCell.SetAthleticsInfo(this, heroSelfItemData, tempHeroData, IsLuckRanking((int)tempHeroData.Ranking));
            UIManager.SetButtonEventHandler(
                athleticsCell.button_Challenge.gameObject,
                EnumButtonEvent.OnClick,
                ButtonOnClick_Challenge,
                tempHeroData.PlayerID);
            tempPos.x = 0f;

            // Rows step down 105 units from y = 100: index 0 sits at 100, 1 at -5, 2 at -110.
            tempPos.y = initPos.y - index * unitsY;

            objItem.transform.localPosition = tempPos;
            //找到玩家本人位置
            if (tempHeroData.Ranking == arenaModule.ranking)
            {
                // Records the row holding the player's own rank; stays 0 if no row matches.
                selfIndex = index;
            }
            // The first four rows are built in one frame; from the fifth on, one row is added per
            // frame.
            if (index < 4)
            {
            }
            else
            {
                yield return new WaitForSeconds(0f);
            }
            curRefreshList.Add(objItem);
            index++;
        }
        //刷新到上次本人所在位置
        int moveIndex = (selfIndex + 1) - Mathf.FloorToInt((panel_AthleticsCellList.clipRange.w / 100));//由于开始显示4排，注意调式（第5记录开始算）
        if (moveIndex > 0)
        {
            Vector3 movePos = panel_AthleticsCellList.transform.localPosition;
            movePos.y = movePos.y + (unitsY * moveIndex);
            dragAthleticsPanel.MoveTo(0.2f, movePos);
        }
    }
    #endregion
    #region 排行榜
    private void ResponseGetTopInfoList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        arenaModule.ResponseGetTopInfoList(content);
        StartCoroutine(RefreshRanking());
    }
    //刷新排行榜
    private IEnumerator RefreshRanking()
    {
        ClearAllObj();
        yield return new WaitForSeconds(0f);
        Utilities.SetObjIsActive(obj_Ranking, true);
        panel_RankingCellList.gameObject.SetActive(true);
        dragRankingPanel.SetDragPanelPos(dragRankingsrcPos);

        Utilities.SetObjIsActive(obj_Athletics, false);
        panel_AthleticsCellList.gameObject.SetActive(false);

        Utilities.SetObjIsActive(obj_Exchange, false);
        panel_ExchangeCellList.gameObject.SetActive(false);

        lable_RankingRanking.text = "" + arenaModule.ranking;
        lable_RankingReputation.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige);
        float unitsY = 98.0f;
        Vector3 tempPos = Vector3.zero;
        var Y = 105f;
        Vector2 initPos = new Vector2(0f, Y);
        int index = 0;
        var tempHeroData = (RankingItemData)null;
        SortedList<long, RankingItemData> dictHeroData = arenaModule.GetRankingList();
        foreach (KeyValuePair<long, RankingItemData> keyValue in dictHeroData)
        {
            tempHeroData = keyValue.Value;
            GameObject objItem = NGUITools.AddChild(panel_RankingCellList.gameObject, objRankingCell);
            ArenaRankingCell rankingCell = objItem.GetComponent<ArenaRankingCell>();
            rankingCell.SetRankingInfo(tempHeroData);
            tempPos.x = 0f;

            // Rows step down 98 units from y = 105.
            tempPos.y = initPos.y - index * unitsY;
            objItem.transform.localPosition = tempPos;
            // The first four rows start at x = 300 and slide to x = 0 over 0.5 s with delays of
            // 0.1, 0.2, 0.3 and 0.4 s; later rows appear one per frame without the slide.
            if (index < 4)
            {
#region Effect
                tempPos.x = 300f;
                objItem.transform.localPosition = tempPos;
                iTween.MoveTo(objItem.gameObject, iTween.Hash("position", new Vector3(0f, objItem.transform.localPosition.y, 0f), "islocal", true, "delay",0.1f + index * 0.1f, "time",0.5f));
#endregion
            }
            else
            {
                yield return new WaitForSeconds(0f);
            }
            curRefreshList.Add(objItem);
            index++;
        }
    }
    #endregion
    #region 商店
    //刷新商店
    private void ResponseExchangePropsNumberComplete(Notification notify)
    {
        // Reads the chosen item id and count from the notification and forwards them as an
        // exchange request; both values must parse as integers or int.Parse throws.
        if (notify != null)
        {
            string id = notify["id"].ToString();
            string number = notify["number"].ToString();
            int intId = int.Parse(id);
            int intNumber = int.Parse(number);
            arenaModule.SendExchangeShopItem(intId, intNumber);
        }
    }

    private void ResponseExchangeShopItem(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        ExchangeShopItemData itemData = arenaModule.ResponseExchangeShopItem(content);
        if (itemData != null)
        {
            // A count of 0 triggers a full RefreshUI, and RefreshExchange skips items whose count
            // is 0, so the item drops out of the shop list.
            if (itemData.Num == 0)
            {
                RefreshUI(null);
            }
            else
            {
                ArenaShopCell shopCell = null;
                // Otherwise only the matching cell is updated in place, if it is currently shown,
                // and the prestige label is updated with it.
                if (dictArenaShopList.TryGetValue(itemData.TemplateId, out shopCell))
                {
                    ArenaShopPrototype prototype = PrototypeManager.Instance.GetPrototype<ArenaShopPrototype>(itemData.TemplateId);
                    shopCell.SetShopCellInfo(prototype, itemData.Num);
                }
                lable_ExchangeReputation.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige);
            }
        }
    }
    private IEnumerator RefreshExchange()
    {
        ClearAllObj();
        // The cell map is cleared together with the rows, so it never points at destroyed cells.
        dictArenaShopList.Clear();
        yield return new WaitForSeconds(0f);
        Utilities.SetObjIsActive(obj_Exchange, true);
        panel_ExchangeCellList.gameObject.SetActive(true);
        dragExchangePanel.SetDragPanelPos(dragExchangesrcPos);

        Utilities.SetObjIsActive(obj_Athletics, false);
        panel_AthleticsCellList.gameObject.SetActive(false);

        Utilities.SetObjIsActive(obj_Ranking, false);
        panel_RankingCellList.gameObject.SetActive(false);
        int index = 0;
        float unitsY = 98.0f;
        Vector3 tempPos = Vector3.zero;
        var Y = 105f;
        Vector2 initPos = new Vector2(0f, Y);
        lable_ExchangeReputation.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige);
        List<ArenaShopPrototype> tempArenaList = ArenaShopPrototype.GetAllArenaShopPrototype();
        for (int i = 0; i < tempArenaList.Count; i++)
        {
            ExchangeShopItemData tempData = arenaModule.GetExchangeItemData(tempArenaList[i].PrototypeId);
            // Items with no module data, or with a count of 0, get no row.
            if (tempData != null && tempData.Num != 0)
            {
                GameObject objItem = NGUITools.AddChild(panel_ExchangeCellList.gameObject, objExchangeCell);
                ArenaShopCell shopCell = objItem.GetComponent<ArenaShopCell>();
                shopCell.SetShopCellInfo(tempArenaList[i], tempData.Num);
                // Dictionary.Add throws if two prototypes map to the same template id.
                dictArenaShopList.Add(tempData.TemplateId, shopCell);
                tempPos.x = 0;

                // Rows are placed by index, the count of rows shown so far, stepping 98 units down
                // from y = 105.
                tempPos.y = initPos.y - index * unitsY;
                objItem.transform.localPosition = tempPos;
                index++;
                // The slide-in effect and its delay use i, the prototype's position, not the row
                // index. If prototype 1 is skipped, prototype 2 becomes row 1 but slides in after
                // a 0.3 s delay, and only prototypes 0 to 3 ever slide.
                if (i < 4)
                {
#region Effect
                    tempPos.x = 300f;
                    objItem.transform.localPosition = tempPos;
                    iTween.MoveTo(objItem.gameObject, iTween.Hash("position", new Vector3(0f, objItem.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
#endregion
                }
                else
                {
                    yield return new WaitForSeconds(0f);
                }
                curRefreshList.Add(objItem);
            }
        }
    }
    #endregion
    #region public Method
    private void ClearAllObj()
    {
        for (int i = 0; i < curRefreshList.Count; i++)
        {
            // DestroyImmediate removes the rows at once rather than at the end of the frame, so
            // the rebuild after the next yield starts from an empty panel.
            DestroyImmediate(curRefreshList[i]);
        }
        curRefreshList.Clear();
    }

    private void ButtonOnClick_Challenge(ButtonScript obj, object args, object param1, object param2)
    {
        int curEnergy = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
        // Fewer than 2 energy opens the energy purchase screen instead of challenging.
        if (curEnergy < 2)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Energy);
            return;
        }
        string playerID = (string)param1;
        // Challenges are refused during the reward hour with a localized message.
        if (CountdownState == ArenaRewardState.RewardState_Issue)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30066));
            return;
        }
        // A true result from the bag check stops the challenge.
        if (checkBagFull.CheckBagFull(
            BagType.BagType_Props,
            BagType.BagType_EquipDebris,
            BagType.BagType_Equip,
            BagType.BagType_Generals))
        {
            return;//背包已满，去出售
        }
        // The reply arrives as getPkInfo and is handled by ResponseChallengerInfo.
        arenaModule.SendGetChallengerInfo(playerID);
    }
    //请求敌人信息
    private void ResponseChallengerInfo(Notification notify)
    {
        Dictionary<string, object> members = notify.Content as Dictionary<string, object>;
        // The module stores the opponent data before the delayed scene change.
        arenaModule.ResponseChallengerInfo(members);
        panle_StartPk.gameObject.SetActive(true);
        AudioManager.Instance.PlayGameAudio(1031377);
        UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PvPFightStart, null);
        StartCoroutine(ComplatePlayEffect());
    }
    //播放进入特效1秒后切换到战斗场景
    IEnumerator ComplatePlayEffect()
    {
        yield return new WaitForSeconds(1f);
        var heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // The battle type is set before the scene change is requested.
        heroModule.currentBattleType = EnumBattleType.PVP_ARENA;
        Game.Instance.ChangeScene((int)SceneID.ArenaBattle);
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // With no back target the screen simply closes.
        if (backUIType == EnumUIType.none)
        {
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
        else
        {
            OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
            // Returning to the official festival events screen reopens it only when the current
            // festival type is qingrenjie or yurenjie; for any other type the arena just closes.
            if (backUIType == EnumUIType.theOfficialFestivalEventsUI &&
                officialFestivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.qingrenjie && 
                officialFestivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yurenjie)
            {
                UIManager.Instance.CloseMutexUI(GetUIType());
            }
            else
            {
                UIManager.Instance.OpenMutexUI(true, backUIType);
            }
        }
    }

    private void ButtonOnClick_GoodLuckRanking(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLuckyRankingUI);
    }

    bool IsLuckRanking(int rank)
    {
        // Linear scan of the snapshot taken in OnLoad; returns true if any lucky entry has this
        // rank.
        for (int i = 0; i < luckRankingList.Count; i++)
        {
            if (luckRankingList[i].Ranking == rank)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    

    #region 音效管理
    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031201);
    }
    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }
    /// <summary>
    /// Has an empty body; a subclass may override it.
    /// </summary>
    protected virtual void OnPlayCloseUIEffectAudio()
    {

    }
    #endregion
}

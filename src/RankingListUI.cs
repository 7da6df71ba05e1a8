/*
 * Shows one of five leaderboard panels inside a single window, chosen by a Ranking_Type passed
 * through SetUI. SetUI stores the type and toggles the matching panel. OnLoadData then calls
 * InitData, which dispatches on the same stored type to a per-board Show method. The filled boards
 * clone one row prefab per RankingListModule entry under that panel's scroll container. Every
 * cloned row is kept in rankingList so OnDoDestroy can destroy them together, and the PVE, tower
 * and combat-power boards also search the entries for the logged-in player's id to fill a "my
 * rank" label, falling back to a not-ranked text.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingListUI : BaseUI
{
    /// <summary>
    /// ui信息类
    /// </summary>
    public PveRankingInfo ranking_Info;
    public TrialTowerRankingInfo trialTower_Info;
    public ContestRankingInfo contest_Info;
    public WorldBossRankingInfo worldBoss_Info;
    public FightValueRankingInfo fightValue_Info;

    /// <summary>
    /// ui克隆对象
    /// </summary>
    private GameObject obj_pveRanking;
    /// <summary>
    /// Row prefabs loaded once in OnLoad; each Show method clones only its own prefab, once per
    /// list entry.
    /// </summary>
    private GameObject obj_trialRanking;
    private GameObject obj_contestRanking;
    private GameObject obj_worldBossRanking;
    private GameObject obj_fightValueRanking;

    /// <summary>
    /// 排行榜模块
    /// </summary>
    private RankingListModule rankingModule;

    /// <summary>
    /// 排行榜的列表
    /// </summary>
    private List<GameObject> rankingList;

    /// <summary>
    /// Written only by SetUI and read by both SwitchCurRanking and InitData, so the visible panel
    /// and the filled list both follow this one value.
    /// </summary>
    private Ranking_Type ranking_Type;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theRankingUI;
    }

    protected override void OnLoad()
    {
        // Must exist before any Show method runs, since each appends its clones here and
        // OnDoDestroy iterates it.
        rankingList = new List<GameObject>();
        rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();

        //初始化ui克隆对象
        obj_pveRanking = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenPaiMingCell") as GameObject;
        obj_trialRanking = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTongTianTaPaiMingCell") as GameObject;
        obj_contestRanking = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBiWuPaiMingCell") as GameObject;
        obj_worldBossRanking = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBossPaiMingCell") as GameObject;
        obj_fightValueRanking = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheZhanDouLiPaiMingCell") as GameObject;

        //初始化按钮回调
        UIManager.SetButtonEventHandler(ranking_Info.button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(trialTower_Info.button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(contest_Info.button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(worldBoss_Info.button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(fightValue_Info.button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        // InitData reads ranking_Type as SetUI last left it; rows built there stay in rankingList
        // until OnDoDestroy.
        InitData();
        base.OnLoadData();
    }

    protected override void OnDoDestroy()
    {
        //释放obj克隆
        for (int i = 0; i < rankingList.Count; i++)
        {
            // Each row is destroyed after a 0.1 second delay rather than at once; the list is
            // cleared right after, so the references are dropped while the objects still linger
            // briefly.
            UnityEngine.Object.Destroy(rankingList[i], 0.1f);
        }
        rankingList.Clear();

        base.OnDoDestroy();
    }

    /// <summary>
    /// 打开当前的排行榜
    /// </summary>
    private void SwitchCurRanking()
    {
        // Each case turns on its own panel and turns off the others.
        switch (ranking_Type)
        {
            case Ranking_Type.Ranking_Pve:
                ranking_Info.SetActive(true);
                trialTower_Info.SetActive(false);
                contest_Info.SetActive(false);
                worldBoss_Info.SetActive(false);
                fightValue_Info.SetActive(false);
                break;
            case Ranking_Type.Ranking_TrialTower:
                ranking_Info.SetActive(false);
                trialTower_Info.SetActive(true);
                contest_Info.SetActive(false);
                worldBoss_Info.SetActive(false);
                fightValue_Info.SetActive(false);
                break;
            case Ranking_Type.Ranking_Contest:
                ranking_Info.SetActive(false);
                trialTower_Info.SetActive(false);
                contest_Info.SetActive(true);
                worldBoss_Info.SetActive(false);
                fightValue_Info.SetActive(false);
                break;
            case Ranking_Type.Ranking_WorldBoss:
                ranking_Info.SetActive(false);
                trialTower_Info.SetActive(false);
                contest_Info.SetActive(false);
                fightValue_Info.SetActive(false);
                worldBoss_Info.SetActive(true);
                break;
            case Ranking_Type.Ranking_FightValue:
                ranking_Info.SetActive(false);
                trialTower_Info.SetActive(false);
                contest_Info.SetActive(false);
                worldBoss_Info.SetActive(false);
                fightValue_Info.SetActive(true);
                break;
            // An unrecognised type leaves every panel in its current active state.
            default:
                break;
        }
    }

    /// <summary>
    /// 加载当前的排行榜
    /// </summary>
    private void InitData()
    {
        // Only the list for the stored type is built; the other panels get no rows, and the
        // contest case calls an empty method.
        switch (ranking_Type)
        {
            case Ranking_Type.Ranking_Pve:
                ShowPveRanking();
                break;
            case Ranking_Type.Ranking_TrialTower:
                ShowTrialTowerRanking();
                break;
            case Ranking_Type.Ranking_Contest:
                ShowContestRanking();
                break;
            case Ranking_Type.Ranking_WorldBoss:
                ShowWorldBossRanking();
                break;
            case Ranking_Type.Ranking_FightValue:
                ShowFightValueRanking();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示副本榜
    /// </summary>
    private void ShowPveRanking()
    {
        PVEModule pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        // When either module is missing, no rows are built and both labels keep whatever text they
        // already had.
        if (null == rankingModule || null == pveModule)
        {
            return;
        }
        // -999 marks "not found"; any match replaces it with a zero-based list index.
        int myRanking = -999;
        float height = 72.0f;
        float y = 155.5f;
        Vector3 pos = Vector3.zero;
        List<DungeonTopInfo> topList = rankingModule.GetPveTopIntoList();
        // Rows go top to bottom 72 units apart from y 155.5: entry 0 at 155.5, entry 1 at 83.5,
        // entry 2 at 11.5, with x and z left at 0.
        for (int i = 0; i < topList.Count; i++)
        {
            GameObject pveCell = NGUITools.AddChild(ranking_Info.dragPanel_ListCell.gameObject, obj_pveRanking);
            pos.y = y - (height * i);
            pveCell.transform.localPosition = pos;
            PveRankingCell cell = pveCell.GetComponent<PveRankingCell>();
            if (null != cell)
            {
                // The rank shown on a row is its list position plus one, so the order returned by
                // RankingListModule is taken as the ranking order.
                cell.SetPveRankingInfo(topList[i], i + 1);
            }
            if (topList[i].PlayerId == LoginData.Instance.PlayerID)
            {
                // If the player's id appears more than once, the last match wins.
                myRanking = i;
            }
            rankingList.Add(pveCell);
        }
        // Set before the sentinel test: with no match this first holds "-998", which the check
        // below replaces with the not-ranked text.
        ranking_Info.lable_ranking.text = "" + (myRanking + 1);
        ranking_Info.lable_starNum.text = "" + pveModule.pveAllStarNum;
        if (-999 == myRanking)
        {
            ranking_Info.lable_ranking.text = "未上榜";
        }
    }

    /// <summary>
    /// 显示通天塔榜
    /// </summary>
    private void ShowTrialTowerRanking()
    {
        TowerModule towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        if (null == rankingModule || null == towerModule)
        {
            return;
        }
        // Same sentinel, layout and player search as the PVE board, but with the tower prefab and
        // panel.
        int myRanking = -999;
        float height = 72.0f;
        float y = 155.5f;
        Vector3 pos = Vector3.zero;
        List<TowerTopInfo> topList = rankingModule.GetTowerTopIntoList();
        for (int i = 0; i < topList.Count; i++)
        {
            GameObject towerTrialCell = NGUITools.AddChild(trialTower_Info.dragPanel_ListCell.gameObject, obj_trialRanking);
            pos.y = y - (height * i);
            towerTrialCell.transform.localPosition = pos;
            TrialTowerRankingCell cell = towerTrialCell.GetComponent<TrialTowerRankingCell>();
            if (null != cell)
            {
                cell.SetTowerTopInfo(topList[i], i + 1);
            }
            if (topList[i].PlayerId == LoginData.Instance.PlayerID)
            {
                myRanking = i;
            }
            rankingList.Add(towerTrialCell);
        }
        int level = towerModule.GetCurrentTowerLevel();
        trialTower_Info.lable_ranking.text = "" + (myRanking + 1);
        TowerPrototype next = PrototypeManager.Instance.GetPrototype<TowerPrototype>(towerModule.towerEntity.PassLevel);
        // If the prototype for the passed level has NextID 0, the current level is shown
        // unchanged; otherwise, including when the lookup returns null, one less, floored at 0, so
        // level 5 shows "4" and level 1 shows "0".
        if (next != null && next.NextID == 0)
        {
            trialTower_Info.lable_starNum.text = "" + level;
        }
        else
        {
            if (level - 1 <= 0)
            {
                trialTower_Info.lable_starNum.text = "0";
            }
            else
            {
                trialTower_Info.lable_starNum.text = "" + (level - 1);
            }
        }
        if (-999 == myRanking)
        {
            trialTower_Info.lable_ranking.text = "未上榜";
        }
    }

    /// <summary>
    /// 显示比武榜
    /// </summary>
    private void ShowContestRanking()
    {
    }

    /// <summary>
    /// 显示世界Boss榜
    /// </summary>
    private void ShowWorldBossRanking()
    {
        // Same row layout as the other boards, but no own-rank label is filled; each row gets a
        // lineup button instead.
        float height = 72.0f;
        float y = 155.5f;
        Vector3 pos = Vector3.zero;
        List<TopTenInfo> topList = rankingModule.GetBossTopIntoList();
        for (int i = 0; i < topList.Count; i++)
        {
            GameObject worldBossCell = NGUITools.AddChild(worldBoss_Info.dragPanel_ListCell.gameObject, obj_worldBossRanking);
            pos.y = y - (height * i);
            worldBossCell.transform.localPosition = pos;
            WorldBossRankingCell cell = worldBossCell.GetComponent<WorldBossRankingCell>();
            if (null != cell)
            {
                cell.SetWorldBossRankingInfo(topList[i], i + 1);
                // The button carries the entry's player id and name as param1 and param2, which
                // ButtonOnClick_OtherTeam casts back to strings.
                UIManager.SetButtonEventHandler(cell.button_Team.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OtherTeam, topList[i].PlayerId, topList[i].Name);
            }
            rankingList.Add(worldBossCell);
        }
    }

    /// <summary>
    /// 战力榜
    /// </summary>
    private void ShowFightValueRanking()
    {
        float height = 72.0f;
        float y = 155.5f;
        // A long because it holds the entry's own Ranking value rather than a list index; -999
        // again means not found.
        long mingCi = -999;
        Vector3 pos = Vector3.zero;
        List<FightValueTopInfo> topList = rankingModule.GetFightValueTopIntoList();
        for (int i = 0; i < topList.Count; i++)
        {
            GameObject fightValueCell = NGUITools.AddChild(fightValue_Info.dragPanel_ListCell.gameObject, obj_fightValueRanking);
            pos.y = y - (height * i);
            fightValueCell.transform.localPosition = pos;
            FightValueRankingCell cell = fightValueCell.GetComponent<FightValueRankingCell>();
            if (null != cell)
            {
                // No position is passed here, unlike the other boards, so the row's rank comes
                // from the entry data.
                cell.SetFightValueRankingInfo(topList[i]);
                UIManager.SetButtonEventHandler(cell.button_Team.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OtherTeam, topList[i].PlayerID, topList[i].Name);
                // The player check sits inside the cell branch, so a row whose clone has no
                // FightValueRankingCell can't set the player's rank.
                if (topList[i].PlayerID == LoginData.Instance.PlayerID)
                {
                    // Uses the entry's Ranking as given: an entry with Ranking 7 shows "7" even
                    // when it is third in the list.
                    mingCi = topList[i].Ranking;
                }
            }
            rankingList.Add(fightValueCell);
        }
        // With no match this first shows "-999" until the check below replaces it.
        fightValue_Info.lable_ranking.text = "" + mingCi;
        if (mingCi == -999)
        {
            fightValue_Info.lable_ranking.text = "未上榜";
        }
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Without a Ranking_Type as the first parameter, the stored type and the panels stay
        // unchanged; base.SetUI runs either way.
        if (null != uiParams && uiParams.Length > 0 && uiParams[0] is Ranking_Type)
        {
            ranking_Type = (Ranking_Type)uiParams[0];
            SwitchCurRanking();
        }
        base.SetUI(uiParams);
    }

    #region Reponse
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // Closes this window; if GetUI returns a tower window, that window's hero is shown again.
        UIManager.Instance.CloseMutexUI(GetUIType());
        TowerUI towerUi = UIManager.Instance.GetUI<TowerUI>(EnumUIType.theTowerUI);
        if (null != towerUi)
        {
            towerUi.SetHeroActive(true);
        }
    }

    /// <summary>
    /// 查看别人的阵容
    /// </summary>
    private void ButtonOnClick_OtherTeam(ButtonScript obj, object args, object param1, object param2)
    {
        // The cast throws if param1 is not a string. The lineup request is sent before the team
        // module is given the player's name from param2.
        string playerId = (string)param1;
        ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        arenaModule.SendGetOtherPlayerBattleArray(playerId);
        enemyTeamModule.InitTeamBaseData((string)param2);
    }
    #endregion
}

/*
 * Tracks the player's team. It keeps a formation list of hero IDs, a team list of hero IDs and the
 * distinct character IDs of the heroes on the team. Both hero lists are filled from the login JSON
 * through LoadServerSource and read by UI and battle code through live getters. OnLoad subscribes
 * to the player level-up notification and builds a table of slot unlock levels from the
 * hero-position prototypes. That table is used to show a tip when the player reaches an unlock
 * level. An ID of 0 in either hero list marks an empty slot, and every counting or lookup loop
 * skips it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 基础的小队模块，负责战斗小队，认知小队等
/// </summary>
public class BaseTeamModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Formation slots in server order. A 0 entry is an empty slot, and PreLoadModel and
    /// GetTroopsHeroCount both skip it. Subclasses read this list directly.
    /// </summary>
    protected List<long> battleTroopsHeroList;//阵型
    protected List<long> battleTeamHeroList;  //上阵
    /// <summary>
    /// Holds each CharactorID once, taken from the non-empty team slots. It is cleared and rebuilt
    /// together with battleTeamHeroList, so two heroes sharing a character add only one entry.
    /// </summary>
    protected List<int> battleTeamHoerCharactorIDList; //已上阵英雄charactorID

    /// <summary>
    /// The key is the enumeration index of the hero-position prototype table, counting 0, 1, 2 and
    /// so on, not the prototype's Position field. The value is the player level that unlocks that
    /// entry. It is rebuilt on every OnLoad.
    /// </summary>
    public Dictionary<int, int> limitLevelDic = new Dictionary<int, int>();//英雄位置解锁等级

    public BaseTeamModule()
    {
        AutoRegisterToModuleManager = true;
        // The lists are created here rather than in OnLoad so they already exist before
        // LoadServerSource or a subclass setter touches them.
        battleTroopsHeroList = new List<long>();
        battleTeamHeroList = new List<long>();
        battleTeamHoerCharactorIDList = new List<int>();

    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("refresh_Player_LevelUP", RefreshPlayerLevelUpData);
        // The unlock table is built before base.OnLoad, so it is ready as soon as a level-up
        // notification can arrive.
        SetBattleTeamLimitLevel();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        battleTroopsHeroList = null;
        battleTeamHeroList = null;
        battleTeamHoerCharactorIDList = null;
        MessageController.Instance.RemoveNotification("refresh_Player_LevelUP", RefreshPlayerLevelUpData);
        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        // Troops are loaded before the team. Troop loading also preloads formation models and
        // recomputes fight power, and both need battleTroopsHeroList to be filled first.
        LoadHeroTroopsDataFromLogin(jsonData);
        LoadHeroTeamDataFormLogin(jsonData);
    }

    public void ResetServerSource()
    {

    }

    #region 响应事件

    /// <summary>
    /// 响应主角升级
    /// </summary>
    public void RefreshPlayerLevelUpData(Notification notify)
    {
        // The tip only appears while the main scene is active. It shows at most once per level-up,
        // because the loop breaks on the first unlock level that equals the new player level. For
        // example, with unlock levels {0:1, 1:10, 2:20}, reaching level 10 shows the tip and
        // reaching level 11 does not.
        if (Game.Instance.ChangeSceneId == (int) ENUM_GAME_STATE.MAIN)
        {
            int playerLevel =
                int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
            foreach (KeyValuePair<int, int> kvp in limitLevelDic)
            {
                if (playerLevel == kvp.Value)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000789));
                    break;
                }
            }
        }
    }



    #endregion

    #region 战斗小队数据相关

    private void SetBattleTeamLimitLevel()
    {
        Dictionary<int, HeroPostionPrototype> teamPostionlist = PrototypeManager.Instance.GetPrototypeTable<HeroPostionPrototype>((int)InstanceType.HeroPosition);
        int index = 0;
        limitLevelDic.Clear();
        foreach (KeyValuePair<int, HeroPostionPrototype> kvp in teamPostionlist)
        {
            // The running index becomes the key, so the keys follow the dictionary's enumeration
            // order over the prototype table.
            limitLevelDic.Add(index, kvp.Value.Level);
            index++;
        }
    }

    protected void LoadHeroTroopsDataFromLogin(Dictionary<string, object> jd)
    {
        Dictionary<string, object> heroTroopsEntity = jd["heroTroopsEntity"] as Dictionary<string, object>;
        LoadHeroTroopsData(heroTroopsEntity);
        // Runs after LoadHeroTroopsData so the model preload sees the freshly parsed formation.
        PreLoadModel();
    }

    private void PreLoadModel()
    {
        for (int i = 0; i < battleTroopsHeroList.Count; i++)
        {
            if (battleTroopsHeroList[i] != 0)
            {
                HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
                HeroItemData itemData = heroModule.GetHeroItemData(battleTroopsHeroList[i]);
                if (itemData != null && itemData.heroPrototype != null)
                {
                    // Each formation hero's prefab is instantiated far off-screen at (100000,
                    // 100000, 0). Once an Animation is found, the object is played once, hidden
                    // and parented under the Game object, so its assets stay loaded without being
                    // visible.
                    GameObject preLoadObject = ResourcesManager.Instance.ResourcesLoadInstance(itemData.heroPrototype.PrefabPath, new Vector3(100000, 100000, 0), Quaternion.identity);
                    if (preLoadObject != null)
                    {
                        Animation anima = preLoadObject.GetComponent<Animation>();
                        if (anima != null)
                        {
                            anima.Play();
                            preLoadObject.SetActive(false);
                            preLoadObject.transform.parent = Game.Instance.gameObject.transform;
                        }
                    }
                }
            }
        }
    }

    public void LoadHeroTroopsData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("troops"))
        {
            List<object> heroList = jd["troops"] as List<object>;
            if (heroList != null && heroList.Count > 0)
            {
                // The old formation is only replaced when the server sends a non-empty "troops"
                // list. A missing or empty list keeps the previous contents.
                battleTroopsHeroList.Clear();
                string str = string.Empty;
                for (int i = 0; i < heroList.Count; i++)
                {
                    // Each entry is parsed through ToString, so numeric JSON values of any boxed
                    // type work. A non-numeric entry throws FormatException.
                    long id = long.Parse(heroList[i].ToString());
                    battleTroopsHeroList.Add(id);
                    // Builds a debug line. For example, troops [5, 0] log as "|0 = 5|1 = 0".
                    str += "|" + i + " = " + id;
                }
                GameDebug.Log("已布局英雄 : " + str);
            }
        }
        // Fight power is recomputed even when "troops" is absent, so the stored value always
        // reflects the current formation.
        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
    }

    protected void LoadHeroTeamDataFormLogin(Dictionary<string, object> jd)
    {
        Dictionary<string, object> heroEntity = jd["heroEntity"] as Dictionary<string, object>;
        LoadHeroTeamData(heroEntity);
    }

    public void LoadHeroTeamData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("teamList"))
        {
            List<object> heroList = jd["teamList"] as List<object>;
            if (heroList != null && heroList.Count > 0)
            {
                battleTeamHeroList.Clear();
                battleTeamHoerCharactorIDList.Clear();
                string str = string.Empty;
                for (int i = 0; i < heroList.Count; i++)
                {
                    // Zero IDs are still added here to keep the slot positions, but they are
                    // skipped for the character lookup below.
                    long id = long.Parse(heroList[i].ToString());
                    battleTeamHeroList.Add(id);
                    if (id != 0)
                    {
                        // Goes through the virtual GetHeroItemData, so a subclass decides where
                        // hero data comes from. In EnemyTeamModule, the ID must already be in its
                        // hero dictionary.
                        ItemData standTemplate = GetHeroItemData(id);
                        if (
                            !battleTeamHoerCharactorIDList.Contains(
                                standTemplate.heroPrototype.CharactorID))
                        {
                            battleTeamHoerCharactorIDList.Add(standTemplate.heroPrototype.CharactorID);
                        }
                    }
                    str += "|" + i + " = " + id;
                }
                GameDebug.Log("已上阵英雄 : " + str);
            }
        }
    }

    /// <summary>
    /// 获取英雄数据，上阵小队
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public virtual ItemData GetHeroItemData(long heroId)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        return heroModule.GetHeroItemData(heroId);
    }

    /// <summary>
    /// 获取阵型
    /// </summary>
    /// <returns></returns>
    public List<long> GetTroopsHeroList()
    {
        // Returns the module's own list instance, not a copy. Changes the caller makes affect the
        // module's state.
        return battleTroopsHeroList;
    }

    /// <summary>
    /// 阵法上英雄数量
    /// </summary>
    /// <returns></returns>
    public int GetTroopsHeroCount()
    {
        int heroCount = 0;
        foreach (long heroId in battleTroopsHeroList)
        {

            // Counts only non-empty slots. For example, [5, 0, 7] gives 2.
            if (heroId != 0)
            {
                heroCount++;
            }
        }
        return heroCount;
    }

    /// <summary>
    /// 阵法上可用位置数量
    /// </summary>
    /// <returns></returns>
    public int GetTroopsCanHeroCount()
    {
        Dictionary<int, HeroPostionPrototype> teamPostionlist = PrototypeManager.Instance.GetPrototypeTable<HeroPostionPrototype>((int)InstanceType.HeroPosition);
        int canHeroCount = 0;
        foreach (KeyValuePair<int, HeroPostionPrototype> kvp in teamPostionlist)
        {
            // A slot counts when its Position is at most 5 and the player level has reached its
            // unlock Level. For example, with positions 1 to 3 unlocking at levels 1, 10 and 20, a
            // level 15 player gets 2. The level is parsed again on each iteration.
            if (kvp.Value.Position <= 5 && (int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)) >= kvp.Value.Level))
            {
                canHeroCount++;
            }
        }

        return canHeroCount;
    }

    /// <summary>
    /// 获取上阵英雄
    /// </summary>
    /// <returns></returns>
    public List<long> GetTeamHeroList()
    {
        return battleTeamHeroList;
    }

    /// <summary>
    /// 获取已上阵英雄charactorID
    /// </summary>
    /// <returns></returns>
    public List<int> GetTeamHoerCharactorIDList()
    {
        return battleTeamHoerCharactorIDList;
    }

    /// <summary>
    /// 获取原型ID列表
    /// </summary>
    /// <returns></returns>
    public virtual List<int> GetTroopsPrototypeIDList()
    {
        // The base version returns null. Callers depend on a subclass override for an actual
        // per-slot list.
        return null;
    }

    /// <summary>
    /// 获取原型ID列表
    /// </summary>
    /// <returns></returns>
    public virtual List<int> GetTeamHeroPrototypeIDList()
    {
        return null;
    }

    #endregion

}

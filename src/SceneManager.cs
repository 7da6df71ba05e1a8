/*
 * Maps integer scene IDs to a scene file name, a scene class and an optional parameter, stored in
 * one dictionary inside a singleton created on first use. RegisterBaseScene adds the fixed
 * startup, login, main and transition scenes. RegisterAllScene adds one entry per row of the
 * dungeon, elite, activity, tower and hidden-tower prototype tables, then the fixed battle, replay
 * and other scenes. Lookups return null for unknown IDs, and because registration ignores an ID
 * that is already present, the first registration of an ID wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one registry entry; SceneType is null for scenes registered without a class, such as the
/// start and transition scenes.
/// </summary>
public class SceneInfo
{

    public SceneInfo(string fileName, Type sceneType, object parameter)
    {
        FileName = fileName;
        SceneType = sceneType;
        Parameter = parameter;
    }

    public string FileName { get; set; }

    public Type SceneType { get; set; }

    public object Parameter { get; set; }
}

public class SceneManager
{
    /// <summary>
    /// Dungeon keys from the prototype tables and SceneID values share this one key space.
    /// </summary>
    private Dictionary<int, SceneInfo> dicSceneList;

    #region 单例模式

    private SceneManager()
    {
        dicSceneList = new Dictionary<int, SceneInfo>();
    }

    private static SceneManager instance = null;

    public static SceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Clears and drops the dictionary and the instance, so the next Instance access builds an
    /// empty registry that has to be registered again.
    /// </summary>
    public static void Release()
    {
        instance.dicSceneList.Clear();
        instance.dicSceneList = null;
        instance = null;
    }

    #endregion

    /// <summary>
    /// 注册窗体
    /// </summary>
    public void RegisterBaseScene()
    {
        // ******************************基础场景：不可修改**********************************
        RegisterScene((int)SceneID.StartGame, "StartGameScene", null, null); // 首场景
        RegisterScene((int)SceneID.StartLoadScene, "StartGameLoadScene", null, null); // 首场景
        RegisterScene((int)SceneID.Login, "level_new_finall", typeof(LoginScene), null); // 登录场景
        RegisterScene((int)SceneID.Main, "newLevel_a", typeof(MainScene), null); // 主城场景
        RegisterScene((int)SceneID.ChangeScene, "ChangeScene", null, null); // 切换场景时显示的转场场景：英雄降落
        // ******************************基础场景：不可修改**********************************
    }


    /// <summary>
    /// 注册窗体
    /// </summary>
    public void RegisterAllScene()
    {
        // 普通副本
        Dictionary<int, DungeonPrototype> dungeonPrototypes = PrototypeManager.Instance.GetPrototypeTable<DungeonPrototype>(SceneType.Dungeon);
        foreach (var dungeon in dungeonPrototypes)
        {
            // Three specific dungeon IDs from HideLevelModule get SpecialHideScene; every other
            // normal dungeon uses PVENormalScene.
            if(dungeon.Key == HideLevelModule.specialHideNormalLevelSmallId ||
                dungeon.Key == HideLevelModule.specialHideDevelopersLevelSmallId ||
                dungeon.Key == HideLevelModule.specialHideMemberLevelSmallId)
            {
                // Concatenating with "" turns Prefab into its string form, and a null Prefab
                // becomes an empty file name.
                RegisterScene(dungeon.Key, "" + dungeon.Value.Prefab, typeof(SpecialHideScene),null);
            }
            else
            {
                RegisterScene(dungeon.Key, "" + dungeon.Value.Prefab, typeof(PVENormalScene), null);
            }
        }
        // 精英副本
        Dictionary<int, DungeonElitePrototype> dungeonElitePrototypes = PrototypeManager.Instance.GetPrototypeTable<DungeonElitePrototype>(SceneType.Elite);
        foreach (var dungeon in dungeonElitePrototypes)
        {
            RegisterScene(dungeon.Key, "" + dungeon.Value.Prefab, typeof(PVEEliteScene), null);
        }
        // 活动副本
        Dictionary<int, ActiveDungeonPrototype> activeDungeonPrototypes = PrototypeManager.Instance.GetPrototypeTable<ActiveDungeonPrototype>(SceneType.Acivity);
        foreach (var dungeon in activeDungeonPrototypes)
        {
            // Only the BossSmallId and NightMerrySmallId activities use PVEActivityScene; every
            // other activity dungeon gets PVEActivityTreeScene.
            if(dungeon.Key == ActivityManager.BossSmallId || dungeon.Key == ActivityManager.NightMerrySmallId)
            {
                RegisterScene(dungeon.Key, "" + dungeon.Value.Prefab, typeof(PVEActivityScene), null);
            }
            else 
            {
                RegisterScene(dungeon.Key, "" + dungeon.Value.Prefab, typeof(PVEActivityTreeScene), null);
            }
        }
        // 通天塔
        Dictionary<int, TowerPrototype> towerPrototypes = PrototypeManager.Instance.GetPrototypeTable<TowerPrototype>(SceneType.Tower);
        foreach (var dungeon in towerPrototypes)
        {
            RegisterScene(dungeon.Key, dungeon.Value.ScenePrefab, typeof(TowerScene), null);
        }

        // 隐藏塔
        Dictionary<int, HideTowerPrototype> hideTowerPrototypes = PrototypeManager.Instance.GetPrototypeTable<HideTowerPrototype>(SceneType.HideTowerLevel);
        foreach (var dungeon in hideTowerPrototypes)
        {
            RegisterScene(dungeon.Key, dungeon.Value.ScenePrefab, typeof(HideTowerScene), null);
        }
        // ***************************常规场景**************************微服务器场景：不可修改

        RegisterScene((int)SceneID.SnatchBattle, "1004", typeof(SnatchScene), null); // 单副本战斗场景 
        // Several battle and replay scenes share file "1004" and differ only by scene class; for
        // example, SnatchBattle uses SnatchScene and its replay uses PlayBackScene.
        RegisterScene((int)SceneID.SnatchBattlePlayBack, "1004", typeof(PlayBackScene), null); // 单副本战斗回放场景 

        RegisterScene((int)SceneID.LotteryHero, "SelectionScence_Final", typeof(BuyHeroScene), null); // 购买英雄（抽卡）场景 

        RegisterScene((int)SceneID.ArenaBattle, "1004", typeof(ArenaScene), null); //武道会战斗场景 通过父类让其动态添加
        RegisterScene((int)SceneID.ArenaBattlePlayBack, "1004", typeof(PlayBackScene), null); //武道会战斗回放场景 通过父类让其动态添加

        RegisterScene((int)SceneID.PvpCombat, "1004", typeof(ChallengeScene), null); // 2V2 战斗场景 
        RegisterScene((int)SceneID.PvpCombatPlayBack, "1004", typeof(PlayBackScene), null); // 2V2 战斗回放场景 

        RegisterScene((int)SceneID.CreateMajor, "ChoseHeroScence", typeof(CreateMajorScene), null); // 创建角色场景 

        RegisterScene((int)SceneID.Tournament, "1004", typeof(TournamentScene), null); // 锦标赛场景
        RegisterScene((int)SceneID.TournamentPlayBack, "1004", typeof(PlayBackScene), null); // 锦标赛回放场景
        // 新增Boss战斗
        RegisterScene((int)SceneID.BossBattle, "1004", typeof(BossScene), null); // 单副本战斗场景
        // 武行山
        RegisterScene((int)SceneID.WuXingShan, "wuxingshan", typeof(WuXingShanScene), null);
        // ***************************常规场景**************************微服务器场景：不可修改

    }

    /// <summary>
    /// 注册窗体
    /// </summary>
    /// <param name="sceneId">序号</param>
    /// <param name="fileName">文件名</param>
    /// <param name="sceneType">窗体类型</param>
    /// <param name="parameter">额外参数</param>
    public void RegisterScene(int sceneId, string fileName, Type sceneType, object parameter)
    {
        // Duplicate IDs are ignored without notice; to replace an entry, call RemoveScene first
        // and then RegisterScene again.
        if (!dicSceneList.ContainsKey(sceneId))
        {
            SceneInfo sceneInfo = new SceneInfo(fileName, sceneType, parameter);
            dicSceneList.Add(sceneId, sceneInfo);
        }
    }

    /// <summary>
    /// 反注册窗体
    /// </summary>
    /// <param name="sceneId">序号</param>
    public void RemoveScene(int sceneId)
    {
        // Removing an ID that is not registered does nothing.
        if (dicSceneList.ContainsKey(sceneId))
        {
            dicSceneList.Remove(sceneId);
        }
    }

    /// <summary>
    /// 获取场景
    /// </summary>
    /// <param name="sceneId">序号</param>
    /// <returns>场景</returns>
    public SceneInfo GetSceneInfo(int sceneId)
    {
        // Returns null for an unregistered ID, so callers have to check the result before using
        // it.
        if (dicSceneList.ContainsKey(sceneId))
        {
            return dicSceneList[sceneId];
        }

        return null;
    }
    
    public string GetSceneFileName(int sceneId)
    {
        if (dicSceneList.ContainsKey(sceneId))
        {
            // Same lookup, but it yields only the file name, or null when the ID is unknown.
            return dicSceneList[sceneId].FileName;
        }

        return null;
    }

    public bool isRegisterScene(int sceneId)
    {
        if (dicSceneList.ContainsKey(sceneId))
        {
            return true;
        }

        return false;
    }
}

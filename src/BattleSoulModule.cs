/*
 * Keeps the player's battle souls in a dictionary keyed by global item id and answers list and
 * lookup queries from it. LoadServerSource fills the dictionary through LoadBattleSoulData, which
 * adds eighteen entries via AddTestBattleData, all with hero id 0. GetBattleSoulList returns every
 * entry, GetHuntSoulList only the unequipped ones, and GetBattleSoulData a single entry or null.
 */
using System.Collections.Generic;

public class BattleSoulModule:BaseObject,ILoadServerSourceData
{
    /// <summary>
    /// 战魂列表信息
    /// </summary>
    public Dictionary<long, BattleSoulItemData> dicAllBattleSoul;
    

    public BattleSoulModule()
    {
        // Created in the constructor so the query methods never meet a null dictionary, even
        // before LoadServerSource runs.
        dicAllBattleSoul = new Dictionary<long, BattleSoulItemData>();

        AutoRegisterToModuleManager = true;
    }
    

    #region IServerSourceLoad 包含2个接口

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        Dictionary<string, object> jd = null;
        LoadBattleSoulData(jd);
    }


    public void ResetServerSource()
    {

    }
    #endregion IServerSourceLoad 包含2个接口


    private void LoadBattleSoulData(Dictionary<string, object> jd)
    {
        // Every entry gets level 10, and the template ids cycle through 10401, 10402 and 10403.
        AddTestBattleData(10001, 10401, 10);
        AddTestBattleData(10002, 10402, 10);
        AddTestBattleData(10003, 10403, 10);
        AddTestBattleData(10004, 10401, 10);
        AddTestBattleData(10005, 10402, 10);
        AddTestBattleData(10006, 10403, 10);
        AddTestBattleData(10007, 10401, 10);
        AddTestBattleData(10008, 10402, 10);
        AddTestBattleData(10009, 10403, 10);
        AddTestBattleData(100010, 10401, 10);
        AddTestBattleData(100011, 10402, 10);
        AddTestBattleData(100012, 10403, 10);

        AddTestBattleData(100013, 10401, 10);
        AddTestBattleData(100014, 10402, 10);
        AddTestBattleData(100015, 10403, 10);
        AddTestBattleData(100016, 10401, 10);
        AddTestBattleData(100017, 10402, 10);
        AddTestBattleData(100018, 10403, 10);



       
    }

    /// <summary>
    /// 获取所有的战魂列表
    /// </summary>
    /// <returns></returns>
    public List<BattleSoulItemData> GetBattleSoulList()
    {
        // A new list on each call, so callers can change it without touching the dictionary; its
        // order is the dictionary's enumeration order, which Dictionary does not guarantee.
        List<BattleSoulItemData> battleSoulList = new List<BattleSoulItemData>();

        foreach (var item in dicAllBattleSoul)
        {
            battleSoulList.Add(item.Value);
        }

        return battleSoulList;
    }

    /// <summary>
    /// 获取没有绑定的战魂列表
    /// </summary>
    /// <returns></returns>
    public List<BattleSoulItemData> GetHuntSoulList()
    {
        List<BattleSoulItemData> huntSoulList = new List<BattleSoulItemData>();

        foreach (var item in dicAllBattleSoul)
        {
            // Hero id 0 marks a soul no hero holds; every entry added by AddTestBattleData passes
            // this test because it always passes 0.
            if (item.Value.EquipHeroId == 0)
            {
                huntSoulList.Add(item.Value);
            }
        }

        return huntSoulList;
    }

    /// <summary>
    /// 通过全局Id获取战魂信息
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public BattleSoulItemData GetBattleSoulData(long itemId)
    {
        // An unknown id gives null rather than an exception, so callers must check the result.
        if (dicAllBattleSoul.ContainsKey(itemId))
        {
            return dicAllBattleSoul[itemId];
        }

        return null;
    }

    /// <summary>
    /// 测试战魂数据
    /// </summary>
    private void AddTestBattleData(long itemId, int templateId, int level)
    {
        BattleSoulItemData bd = new BattleSoulItemData(itemId, 0, templateId, level);

        // A duplicate item id keeps the first entry; the new object is still built, and its
        // prototype lookup still runs, before it is dropped.
        if (!dicAllBattleSoul.ContainsKey(itemId))
            dicAllBattleSoul.Add(itemId, bd);
    }
}

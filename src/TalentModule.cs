/*
 * Builds and activates hero talents and runs their battle effects. InitTalent creates a Talent for
 * each entry in the hero prototype's talent map. For talents whose required class level is
 * reached, it adds stat bonuses and loads BattleTalent objects from "TypeName,data" strings.
 * RefreshTalentProperties later activates talents that have become reachable, and the two Do
 * methods hand each loaded battle talent of every active talent to an executor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天赋管理器
/// </summary>
public class TalentModule : BaseObject, ILoadServerSourceData
{
    public TalentModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {

    }

    public void ResetServerSource()
    {

    }

    /// <summary>
    /// 初始化抽卡时的天赋
    /// </summary>
    /// <param name="heroItemData"></param>
    public void InitTalent(ItemData heroItemData)
    {
        if (heroItemData == null)
            return;

        HeroPrototype heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(heroItemData.TemplateId);
        // Keys are talent ids and values are the class level that activates each one.
        Dictionary<int, int> dicTtalent = heroPrototype.dicTtalent;

        foreach (KeyValuePair<int, int> talentTuple in dicTtalent)
        {
            Talent talent = new Talent();
            talent.talentID = talentTuple.Key;
            // Example: ClassLevel 3 with required level 2 activates the talent, while required
            // level 4 leaves it inactive, with no bonuses or battle talents.
            talent.isActivate = (heroItemData.ClassLevel >= talentTuple.Value);
            talent.activateClassLevel = talentTuple.Value;
            talent.talentPrototype = PrototypeManager.Instance.GetPrototype<TalentPrototype>(talent.talentID);

            //按天赋加属性
            if (talent.isActivate)
            {
                foreach (KeyValuePair<int, float> item in talent.talentPrototype.dicAddition)
                {
                    heroItemData.AddPropertiesBySystem(PropertiesRelationSystem.talent, (EnumSpriteProperties)item.Key, item.Value);
                }

                //加载其他的天赋效果
                for (int i = 0; i < talent.talentPrototype.OtherList.Count; i++)
                {
                    string content = talent.talentPrototype.OtherList[i];
                    // An entry like "HaloTalent,5=0.2" names the type and its Load data. Only the
                    // text up to a second comma reaches Load, so the data part cannot hold a
                    // comma.
                    string[] nameData = content.Split(',');
                    Type type = Utilities.CreateTypeByName(nameData[0]);
                    // The type is built with its parameterless constructor; the as-cast gives null
                    // for a type that is not a BattleTalent.
                    BattleTalent battleTalent = Activator.CreateInstance(type) as BattleTalent;
                    battleTalent.Load(nameData[1]);
                    talent.battleTalentList.Add(battleTalent);
                }
            }

            // Talents is not cleared, so each call appends one Talent per map entry.
            heroItemData.Talents.Add(talent);
        }
    }

    /// <summary>
    /// 刷新天赋属性
    /// </summary>
    /// <param name="notify"></param>
    public void RefreshTalentProperties(Notification notify)
    {
        ItemData heroItemData = notify.Content as ItemData;

        for (int i = 0; i < heroItemData.Talents.Count; i++)
        {
            Talent talent = heroItemData.Talents[i];
            // Talents that are already active are skipped, so their bonuses and battle talents are
            // not added twice.
            if (!talent.isActivate)
            {
                // Talents still below the required level stay inactive and are checked again on
                // the next refresh.
                talent.isActivate = (heroItemData.ClassLevel >= talent.activateClassLevel);
                if (talent.isActivate)
                {
                    foreach (KeyValuePair<int, float> item in talent.talentPrototype.dicAddition)
                    {
                        heroItemData.AddPropertiesBySystem(PropertiesRelationSystem.talent, (EnumSpriteProperties)item.Key, item.Value);
                    }

                    //加载其他天赋效果
                    for (int j = 0; j < talent.talentPrototype.OtherList.Count; j++)
                    {
                        string content = talent.talentPrototype.OtherList[j];
                        string[] nameData = content.Split(',');
                        Type type = Utilities.CreateTypeByName(nameData[0]);
                        BattleTalent battleTalent = Activator.CreateInstance(type) as BattleTalent;
                        battleTalent.Load(nameData[1]);
                        talent.battleTalentList.Add(battleTalent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 战斗前主动技能
    /// </summary>
    /// <param name="executor"></param>
    /// <param name="itemData"></param>
    public void DoTalentBeforeBattle(IBattleTalentExecutor executor, ItemData itemData)
    {
        if (itemData == null)
            return;

        for (int i = 0; i < itemData.Talents.Count; i++)
        {
            if (itemData.Talents[i].isActivate)
            {
                List<BattleTalent> battleTalentList = itemData.Talents[i].battleTalentList;
                for (int j = 0; j < battleTalentList.Count; j++)
                {
                    // Talents run in list order, and each talent's battle talents run in config
                    // order; inactive talents contribute nothing.
                    executor.DoTalent(battleTalentList[j]);
                }
            }
        }
    }

    public void DoTalentInBattle(IBattleTalentExecutor executor, ItemData itemData)
    {
        if (itemData == null)
            return;

        for (int i = 0; i < itemData.Talents.Count; i++)
        {
            if (itemData.Talents[i].isActivate)
            {
                List<BattleTalent> battleTalentList = itemData.Talents[i].battleTalentList;
                for (int j = 0; j < battleTalentList.Count; j++)
                {
                    // Same walk as DoTalentBeforeBattle, but it calls the executor's in-battle
                    // hook.
                    executor.DoTalentInBattle(battleTalentList[j]);
                }
            }
        }
    }
}

/*
 * Applies a configured hit reaction to each living target. OnExecute looks up the reaction class
 * for underAttackType in SkillModule.underAttackTypeList, creates one instance per target with
 * Activator, wires the attacker and target into it and calls Init. OnUpdate ticks every reaction
 * whose target is not dead and finishes the unit once none of them is still unfinished. Reactions
 * whose target has died are skipped, so they never hold the unit open. OnCancel calls Break on
 * each reaction.
 */
using System;
using System.Collections.Generic;
using DataCenter;
using UnityEngine;

public class UnderAttackUnit : MethodUnit
{
    EnumUnderAttackType underAttackType;
    List<UnderAttackTypeBase> underAttackList = new List<UnderAttackTypeBase>();

    protected override void OnExecute()
    {
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        // The dictionary indexer throws if the configured type has no entry.
        Type UnderAttackType = skillModule.underAttackTypeList[underAttackType];
        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            // Targets that are already dead get no reaction at all.
            if (UnderAttackSprites[i].IsDead())
            {
                continue;
            }
            // The mapped type needs a public parameterless constructor for Activator, and the
            // as-cast yields null unless it derives from UnderAttackTypeBase.
            UnderAttackTypeBase type = Activator.CreateInstance(UnderAttackType) as UnderAttackTypeBase;
            type.AttackSprite = AttackSprite;
            type.UnderAttackSprite = UnderAttackSprites[i];    
            type.Init();
            underAttackList.Add(type);
        }        
        base.OnExecute();
    }

    protected override void OnCancel()
    {
        for (int i = 0; i < underAttackList.Count; i++)
        {
            if (underAttackList[i] != null)
            {
                underAttackList[i].Break();
            }
        }
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        bool allFinished = true;
        for (int i = 0; i < underAttackList.Count; i++)
        {
            if (underAttackList[i] != null
                && underAttackList[i].UnderAttackSprite != null
                && underAttackList[i].UnderAttackSprite.RoleState != EnumSpriteState.EnumDead)
            {
                underAttackList[i].OnExecute(ElapsedSeconds);
                if (!underAttackList[i].m_bIsFinish)
                {
                    // Every reaction is ticked on this frame; completion waits for all of them.
                    allFinished = false;
                }
            }
        }
        // With an empty list, or with every target dead, allFinished stays true and the unit
        // finishes on the first update.
        if (!allFinished)
        {
            return;
        }
        Game.Instance.UnRegisterUpdateObject(this);
        Finish();
        base.OnUpdate(ElapsedSeconds);
    }

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        base.Init(attackSprite, underAttackSprites, item);
    }

    /// <summary>
    /// The underAttackType attribute is optional; without it the field keeps its enum default of
    /// value 0. A non-integer value makes int.Parse throw.
    /// </summary>
    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);

        if (prototype.xmlNode.Attributes["underAttackType"] != null)
        {
            underAttackType = (EnumUnderAttackType)(int.Parse(prototype.xmlNode.Attributes["underAttackType"].Value));
        }
    }
}

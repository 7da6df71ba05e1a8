/*
 * Turns a method prototype into live units and runs them. Init creates one unit per unit
 * prototype, drops any that come back null, and gives each the same attacker and the same target
 * list object. UseMethod then executes the units in prototype order, so Init must be called first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDataMethod {
    MethodPrototype m_Prototype;
    SpriteBattleData m_AttackSprite;
    List<BMDMethodUnit> m_MethodUnitList;

    public BattleDataMethod()
    {
       
    }

    public void Init(MethodPrototype prototype, SpriteBattleData attackSprite, List<SpriteBattleData> underAttackSprites)
    {
        m_AttackSprite = attackSprite;
        m_Prototype = prototype;
        // The list is replaced on each Init, so calling it again discards the earlier units.
        m_MethodUnitList = new List<BMDMethodUnit>();
      
        foreach (MethodUnitPrototype unitPrototype in prototype.m_MethodUnitList)
        {
            BMDMethodUnit unit = null;
            unit = unitPrototype.CreateBMDMethodUnit();
            
            if (unit != null)
            {
                unit.Init(attackSprite, underAttackSprites);
                m_MethodUnitList.Add(unit);
              
            }
        }
    }

    public void UseMethod()
    {
        foreach (BMDMethodUnit unit in m_MethodUnitList)
        {
            unit.OnExecute();
        }
    }
}

/*
 * Picks the single enemy slot with the highest current HP after Init prepares
 * enemyClampSpriteList, and stores the pick as self.lastTargets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaxHpSingle : AttackRange
{
    public MaxHpSingle()
    {
        targetType = 1;
    }

    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        Init(self, firstClampSpriteList, secondClampSpriteList);
        
        List<SpriteBattleData> targets = new List<SpriteBattleData>();
        // HP starts at 0 and the compare is strict, so ties keep the earlier slot; for example HPs
        // [null, 50, 80, 80] pick index 2.
        float hp = 0;
        int index = 0;
        for (int i = 0; i < enemyClampSpriteList.Length; i++)
        {
            if (enemyClampSpriteList[i] == null)
            {
                continue;
            }
            PropertyItem item = enemyClampSpriteList[i].GetProperty(EnumSpriteProperties.HP);
            if ((float)item.Content > hp)
            {
                hp = (float)item.Content;
                index = i;
            }
        }
        // If no slot has HP above 0, index stays 0 and slot 0 is added even when it is null. An
        // empty array makes this access throw.
        targets.Add(enemyClampSpriteList[index]);
        self.lastTargets = targets;
        return targets;
    }
}

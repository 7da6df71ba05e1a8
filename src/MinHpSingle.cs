/*
 * Picks the single slot in selfClampSpriteList with the lowest HP to HPMax fraction after Init
 * prepares the lists, and stores the pick as self.lastTargets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinHpSingle : AttackRange
{
    public MinHpSingle()
    {
        targetType = 0;
    }

    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[]firstClampSpriteList,  SpriteBattleData[] secondClampSpriteList, int count)
    {
        Init(self, firstClampSpriteList,secondClampSpriteList);
       
        List<SpriteBattleData> targets = new List<SpriteBattleData>();
        // Fractions are compared, not raw HP: 30/100 = 0.3 loses to 40/200 = 0.2, so the second
        // sprite is picked. The strict compare keeps the earlier slot on ties.
        float proportionHp = float.MaxValue;
        int index = 0;
        for (int i = 0; i < selfClampSpriteList.Length; i++)
        {
            if (selfClampSpriteList[i] == null)
            {
                continue;
            }
            PropertyItem item = selfClampSpriteList[i].GetProperty(EnumSpriteProperties.HP);
            PropertyItem itemMax = selfClampSpriteList[i].GetProperty(EnumSpriteProperties.HPMax);
            if ((float)item.Content / (float)itemMax.Content < proportionHp)
            {
                proportionHp = (float)item.Content / (float)itemMax.Content;
                index = i;
            }
        }
        // When every slot is null, index stays 0 and a null entry is added. An empty array makes
        // this access throw.
        targets.Add(selfClampSpriteList[index]);
        self.lastTargets = targets;
        return targets;
    }
}

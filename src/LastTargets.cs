/*
 * Returns the attacker's previous targets that are not dead and saves that filtered list back to
 * self.lastTargets for later calls. The clamp lists and count are ignored, and the result is empty
 * when every earlier target is dead.
 */
using UnityEngine;
using System.Collections.Generic;
public class LastTargets : AttackRange
{
    public LastTargets()
    {

    }

    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        List<SpriteBattleData> targets = new List<SpriteBattleData>();
        for (int i = 0; i < self.lastTargets.Count; i++)
        {
            if (!self.lastTargets[i].IsDead())
            {
                targets.Add(self.lastTargets[i]);
            }
        }
        self.lastTargets = targets;
        return targets;
    }
}

/*
 * For each target, rolls whether to apply the effect prototype named by buffID. On success a new
 * effect, cast by the attacker, is added to that target. Every outcome is reported to
 * BattleDataManager.AddBuffRatio. Both values are set by Load.
 */
using UnityEngine;
using System.Collections.Generic;

public class BMDAddBuffUnit : BMDMethodUnit {

    
    int buffID;
    int ratio;

    public override void OnExecute()
    {
        EffectPrototype effPrototype = PrototypeManager.Instance.GetPrototype<EffectPrototype>(buffID);
        BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
        for (int i = 0; i < UnderAttackSprites.Count;i++)
        {
            // The integer Random.Range excludes its maximum, so the roll is 1 to 99. A ratio of 30
            // passes in 30 of 99 cases, a ratio of 99 or more always passes, and -1, the result
            // for a missing or '%' attribute, never passes.
            int random = Random.Range(1, 100);
            if (random <= ratio)
            {
                // A separate effect is created for each target, so no two targets hold the same
                // instance.
                SpriteEffect effect = effPrototype.CreateEffect();
                effect.caster = AttackSprite;
                UnderAttackSprites[i].AddEffect(effect);
                manager.AddBuffRatio(true);
            }
            else
            {
                manager.AddBuffRatio(false);
            }
        }
        base.OnExecute();
    }

    
     public override void Init(SpriteBattleData attackSprite, List<SpriteBattleData> underAttackSprites)
     {
         
        
         base.Init(attackSprite,underAttackSprites);
     }

     public override void Load(MethodUnitPrototype prototype)
     {
         base.Load(prototype);
         buffID = ParserIntValue("buffID", prototype);
         ratio = ParserIntValue("ratio", prototype);
     }
    
}

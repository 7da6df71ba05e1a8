/*
 * A damage-over-time buff. On attach it plays a pooled effect at the owner's mount point, which
 * happens only for FightSprite owners, and it may add a round to its own duration. Each DoEffect
 * call subtracts buff damage from the owner's hp property and shows a floating number, and
 * detaching despawns the effect object. The scene FightSprite and the data-only SpriteBattleData
 * owner kinds are handled in parallel branches that read the same BattleScene state.
 */
using UnityEngine;

/// <summary>
/// 伤害——目前为持续伤害（持续扣除hp）
/// </summary>
public class DamageSpriteEffect : SpriteEffect
{
    /// <summary>
    /// Pooled object returned by EffectManager.PlaySingleEffect and handed back to
    /// ObjectPoolManager in OnDetach; it stays null for SpriteBattleData owners or when nothing is
    /// spawned.
    /// </summary>
    GameObject effectObj;

    public DamageSpriteEffect(EffectPrototype prototype)
        : base(prototype)
    { }

    protected override void OnAttach()
    {
        //设置持续时间
        BattleScene bScene = Game.Instance.CurrentScene as BattleScene;
        if (owner is FightSprite)
        {
            //特效播放
            effectObj = EffectManager.Instance.PlaySingleEffect(prototype.effectName, new EffectSelfData(), -1);
            if (effectObj != null)
            {
                FightSprite fightSprite = owner as FightSprite;

                GameObject objPoint = fightSprite.GetMountPoint(prototype.spriteMountPoint);
                effectObj.transform.parent = objPoint.transform;
                effectObj.transform.localPosition = Vector3.zero;
            }

            FightSprite ownerSprite = owner as FightSprite;
            // When the owner is the sprite whose action is in progress, one round is added: a
            // prototype duration of 2 becomes 3 before any DoEffect call decrements it.
            if (bScene.CurrentActionSprite != null && bScene.CurrentActionSprite.ID == ownerSprite.ID)
            {
                Duration = Duration + 1;
            }
        }
        else if (owner is SpriteBattleData)
        {
            SpriteBattleData ownerSprite = owner as SpriteBattleData;
            if (bScene.CurrentActionSpriteData != null && bScene.CurrentActionSpriteData.spriteID == ownerSprite.spriteID)
            {
                Duration = Duration + 1;
            }
        }
        
        base.OnAttach();
    }

    protected override void OnDetach()
    {
        //移除
        if (effectObj != null)
        {
            ObjectPoolManager.Instance.Despawn(effectObj);
        }

        base.OnDetach();
    }

    //技能作用效果 每回合持续一段时间
    public override void DoEffect()
    {
        //用此标识判断一方死亡时不再进行伤害计算
        bool isBroken = true;

        // isBroken stays true unless at least one non-null, living sprite exists in the list
        // picked by the owner's camp; only then is damage applied.
        BattleScene bScene = Game.Instance.CurrentScene as BattleScene;
        if (owner is SpriteBattleData)
        {
            SpriteBattleData tempSpriteBattleData = owner as SpriteBattleData;
            SpriteBattleData[][] tempList = bScene.GetSpritePropertyDataList();
            SpriteBattleData[] battleSprite = null;
            // Hero camp reads list index 0 and enemy camp reads index 1.
            if (tempSpriteBattleData.camp == EnumCampType.EnumHeroCamp)
            {
                battleSprite = tempList[0];
            }
            else if (tempSpriteBattleData.camp == EnumCampType.EnumEnemyCamp)
            {
                battleSprite = tempList[1];
            }

            for (int i = 0; i < battleSprite.Length; i++)
            {
                if (battleSprite[i] != null && !battleSprite[i].IsDead())
                {
                    isBroken = false;
                    break;
                }
            }
        }
        else if (owner is FightSprite)
        {
            FightSprite ownerSprite = owner as FightSprite;
            FightSprite[][] tempList = bScene.GetShowBattleSpriteList();
            FightSprite[] battleSprite = null;
            PropertyItem tempItem = ownerSprite.GetProperty(EnumSpriteProperties.Camp);
            // For scene sprites the camp comes from the Camp property: content 1 selects list 0
            // and content 0 selects list 1.
            if ((int)(tempItem.Content) == 1)
            {
                battleSprite = tempList[0];
            }
            else if ((int)(tempItem.Content) == 0)
            {
                battleSprite = tempList[1];
            }
            for (int i = 0; i < battleSprite.Length; i++)
            {
                if (battleSprite[i] != null && !battleSprite[i].IsDead())
                {
                    isBroken = false;
                    break;
                }
            }
        }

        if (!isBroken)
        {
            //伤害计算
            float damageValue = DamageData.GetBuffDamage(caster, owner, propertyID, propertyValue);
            PropertyItem hpProperty = owner.GetProperty(100011);
            hpProperty.Content = (float)hpProperty.Content - damageValue;
            if (owner is FightSprite)
            {
                FightSprite ownerSprite = owner as FightSprite;
                EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damageValue * -1), ownerSprite.gameObject, false);
            }
        }

        // Duration drops by one each call, whether or not damage was applied.
        base.DoEffect();
    }
}

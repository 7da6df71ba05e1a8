/*
 * A buff that overwrites one owner property for its lifetime. OnAttach plays the effect, may
 * extend Duration as DamageSpriteEffect does, saves the current value and writes the parsed one.
 * OnDetach despawns the effect and writes the saved value back. The value is replaced rather than
 * added, so each instance restores exactly the value it saw when it was attached.
 */
using UnityEngine;

public class StateSpriteEffect : SpriteEffect
{
    /// <summary>
    /// Value saved on attach for restoring on detach; only the field that matches the id's type is
    /// used.
    /// </summary>
    protected int oldPropertyValue;
    protected float oldPropertyValueFloat;
    //保留以下两个变量
    //创建obj保存指针
    private GameObject effectObj;




    public StateSpriteEffect(EffectPrototype prototype)
        : base(prototype)
    { }

    /// <summary>
    /// 在此增加特效播放设置怪物能移动或者不能移动，怪物当前状态值及一些入眠状态以及包容boss麻痹值，中毒
    /// </summary>
    protected override void OnAttach()
    {
        //播放特效与创建


        BattleScene bScene = Game.Instance.CurrentScene as BattleScene;
        //特效播放
        //由于特效暂时可以不用，比如麻痹等非实体类"诅咒"增益效果特效不用做
        //buff与技能目前只处理技能特效，buff作用效果不处理
        if (owner is FightSprite)
        {

            //特效播放 buff需要显示：1）效果 技能都 a)技能的类型 b)buff（类型与技能类似）
            effectObj = EffectManager.Instance.PlaySingleEffect(prototype.effectName, new EffectSelfData(), -1);
            if (effectObj != null)
            {
                FightSprite fightSprite = owner as FightSprite;

                GameObject objPoint = fightSprite.GetMountPoint(prototype.spriteMountPoint);
                effectObj.transform.parent = objPoint.transform;
                effectObj.transform.localPosition = Vector3.zero;
            }

            FightSprite ownerSprite = owner as FightSprite;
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

        //保存初始值  移动速度  是否可以移动    一些目前没有全部写死
        PropertyItem tempProperty = owner.GetProperty(propertyID);
        // This id list must stay identical to the one in the SpriteEffect constructor. Those ids
        // were parsed into propertyValueFloat and the rest into propertyValue, and Content is cast
        // to float or int to match.
        if (propertyID == 100012 || propertyID == 100013 || propertyID == 100014 || propertyID == 100022 || propertyID == 100094 || propertyID == 100095)
        {
            oldPropertyValueFloat = (float)tempProperty.Content;
            tempProperty.Content = propertyValueFloat;
        }
        else
        {
            oldPropertyValue = (int)tempProperty.Content;
            tempProperty.Content = propertyValue;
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

        //恢复属性
        PropertyItem tempProperty = owner.GetProperty(propertyID);
        // A missing property ends detach here, before base.OnDetach runs.
        if (tempProperty == null)
            return;
        if (propertyID == 100012 || propertyID == 100013 || propertyID == 100014 || propertyID == 100022 || propertyID == 100094 || propertyID == 100095)
        {
            tempProperty.Content = oldPropertyValueFloat;
        }
        else
        {
            tempProperty.Content = oldPropertyValue;
        }

        base.OnDetach();
    }

    //技能作用效果 每回合持续一段时间
    public override void DoEffect()
    {
        // State buffs act only on attach and detach; each round just counts Duration down.
        base.DoEffect();
    }
}

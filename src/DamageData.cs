/*
 * Computes combat damage between two IDynamicProperty holders by reading numbered properties from
 * the attacker and the defender, and records dealt and received damage with the BattleDataManager
 * module. GetDamage and GetBodySkillDamage differ only in the attack value they pass on; both then
 * use one private formula that branches on EnumDamageType. GetBuffDamage uses its own simpler
 * formula and is the only path here that calls SaveDamageData and SaveBeDamageData. Every path
 * raises a non-positive result to 1, and a defender invincibility flag cuts physical, magic and
 * buff damage to 1.
 */
using UnityEngine;

/// <summary>
/// 在战斗中 对伤害数据进行的所有操作
/// </summary>
public class DamageData  
{
    /// <summary>
    /// The class holds no state; all its work is done in static methods, so an instance carries
    /// nothing.
    /// </summary>
    public DamageData()
    {

    }


    /// <summary>
    /// 得到此技能造成的伤害
    /// </summary>
    public static float GetDamage(IDynamicProperty attackSprite, IDynamicProperty underAttackSprite, float damageRange, EnumDamageType damageType)
    {
        // Reads the attacker's base attack from property 100012 and passes it unchanged to the
        // shared formula, where damageRange scales the result linearly.
        float attack = (float)attackSprite.GetProperty(100012).Content;//攻击
        return GetDamage(attackSprite, underAttackSprite, damageRange, damageType, attack);

    }
    /// <summary>
    /// Works like GetDamage, except the attack passed to the formula is property 100012 plus the
    /// body skill's bodySkillFightValue. For example, 200 + 50 gives an attack of 250 before any
    /// defense is added.
    /// </summary>
    public static float GetBodySkillDamage(IDynamicProperty attackSprite, IDynamicProperty underAttackSprite, float damageRange, EnumDamageType damageType, BodySkill bodySkill)
    {
        float attack = (float)attackSprite.GetProperty(100012).Content + bodySkill.bodySkillFightValue;//攻击
        return GetDamage(attackSprite, underAttackSprite, damageRange, damageType, attack);
    }
    /// <summary>
    /// Shared formula: physical and magic damage run through the full multiplier chain, Reply uses
    /// a flat sum, and any other type keeps the starting value of 1. The result is never below 1.
    /// </summary>
    private static float GetDamage(IDynamicProperty attackSprite, IDynamicProperty underAttackSprite, float damageRange, EnumDamageType damageType, float attack)
    {
        // Starts at 1, so a damage type that falls into the default case returns 1.
        float dmage = 1;
        switch (damageType)
        {
            // Physical and magic damage share one branch; only the property IDs for defense,
            // shield and skill reduction differ, and those are chosen further down.
            case EnumDamageType.PhysicalDamage:
            case EnumDamageType.MagicDamage:
                PropertyItem pros_underAttackSprite_for100065 = underAttackSprite.GetProperty(100065);
                // This is checked before any other property is read, so an invincible target skips
                // the whole formula.
                if ((int)pros_underAttackSprite_for100065.Content == 1)//1 让对方为无敌状态 返回伤害都为1
                {
                    return 1;
                }

                // These flat modifiers are applied after all the multiplication, so damageRange
                // and the ratios do not scale them.
                float buff = (float)attackSprite.GetProperty(100015).Content;//攻击者先前的受伤害影响
                float underBuff = (float)underAttackSprite.GetProperty(100016).Content; //防守者先前的受伤害影响
                float defense = 0;//防御
                float underDefense;//被防御的数据
                float shield;//防盾   如：魔法攻击为魔盾 物理攻击为物盾

                int underCamp = (int)underAttackSprite.GetProperty(100104).Content;//防守方职业阵营
                int attackCamp = (int)attackSprite.GetProperty(100104).Content;//攻击方职业阵营
                //这两个竖着验算更方便.

                float campAttackRatio = 0;//攻击方职业被动加成
                float campUnderAttackRatio = 0;//被攻击方职业被动加成 
                float campCritRatio = 0;//暴击职业被动加成  
                // A camp of 0 on either side turns off all three camp ratios. Otherwise the
                // property ID is offset by the opposing camp for the attack and defend ratios, and
                // by the attacker's own camp for the crit ratio; for example, underCamp 2 reads
                // attacker property 100040.
                if ((underCamp == 0) || (attackCamp == 0))
                {
                    campAttackRatio = 0;
                    campUnderAttackRatio = 0;
                    campCritRatio = 0;
                }
                else
                {
                    campAttackRatio = (float)attackSprite.GetProperty(100038 + underCamp).Content;
                    campUnderAttackRatio = (float)underAttackSprite.GetProperty(100042 + attackCamp).Content;
                    campCritRatio = (float)attackSprite.GetProperty(100070 + attackCamp).Content;
                }

                // Race ratios use the same offset scheme but have no zero check: each side's ratio
                // is read at 100034 plus the other side's race, so underRace 1 reads attacker
                // property 100035.
                int underRace = (int)underAttackSprite.GetProperty(100075).Content;//被攻击者种族
                int attackRace = (int)attackSprite.GetProperty(100075).Content;//攻击者种族
                float raceAttackRatio = (float)attackSprite.GetProperty(100034 + underRace).Content;//攻击系数
                float raceUnderAttackRatio = (float)underAttackSprite.GetProperty(100034 + attackRace).Content;//被攻击系数

                float reduceSkillInjured = 0;//技能减伤
                float penetrateSkillInjured = 0;//技能破甲
                // Physical damage reads defender property 100013 and attacker property 100031; any
                // other type reaching this point reads 100014 and 100032. The two skill values
                // come from 10004 or 10005, one on each side, and enter the formula as a quotient.
                if (damageType == EnumDamageType.PhysicalDamage)
                {
                    underDefense = (float)underAttackSprite.GetProperty(100013).Content;
                    defense = (float)attackSprite.GetProperty(100031).Content;
                    shield = (float)underAttackSprite.GetProperty(100033).Content;
                    reduceSkillInjured = (float)attackSprite.GetProperty(10004).Content;
                    penetrateSkillInjured = (float)underAttackSprite.GetProperty(10004).Content;
                }
                else
                {
                    underDefense = (float)underAttackSprite.GetProperty(100014).Content;
                    defense = (float)attackSprite.GetProperty(100032).Content;
                    shield = (float)underAttackSprite.GetProperty(100034).Content;
                    reduceSkillInjured = (float)attackSprite.GetProperty(10005).Content;
                    penetrateSkillInjured = (float)underAttackSprite.GetProperty(10005).Content;
                }

                float criticalAttackRatio = 0;//暴击系数
                float uncriticalAttackRatio = 0;//抗暴击系数

                PropertyItem pros_attackSprite_100011 = attackSprite.GetProperty(100011);
                PropertyItem pros_underAttackSprite_100011 = underAttackSprite.GetProperty(100011);
                // If the attacker's property 100011 is strictly greater than the defender's, the
                // crit and anti-crit ratios come from 100069 and 100048. On a tie or a lower value
                // they come from 100047 and 100070.
                if ((float)pros_attackSprite_100011.Content > (float)pros_underAttackSprite_100011.Content)
                {
                    criticalAttackRatio = (float)attackSprite.GetProperty(100069).Content;
                    uncriticalAttackRatio = (float)underAttackSprite.GetProperty(100048).Content;
                }
                else
                {
                    criticalAttackRatio = (float)attackSprite.GetProperty(100047).Content;
                    uncriticalAttackRatio = (float)underAttackSprite.GetProperty(100070).Content;
                }

                float critAttackHurtRatio = (float)attackSprite.GetProperty(100094).Content;//暴击伤害加成
                float critReduceDamageRatio = (float)underAttackSprite.GetProperty(100095).Content;//暴击伤害减免

                // The attacker-side defense is added to attack before the formula, so it raises
                // both the numerator and the denominator of attack*attack/(attack+underDefense).
                attack += defense;
                // The core term falls as defender defense rises: attack 100 with underDefense 100
                // gives 100*100/200 = 50. With damageRange 1, every ratio at 0 and equal skill
                // values, that 50 passes through unchanged before buff - underBuff is added.
                dmage = attack * attack / (attack + underDefense) * damageRange
                        * (1 + campAttackRatio) * (1 - campUnderAttackRatio)
                        * (1 + raceAttackRatio) * (1 - raceUnderAttackRatio)
                        * (1 + criticalAttackRatio) * (1 - uncriticalAttackRatio)
                        * (1 - shield) * (reduceSkillInjured / penetrateSkillInjured)
                        * (1 + campCritRatio) * (1 + critAttackHurtRatio) * (1 - critReduceDamageRatio)
                        + buff - underBuff;
                break;
            // Reply damage ignores defense and all ratios: attack plus attacker property 100024
            // plus defender property 100025, times damageRange. For example, (100 + 20 + 30) * 0.5
            // = 75. The invincibility check above does not apply to this case.
            case EnumDamageType.Reply:
                /*
                 反射伤害=（【攻击者的智力】+【攻击者反伤技能的值】+【被攻击者反伤技能值】）*【反伤系数】
                 */

                float reply = (float)attackSprite.GetProperty(100024).Content; //伤害加成
                float replyReply = (float)underAttackSprite.GetProperty(100025).Content;//反伤

                dmage = (attack + reply + replyReply) * damageRange;
                break;
            default:
                break;
        }
        // A zero or negative result, for example when underBuff outweighs the product, becomes 1,
        // so a hit always deals at least 1.
        if (dmage <= 0)
        {
            dmage = 1;
        }
        return dmage;
    }

    /// <summary>
    ///【攻击者的攻击力*属性系数+攻击者某个属性的百分比值-防守者某个属性的百分比值】
    ///攻击者的物理攻击力
    ///攻击者的物理攻击力
    /// </summary>
    public static float GetBuffDamage(IDynamicProperty attackSprite, IDynamicProperty underAttackSprite, int damageType, int propertyValue)
    {
        // This check comes first, so an invincible target takes 1 and no damage is recorded for
        // it.
        PropertyItem pros_underAttackSprite_for100065 = underAttackSprite.GetProperty(100065);
        if ((int)pros_underAttackSprite_for100065.Content == 1)//对方为无敌状态 返回伤害都为1
        {
            return 1;
        }

        float dmage = 1;


        float attack = (float)attackSprite.GetProperty(100012).Content;//攻击
        // Here damageType is a property ID, not an EnumDamageType: the attacker's bonus is read at
        // that ID and the defender's resistance at the next ID.
        float pAttack = (float)attackSprite.GetProperty(damageType).Content;
        float pUnderAttack = (float)underAttackSprite.GetProperty(damageType + 1).Content;
        // propertyValue is a percentage of attack. Attack 200, propertyValue 150, pAttack 30 and
        // pUnderAttack 10 give 200*150/100 + 30 - 10 = 320. The product is a float, so the
        // division by 100 is not integer division.
        dmage = attack * propertyValue / 100 + pAttack - pUnderAttack;

        if (dmage <= 0)
        {
            dmage = 1;
        }
        // Unlike GetDamage, this path records the clamped value both as damage dealt by the
        // attacker and as damage taken by the defender.
        SaveDamageData(attackSprite, dmage);
        SaveBeDamageData(underAttackSprite, dmage);
        return dmage;
    }


    /// <summary>
    /// 保存伤害数据
    /// </summary>
    public static void SaveDamageData(IDynamicProperty attackSprite, float damage)
    {
        // The module is fetched from ModuleManager on every call; no reference to it is kept here.
        BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        battleDataManager.AddDamgeData(attackSprite, damage);
    }
    /// <summary>
    /// 保存收取伤害数据
    /// </summary>
    public static void SaveBeDamageData(IDynamicProperty underAttackSprite, float damage)
    {
        BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        battleDataManager.AddBeDamgeData(underAttackSprite, damage);
    }



}

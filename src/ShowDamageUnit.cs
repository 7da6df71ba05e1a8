/*
 * Shows damage numbers and reaction text over each target when the step runs. OnExecute takes the
 * battle's reaction list and pairs entry i with UnderAttackSprites[i]. For each pair it computes a
 * damage value from the reaction and the skill's current damage type and passes it to the effect
 * manager. The step then ends through the base show-time countdown. Load and Init set the ratio
 * that scales damage for skills that are not body skills, and 1 is used when the ratio is 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShowDamageUnit : MethodUnit {

    /// <summary>
    /// 攻击反应类型列表
    /// </summary>
    List<EnumUnderAttackReaction> underAttackReactionList;

    /// <summary>
    /// 当前使用的技能
    /// </summary>
    SkillItem item;

    /// <summary>
    /// 附加系数
    /// </summary>
    float ratio;

    /// <summary>
    /// 造成伤害的对象个数
    /// </summary>
    int underAttackShowCount = 1;

    public ShowDamageUnit() {

    }

    protected override void OnExecute() {
        BattleDataManager bm = ModuleManager.Instance.GetModule<BattleDataManager>();
        underAttackReactionList = bm.GetUnderAttackReactionListNotNext();
        SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();

        BattleScene scene = Game.Instance.CurrentScene as BattleScene;

        if (underAttackReactionList.Count != UnderAttackSprites.Count) {
            GameDebug.LogError("underAttackReactionList.Count != UnderAttackSprites.Count");
        }

        // Entries must line up index by index with UnderAttackSprites. The loop runs over the
        // reaction count, so more reactions than sprites throws ArgumentOutOfRangeException.
        for (int i = 0; i < underAttackReactionList.Count; i++) {

            FightSprite underAttack = UnderAttackSprites[i];
            CharacterController c2 = UnderAttackSprites[i].gameObject.GetComponent<CharacterController>();

            float damage=0f;
            // Body skills use GetBodySkillDamage with no ratio and no block or crit scaling; other
            // skills use GetDamage times the reaction's factor and ratio.
            switch (underAttackReactionList[i]) {
                case EnumUnderAttackReaction.Blk:
                    if (item.skillType == EnumSkillType.Body) {
                        damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                    }
                    else {
                        // Outside body skills, a blocked hit is reduced by BaseBLKValue percent, then
                        // scaled by ratio. With BaseBLKValue 20, ratio 1.5 and base 100:
                        // 100 × 0.8 × 1.5 = 120.
                        damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 - GameConfigData.Instance.BaseBLKValue / 100f) * ratio;
                    }
                    // Every shown hit is at least 1. The number is negated before CeilToInt, which
                    // rounds toward zero, so 12.3 shows as −12.
                    if (damage < 1) {
                        damage = 1;
                    }
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttack.gameObject, true);
                    EffectManager.Instance.ShowEffectText("GeDang", underAttack.gameObject);
                    break;
                case EnumUnderAttackReaction.Crit:
                    if (item.skillType == EnumSkillType.Body) {
                        damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                    }
                    else {
                        // A crit adds BaseCritValue percent: with BaseCritValue 50, ratio 1 and
                        // base 100, 100 × 1.5 × 1 = 150.
                        damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 + GameConfigData.Instance.BaseCritValue / 100f) * ratio;
                    }
                    if (damage < 1) {
                        damage = 1;
                    }
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttack.gameObject, true);
                    EffectManager.Instance.ShowEffectText("BaoJi", underAttack.gameObject);
                    break;
                case EnumUnderAttackReaction.Dodge:
                    // A dodge shows only its text; no damage is computed.
                    EffectManager.Instance.ShowEffectText("ShanBi", underAttack.gameObject);
                    break;
                case EnumUnderAttackReaction.Normal:
                    // Damage types other than the three listed show nothing for a normal hit.
                    switch (item.SKillPrototype.damageTypes[item.currentIndex]) {
                        case EnumDamageType.PhysicalDamage:
                        case EnumDamageType.MagicDamage:
                            if (item.skillType == EnumSkillType.Body) {
                                damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                            }
                            else {
                                damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex]) * ratio;
                            }
                            if (damage < 1) {
                                damage = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttack.gameObject, true);
                            break;
                        case EnumDamageType.Reply:
                            if (item.skillType == EnumSkillType.Body) {
                                damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                            }
                            else {
                                damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], bm.GetDamageRangeNotNext(), item.SKillPrototype.damageTypes[item.currentIndex]) * ratio;
                            }
                            if (damage < 1) {
                                damage = 1;
                            }
                            // Reply is shown as a positive number rounded up, so 12.3 shows as 13.
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage), underAttack.gameObject, true);
                            break;
                    }
                    break;
            }
        }
        // Registers for updates after every target has been handled; the step then ends through
        // the base countdown.
        base.OnExecute();
    }

    protected override void OnCancel() {
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds) {
        base.OnUpdate(ElapsedSeconds);
    }

    public override EnumUpdateOrder Order {
        get {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {

        // item is stored for OnExecute, which reads the skill type, the damage types and the
        // current index from it.
        this.item = item;

        if (methodParametersFlagList.ContainsKey("ratio")) {
            ratio = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["ratio"]));
        }

        // A ratio of 0, whether from a missing attribute, the placeholder default or an explicit
        // 0, becomes 1, so damage is not scaled to zero.
        if (ratio == 0) {
            ratio = 1;
        }
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype) {
        base.Load(prototype);
        // Parsed after base.Load; a '%' value leaves ratio at 0 here, and Init resolves it.
        ratio = ParserFloatValue("ratio", prototype);
    }

}

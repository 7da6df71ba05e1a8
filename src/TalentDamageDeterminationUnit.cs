/*
 * Resolves one hit of a skill against its targets. Each reaction in BattleDataManager's list is
 * paired by index with the sprite at the same position in UnderAttackSprites. The reaction,
 * together with the skill's damage type at item.currentIndex, decides the HP loss or gain, the
 * anger change and the floating text. Targets still above 0 HP after damage get a follow-up method
 * built from underAttackParameter, and this unit records their UnderAttackCount and subscribes to
 * their notifications. OnUpdate finishes once HandleSpriteNotify has counted a completion for each
 * of them, and OnCancel cancels the follow-ups. Init must run before OnExecute because it sets
 * item and ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataCenter;
using UnityEngine;
using System.Reflection;

public class TalentDamageDeterminationUnit : MethodUnit
{
    List<FightSprite> blkList = new List<FightSprite>();
    List<FightSprite> dodgeList = new List<FightSprite>();
    /// <summary>
    /// Targets that received a follow-up method; their count is what OnUpdate waits for.
    /// </summary>
    List<FightSprite> underAttactList = new List<FightSprite>();
    Dictionary<FightSprite, int> dodgeCountList = new Dictionary<FightSprite, int>();
    /// <summary>
    /// The UnderAttackCount each target had right after this unit raised it; HandleSpriteNotify
    /// accepts a completion only when the sprite's count still equals this value.
    /// </summary>
    Dictionary<FightSprite, int> underAttackCountList = new Dictionary<FightSprite, int>();
    List<EnumUnderAttackReaction> underAttackReactionList;
    /// <summary>
    /// Follow-up methods created here, kept so OnCancel can cancel them.
    /// </summary>
    List<Method> underAttackList = new List<Method>();
    int dodgeFinishCount;
    /// <summary>
    /// Incremented once for each target whose matching completion arrives.
    /// </summary>
    int underAttackFinishCount;
    SkillItem item;
    string underAttackParameter;
    /// <summary>
    /// Scales only the damage number that is shown, not the HP change; Init turns 0 into 1.
    /// </summary>
    float ratio;
    protected override void OnExecute()
    {
        BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        underAttackReactionList = battleDataManager.GetUnderAttackReactionList();
        GameConfigData.Instance.RListCount++;
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        // A length mismatch is only logged; the loop below runs over the reaction count and uses
        // that same index into UnderAttackSprites.
        if (underAttackReactionList.Count != UnderAttackSprites.Count)
        {
            GameDebug.LogError("underAttackReactionList.Count != UnderAttackSprites.Count");
        }
        for (int i = 0; i < underAttackReactionList.Count; i++)
        {
            FightSprite underAttackSprite = UnderAttackSprites[i];
            PropertyItem underAttackSrptiteHP = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);

            EnumUnderAttackReaction underAttackReaction = underAttackReactionList[i];
            UnityEngine.CharacterController controller = UnderAttackSprites[i].gameObject.GetComponent<UnityEngine.CharacterController>();

            float damage = 0f;
            switch (underAttackReaction)
            {
                case EnumUnderAttackReaction.Blk:
                    // Blocked hit: the base damage is reduced by BaseBLKValue percent. For
                    // example, a base of 200 with BaseBLKValue 30 gives 200 * 0.7 = 140, which is
                    // taken from HP.
                    damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 - GameConfigData.Instance.BaseBLKValue / 100f);
                    underAttackSrptiteHP.Content = (float)underAttackSrptiteHP.Content - damage;

                    // Anger changes only when the skill lists any anger ratios and
                    // GetAngerChangeRatio returns true; the amount comes from angerChangeValues at
                    // the same index.
                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool flag = battleDataManager.GetAngerChangeRatio();

                        if (flag)
                        {
                            PropertyItem underAttackSrptiteAngerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            underAttackSrptiteAngerValue.Content = (int)underAttackSrptiteAngerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }

                    // The ratio and the floor of 1 are applied after HP was already reduced, so
                    // they change only the number shown. For example, 140 with ratio 0.5 shows 70,
                    // and a result of 0.3 shows 1.
                    damage *= ratio;

                    if (damage < 1)
                    {
                        damage = 1;
                    }

                    // The value is negated before rounding up, so 140.4 becomes -140.4 and
                    // CeilToInt gives -140, which is shown as a loss.
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject, false);

                    // Only targets still above 0 HP get the follow-up, so a target killed here is
                    // not waited on.
                    if ((float)underAttackSrptiteHP.Content > 0)
                    {
                        // The follow-up uses the fixed id 10042 and a SkillItem built by
                        // CreateSkillItem.
                        Method method = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                        underAttackList.Add(method);
                        UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;
                        underAttactList.Add(UnderAttackSprites[i]);
                        PropertyItem underAttackCountProperty = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        underAttackCountProperty.Content = (int)underAttackCountProperty.Content + 1;
                        // Dictionary.Add throws if the same sprite appears twice in
                        // UnderAttackSprites for this unit.
                        underAttackCountList.Add(UnderAttackSprites[i], (int)underAttackCountProperty.Content);
                    }

                    EffectManager.Instance.ShowEffectText("GeDang", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Crit:
                    // Critical hit: the base damage is raised by BaseCritValue percent, so a base
                    // of 200 with BaseCritValue 50 gives 300.
                    damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 + GameConfigData.Instance.BaseCritValue / 100f);
                    underAttackSrptiteHP.Content = (float)underAttackSrptiteHP.Content - damage;
                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool flag = battleDataManager.GetAngerChangeRatio();

                        if (flag)
                        {
                            PropertyItem underAttackSrptiteAngerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            underAttackSrptiteAngerValue.Content = (int)underAttackSrptiteAngerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }

                    damage *= ratio;

                    if (damage < 1)
                    {
                        damage = 1;
                    }

                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject, false);
                    EffectManager.Instance.ShowEffectText("BaoJi", underAttackSprite.gameObject);
                    if ((float)underAttackSrptiteHP.Content > 0)
                    {
                        Method method = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                        underAttackList.Add(method);
                        UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;
                        underAttactList.Add(UnderAttackSprites[i]);
                        PropertyItem underAttackCountProperty = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        underAttackCountProperty.Content = (int)underAttackCountProperty.Content + 1;
                        underAttackCountList.Add(UnderAttackSprites[i], (int)underAttackCountProperty.Content);
                    }
                    break;
                case EnumUnderAttackReaction.Dodge:
                    // A dodge deals no damage, gets no follow-up and is not waited on. dodgeList
                    // is read after the loop to decide the attacker's anger gain.
                    dodgeList.Add(UnderAttackSprites[i]);
                    EffectManager.Instance.ShowEffectText("ShanBi", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Normal:
                    // An ordinary hit branches on the damage type at the current index, which can
                    // also heal or change only anger.
                    switch (item.SKillPrototype.damageTypes[item.currentIndex])
                    {
                        case EnumDamageType.PhysicalDamage:
                        case EnumDamageType.MagicDamage:
                            // Same flow as a blocked hit, but with no multiplier on the base
                            // damage.
                            damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            underAttackSrptiteHP.Content = (float)underAttackSrptiteHP.Content - damage;
                            if (item.SKillPrototype.angerChangeRatios.Count > 0)
                            {
                                bool flag = battleDataManager.GetAngerChangeRatio();

                                if (flag)
                                {
                                    PropertyItem underAttackSrptiteAngerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                    underAttackSrptiteAngerValue.Content = (int)underAttackSrptiteAngerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                                }
                            }

                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }

                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject, false);
                            if ((float)underAttackSrptiteHP.Content > 0)
                            {
                                Method method = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                                underAttackList.Add(method);
                                UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;
                                underAttactList.Add(UnderAttackSprites[i]);
                                PropertyItem underAttackCountProperty = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                                underAttackCountProperty.Content = (int)underAttackCountProperty.Content + 1;
                                underAttackCountList.Add(UnderAttackSprites[i], (int)underAttackCountProperty.Content);
                            }
                            break;
                        // Reply adds the computed amount to HP instead of subtracting it, shows a
                        // positive number, changes no anger and creates no follow-up.
                        case EnumDamageType.Reply:
                            underAttackSrptiteHP = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
                            damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            underAttackSrptiteHP.Content = (float)underAttackSrptiteHP.Content + damage;

                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }

                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage), underAttackSprite.gameObject, false);
                            break;
                        // Anger only, with no HP change: the text shown depends on the sign of the
                        // configured anger change, and then that change is added.
                        case EnumDamageType.Anger:
                            if (battleDataManager.GetAngerChangeRatio())
                            {
                                if (item.SKillPrototype.angerChangeValues[item.currentIndex] < 0)
                                {
                                    EffectManager.Instance.ShowEffectText("Nu_Down", underAttackSprite.gameObject);
                                }
                                else
                                {
                                    EffectManager.Instance.ShowEffectText("Nu_Up", underAttackSprite.gameObject);
                                }

                                PropertyItem underAttackSrptiteAngerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                underAttackSrptiteAngerValue.Content = (int)underAttackSrptiteAngerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                            }

                            break;
                        // This damage type has no effect in this unit.
                        case EnumDamageType.UnderAttackTalentBuff:
                            break;
                    }
                    break;
            }
        }

        // The attacker gains 2 anger once per execution, only on the first step of a normal
        // attack, and only if at least one target did not dodge. For example, 3 targets with 2
        // dodges give +2, while 3 dodges give nothing.
        if (item.skillType == SkillType.NormalAttack && item.currentIndex == 0)
        {
            if (underAttackReactionList.Count != dodgeList.Count)
            {
                PropertyItem angerValue = AttackSprite.GetProperty(EnumSpriteProperties.AngerValue);
                angerValue.Content = (int)angerValue.Content + 2;
            }
        }
        base.OnExecute();
    }

    /// <summary>
    /// Cancels every follow-up created in OnExecute before the base cancel runs.
    /// </summary>
    protected override void OnCancel()
    {
        for (int i = 0; i < underAttackList.Count; i++)
        {
            underAttackList[i].CancelMethod();
        }

        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Finishes once the completions match the targets that were given follow-ups. With none
        // (all dodged, died, or took a heal or anger-only effect), 0 equals 0 and the unit
        // finishes on the first update.
        if (underAttactList.Count == underAttackFinishCount)
        {
            Game.Instance.UnRegisterUpdateObject(this);
            Finish();
            return;
        }
    }

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    /// <summary>
    /// Reads underAttackParameter and ratio from the skill's method parameters for
    /// item.currentIndex, using methodParametersFlagList to map each name to its key. Values read
    /// here override those set by Load.
    /// </summary>
    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        this.item = item;
        if (methodParametersFlagList.ContainsKey("underAttackParameter"))
        {
            underAttackParameter = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["underAttackParameter"]);
        }
        if (methodParametersFlagList.ContainsKey("ratio"))
        {
            ratio = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["ratio"]));
        }

        // A missing or zero ratio becomes 1, so the shown damage is left unscaled instead of being
        // multiplied to 0 and then floored to 1.
        if (ratio == 0)
        {
            ratio = 1;
        }

        base.Init(attackSprite, underAttackSprites, item);
    }

    /// <summary>
    /// Sets starting values from the prototype; Init may replace them for each skill step.
    /// </summary>
    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);

        underAttackParameter = ParserStringValue("underAttackParameter", prototype);
        ratio = ParserFloatValue("ratio", prototype);
    }

    /// <summary>
    /// Only MethodComplate counts. Example: the count went from 0 to 1 here and 1 was recorded; if
    /// another hit raised it to 2, a completion seen at 2 is ignored until the count falls back to
    /// 1. On a match the handler unsubscribes, counts the target as done and lowers the count by
    /// one.
    /// </summary>
    protected void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        FightSprite fightSprite = sprite as FightSprite;
        switch (type)
        {
            case EnumSpriteNotifyType.MethodComplate:
                PropertyItem underAttackCountProperty = sprite.GetProperty(EnumSpriteProperties.UnderAttackCount);
                if (underAttackCountList.ContainsKey(fightSprite))
                {
                    if ((int)underAttackCountProperty.Content == underAttackCountList[fightSprite])
                    {
                        sprite.SpriteNotify -= HandleSpriteNotify;
                        underAttackFinishCount++;

                        underAttackCountProperty.Content = (int)underAttackCountProperty.Content - 1;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Builds the follow-up's SkillItem from underAttackParameter and copies the current skill type
    /// onto it.
    /// </summary>
    SkillItem CreateSkillItem()
    {
        return new SkillItem(underAttackParameter)
        {
            skillType = this.item.skillType
        };
    }
}

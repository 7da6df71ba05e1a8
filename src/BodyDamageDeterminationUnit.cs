/*
 * Settles one body-skill hit against each target, using the bodySkill damage formula and the i-th
 * reaction from BattleDataManager. Blocked, crit and normal damage reduce HP, can shift the
 * target's anger, and start an under-attack method for survivors. Each method is counted back
 * through HandleSpriteNotify. OnUpdate waits for all of them, then queues talent-skill actions for
 * the damaged targets and finishes when that process completes, or at once if no target was
 * damaged.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyDamageDeterminationUnit : MethodUnit
{
    List<EnumUnderAttackReaction> underAttackReactionList;

    List<FightSprite> blkList = new List<FightSprite>();
    List<FightSprite> dodgeList = new List<FightSprite>();
    List<FightSprite> underAttactList = new List<FightSprite>();
    /// <summary>
    /// Every target hit by block, crit, physical or magic damage, whether or not it survived; these
    /// are the candidates for talent actions.
    /// </summary>
    List<FightSprite> talentSkillList =new List<FightSprite>();
    Dictionary<FightSprite, int> dodgeCountList = new Dictionary<FightSprite, int>();
    /// <summary>
    /// Value of the target's UnderAttackCount just after this unit raised it, matched by
    /// HandleSpriteNotify.
    /// </summary>
    Dictionary<FightSprite, int> underAttackCountList = new Dictionary<FightSprite, int>();

    int dodgeFinishCount;
    int underAttackFinishCount;

    /// <summary>
    /// Filled and started in OnUpdate; its ProcessCompleted event triggers Finish.
    /// </summary>
    Process talentProcess = new Process();
    SkillItem item;

    List<Method> underAttackList = new List<Method>();
    string underAttackParameter;

    /// <summary>
    /// 进入伤害结算的伤害倍率
    /// </summary>
    float ratio;


    protected override void OnExecute()
    {
        BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
        underAttackReactionList = manager.GetUnderAttackReactionList();
        GameConfigData.Instance.RListCount++;
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;

        // A mismatch is only logged; the loop follows the reaction count.
        if (underAttackReactionList.Count != UnderAttackSprites.Count)
        {
            GameDebug.LogError("underAttackReactionList.Count != UnderAttackSprites.Count");
        }
        for (int i = 0; i < underAttackReactionList.Count; i++)
        {
            FightSprite underAttackSprite = UnderAttackSprites[i];
            PropertyItem itemHp = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
            CharacterController blkCharacter = UnderAttackSprites[i].gameObject.GetComponent<CharacterController>();
            float damage = 0;
            switch (underAttackReactionList[i])
            {
                case EnumUnderAttackReaction.Blk:
                    // For example, 100 raw damage with BaseBLKValue 30 takes 70 from HP.
                    damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex],AttackSprite.bodySkill) * (1 - GameConfigData.Instance.BaseBLKValue / 100f);
                    itemHp.Content = (float)itemHp.Content - damage;

                    // When the skill defines any anger ratios, a new roll is made for each target,
                    // and on success that target's AngerValue moves by the current index's value.
                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool isChangeAnger = manager.GetAngerChangeRatio();
                        if (isChangeAnger)
                        {
                            PropertyItem item_5 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            item_5.Content = (int)item_5.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }
                    // Ratio scales only the shown number, which is floored at 1; HP already lost
                    // the unscaled amount.
                    damage *= ratio;

                    if (damage < 1)
                    {
                        damage = 1;
                    }
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);

                    // The target is added before the survival check, so a target killed by this
                    // hit can still be given a talent action.
                    talentSkillList.Add(UnderAttackSprites[i]);
                    // Blocked targets that survive get the same under-attack follow-up as crit and
                    // normal hits.
                    if ((float)itemHp.Content > 0)
                    {
                        Method m = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                        underAttackList.Add(m);
                        UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                        underAttactList.Add(UnderAttackSprites[i]);
                        PropertyItem item_10 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        item_10.Content = (int)item_10.Content + 1;
                        // Dictionary.Add throws if the same sprite appears twice among hit
                        // targets.
                        underAttackCountList.Add(UnderAttackSprites[i], (int)item_10.Content);
                    }
                    EffectManager.Instance.ShowEffectText("GeDang", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Crit:
                    // For example, 100 raw damage with BaseCritValue 50 takes 150 from HP.
                    damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill) * (1 + GameConfigData.Instance.BaseCritValue / 100f);
                    itemHp.Content = (float)itemHp.Content - damage;

                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool isChangeAnger = manager.GetAngerChangeRatio();
                        if (isChangeAnger)
                        {
                            PropertyItem item_5 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            item_5.Content = (int)item_5.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }
                    //critValue 暴击
                    damage *= ratio;

                    if (damage < 1)
                    {
                        damage = 1;
                    }
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);
                    talentSkillList.Add(UnderAttackSprites[i]);
                    EffectManager.Instance.ShowEffectText("BaoJi", underAttackSprite.gameObject);
                    if ((float)itemHp.Content > 0)
                    {
                        Method m = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                        underAttackList.Add(m);
                        UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                        underAttactList.Add(UnderAttackSprites[i]);
                        PropertyItem item_10 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        item_10.Content = (int)item_10.Content + 1;
                        underAttackCountList.Add(UnderAttackSprites[i], (int)item_10.Content);
                    }
                    break;
                case EnumUnderAttackReaction.Dodge:
                    // A dodge deals no damage, adds no talent candidate and starts no follow-up.
                    dodgeList.Add(UnderAttackSprites[i]);
                    EffectManager.Instance.ShowEffectText("ShanBi", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Normal:
                    switch (item.SKillPrototype.damageTypes[item.currentIndex])
                    {
                        case EnumDamageType.PhysicalDamage:
                        case EnumDamageType.MagicDamage:
                            damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                            itemHp.Content = (float)itemHp.Content - damage;

                            if (item.SKillPrototype.angerChangeRatios.Count > 0)
                            {
                                bool isChangeAnger = manager.GetAngerChangeRatio();
                                if (isChangeAnger)
                                {
                                    PropertyItem item_5 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                    item_5.Content = (int)item_5.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];

                                }
                            }
                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);
                            talentSkillList.Add(UnderAttackSprites[i]);
                            if ((float)itemHp.Content > 0)
                            {
                                Method m = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                                underAttackList.Add(m);
                                UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                                underAttactList.Add(UnderAttackSprites[i]);
                                PropertyItem item_10 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                                item_10.Content = (int)item_10.Content + 1;
                                underAttackCountList.Add(UnderAttackSprites[i], (int)item_10.Content);
                            }
                            break;
                        // Reply adds the amount to HP, shows a positive number and adds no talent
                        // candidate.
                        case EnumDamageType.Reply:
                            itemHp = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
                            damage = DamageData.GetBodySkillDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex], AttackSprite.bodySkill);
                            itemHp.Content = (float)itemHp.Content + damage;

                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage), underAttackSprite.gameObject);
                            break;
                        case EnumDamageType.Anger:
                            {
                                // Here the anger roll is made separately for each target.
                                bool isChangeAnger = manager.GetAngerChangeRatio();
                                if (isChangeAnger)
                                {
                                    if (item.SKillPrototype.angerChangeValues[item.currentIndex] < 0)
                                    {
                                        EffectManager.Instance.ShowEffectText("Nu_Down", underAttackSprite.gameObject);
                                    }
                                    else
                                    {
                                        EffectManager.Instance.ShowEffectText("Nu_Up", underAttackSprite.gameObject);
                                    }
                                    PropertyItem item_5 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                    item_5.Content = (int)item_5.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                                }

                            }
                            break;
                        default:
                            break;
                    }


                    break;
            }

        }

        // On the first index of a Normal skill the attacker gains 2 anger unless every target
        // dodged.
        if (item.skillType == FightSkillType.Normal && item.currentIndex == 0 && underAttackReactionList.Count != dodgeList.Count)
        {
            //怒气+2 
            PropertyItem item_9 = AttackSprite.GetProperty(EnumSpriteProperties.AngerValue);
            item_9.Content = (int)item_9.Content + 2;
        }

        // Completion is not decided here but polled in OnUpdate.
        base.OnExecute();
    }

    /// <summary>
    /// Clears any queued talent actions and cancels every under-attack method from this execution.
    /// </summary>
    protected override void OnCancel()
    {
        if (talentProcess != null)
        {
            talentProcess.Clear(true);
        }
        for (int i = 0; i < underAttackList.Count; i++)
        {
            underAttackList[i].CancelMethod();
        }
        base.OnCancel();
    }


    /// <summary>
    /// Runs in two stages: first it waits until every under-attack method has reported back, then
    /// it hands over to talentProcess.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (underAttactList.Count == underAttackFinishCount)
        {
            if (talentSkillList.Count <= 0)
            {
                Game.Instance.UnRegisterUpdateObject(this);
                Finish();
                return;
            }
            // The handler is attached before Start so that completion is not missed.
            talentProcess.ProcessCompleted += new ProcessCompletedHandler(HandleProcessCompleted);
            for (int i = 0; i < talentSkillList.Count; i++)
            {
                // Only candidates whose CanUseTalentSkill accepts the current skill type get an
                // action.
                if (talentSkillList[i].CanUseTalentSkill(item.skillType))
                {
                    UseTalentSkillAction action = new UseTalentSkillAction(talentSkillList[i], AttackSprite,item.skillType);
                    talentProcess.Add(action);
                }
            }
            // Unregistering before Start means this block runs only once; otherwise each update
            // would attach the handler again and add the actions again.
            Game.Instance.UnRegisterUpdateObject(this);
            talentProcess.Start();
           
        }
    }
     /// <summary>
     /// Detaches itself before Finish so that this unit ends only once.
     /// </summary>
     void HandleProcessCompleted( IProcess sender, bool stoped)
        {
            talentProcess.ProcessCompleted -= new ProcessCompletedHandler(HandleProcessCompleted);
            Finish();
        }

    public override EnumUpdateOrder Order
    {
        get
        { return EnumUpdateOrder.First; }
    }


    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {

        // Stores the item first, since the overrides below read its method parameters at
        // item.currentIndex.
        this.item = item;
        if (methodParametersFlagList.ContainsKey("underAttackParameter"))
        {
            underAttackParameter = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["underAttackParameter"]);

        }


        if (methodParametersFlagList.ContainsKey("ratio"))
        {
            ratio = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["ratio"]));

        }
        // A ratio of 0, for example from a missing attribute, becomes 1 so that the shown damage
        // is not zeroed.
        if (ratio == 0)
        {
            ratio = 1;
        }
        base.Init(attackSprite, underAttackSprites, item);
    }


    public override void Load(MethodUnitPrototype prototype)
    {

        base.Load(prototype);
        underAttackParameter = ParserStringValue("underAttackParameter", prototype);

        ratio = ParserFloatValue("ratio", prototype);
    }


    /// <summary>
    /// Only MethodComplate is counted, and only while the sprite's UnderAttackCount equals the
    /// recorded value. A match unsubscribes, counts one finish and lowers the counter to undo this
    /// unit's increment.
    /// </summary>
    protected void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, System.Object content)
    {
        FightSprite attackSprite = sprite as FightSprite;
        PropertyItem item_6;
        switch (type)
        {
            case EnumSpriteNotifyType.MethodComplate:
                item_6 = sprite.GetProperty(EnumSpriteProperties.UnderAttackCount);
                if (underAttackCountList.ContainsKey(attackSprite) && (int)item_6.Content == underAttackCountList[attackSprite])
                {
                    sprite.SpriteNotify -= new SpriteNotifyHandler(HandleSpriteNotify);
                    underAttackFinishCount++;
                    item_6.Content = (int)item_6.Content - 1;
                }
                break;
        }
    }

    /// <summary>
    /// Copies the current skill type into the new item, so the follow-up method runs with the same
    /// type as this skill.
    /// </summary>
    private SkillItem CreateSkillItem()
    {
        SkillItem skillItem = new SkillItem(underAttackParameter);
        skillItem.skillType=item.skillType;
        return skillItem;
    }
}

/*
 * Resolves one damage step of a skill against each target, using a precomputed reaction per target
 * (block, crit, dodge or normal) to change HP and anger and to show numbers and effect text.
 * Blocking survivors queue counter actions in blkProcess, and surviving crit and normal targets
 * get a reaction method. The unit subscribes to each such sprite's SpriteNotify and counts the
 * completion notices. OnUpdate waits until every queued counter and reaction has reported, then
 * finishes or first runs talent skill actions for damaged targets. Init or Load must supply the
 * ratio, display and reaction parameters before OnExecute.
 */
using UnityEngine;
using System.Collections.Generic;

///判定伤害类型，格挡，暴击，普通

public class DamageDeterminationUnit : MethodUnit
{

    /// <summary>
    /// Holds one reaction per target, read from BattleDataManager at execute time. Entry i is
    /// applied to UnderAttackSprites[i].
    /// </summary>
    List<EnumUnderAttackReaction> underAttackReactionList;

    /// <summary>
    /// Targets sorted by outcome. blkList holds those that counter, dodgeList those that dodged,
    /// underAttactList those given a reaction method, and talentSkillList every target that took
    /// damage, alive or not.
    /// </summary>
    List<FightSprite> blkList = new List<FightSprite>();
    List<FightSprite> dodgeList = new List<FightSprite>();
    List<FightSprite> underAttactList = new List<FightSprite>();
    List<FightSprite> talentSkillList = new List<FightSprite>();

    /// <summary>
    /// Stores, per sprite, its BLKCount or UnderAttackCount right after this unit raised it. A
    /// completion notice counts only while the sprite's counter still equals this value.
    /// Dictionary.Add throws if the same sprite is added twice.
    /// </summary>
    Dictionary<FightSprite, int> blkCountList = new Dictionary<FightSprite, int>();
    Dictionary<FightSprite, int> dodgeCountList = new Dictionary<FightSprite, int>();
    Dictionary<FightSprite, int> underAttackCountList = new Dictionary<FightSprite, int>();

    /// <summary>
    /// Completion notices received so far. OnUpdate compares them with blkList.Count and
    /// underAttactList.Count.
    /// </summary>
    int blkFinishCount;
    int dodgeFinishCount;
    int underAttackFinishCount;

    /// <summary>
    /// blkProcess runs the queued counter actions. talentProcess runs talent skill actions once all
    /// reactions are done.
    /// </summary>
    Process blkProcess = new Process();
    Process talentProcess = new Process();

    SkillItem item;

    /// <summary>
    /// Reaction methods created for surviving crit and normal targets, kept so OnCancel can cancel
    /// them.
    /// </summary>
    List<Method> underAttackList = new List<Method>();

    /// <summary>
    /// Parameter string that CreateSkillItem passes to SkillItem for each reaction method.
    /// </summary>
    string underAttackParameter;

	///对目标的伤害比例
	float ratio;

    /// <summary>
    /// When true, the summed damage of this step is shown in one UI after the loop.
    /// </summary>
    bool isShowAllDamage;

    public DamageDeterminationUnit() { }

    #region MethodUnit

    protected override void OnExecute()
    {
        BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();

        underAttackReactionList = battleDataManager.GetUnderAttackReactionList();

        GameConfigData.Instance.RListCount++;

        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();

        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;

        // The mismatch is only logged. The loop below still runs over
        // underAttackReactionList.Count and indexes targets with the same i.
        if (underAttackReactionList.Count != UnderAttackSprites.Count)
        {
            GameDebug.LogError("underAttackReactionList.Count != UnderAttackSprites.Count");
        }
        // Total raw damage taken off HP in this step. Heals and anger-only steps add nothing to
        // it.
        float damageNumSum = 0;
        for (int i = 0; i < underAttackReactionList.Count; i++)
        {
            FightSprite sprite = UnderAttackSprites[i];

            PropertyItem HP = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);

            CharacterController cc = UnderAttackSprites[i].gameObject.GetComponent<CharacterController>();

            float damageNum = 0;
            switch (underAttackReactionList[i])
            {
                case EnumUnderAttackReaction.Blk:
                    // Block damage is the base damage reduced by BaseBLKValue percent. E.g. base
                    // 200 with BaseBLKValue 30 removes 200 * 0.7 = 140 HP.
                    damageNum = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 - GameConfigData.Instance.BaseBLKValue / 100f);
                    HP.Content = (float)HP.Content - damageNum;
                    damageNumSum += damageNum;

                    // Anger changes only when the skill lists anger ratios and GetAngerChangeRatio
                    // returns true. The amount added is the value for the current skill step.
                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool isAngerChange = battleDataManager.GetAngerChangeRatio();
                        if (isAngerChange)
                        {
                            PropertyItem aggerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            aggerValue.Content = (int)aggerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }

                    // ratio scales only the shown number, because HP and damageNumSum already took
                    // the unscaled amount. The shown number is then kept at 1 or more.
                    damageNum *= ratio;

                    if (damageNum < 1)
                    {
                        damageNum = 1;
                    }

                    // Damage is shown as a negative integer. E.g. 140.4 becomes -140.4, which
                    // CeilToInt turns into -140.
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damageNum * -1), sprite.gameObject);
                    
                    //专精技	伤害对象
                    talentSkillList.Add(UnderAttackSprites[i]);
                    // A counter needs the target, the scene's current acting sprite and the
                    // attacker all alive. Otherwise the block ends here without one.
                    if ((float)HP.Content <= 0)
                    {
                        continue;
                    }

                    HP = battleScene.currentActionSprite.GetProperty(EnumSpriteProperties.HP);
                    if (HP == null || (float)HP.Content <= 0)
                    {
                        continue;
                    }

                    HP = AttackSprite.GetProperty(EnumSpriteProperties.HP);
                    if (HP == null || (float)HP.Content <= 0)
                    {
                        continue;
                    }

                    //反击
                    blkList.Add(UnderAttackSprites[i]);

                    // Raises the sprite's BLKCount and records the new value in blkCountList, so
                    // HandleSpriteNotify can match this unit's block-complete notice.
                    PropertyItem BLKCount = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.BLKCount);
                    BLKCount.Content = (int)BLKCount.Content + 1;

                    UseBlkSkillAction useBlkSkillAction = new UseBlkSkillAction(UnderAttackSprites[i], AttackSprite);
                    blkProcess.Add(useBlkSkillAction);

                    // Subscribed here and removed in HandleSpriteNotify once the matching notice
                    // arrives.
                    UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;

                    blkCountList.Add(UnderAttackSprites[i], (int)BLKCount.Content);

                    EffectManager.Instance.ShowEffectText("GeDang", sprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Crit:
                    // Crit damage raises the base damage by BaseCritValue percent. E.g. base 200
                    // with BaseCritValue 50 removes 300 HP.
                    damageNum = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 + GameConfigData.Instance.BaseCritValue / 100f);
                    HP.Content = (float)HP.Content - damageNum;
                    damageNumSum += damageNum;

                    if (item.SKillPrototype.angerChangeRatios.Count > 0)
                    {
                        bool isAngerChange = battleDataManager.GetAngerChangeRatio();
                        if (isAngerChange)
                        {
                            PropertyItem aggerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                            aggerValue.Content = (int)aggerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                        }
                    }

                    damageNum *= ratio;

                    if (damageNum < 1)
                    {
                        damageNum = 1;
                    }

                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damageNum * -1), sprite.gameObject);

					//专精技	伤害对象
					talentSkillList.Add(UnderAttackSprites[i]);

                    EffectManager.Instance.ShowEffectText("BaoJi", sprite.gameObject);

                    // Only a surviving target gets a reaction method. Only those targets are
                    // counted in underAttactList and waited for in OnUpdate.
                    if ((float)HP.Content > 0)
                    {
                        Method method = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());

                        underAttackList.Add(method);
                        UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;

                        underAttactList.Add(UnderAttackSprites[i]);

                        PropertyItem UnderAttackCount = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        UnderAttackCount.Content = (int)UnderAttackCount.Content + 1;
                        underAttackCountList.Add(UnderAttackSprites[i], (int)UnderAttackCount.Content);
                    }
                    break;
                case EnumUnderAttackReaction.Dodge:
                    // A dodge changes no HP or anger and adds nothing to talentSkillList.
                    dodgeList.Add(UnderAttackSprites[i]);
                    EffectManager.Instance.ShowEffectText("ShanBi", sprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Normal:
                    // A normal reaction branches again on the skill step's damage type.
                    switch (item.SKillPrototype.damageTypes[item.currentIndex])
                    {
                        case EnumDamageType.PhysicalDamage:
                        case EnumDamageType.MagicDamage:
                            // Physical and magic damage apply the base damage unchanged and
                            // otherwise follow the crit path, without its effect text.
                            damageNum = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            HP.Content = (float)HP.Content - damageNum;
                            damageNumSum += damageNum;

                            if (item.SKillPrototype.angerChangeRatios.Count > 0)
                            {
                                bool isAngerChange = battleDataManager.GetAngerChangeRatio();
                                if (isAngerChange)
                                {
                                    PropertyItem aggerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                    aggerValue.Content = (int)aggerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                                }
                            }

                            damageNum *= ratio;
                            if (damageNum < 1)
                            {
                                damageNum = 1;
                            }

                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damageNum * -1), sprite.gameObject);

                            //专精技	伤害对象
                            talentSkillList.Add(UnderAttackSprites[i]);

                            if ((float)HP.Content > 0)
                            {
                                Method method = skillModule.CreateUnderAttackMethod(10042, AttackSprite, UnderAttackSprites[i], CreateSkillItem());

                                underAttackList.Add(method);
                                UnderAttackSprites[i].SpriteNotify += HandleSpriteNotify;

                                underAttactList.Add(UnderAttackSprites[i]);

                                PropertyItem UnderAttackCount = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                                UnderAttackCount.Content = (int)UnderAttackCount.Content + 1;
                                underAttackCountList.Add(UnderAttackSprites[i], (int)UnderAttackCount.Content);
                            }
                            break;
                        case EnumDamageType.Reply:
                            // A Reply step adds the computed amount to HP as healing and shows it
                            // as a positive number. It leaves anger, damageNumSum and
                            // talentSkillList unchanged.
                            HP = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
                            damageNum = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], battleDataManager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            HP.Content = (float)HP.Content + damageNum;
                            damageNum *= ratio;
                            if (damageNum < 1)
                            {
                                damageNum = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damageNum), sprite.gameObject);
                            break;
                        case EnumDamageType.Anger:

                            // An Anger step deals no damage. On a successful roll it shows down or
                            // up text according to the sign of the step's anger value, then adds
                            // that value.
                            if (battleDataManager.GetAngerChangeRatio())
                            {
                                if (item.SKillPrototype.angerChangeValues[item.currentIndex] < 0)
                                {
                                    EffectManager.Instance.ShowEffectText("Nu_Down", sprite.gameObject);
                                }
                                else
                                {
                                    EffectManager.Instance.ShowEffectText("Nu_Up", sprite.gameObject);
                                }

                                PropertyItem aggerValue = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.AngerValue);
                                aggerValue.Content = (int)aggerValue.Content + item.SKillPrototype.angerChangeValues[item.currentIndex];
                            }
                            break;
                    }
                    break;
            }
        }

        if (isShowAllDamage)
        {
            // E.g. raw totals of 140 and 300.2 sum to 440.2, which is shown as 441.
            int intValue = Mathf.CeilToInt(damageNumSum);
            if (intValue > 0)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theAllDamageUI, intValue);
            }
        }
        // On the first step of a body skill, the attacker gains 2 anger unless every target
        // dodged.
        if (item.skillType == EnumSkillType.BodySkill && item.currentIndex == 0)
        {
            if (underAttackReactionList.Count != dodgeList.Count)
            {
                PropertyItem aggerValue = AttackSprite.GetProperty(EnumSpriteProperties.AngerValue);
                aggerValue.Content = (int)aggerValue.Content + 2;
            }
        }


        // Counters start only if the acting sprite and the attacker are still alive. If either is
        // dead, the unit finishes at once and returns before base.OnExecute.
        if (blkList.Count != 0)
        {
            PropertyItem HP = battleScene.currentActionSprite.GetProperty(EnumSpriteProperties.HP);
            if (HP == null || (float)HP.Content <= 0)
            {
                Finish();
                return;
            }

            HP = AttackSprite.GetProperty(EnumSpriteProperties.HP);
            if (HP == null || (float)HP.Content <= 0)
            {
                Finish();
                return;
            }

            blkProcess.Start();
        }

        base.OnExecute();
    }

    protected override void OnCancel()
    {
        // Both processes are cleared, then each reaction method is cancelled, before the base
        // cancel runs.
        if (blkProcess != null)
        {
            blkProcess.Clear(true);
        }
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

    public override void OnUpdate(float ElapsedSeconds)
    {
        //被攻击_格挡总数等于格挡数_被攻击数等于被反击数	
        //技能结束
        if (underAttactList.Count == underAttackFinishCount && blkList.Count == blkFinishCount)
        {
            if(talentSkillList.Count <= 0)
            {
                Game.Instance.UnRegisterUpdateObject(this);
                Finish();
            }
            else 
            {
				// When talent skill actions run, Finish is left to HandleProcessCompleted.
				talentProcess.ProcessCompleted += HandleProcessCompleted;
                for (int i = 0; i < talentSkillList.Count; i++)
                {
                    // Only targets whose CanUseTalentSkill accepts the skill type get an action.
                    if (talentSkillList[i].CanUseTalentSkill(item.skillType))
                    {
                        UseTalentSkillAction useTalentSkillAction = new UseTalentSkillAction(talentSkillList[i], AttackSprite, item.skillType);
                        talentProcess.Add(useTalentSkillAction);
                    }
                }

                // Unregistering before Start keeps later updates from entering this branch again
                // and adding the handler and actions a second time.
                Game.Instance.UnRegisterUpdateObject(this);
				talentProcess.Start();
			}
        }
    }

	void HandleProcessCompleted (IProcess sender, bool stoped)
	{
		// The handler removes itself before finishing, so a later completion of talentProcess does
		// not call Finish again.
		talentProcess.ProcessCompleted -= HandleProcessCompleted;
		Finish();
	}

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, System.Collections.Generic.List<FightSprite> underAttackSprites, SkillItem item)
    {
        this.item = item;

        // Per-step values from the skill's methodParameters override what Load set, but only for
        // keys listed in methodParametersFlagList.
        if (methodParametersFlagList.ContainsKey("underAttackParameter"))
        {
            underAttackParameter = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["underAttackParameter"]);
        }
        if (methodParametersFlagList.ContainsKey("ratio"))
        {
            ratio = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["ratio"]));
        }

        // A zero ratio is read as 1, which leaves the shown numbers unscaled.
        if (ratio == 0)
        {
            ratio = 1;
        }

        if (methodParametersFlagList.ContainsKey("isShowAllDamage"))
        {
            // Only the value 1 turns the total damage display on.
            isShowAllDamage = int.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["isShowAllDamage"])) == 1;
        }

        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        underAttackParameter = ParserStringValue("underAttackParameter", prototype);
        ratio = ParserFloatValue("ratio", prototype);
        isShowAllDamage = ParserIntValue("isShowAllDamage", prototype) == 1;
    }
    #endregion

    /// <summary>
    /// Matches a completion notice to this unit by comparing the sprite's counter with the value
    /// saved at subscription. E.g. a sprite whose BLKCount went from 0 to 1 here is counted when
    /// its block completes while BLKCount is still 1, and BLKCount is then set back to 0.
    /// </summary>
    protected void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        FightSprite fightsprite = sprite as FightSprite;
        switch (type)
        {
            case EnumSpriteNotifyType.BlkComplate:

                PropertyItem BLKCount = fightsprite.GetProperty(EnumSpriteProperties.BLKCount);
                if (blkCountList.ContainsKey(fightsprite) && (int)BLKCount.Content == blkCountList[fightsprite])
                {
                    sprite.SpriteNotify -= HandleSpriteNotify;
                    blkFinishCount++;
                    BLKCount.Content = (int)BLKCount.Content - 1;
                }
                
                break;
            case EnumSpriteNotifyType.MethodComplate:

                // Reaction methods use the same matching, with UnderAttackCount and
                // underAttackFinishCount.
                PropertyItem UnderAttackCount = sprite.GetProperty(EnumSpriteProperties.UnderAttackCount);
                if (underAttackCountList.ContainsKey(fightsprite) && (int)UnderAttackCount.Content == underAttackCountList[fightsprite])
                {
                    sprite.SpriteNotify -= HandleSpriteNotify;
                    underAttackFinishCount++;
                    UnderAttackCount.Content = (int)UnderAttackCount.Content - 1;
                }
                
                break;
        }
    }

    SkillItem CreateSkillItem()
    {
        // Each reaction method gets a new SkillItem built from underAttackParameter, carrying the
        // current skill type.
        SkillItem skillItem = new SkillItem(underAttackParameter);
        skillItem.skillType = item.skillType;
        return skillItem;
    }
}

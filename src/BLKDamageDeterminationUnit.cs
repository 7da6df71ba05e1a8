/*
 * Settles one hit of a skill against each target, pairing UnderAttackSprites[i] with the i-th
 * reaction from BattleDataManager: block, crit, dodge or normal. Damage is taken from HP, a number
 * and effect text are shown, and survivors get a follow-up. Blockers get an animation queued in
 * blkProcess, and hit targets get an under-attack method. Each follow-up subscribes
 * HandleSpriteNotify on its target and records the target's counter, and OnUpdate calls Finish
 * once every tracked follow-up has reported back. Init must run first because OnExecute reads the
 * skill item's damage type and current index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BLKDamageDeterminationUnit : MethodUnit
{
    /// <summary>
    /// Fetched again on each execution, and read by index so that entry i belongs to
    /// UnderAttackSprites[i].
    /// </summary>
    List<EnumUnderAttackReaction> underAttackReactionList;
   
    List<FightSprite> blkList =new List<FightSprite>();
    List<FightSprite> dodgeList = new List<FightSprite>();
    List<FightSprite> underAttactList =new List<FightSprite>();
    /// <summary>
    /// Value of the target's BLKCount just after this unit raised it; HandleSpriteNotify counts a
    /// BlkComplate only while the live counter still equals this value. underAttackCountList does
    /// the same for UnderAttackCount.
    /// </summary>
    Dictionary<FightSprite, int> blkCountList = new Dictionary<FightSprite, int>();
    Dictionary<FightSprite, int> dodgeCountList = new Dictionary<FightSprite, int>();
    Dictionary<FightSprite, int> underAttackCountList = new Dictionary<FightSprite, int>();

    /// <summary>
    /// Raised by HandleSpriteNotify and compared in OnUpdate against blkList.Count and
    /// underAttactList.Count.
    /// </summary>
    int blkFinishCount;
    int dodgeFinishCount;
    int underAttackFinishCount;


    /// <summary>
    /// Collects the block animation actions during the loop; it is started only after every target
    /// is settled, and it is cleared on cancel.
    /// </summary>
    Process blkProcess = new Process();
    SkillItem item;

    /// <summary>
    /// Kept so that OnCancel can cancel every follow-up method created in this execution.
    /// </summary>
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
        bool isChangeAnger = false;
        // For anger skills the roll is made once per execution and shared by all targets.
        if (item.SKillPrototype.damageTypes[item.currentIndex] == EnumDamageType.Anger)
        {
            isChangeAnger= manager.GetAngerChangeRatio();
        }

        // A mismatch is only logged; the loop follows the reaction count, so extra reactions index
        // past the sprite list and extra sprites are left untouched.
        if (underAttackReactionList.Count != UnderAttackSprites.Count)
        {
            GameDebug.LogError("underAttackReactionList.Count != UnderAttackSprites.Count");
        }
        for (int i = 0; i < underAttackReactionList.Count; i++)
        {
            FightSprite underAttackSprite = UnderAttackSprites[i];
            PropertyItem itemHp = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
            CharacterController blkCharacter =UnderAttackSprites[i].gameObject.GetComponent<CharacterController>();
            float damage = 0;
            switch (underAttackReactionList[i])
            {
                case EnumUnderAttackReaction.Blk:
                    // Block reduces the raw damage by BaseBLKValue percent; for example 100 damage
                    // with BaseBLKValue 30 gives 100 * (1 - 0.3) = 70 taken from HP. The 100f
                    // keeps the division in floating point.
                    damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 - GameConfigData.Instance.BaseBLKValue / 100f);
                    itemHp.Content = (float)itemHp.Content - damage;
                    //////BLKValue 格挡效果
                    damage *= ratio;
                    if (damage < 1)
                    {
                        damage = 1;
                    }
                    // The value is negated before CeilToInt, so -35.4 rounds toward zero to -35.
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);
                    
                    // Each continue moves on to the next target, so the block animation, the
                    // BLKCount change and the effect text are skipped when the target died, or
                    // when the acting sprite or the attacker has no HP property or is at 0.
                    if ((float)itemHp.Content <= 0)
                    {
                        continue;
                    }
                    itemHp = battleScene.currentActionSprite.GetProperty(EnumSpriteProperties.HP);
                    if (itemHp == null || (float)itemHp.Content <= 0)
                    {
                        continue;
                    }
                    itemHp = AttackSprite.GetProperty(EnumSpriteProperties.HP);
                    if (itemHp == null || (float)itemHp.Content <= 0)
                    {
                        continue;
                    }
                    // BLKCount is raised before it is recorded, so the recorded value includes
                    // this unit's increment; for example a counter at 0 becomes 1 and 1 is stored.
                    blkList.Add(UnderAttackSprites[i]);
                    PropertyItem item_6 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.BLKCount);
                    item_6.Content = (int)item_6.Content + 1;

                    UseBlkSkillAction aniAction = new UseBlkSkillAction(UnderAttackSprites[i], AttackSprite);
                    blkProcess.Add(aniAction);
                    UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                    // Dictionary.Add throws if the same sprite appears twice among blockers in one
                    // execution.
                    blkCountList.Add(UnderAttackSprites[i], (int)item_6.Content);

                    
                    EffectManager.Instance.ShowEffectText("GeDang", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Crit:
                    // Crit raises the raw damage by BaseCritValue percent; for example 100 with
                    // BaseCritValue 50 gives 150.
                    damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]) * (1 + GameConfigData.Instance.BaseCritValue / 100f);

                    itemHp.Content = (float)itemHp.Content - damage;

                    //critValue 暴击
                    damage *= ratio;

                    if (damage < 1)
                    {
                        damage = 1;
                    }
                    EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);
                    EffectManager.Instance.ShowEffectText("BaoJi", underAttackSprite.gameObject);

                    // Only survivors get an under-attack method, built with a fresh SkillItem from
                    // underAttackParameter and tracked in underAttactList so that OnUpdate waits
                    // for its MethodComplate.
                    if ((float)itemHp.Content > 0)
                    {
                        Method m = skillModule.CreateUnderAttackMethod(10042222, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                        underAttackList.Add(m);
                        UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                        underAttactList.Add(UnderAttackSprites[i]);
                        PropertyItem item_10 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                        item_10.Content = (int)item_10.Content + 1;
                        underAttackCountList.Add(UnderAttackSprites[i], (int)item_10.Content);
                        
                    }
                    break;
                case EnumUnderAttackReaction.Dodge:
                    // A dodge deals no damage and starts no follow-up; dodgeList is used only by
                    // the attacker's anger check after the loop.
                    dodgeList.Add(UnderAttackSprites[i]);
                    EffectManager.Instance.ShowEffectText("ShanBi", underAttackSprite.gameObject);
                    break;
                case EnumUnderAttackReaction.Normal:
                    switch (item.SKillPrototype.damageTypes[item.currentIndex])
                    {
                        case EnumDamageType.PhysicalDamage:
                        case EnumDamageType.MagicDamage:
                            damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            itemHp.Content = (float)itemHp.Content - damage;
                        
                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage * -1), underAttackSprite.gameObject);
                            if ((float)itemHp.Content > 0)
                            {
                                Method m = skillModule.CreateUnderAttackMethod(10042222, AttackSprite, UnderAttackSprites[i], CreateSkillItem());
                                underAttackList.Add(m);
                                UnderAttackSprites[i].SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
                                underAttactList.Add(UnderAttackSprites[i]);
                                PropertyItem item_10 = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.UnderAttackCount);
                                item_10.Content = (int)item_10.Content + 1;
                                underAttackCountList.Add(UnderAttackSprites[i], (int)item_10.Content);
                            }
                            break;
                        // Reply heals: the amount is added to HP and shown as a positive number,
                        // with no follow-up.
                        case EnumDamageType.Reply:
                            itemHp = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);
                            damage = DamageData.GetDamage(AttackSprite, UnderAttackSprites[i], manager.GetDamageRange(), item.SKillPrototype.damageTypes[item.currentIndex]);
                            itemHp.Content = (float)itemHp.Content + damage;

                            damage *= ratio;

                            if (damage < 1)
                            {
                                damage = 1;
                            }
                            EffectManager.Instance.ShowDamageNumber(Mathf.CeilToInt(damage), underAttackSprite.gameObject);
                            break;
                        case EnumDamageType.Anger:
                            // The target's AngerValue changes by the current index's
                            // angerChangeValues entry only when the shared roll succeeded, and the
                            // sign of that value picks the effect text.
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
                            break; 
                        default:
                            break;
                    }
                   

                    break;
            }

        }

        // Only the first index of a Normal skill grants the attacker anger, and only when at least
        // one target did not dodge; for example 3 targets with 3 dodges gives nothing, while 3
        // targets with 1 dodge gives +2.
        if (item.skillType == FightSkillType.Normal && item.currentIndex == 0 && underAttackReactionList.Count != dodgeList.Count)
        {
            //怒气+2 
            PropertyItem item_9 = AttackSprite.GetProperty(EnumSpriteProperties.AngerValue);
            item_9.Content = (int)item_9.Content + 2;
        }

        // Before the queued block animations start, the acting sprite and the attacker are checked
        // again. If either has no HP property or is at 0, Finish runs at once and base.OnExecute
        // is skipped.
        if (blkList.Count != 0)
        {
            PropertyItem hpItem = battleScene.currentActionSprite.GetProperty(EnumSpriteProperties.HP);
            if (hpItem == null || (float)hpItem.Content <= 0)
            {
                Finish();
                return;
            }
            hpItem = AttackSprite.GetProperty(EnumSpriteProperties.HP);
            if (hpItem == null || (float)hpItem.Content <= 0)
            {
                Finish();
                return;
            }
            blkProcess.Start();
        }
        base.OnExecute();
    }

   /// <summary>
   /// Drops any block actions still queued and cancels each under-attack method from this execution
   /// before the base cancel runs.
   /// </summary>
   protected override void OnCancel()
    {
        if (blkProcess != null)
        {
            blkProcess.Clear(true);
        }
        for (int i = 0; i < underAttackList.Count; i++)
        {
            underAttackList[i].CancelMethod();
        }
        base.OnCancel();
    }


   public override void OnUpdate(float ElapsedSeconds)
   {
       // Completion needs every tracked follow-up to have reported. With no blocks and no
       // survivors both sides are 0, so the unit finishes on its first update. It unregisters
       // before Finish so that it is not polled again.
       if (underAttactList.Count == underAttackFinishCount    &&  blkList.Count == blkFinishCount)
       {
           Game.Instance.UnRegisterUpdateObject(this);
           Finish();
           return;
       }
   }
        public override EnumUpdateOrder Order
        {
            get
            { return EnumUpdateOrder.First; }
        }


        /// <summary>
        /// Stores the item first, since the overrides below read its method parameters at
        /// item.currentIndex.
        /// </summary>
        public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
        {
           
           this.item = item;
           // When methodParametersFlagList has an entry for the name, its value is the key looked
           // up in the skill's per-index parameters, and the result replaces what the field held.
           if (methodParametersFlagList.ContainsKey("underAttackParameter"))
           {
               underAttackParameter = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["underAttackParameter"]);

           }


           if (methodParametersFlagList.ContainsKey("ratio"))
           {
               // float.Parse throws if the looked-up text is not a number.
               ratio = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["ratio"]));

           }
           // A ratio of 0, for example from a missing attribute, becomes 1 so that the displayed
           // damage is not wiped out by a zero factor.
           if (ratio == 0)
           {
               ratio = 1;
           }
            base.Init(attackSprite, underAttackSprites, item);
        }


        /// <summary>
        /// Reads the defaults from the prototype; a later Init can replace either field through
        /// methodParametersFlagList.
        /// </summary>
        public override void Load(MethodUnitPrototype prototype)
        {

            base.Load(prototype);
            underAttackParameter = ParserStringValue("underAttackParameter", prototype);
       
            ratio = ParserFloatValue("ratio", prototype);
        }

        
        /// <summary>
        /// Shared by both kinds of follow-up. BlkComplate checks BLKCount against blkCountList, and
        /// MethodComplate checks UnderAttackCount against underAttackCountList. A match
        /// unsubscribes, counts one finish and lowers the counter to undo this unit's increment.
        /// For example, a recorded 1 matches only while the counter reads 1, which then drops back
        /// to 0.
        /// </summary>
        protected void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, System.Object content)
        {
            FightSprite attackSprite = sprite as FightSprite;
            PropertyItem item_6;
            switch (type)
            {
                case EnumSpriteNotifyType.BlkComplate:
                    item_6 = attackSprite.GetProperty(EnumSpriteProperties.BLKCount);
                    if (blkCountList.ContainsKey(attackSprite) && (int)item_6.Content == blkCountList[attackSprite])
                    {
                        // Removing a newly created delegate works because C# delegate equality
                        // compares target and method.
                        sprite.SpriteNotify -= new SpriteNotifyHandler(HandleSpriteNotify);
                        blkFinishCount++;
                        item_6.Content = (int)item_6.Content - 1;
                    }
                    break;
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
        /// Each call builds a new item from underAttackParameter alone and copies nothing else from
        /// item.
        /// </summary>
        private SkillItem CreateSkillItem()
        {
            SkillItem skillItem = new SkillItem(underAttackParameter);
            return skillItem;
        }
}

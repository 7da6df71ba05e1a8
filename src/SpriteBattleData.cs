/*
 * Holds one combatant's state during a battle calculation and resolves its actions, recording each
 * step into BattleDataManager. Load copies stats from SpriteSelfData into an int-keyed
 * PropertyItem dictionary, lays out the skill slot list and registers both with the manager. It
 * must run before the other methods, which rely on the managers, the properties and the two-row
 * sprite grid it stores. UseSkill runs one turn: stun, anger and ban flags pick a skill slot,
 * AttackRange types built by reflection choose targets, and one 1–99 roll per target is banded
 * into dodge, block, crit or a normal hit before HP and anger are written. Struck targets may
 * answer through UseBlkSkill chains and the under-attack or death talent slots, and every finished
 * segment ends in UseMethod. Property changes pass through DoPropertyChanged, which clamps HP and
 * anger and then raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色战斗数据
/// </summary>
public class SpriteBattleData : IDynamicProperty, IBattleTalentExecutor
{
    // 角色ID
    public int spriteID;
    // 站位下标
    public int positionIndex;
    // 角色阵营
    public EnumCampType camp;
    // 角色原型ID
    public int spritePrototypeID;
    //主角
    public bool isMajor = false;

    //物种技能数据
    public BodySkill bodySkill;

    /// <summary>
    /// Skill slots read by fixed index elsewhere: 0 normal, 1 anger skill, 2 block skill, 3
    /// under-attack talent, 4 death talent, 5 and 6 body skills. Load appends the prototype's skill
    /// IDs and then the null placeholders, so these indices only line up when the prototype
    /// supplies exactly three skill IDs. A null slot means "no skill" to CanUseTalentSkill and
    /// UseBodySkill.
    /// </summary>
    public List<SkillPrototype> skillList = new List<SkillPrototype>();

    // 属性列表
    protected Dictionary<int, PropertyItem> properties;
    // 效果列表
    public List<SpriteEffect> effects;
    //免疫的类型效果
    public List<int> immuneEffectTypeList = new List<int>();

    /// <summary>
    /// Raised at the end of DoPropertyChanged with this sprite, the property id and the old and new
    /// values. The new value is passed as it was received, even when the handler has just clamped
    /// the stored value.
    /// </summary>
    public event SpriteBattleDataPropertyChangedHandler PropertyChanged;

    // 技能模块
    private SkillModule skillModule;
    // 战斗数据管理器
    private BattleDataManager battleDataManager;
    // 角色列表
    private SpriteBattleData[][] spritePropertyDataList;
    //是否完成战斗预计算
    public bool isPreCalculateOver = false;

    //上一次进行物理或者魔法攻击的目标
    public List<SpriteBattleData> lastTargets=new List<SpriteBattleData>();

    /// <summary>
    /// Kept after Load so Relive can reread the base anger value and DoTalentInBattle can hand this
    /// object back to the self data's talent logic.
    /// </summary>
    private SpriteSelfData selfData;

    // 角色属性初始化
    public void Load(SpriteSelfData selfData, SpriteBattleData[][] spritePropertyDataList)
    {
        // Stored first because DoTalentBeforeBattle at the end of Load is called through this
        // field.
        this.selfData = selfData;

        // Both modules are fetched once here. UseSkill, the talent methods and UseBlkSkill
        // dereference them, so calling any of those before Load raises a NullReferenceException.
        skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();

        // Identity and seat are copied into plain fields because AttackRange, the block-skill sort
        // by positionIndex and the camp-based manager calls read them directly rather than through
        // properties.
        spriteID = selfData.spriteID;
        positionIndex = selfData.positionIndex;
        camp = selfData.camp;
        spritePrototypeID = selfData.SpritePrototypeID;

        // The hero prototype supplies the static stats (aptitude, godhood, gender, race), while
        // the fighting stats below come from selfData's calculated getters.
        HeroPrototype heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(selfData.SpritePrototypeID);

        // ID
        AddProperty((int)EnumSpriteProperties.ID, 1);
        // 资质
        AddProperty((int)EnumSpriteProperties.Aptitude, heroPrototype.Aptitude);
        // 神性
        AddProperty((int)EnumSpriteProperties.Godhood, heroPrototype.Godhood);
        // 攻击
        AddProperty((int)EnumSpriteProperties.Attack, selfData.Attack());
        // 物防
        AddProperty((int)EnumSpriteProperties.PhysicalDefense, selfData.PhysicalDefense());
        // 魔防
        AddProperty((int)EnumSpriteProperties.MagicDefense, selfData.MagicDefense());
        // 体力
        AddProperty((int)EnumSpriteProperties.HP, selfData.HP());
        // 体力上限
        AddProperty((int)EnumSpriteProperties.HPMax, selfData.HP());
        // 灵力
        AddProperty((int)EnumSpriteProperties.Spirit, selfData.Spirit());
        // 蛮力
        AddProperty((int)EnumSpriteProperties.Force, selfData.Force());
        // 伤害附加
        AddProperty((int)EnumSpriteProperties.FinalDamage, selfData.GetProperties(EnumSpriteProperties.FinalDamage));
        // 伤害减免
        AddProperty((int)EnumSpriteProperties.FinalReduceDamage, selfData.GetProperties(EnumSpriteProperties.FinalReduceDamage));
        // 反伤加成
        AddProperty((int)EnumSpriteProperties.ReplyBonus, selfData.GetProperties(EnumSpriteProperties.ReplyBonus));
        // 受反伤加成
        AddProperty((int)EnumSpriteProperties.BeReplyBonus, selfData.GetProperties(EnumSpriteProperties.BeReplyBonus));
        //怒气值初始值加成
        float angerValue = selfData.GetProperties(EnumSpriteProperties.BaseAngerValue);
        // Starting anger is the floor of BaseAngerValue, but never below 2. Example: 0.5 gives 2,
        // 3.7 gives 3, 5.0 gives 5. Relive repeats the same rule.
        if (angerValue < 2f)
        {
            // Stored as an int because every reader unboxes AngerValue with (int); a boxed float
            // here would make those casts throw InvalidCastException.
            AddProperty((int)EnumSpriteProperties.AngerValue, 2);
        }
        else
        {
            // FloorToInt keeps the stored type int, matching the unboxing casts in UseSkill and
            // DoPropertyChanged.
            int agnerValueInt = UnityEngine.Mathf.FloorToInt(angerValue);
            AddProperty((int)EnumSpriteProperties.AngerValue, agnerValueInt);
        }
        // Counters seeded at 0 so later reads find a key: GetProperty throws for any id that was
        // never added, so every property that battle code reads must be seeded here.
        AddProperty((int)EnumSpriteProperties.TalentInMineValueIncrease, 0);
        AddProperty((int)EnumSpriteProperties.TalentInMineAddBuff, 0);
        AddProperty((int)EnumSpriteProperties.NumOfAttackersIncrease, 0);
        AddProperty((int)EnumSpriteProperties.ReceiveDamageIncrease, 0);
        // Seeded for the same reason as the counters above, so reads by other battle code find the
        // key instead of hitting the exception in GetProperty.
        AddProperty(100076, 0);
        // Seeded at 0 as FightSprite.OnLoad seeds them: DamageData reads them (crit bonus by camp, crit damage up and down).
        AddProperty(100071, 0f);
        AddProperty(100072, 0f);
        AddProperty(100073, 0f);
        AddProperty(100074, 0f);
        AddProperty(100094, 0f);
        AddProperty(100095, 0f);
        //最大技能使用次数
        AddProperty((int)EnumSpriteProperties.UnderAttackTalentSkillUseCount, 1);
        // Each talent kind may fire once per count: UseTalentSkill decrements these, and once both
        // are 0 neither CanUseTalentSkill nor UseTalentSkill does anything more.
        AddProperty((int)EnumSpriteProperties.DeadTalentSkillUseCount, 1);
        // 中毒后损失系数
        AddProperty((int)EnumSpriteProperties.PoisonIncrease, selfData.GetProperties(EnumSpriteProperties.PoisonIncrease));
        // Poison and fire modifiers are copied straight from the self data, with no floor or
        // rounding applied.
        AddProperty((int)EnumSpriteProperties.PoisonReduce, selfData.GetProperties(EnumSpriteProperties.PoisonReduce));
        AddProperty((int)EnumSpriteProperties.FireIncrease, selfData.GetProperties(EnumSpriteProperties.FireIncrease));
        AddProperty((int)EnumSpriteProperties.FireReduce, selfData.GetProperties(EnumSpriteProperties.FireReduce));

        // 怒气值
        AddProperty((int)EnumSpriteProperties.BaseAngerValue, selfData.GetProperties(EnumSpriteProperties.BaseAngerValue));
        // 物理攻击
        AddProperty((int)EnumSpriteProperties.PhysicalAttack, selfData.GetProperties(EnumSpriteProperties.PhysicalAttack));
        // 魔法攻击
        AddProperty((int)EnumSpriteProperties.MagicAttack, selfData.GetProperties(EnumSpriteProperties.MagicAttack));
        // 反物理
        AddProperty((int)EnumSpriteProperties.AntiPhysicalDamage, selfData.GetProperties(EnumSpriteProperties.AntiPhysicalDamage));
        // 反魔法
        AddProperty((int)EnumSpriteProperties.AntiMagicDamage, selfData.GetProperties(EnumSpriteProperties.AntiMagicDamage));
        // 男
        AddProperty((int)EnumSpriteProperties.MaleDamage, selfData.GetProperties(EnumSpriteProperties.MaleDamage));
        // 女
        AddProperty((int)EnumSpriteProperties.FemaleDamage, selfData.GetProperties(EnumSpriteProperties.FemaleDamage));
        // 反素
        AddProperty((int)EnumSpriteProperties.AntiMaleDamage, selfData.GetProperties(EnumSpriteProperties.AntiMaleDamage));
        // 反母
        AddProperty((int)EnumSpriteProperties.AntiFemaleDamage, selfData.GetProperties(EnumSpriteProperties.AntiFemaleDamage));
        // 神族
        AddProperty((int)EnumSpriteProperties.Race1Damage, selfData.GetProperties(EnumSpriteProperties.Race1Damage));
        // 仙族
        AddProperty((int)EnumSpriteProperties.Race2Damage, selfData.GetProperties(EnumSpriteProperties.Race2Damage));
        // 人族
        AddProperty((int)EnumSpriteProperties.Race3Damage, selfData.GetProperties(EnumSpriteProperties.Race3Damage));
        // 魔族
        AddProperty((int)EnumSpriteProperties.Race4Damage, selfData.GetProperties(EnumSpriteProperties.Race4Damage));
        // 反神
        AddProperty((int)EnumSpriteProperties.AntiRace1Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace1Damage));
        // 反仙
        AddProperty((int)EnumSpriteProperties.AntiRace2Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace2Damage));
        // 反人
        AddProperty((int)EnumSpriteProperties.AntiRace3Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace3Damage));
        // 反魔
        AddProperty((int)EnumSpriteProperties.AntiRace4Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace4Damage));
        // 对生命值低的伤害增加
        AddProperty((int)EnumSpriteProperties.HPLowerDamage, selfData.GetProperties(EnumSpriteProperties.HPLowerDamage));
        // 反生命值低的伤害增加
        AddProperty((int)EnumSpriteProperties.AntiHPLowerDamage, selfData.GetProperties(EnumSpriteProperties.AntiHPLowerDamage));
        // 对生命值高的伤害增加
        AddProperty((int)EnumSpriteProperties.HPHigherDamage, selfData.GetProperties(EnumSpriteProperties.HPHigherDamage));
        // 反生命值高的伤害增加
        AddProperty((int)EnumSpriteProperties.AntiHPHigherDamage, selfData.GetProperties(EnumSpriteProperties.AntiHPHigherDamage));
        // 回避率
        AddProperty((int)EnumSpriteProperties.DodgeRatioBonus, selfData.GetProperties(EnumSpriteProperties.DodgeRatioBonus));
        // 命中率
        AddProperty((int)EnumSpriteProperties.HitRatio, selfData.GetProperties(EnumSpriteProperties.HitRatio));
        // 格挡率
        AddProperty((int)EnumSpriteProperties.BLKRatioBonus, selfData.GetProperties(EnumSpriteProperties.BLKRatioBonus));
        // 暴击率
        AddProperty((int)EnumSpriteProperties.CritRatioBonus, selfData.GetProperties(EnumSpriteProperties.CritRatioBonus));
        // 反暴击率
        AddProperty((int)EnumSpriteProperties.AntiCritRatio, selfData.GetProperties(EnumSpriteProperties.AntiCritRatio));
        // 不死
        AddProperty((int)EnumSpriteProperties.Undead, 0);
        // 眩晕
        AddProperty((int)EnumSpriteProperties.Stun, 0);
        // 禁止怒攻
        AddProperty((int)EnumSpriteProperties.BanSkill, 0);
        // 禁止普攻
        AddProperty((int)EnumSpriteProperties.BanAtk, 0);
        // 增加怒气值
        AddProperty((int)EnumSpriteProperties.AddAngerValue, 0f);
        // 依赖令魂
        AddProperty((int)EnumSpriteProperties.HumanPower, 0f);
        // 性别
        AddProperty((int)EnumSpriteProperties.Male, heroPrototype.Male);
        // 种族
        AddProperty((int)EnumSpriteProperties.Race, heroPrototype.Race);
        // 玩家主角站位下标属性
        AddProperty((int)EnumSpriteProperties.HeroPositionIndex, selfData.positionIndex);
        // 角色原型ID
        AddProperty((int)EnumSpriteProperties.SpritePrototypeID, selfData.SpritePrototypeID);
        // 角色类型
        AddProperty((int)EnumSpriteProperties.HeroType, (int)selfData.data.Type);

        //将技能加入技能列表中
        //注：0-普通攻击；1-怒气攻击；2-BLK技能（同志技能）；3-受击时技能；4-死亡时技能；5-BodySkill普通攻击；6-BodySkill怒气攻击
        HeroPrototype prototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(selfData.SpritePrototypeID);
        // Prototype skill IDs are appended in table order, so the first ID becomes slot 0 (normal
        // attack) and the second becomes slot 1 (anger skill).
        for (int i = 0; i < prototype.skillIDList.Count; i++)
        {
            SkillPrototype skill = PrototypeManager.Instance.GetPrototype<SkillPrototype>(prototype.skillIDList[i]);
            // A prototype that is not found is still added as whatever GetPrototype returns, so a
            // slot can end up null and be treated as empty.
            skillList.Add(skill);
        }

        //加BLK、受击和死亡技能
        skillList.Add(null);
        // Two null placeholders extend the list so later code can index the talent slots; they
        // stay null unless other code assigns them.
        skillList.Add(null);

        //主角处理技能和附带技能
        if (selfData.HeroType() == EnumHeroType.heroFemale || selfData.HeroType() == EnumHeroType.heroMale)
        {
            // Only hero-type sprites become majors; isMajor gates body skills in UseSkill,
            // AddBodySkill, SetBodySkill and the body-skill state check in DoPropertyChanged.
            isMajor = true;
            //获取并加入物种技能数组，1为物种1技能，2为物种2技能,
            skillList.Add(null);
            // Reserves slots 5 and 6 for AddBodySkill and SetBodySkill, which assign skillList[5 +
            // i]; without these entries those assignments would throw ArgumentOutOfRangeException.
            skillList.Add(null);

            // The player name shown for the camp comes from the current BattleScene; outside a
            // battle scene an empty name is still registered, so each major adds one name entry
            // for its camp either way.
            if (Game.Instance.CurrentScene is BattleScene)
            {
                BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
                this.battleDataManager.AddPlayerName(battleScene.GetMajorName(selfData.camp), selfData.camp);
            }
            else
            {
                // Keeps the per-camp name registration count the same when no BattleScene is
                // active.
                this.battleDataManager.AddPlayerName(string.Empty, selfData.camp);
            }
        }

        //计算战斗前开场类buff天赋
        this.selfData.DoTalentBeforeBattle(this);

        // Row 0 and row 1 of this grid are passed as the two sprite lists to every
        // AttackRange.GetTarget and IsAllTargetDead call in this class.
        this.spritePropertyDataList = spritePropertyDataList;
        // 将当前角色属性数据加入战斗数据中
        this.battleDataManager.AddPropertyData(this.properties, skillList, effects, camp);
    }

    /// <summary>
    /// The boxed type of content decides which cast later readers must use: AngerValue and the flag
    /// properties are read as int, HP and the ratio properties as float.
    /// </summary>
    public void AddProperty(int id, object content)
    {
        PropertyItem property = new PropertyItem(id, content);
        // Goes through the PropertyItem overload, which replaces any existing entry with the same
        // id and sets the owner.
        AddProperty(property);
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void UseSkill()
    {
        // The attacker entry is recorded before any branch, so even a stunned or fully banned turn
        // adds one attacker record to the manager.
        battleDataManager.AddAttackerInfo(this);

        //眩晕时只触发状态
        PropertyItem sunState = GetProperty(EnumSpriteProperties.Stun);
        // Stun value 1 skips the action entirely; effects still tick so their durations run down
        // during the stun.
        if ((int)sunState.Content == 1)
        {
            DoEffects();
            return;
        }

        // Anger of 4 or more selects the anger skill unless it is banned; anything lower uses the
        // normal attack.
        PropertyItem anger = GetProperty(EnumSpriteProperties.AngerValue);
        SkillPrototype skillPrototype;
        //前半是普通攻击还是怒气攻击；后半是受禁普还是BodySkill普通攻击
        EnumSkillType enumSkillType = EnumSkillType.NormalAttack;

        //如果拥有BodySkill技能，替代怒气技能
        if (this.isMajor && this.bodySkill != null && this.bodySkill.hadInBodySkillState&&this.bodySkill.totalUseCount>0)
        {
            // A major whose body skill is active and still has uses replaces the whole turn; the
            // method returns straight after, so DoEffects is not called on this turn.
            UseBodySkill();
            return;
        }
        else if ((int)anger.Content >= 4)
        {
            // 禁止怒击
            PropertyItem banSkill = GetProperty(EnumSpriteProperties.BanSkill);
            // With the anger skill banned the turn falls back to a normal attack and anger is not
            // spent. Example: anger 5, BanSkill 1, BanAtk 0 gives a normal attack and anger stays
            // 5.
            if ((int)banSkill.Content == 1)
            {
                // 禁止普攻
                PropertyItem banAtk = GetProperty(EnumSpriteProperties.BanAtk);
                if ((int)banAtk.Content == 1)
                {
                    DoEffects();
                    return;
                }
                else
                {
                    // Fallback normal attack; the +2 anger gain later applies because slot 0 is
                    // the skill in use.
                    enumSkillType = EnumSkillType.NormalAttack;
                    // 执行普通攻击
                    skillPrototype = skillList[0];
                }
            }
            else
            {
                // SkillAttack is passed to the struck targets' talent checks as the kind of hit
                // they received.
                enumSkillType = EnumSkillType.SkillAttack;
                //大于4用怒气技能
                skillPrototype = skillList[1];
                // All anger is spent, not just 4: anger 7 becomes 0.
                anger.Content = 0;
            }
        }
        else
        {
            // 禁止普攻
            PropertyItem banAtk = GetProperty(EnumSpriteProperties.BanAtk);
            // Below 4 anger a normal-attack ban leaves only the effect tick for this turn.
            if ((int)banAtk.Content == 1)
            {
                DoEffects();
                return;
            }
            enumSkillType = EnumSkillType.NormalAttack;
            skillPrototype = skillList[0];
        }

        // Each index i is one segment of the skill. attackRangeTypes, damageTypes, damageRanges
        // and methodIDs are read at i, and the anger lists are read at i whenever they are used,
        // so they must have at least as many entries as attackRangeTypes.
        for (int i = 0; i < skillPrototype.attackRangeTypes.Count; i++)
        {
            PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
            // Checked per segment, so an attacker killed mid-skill (for example by counter damage
            // in an earlier segment) stops at once; this return also skips DoEffects.
            if (isPreCalculateOver || (float)hp.Content <= 0.0f)
            {
                return;
            }

            // 根据攻击模式取得攻击目标
            AttackRange attackRangeType = Activator.CreateInstance(skillModule.attackRangeTypeList[skillPrototype.attackRangeTypes[i]]) as AttackRange;
            List<SpriteBattleData> targetSpriteList;
            // A LastTargets range whose remembered targets are all dead records a single
            // placeholder target for this segment, and the segment then does no damage and runs no
            // UseMethod.
            if (attackRangeType is LastTargets && attackRangeType.IsAllTargetDead(this))           //如果最近攻击目标全死亡
            {
                //生成无目标的情况
                List<SpriteBattleData> noTargets = new List<SpriteBattleData>();
                // The placeholder is never loaded, so it has no properties; only its positionIndex
                // of -1 and its EnumNull camp carry meaning in the record.
                SpriteBattleData NoTargets = new SpriteBattleData();
                NoTargets.positionIndex = -1;
                NoTargets.camp = EnumCampType.EnumNull;
                noTargets.Add(NoTargets);

                // Keeps one under-attacker record per segment even when no real target exists.
                battleDataManager.AddUnderAttackerInfos(noTargets);
            }
            else
            {
                // The last argument is 0 in every GetTarget call in this class.
                targetSpriteList = attackRangeType.GetTarget(this, spritePropertyDataList[0], spritePropertyDataList[1], 0);
                // A null first target is only logged with the range type's name; the list is still
                // recorded and processed below.
                if (targetSpriteList[0] == null)
                {
                    GameDebug.LogError("targetSpriteList[0] == null" +  attackRangeType.GetType().ToString());
                }
                battleDataManager.AddUnderAttackerInfos(targetSpriteList);

                PropertyItem targetProperty;
                List<EnumUnderAttackReaction> enumUnderAttackReactions = new List<EnumUnderAttackReaction>();

                // One string per target holding "roll dodge block crit" separated by spaces,
                // recorded with the reactions so each outcome can be checked against its
                // thresholds.
                List<string> targetRadios = new List<string>();
                // 行为不同对目标进行不同结算
                switch (skillPrototype.damageTypes[i])
                {
                    // 处理物理伤害或魔法伤害
                    case EnumDamageType.PhysicalDamage:
                    // Physical and magic damage share one path; the damage type is passed on to
                    // DamageData.GetDamage.
                    case EnumDamageType.MagicDamage:
                        // Targets that blocked and survived go to the block list and counter with
                        // UseBlkSkill; every target that was not dodged goes to the talent list.
                        List<SpriteBattleData> bLKTargetSpriteList = new List<SpriteBattleData>();
                        List<SpriteBattleData> beAttackedTargetSpriteList = new List<SpriteBattleData>();
                        //动作技能中计算未闪避个数
                        int nullNum = 0;
                        //else、if判断，闪避、格挡、未闪避格挡随机数
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            //目标当前HP
                            targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);
                            //目标回避率
                            PropertyItem targetHumanDodgeRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.DodgeRatioBonus);
                            //攻击方命中率
                            PropertyItem attackHitRatio = GetProperty(EnumSpriteProperties.HitRatio);
                            //目标格挡率
                            PropertyItem targetBlockRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.BLKRatioBonus);
                            //目标暴击率
                            PropertyItem criticalStrikeRatio = GetProperty(EnumSpriteProperties.CritRatioBonus);
                            //目标的反暴击率
                            PropertyItem reAntiCriticalStrikeRatio = targetSpriteList[j].GetProperty(EnumSpriteProperties.AntiCritRatio);
                            //计算回避率
                            int avoidRatio = Mathf.CeilToInt((float)targetHumanDodgeRatioBonus.Content * 100 - (float)attackHitRatio.Content * 100);
                            //计算格挡率
                            int blockingRatio = Mathf.CeilToInt((float)targetBlockRatioBonus.Content * 100);
                            //计算暴击率
                            int criticalStrikeRatio1 = Mathf.CeilToInt((float)criticalStrikeRatio.Content * 100 - (float)reAntiCriticalStrikeRatio.Content * 100);
                            //开放的随机值
                            int openValue = UnityEngine.Random.Range(1, 100);

                            // The three bounds are chained, each call given the previous result,
                            // and the if chain below reads them as rising cut-offs over a single
                            // roll. The avoid input is target dodge minus attacker hit, in
                            // percent: dodge 0.3 and hit 0.1 give CeilToInt(30 - 10) = 20. If the
                            // bounds came back as 20, 35 and 60, a roll of 15 dodges, 30 blocks,
                            // 50 crits and 70 is a normal hit. Random.Range(1, 100) with ints
                            // yields 1 to 99.
                            int avoidRatioValue = GameConfigData.Instance.GetDodgeRatio(avoidRatio, 0);
                            int blockingRatioValue = GameConfigData.Instance.GetBLKRatio(blockingRatio, avoidRatioValue);
                            int criticalStrikeRatioValue = GameConfigData.Instance.GetCritRatio(criticalStrikeRatio1, blockingRatioValue);
                            // Recorded for every target before the outcome is decided, including
                            // dodges.
                            targetRadios.Add(openValue.ToString() + " " + avoidRatioValue.ToString() + " " + blockingRatioValue.ToString() + " " + criticalStrikeRatioValue.ToString());
                            //计算目标的回避率（0，10~45）
                            if (openValue < avoidRatioValue)
                            {
                                // A dodge does no damage, changes no anger and adds the target to
                                // neither follow-up list; nullNum counts dodges for the anger gain
                                // after the loop.
                                nullNum++;
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Dodge);
                            }
                            else if (openValue < blockingRatioValue)
                            {
                                // The damage range is rolled per target and recorded before the
                                // damage is applied.
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                //原本伤害*（1-格挡比）
                                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i])
                                    * (1 - GameConfigData.Instance.BaseBLKValue / 100.0f);
                                //目标伤害
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                // Damage dealt is booked to the attacker and damage taken to the
                                // target, using the reduced block value.
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);
                                //如果有影响anger值
                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    // Anger change chance: a roll of 1 to 99 must be at or below
                                    // the ratio. A ratio of 100 always applies, 0 never, and 30
                                    // applies on 30 of the 99 values. The change goes to the
                                    // target, not the attacker.
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    // Each roll, hit or miss, is recorded with AddAngerChangeRatio
                                    // so the record holds one entry per target whenever the skill
                                    // has anger ratios.
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        // Reassigns the shared anger variable to the target's
                                        // anger; code further on that wants the attacker's own
                                        // anger fetches it again.
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }

                                // Only a blocker still above 0 HP can counter, so a block that
                                // kills gives no counter.
                                if ((float)targetProperty.Content > 0)
                                {
                                    bLKTargetSpriteList.Add(targetSpriteList[j]);
                                }
                                // Blocked targets still took damage, so they may still trigger
                                // under-attack or death talents.
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Blk);
                            }
                            else if (openValue < criticalStrikeRatioValue)
                            {
                                // Crit path: the same damage as a normal hit, multiplied by 1 +
                                // BaseCritValue / 100; with a BaseCritValue of 50 the damage is
                                // 1.5 times.
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                //原本伤害*（1+暴击比）
                                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i])
                                    * (1 + GameConfigData.Instance.BaseCritValue / 100.0f);
                                // HP may drop below 0 here; the Undead flag and death handling are
                                // applied by DoPropertyChanged.
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Crit);
                            }
                            else
                            {
                                // Normal hit: unmodified GetDamage with the rolled damage range.
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                // No multiplier here, unlike the block and crit branches.
                                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i]);
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }
                                // Normal hits can trigger talents but never a block counter.
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                            }
                        }

                        // Reactions and roll strings are recorded after the whole target loop, one
                        // list per segment, in target order.
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                        battleDataManager.AddUnderAttackReactionRadioInfos(targetRadios);

                        //普通攻击未全部被闪避时，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0 && targetSpriteList.Count != nullNum)
                        {
                            // Re-fetched because the anger variable may point at a target's anger
                            // after the loop. A normal attack's first segment gives +2 unless
                            // every target dodged: 3 targets with 2 dodges still give +2, 3 dodges
                            // give none.
                            anger = GetProperty(EnumSpriteProperties.AngerValue);
                            anger.Content = (int)(anger.Content) + 2;
                        }

                        //被击后技能执行
                        for (int j = 0; j < bLKTargetSpriteList.Count; j++)
                        {
                            // Each surviving blocker counters this attacker in list order;
                            // UseBlkSkill gets this attacker both as the sprite to add to its
                            // targets and as the actor whose death ends the chain.
                            SpriteBattleData spriteData = bLKTargetSpriteList[j];
                            targetProperty = spriteData.GetProperty(EnumSpriteProperties.HP);
                            // This can recurse: a counter that is itself blocked can trigger a
                            // further counter within UseBlkSkill.
                            spriteData.UseBlkSkill(this, this);
                            // hp is this attacker's HP, fetched at the top of the segment, so the
                            // remaining counters are skipped once the attacker has died.
                            if ((float)hp.Content <= 0.0f)
                            {
                                break;
                            }
                        }

                        //被攻击后使用技能--天赋
                        for (int j = 0; j < beAttackedTargetSpriteList.Count; j++)
                        {
                            // Checked after all counters have resolved, so a target killed by a
                            // counter's follow-up can now qualify for its death talent instead of
                            // its under-attack talent.
                            if (beAttackedTargetSpriteList[j].CanUseTalentSkill(enumSkillType))
                            {
                                beAttackedTargetSpriteList[j].UseTalentSkill(enumSkillType, this);
                            }
                        }
                        // Ends the physical and magic case; UseMethod still runs for this segment.
                        break;
                    // Reply skips the hit roll entirely: there is no dodge, block or crit, and
                    // every target gets a Normal reaction.
                    case EnumDamageType.Reply:
                        // 处理反射伤害（数值为负为治疗）
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            // HP of each target is read fresh because an earlier target in the
                            // list can be the same sprite's neighbour changed by this loop.
                            targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);

                            float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                            battleDataManager.AddDamageRange(damageRange);

                            // The damage range is rolled and recorded per target, as in the hit
                            // path.
                            float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i]);
                            // GetDamage's result is added to HP, so a positive result raises HP; a
                            // negative one lowers it.
                            targetProperty.Content = (float)targetProperty.Content + damage;
                            // Booked as negative damage taken, and no damage-dealt total is saved
                            // for the attacker.
                            DamageData.SaveBeDamageData(targetSpriteList[j], -damage);
                            enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        }
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);

                        //普通攻击首段，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0)
                        {
                            anger.Content = (int)(anger.Content) + 2;
                        }
                        break;
                    // 处理怒气
                    case EnumDamageType.Anger:
                        // Pure anger segment: no HP change, one roll per target.
                        // angerChangeRatios[i] is read with no Count check here, so such a skill
                        // must define an entry for this segment.
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            int randomAnger = UnityEngine.Random.Range(1, 100);
                            // A ratio of 100 always applies angerChangeValues[i] to the target; a
                            // negative value lowers its anger.
                            float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                            if (randomAnger <= randomAngerChangeRatio)
                            {
                                anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);

                                battleDataManager.AddAngerChangeRatio(true);
                            }
                            else
                            {
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                                battleDataManager.AddAngerChangeRatio(false);
                            }
                        }
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);

                        //普通攻击首段，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0)
                        {
                            // Fetched again so the +2 goes to the attacker's own anger and not to
                            // the last target's.
                            anger = GetProperty(EnumSpriteProperties.AngerValue);
                            anger.Content = (int)(anger.Content) + 2;
                        }
                        break;
                }

                // 对数值进行结算
                UseMethod(skillPrototype.methodIDs[i], targetSpriteList);
            }
        }

        // Reached only when every segment ran to the end; the early returns above skip the effect
        // tick.
        DoEffects();
    }

    /// <summary>
    /// 是否可以使用天赋技能
    /// </summary>
    /// <param name="skillType"></param>
    /// <returns></returns>
    private bool CanUseTalentSkill(EnumSkillType skillType)
    {
        // Mirrors UseTalentSkill's decision without spending a use, so callers can test before
        // calling it.
        PropertyItem targetUnderAttackTalentSkillUseCount = this.GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
        PropertyItem targetDeadTalentSkillUseCount = this.GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
        if ((int)targetUnderAttackTalentSkillUseCount.Content == 0
            && (int)targetDeadTalentSkillUseCount.Content == 0)
        {
            return false;
        }
        // Uses the int overload; it reads the same HP entry as the enum overload.
        PropertyItem targetHP = this.GetProperty((int)EnumSpriteProperties.HP);
        // A dead sprite with a death talent and uses left qualifies whatever the hit kind; the
        // death talent takes precedence over the under-attack talent.
        if ((float)targetHP.Content <= 0 && this.skillList[4] != null && (int)targetDeadTalentSkillUseCount.Content != 0)
        {
            return true;
        }
        // A living sprite qualifies only with an under-attack talent, a hit of kind SkillAttack,
        // NormalAttack or Body, and uses left.
        if ((float)targetHP.Content > 0 && this.skillList[3] != null)
        {
            if (skillType == EnumSkillType.SkillAttack || skillType == EnumSkillType.NormalAttack || skillType == EnumSkillType.Body)
            {
                if ((int)targetUnderAttackTalentSkillUseCount.Content != 0)
                {
                    return true;
                }
            }
        }
        // Covers a dead sprite without a death talent or uses and a living sprite without an
        // under-attack talent.
        return false;
    }

    /// <summary>
    /// 使用技能--天赋发动时
    /// </summary>
    /// <param name="skillType"></param>
    /// <param name="attacker"></param>
    public void UseTalentSkill(EnumSkillType skillType, SpriteBattleData attacker)
    {
        // Same decision as CanUseTalentSkill, but a use is spent before the talent runs, so a
        // nested call reached during the talent sees the reduced count. Example: count 1 becomes
        // 0, and a later hit in the same battle triggers nothing.
        PropertyItem targetUnderAttackTalentSkillUseCount = this.GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
        PropertyItem targetDeadTalentSkillUseCount = this.GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
        if ((int)targetUnderAttackTalentSkillUseCount.Content == 0
            && (int)targetDeadTalentSkillUseCount.Content == 0)
        {
            return;
        }
        PropertyItem targetHP = this.GetProperty(EnumSpriteProperties.HP);
        if ((float)targetHP.Content <= 0 && this.skillList[4] != null && (int)targetDeadTalentSkillUseCount.Content != 0)
        {
            // The death use is spent before UseDeadTalentSkill runs.
            targetDeadTalentSkillUseCount.Content = (int)targetDeadTalentSkillUseCount.Content - 1;
            UseDeadTalentSkill();
            return;
        }
        if ((float)targetHP.Content > 0 && this.skillList[3] != null)
        {
            if (skillType == EnumSkillType.SkillAttack || skillType == EnumSkillType.NormalAttack || skillType == EnumSkillType.Body)
            {
                if ((int)targetUnderAttackTalentSkillUseCount.Content != 0)
                {
                    // The under-attack use is spent before the skill runs, even if
                    // UseUnderAttackTalentSkill then returns early.
                    targetUnderAttackTalentSkillUseCount.Content = (int)targetUnderAttackTalentSkillUseCount.Content - 1;
                    UseUnderAttackTalentSkill(attacker);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 受击时技能
    /// </summary>
    /// <param name="attacker"></param>
    private void UseUnderAttackTalentSkill(SpriteBattleData attacker)
    {
        // Only segment 0 of slot 3 is used; extra segments in the prototype are ignored.
        SkillPrototype skillPrototype = null;
        skillPrototype = skillList[3];
        PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
        // Guards this method against direct calls on a dead sprite or after pre-calculation has
        // finished.
        if (isPreCalculateOver || (float)hp.Content <= 0.0f)
        {
            return;
        }

        // 根据攻击模式取得攻击目标
        AttackRange attackRangeType = Activator.CreateInstance(skillModule.attackRangeTypeList[skillPrototype.attackRangeTypes[0]]) as AttackRange;
        //受击方位置和阵营
        List<SpriteBattleData> targetSpriteList = attackRangeType.GetTarget(this, spritePropertyDataList[0], spritePropertyDataList[1], 0);
        //如果是小怪自爆
        if (targetSpriteList == null && attackRangeType is SingleAttacker)
        {
            // Without this fallback the null list would reach the recording calls and loops below.
            targetSpriteList = new List<SpriteBattleData>();
            targetSpriteList.Add(attacker);
        }
        // Talent targets go to their own position and camp records, separate from the
        // under-attacker records written by UseSkill.
        battleDataManager.AddTalentPositionIndexListInfos(targetSpriteList);
        battleDataManager.AddTalentCampListInfos(targetSpriteList);

        List<EnumUnderAttackReaction> enumUnderAttackReactions = new List<EnumUnderAttackReaction>();

        // Only Anger and UnderAttackTalentBuff record reactions; any other damage type records
        // none but still runs UseMethod.
        switch (skillPrototype.damageTypes[0])
        {
            // 处理怒气
            case EnumDamageType.Anger:
                for (int j = 0; j < targetSpriteList.Count; j++)
                {
                    int randomAnger = UnityEngine.Random.Range(1, 100);
                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[0];
                    if (randomAnger <= randomAngerChangeRatio)
                    {
                        PropertyItem anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[0];
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        battleDataManager.AddAngerChangeRatio(true);
                    }
                    else
                    {
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        battleDataManager.AddAngerChangeRatio(false);
                    }
                }
                battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                break;
            // The buff itself comes from UseMethod below; this case only records one Normal
            // reaction per target.
            case EnumDamageType.UnderAttackTalentBuff:
                for (int j = 0; j < targetSpriteList.Count; j++)
                {
                    enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                }
                battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                break;
        }

        // 对数值进行结算
        UseMethod(skillPrototype.methodIDs[0], targetSpriteList);
    }

    /// <summary>
    /// 死亡时技能
    /// </summary>
    private void UseDeadTalentSkill()
    {
        // Slot 4, segment 0. HP is not checked because this runs for a sprite already at 0 HP or
        // below.
        SkillPrototype skillPrototype = null;
        skillPrototype = skillList[4];
        PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
        // Stops after pre-calculation has finished; the death use was already spent by
        // UseTalentSkill.
        if (isPreCalculateOver)
        {
            return;
        }

        // 根据攻击模式取得攻击目标
        AttackRange attackRangeType = Activator.CreateInstance(skillModule.attackRangeTypeList[skillPrototype.attackRangeTypes[0]]) as AttackRange;
        // Unlike UseSkill this checks every range type, using the overload that takes both grid
        // rows; with no living target a placeholder is recorded in the talent lists and neither
        // damage nor UseMethod runs.
        if (attackRangeType.IsAllTargetDead(this,spritePropertyDataList[0],spritePropertyDataList[1]))           
        {
            List<SpriteBattleData> noTargets = new List<SpriteBattleData>();
            SpriteBattleData NoTargets = new SpriteBattleData();
            NoTargets.positionIndex = -1;
            NoTargets.camp = EnumCampType.EnumNull;
            noTargets.Add(NoTargets);

            battleDataManager.AddTalentPositionIndexListInfos(noTargets);
            battleDataManager.AddTalentCampListInfos(noTargets);
            return;
        }
        // The dying sprite's own stats drive the targeting and the damage, even though its HP is
        // at 0 or below.
        List<SpriteBattleData> targetSpriteList = attackRangeType.GetTarget(this, spritePropertyDataList[0], spritePropertyDataList[1], 0);
        // As in UseSkill, the null is only logged and the list is still used.
        if (targetSpriteList[0] == null)
        {
            GameDebug.LogError("targetSpriteList[0] == null" + attackRangeType.GetType().ToString());
        }
        // Recorded in the talent lists, not as under-attacker infos.
        battleDataManager.AddTalentPositionIndexListInfos(targetSpriteList);
        battleDataManager.AddTalentCampListInfos(targetSpriteList);

        PropertyItem targetProperty;
        List<EnumUnderAttackReaction> enumUnderAttackReactions = new List<EnumUnderAttackReaction>();
        List<string> targetRadios = new List<string>();
        // 行为不同对目标进行不同结算
        switch (skillPrototype.damageTypes[0])
        {
            // 处理物理伤害或魔法伤害
            case EnumDamageType.PhysicalDamage:
            // Same hit roll and banding as UseSkill, but there is no block counter, no talent
            // trigger on the targets and no +2 anger for the dying sprite.
            case EnumDamageType.MagicDamage:
                //动作技能中计算未闪避个数
                int nullNum = 0;
                //else、if判断，闪避、格挡、未闪避格挡随机数
                for (int j = 0; j < targetSpriteList.Count; j++)
                {
                    //目标当前HP
                    targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);
                    //目标回避率
                    PropertyItem targetHumanDodgeRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.DodgeRatioBonus);
                    //攻击方命中率
                    PropertyItem attackHitRatio = GetProperty(EnumSpriteProperties.HitRatio);
                    //目标格挡率
                    PropertyItem targetBlockRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.BLKRatioBonus);
                    //目标暴击率
                    PropertyItem criticalStrikeRatio = GetProperty(EnumSpriteProperties.CritRatioBonus);
                    //目标的反暴击率
                    PropertyItem reAntiCriticalStrikeRatio = targetSpriteList[j].GetProperty(EnumSpriteProperties.AntiCritRatio);
                    //计算回避率
                    int avoidRatio = Mathf.CeilToInt((float)targetHumanDodgeRatioBonus.Content * 100 - (float)attackHitRatio.Content * 100);
                    //计算格挡率
                    int blockingRatio = Mathf.CeilToInt((float)targetBlockRatioBonus.Content * 100);
                    //计算暴击率
                    int criticalStrikeRatio1 = Mathf.CeilToInt((float)criticalStrikeRatio.Content * 100 - (float)reAntiCriticalStrikeRatio.Content * 100);
                    //开放的随机值
                    int openValue = UnityEngine.Random.Range(1, 100);

                    // Same chained thresholds as in UseSkill: dodge bound, then block bound, then
                    // crit bound.
                    int avoidRatioValue = GameConfigData.Instance.GetDodgeRatio(avoidRatio, 0);
                    int blockingRatioValue = GameConfigData.Instance.GetBLKRatio(blockingRatio, avoidRatioValue);
                    int criticalStrikeRatioValue = GameConfigData.Instance.GetCritRatio(criticalStrikeRatio1, blockingRatioValue);
                    targetRadios.Add(openValue.ToString() + " " + avoidRatioValue.ToString() + " " + blockingRatioValue.ToString() + " " + criticalStrikeRatioValue.ToString());
                    //计算目标的回避率（0，10~45）
                    if (openValue < avoidRatioValue)
                    {
                        // nullNum is counted here, but no anger gain follows in this method.
                        nullNum++;
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Dodge);
                    }
                    else if (openValue < blockingRatioValue)
                    {
                        // Block damage is GetDamage times 1 - BaseBLKValue / 100; a BaseBLKValue
                        // of 40 leaves 60% of the damage.
                        float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                        battleDataManager.AddDamageRange(damageRange);
                        //原本伤害*（1-格挡比）
                        float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0])
                            * (1 - GameConfigData.Instance.BaseBLKValue / 100.0f);
                        //目标伤害
                        targetProperty.Content = (float)targetProperty.Content - damage;
                        DamageData.SaveDamageData(this, damage);
                        DamageData.SaveBeDamageData(targetSpriteList[j], damage);
                        //如果有影响anger值
                        if (skillPrototype.angerChangeRatios.Count > 0)
                        {
                            int randomAnger = UnityEngine.Random.Range(1, 100);
                            float randomAngerChangeRatio = skillPrototype.angerChangeRatios[0];
                            if (randomAnger <= randomAngerChangeRatio)
                            {
                                PropertyItem anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[0];
                                battleDataManager.AddAngerChangeRatio(true);
                            }
                            else
                            {
                                battleDataManager.AddAngerChangeRatio(false);
                            }
                        }
                        // A blocked target is recorded but never counters here, even when it
                        // survives.
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Blk);
                    }
                    else if (openValue < criticalStrikeRatioValue)
                    {
                        float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                        battleDataManager.AddDamageRange(damageRange);
                        //原本伤害*（1+暴击比）
                        float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0])
                            * (1 + GameConfigData.Instance.BaseCritValue / 100.0f);
                        targetProperty.Content = (float)targetProperty.Content - damage;
                        DamageData.SaveDamageData(this, damage);
                        DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                        if (skillPrototype.angerChangeRatios.Count > 0)
                        {
                            int randomAnger = UnityEngine.Random.Range(1, 100);
                            float randomAngerChangeRatio = skillPrototype.angerChangeRatios[0];
                            if (randomAnger <= randomAngerChangeRatio)
                            {
                                PropertyItem anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[0];
                                battleDataManager.AddAngerChangeRatio(true);
                            }
                            else
                            {
                                battleDataManager.AddAngerChangeRatio(false);
                            }
                        }
                        // Crit damage uses the same BaseCritValue multiplier as in UseSkill.
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Crit);
                    }
                    else
                    {
                        float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                        battleDataManager.AddDamageRange(damageRange);
                        float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0]);
                        targetProperty.Content = (float)targetProperty.Content - damage;
                        DamageData.SaveDamageData(this, damage);
                        DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                        if (skillPrototype.angerChangeRatios.Count > 0)
                        {
                            int randomAnger = UnityEngine.Random.Range(1, 100);
                            float randomAngerChangeRatio = skillPrototype.angerChangeRatios[0];
                            if (randomAnger <= randomAngerChangeRatio)
                            {
                                PropertyItem anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[0];
                                battleDataManager.AddAngerChangeRatio(true);
                            }
                            else
                            {
                                battleDataManager.AddAngerChangeRatio(false);
                            }
                        }
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                    }
                }

                // One reaction list and one roll list for the death skill's single segment.
                battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                battleDataManager.AddUnderAttackReactionRadioInfos(targetRadios);
                break;
            // 处理反射伤害（数值为负为治疗）
            case EnumDamageType.Reply:
                // Reply from a death skill uses the same sign rule: the result is added to HP and
                // its negation booked as damage taken.
                for (int j = 0; j < targetSpriteList.Count; j++)
                {
                    targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);

                    float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                    battleDataManager.AddDamageRange(damageRange);

                    float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0]);
                    // A positive result raises the target's HP; the cap at HPMax is handled in
                    // DoPropertyChanged.
                    targetProperty.Content = (float)targetProperty.Content + damage;
                    DamageData.SaveBeDamageData(targetSpriteList[j], -damage);
                    enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                }
                battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                break;
            // 处理怒气
            case EnumDamageType.Anger:
                // Anger from a death skill reads angerChangeRatios[0] with no Count check, so the
                // skill must define it.
                for (int j = 0; j < targetSpriteList.Count; j++)
                {
                    int randomAnger = UnityEngine.Random.Range(1, 100);
                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[0];
                    if (randomAnger <= randomAngerChangeRatio)
                    {
                        PropertyItem anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[0];
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        battleDataManager.AddAngerChangeRatio(true);
                    }
                    else
                    {
                        enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        battleDataManager.AddAngerChangeRatio(false);
                    }
                }
                battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                break;
        }

        // 对数值进行结算
        UseMethod(skillPrototype.methodIDs[0], targetSpriteList);
    }
    /// <summary>
    /// 添加物种技能
    /// </summary>
    public void AddBodySkill()
    {
        // Only majors get a body skill. A fresh BodySkill is built for the camp, its IDs fill slot
        // 5 and up, and the IDs are recorded per camp in the manager.
        if (this.isMajor)
        {
            // The owner back-reference is set right after construction so the BodySkill's own
            // methods can reach this sprite.
            this.bodySkill = new BodySkill(this.camp);
            //设置skill的属性
            this.bodySkill.owner = this;
            // Each ID i goes to slot 5 + i; with the seven-slot layout of a major only two IDs
            // fit, and a third would throw ArgumentOutOfRangeException.
            List<int> sidList = this.bodySkill.DetermineBodySkillIDList();
            if (sidList != null)
            {
                this.battleDataManager.AddBodySkillIDList(this.camp, sidList);
                // A one-ID result leaves slot 6 null, which makes UseBodySkill always pick slot 5.
                for (int i = 0; i < sidList.Count; i++)
                {
                    //技能
                    skillList[5 + i] = PrototypeManager.Instance.GetPrototype<SkillPrototype>(sidList[i]);
                }
            }
            else
            {
                // A null ID list falls back to the single ID 100338 in slot 5, and that one-entry
                // list is what gets recorded for the camp.
                sidList = new List<int>();
                sidList.Add(100338);
                this.battleDataManager.AddBodySkillIDList(this.camp, sidList);
                // Slot 6 is left as it was, so when it is null UseBodySkill uses only this skill.
                skillList[5] = PrototypeManager.Instance.GetPrototype<SkillPrototype>(100338);
            }
            // Called after the slots are filled and recorded.
            this.bodySkill.BodySkillFightValue();
        }
    }
    /// <summary>
    /// 设置物种技能
    /// </summary>
    /// <param name="skill">物种技能数据</param>
    public void SetBodySkill(BodySkill skill)
    {
        // Same slot filling as AddBodySkill, but it takes an existing BodySkill object and
        // re-points its owner to this sprite.
        if (this.isMajor)
        {
            // The passed object is stored as is, so whatever else holds it sees the changes made
            // here.
            this.bodySkill = skill;
            //设置skill的属性
            bodySkill.owner = this;

            // The same two-slot limit applies: IDs beyond the second would overrun the list.
            List<int> sidList = this.bodySkill.DetermineBodySkillIDList();
            if (sidList != null)
            {
                this.battleDataManager.AddBodySkillIDList(this.camp, sidList);
                for (int i = 0; i < sidList.Count; i++)
                {
                    //技能
                    skillList[5 + i] = PrototypeManager.Instance.GetPrototype<SkillPrototype>(sidList[i]);
                }
            }
            else
            {
                sidList = new List<int>();
                sidList.Add(100338);
                this.battleDataManager.AddBodySkillIDList(this.camp, sidList);
                skillList[5] = PrototypeManager.Instance.GetPrototype<SkillPrototype>(100338);
            }
            // Runs after the slots are assigned, as in AddBodySkill.
            this.bodySkill.BodySkillFightValue();
            // The state flag is reset, so UseSkill will not use the body skill until
            // CheckBodySkillState, run from DoPropertyChanged on an HP change, sets it again.
            this.bodySkill.hadInBodySkillState = false;
        }
    }
    /// <summary>
    /// 使用BodySkill
    /// </summary>
    public void UseBodySkill()
    {
        // The anger variable is the caster's own AngerValue at the start; the hit loops below may
        // point it at targets.
        PropertyItem anger = GetProperty(EnumSpriteProperties.AngerValue);
        SkillPrototype skillPrototype = null;
        // An empty slot 6 means only one body skill, recorded as index 0.
        if (skillList[6] == null)
        {
            skillPrototype = skillList[5];
            battleDataManager.AddUseBodySkillID(0);
        }
        else
        {
            //两种BodySkill随机发动
            int randomSkill = UnityEngine.Random.Range(0, 2);
            // Random.Range(0, 2) with ints gives 0 or 1 with equal chance; the chosen index is
            // recorded so the choice can be replayed.
            skillPrototype = skillList[5 + randomSkill];
            battleDataManager.AddUseBodySkillID(randomSkill);
        }
        // One use is spent per call, before any segment runs; UseSkill only calls this while
        // totalUseCount is above 0.
        this.bodySkill.totalUseCount--;
        //BodySkill中的代码
        for (int i = 0; i < skillPrototype.attackRangeTypes.Count; i++)
        {
            // Same segment loop as UseSkill, but damage comes from GetBodySkillDamage with this
            // sprite's body skill and targets see hits of kind Body.
            PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
            // An early return here also skips any remaining segments; no effect tick runs in this
            // method.
            if (isPreCalculateOver || (float)hp.Content <= 0.0f)
            {
                return;
            }

            // 根据攻击模式取得攻击目标
            AttackRange attackRangeType = Activator.CreateInstance(skillModule.attackRangeTypeList[skillPrototype.attackRangeTypes[i]]) as AttackRange;
            List<SpriteBattleData> targetSpriteList;
            // The same placeholder record as in UseSkill when a LastTargets range has no living
            // target.
            if (attackRangeType is LastTargets && attackRangeType.IsAllTargetDead(this))           //如果最近攻击目标全死亡
            {
                //生成无目标的情况
                List<SpriteBattleData> noTargets = new List<SpriteBattleData>();
                SpriteBattleData NoTargets = new SpriteBattleData();
                NoTargets.positionIndex = -1;
                NoTargets.camp = EnumCampType.EnumNull;
                noTargets.Add(NoTargets);

                battleDataManager.AddUnderAttackerInfos(noTargets);
            }
            else
            {
                // No null-first-target log here, unlike UseSkill.
                targetSpriteList = attackRangeType.GetTarget(this, spritePropertyDataList[0], spritePropertyDataList[1], 0);
                // Recorded as under-attacker infos, the same list used by ordinary attacks.
                battleDataManager.AddUnderAttackerInfos(targetSpriteList);

                PropertyItem targetProperty;
                List<EnumUnderAttackReaction> enumUnderAttackReactions = new List<EnumUnderAttackReaction>();

                List<string> targetRadios = new List<string>();
                // 行为不同对目标进行不同结算
                switch (skillPrototype.damageTypes[i])
                {
                    // 处理物理伤害或魔法伤害
                    case EnumDamageType.PhysicalDamage:
                    case EnumDamageType.MagicDamage:
                        // The block list is filled as in UseSkill, but no counter loop follows in
                        // this method.
                        List<SpriteBattleData> bLKTargetSpriteList = new List<SpriteBattleData>();
                        List<SpriteBattleData> beAttackedTargetSpriteList = new List<SpriteBattleData>();
                        //动作技能中计算未闪避个数
                        int nullNum = 0;
                        //else、if判断，闪避、格挡、未闪避格挡随机数
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            //目标当前HP
                            targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);
                            //目标回避率
                            PropertyItem targetHumanDodgeRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.DodgeRatioBonus);
                            //攻击方命中率
                            PropertyItem attackHitRatio = GetProperty(EnumSpriteProperties.HitRatio);
                            //目标格挡率
                            PropertyItem targetBlockRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.BLKRatioBonus);
                            //目标暴击率
                            PropertyItem criticalStrikeRatio = GetProperty(EnumSpriteProperties.CritRatioBonus);
                            //目标的反暴击率
                            PropertyItem reAntiCriticalStrikeRatio = targetSpriteList[j].GetProperty(EnumSpriteProperties.AntiCritRatio);
                            //计算回避率
                            int avoidRatio = Mathf.CeilToInt((float)targetHumanDodgeRatioBonus.Content * 100 - (float)attackHitRatio.Content * 100);
                            //计算格挡率
                            int blockingRatio = Mathf.CeilToInt((float)targetBlockRatioBonus.Content * 100);
                            //计算暴击率
                            int criticalStrikeRatio1 = Mathf.CeilToInt((float)criticalStrikeRatio.Content * 100 - (float)reAntiCriticalStrikeRatio.Content * 100);
                            //开放的随机值
                            int openValue = UnityEngine.Random.Range(1, 100);

                            // Same chained dodge, block and crit bounds as UseSkill.
                            int avoidRatioValue = GameConfigData.Instance.GetDodgeRatio(avoidRatio, 0);
                            int blockingRatioValue = GameConfigData.Instance.GetBLKRatio(blockingRatio, avoidRatioValue);
                            int criticalStrikeRatioValue = GameConfigData.Instance.GetCritRatio(criticalStrikeRatio1, blockingRatioValue);
                            targetRadios.Add(openValue.ToString() + " " + avoidRatioValue.ToString() + " " + blockingRatioValue.ToString() + " " + criticalStrikeRatioValue.ToString());
                            //计算目标的回避率（0，10~45）
                            if (openValue < avoidRatioValue)
                            {
                                nullNum++;
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Dodge);
                            }
                            else if (openValue < blockingRatioValue)
                            {
                                // Block damage is the body-skill damage times 1 - BaseBLKValue /
                                // 100.
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                //原本伤害*（1-格挡比）
                                float damage = DamageData.GetBodySkillDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i], this.bodySkill)
                                    * (1 - GameConfigData.Instance.BaseBLKValue / 100.0f);
                                //目标伤害
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);
                                //如果有影响anger值
                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }

                                if ((float)targetProperty.Content > 0)
                                {
                                    // A surviving blocker is listed as in UseSkill.
                                    bLKTargetSpriteList.Add(targetSpriteList[j]);
                                }
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Blk);
                            }
                            else if (openValue < criticalStrikeRatioValue)
                            {
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                //原本伤害*（1+暴击比）
                                float damage = DamageData.GetBodySkillDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i], this.bodySkill)
                                    * (1 + GameConfigData.Instance.BaseCritValue / 100.0f);
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Crit);
                            }
                            else
                            {
                                float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                                battleDataManager.AddDamageRange(damageRange);
                                // The normal-hit path uses body-skill damage with no multiplier.
                                float damage = DamageData.GetBodySkillDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i], this.bodySkill);
                                targetProperty.Content = (float)targetProperty.Content - damage;
                                DamageData.SaveDamageData(this, damage);
                                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                                if (skillPrototype.angerChangeRatios.Count > 0)
                                {
                                    int randomAnger = UnityEngine.Random.Range(1, 100);
                                    float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                                    if (randomAnger <= randomAngerChangeRatio)
                                    {
                                        anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                        anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                        battleDataManager.AddAngerChangeRatio(true);
                                    }
                                    else
                                    {
                                        battleDataManager.AddAngerChangeRatio(false);
                                    }
                                }
                                beAttackedTargetSpriteList.Add(targetSpriteList[j]);
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                            }
                        }

                        // Recorded after the whole target loop, as in UseSkill.
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
                        battleDataManager.AddUnderAttackReactionRadioInfos(targetRadios);

                        //普通攻击未全部被闪避时，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0 && targetSpriteList.Count != nullNum)
                        {
                            anger.Content = (int)(anger.Content) + 2;
                        }

                        //被攻击后使用技能--天赋
                        for (int j = 0; j < beAttackedTargetSpriteList.Count; j++)
                        {
                            // Talents see a hit of kind Body, which CanUseTalentSkill accepts for
                            // the under-attack talent.
                            if (beAttackedTargetSpriteList[j].CanUseTalentSkill(EnumSkillType.Body))
                            {
                                beAttackedTargetSpriteList[j].UseTalentSkill(EnumSkillType.Body, this);
                            }
                        }
                        break;
                    // Same reply sign rule as UseSkill, with body-skill damage.
                    case EnumDamageType.Reply:
                        // 处理反射伤害（数值为负为治疗）
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);

                            float damageRange = skillPrototype.damageRanges[i].GetRangeValue();
                            battleDataManager.AddDamageRange(damageRange);

                            float damage = DamageData.GetBodySkillDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[i], this.bodySkill);
                            // A positive body-skill reply result raises the target's HP.
                            targetProperty.Content = (float)targetProperty.Content + damage;
                            DamageData.SaveBeDamageData(targetSpriteList[j], -damage);
                            enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                        }
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);

                        //普通攻击首段，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0)
                        {
                            anger.Content = (int)(anger.Content) + 2;
                        }
                        break;
                    // 处理怒气
                    case EnumDamageType.Anger:
                        // Same per-target anger roll as UseSkill; angerChangeRatios[i] must exist
                        // for this segment.
                        for (int j = 0; j < targetSpriteList.Count; j++)
                        {
                            int randomAnger = UnityEngine.Random.Range(1, 100);
                            float randomAngerChangeRatio = skillPrototype.angerChangeRatios[i];
                            if (randomAnger <= randomAngerChangeRatio)
                            {
                                anger = targetSpriteList[j].GetProperty(EnumSpriteProperties.AngerValue);
                                anger.Content = (int)(anger.Content) + skillPrototype.angerChangeValues[i];
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);

                                battleDataManager.AddAngerChangeRatio(true);
                            }
                            else
                            {
                                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
                                battleDataManager.AddAngerChangeRatio(false);
                            }
                        }
                        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);

                        //普通攻击首段，怒气加2点
                        if (skillPrototype.Equals(skillList[0]) && i == 0)
                        {
                            anger.Content = (int)(anger.Content) + 2;
                        }
                        break;
                }
                // 对数值进行结算
                UseMethod(skillPrototype.methodIDs[i], targetSpriteList);
            }
        }
    }
    /// <summary>
    /// 使用技能--BLK技能发动时
    /// </summary>
    /// <param name="attackerSprite"></param>
    /// <param name="actionSprite"></param>
    public void UseBlkSkill(SpriteBattleData attackerSprite, SpriteBattleData actionSprite)
    {
        // this is the blocker answering; attackerSprite is the one it counters, and actionSprite
        // is the original actor whose death ends the whole chain.
        PropertyItem attackerHp = attackerSprite.GetProperty(EnumSpriteProperties.HP);
        PropertyItem targetHp = actionSprite.GetProperty(EnumSpriteProperties.HP);
        // No counter once the sprite being countered is dead.
        if ((float)attackerHp.Content <= 0)
        {
            return;
        }
        // No counter once the original actor is dead.
        if ((float)targetHp.Content <= 0)
        {
            return;
        }


        SkillPrototype skillPrototype = null;
        // Slot 2, segment 0; slot 2 must hold a skill here, since a null slot fails on the next
        // statement.
        skillPrototype = skillList[2];

        // 根据攻击模式取得攻击目标
        AttackRange attackRangeType = Activator.CreateInstance(skillModule.attackRangeTypeList[
            skillPrototype.attackRangeTypes[0]]) as AttackRange;
        // Targets come from the block skill's own range, computed from this blocker's seat.
        List<SpriteBattleData> targetSpriteList = attackRangeType.GetTarget(this,
            spritePropertyDataList[0], spritePropertyDataList[1], 0);

        //数组为空，说明是动作技能
        if (targetSpriteList == null)
        {
            // A null list becomes empty so the countered sprite can still be added as the only
            // target.
            targetSpriteList = new List<SpriteBattleData>();
        }

        //加上动作的发起者
        if (!targetSpriteList.Contains(attackerSprite))
        {
            // The countered sprite is always among the targets, added at most once.
            targetSpriteList.Add(attackerSprite);
            // Sorted by seat after the insert so the record follows seat order: targets at seats 2
            // and 5 plus the countered sprite at seat 3 become 2, 3, 5.
            targetSpriteList.Sort((x, y) => x.positionIndex - y.positionIndex);
        }

        // Counter targets go to the block position record, not to the under-attacker record.
        battleDataManager.AddBlkPositionIndexListInfos(targetSpriteList);

        PropertyItem attack = GetProperty(EnumSpriteProperties.Attack);

        // This blocker's own HP, checked after each nested counter so the chain stops if it dies.
        PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
        //被击退的列表
        List<SpriteBattleData> bLKTargetSpriteList = new List<SpriteBattleData>();
        List<EnumUnderAttackReaction> enumUnderAttackReactions = new List<EnumUnderAttackReaction>();
        List<string> targetRadios = new List<string>();
        //else、if判断，闪避、格挡、未闪避格挡随机数
        for (int j = 0; j < targetSpriteList.Count; j++)
        {

            //目标当前HP
            PropertyItem targetProperty = targetSpriteList[j].GetProperty(EnumSpriteProperties.HP);
            //目标回避率
            PropertyItem targetHumanDodgeRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.DodgeRatioBonus);
            //攻击方命中率
            PropertyItem attackHitRatio = GetProperty(EnumSpriteProperties.HitRatio);
            //目标格挡率
            PropertyItem targetBlockRatioBonus = targetSpriteList[j].GetProperty(EnumSpriteProperties.BLKRatioBonus);
            //目标暴击率
            PropertyItem criticalStrikeRatio = GetProperty(EnumSpriteProperties.CritRatioBonus);
            //目标的反暴击率
            PropertyItem reAntiCriticalStrikeRatio = targetSpriteList[j].GetProperty(EnumSpriteProperties.AntiCritRatio);
            //计算回避率
            int avoidRatio = Mathf.CeilToInt((float)targetHumanDodgeRatioBonus.Content * 100 - (float)attackHitRatio.Content * 100);
            //计算格挡率
            int blockingRatio = Mathf.CeilToInt((float)targetBlockRatioBonus.Content * 100);
            //计算暴击率
            int criticalStrikeRatio1 = Mathf.CeilToInt((float)criticalStrikeRatio.Content * 100 - (float)reAntiCriticalStrikeRatio.Content * 100);
            //开放的随机值
            int openValue = UnityEngine.Random.Range(1, 100);

            // The same chained thresholds as UseSkill; counters change no anger and trigger no
            // talents.
            int avoidRatioValue = GameConfigData.Instance.GetDodgeRatio(avoidRatio, 0);
            int blockingRatioValue = GameConfigData.Instance.GetBLKRatio(blockingRatio, avoidRatioValue);
            int criticalStrikeRatioValue = GameConfigData.Instance.GetCritRatio(criticalStrikeRatio1, blockingRatioValue);
            targetRadios.Add(openValue.ToString() + " " + avoidRatioValue.ToString() + " " + blockingRatioValue.ToString() + " " + criticalStrikeRatioValue.ToString());
            //计算目标的回避率（0，10~45）
            if (openValue < avoidRatioValue)
            {
                // A dodged counter is recorded and has no other effect.
                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Dodge);
            }
            else if (openValue < blockingRatioValue)
            {
                // Block damage uses the same BaseBLKValue reduction as the other paths.
                float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                battleDataManager.AddDamageRange(damageRange);
                //原本伤害*（1-格挡比）
                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0])
                    * (1 - GameConfigData.Instance.BaseBLKValue / 100.0f);
                //目标伤害
                targetProperty.Content = (float)targetProperty.Content - damage;
                DamageData.SaveDamageData(this, damage);
                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                // A target that blocks the counter and survives will counter back in turn.
                if ((float)targetProperty.Content > 0)
                {
                    bLKTargetSpriteList.Add(targetSpriteList[j]);
                }
                // Recorded as Blk whether or not the target survived.
                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Blk);
            }
            else if (openValue < criticalStrikeRatioValue)
            {
                float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                battleDataManager.AddDamageRange(damageRange);
                //原本伤害*（1+暴击比）
                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0])
                    * (1 + GameConfigData.Instance.BaseCritValue / 100.0f);
                // Crit damage uses the same BaseCritValue multiplier as the other paths.
                targetProperty.Content = (float)targetProperty.Content - damage;
                DamageData.SaveDamageData(this, damage);
                DamageData.SaveBeDamageData(targetSpriteList[j], damage);
                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Crit);
            }
            else
            {
                float damageRange = skillPrototype.damageRanges[0].GetRangeValue();
                battleDataManager.AddDamageRange(damageRange);
                float damage = DamageData.GetDamage(this, targetSpriteList[j], damageRange, skillPrototype.damageTypes[0]);
                targetProperty.Content = (float)targetProperty.Content - damage;
                DamageData.SaveDamageData(this, damage);
                DamageData.SaveBeDamageData(targetSpriteList[j], damage);

                enumUnderAttackReactions.Add(EnumUnderAttackReaction.Normal);
            }
        }

        // The reactions and roll strings for this counter are recorded before any nested counter
        // adds its own.
        battleDataManager.AddUnderAttackReactionInfos(enumUnderAttackReactions);
        battleDataManager.AddUnderAttackReactionRadioInfos(targetRadios);
        //被击后技能执行
        for (int j = 0; j < bLKTargetSpriteList.Count; j++)
        {
            SpriteBattleData spriteData = bLKTargetSpriteList[j];
            PropertyItem targetProperty = spriteData.GetProperty(EnumSpriteProperties.HP);

            // Nested counter: the surviving blocker answers this sprite, keeping the same original
            // actor, so each extra level needs a new successful block roll.
            spriteData.UseBlkSkill(this, actionSprite);
            // targetHp is the original actor's HP, so the chain ends once that actor falls.
            if ((float)targetHp.Content <= 0.0f)
            {
                break;
            }
            // Stops when this blocker has died in a nested counter.
            if ((float)hp.Content <= 0.0f)
            {
                break;
            }
            // Stops when the sprite this blocker answered has died.
            if ((float)attackerHp.Content <= 0.0f)
            {
                break;
            }
        }
        //0-普通攻击；1-怒气攻击；2-BLK技能（同志技能）；3-受击时技能；4-死亡时技能
        UseMethod(skillPrototype.methodIDs[0], targetSpriteList);
    }

    #region 属性访问器

    /// <summary>
    /// 添加属性
    /// </summary>
    /// <param name="propertyItem"></param>
    public void AddProperty(PropertyItem propertyItem)
    {
        // Created lazily, so AddProperty works before Load and again after ClearProperty has set
        // the dictionary to null.
        if (properties == null)
        {
            properties = new Dictionary<int, PropertyItem>();
        }

        // A repeated id replaces the old entry, so the last write wins and no duplicate-key
        // exception is raised.
        if (properties.ContainsKey(propertyItem.ID))
        {
            RemoveProperty(propertyItem.ID);
        }

        // The dictionary key is the item's own ID, so the int overload and the item overload stay
        // in step.
        properties.Add(propertyItem.ID, propertyItem);
        // Sets the back-reference from the item to this sprite.
        propertyItem.Owner = this;
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PropertyItem GetProperty(int id)
    {
        // Returns null before the first AddProperty and after ClearProperty or Release, so callers
        // that cast Content then fail with a NullReferenceException.
        if (properties == null)
        {
            return null;
        }

        // A loaded sprite with a missing id throws instead of returning null, which is why Load
        // seeds every property the battle code reads.
        if (properties.ContainsKey(id))
        {
            return properties[id];
        }
        else
        {
            // The message carries the missing id, the only clue to which property was never
            // seeded.
            throw new Exception("sprite property non " + id + "key.");
        }
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    /// <param name="property"></param>
    /// <returns></returns>
    public PropertyItem GetProperty(EnumSpriteProperties property)
    {
        // Casts the enum to its int id; both overloads read the same dictionary.
        return GetProperty((int)property);
    }

    /// <summary>
    /// 移除属性
    /// </summary>
    /// <param name="id"></param>
    public void RemoveProperty(int id)
    {
        // 如果已存在该属性，则删除
        if (properties != null && properties.ContainsKey(id))
        {
            // Removing an id that is absent, or removing from a null dictionary, does nothing.
            properties.Remove(id);
        }
    }

    /// <summary>
    /// 清除属性
    /// </summary>
    public void ClearProperty()
    {
        if (properties != null)
        {
            // Clears and then drops the dictionary, so GetProperty returns null until AddProperty
            // recreates it.
            properties.Clear();
            // Setting null here is what makes the lazy creation in AddProperty run again.
            properties = null;
        }
    }

    /// <summary>
    /// 任意属性值修改事件句柄
    /// 可使用此事件处理特殊属性的联动处理。比如当HP和HPMax的deviation不为均等比，那么可使用此事件处理特殊的情况
    /// </summary>
    /// <param name="id">属性ID</param>
    /// <param name="oldValue">改变之前的值</param>
    /// <param name="newValue">改变之后的值</param>
    public void DoPropertyChanged(int id, object oldvalue, object newValue)
    {
        // Post-change handler for HP and AngerValue; every other id only raises the event.
        // Corrections use SetValueWithoutEvent so this handler is not re-entered.
        switch (id)
        {
            // HP: death handling first, then the cap at HPMax, then the body-skill state check for
            // majors.
            case (int)EnumSpriteProperties.HP:
                // 已死亡
                PropertyItem hpMax = this.GetProperty(EnumSpriteProperties.HPMax);
                // Fetched so corrections below can write the stored value directly.
                PropertyItem hp = this.GetProperty(EnumSpriteProperties.HP);
                // newValue is the raw value and is unboxed as float, so HP must be stored as a
                // float. Example: a hit to -50 with Undead 1 stores 1, effects are still cleared,
                // and listeners still receive -50.
                if ((float)newValue <= 00)
                {
                    // 不死状态
                    PropertyItem undead = this.GetProperty(EnumSpriteProperties.Undead);
                    // Undead 1 keeps the sprite at 1 HP; without it HP stays at or below 0 and
                    // IsDead returns true.
                    if ((int)undead.Content == 1)
                    {
                        // Written without an event so this handler does not run again for the
                        // corrected value.
                        hp.SetValueWithoutEvent(1f);
                    }

                    // 清除效果
                    ClearEffects();
                }

                // 血量上限
                if ((float)hp.Content > (float)hpMax.Content)
                {
                    // Heals above the maximum are cut back: HPMax 100 and HP 130 store 100.
                    hp.SetValueWithoutEvent((float)hpMax.Content);
                }
                // Every HP change lets a major's body skill check whether to enter its active
                // state; once active, further changes skip the check.
                if (this.isMajor && this.bodySkill != null && !this.bodySkill.hadInBodySkillState)
                {
                    this.bodySkill.CheckBodySkillState();
                }
                break;
            // AngerValue is unboxed as int, matching how Load and the skill code store it.
            case (int)EnumSpriteProperties.AngerValue:
                // Negative anger is reset to 0: 1 minus 3 stores 0, while listeners still receive
                // -2.
                if ((int)newValue < 0)
                {
                    PropertyItem anger = this.GetProperty(EnumSpriteProperties.AngerValue);
                    // Set without an event, so the handler runs once per change.
                    anger.SetValueWithoutEvent(0);
                }
                break;
        }

        // Listeners are called after the clamps above, with the unclamped newValue.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, id, oldvalue, newValue);
        }
    }

    #endregion

    #region 天赋

    /// <summary>
    /// 执行自身天赋
    /// </summary>
    /// <param name="battleTalent"></param>
    public void DoTalent(BattleTalent battleTalent)
    {
        // The talent object does the work and receives this sprite to read and change.
        battleTalent.DoTalent(this);
    }

    /// <summary>
    /// 执行战斗开始时属性类天赋
    /// </summary>
    /// <param name="battleTalent"></param>
    public void DoTalentInBattle(BattleTalent battleTalent)
    {
        // Lets a talent apply its in-battle stat changes to this sprite.
        battleTalent.DoTalentInBattle(this);
    }

    /// <summary>
    /// Parameterless form: the self data stored by Load chooses and runs its own in-battle talents
    /// on this sprite.
    /// </summary>
    public void DoTalentInBattle()
    {
        // Needs Load to have stored selfData first.
        selfData.DoTalentInBattle(this);
    }
    #endregion
    #region 战斗过程

    /// <summary>
    /// 角色复活
    /// </summary>
    public void Relive()
    {
        // Revival restores full HP and resets anger, both without events, so no PropertyChanged is
        // raised and no body-skill check or death handling runs.
        PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
        PropertyItem hpMax = GetProperty(EnumSpriteProperties.HPMax);
        // HP is set to exactly HPMax, not to a share of it.
        hp.SetValueWithoutEvent((float)hpMax.Content);

        //每次复活怒气取值
        float angerValue = selfData.GetProperties(EnumSpriteProperties.BaseAngerValue);
        // Same starting-anger rule as Load: base 1.2 gives 2, base 4.9 gives 4.
        if (angerValue < 2f)
        {
            hp = GetProperty(EnumSpriteProperties.AngerValue);
            hp.SetValueWithoutEvent(2);
        }
        else
        {
            int agnerValueInt = UnityEngine.Mathf.FloorToInt(angerValue);
            hp = GetProperty(EnumSpriteProperties.AngerValue);
            hp.SetValueWithoutEvent(agnerValueInt);
        }

    }

    /// <summary>
    /// 清除角色数据，释放资源
    /// </summary>
    public void Release()
    {
        // After Release the sprite has no properties and a null skill list, so it must not act
        // again.
        ClearProperty();
        ClearEffects();
        // The list is cleared and then set to null, so any later slot lookup fails with a
        // NullReferenceException.
        skillList.Clear();
        skillList = null;
    }

    /// <summary>
    /// 使用角色方法
    /// </summary>
    /// <param name="methodID">方法ID</param>
    /// <param name="targetSpriteList">技能使用对象</param>
    public void UseMethod(int methodID, List<SpriteBattleData> targetSpriteList)
    {
        // A new BattleDataMethod is made per call, so no state carries over between segments.
        BattleDataMethod battleMethod = new BattleDataMethod();

        // The method definition is looked up by the ID taken from the skill segment.
        MethodPrototype methodPrototype = PrototypeManager.Instance.GetPrototype<MethodPrototype>(methodID);
        // Init receives this sprite as the user and the same target list the segment resolved.
        battleMethod.Init(methodPrototype, this, targetSpriteList);

        // Runs after the damage and anger changes above, so the method sees the updated values.
        battleMethod.UseMethod();
    }

    /// <summary>
    /// 新增效果 执行时间按照回合算
    /// </summary>
    /// <param name="effect">效果</param>
    public void AddEffect(SpriteEffect effect)
    {
        // Null effects are ignored before the list is created.
        if (effect == null)
        {
            return;
        }

        // Created lazily, so effects stays null until the first effect is added.
        if (effects == null)
        {
            effects = new List<SpriteEffect>();
        }

        // An immune effect type is rejected before anything changes, so no existing effect of that
        // type is replaced.
        for (int i = 0; i < immuneEffectTypeList.Count; i++)
        {
            if (immuneEffectTypeList[i] == effect.effectType)
            {
                return;
            }
        }

        // 如果该效果类型已存在，则新的替换旧的
        for (int i = 0; i < effects.Count; i++)
        {
            // At most one effect per type: the first match is detached and removed, then the new
            // one is attached. Example: a type 3 effect arriving when one exists replaces it and
            // moves to the end of the list.
            if (effects[i].effectType == effect.effectType)
            {
                // Removing inside the loop is safe here only because the loop breaks right after.
                RemoveEffect(effects[i]);
                break;
            }
        }

        // Attached before it joins the list, so an effect whose attach fails never enters the
        // list.
        effect.Attach(this);
        effects.Add(effect);
    }

    /// <summary>
    /// 移除效果
    /// </summary>
    /// <param name="effect">效果</param>
    public void RemoveEffect(SpriteEffect effect)
    {
        // A null effect or a missing list does nothing.
        if (effect == null || effects == null)
        {
            return;
        }

        // Detached before removal, so the effect can undo its changes on this sprite.
        effect.Detach();
        effects.Remove(effect);
    }

    /// <summary>
    /// 清除效果
    /// </summary>
    public void ClearEffects()
    {
        // The list is kept and only emptied, unlike ClearProperty, so AddEffect can reuse it.
        if (effects != null)
        {
            // Each effect is detached before the list is cleared, so its changes are undone.
            foreach (SpriteEffect effect in effects)
            {
                effect.Detach();
            }

            // Cleared only after the loop ends, which keeps the foreach valid.
            effects.Clear();
        }
    }

    /// <summary>
    /// 执行效果
    /// </summary>
    public void DoEffects()
    {

        // Runs once per turn from UseSkill; a null list means nothing to tick.
        if (effects != null)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                SpriteEffect effect = effects[i];
                // The effect acts first and its duration is checked afterwards.
                effect.DoEffect();

                // Expired effects are removed right after their last tick, so an effect with one
                // turn left acts once more.
                if (effect.Duration <= 0)
                {
                    RemoveEffect(effect);
                    // Stepping back keeps the index on the effect that slid into this slot: with
                    // [A, B], removing A makes i 0 again on the next pass, so B still ticks.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// 判断角色是否死亡
    /// </summary>
    /// <returns>角色是否死亡</returns>
    public bool IsDead()
    {
        // Dead means HP at 0 or below; an Undead sprite held at 1 HP by DoPropertyChanged counts
        // as alive.
        PropertyItem heroData = this.GetProperty(EnumSpriteProperties.HP);
        if ((float)heroData.Content <= 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
}

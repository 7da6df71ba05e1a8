/*
 * A battle unit that loads its hero model and stat properties from SpriteSelfData and a
 * HeroPrototype, picks and runs skills for each server action, and drives death, release, relive
 * and UI feedback around them. An action enters through a UseSkill overload, which picks a slot in
 * the skills list; UseMultiSkill then resolves the targets for the current hit index from the
 * SingleActionData and hands them to SkillModule. ActionCompleted either ends the action with an
 * ActionComplate notification or advances the hit index and repeats. Block and talent skills
 * follow the same pattern, each with its own target dictionary and completion notification. The
 * isActionBreak flag is shared by these paths: it suppresses completion notifications and stops
 * the next hit step. Property changes come back through OnPropertyChanged, which clamps values and
 * refreshes the bars and the anger effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//玩家角色类
public class FightSprite : BaseSprite, IBattleTalentExecutor
{
    /// <summary>
    /// Source of the model path, spawn pose, position index, camp and stat values read in OnLoad,
    /// Relive and Recovery; OnRelease sets it to null.
    /// </summary>
    public SpriteSelfData selfData;

    public GameObject ChestPoint;
    public GameObject LeftHandPoint;
    public GameObject RightHandPoint;
    public GameObject HeadPoint;
    public GameObject MouthPont;

    /// <summary>
    /// Assigned from outside through SetHPBar, so every use checks it for null first.
    /// </summary>
    private HpBar hpBar;
    private UIFollow reliveEffect;

    /// <summary>
    /// Seconds left before a dead unit turns into the release state. It starts at 0.5 and the dead
    /// setter adds the death clip length to it; OnUpdate counts it down.
    /// </summary>
    private float deleteTime = 0.5f;

    private BattleScene battleScene;
    /// <summary>
    /// While true, no ActionComplate notification is sent and the next UseMultiSkill call returns
    /// without attacking. That call also clears the flag, as do Relive and Recovery.
    /// </summary>
    private bool isActionBreak;
    
    /// <summary>
    /// Set by OnUseSkill and OnUseBlkSkill only when the returned method reports type 1.
    /// BreakAction cancels it and the dead setter ends it.
    /// </summary>
    public Method currentMethod;

    /// <summary>
    /// Server action data for the skill in progress; UseMultiSkill indexes its per-hit target lists
    /// with currentSkill.currentIndex.
    /// </summary>
    private SingleActionData currentActionData;

    /// <summary>
    /// Skill being executed across several hits; its currentIndex selects which hit entry of
    /// currentActionData is used.
    /// </summary>
    private SkillItem currentSkill;

    //自身选中的目标(一般情况下对单个目标使用技能，只需要存一个目标sprite就可以了，但是在战斗中是存在对多个目标使用技能的)；攻防就是一个很好的例子；
    public List<FightSprite> targetSprites = new List<FightSprite>();

    //存储自身被格挡的时候保存所有格挡数据的一个容器
    public Dictionary<int, List<FightSprite>> blkTargetSpritesList = new Dictionary<int, List<FightSprite>>();

    /// <summary>
    /// Talent targets grouped by talent kind. SetTalentTarget appends to these lists and only
    /// ClearTalentTarget empties them.
    /// </summary>
    public Dictionary<EnumSkillType, List<FightSprite>> talentTargetSpritesList = new Dictionary<EnumSkillType, List<FightSprite>>();

    private GameObject relivePerfab;

    /// <summary>
    /// Set in OnLoad for heroMale and heroFemale units; it gates every body-skill path and the two
    /// extra reserved skill slots.
    /// </summary>
    public bool isMajor;

    public UnderAttackTypeBase underAttackType;

    public BodySkill bodySkill;

    /// <summary>
    /// Anger aura instance, created when the anger property reaches 4 and destroyed when it drops
    /// below 4, on death, relive or recovery.
    /// </summary>
    public GameObject angerEffect;

    public GameObject shadow;

    private Dictionary<EnumShowNumChannel, GameObject> mShowNumDict = new Dictionary<EnumShowNumChannel, GameObject>();
    /// <summary>
    /// Setting the dead state starts the death sequence. The other states are only stored.
    /// </summary>
    public override EnumSpriteState RoleState
    {
        get { return m_RoleState; }
        set
        {
            if(value == EnumSpriteState.EnumDead)
            {
                //死亡后播放死亡动画，动画播放完成后播放消失动画，消失动画播放完成后自动删除模型
                SetShow("Death", -1, WrapMode.ClampForever,false);
                // SetShow runs before the new state is stored, because the override ignores
                // animation requests once IsDead is true. The Death clip would never start if the
                // order were swapped.
                float time = animationControl.GetAnimationLength("Death");
                // Example: a 1.2 s Death clip gives deleteTime 0.5 + 1.2 = 1.7 s. A 0.3 s clip is
                // raised to 0.5, giving 1.0 s.
                if (time < 0.5f) time = 0.5f;
                deleteTime += time;
                if(currentMethod != null)
                    currentMethod.EndMethodWithoutStop();

                if (angerEffect != null)
                {
                    UnityEngine.GameObject.Destroy(angerEffect);
                    angerEffect = null;
                }

                //如果死亡时有特性挂接
                if(effects != null)
                {
                    ClearEffects();
                }
            }
            // Stored last so that the SetShow call in the dead branch above still plays.
            m_RoleState = value;
        }
    }

    protected EnumSpriteState m_RoleState;

    /// <summary>
    /// Slot layout built in OnLoad. Slots are read by fixed index: 0 and 1 by UseSkill, 2 for
    /// blocking, 3 and 4 for talents, and 5 and up for body skills.
    /// </summary>
    private List<SkillItem> skills = new List<SkillItem>();

    public List<SkillItem> Skills
    {
        get { return skills; }
        set
        {
            // List does not override Equals, so this compares references: a different list holding
            // the same items still replaces the current one.
            if (skills.Equals(value)) return;
            if(value == null)
            {
                RemoveSkills();
                return;
            }
            if (!skills.Equals(value))
            {
                RemoveSkills();
            }
            skills = value;
            InitSkills();
        }
    }
    /// <summary>
    /// Builds a BodySkill for a major hero and writes one Body-type SkillItem per configured ID
    /// into slot 5+i. Slots whose prototype is missing keep their previous value.
    /// </summary>
    public void AddBodySkill()
    {
        if (isMajor)
        {//如果是主角
            bodySkill = new BodySkill(selfData.camp);
            bodySkill.owner = this;
            BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
            List<int> list = manager.GetBodySkillIDList(selfData.camp);
            for (int i = 0; i < list.Count;i++ )
			{
                SkillPrototype skill = PrototypeManager.Instance.GetPrototype<SkillPrototype>(list[i]);
                if (skill != null)
                {
                    SkillItem item = new SkillItem(skill.PrototypeId);
                    item.skillType = EnumSkillType.Body;
                    // The List indexer only replaces an existing entry, so slot 5+i must already
                    // exist. OnLoad appends two extra nulls for major heroes, so at most two body
                    // skill IDs fit unless the list grows elsewhere.
                    skills[5+i] = item;
                }
			}
            bodySkill.BodySkillFightValue();
        }      
    }
    //机关战可用，设置战斗开始的自动技能
    public void SetBodySkill(BodySkill skill)
    {
        // Same slot filling as AddBodySkill, but it adopts the given BodySkill and then clears
        // hadInBodySkillState, so the unit starts outside the body-skill state.
        if (isMajor)
        {//如果是主角
            bodySkill = skill;
            bodySkill.owner = this;
            BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
            List<int> list = manager.GetBodySkillIDList(selfData.camp);
            for (int i = 0; i < list.Count; i++)
            {
                SkillPrototype skill1 = PrototypeManager.Instance.GetPrototype<SkillPrototype>(list[i]);
                if (skill1 != null)
                {
                    SkillItem item = new SkillItem(skill1.PrototypeId);
                    item.skillType = EnumSkillType.Body;
                    skills[5+i] = item;
                }         
            }
            bodySkill.BodySkillFightValue();
            bodySkill.hadInBodySkillState = false;
        }
    }
    protected override void OnLoad()
    {
        // The prototype supplies name, scale, skill IDs and fixed stats. selfData supplies the
        // model path, pose, IDs and the computed stats.
        HeroPrototype prototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(selfData.SpritePrototypeID);
        gameObject = Utilities.CreateSceneModel(selfData.data.HeroPrefabPath, selfData.position, selfData.rotation);

        PrototypeID = selfData.SpritePrototypeID;
        ID = selfData.spriteID;
        PositionIndex = selfData.positionIndex;
        // Scale is set before the first animation and property setup, so the new model appears at
        // prototype size.
        gameObject.transform.localScale = prototype.Scal;
        SetShow("Idle", 1f, WrapMode.Loop, false);
        RoleState = EnumSpriteState.EnumIdle;

        //基本属性数据填充
        PropertyItem item = GetProperty(EnumSpriteProperties.Name);
        item.Content = prototype.Name;

        // Camp is stored both here and in selfData; AddBodySkill and SetBodySkill read it from
        // selfData.
        AddProperty((int)EnumSpriteProperties.Camp, selfData.camp);

        //填充技能数据
        for (int i = 0; i < prototype.skillIDList.Count; i++)
        {
            // Each nonzero ID is appended and typed by its position i in the prototype list, not
            // by its position in skills. If an earlier ID is 0, later skills shift down a slot but
            // keep their type.
            int skillID = prototype.skillIDList[i];
            if(skillID != 0) //不等于0，说明有技能，则创建
            {
                SkillItem skillItem = new SkillItem(skillID);
                skillItem.skillType = (EnumSkillType)i;
                skills.Add(skillItem);
            }
        }
        // Example: with three nonzero prototype IDs, skills holds them at 0–2 and these nulls at 3
        // and 4. A major hero gets more nulls at 5 and 6, which AddBodySkill or SetBodySkill later
        // fill.
        skills.Add(null); //为BLK技能预留了一个位子
        skills.Add(null); //为受击天赋预留了一个位子
        if ((selfData.HeroType() == EnumHeroType.heroFemale) || (selfData.HeroType() == EnumHeroType.heroMale))
        {//如果是主角
            isMajor = true;
            skills.Add(null); //第一个机关技能预留位子
            skills.Add(null); //第二个机关技能预留位子
        }

		AddProperty((int)EnumSpriteProperties.HomePosition, selfData.position);
        AddProperty((int)EnumSpriteProperties.HomeRotation, selfData.rotation);

        AddProperty((int)EnumSpriteProperties.Boss, prototype.Boss);
        AddProperty((int)EnumSpriteProperties.ID, 1);
        AddProperty((int)EnumSpriteProperties.Quality, prototype.Quality);
        AddProperty((int)EnumSpriteProperties.Aptitude, prototype.Aptitude);
        AddProperty((int)EnumSpriteProperties.Godhood, prototype.Godhood);
        AddProperty((int)EnumSpriteProperties.Attack, selfData.Attack());
        AddProperty((int)EnumSpriteProperties.PhysicalDefense, selfData.PhysicalDefense());
        AddProperty((int)EnumSpriteProperties.MagicDefense, selfData.MagicDefense());
        // HP and HPMax start equal, so a fresh unit is at full health.
        AddProperty((int)EnumSpriteProperties.HP, selfData.HP());
        AddProperty((int)EnumSpriteProperties.HPMax, selfData.HP());
        AddProperty((int)EnumSpriteProperties.Spirit, selfData.Spirit());
        AddProperty((int)EnumSpriteProperties.Force, selfData.Force());
        AddProperty((int)EnumSpriteProperties.FinalDamage, selfData.GetProperties(EnumSpriteProperties.FinalDamage));
        AddProperty((int)EnumSpriteProperties.FinalReduceDamage, selfData.GetProperties(EnumSpriteProperties.FinalReduceDamage));

        AddProperty((int)EnumSpriteProperties.ReplyBonus, selfData.GetProperties(EnumSpriteProperties.ReplyBonus));
        AddProperty((int)EnumSpriteProperties.BeReplyBonus, selfData.GetProperties(EnumSpriteProperties.BeReplyBonus));
        // Starting anger is the base value floored, with a minimum of 2. Example: 3.7 gives 3, and
        // 1.5 gives 2. Relive and Recovery repeat the same rule.
        float modelAngerValue = selfData.GetProperties(EnumSpriteProperties.BaseAngerValue);
        if (modelAngerValue < 2)
        {
            AddProperty((int)EnumSpriteProperties.AngerValue, 2);
        }
        else
        {
            AddProperty((int)EnumSpriteProperties.AngerValue, (int)Math.Floor(modelAngerValue));
        }
        
        AddProperty((int)EnumSpriteProperties.BLKCount, 0);
        AddProperty((int)EnumSpriteProperties.UnderAttackCount, 0);
        AddProperty((int)EnumSpriteProperties.DodgeCount, 0);
        AddProperty((int)EnumSpriteProperties.Stun, 0);
        AddProperty((int)EnumSpriteProperties.Undead, 0);
        AddProperty((int)EnumSpriteProperties.BanAtk, 0); //不沉默
        AddProperty((int)EnumSpriteProperties.BanSkill, 0); //无怒气封印
        AddProperty(100076, 0);

        // Both talent use counters start at 1. CanUseTalentSkill and UseTalentSkill refuse a
        // talent when its counter is 0, and each use subtracts 1.
        AddProperty((int)EnumSpriteProperties.UnderAttackTalentSkillUseCount, 1);
        AddProperty((int)EnumSpriteProperties.DeadTalentSkillUseCount, 1);
        AddProperty((int)EnumSpriteProperties.PoisonIncrease, selfData.GetProperties(EnumSpriteProperties.PoisonIncrease));
        AddProperty((int)EnumSpriteProperties.PoisonReduce, selfData.GetProperties(EnumSpriteProperties.PoisonReduce));
        AddProperty((int)EnumSpriteProperties.FireIncrease, selfData.GetProperties(EnumSpriteProperties.FireIncrease));
        AddProperty((int)EnumSpriteProperties.FireReduce, selfData.GetProperties(EnumSpriteProperties.FireReduce));
        
        AddProperty((int)EnumSpriteProperties.BaseAngerValue, selfData.GetProperties(EnumSpriteProperties.BaseAngerValue));
        AddProperty((int)EnumSpriteProperties.PhysicalAttack, selfData.GetProperties(EnumSpriteProperties.PhysicalAttack));
        AddProperty((int)EnumSpriteProperties.MagicAttack, selfData.GetProperties(EnumSpriteProperties.MagicAttack));
        AddProperty((int)EnumSpriteProperties.AntiPhysicalDamage, selfData.GetProperties(EnumSpriteProperties.AntiPhysicalDamage));
        AddProperty((int)EnumSpriteProperties.AntiMagicDamage, selfData.GetProperties(EnumSpriteProperties.AntiMagicDamage));
        AddProperty((int)EnumSpriteProperties.MaleDamage, selfData.GetProperties(EnumSpriteProperties.MaleDamage));
        AddProperty((int)EnumSpriteProperties.FemaleDamage, selfData.GetProperties(EnumSpriteProperties.FemaleDamage));
        AddProperty((int)EnumSpriteProperties.AntiMaleDamage, selfData.GetProperties(EnumSpriteProperties.AntiMaleDamage));
        AddProperty((int)EnumSpriteProperties.AntiFemaleDamage, selfData.GetProperties(EnumSpriteProperties.AntiFemaleDamage));
        AddProperty((int)EnumSpriteProperties.Race1Damage, selfData.GetProperties(EnumSpriteProperties.Race1Damage));
        AddProperty((int)EnumSpriteProperties.Race2Damage, selfData.GetProperties(EnumSpriteProperties.Race2Damage));
        AddProperty((int)EnumSpriteProperties.Race3Damage, selfData.GetProperties(EnumSpriteProperties.Race3Damage));
        AddProperty((int)EnumSpriteProperties.Race4Damage, selfData.GetProperties(EnumSpriteProperties.Race4Damage));
        AddProperty((int)EnumSpriteProperties.AntiRace1Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace1Damage));
        AddProperty((int)EnumSpriteProperties.AntiRace2Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace2Damage));
        AddProperty((int)EnumSpriteProperties.AntiRace3Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace3Damage));
        AddProperty((int)EnumSpriteProperties.AntiRace4Damage, selfData.GetProperties(EnumSpriteProperties.AntiRace4Damage));
        AddProperty((int)EnumSpriteProperties.HPLowerDamage, selfData.GetProperties(EnumSpriteProperties.HPLowerDamage));
        AddProperty((int)EnumSpriteProperties.AntiHPLowerDamage, selfData.GetProperties(EnumSpriteProperties.AntiHPLowerDamage));
        AddProperty((int)EnumSpriteProperties.HPHigherDamage, selfData.GetProperties(EnumSpriteProperties.HPHigherDamage));
        AddProperty((int)EnumSpriteProperties.AntiHPHigherDamage, selfData.GetProperties(EnumSpriteProperties.AntiHPHigherDamage));

        AddProperty((int)EnumSpriteProperties.DodgeRatioBonus, selfData.GetProperties(EnumSpriteProperties.DodgeRatioBonus));
        AddProperty((int)EnumSpriteProperties.HitRatio, selfData.GetProperties(EnumSpriteProperties.HitRatio));
        AddProperty((int)EnumSpriteProperties.BLKRatioBonus, selfData.GetProperties(EnumSpriteProperties.BLKRatioBonus));
        AddProperty((int)EnumSpriteProperties.CritRatioBonus, selfData.GetProperties(EnumSpriteProperties.CritRatioBonus));
        AddProperty((int)EnumSpriteProperties.AntiCritRatio, selfData.GetProperties(EnumSpriteProperties.AntiCritRatio));
        AddProperty(100071, 0f);
        AddProperty(100072, 0f);
        AddProperty(100073, 0f);
        AddProperty(100074, 0f);
        AddProperty(100094, 0f);
        AddProperty(100095, 0f);
        AddProperty((int)EnumSpriteProperties.Male, prototype.Male);
        AddProperty((int)EnumSpriteProperties.Race, prototype.Race);

        //位置索引，告诉具体的model，你是属于阵型中的哪个位置
        AddProperty((int)EnumSpriteProperties.HeroPositionIndex, selfData.positionIndex);

        AddProperty((int)EnumSpriteProperties.SpritePrototypeID, selfData.SpritePrototypeID);
        // Stays null if the current scene is not a BattleScene; UseMultiSkill and UseTalentSkill
        // need it to find targets by position.
        battleScene = currentScene as BattleScene;
        InitBaseRenderComponent();
        //战斗开始前对天赋的调用(主要是永久型的特性)
        selfData.DoTalentBeforeBattle(this);

        // The base load runs only after every property, the render component and the pre-battle
        // talents are set up.
        base.OnLoad();
    }

    private void RemoveSkills()
    {
        foreach (SkillItem t in skills)
        {
        }
    }

    private void InitSkills()
    {
        foreach (SkillItem t in skills)
        {
        }
    }

    /// <summary>
    /// Each frame, the HP bar is updated and the death countdown runs; otherwise the base sprite
    /// and every non-null skill are updated.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (hpBar != null)
        {
            hpBar.OnUpdate(ElapsedSeconds);
        }
        // Only the Dead state returns early and skips base and skill updates. After it switches to
        // Release, later frames run the normal update again.
        if (RoleState == EnumSpriteState.EnumDead)
        {
            deleteTime -= ElapsedSeconds;
            // When the countdown ends, a death effect is spawned at the model, the state moves to
            // Release, a SpriteReleaseEffect is attached, the bars are hidden and ReleaseSprite is
            // sent.
            if (deleteTime <= 0)
            {
                GameObject go = ResourcesManager.Instance.ResourcesLoadInstance("Temp/Effect/death_01");
                go.transform.position = gameObject.transform.position;
                RoleState = EnumSpriteState.EnumRelease;
                gameObject.AddComponent<SpriteReleaseEffect>();
                if (hpBar != null)
                {
                    hpBar.HideSlider();
                    hpBar.HideName();
                }
                DoNotify(EnumSpriteNotifyType.ReleaseSprite, null);
            }
            return;
        }

        base.OnUpdate(ElapsedSeconds);

        if (skills != null && skills.Count > 0)
        {
            foreach(SkillItem item in skills) 
            {
                if(item != null)
                    item.OnUpdate(ElapsedSeconds);
            }
        }
    }

    /// <summary>
    /// Returns the first non-null slot whose SkillID matches, or null if none does. Reserved null
    /// slots are skipped by the null check.
    /// </summary>
    public SkillItem GetSkillItem(int skillID)
    {
        SkillItem item = skills.Find((delegate (SkillItem obj)
        {
            if (obj != null && obj.SkillID == skillID)
            {
                return true;
            }
            return false;
        }));
        return item;
    }

    //这个skill是SingleActionData中的技能，用来验证是否和后者一致
    public void UseSkill(SingleActionData singleActionData)
    {

	    // A stunned unit skips its turn. It still applies pending effects and reports completion
	    // unless the action was broken.
	    PropertyItem item = GetProperty(EnumSpriteProperties.Stun);
		if((int)item.Content == 1) //如果眩晕
		{//播放受到物理攻击的特效
            DoEffects();
		    if (!isActionBreak)
		    {
                DoNotify(EnumSpriteNotifyType.ActionComplate, null);
		    }
		    return;	
		}
        
        SkillItem skillItem;
        PropertyItem angerItem = GetProperty(EnumSpriteProperties.AngerValue);
        // Stored before the skill choice so that UseMultiSkill can read the hit target lists for
        // this action.
        currentActionData = singleActionData;

        // Body-skill turns take priority over anger. BattleDataManager supplies which body slot to
        // use, and each such turn consumes one of totalUseCount.
        if (isMajor && bodySkill!=null && bodySkill.hadInBodySkillState
            && bodySkill.totalUseCount > 0)
        {//如果当前使用的是机关技能并且已经处于了机关技能状态
            BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
            int bodyIndex = manager.GetUseBodySkillID();
            skillItem = skills[5 + bodyIndex];
            bodySkill.totalUseCount--;

        }
        else if((int)angerItem.Content >= 4)  //需要注意的是：目前不存在为怒气大于4的其他情况，如果需要改动的话，在这里做处理；
        {
            // With anger at 4 or more, property 100068 decides the path. If it is 1, property
            // 100067 also being 1 ends the turn; otherwise slot 0 is used.
            PropertyItem Anger = GetProperty(100068);
            if ((int)Anger.Content == 1)
            { //存在怒气技能封印
                PropertyItem mute = GetProperty(100067);
                if ((int)mute.Content == 1)
                {//如果同时存在沉默和怒气的封印，那就不能使用任何技能了，直接退出
                    DoEffects();
                    if (!isActionBreak)
                    {
                        DoNotify(EnumSpriteNotifyType.ActionComplate, null);
                    }
                    return;
                }
                else //否则的话
                {
                    skillItem = skills[0];
                }

            }
            else
            {
                // Slot 1 is used only on this path, and only here is anger spent, by resetting it
                // to 0. Content is assigned directly here, unlike the SetValueWithoutEvent calls
                // elsewhere. Example: anger 5 with 100068 at 0 uses skills[1] and leaves anger at
                // 0.
                skillItem = skills[1];
                angerItem.Content = 0;
            }
        }
        else
        { //目前是3 以下，肯定要执行了
            // Below 4 anger, property 100067 being 1 ends the turn. Otherwise slot 0 is used and
            // anger is left unchanged.
            PropertyItem mute = GetProperty(100067); 
            if ((int)mute.Content == 1)  //沉默存在，没有其他可使用的技能，只能退出
            {
                DoEffects();
                if (!isActionBreak)
                {
                    DoNotify(EnumSpriteNotifyType.ActionComplate, null);
                }
                return;
            }else
            {
                skillItem = skills[0];
            }
        }

        currentSkill = skillItem; //保存当前技能，因为每个技能可能需要依次对数据进行攻击，所以必须保存当前技能
        //最后一次技能攻击的索引，已经检测到了skillItem不可能为null，那么下面肯定要执行一次了，那可以先将技能索引初始化为0
        currentSkill.currentIndex = 0;
        // Starts the first hit; later hits are driven from ActionCompleted.
        UseMultiSkill();
    }

    // 机关战使用 攻击 技能 ，这个技能是skills 中的索引值
    public void UseSkill(int index, SingleActionData singleActionData)
    {
		// Same stun handling as the other overload, but the caller picks the slot and no anger,
		// seal or body-skill check is made.
		PropertyItem item = GetProperty(EnumSpriteProperties.Stun);
		if((int)item.Content == 1) //如果眩晕
		{//播放受到物理攻击的特效
            DoEffects();
            if (!isActionBreak)
            {
                DoNotify(EnumSpriteNotifyType.ActionComplate, null);
            }
            return;				
		}
        
        currentActionData = singleActionData;
        // The index is not range-checked, and a null slot would fail at the currentIndex
        // assignment below.
        SkillItem skillItem = skills[index];
        currentSkill = skillItem; //保存当前技能，因为每个技能可能需要依次对数据进行攻击，所以必须保存当前技能
        
        //最后一次技能攻击的索引，已经检测到了skillItem不可能为null，那么下面肯定要执行一次了，那可以先将技能索引初始化为0
        currentSkill.currentIndex = 0;
        UseMultiSkill();
    }

    /// <summary>
    /// Runs one hit of currentSkill against the targets listed for currentSkill.currentIndex.
    /// </summary>
    private void UseMultiSkill()
    {
        // A pending break consumes itself here: the flag is cleared and this hit and the rest of
        // the chain are dropped.
        if(isActionBreak)
        {
            isActionBreak = false;
            return;
        }
        // The hit index must be within underAttackerPositionIndexsList; the camp for each target
        // comes from underAttackerCampList at the same index.
        List<int> positionIndexs = currentActionData.underAttackerPositionIndexsList[currentSkill.currentIndex];

        GameConfigData.Instance.UListCount++;

        // A single -1 entry marks a hit with no target. It goes straight to ActionCompleted, which
        // then ends the skill or moves to the next hit.
        if(positionIndexs.Count == 1 && positionIndexs[0] == -1)
        {
            ActionCompleted();
            return;
        }

        // Targets are appended to targetSprites, which ActionCompleted clears; any targets left
        // from earlier are kept as well.
        for(int i = 0; i < positionIndexs.Count; i++)
        {
            FightSprite target = battleScene.GetSpriteByPositionIndex(positionIndexs[i], currentActionData.underAttackerCampList[currentSkill.currentIndex]);
            SetTarget(target);
        }

        // SkillModule receives the shared targetSprites list itself.
        OnUseSkill(currentSkill);
    }

    //对格挡的承受者使用技能，本技能是tpsj.xml中配置的blk攻击方式对应的技能
	public void UseBlkSkill()
	{
        // Uses slot 2 as the block counter-skill; its targets are whatever SetBlkTarget collected
        // under the current BLKCount.
        SkillItem skillItem = skills[2];
		OnUseBlkSkill(skillItem);
	}
    
    protected virtual void OnUseSkill(SkillItem item)
    {
        SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
        Method method = module.UseSkill(item, this, targetSprites);

        // Only a method of type 1 replaces currentMethod; otherwise the previous reference stays.
        if(method != null && method.GetMethodType() == 1)
            currentMethod = method;
    }

    protected virtual void OnUseBlkSkill(SkillItem item)
    {
        SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
        PropertyItem blkCount = GetProperty(EnumSpriteProperties.BLKCount);
        // The dictionary indexer throws KeyNotFoundException unless SetBlkTarget has already
        // stored targets under the current BLKCount value.
        Method method = module.UseSkill(item, this, blkTargetSpritesList[(int)blkCount.Content]);

        if (method != null && method.GetMethodType() == 1)
            currentMethod = method;
    }
    
    /// <summary>
    /// Mirrors the branch conditions of UseTalentSkill without changing anything, so callers can
    /// ask before triggering.
    /// </summary>
    public bool CanUseTalentSkill(EnumSkillType skillType) //判断此时是否具备执行天赋型技能的条件
    {
        PropertyItem item = GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
        PropertyItem deadItem = GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
        // If both talent counters are spent, nothing can fire.
        if ((int)item.Content == 0 && (int)deadItem.Content == 0) return false;

        PropertyItem hpItem = GetProperty(100011);
        // Property 100011 at or below zero selects the slot-4 talent, which needs its counter.
        // Above zero, the slot-3 talent is allowed only for SkillAttack, Normal or Body skill
        // types with its counter unspent.
        if ((float) hpItem.Content <= 0 && Skills[4] != null && (int)deadItem.Content != 0)
        {
            return true;
        }
        else if ((float)hpItem.Content > 0 && Skills[3] != null)
        {
            if (skillType == EnumSkillType.SkillAttack || skillType == EnumSkillType.Normal || skillType == EnumSkillType.Body)
            {//只有当使用的技能是攻击的时候，才会有受击反击的特效，包括普通攻击和技能攻击，机关不算
                if ((int)item.Content != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //使用天赋型技能
    public EnumSkillType UseTalentSkill(EnumSkillType skillType)
    {
        // Applies the same checks as CanUseTalentSkill. It returns the talent kind it started, or
        // Null after sending TalentComplate itself.
        PropertyItem item = GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
        PropertyItem deadItem = GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
        if ((int)item.Content == 0 && (int)deadItem.Content == 0)
        {
            DoNotify(EnumSpriteNotifyType.TalentComplate, null);
            return EnumSkillType.Null;
        }

        PropertyItem hpItem = GetProperty(100011);
        if ((float)hpItem.Content <= 0 && Skills[4] != null && (int)deadItem.Content != 0)
        {
            // The counter drops before the no-target check, so a sentinel result of a single -1
            // index with EnumNull camp still uses up this talent.
            deadItem.Content = (int)deadItem.Content - 1;
            BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
            List<int> talentPositionIndex = manager.GetTalentPositionIndexList();
            List<EnumCampType> talentCamp = manager.GetTalentCampList();
            //受击天赋型技能作用位置索引值无目标
            if (talentPositionIndex.Count == 1 && talentCamp.Count == 1 && talentPositionIndex[0] == -1 && talentCamp[0] == EnumCampType.EnumNull)
            {
                DoNotify(EnumSpriteNotifyType.TalentComplate, null);
                return EnumSkillType.Null;
            }
            // Positions and camps are paired by index, so both lists from BattleDataManager must
            // have the same length.
            for (int i = 0; i < talentPositionIndex.Count; i++)
            {
                FightSprite target = battleScene.GetSpriteByPositionIndex(talentPositionIndex[i], talentCamp[i]);
                //此处，使用的技能类型应该是死亡后的死亡天赋；
                SetTalentTarget(target, EnumSkillType.TalentDead);
            }

            //使用技能， 且应该是死亡后的死亡天赋技术；
            SkillItem skillItem = skills[4];

            SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
            // The method returned here is not stored in currentMethod, so BreakAction does not
            // cancel talent methods.
            Method method = module.UseSkill(skillItem, this, talentTargetSpritesList[EnumSkillType.TalentDead]);
            return EnumSkillType.TalentDead;
        }
        else if ((float)hpItem.Content > 0 && Skills[3] != null)
        {
            if (skillType == EnumSkillType.SkillAttack || skillType == EnumSkillType.Normal || skillType == EnumSkillType.Body)
            {
                if ((int)item.Content != 0)
                {
                    // This path has no no-target sentinel check; every listed position is resolved
                    // and added.
                    item.Content = (int)item.Content - 1;
                    BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
                    List<int> talentPositionIndex = manager.GetTalentPositionIndexList();
                    List<EnumCampType> talentCamp = manager.GetTalentCampList();
                    for (int i = 0; i < talentPositionIndex.Count; i++)
                    {
                        FightSprite target = battleScene.GetSpriteByPositionIndex(talentPositionIndex[i], talentCamp[i]);
                        SetTalentTarget(target, EnumSkillType.TalentUnderAttack);
                    }

                    //使用技能
                    SkillItem skillItem = skills[3];

                    SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
                    Method method = module.UseSkill(skillItem, this, talentTargetSpritesList[EnumSkillType.TalentUnderAttack]);
                    return EnumSkillType.TalentUnderAttack;
                }
            }
        }
        // Reached when neither talent applies, so the caller still receives a completion.
        DoNotify(EnumSpriteNotifyType.TalentComplate, null);
        return EnumSkillType.Null;
    }

    //发送技能和特效完成的通知接口，因为服务器在有技能多段情况下，只会通知一次技能完整的结束，所以客户端需要在技能使用完成的接受方(通知专用的方法，而之前的做法是直接调用接收方来方法，这样的话比较容易去统一编辑服务器通知过来的消息)，开始检测是否在一次技能完成的情况下，所有的技能都执行完成了
    public void ActionCompleted()
    {
	    // Resets the pose and clears this hit's targets before deciding whether the skill has more
	    // hits.
	    SetShow("Idle", -1, WrapMode.Loop,false);
	    targetSprites.Clear();

        // When the skill reports its end, pending effects are applied and ActionComplate is sent
        // unless broken. If a body skill just used up its last turn, the HP bar returns to normal.
        if(currentSkill.IsSkillEnd())
        {
            DoEffects();
            if (!isActionBreak)
            {
                DoNotify(EnumSpriteNotifyType.ActionComplate, null);
            }
            // This check reads bodySkill, so a Body-type skill is expected to have one attached.
            if (currentSkill.skillType == EnumSkillType.Body
                && bodySkill.hadInBodySkillState
                && bodySkill.totalUseCount <= 0 && hpBar != null)
            {
                hpBar.ToNormalState();
            }
        }
        else
        {
            // A unit that died mid-skill stops its remaining hits but still reports completion
            // unless broken.
            if (RoleState == EnumSpriteState.EnumDead)
            {
                if (!isActionBreak)
                {
                    DoNotify(EnumSpriteNotifyType.ActionComplate, null);
                }
            }
            else
            {
                // Advances to the next hit entry of currentActionData and runs it.
                currentSkill.currentIndex++;
                UseMultiSkill();
            }
            
        }
    }
    
    //告诉士兵，攻击格挡的模型已经攻击完毕了，士兵需要进行相关操作
    public void BlkCompleted()
    {
        // Each completion helper returns the unit to Idle and sends its own notification type.
        SetShow("Idle", -1, WrapMode.Loop,false);
        DoNotify(EnumSpriteNotifyType.BlkComplate, null);
    }

    public void MethodCompleted()
    {
        SetShow("Idle", -1, WrapMode.Loop,false);
        DoNotify(EnumSpriteNotifyType.MethodComplate, null);
    }

    public void TalentCompleted()
    {
        SetShow("Idle", -1, WrapMode.Loop,false);
        DoNotify(EnumSpriteNotifyType.TalentComplate, null);
    }
    /// <summary>
    /// Appends without checking for duplicates or null, so the same target listed twice is attacked
    /// twice.
    /// </summary>
    public void SetTarget(FightSprite target)
    {
        targetSprites.Add(target);
    }

    /// <summary>
    /// Groups block targets by the current BLKCount value. Example: with BLKCount 2, targets go
    /// into the list under key 2, which OnUseBlkSkill later reads.
    /// </summary>
    public void SetBlkTarget(FightSprite target)
    {
        PropertyItem blkCount = GetProperty(EnumSpriteProperties.BLKCount);
        if (!blkTargetSpritesList.ContainsKey((int)blkCount.Content))
        {
            List<FightSprite> spriteList = new List<FightSprite>();
            spriteList.Add(target);
            
            blkTargetSpritesList.Add((int)blkCount.Content, spriteList);
        }
        else
        {
            List<FightSprite> spriteList = blkTargetSpritesList[(int)blkCount.Content];
            spriteList.Add(target);
        }
    }

    /// <summary>
    /// Empties the list for the current BLKCount but keeps its key, so OnUseBlkSkill would receive
    /// an empty list rather than throw.
    /// </summary>
    public void ClearBlkTarget()
    {
        PropertyItem blkCount = GetProperty(EnumSpriteProperties.BLKCount);
        if(blkTargetSpritesList.ContainsKey((int)blkCount.Content))
        {
            blkTargetSpritesList[(int)blkCount.Content].Clear();
        }
    }

    /// <summary>
    /// Creates the list on first use for a talent kind and appends afterwards; lists keep growing
    /// until ClearTalentTarget.
    /// </summary>
    public void SetTalentTarget(FightSprite target, EnumSkillType skillType)
    {
        if(!talentTargetSpritesList.ContainsKey(skillType))
        {
            List<FightSprite> spriteList = new List<FightSprite>();
            spriteList.Add(target);

            talentTargetSpritesList.Add(skillType, spriteList);
        }
        else
        {
            List<FightSprite> spriteList = talentTargetSpritesList[skillType];
            spriteList.Add(target);
        }
    }

    public void ClearTalentTarget(EnumSkillType skillType)
    {
        if (talentTargetSpritesList.ContainsKey(skillType))
        {
            talentTargetSpritesList[skillType].Clear();
        }
    }

    /// <summary>
    /// Animation changes are ignored in the Dead and Release states, which keeps the Death clip
    /// from being replaced.
    /// </summary>
    public override void SetShow(string showName, float speed, WrapMode mode, bool isCross)
    {
        if(!IsDead()) base.SetShow(showName, speed, mode, isCross);
    }

    /// <summary>
    /// Reads the mount points and renderer from the model's BaseRenderComponent. OnLoad calls this
    /// after the model is created.
    /// </summary>
    public override void InitBaseRenderComponent()
    {
        BaseRenderComponent component = gameObject.GetComponent<BaseRenderComponent>();
        ChestPoint = component.chestPoint;
        HeadPoint = component.headPoint;
        Render = component.render;
		// The HP bar is requested by notification; it arrives later through SetHPBar.
		if(component.hasHpBar)
			DoNotify(EnumSpriteNotifyType.AddHpBar, null);

        if (component.hasShadow)
        {
            shadow = UnityEngine.Object.Instantiate(ResourcesManager.Instance.ResourcesLoad("Prefabs/Role/Shadow")) as GameObject;
            shadow.transform.parent = gameObject.transform;
            shadow.transform.localPosition = new Vector3(0, 0.01f, 0);
            // shadowSize.x scales width and shadowSize.y scales depth. Example: prefab scale
            // (1,1,1) with shadowSize (1.5,0.8) gives (1.5,1,0.8).
            shadow.transform.localScale = new Vector3(shadow.transform.localScale.x * component.shadowSize.x, 1, shadow.transform.localScale.z * component.shadowSize.y);
        }
    }

    /// <summary>
    /// Reacts to property changes to enforce value limits and keep visuals in sync.
    /// </summary>
    protected override void OnPropertyChanged(int id, object oldValue, object newValue)
    {
        switch(id)
        {
            //HP
            case 100011:
                // For this id the handler works on HP and HPMax. HP is rewritten with
                // SetValueWithoutEvent so the corrections do not raise this handler again.
                PropertyItem HPMax = GetProperty(EnumSpriteProperties.HPMax);
                PropertyItem HP2 = GetProperty(EnumSpriteProperties.HP);
                //我们认为，model接收到的血量是正确的血量(计算了博生符后伤害的结果)，客户端此时无须在计算了
                //下面修正血量非正常值
                if ((float) newValue <= 0)
                {
                    // With Undead set to 1, a lethal value is replaced by 1. Effects are cleared
                    // on any value at or below zero, whether or not Undead is set.
                    PropertyItem Undead = GetProperty(EnumSpriteProperties.Undead);
                    if ((int)Undead.Content == 1)
                    {
                        HP2.SetValueWithoutEvent(1f);
                    }
                    ClearEffects();
                }
                // Example: HPMax 1000 and HP 1200 becomes 1000.
                if ((float)HP2.Content > (float)HPMax.Content)
				{
                    HP2.SetValueWithoutEvent((float) HPMax.Content);
				}
                //hp slider change
                if (hpBar != null)
                {
                    hpBar.UpdateHPSlider();
                }
                //进入机关技能状态, 对于那些拥有机关状态的英雄，在血量改变的时候，调用此方法验证是否应该进入机关状态
                if (isMajor && bodySkill != null && !bodySkill.hadInBodySkillState && bodySkill.CheckBodySkillState() && hpBar!= null)
                {//符合条件，则进入，同时标记
                    // Reached only for a major unit with a bodySkill that is not yet in body-skill
                    // state, when CheckBodySkillState passes and an HP bar exists.
                    hpBar.ToBodySkillState();
                }

                break;
            case 100108:
                // A negative value floors AngerValue at 0 without raising another event.
                if ((int)newValue < 0)
                {
                    PropertyItem anger = GetProperty(EnumSpriteProperties.AngerValue);
                    anger.SetValueWithoutEvent(0);
                }
                // The threshold of 4 matches the anger check in UseSkill, so the aura shows
                // exactly when the anger skill is available by anger alone.
                if ((int)newValue >= 4)
                {
                    if (angerEffect == null)
                    {
                        angerEffect = EffectManager.Instance.PlaySingleEffect("Temp/Effect/NuQi_02", transform.position, Vector3.zero, new EffectSelfData(), -1);
                        angerEffect.transform.parent = gameObject.transform;
                    }
                }
                else
                {
                    UnityEngine.GameObject.Destroy(angerEffect);
                    angerEffect = null;
                }

                if (hpBar != null)
                {//更改怒气条
                    hpBar.UpdateAngerSlider();
                }
                
                break;
        }
    }
	
	//不继续接收战斗
	public void BreakAction()
	{
		// Marks the action as broken so later completions stay silent, and cancels any method kept
		// in currentMethod.
		isActionBreak = true;
        //如果当前是method，而且客户端不同服务器会通知任何消息的情况下
        if(currentMethod != null)
        {
            currentMethod.CancelMethod();
        }
	}

	/// <summary>
	/// Same flag as BreakAction, but a running method is left to finish.
	/// </summary>
	public void EndAction()
	{
		isActionBreak = true;
	}
    
    /// <summary>
    /// Brings a dead or released unit back: the release effect is removed, HP is refilled, anger is
    /// reset, and the model, state, pose and position are restored.
    /// </summary>
    public void Relive()
    {
        // Release is called before the component is destroyed.
        SpriteReleaseEffect component = gameObject.GetComponent<SpriteReleaseEffect>();
        if(component != null)
        {
            component.Release();
            UnityEngine.GameObject.Destroy(component);
        }
        
        PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
        PropertyItem hpMax = GetProperty(EnumSpriteProperties.HPMax);
        // HP is refilled without an event, so the HP bar is refreshed by ResetSlider below rather
        // than by OnPropertyChanged.
        hp.SetValueWithoutEvent((float)hpMax.Content);
        float angerValue = selfData.GetProperties(EnumSpriteProperties.BaseAngerValue);
        if (angerValue < 2)
        {
            hp = GetProperty(EnumSpriteProperties.AngerValue);
            hp.SetValueWithoutEvent(2);
        }
        else
        {
            int temp = (int)Math.Floor(angerValue);
            hp = GetProperty(EnumSpriteProperties.AngerValue);
            hp.SetValueWithoutEvent(temp);
        }
        gameObject.SetActive(true);
        if (hpBar != null)
        {
            hpBar.ResetSlider();
        }

        // The state must leave Dead before SetShow; otherwise the override would drop the Idle
        // request.
        RoleState = EnumSpriteState.EnumIdle;
        SetShow("Idle", -1, WrapMode.Loop, false);
        isActionBreak = false;

        //更改角色位置
        hp = GetProperty(EnumSpriteProperties.HomePosition);
        // Home position and rotation were stored in OnLoad; rotation is kept as Euler angles.
        transform.position = (Vector3)hp.Content;

        hp = GetProperty(EnumSpriteProperties.HomeRotation);
        transform.rotation = Quaternion.Euler((Vector3)hp.Content);

        // Talent target lists are not cleared here, only the attack and block lists.
        targetSprites.Clear();
        blkTargetSpritesList.Clear();

        if (angerEffect != null)
        {
            UnityEngine.GameObject.Destroy(angerEffect);
            angerEffect = null;
        }
    }

    /// <summary>
    /// Heals a living unit back to its starting state. Unlike Relive, it also clears effects and
    /// runs the pre-battle talents again; dead units are left untouched.
    /// </summary>
    public void Recovery()
    {
        if(!IsDead())
        {
            PropertyItem hp = GetProperty(EnumSpriteProperties.HP);
            PropertyItem hpMax = GetProperty(EnumSpriteProperties.HPMax);
            hp.SetValueWithoutEvent((float)hpMax.Content);

            float angerValue = selfData.GetProperties(EnumSpriteProperties.BaseAngerValue);
            if (angerValue < 2)
            {
                hp = GetProperty(EnumSpriteProperties.AngerValue);
                hp.SetValueWithoutEvent(2);
            }
            else
            {
                int temp = (int)Math.Floor(angerValue);
                hp = GetProperty(EnumSpriteProperties.AngerValue);
                hp.SetValueWithoutEvent(temp);
            }
            gameObject.SetActive(true);
            if (hpBar != null)
            {
                hpBar.ResetSlider();
            }

            RoleState = EnumSpriteState.EnumIdle;
            SetShow("Idle", -1, WrapMode.Loop, false);
            isActionBreak = false;

            //更改角色位置
            hp = GetProperty(EnumSpriteProperties.HomePosition);
            transform.position = (Vector3)hp.Content;

            hp = GetProperty(EnumSpriteProperties.HomeRotation);
            transform.rotation = Quaternion.Euler((Vector3)hp.Content);

            targetSprites.Clear();
            blkTargetSpritesList.Clear();

            if (angerEffect != null)
            {
                UnityEngine.GameObject.Destroy(angerEffect);
                angerEffect = null;
            }

            //清理所有特效
            ClearEffects();

            //战斗开始前对天赋的调用(主要是永久型的特性)
            selfData.DoTalentBeforeBattle(this);
        }
    }

    /// <summary>
    /// Release counts as dead too, so UI helpers and SetShow treat a vanished unit the same as a
    /// dying one.
    /// </summary>
    public bool IsDead()
    {
        if (RoleState == EnumSpriteState.EnumDead
            || RoleState == EnumSpriteState.EnumRelease)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The HP bar starts hidden after SetHPBar and is shown here, unless the unit is dead.
    /// </summary>
    public void BeginBattle()
    {
        SetShow("Idle", 1f, WrapMode.Loop,false);

        ShowHpBar();
    }

    /// <summary>
    /// Hide and Show change the model and bar without checking death, unlike the HpBar and name
    /// helpers below.
    /// </summary>
    public void Hide()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
        if (hpBar != null)
        {
            hpBar.HideSlider();
        }    
    }

    public void HideHpBar()
    {
        if (hpBar != null && !IsDead())
        {
           hpBar.HideSlider();
        } 
    }

    public void Show()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
        if (hpBar != null)
        {
            hpBar.ShowSlider();
        }
    }

    public void ShowHpBar()
    {
        if (hpBar != null && !IsDead())
        {
            hpBar.ShowSlider();
        }
    }

    public void ShowName()
    {
        if (hpBar != null && !IsDead())
        {
            hpBar.ShowName();
        }
    }

    public void HideName()
    {
        if (hpBar != null && !IsDead())
        {
            hpBar.HideName();
        }
    }
    
    /// <summary>
    /// The bar is initialised with this unit and starts hidden until BeginBattle or ShowHpBar.
    /// </summary>
    public void SetHPBar(HpBar hpBar)
    {
        this.hpBar = hpBar;
        this.hpBar.Init(this);
        this.hpBar.HideSlider();
    }

    /// <summary>
    /// The follower tracks this model and stays inactive until ShowReliveEffect turns it on.
    /// </summary>
    public void SetReliveEffect(UIFollow reliveEffect)
    {
        this.reliveEffect = reliveEffect;
        this.reliveEffect.Target = gameObject;
        this.reliveEffect.Init();
        this.reliveEffect.gameObject.SetActive(false);
    }

    #region 实现天赋型技能的接口
    /// <summary>
    /// Both interface methods pass this unit to the talent, which applies itself to it.
    /// </summary>
    public void DoTalent(BattleTalent battleTalent)
    {
        battleTalent.DoTalent(this);
    }

    public void DoTalentInBattle(BattleTalent battleTalent)
    {
        battleTalent.DoTalentInBattle(this);
    }
    #endregion

    /// <summary>
    /// Runs the in-battle talents held by selfData against this unit.
    /// </summary>
    public void DoTalentInBattle()
    {
        selfData.DoTalentInBattle(this);
    }

    /// <summary>
    /// Drops references held during battle and frees the HP bar and relive follower. targetSprites
    /// is set to null here, not cleared.
    /// </summary>
    protected override void OnRelease()
    {
        selfData = null;
        if (hpBar != null)
        {
            hpBar.Release();
        }
        if (reliveEffect != null)
        {
            GameObject.Destroy(reliveEffect.gameObject);
            reliveEffect = null;
        }
        targetSprites = null;
        blkTargetSpritesList.Clear();
        currentMethod = null;
        currentActionData = null;
        currentSkill = null;
    }
    /// <summary>
    /// Chest and Head return the stored points and Sole returns the model root; any other value
    /// returns null.
    /// </summary>
    public GameObject GetMountPoint(SpriteMountPoint spriteMountPoint)
    {
        switch (spriteMountPoint)
        {
            case SpriteMountPoint.Chest:
                return ChestPoint;
            case SpriteMountPoint.Sole:
                return gameObject;
            case SpriteMountPoint.Head:
                return HeadPoint;
        }

        return null;
    }

    /// <summary>
    /// Also toggles the anger aura, which is attached to the model like the shadow.
    /// </summary>
    public void ShowShadow(bool isShow)
    {
        if(angerEffect != null)
        {
            angerEffect.SetActive(isShow);
        }
        if (shadow != null)
        {
            shadow.SetActive(isShow);
        }
    }

    /// <summary>
    /// Swaps in a new model built from the given data while keeping the current clip's playback
    /// position.
    /// </summary>
    public void ChangeModel(SpriteSelfData selfData)
    {
        this.selfData = selfData;

        GameObject go = Utilities.CreateSceneModel(selfData.data.HeroPrefabPath, selfData.position, selfData.rotation);

        // The new model must have a clip with the same name, or animationState is null.
        AnimationState animationState = go.animation[animationControl.ShowName];

        animationState.normalizedTime = gameObject.animation[animationControl.ShowName].normalizedTime;
        animationState.normalizedSpeed = gameObject.animation[animationControl.ShowName].normalizedSpeed;
        animationState.speed = gameObject.animation[animationControl.ShowName].speed;
        animationState.time = gameObject.animation[animationControl.ShowName].time;

        // The clip name is captured before gameObject is replaced, and the old state values are
        // copied while gameObject still points to the old model.
        string showName = animationControl.ShowName;

        // From here on gameObject refers to the new model.
        gameObject = go;
        
        animationControl.PlayAnimation(showName);
    }

    /// <summary>
    /// The particle instance is parented at the model origin, and the UI follower set by
    /// SetReliveEffect is shown if present.
    /// </summary>
    public void ShowReliveEffect()
    {
        relivePerfab = ResourcesManager.Instance.ResourcesLoadInstance("Temp/UIParticlesEffect/fuhuo");
        relivePerfab.transform.parent = gameObject.transform;
        relivePerfab.transform.localPosition = Vector3.zero;
        if (reliveEffect != null)
        {
            reliveEffect.gameObject.SetActive(true);
        }
    }

    public void HideReliveEffect()
    {
        if (relivePerfab != null)
        {
            // The instance is detached before Destroy so it no longer moves with the model during
            // the frame before destruction.
            relivePerfab.transform.parent = null;
            GameObject.Destroy(relivePerfab);
            relivePerfab = null;
        }
        if (reliveEffect != null)
        {
            reliveEffect.gameObject.SetActive(false);
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// Body (species) skill of a camp's major hero. Once the hero's HP falls to
/// BattleDataManager.bodySkillHP percent of its maximum, the hero enters the body skill state and
/// its next actions use the body skills (skill slots 5 and 6), one per action, until totalUseCount
/// runs out. Made once per camp in the first wave and handed to the major hero of later waves;
/// the calculated side (SpriteBattleData) and the replay side (FightSprite) each keep one.
/// </summary>
public class BodySkill
{
    private EnumCampType camp;
    /// <summary>
    /// The major hero holding the skill; set again whenever the skill changes hands.
    /// </summary>
    public IDynamicProperty owner;
    public bool hadInBodySkillState;
    /// <summary>
    /// Body skill uses left in the body skill state.
    /// </summary>
    public int totalUseCount;
    /// <summary>
    /// Added to the owner's attack when a body skill's damage is worked out (DamageData).
    /// </summary>
    public float bodySkillFightValue;

    public BodySkill(EnumCampType camp)
    {
        this.camp = camp;
    }

    /// <summary>
    /// The owner's attack at the moment, so a body skill hits with the attack counted twice. Called
    /// whenever the skill is given to a major hero.
    /// </summary>
    public void BodySkillFightValue()
    {
        bodySkillFightValue = (float)owner.GetProperty((int)EnumSpriteProperties.Attack).Content;
    }

    /// <summary>
    /// The body skills of the owner's race: skills of the skill table with that race and a body
    /// skill type, the first two by id (for slots 5 and 6). Null when the race has none.
    /// </summary>
    public List<int> DetermineBodySkillIDList()
    {
        int race = (int)owner.GetProperty((int)EnumSpriteProperties.Race).Content;
        if (race == 0)
        {
            return null;
        }
        Dictionary<int, SkillPrototype> skillTable = PrototypeManager.Instance.GetPrototypeTable<SkillPrototype>();
        List<int> skillIDs = new List<int>(skillTable.Keys);
        skillIDs.Sort();
        List<int> result = new List<int>();
        for (int i = 0; i < skillIDs.Count && result.Count < 2; i++)
        {
            SkillPrototype skill = skillTable[skillIDs[i]];
            if (skill.Race == race && (int)skill.BodySkillType != 0)
            {
                result.Add(skillIDs[i]);
            }
        }
        if (result.Count == 0)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Called when the owner's HP changes outside the body skill state. Enters the state when the
    /// owner is alive at or below the threshold, with one use per body skill of the camp; returns
    /// whether it entered.
    /// </summary>
    public bool CheckBodySkillState()
    {
        float hp = (float)owner.GetProperty((int)EnumSpriteProperties.HP).Content;
        float hpMax = (float)owner.GetProperty((int)EnumSpriteProperties.HPMax).Content;
        if (hp > 0 && hp <= hpMax * BattleDataManager.bodySkillHP / 100f)
        {
            BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager>();
            hadInBodySkillState = true;
            totalUseCount = manager.GetBodySkillIDList(camp).Count;
            return true;
        }
        return false;
    }
}

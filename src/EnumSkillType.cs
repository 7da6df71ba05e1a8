/// <summary>
/// Skill kinds. The value is also the slot index in a sprite's skill list: 0 normal attack, 1 rage skill,
/// 2 block (unnamed), 3 under-attack talent, 4 death talent, 5 and on body skills.
/// </summary>
public enum EnumSkillType
{
    NormalAttack = 0,
    Normal = NormalAttack,
    SkillAttack = 1,
    TalentUnderAttack = 3,
    TalentDead = 4,
    Body = 5,
    BodySkill = Body,
    Null = -1,
}

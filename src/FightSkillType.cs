/// <summary>
/// Older name for a skill kind; callers compare it with SkillItem.skillType.
/// </summary>
public static class FightSkillType
{
    public const EnumSkillType Normal = EnumSkillType.NormalAttack;
}

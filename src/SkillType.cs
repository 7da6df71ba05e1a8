/// <summary>
/// Older name for a skill kind; callers compare it with SkillItem.skillType.
/// </summary>
public static class SkillType
{
    public const EnumSkillType NormalAttack = EnumSkillType.NormalAttack;
}

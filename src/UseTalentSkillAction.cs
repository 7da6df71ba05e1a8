/// <summary>
/// A hit sprite answers with its talent skill (the under-attack one, or the death one when the hit
/// killed it), as recorded in the battle data. Completes when the sprite reports TalentComplate,
/// which it also does at once when it has no talent to use.
/// </summary>
public class UseTalentSkillAction : Action
{
    public UseTalentSkillAction(FightSprite owner, FightSprite attacker, EnumSkillType skillType)
    {
        Owner = owner;
        SkillType = skillType;
        WaitingToCompleted = true;
    }

    public FightSprite Owner { get; set; }

    /// <summary>
    /// Type of the skill that hit; only attacking skills set off the under-attack talent.
    /// </summary>
    public EnumSkillType SkillType { get; set; }

    /// <summary>
    /// Subscribed before the skill is used, because a sprite with nothing to use reports
    /// completion from inside UseTalentSkill. Targets left from an earlier talent are dropped
    /// first, since UseTalentSkill adds this action's targets to them.
    /// </summary>
    protected override void OnExecute()
    {
        Owner.SpriteNotify += HandleSpriteNotify;
        Owner.ClearTalentTarget(EnumSkillType.TalentUnderAttack);
        Owner.ClearTalentTarget(EnumSkillType.TalentDead);
        Owner.UseTalentSkill(SkillType);
        base.OnExecute();
    }

    protected override void OnCancel()
    {
        Owner.SpriteNotify -= HandleSpriteNotify;
        base.OnCancel();
    }

    private void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        if (type == EnumSpriteNotifyType.TalentComplate)
        {
            Owner.SpriteNotify -= HandleSpriteNotify;
            Finish();
        }
    }
}

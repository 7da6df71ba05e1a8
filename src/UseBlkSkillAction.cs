/// <summary>
/// A sprite that blocked a hit strikes back with its BLK skill at the targets the battle record
/// lists for this counter (its attacker, plus any the skill's range picked). Completes when
/// that strike reports BlkComplate; the sprite's BLKCount at creation tells this action's strike
/// apart from later ones.
/// </summary>
public class UseBlkSkillAction : Action
{
    private int id;

    public UseBlkSkillAction(FightSprite owner, FightSprite target)
    {
        Owner = owner;
        Target = target;
        PropertyItem propertyItem = owner.GetProperty(EnumSpriteProperties.BLKCount);
        id = (int)propertyItem.Content;
        WaitingToCompleted = true;
    }

    public FightSprite Owner { get; set; }

    public FightSprite Target { get; set; }

    /// <summary>
    /// The recorded targets, on the attacker's side, are registered under the current BLKCount,
    /// which the BLK skill looks its targets up by.
    /// </summary>
    protected override void OnExecute()
    {
        Owner.SpriteNotify += HandleSpriteNotify;
        Owner.ClearBlkTarget();
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        EnumCampType camp = (EnumCampType)(int)Target.GetProperty(EnumSpriteProperties.Camp).Content;
        foreach (int positionIndex in ModuleManager.Instance.GetModule<BattleDataManager>().GetBlkPositionIndexList())
        {
            Owner.SetBlkTarget(battleScene.GetSpriteByPositionIndex(positionIndex, camp));
        }
        Owner.UseBlkSkill();
        base.OnExecute();
    }

    protected override void OnCancel()
    {
        Owner.SpriteNotify -= HandleSpriteNotify;
        base.OnCancel();
    }

    private void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        if (type == EnumSpriteNotifyType.BlkComplate)
        {
            PropertyItem propertyItem = Owner.GetProperty(EnumSpriteProperties.BLKCount);
            if ((int)propertyItem.Content == id)
            {
                Owner.SpriteNotify -= HandleSpriteNotify;
                Finish();
            }
        }
    }
}

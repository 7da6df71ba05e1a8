/*
 * Declares a skill method unit whose execute, cancel, update, init and load overrides hand
 * straight back to MethodUnit. Its only behaviour of its own is reporting the First update order.
 */
using UnityEngine;

///条件分支

public class ConditionBranchUnit : MethodUnit
{
    public ConditionBranchUnit() { }
    #region MethodUnit

    protected override void OnExecute()
    {
        base.OnExecute();
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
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

        base.Init(attackSprite, underAttackSprites, item);

    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
    }
    #endregion
}

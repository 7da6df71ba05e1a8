/*
 * Declares a method unit whose overrides pass through to MethodUnit. The one difference is that
 * Load also sets WaitingToCompleted to true.
 */
using UnityEngine;

///延迟伤害

public class DelayUnit : MethodUnit
{
    public DelayUnit() { }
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
        // Set after base.Load, so the flag ends true whatever the base load assigns.
        WaitingToCompleted = true;
    }
    #endregion
}

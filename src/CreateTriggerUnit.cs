/*
 * Starts a trigger through TriggerManager when the unit executes, and finishes the unit only when
 * that trigger reports its end. The trigger ID comes from Load, or from Init when the skill step's
 * parameters carry one. Cancelling passes the cancel on to the trigger that was created.
 */
using UnityEngine;

///创建触发器

public class CreateTriggerUnit : MethodUnit
{
    ///触发器ID,保证唯一性
    private int triggerID;
    ///触发器
    private ITrigger trigger;
    public CreateTriggerUnit() { }

    #region MethodUnit

    protected override void OnExecute()
    {
        BattleScene scene = Game.Instance.CurrentScene as BattleScene;
        // The TriggerEnd callback is the only path to Finish. OnUpdate is empty, so the unit stays
        // open until the trigger calls back.
        trigger = TriggerManager.Instance.CreateTrigger(triggerID, scene, new EventUnit(TriggerEnd), AttackSprite, UnderAttackSprites);
        base.OnExecute();
    }

    void TriggerEnd(object obj, System.EventArgs ea)
    {
        Game.Instance.UnRegisterUpdateObject(this);

        // Skips Finish when the unit has been cancelled, so an end callback that arrives after a
        // cancel does not complete it.
        if (!isCancel)
        {
            Finish();
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();

        if (trigger != null)
        {
            trigger.Cancel();
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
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
        if (methodParametersFlagList.ContainsKey("triggerID"))
        {
            triggerID = int.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["triggerID"]));
        }

        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        triggerID = ParserIntValue("triggerID", prototype);
    }
    #endregion
}

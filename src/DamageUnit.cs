/*
 * Subtracts the attacker's Attack value from the HP of every target in one pass, then unregisters
 * and finishes inside OnExecute, so the unit never waits for an update.
 */
using UnityEngine;

///伤害

public class DamageUnit : MethodUnit
{
    public DamageUnit() { }
    #region MethodUnit

    protected override void OnExecute()
    {
        PropertyItem Attack = AttackSprite.GetProperty(EnumSpriteProperties.Attack);

        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            PropertyItem HP = UnderAttackSprites[i].GetProperty(EnumSpriteProperties.HP);

            // Both properties are read as int. Nothing clamps the result, so HP can fall below
            // zero; e.g. HP 20 and Attack 30 leave -10.
            HP.Content = (int)HP.Content - (int)Attack.Content;
        }
        base.OnExecute();

        // Runs after base.OnExecute, so the unit is finished before OnExecute returns.
        Game.Instance.UnRegisterUpdateObject(this);
        Finish();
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

/*
 * Calls GameConfigData.Instance.Ignore(true) on execute and then the base execute. The other
 * members only forward to EffectUnit, and Order reports EnumUpdateOrder.First.
 */
using UnityEngine;
using System.Xml;

public class IgnoreBattleConfigDataEffectUnit : EffectUnit
{
    public IgnoreBattleConfigDataEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }


    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        GameConfigData.Instance.Ignore(true);
        base.OnExecute();
    }
}

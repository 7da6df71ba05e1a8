/*
 * Keeps EffectUnit's behaviour unchanged: once executed it only lets showTime milliseconds pass
 * and then finishes.
 */
using System.Xml;
using UnityEngine;

public class DelayEffectUnit : EffectUnit
{
    public DelayEffectUnit()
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
        base.OnExecute();
    }
}
